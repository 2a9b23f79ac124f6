/*
 * Shop-own deliveries go through a WCF client to the terminal server, built once in the
 * constructor. Status changes call PedidoEntregaInserir. The two searches build an XML filter;
 * Registro_Buscar adds the TpEntrega and sends it compressed, and
 * PedidoFrete.ReturnToPedidoEntrega turns the answer into the list. Success needs the server's
 * return code 0.
 */
using Zenlenex_Framework.Util;
using TelriZo.TerminalClient.Wpf.Code.Integracao.Modelo;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Text;
using static TelriZo.TerminalClient.Wpf.Code.Integracao.FreteHelper;

namespace TelriZo.TerminalClient.Wpf.Delivery.Interno
{
    /// <summary>
    /// IEFrete of the shop's own deliveries. They are kept on the terminal server over WCF the
    /// same way as ZappLivery's, under TpEntrega Interno (0). Search by address, status or date,
    /// and cancelling, answer as not supported.
    /// </summary>
    public class DeliveryInterno : Code.Integracao.IEFrete
    {
        public string NomeFrete => "Delivery";
        public TpIntegracaoFrete Integracao { get => TpIntegracaoFrete.Interno; }

        private wsTerminalServer.TerminalClient Term { get; set; }

        public DeliveryInterno()
        {
            // BasicHttpBinding otherwise caps replies at 65,536 bytes and waits one minute, which
            // a long order list could exceed. Buffered transfer also needs MaxBufferSize equal to
            // MaxReceivedMessageSize.
            BasicHttpBinding httpBinding = new BasicHttpBinding
            {
                SendTimeout = new TimeSpan(1, 0, 0),
                ReceiveTimeout = new TimeSpan(1, 0, 0),
                MaxReceivedMessageSize = Int32.MaxValue,
                MaxBufferSize = Int32.MaxValue
            };
            // The address is read once here, so a later change to Configuracoes.TerminalServer
            // reaches only new instances.
            Term = new wsTerminalServer.TerminalClient(httpBinding, new EndpointAddress(Code.Configuracoes.TerminalServer));
        }

        public (bool Success, string Message) Registro_AlteraStatusPedido(string xIdPedido, string xIdExterno, Code.Integracao.StatusPedido xNovaSituacaoPedido)
        {
            try
            {
                // The new status and this integration go to the server as their enum numbers,
                // alongside the order id converted to int.
                Term.PedidoEntregaInserir(out string xMenssagemFinal, out int xRetorno, Converte.ToInt(xIdPedido), xIdExterno, (int)xNovaSituacaoPedido, (int)Integracao);

                // Any code other than 0 falls to the generic failure below, and the server's
                // message in xMenssagemFinal is not returned.
                if (xRetorno == 0)
                {
                    return (true, "Status alterado com sucesso");
                }
            }
            catch (Exception ex)
            {
                return (false, "Ocorreu um error ao alterar o status do pedido, Motivo" + ex.Message);
            }

            return (false, "Ocorreu um error ao alterar o status do pedido");
        }

        /// <summary>
        /// Deliveries of the last 12 hours.
        /// </summary>
        public (List<PedidoFrete> Pedidos, bool Success, string Message) Registro_buscarPedidos()
        {
            TimeSpan xUltimas12Horas = TimeSpan.FromHours(12);
            // The dates are written in the current culture's format. At 20:00 the window runs from
            // 08:00 to 20:00 of the same day.
            return Registro_Buscar($"<DInicial>{DateTime.Now.Subtract(xUltimas12Horas)}</DInicial><DFinal>{DateTime.Now}</DFinal>");
        }

        public (List<PedidoFrete> Pedidos, bool Success, string Message) Registro_buscarPedidoId(string xIdPedido)
        {
            return Registro_Buscar($"<IdPedido>{ xIdPedido }</IdPedido>");
        }

        /// <summary>
        /// Sends the filter with this integration's TpEntrega, as UTF-8 XML compressed by Zip.
        /// </summary>
        private (List<PedidoFrete> Pedidos, bool Success, string Message) Registro_Buscar(string xFiltro)
        {
            try
            {
                // For id 15 the text is "<xml>
                // <IdPedido>15</IdPedido><TpEntrega><Valor>0</Valor></TpEntrega> </xml>" before
                // UTF-8 encoding and Zip.
                var xParametros = $"<xml> {xFiltro}<TpEntrega><Valor>{(int)Integracao}</Valor></TpEntrega> </xml>";
                // The reply is converted before xRetorno is checked, so a conversion error lands
                // in the catch, not in the return-code path.
                var lPedidosRetorno = PedidoFrete.ReturnToPedidoEntrega(Term.retPedidoEntregaDados(out string xMenssagemFinal, out int xRetorno, Zip.ComprimirArquivo(Encoding.UTF8.GetBytes(xParametros))));

                if (xRetorno == 0)
                {
                    return (lPedidosRetorno, true, $"Busca efetuada com sucesso");
                }
            }
            catch (Exception ex)
            {
                // Failures give an empty list, while the unsupported searches below give null, so
                // callers must handle both.
                return (new List<PedidoFrete>(), false, "Ocorreu um error ao buscar o pedidos, Motivo" + ex.Message);
            }

            return (new List<PedidoFrete>(), false, "Ocorreu um error ao buscar o pedidos");
        }

        public (List<PedidoFrete> Pedidos, bool Success, string Message) Registro_buscarPedidoEndereco(string xEndereco)
        {
            return (null, false, "Metodo não implementado");
        }

        public (List<PedidoFrete> Pedidos, bool Success, string Message) Registro_buscarPedidoStatus(Code.Integracao.StatusPedido xStatus)
        {
            return (null, false, "Metodo não implementado");
        }

        public (List<PedidoFrete> Pedidos, bool Success, string Message) Registro_buscarPedidoData(DateTime xData)
        {
            return (null, false, "Metodo não implementado");
        }

        public (bool Success, string Message) Registro_CancelarPedido(string xIdEntrega, string xIdExterno)
        {
            return (false, "Metodo não implementado");
        }
    }
}
