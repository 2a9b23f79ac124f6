using SeltaTix.Shared.Util;
using System.Data;

namespace TelriZo.TerminalClient.Wpf.Code.Models.Produtos
{
    /// <summary>
    /// Model com os dados da SubCategoria no contexto do terminal
    /// </summary>
    public class SubCategoriaTerminal
    {
        /// <summary>
        /// Construtor padrão com o DataRow
        /// </summary>
        /// <param name="dataRow">DataRow com os dados</param>
        public SubCategoriaTerminal(DataRow dataRow)
        {
            // A null row leaves both descriptions null.
            if (dataRow == null)
            {
                return;
            }

            // If the category column reads but the sub-category column does not, only
            // DescricaoCategoria is set.
            try
            {
                DescricaoCategoria = dataRow["pro_descCategoria"].ToString();
                DescricaoSubCategoria = dataRow["pro_descSubCategoria"].ToString();
            }
            catch
            {


            }
        }

        /// <summary>
        /// Stores both names as given, with no row and no check.
        /// </summary>
        public SubCategoriaTerminal(string descricaoCategoria, string descricaoSubCategoria)
        {
            DescricaoCategoria = descricaoCategoria;
            DescricaoSubCategoria = descricaoSubCategoria;

        }


        /// <summary>
        /// Descrição da categoria
        /// </summary>
        public string DescricaoCategoria { get; }
        /// <summary>
        /// Descrição da sub-categoria
        /// </summary>
        public string DescricaoSubCategoria { get; }
    }
}
