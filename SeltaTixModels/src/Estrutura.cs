/*
 * Data shapes for orders and their items, payments and customers, for products, and for a product
 * load's processing. PedidoZenlenex and ProdutoProcessamento implement the matching interfaces
 * member for member, so a property added to an interface must be added here too. Nothing here
 * computes or checks a value: every total and list is only what the caller sets.
 */
using SeltaTix.Estrutura.Models.Enums;
using SeltaTix.Estrutura.Models.InterfaceModels;
using SeltaTix.Estrutura.Models.Itens;
using SeltaTix.Models.interfaces;
using System;
using System.Collections.Generic;

namespace SeltaTix.Estrutura.Models
{
    /// <summary>
    /// Corpo de erro das respostas (RFC 7807)
    /// </summary>
    public class ProblemDetails
    {
        /// <summary>
        /// Title is the only field kept. When this type is given as the Error of the
        /// ComunicacoHelper verbs, JsonConvert fills it from a failed response body and drops any
        /// other member of that body.
        /// </summary>
        public string Title { get; set; }
    }
}

namespace SeltaTix.Estrutura.Models.Itens
{
    public class ItensZenlenex
    {
        public string CodigoBarra { get; set; }
        public string CodigoReferencia { get; set; }
        public string Descricao { get; set; }
        public string Observacao { get; set; }
        public decimal Quantidade { get; set; }
        public decimal Valor { get; set; }
        /// <summary>
        /// Stored as given. Nothing here derives it from Quantidade and Valor, so an item of 2 ×
        /// 3.50 need not read 7.00.
        /// </summary>
        public decimal ValorTotal { get; set; }
        public bool Indisponivel { get; set; }
        public bool Desistencia { get; set; }
        /// <summary>
        /// Items nest through this list, each sub-item with its own SubItens; the list stays null
        /// unless set.
        /// </summary>
        public List<ItensZenlenex> SubItens { get; set; }
    }
}

namespace SeltaTix.Estrutura.Models.Models.Importacao
{
    /// <summary>
    /// Dados enviados ao confirmar a importação de um pedido
    /// </summary>
    public class DadosImportacao
    {
    }
}

namespace SeltaTix.Estrutura.Models.Models.Produto
{
    /// <summary>
    /// Situação do processamento de uma carga de produtos
    /// </summary>
    public class ProdutosProcessamento
    {
    }
}

namespace SeltaTix.Estrutura.Models.Pedido
{
    /// <summary>
    /// Dados enviados junto com a alteração de status de um pedido
    /// </summary>
    public class DadosAlteracaoPedido
    {
    }

    public class ClienteZenlenex
    {
        public string Nome { get; set; }
        public string Documento { get; set; }
    }

    public class EnderecoZenlenex
    {
        public string EnderecoCompleto { get; set; }
    }

    public class IntegracaoPedidoZenlenex
    {
        public string NomeIntegrador { get; set; }
    }

    public class PagamentoZenlenex
    {
        public string Nome { get; set; }
        public string Tipo { get; set; }
        public bool PagamentoRealizado { get; set; }
        public decimal Valor { get; set; }
    }

    public class PedidoZenlenex : IPedidoZenlenex
    {
        public Guid? Id { get; set; }
        /// <summary>
        /// Nullable, so an order whose status was never set reads null rather than Nenhum.
        /// </summary>
        public StatusPedidoEnum? TpStatusPedido { get; set; }
        public string TpStatusPedidoDescricao { get; set; }
        public int CodigoAplicacao { get; set; }
        /// <summary>
        /// The name is used as it stands; it must match IPedidoZenlenex, which uses the same name.
        /// </summary>
        public string CodigoReferecia { get; set; }
        public string CodigoPedido { get; set; }
        public DateTime? DataCriacao { get; set; }
        public DateTime? DInsert { get; set; }
        public DateTime? DUpdate { get; set; }
        public EnderecoZenlenex EnderecoEntrega { get; set; }
        public ClienteZenlenex Cliente { get; set; }
        public IntegracaoPedidoZenlenex DadosIntegracao { get; set; }
        public List<PagamentoZenlenex> Pagamentos { get; set; }
        public List<ItensZenlenex> Items { get; set; }
        public int TpPedido { get; set; }
        public string TpPedidoDescricao { get; set; }
        public decimal ValorEntrega { get; set; }
        public decimal DescontoEcommerce { get; set; }
        public decimal QuantidadeItens { get; set; }
        public decimal TaxaServico { get; set; }
        public decimal ValorConveniencia { get; set; }
        public decimal ValorDesconto { get; set; }
        public decimal ValorTotal { get; set; }
        /// <summary>
        /// Agendamento and the two schedule dates are set independently; nothing ties a true flag
        /// to filled dates.
        /// </summary>
        public bool Agendamento { get; set; }
        public DateTime? DataAgendamentoInicial { get; set; }
        public DateTime? DataAgendamentoFinal { get; set; }
    }
}

namespace SeltaTix.Estrutura.Models.Produto
{
    public class Produtos
    {
        public string id { get; set; }
        public string Descricao { get; set; }
        public string InfAdic { get; set; }
        /// <summary>
        /// Typed as object, so JsonConvert leaves whatever JSON arrives here as a JToken rather
        /// than a typed category.
        /// </summary>
        public object ProdCategoria { get; set; }
        public List<ProdutoVariacao> Variacao { get; set; }
    }

    public class ProdutoVariacao
    {
        public decimal EstoqueAtual { get; set; }
        public decimal Valor { get; set; }
        public bool ProdutoBalanca { get; set; }
        public bool Ativo { get; set; }
    }

    public class ProdutoProcessamento : IProdutoProcessamento
    {
        public List<Produtos> ProdutosPendentes { get; set; }
        public string DescricaoSituacao { get; set; }
        /// <summary>
        /// aguardandoInicio is the only member and the zero, so every new instance starts with it.
        /// </summary>
        public TpSituacaoProcessamento TpSituacao { get; set; }
    }
}
