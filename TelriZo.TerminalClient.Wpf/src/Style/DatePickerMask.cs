namespace TelriZo.TerminalClient.Wpf.Style
{
    /// <summary>
    /// Mascaras disponíveis para o DatePickerMask<br></br>
    /// Data, DataHora<br></br>
    /// </summary>
    public enum DatePickerMask
    {
        /// <summary>
        /// Data is 0, so an unset mask means date only.
        /// </summary>
        Data =  0,
        DataHora = 1
    }
}
