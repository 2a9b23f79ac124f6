/*
 * Contracts that the model classes implement: ILoja by LojaClienteZenlenex, ILojaProcessamento by
 * LojaProcessamento, IProdutoProcessamento by ProdutoProcessamento, ITokenZenlenex by
 * TokenResponse, IPedidoZenlenex by PedidoZenlenex, and IContrato by Contrato with T as ILoja.
 * Each member must be repeated in its implementer, so a change to a member here breaks that class
 * until the class is changed to match.
 */
using SeltaTix.Estrutura.Models.Enums;
using SeltaTix.Estrutura.Models.Itens;
using SeltaTix.Estrutura.Models.Pedido;
using SeltaTix.Estrutura.Models.Produto;
using SeltaTix.Models.Aplicacao;
using SeltaTix.Models.Servico;
using System;
using System.Collections.Generic;

namespace SeltaTix.Models.interfaces
{
    /// <summary>
    /// Contrato fills T with ILoja and starts Lojas as an empty list.
    /// </summary>
    public interface IContrato<T>
    {
        List<T> Lojas { get; set; }
    }

    public interface ILoja
    {
        Guid? Id { get; set; }
        string Documento { get; set; }
        string RazaoSocial { get; set; }
        List<Guid> TerminaisVinculado { get; set; }
        DateTime? DInsert { get; set; }
        DateTime? DUpdate { get; set; }
        /// <summary>
        /// Carries ServicoCliente, which holds the last run time and message of the shop's service.
        /// </summary>
        ServicosLoja Servicos { get; set; }
        /// <summary>
        /// One credential per application, each with its own Credenciaisdicionario of values.
        /// </summary>
        List<Credencial> Credenciais { get; set; }
    }

    public interface ILojaProcessamento
    {
        Guid? LojaId { get; set; }
        bool Ativo { get; set; }
        DateTime? DataInicio { get; set; }
        /// <summary>
        /// Not nullable, unlike DataInicio, so an unset expiry is DateTime.MinValue rather than
        /// null.
        /// </summary>
        DateTime DataExpiracao { get; set; }
    }

    public interface IProdutoProcessamento
    {
        List<Produtos> ProdutosPendentes { get; set; }
        string DescricaoSituacao { get; set; }
        TpSituacaoProcessamento TpSituacao { get; set; }
    }
}

namespace SeltaTix.Estrutura.Models.InterfaceModels
{
    public interface ITokenZenlenex
    {
        string Token { get; set; }
        /// <summary>
        /// Nothing in the contract ties this to CreationDate plus TimeLifeMinutes; a token made at
        /// 10:00 with 30 minutes of life could still carry any expiry.
        /// </summary>
        DateTime ExpirationDate { get; set; }
        DateTime CreationDate { get; set; }
        int TimeLifeMinutes { get; set; }
        string Type { get; set; }
    }

    public interface IPedidoZenlenex
    {
        Guid? Id { get; set; }
        StatusPedidoEnum? TpStatusPedido { get; set; }
        string TpStatusPedidoDescricao { get; set; }
        int CodigoAplicacao { get; set; }
        string CodigoReferecia { get; set; }
        string CodigoPedido { get; set; }
        DateTime? DataCriacao { get; set; }
        DateTime? DInsert { get; set; }
        DateTime? DUpdate { get; set; }
        EnderecoZenlenex EnderecoEntrega { get; set; }
        ClienteZenlenex Cliente { get; set; }
        IntegracaoPedidoZenlenex DadosIntegracao { get; set; }
        List<PagamentoZenlenex> Pagamentos { get; set; }
        List<ItensZenlenex> Items { get; set; }
        int TpPedido { get; set; }
        string TpPedidoDescricao { get; set; }
        decimal ValorEntrega { get; set; }
        decimal DescontoEcommerce { get; set; }
        decimal QuantidadeItens { get; set; }
        decimal TaxaServico { get; set; }
        decimal ValorConveniencia { get; set; }
        decimal ValorDesconto { get; set; }
        decimal ValorTotal { get; set; }
        bool Agendamento { get; set; }
        DateTime? DataAgendamentoInicial { get; set; }
        DateTime? DataAgendamentoFinal { get; set; }
    }
}
