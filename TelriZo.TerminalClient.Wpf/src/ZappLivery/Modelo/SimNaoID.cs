/*
 * A yes or no choice stored as 1 and 2, so 0 is neither.
 */
using System.ComponentModel;

namespace TelriZo.TerminalClient.Wpf.ZappLivery.Modelo
{
    public enum SimNaoID
    {
        [Description("Sim")]
        SIM = 1,
        [Description("Não")]
        NAO = 2
    };
}
