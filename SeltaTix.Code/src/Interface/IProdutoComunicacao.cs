using SeltaTix.Estrutura.Models.Models.Produto;
using SeltaTix.Estrutura.Models.Produto;
using SeltaTix.Models.interfaces;
using System;
using System.Collections.Generic;

namespace SeltaTix.Code.Interface
{
    /// <summary>
    /// Inteface que define os métodos de comunicação de produto.
    /// </summary>
    public interface IProdutoComunicacao
    {
        /// <summary>
        /// Atualiza o status da carga de produtos
        /// </summary>
        /// <param name="idLoja">Loja desejada.</param>
        /// <param name="idProcessamento">Id do processamento.</param>
        /// <param name="produtosProcessados">Produtos Processados.</param>
        /// <returns>Sucesso na comunicação.</returns>
        (bool, string) Registro_Atualizar_Status_Carga_Produtos(Guid idLoja, Guid idProcessamento, ProdutosProcessamento produtosProcessados);
        /// <summary>
        /// Envia uma nova carga de produtos.
        /// </summary>
        /// <param name="produtos">Lista dos produtos a serem enviados.</param>
        /// <param name="idLoja">Loja desejada.</param>
        /// <param name="codigoAplicacao">Código do sistemas.</param>
        /// <param name="usuario">Usuário responsável pela carga.</param>
        /// <param name="resetarProdutos">Deve ser enviado todos como inativos como base na carga?</param>
        /// <returns>Processamento da carga.</returns>
        IProdutoProcessamento Registro_Enviar_Carga_Produtos(List<Produtos> produtos, Guid idLoja, int codigoAplicacao, string usuario, bool resetarProdutos);
    }
}
