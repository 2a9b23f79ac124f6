/*
 * Print layout kind, with Normal as 0 and AutoPecas as 1.
 */
namespace TelriZo.TerminalClient.Wpf.Code
{
    public enum ImpressaoTpEnum
    {
        Normal = 0,
        AutoPecas = 1,
    }
}
