using SeltaTix.Shared.Util;
using System.Data;

namespace TelriZo.TerminalClient.Wpf.Code.Models.Produtos
{
    /// <summary>
    /// Model com os dados da Categoria no contexto do terminal
    /// </summary>
    public class CategoriasTerminal
    {
        /// <summary>
        /// Construtor padrão com o DataRow
        /// </summary>
        /// <param name="dataRow">DataRow com os dados</param>
        public CategoriasTerminal(DataRow dataRow)
        {
            // A null row leaves DescricaoCategoria null.
            if (dataRow == null)
            {
                return;
            }

            try
            {
                DescricaoCategoria = dataRow["pro_descCategoria"].ToString();
            }
            catch
            {


            }
        }

        /// <summary>
        /// Wraps a category name without a row. The value is stored as given, null included.
        /// </summary>
        public CategoriasTerminal(string categoria)
        {
            DescricaoCategoria = categoria;
        }


        /// <summary>
        /// Descrição da categoria
        /// </summary>
        public string DescricaoCategoria { get; }
    }
}
