/*
 * Describes a query request that needs a connection string and SQL, with output formats chosen by
 * enum.
 */
using System.ComponentModel.DataAnnotations;

namespace NordaTix.Modelos
{
    public class RequisicaoRetornaConsulta
    {
        [Required]
        public string StringConexao { get; set; }
        [Required]
        public string QuerySQL { get; set; }
        /// <summary>
        /// Rejects integer values that are not defined members of the enum.
        /// </summary>
        [EnumDataType(typeof(TpArqSaidaConsulta))]
        public TpArqSaidaConsulta TpArq { get; set; }
        [EnumDataType(typeof(TpArqRelatorio))]
        public TpArqRelatorio TpRel { get; set; }
    }
}
