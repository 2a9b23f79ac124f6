using System.Windows.Controls;

namespace TelriZo.TerminalClient.Wpf.Style
{
    /// <summary>
    /// The TextBox that InformacoesClientes and PedidoSincronizacaoPedidos place; those screens
    /// format the text themselves.
    /// </summary>
    public class MaskTextBox : TextBox
    {
    }
}
