using TelriZo.TerminalClient.Wpf.Code.Integracao.Modelo;
using System;
using System.Collections.Generic;

namespace TelriZo.TerminalClient.Wpf.Code.Integracao
{
    /// <summary>
    /// Each operation reports its outcome as Success and Message. The search methods also return a
    /// list of PedidoFrete.
    /// </summary>
    public interface IEFrete
    {
        /// <summary>
        /// Indica o tipo de integração
        /// </summary>
        FreteHelper.TpIntegracaoFrete Integracao { get; }

        /// <summary>
        /// Nome da Frete
        /// </summary>
        string NomeFrete { get; }

        /// <summary>
        /// Muda o status do pedido de acordo com a situação atual no pedido
        /// </summary>
        /// <param name="xIdPedido">Id do pedido</param>
        /// <param name="xIdExterno">Id Externo do pedido</param>
        /// <param name="xNovaSituacaoPedido">Nova situação do pedido</param>
        /// <returns></returns>
        (bool Success, string Message) Registro_AlteraStatusPedido(string xIdPedido, string xIdExterno, StatusPedido xNovaSituacaoPedido);

        /// <summary>
        /// Pesquisa os pedido e retorna os dados dos pedidos
        /// </summary>
        (List<PedidoFrete> Pedidos, bool Success, string Message) Registro_buscarPedidos();

        /// <summary>
        /// Busca o pedido específico por id
        /// </summary>
        /// <param name="xIdPedido">Id do pedido</param>
        /// <returns>Retorna o pedido específico caso encontrado</returns>
        (List<PedidoFrete> Pedidos, bool Success, string Message) Registro_buscarPedidoId(string xIdPedido);

        /// <summary>
        /// Busca os pedido por endereço
        /// </summary>
        /// <param name="xEndereco">Endereço de referencia para pesquisa</param>
        /// <returns>Retorna a lista de pessoidos referente ao endereço</returns>
        (List<PedidoFrete> Pedidos, bool Success, string Message) Registro_buscarPedidoEndereco(string xEndereco);

        /// <summary>
        /// Busca os pedidos por status do pedido
        /// </summary>
        /// <param name="xStatus">Status de referencia para pesquisa</param>
        /// <returns>Retorna a lista de pedidos referente ao status</returns>
        (List<PedidoFrete> Pedidos, bool Success, string Message) Registro_buscarPedidoStatus(StatusPedido xStatus);

        /// <summary>
        /// Busca o pedido por data
        /// </summary>
        /// <param name="xData">Data do pedido</param>
        /// <returns>Retorna o pedido de acordo com a data informada</returns>
        (List<PedidoFrete> Pedidos, bool Success, string Message) Registro_buscarPedidoData(DateTime xData);
        
        (bool Success, string Message) Registro_CancelarPedido(string xIdEntrega, string xIdExterno);
    }
}
