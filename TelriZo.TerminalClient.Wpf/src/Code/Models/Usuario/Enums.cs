namespace TelriZo.TerminalClient.Wpf.Code.Models.Usuario
{
    public static class Enums
    {
        /// <summary>
        /// UsuarioTerminal.TpCriptografia (usu_tpCriptografia). A missing value reads as 0, a
        /// password kept as typed.
        /// </summary>
        public enum TipoCriptografia
        {
            MD5 = 1
        }
    }
}
