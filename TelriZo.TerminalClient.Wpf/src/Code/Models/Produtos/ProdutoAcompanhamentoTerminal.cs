using SeltaTix.Shared.Util;
using System.Data;

namespace TelriZo.TerminalClient.Wpf.Code.Models.Produtos
{
    /// <summary>
    /// Model com os dados do acompanhamento do produto no contexto do terminal
    /// </summary>
    public class ProdutoAcompanhamentoTerminal
    {
        /// <summary>
        /// Construtor padrão com o DataRow
        /// </summary>
        /// <param name="dataRow">DataRow com os dados</param>
        /// <param name="idItem">Id do item</param>
        public ProdutoAcompanhamentoTerminal(DataRow dataRow, int idItem)
        {
            // A null row returns before IdItem is assigned, so IdItem stays 0 even when idItem was
            // passed in.
            if (dataRow == null)
            {
                return;
            }

            try
            {
                // IdItem is set from the argument before the columns are read, so it survives a
                // failure reading them.
                IdItem = idItem;
                IdOpcao = Converte.ToInt(dataRow["idOpcao"]);
                DescricaoOpcao = dataRow["descOpcao"].ToString();
                
            }
            catch
            {


            }
        }

        /// <summary>
        /// Id do item
        /// </summary>
        public int IdItem { get; }
        /// <summary>
        /// Descrição da opção
        /// </summary>
        public string DescricaoOpcao { get; }
        /// <summary>
        /// Id da opção
        /// </summary>
        public int IdOpcao { get; }
    }
}
