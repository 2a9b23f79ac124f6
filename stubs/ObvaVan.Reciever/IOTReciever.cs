// Stand-in for the client of the message hub that pushes e-commerce orders to a terminal: the hub can't be had,
// so Registro_Inicializar connects to nothing and no message event is ever raised; the terminal's e-commerce
// screen then keeps to its own polling of the orders.
using System;
using ObvaVan.Models;

namespace ObvaVan.Reciever
{
    public class IOTReciever
    {
        /// <summary>A message whose content is raw JSON.</summary>
#pragma warning disable CS0067 // raised only by a real hub
        public event Action<string> OnRegistroMsgNaoSerializadaRecebida;
        /// <summary>A typed message.</summary>
        public event Action<IOTMensagem> OnRegistroMsgRecebida;
#pragma warning restore CS0067

        /// <summary>idCliente: the key under which this receiver gets its messages; the hub's address and connection string.</summary>
        public IOTReciever(string idCliente, string urlHub, string stringConexao)
        {
        }

        /// <summary>Registers with the hub and starts listening: there is no hub here.</summary>
        public void Registro_Inicializar()
        {
        }
    }
}
