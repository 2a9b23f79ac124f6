using SeltaTix.Estrutura.Models.Enums;
using System.Collections.Generic;

namespace ObvaVan.Models
{
    /// <summary>
    /// Content of a message from the message hub about e-commerce orders: the ids of the orders
    /// (as text) and the status they have reached. PedidosEcommerceAdm reads it from the JSON
    /// content of the hub's messages.
    /// </summary>
    public class IOTPedidosMensagem
    {
        public List<string> Pedidos { get; set; }

        public StatusPedidoEnum TpStatus { get; set; }
    }
}
