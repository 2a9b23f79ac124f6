namespace TelriZo.TerminalClient.Wpf.Code.Models.Terminal
{
    /// <summary>
    /// Configuracoes.TipoTerminal as saved by TelaConfiguracoes (0–3); Principal opens one screen
    /// per value.
    /// </summary>
    public enum TpTerminal
    {
        Terminal = 0,
        Setores = 1,
        PreVenda = 2,
        Balanca = 3
    }
}
