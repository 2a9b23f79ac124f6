/*
 * Carries the state of one scale-sale order and talks to the order services. ConfirmaOperacao
 * sends ComandoDados to clPedidoService.TrataDados, records Sucesso and MensagensRetorno, and
 * takes the returned idMesa as IdPedido. Its finally block then calls LocalizaPedido whenever
 * IdPedido is positive. PedidoAvulso instead opens a new order through the SOAP terminal service.
 * ImprimePedido prints the current order, or the last one after Limpar has moved IdPedido into
 * IdUltimoPedido. Exceptions are caught and only logged when Configuracoes.LogAtivo is set, so
 * callers see a failure only through return values and properties.
 */
using Zenlenex_Framework.Util;
using TelriZo.TerminalClient.Wpf.Code.Service;
using System;
using System.ServiceModel;

namespace TelriZo.TerminalClient.Wpf.Code.AutoAtendimentoBalanca.Models
{
    public class PedidoBalanca
    {
        public int IdPedido { get; set; }
        public int IdUltimoPedido { get; set; }
        public string Comanda { get; set; }
        public string ComandoDados { get; set; }
        public string MensagensRetorno { get; private set; }
        public bool Sucesso { get; private set; }

        /// <summary>
        /// Localiza o pedido
        /// </summary>
        public void LocalizaPedido(int? idPedido = null, bool exibirMenssagem = true)
        {
            try
            {
                int xIdPedido = 0;

                // With no idPedido, the number is parsed from ComandoDados; a non-numeric value
                // throws and only reaches the logging catch.
                if (!idPedido.HasValue)
                    xIdPedido = Convert.ToInt32(ComandoDados);
                else
                    xIdPedido = idPedido.Value;

                var service = new clPedidoService();
                var result = service.BuscarPedidosDados(xIdPedido);
            }
            catch
            {
                if (Configuracoes.LogAtivo)
                    Log.SalvarLogDia(MensagensBalanca.PREFIXO_LOG, MensagensBalanca.RETORNO_PEDIDO_NAO_LOCALIZADO);
            }
        }
        /// <summary>
        /// Confirma a operação
        /// </summary>
        public void ConfirmaOperacao()
        {
            // This flag is handed to LocalizaPedido in the finally block; it becomes false when
            // the service reports a failure.
            var exibirMenssagem = true;

            try
            {
                int xRetorno = 0;
                string xMensagem = string.Empty;
                bool xContinuar = true;
                Sucesso = false;
                int xIdPedido = 0;

                MensagensRetorno = string.Empty;

                var service = new clPedidoService();
                // Each ½ in the command text is replaced by # before sending, and the seller comes
                // from the static ProdutoBalanca.Vendedor.
                var result = service.TrataDados(ComandoDados.Replace("½", "#"), IdPedido, ProdutoBalanca.Vendedor);
                
                Sucesso = result.sucesso;
                MensagensRetorno = result.alerta;
                xMensagem = result.alerta;
                xIdPedido = result.idMesa;

                if (!Sucesso)
                {
                    // Returning here still runs the finally block, so an order id set earlier is
                    // still looked up, with the message flag off.
                    exibirMenssagem = false;
                    return;
                }

                IdPedido = xIdPedido; //Id do pedido de balança

                // Comanda takes the command text only when an order exists, the text contains the
                // configured comanda prefix, and the text is not the empty-comanda constant.
                if (xContinuar && (IdPedido > 0) && ComandoDados.IndexOf(Configuracoes.PrefixoComanda) > -1 && !ComandoDados.Equals(MensagensBalanca.COMANDA_VAZIA))
                    Comanda = ComandoDados;

                // xRetorno is still 0 here, so each successful call stores and logs the service
                // alert.
                if (xRetorno == 0)
                {
                    MensagensRetorno = xMensagem;

                    if (Configuracoes.LogAtivo)
                        Log.SalvarLogDia(MensagensBalanca.PREFIXO_LOG, xMensagem);
                }
            }
            catch (Exception ex) 
            {
                if (Configuracoes.LogAtivo)
                    Log.SalvarLogDia(MensagensBalanca.PREFIXO_LOG, "FALHA AO CONFIRMAR A OPERAÇÃO. Motivo: " + ex.Message);
            }
            finally
            {
                // This runs after a success, an early return or an exception alike.
                if (IdPedido > 0)
                    LocalizaPedido(IdPedido, exibirMenssagem);
            }
        }

        /// <summary>
        /// Gera um pedido avulso quando o comportamento na balança esta como prduto unitário
        /// </summary>
        public void PedidoAvulso()
        {
            try
            {
                // One-hour send and receive timeouts and int.MaxValue size limits apply to this
                // single call to Configuracoes.TerminalServer.
                BasicHttpBinding http = new BasicHttpBinding();
                http.SendTimeout = new TimeSpan(1, 0, 0);
                http.ReceiveTimeout = new TimeSpan(1, 0, 0);
                http.MaxReceivedMessageSize = int.MaxValue;
                http.MaxBufferSize = int.MaxValue;

                EndpointAddress adrr = new EndpointAddress(Configuracoes.TerminalServer);
                wsTerminalServer.TerminalClient ws = new wsTerminalServer.TerminalClient(http, adrr);

                string mensagens = string.Empty;
                int idpedidoBalanca = 0;
                var idPedidoBalanca = ws.PedidoSalvarV2(out mensagens, out idpedidoBalanca, ProdutoBalanca.Vendedor, string.Empty, Configuracoes.CobrarCouvertGarcon);

                // The call's return value is taken as the new id; a value of zero or less leaves
                // IdPedido and Comanda as they were.
                if (idPedidoBalanca > 0)
                {
                    IdPedido = idPedidoBalanca;
                    Comanda = string.Empty;
                }

            }
            catch (Exception ex)
            {
                if (Configuracoes.LogAtivo)
                    Log.SalvarLogDia(MensagensBalanca.PREFIXO_LOG, "FALHA AO GERAR O PEDIDO AVULSO. Motivo: " + ex.Message);
            }
        }
        /// <summary>
        /// Imprime o pedido gerado
        /// </summary>
        public bool ImprimePedido()
        {
            try
            {
                // Mode 0 turns printing off: false is returned without contacting the service.
                if (Configuracoes.ModoOperacaoAutoAtendimento == 0)
                    return false;

                var idPedido = 0;
                // Falls back to the last order: with IdPedido 0 and IdUltimoPedido 57, the service
                // prints order 57.
                idPedido = IdPedido == 0 ? IdUltimoPedido : IdPedido;
                var clPedidoService = new clPedidoService();
                var result = clPedidoService.ImprimirPedido(idPedido);
                return result.sucesso;
            }
            catch (Exception ex) 
            {
                if (Configuracoes.LogAtivo)
                    Log.SalvarLogDia(MensagensBalanca.PREFIXO_LOG, "FALHA AO IMPRIMIR Motivo: " + ex.Message);

                return false;
            }
        }

        /// <summary>
        /// Limpa os dados da Operacao
        /// </summary>
        public void Limpar()
        {
            // Copying before zeroing keeps the finished order reachable for ImprimePedido.
            IdUltimoPedido = IdPedido;
            IdPedido = 0;
            Comanda = string.Empty;
        }

    }
}
