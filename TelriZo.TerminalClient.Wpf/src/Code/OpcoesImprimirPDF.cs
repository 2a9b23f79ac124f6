/*
 * Whether to print to PDF: never, always, or ask the user.
 */
namespace TelriZo.TerminalClient.Wpf.Code
{
    internal enum OpcoesImprimirPDF 
    {
        NaoImprimirEmPDF,
        ImprimirEmPDF,
        Perguntar 
    }
}
