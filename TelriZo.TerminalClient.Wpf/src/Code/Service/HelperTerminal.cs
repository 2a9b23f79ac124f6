/*
 * A struct that only hosts OnExecutar, a parameterless delegate type returning void.
 */
namespace TelriZo.TerminalClient.Wpf.Code.Service
{
    public struct HelperTerminal
    {
        public delegate void OnExecutar();
    }
}
