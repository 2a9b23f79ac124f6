using SeltaTix.Shared.Util;
using System.Data;

namespace TelriZo.TerminalClient.Wpf.Code.Models
{
    /// <summary>
    /// Model com os dados do produto no contexto do terminal
    /// </summary>
    public class ProdutoDadosTerminal
    {
        /// <summary>
        /// Construtor padrão com o DataRow
        /// </summary>
        /// <param name="dataRow">DataRow com os dados</param>
        public ProdutoDadosTerminal(DataRow dataRow)
        {
            // A null row leaves every property at its default: zero for ids and amounts, null for
            // text.
            if (dataRow == null)
            {
                return;
            }

            // Columns are read in this order. If a column is missing or a conversion throws, the
            // exception is swallowed. Properties assigned before that column keep their values and
            // the rest stay at their defaults.
            try
            {
                IdProduto = (Converte.ToInt(dataRow["pro_idProduto"]));
                CodigoProduto = dataRow["pro_codProduto"].ToString();
                DescricaoProduto = dataRow["pro_descProduto"].ToString();
                UnidadeComercial = dataRow["pro_uCom"].ToString();
                // Prices are converted with Configuracoes.CasasValor as the decimal places, so
                // that setting decides how these values come out of the row.
                ValorUnitario = Converte.ToDecimal(dataRow["pro_vUnCom"], Configuracoes.CasasValor);
                DescricaoCategoria = dataRow["pro_descCategoria"].ToString();
                DescricaoSubCategoria = dataRow["pro_descSubCategoria"].ToString();
                ValorMinimoDeVenda = Converte.ToDecimal(dataRow["pro_vMinimo"], Configuracoes.CasasValor);
                ValorDeCusto = Converte.ToDecimal(dataRow["pro_vCusto"], Configuracoes.CasasValor);
                DescricaoSetor = dataRow["pro_descSetor"].ToString();
                DescricaoLocal = dataRow["pro_descLocal"].ToString();
                // The integer is cast straight to the enum, so a number with no matching member is
                // kept as an unnamed value and not rejected.
                TpBalanca = (TerminalEnuns.TipoBalanca)Converte.ToInt(dataRow["pro_indBal"]);
                InformacaoAdicional = dataRow["pro_infAdic"].ToString();
                Marca = dataRow["pro_descMarca"].ToString();

            }
            catch
            {


            }

        }

        /// <summary>
        /// Construtor padrão sem os dados
        /// </summary>
        public ProdutoDadosTerminal()
        {

        }

        /// <summary>
        /// Builds a product from values already in memory with no conversion or decimal places
        /// applied, unlike the DataRow constructor. The valorDeCompra argument is stored in
        /// ValorDeCusto.
        /// </summary>
        public ProdutoDadosTerminal(
            int idProduto,
            string codigoProduto,
            string descricaoProduto,
            string unidadeComercial, 
            decimal valorUnitario, 
            string descricaoCategoria,
            string descricaoSubCategoria,
            decimal valorMinimoDeVenda,
            decimal valorDeCompra,
            string descricaoSetor,
            string descricaoLocal,
            TerminalEnuns.TipoBalanca tpBalanca,
            string informacaoAdicional,
            string descricaoMarca)
        {
            IdProduto = idProduto;
            CodigoProduto = codigoProduto;
            DescricaoProduto = descricaoProduto;
            UnidadeComercial = unidadeComercial;
            ValorUnitario = valorUnitario;
            DescricaoCategoria = descricaoCategoria;
            DescricaoSubCategoria = descricaoSubCategoria;
            ValorMinimoDeVenda = valorMinimoDeVenda;
            ValorDeCusto = valorDeCompra;
            DescricaoSetor = descricaoSetor;
            DescricaoLocal = descricaoLocal;
            TpBalanca = tpBalanca;
            InformacaoAdicional = informacaoAdicional;
            Marca = descricaoMarca;
        }

        /// <summary>
        /// Id do produto
        /// </summary>
        public int IdProduto { get; }

        /// <summary>
        /// Código do produto
        /// </summary>
        public string CodigoProduto { get; }

        /// <summary>
        /// Descrição do produto
        /// </summary>
        public string DescricaoProduto { get; }

        /// <summary>
        /// Unidade comercial do produto
        /// </summary>
        public string UnidadeComercial { get; }

        /// <summary>
        /// Valor unitário do Produto
        /// </summary>
        public decimal ValorUnitario { get; }

        /// <summary>
        /// Descrição da categoria
        /// </summary>
        public string DescricaoCategoria { get; }

        /// <summary>
        /// Descrição da sub-categoria
        /// </summary>
        public string DescricaoSubCategoria { get; }

        /// <summary>
        /// Valor mínimo de venda
        /// </summary>
        public decimal ValorMinimoDeVenda { get; }

        /// <summary>
        /// Valor de custo
        /// </summary>
        public decimal ValorDeCusto { get; }

        /// <summary>
        /// Descrição do setor
        /// </summary>
        public string DescricaoSetor { get; }

        /// <summary>
        /// Descrição do local
        /// </summary>
        public string DescricaoLocal { get; }

        /// <summary>
        /// Tipo de balança
        /// </summary>
        public TerminalEnuns.TipoBalanca TpBalanca { get; }

        public string InformacaoAdicional { get; }
        public string Marca { get; }

        /// <summary>
        /// This is the only property that can be written after construction, and nothing in this
        /// class reads it.
        /// </summary>
        public object Tag { get; set; }
    }


}
