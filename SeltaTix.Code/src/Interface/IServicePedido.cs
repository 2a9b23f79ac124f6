using SeltaTix.Estrutura.Models.Enums;
using SeltaTix.Estrutura.Models.InterfaceModels;
using SeltaTix.Estrutura.Models.Models.Importacao;
using SeltaTix.Estrutura.Models.Pedido;
using System;
using System.Collections.Generic;

namespace SeltaTix.Code.Interface
{
    /// <summary>
    /// Interface que define os métodos do serviço de pedidos.
    /// </summary>
    public interface IServicePedido
    {
        /// <summary>
        /// Método responsável por selecionar um determinado pedido.
        /// </summary>
        /// <param name="idPedido">Identificador do Pedido.</param>
        /// <returns>Pedido encontrado.</returns>
        IPedidoZenlenex Registro_BuscarPedido(Guid idPedido);
        /// <summary>
        /// Método responsável por buscar uma lista de pedidos.
        /// </summary>
        /// <param name="values">Guids dos pedidos a serem importados.</param>
        /// <returns>Lista de pedidos com os Guids requisitados.</returns>
        List<IPedidoZenlenex> Registro_BuscarPedidos(List<Guid?> values);
        /// <summary>
        /// Método responsável por buscar uma lista de pedidos filtrando com datas e status.
        /// </summary>
        /// <param name="dataInicial">Data de inico.</param>
        /// <param name="dataFinal">Data limite.</param>
        /// <param name="status">Status dos pedidos</param>
        /// <returns>Lista dos pedidos de acordo com os filtros.</returns>
        List<IPedidoZenlenex> Registro_BuscarPedido(DateTime dataInicial, DateTime dataFinal, StatusPedidoEnum status);
        /// <summary>
        /// Método responsável por sincroniar os dados dos pedidos.
        /// </summary>
        /// <param name="idLoja">Loja que pertence os pedidos.</param>
        /// <param name="status">Status dos pedidos</param>
        /// <param name="dataInicial">Data de incio do range.</param>
        /// <param name="dataFinal">Data do fim do range.</param>
        /// <returns>Sucesso na execuções desta função.</returns>
        bool Registro_Sincronizar_Pedidos(Guid idLoja, StatusPedidoEnum status, DateTime dataInicial, DateTime dataFinal);
        /// <summary>
        /// Método responsável por alterar o status de um pedido.
        /// </summary>
        /// <param name="idPedido">Identificador do pedido.</param>
        /// <param name="status">Status que o pedido será definido</param>
        /// <param name="dadosAlteracaoPedido">Dados extras para alterar o pedido</param>
        /// <returns>Pedido atualizado.</returns>
        IPedidoZenlenex Registro_AlterarStatusPedido(Guid idPedido, StatusPedidoEnum status, DadosAlteracaoPedido dadosAlteracaoPedido = null);
        /// <summary>
        /// Método responsável por salvar os dados de uma importação de um pedido.
        /// </summary>
        /// <param name="idPedido">Id do Pedido</param>
        /// <param name="idLoja">Loja que recebeu o pedido</param>
        /// <param name="dadosImportacao">Dados adicionais que serão salvos</param>
        /// <returns>Retorno se o pedido foi salvo com sucesso</returns>
        (bool, string) Registro_SalvarImportacaoPedido(Guid idPedido, Guid idLoja, DadosImportacao dadosImportacao);
    }
}
