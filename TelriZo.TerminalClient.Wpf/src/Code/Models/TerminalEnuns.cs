namespace TelriZo.TerminalClient.Wpf.Code.Models
{
    public struct TerminalEnuns
    {
        /// <summary>
        /// NaoAplicavel is 0, so it is the default.
        /// </summary>
        public enum TipoBalanca
        {
            NaoAplicavel = 0,
            Balanca = 1,
            Unitario = 2
        }
    }
}
