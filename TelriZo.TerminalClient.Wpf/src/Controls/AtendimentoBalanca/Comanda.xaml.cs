/*
 * A user control that applies the terminal's colours to itself when it is built.
 */
using System.Windows;
using System.Windows.Controls;

namespace TelriZo.TerminalClient.Wpf.Controls.AtendimentoBalanca
{
    /// <summary>
    /// Interaction logic for Comanda.xaml
    /// </summary>
    public partial class Comanda : UserControl
    {
        public Comanda()
        {
            InitializeComponent();
            // Runs after InitializeComponent so the XAML elements exist to be coloured.
            Code.Configuracoes.Cor_Terminal.InicializarCores(this);

        }
    }
}
