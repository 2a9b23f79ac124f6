/*
 * Order model with only an empty parameterless constructor.
 */
using SeltaTix.Shared.Util;

namespace TelriZo.TerminalClient.Wpf.Code.Models.Pedidos
{
    public class PedidoCompletoTerminal
    {
        public PedidoCompletoTerminal ()
        {

        }
    }
}
