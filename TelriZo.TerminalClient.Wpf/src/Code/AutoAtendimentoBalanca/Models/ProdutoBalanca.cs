/*
 * Looks up the product sold by weight and adds it to an order. The product fields are static and
 * shared across the process, even though the lookup and insert methods are instance methods.
 * ConsultarProdutoBalanca looks the product up by code in the configured price table and fills the
 * description, unit price text and total. InserirProdutoBalanca saves a found product as an order
 * item with the weighed quantity; otherwise it hands the code to clPedidoService.TrataDados as
 * generic command data. Both return a success flag with a message, and on an exception they log
 * and return (false, "").
 */
using TelriZo.TerminalClient.Wpf.Code.AutoAtendimentoBalanca.Services;
using System;
using Zenlenex_Framework.Util;
using TelriZo.TerminalClient.Wpf.Code.Models;
using TelriZo.TerminalClient.Wpf.Code.Service;

namespace TelriZo.TerminalClient.Wpf.Code.AutoAtendimentoBalanca.Models
{
    public class ProdutoBalanca
    {
        /// <summary>
        /// Seeded once from Configuracoes.CodProdutoBalanca when the type initializes; Limpar sets
        /// it to empty and does not restore it.
        /// </summary>
        private static string codigoProduto = Configuracoes.CodProdutoBalanca;

        public static string CodigoProduto { get => codigoProduto; set => codigoProduto = value; }

        private static string descricaoProduto = string.Empty;

        public static string DescricaoProduto { get => descricaoProduto; set => descricaoProduto = value; }

        private static string valorProduto = string.Empty;

        public static string ValorProduto { get => valorProduto; set => valorProduto = value; }

        private static decimal quantidadeProduto = 0;

        public static decimal QuantidadeProduto { get => quantidadeProduto; set => quantidadeProduto = value; }

        private static decimal valorTotalProduto = 0;

        public static decimal ValorTotalProduto { get => valorTotalProduto; set => valorTotalProduto = value; }

        private static string codigoVendedor = string.Empty;

        public static string CodigoVendedor { get => codigoVendedor; set => codigoVendedor = value; }

        private static string vendedor = string.Empty;

        public static string Vendedor { get => vendedor; set => vendedor = value; }
        
        private static ProdutoDadosTerminal VerificarDadosProduto(string xCodigo)
        {
            var service = new clProdutoService();

            // Searches by code with id 0 and with the price table from Configuracoes.TabelaPrecos
            // converted to int, discarding both out values.
            return service.BuscarProdutoCodigo(0, xCodigo, (int)(Converte.ToInt(Configuracoes.TabelaPrecos)), out _, out _);
        }

        /// <summary>
        /// Consulta os dados do produto da balança
        /// </summary>
        public (bool, string) ConsultarProdutoBalanca(string xCodigo, decimal xQcom)
        {
            try
            {
                var dadosProduto = VerificarDadosProduto(xCodigo);

                // An unknown code returns failure and leaves the static fields holding the
                // previous product.
                if (dadosProduto == null) return (false, "");

                DescricaoProduto = dadosProduto.DescricaoProduto;
                // Stored as the text of Converte.ToDecimal(ValorUnitario, 2).
                ValorProduto = Converte.ToDecimal(dadosProduto.ValorUnitario, 2).ToString();
                // The total is quantity times unit price, for example 0.350 × 40.00 = 14.00;
                // QuantidadeProduto is not updated here.
                ValorTotalProduto = xQcom * dadosProduto.ValorUnitario;

                // Success returns (true, ""); callers get the product data through the static
                // fields.
                return (true, "");
            }
            catch (Exception ex)
            {
                // The log uses the static CodigoProduto, which can differ from the xCodigo that
                // was searched.
                if (Configuracoes.LogAtivo)
                    Log.SalvarLogDia(MensagensBalanca.PREFIXO_LOG, "FALHA NA CONSULTA DO PRODUTO. PRODUTO CÓDIGO: " + CodigoProduto + ".  MOTIVO: " + ex.Message);

                return (false, "");
            }
        }

        /// <summary>
        /// Insere o produto da balança no pedido
        /// </summary>
        public (bool, string) InserirProdutoBalanca(string xCodigo, decimal xQcom, int idPedido, string vendedor)
        {
            try
            {
                var dadosProduto = VerificarDadosProduto(xCodigo);

                //Validar para processar produto balança
                var pedidoService = new clPedidoService();
                var atendimentoBalanca = new AtendimentoBalancaService();
                var balancaService = new BalancaService();
                
                if (dadosProduto != null)
                {
                    // The seller check runs before the item is saved.
                    atendimentoBalanca.VerificarVendedor();
                    
                    // Saves one item with quantity xQcom, passing the unit price as both the unit
                    // value and the sale value; Item2 of the result is the success flag and Item3
                    // the message.
                    var pedidos = pedidoService.Itens.SalvarPedido(Configuracoes.Usuario
                              , 0 //Codigo Acompanhamento | 0 se for apenas produto
                              , idPedido //Id Pedido
                              , vendedor //Identificação Garçom
                              , xCodigo //Codigo Produto
                              , dadosProduto.UnidadeComercial //Unidade Produto
                              , dadosProduto.ValorUnitario //ValorUnitario
                              , dadosProduto.ValorUnitario //ValorVenda
                              , xQcom //Quantidade|
                              , dadosProduto.InformacaoAdicional //Observação
                              , dadosProduto.DescricaoProduto
                              , dadosProduto.DescricaoCategoria
                              , dadosProduto.DescricaoSubCategoria
                              , dadosProduto.DescricaoSetor
                              , dadosProduto.DescricaoSetor
                              , Configuracoes.VariavelSalaoSetor
                    );
                    
                    if (!pedidos.Item2)
                    {
                        if (Configuracoes.LogAtivo)
                            Log.SalvarLogDia(MensagensBalanca.PREFIXO_LOG, pedidos.Item3 + ". PRODUTO CÓDIGO: " + CodigoProduto + ".");

                        // A blank service message is replaced by RETORNO_PEDIDO_INSERCAO, so a
                        // failure always carries text.
                        return (false, string.IsNullOrWhiteSpace(pedidos.Item3) ? MensagensBalanca.RETORNO_PEDIDO_INSERCAO : pedidos.Item3);
                    }

                    // The success text is built from the description, the total (quantity × unit
                    // price) and the quantity.
                    return (true, balancaService.FormatRetornoBalanca(dadosProduto.DescricaoProduto, xQcom * dadosProduto.ValorUnitario, xQcom));
                }
                else
                {
                    // A code with no product is sent to TrataDados with the order and the seller,
                    // and its alert becomes the returned message.
                    var resultado = pedidoService.TrataDados(xCodigo, idPedido, vendedor);

                    if (!resultado.sucesso)
                    {
                        if (Configuracoes.LogAtivo)
                            Log.SalvarLogDia(MensagensBalanca.PREFIXO_LOG, resultado.alerta + ". PRODUTO CÓDIGO: " + CodigoProduto + ".");

                        return (false, string.IsNullOrWhiteSpace(resultado.alerta) ? MensagensBalanca.RETORNO_PEDIDO_INSERCAO : resultado.alerta);
                    }

                    return (true, resultado.alerta);
                }
            }
            catch (Exception ex)
            {
                if (Configuracoes.LogAtivo)
                    Log.SalvarLogDia(MensagensBalanca.PREFIXO_LOG, "FALHA NA CONSULTA DO PRODUTO. PRODUTO CÓDIGO: " + CodigoProduto + ".  MOTIVO: " + ex.Message);

                return (false, "");
            }
        }

        /// <summary>
        /// Limpa os dados da Operacao
        /// </summary>
        public static void Limpar()
        {
            // The seller fields are kept, so the seller carries over to the next operation, while
            // CodigoProduto becomes empty instead of the configured default.
            CodigoProduto = string.Empty;
            DescricaoProduto = string.Empty;
            ValorProduto = string.Empty;
            QuantidadeProduto = 0;
            ValorTotalProduto = 0;
        }
    }
}
