using SeltaTix.Shared.Util;
using System.Data;

namespace TelriZo.TerminalClient.Wpf.Code.Models.Produtos
{
    /// <summary>
    /// Model com os dados de Estoque do produto no contexto do terminal
    /// </summary>
    public class ProdutoEstoqueTerminal
    {
        /// <summary>
        /// Construtor padrão com o DataRow
        /// </summary>
        /// <param name="dataRow">DataRow com os dados</param>
        public ProdutoEstoqueTerminal(DataRow dataRow, string codProduto)
        {
            // A null row returns before IdItem is assigned, so it stays null despite codProduto.
            if (dataRow == null)
            {
                return;
            }

            try
            {
                // IdItem takes the product code passed in, before the columns are read, so it
                // survives a failed column.
                IdItem = codProduto;
                IdLoja = Converte.ToInt(dataRow["idLoja"]);
                // RazaoSocial is read from the "fant" column.
                RazaoSocial = dataRow["fant"].ToString();
                SaldoEstoque = Converte.ToDecimal(dataRow["qSaldo"]);
 
            }
            catch
            {


            }

        }
        public int IdLoja { get; private set;}
        public string RazaoSocial { get; private set; }
        public string IdItem { get; set; }
        public int IdProduto { get; private set; }
        public decimal SaldoEstoque { get; private set; }
    }
}
