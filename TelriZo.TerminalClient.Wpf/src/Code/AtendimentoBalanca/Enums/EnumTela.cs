using TelriZo.TerminalClient.Wpf.Code;

namespace TelriZo.TerminalClient.Wpf.Code.AtendimentoBalanca.Enums
{
    /// <summary>
    /// Values are spaced 0, 10, 11 and 99. New screens can take unused numbers without shifting the
    /// existing ones.
    /// </summary>
    public enum EnumTela
    {
        /// <summary>
        /// Inicial, nenhuma operação no sistema.
        /// </summary>
        Inicial = 0,
        /// <summary>
        /// Leitura da balança
        /// </summary>
        OperacaoBalanca = 10,
        /// <summary>
        /// Leitura do código da comanda
        /// </summary>
        OperacaoComanda = 11,
        /// <summary>
        /// Finalização da aplicação
        /// </summary>
        Finalizacao = 99,
    }
}
