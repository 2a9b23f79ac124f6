using SeltaTix.Estrutura.Models.Produto;
using SeltaTix.Models.interfaces;
using System;
using System.Collections.Generic;

namespace SeltaTix.Code.Interface
{
    /// <summary>
    /// Interface que define os métodos de comunicação de produto.
    /// </summary>
    public interface IServiceProduto
    {
        /// <summary>
        /// Método responsável por atualizar uma lista de produtos.
        /// </summary>
        /// <param name="xProdutos">Produtos que serão atualizados.</param>
        /// <param name="idLoja">Loja que possui o produto.</param>
        /// <param name="codigoAplicacao">Código que armazena o identificador do sistema.</param>
        /// <param name="usuario">Usuário que atualizou o produto.</param>
        /// <param name="percEstoque">Percentual de estoque que será divido.</param>
        /// <param name="tratarNegativosEZero">Trata zerar os produtos estoque negativos e zero.</param>
        /// <param name="desativarPrecoZero">Bloqueia venda de produtos com preço zerado.</param>
        /// <param name="resetarProdutos">Resta a lista de produtos , desativando todos os que não fizerem parte desta atualização.</param>
        /// <returns>Retorna um contrato de produtos.</returns>
        IProdutoProcessamento Registro_Atualizar_Produtos(List<Produtos> xProdutos, Guid idLoja, int codigoAplicacao, string usuario, decimal percEstoque, bool tratarNegativosEZero, bool desativarPrecoZero, bool resetarProdutos);
    }
}
