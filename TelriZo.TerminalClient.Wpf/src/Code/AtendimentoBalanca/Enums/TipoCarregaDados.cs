namespace TelriZo.TerminalClient.Wpf.Code.AtendimentoBalanca.Enums
{
    /// <summary>
    /// The cases of AtendimentoBalanca.CarregaDadosTela and FinalizarThreads: 0 shows the weighed
    /// product, 1 the cancel countdown, 2 waits with the timer.
    /// </summary>
    public enum TipoCarregaDados
    {
        CarregaDadosCompleto = 0,
        CarregaDadosErro = 1,
        CarregaDadosAguardando = 2
    }
}
