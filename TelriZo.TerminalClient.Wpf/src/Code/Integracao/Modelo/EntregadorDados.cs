/*
 * Represents a delivery person and also wraps the TerminalServer web service calls that list
 * delivery people and assign one to an order. Every instance, including each one built per row in
 * ReturnEntregador, creates its own client in the constructor from Configuracoes.TerminalServer.
 * ReturnEntregador maps the service's DataTable rows to objects. SalvarEntregador passes the
 * assignment through and turns exceptions into its out return values.
 */
using TelriZo.TerminalClient.Wpf.wsTerminalServer;
using System;
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;
using Zenlenex_Framework.Util;

namespace TelriZo.TerminalClient.Wpf.Code.Integracao.Modelo
{
    public class EntregadorDados
    {
        public int IdEntregador { get; set; }
        public string NomeEntregador { get; set; }
        public string DocEntregador { get; set; }

        wsTerminalServer.TerminalClient Term { get; set; }
         
        public EntregadorDados()
        {
            IniciarServico();
        }

        private void IniciarServico()
        {
            // Sets one-minute send and receive timeouts. The maximum message and buffer sizes are
            // both int.MaxValue; they are kept equal because a buffered BasicHttpBinding requires
            // it.
            BasicHttpBinding myBinding = new BasicHttpBinding();

            myBinding.SendTimeout = new TimeSpan(0, 1, 0);
            myBinding.ReceiveTimeout = new TimeSpan(0, 1, 0);
            myBinding.MaxReceivedMessageSize = 2147483647;
            myBinding.MaxBufferSize = int.MaxValue;
            EndpointAddress endpoint = new EndpointAddress(Configuracoes.TerminalServer);
            Term = new wsTerminalServer.TerminalClient(myBinding, endpoint);
        }
        public List<EntregadorDados> ReturnEntregador()
        {
            List<EntregadorDados> retorno = new List<EntregadorDados>();

            try
            {
                string cMsg = string.Empty;
                int nRetCod = 0;

                // A null DataTable gives an empty list, and cMsg and nRetCod from the service are
                // not examined.
                var dt = Term.RetornaEntregadores(out cMsg, out nRetCod);

                if (dt != null)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        EntregadorDados entregadorDados = new EntregadorDados();

                        entregadorDados.IdEntregador = Converte.ToInt(dr["codEntregador"]);

                        entregadorDados.NomeEntregador = dr["xNome"].ToString();

                        entregadorDados.DocEntregador = dr["doc"].ToString();
                        retorno.Add(entregadorDados);
                    }
                }
                return retorno;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void SalvarEntregador(string xUsuario, int xIdPedido, string xCodEntregador, out string xRetTexto, out int xRetNumero)
        {
            try
            {
                Term.PedidoSalvarEntregador(out xRetTexto, out xRetNumero, xUsuario, xIdPedido, xCodEntregador);
            }
            catch (Exception ex)
            {
                // On an exception the out values are set here to 1 and a message carrying the
                // exception text.
                xRetNumero = 1;
                xRetTexto = "Erro ao salvar entregador. Motivo: " + ex.Message;
            }
        }
    }
}
