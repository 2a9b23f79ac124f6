namespace TelriZo.TerminalClient.Wpf.Style
{
    public enum TextTpEntrada
    {
        /// <summary>
        /// Somente numeros 
        /// </summary>
        Numerico        = 1,
        /// <summary>
        /// Somente Alfabetico 
        /// </summary>
        Alfabetico      = 2,
        /// <summary>
        /// Alfanumerico
        /// </summary>
        AlfaNumerico    = 3,
        /// <summary>
        /// Todos os caracter
        /// </summary>
        Todos           = 7
    }
}
