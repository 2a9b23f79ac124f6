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
    public interface IPedidosComunicacao
    {
        /// <summary>
        /// Método responsável por retornar um pedido pelo ID.
        /// </summary>
        /// <param name="idPedido">id do pedido.</param>
        /// <returns>Retorna um contrato de pedido.</returns>
        IPedidoZenlenex Registro_BuscarPedido(Guid idPedido);
        /// <summary>
        /// Método responsável por retornar um vetor de pedidos a partir de um range de ids.
        /// </summary>
        /// <param name="values">Ids dos pedidos.</param>
        /// <returns>Lista de pedidos.</returns>
        List<IPedidoZenlenex> Registro_BuscarPedidos(List<Guid?> values);
        /// <summary>
        /// Método responsável por retornar um vetor de pedidos a partir de uma data de inicio e fim.
        /// </summary>
        /// <param name="dataInicial">Data de inicio.</param>
        /// <param name="dataFinal">Data Final.</param>
        /// <param name="status">Status dos pedidos</param>
        /// <returns>Lista de pedidos.</returns>
        List<IPedidoZenlenex> Registro_BuscarPedido(DateTime dataInicial, DateTime dataFinal, StatusPedidoEnum status);
        /// <summary>
        /// Método responsável por alterar o status do Pedido.
        /// </summary>
        /// <param name="idPedido">Id do Pedido</param>
        /// <param name="status">Status a ser alterado.</param>
        /// <param name="dados">Dados extras</param>
        /// <returns>Pedido atualizado.</returns>
        IPedidoZenlenex Registro_AlterarStatusPedido(Guid idPedido, StatusPedidoEnum status, DadosAlteracaoPedido dados);
        /// <summary>
        /// Método responsável por solicitar um stream de pedidos.
        /// </summary>
        /// <param name="idLoja">Loja que se deseja uma atualização.</param>
        /// <param name="status">Status dos pedidos</param>
        /// <param name="dataInicial">Data Inicial</param>
        /// <param name="dataFinal">Data Final</param>
        /// <returns>Sucesso na execução.</returns>
        (bool, string) Registro_Sincronizar_Pedidos(Guid idLoja, StatusPedidoEnum status, DateTime dataInicial, DateTime dataFinal);
        /// <summary>
        /// Método responsável por salvar dados da importacao a um pedido.
        /// </summary>
        /// <param name="idPedido">Id do pedido a ser atualizado.</param>
        /// <param name="idLoja">Loja</param>
        /// <param name="dadosImportacao">Dados da Importação.</param>
        /// <returns>Sucesso na execução.</returns>
        (bool, string) Registro_SalvarImportacaoPedido(Guid idPedido, Guid idLoja, DadosImportacao dadosImportacao);
    }
}
