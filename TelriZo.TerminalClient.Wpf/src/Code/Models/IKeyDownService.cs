/*
 * Lets a service handle a WPF key-down event that is passed to it.
 */
using System.Windows.Input;

namespace TelriZo.TerminalClient.Wpf.Code.Models
{
    public interface IKeyDownService
    {
        void KeyDownExecute(KeyEventArgs e);
    }
}
