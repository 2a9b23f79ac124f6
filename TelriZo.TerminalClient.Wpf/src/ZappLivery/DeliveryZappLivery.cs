/*
 * Implements the IEFrete freight integration for ZappLivery by talking to the terminal server's
 * SOAP service, not to the ZappLivery HTTP API. The constructor creates one WCF client that every
 * call reuses. Order searches build a small XML parameter document, encode it as UTF-8, compress
 * it and send it to retPedidoEntregaDados, then convert the result with
 * PedidoFrete.ReturnToPedidoEntrega. Status changes go through PedidoEntregaInserir. The methods
 * that call the server report success only when its return code is 0, and they turn exceptions
 * into a failure tuple instead of throwing.
 */
using Newtonsoft.Json.Linq;
using Zenlenex_Framework.Util;
using SeltaTix.Models;
using TelriZo.TerminalClient.Wpf.Code.Integracao.Modelo;
using TelriZo.TerminalClient.Wpf.wsTerminalServer;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Text;
using static TelriZo.TerminalClient.Wpf.Code.Integracao.FreteHelper;

namespace TelriZo.TerminalClient.Wpf.ZappLivery
{
    public class DeliveryZappLivery : Code.Integracao.IEFrete
    {
        public string NomeFrete => "ZappLivery";
        public TpIntegracaoFrete Integracao { get => TpIntegracaoFrete.ZappLivery; }

        private wsTerminalServer.TerminalClient Term { get; set; }

        public DeliveryZappLivery()
        {
            // One-hour send and receive timeouts and Int32.MaxValue size limits let large order
            // lists arrive in a single reply without the binding rejecting them.
            BasicHttpBinding httpBinding = new BasicHttpBinding
            {
                SendTimeout = new TimeSpan(1, 0, 0),
                ReceiveTimeout = new TimeSpan(1, 0, 0),
                MaxReceivedMessageSize = Int32.MaxValue,
                MaxBufferSize = Int32.MaxValue
            };
            EndpointAddress endpointAddress = new EndpointAddress(Code.Configuracoes.TerminalServer);
            Term = new wsTerminalServer.TerminalClient(httpBinding, endpointAddress);
        }

        public (bool Success, string Message) Registro_AlteraStatusPedido(string xIdPedido, string xIdExterno, Code.Integracao.StatusPedido xNovaSituacaoPedido)
        {
            string xMenssagemFinal = string.Empty;
            int xRetorno = 0;
            try
            {
                // The id is converted with Converte.ToInt and the status enum is sent as its int
                // value; the trailing argument is fixed at 1.
                Term.PedidoEntregaInserir(out xMenssagemFinal, out xRetorno, Converte.ToInt(xIdPedido), xIdExterno, (int)xNovaSituacaoPedido, 1);

                // Only a return code of 0 counts as success. Any other code falls through to the
                // generic failure below, and the server's text in xMenssagemFinal is not passed
                // on.
                if (xRetorno == 0)
                {
                    return (true, $"Busca efetuada com sucesso");
                }
            }
            catch (Exception ex)
            {
                // Concatenating ex uses its ToString, so the message carries the exception type
                // and stack trace, not just its Message.
                return (false, "Ocorreu um error ao buscar o pedidos, Motivo" + ex);
            }

            return (false, "Ocorreu um error ao buscar o pedidos");
        }

        public (List<PedidoFrete> Pedidos, bool Success, string Message) Registro_buscarPedidos()
        {
            string xMenssagemFinal = string.Empty;
            int xRetorno = 0;
            try
            {
                // The window covers the last 12 hours up to now; at 14:00, for example, DInicial
                // is 02:00 the same day. Dates are written in the current culture's default
                // DateTime format.
                TimeSpan xUltimas12Horas = TimeSpan.FromHours(12);
                var xParametros = "<xml> " +
                    $"<DInicial>{DateTime.Now.Subtract(xUltimas12Horas)}</DInicial>" +
                    $"<DFinal>{DateTime.Now}</DFinal>" +
                    $"<TpEntrega><Valor>{1}</Valor></TpEntrega>" +
                    " </xml>";

                // The parameter XML is turned into UTF-8 bytes and compressed before the call, and
                // the reply is converted to PedidoFrete objects before xRetorno is checked.
                var lPedidosRetorno = PedidoFrete.ReturnToPedidoEntrega(Term.retPedidoEntregaDados(out xMenssagemFinal, out xRetorno, Zip.ComprimirArquivo(Encoding.UTF8.GetBytes(xParametros))));

                if (xRetorno == 0)
                {
                    return (lPedidosRetorno, true, $"Busca efetuada com sucesso");
                }
            }
            catch (Exception ex)
            {
                return (null, false, "Ocorreu um error ao buscar o pedidos, Motivo" + ex);
            }

            return (null, false, "Ocorreu um error ao buscar o pedidos");
        }

        public (List<PedidoFrete> Pedidos, bool Success, string Message) Registro_buscarPedidoId(string xIdPedido)
        {
            string xMenssagemFinal = string.Empty;
            int xRetorno = 0;
            try
            {
                // Same request shape as the 12-hour search, with IdPedido in place of the date
                // range; the id is inserted into the XML as given.
                var xParametros = $"<xml> <IdPedido>{ xIdPedido }</IdPedido>" +
                    $"<TpEntrega><Valor>{1}</Valor></TpEntrega>" +
                    " </xml>";
                var lPedidosRetorno = PedidoFrete.ReturnToPedidoEntrega(Term.retPedidoEntregaDados(out xMenssagemFinal, out xRetorno, Zip.ComprimirArquivo(Encoding.UTF8.GetBytes(xParametros))));

                if (xRetorno == 0)
                {
                    return (lPedidosRetorno, true, $"Busca efetuada com sucesso");
                }
            }
            catch (Exception ex)
            {
                return (null, false, "Ocorreu um error ao buscar o pedidos, Motivo" + ex);
            }

            return (null, false, "Ocorreu um error ao buscar o pedidos");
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
