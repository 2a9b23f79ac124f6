namespace TelriZo.TerminalClient.Wpf.Code
{
}
