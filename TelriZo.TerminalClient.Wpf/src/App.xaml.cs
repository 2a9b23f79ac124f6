using System.Windows;
using System.Windows.Controls;

namespace TelriZo.TerminalClient.Wpf
{
    /// <summary>
    /// Interação lógica para App.xam
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Empty; the first window comes from StartupUri in App.xaml.
        /// </summary>
        public App()
        {
        }
    }
}
