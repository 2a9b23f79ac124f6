/*
 * Describes a report-processing request: connection, query, report name, optional byte payloads
 * and named parameters.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace NordaTix.Modelos
{
    public class RequisicaoProcessarRelatorio
    {
        public string StringConexao { get; set; }
        public string QuerySQL { get; set; }
        public Guid ConsultaID { get; set; }
        /// <summary>
        /// The only member here marked required for DataAnnotations validation.
        /// </summary>
        [Required]
        public string NomeRpt { get; set; }
        public byte[] RelatorioModel { get; set; }
        public byte[] ImagemLogo { get; set; }
        public byte[] DadosConsulta { get; set; }
        public List<ParametroProcessarRelatorio> RelatorioParametros { get; set; }

        public RequisicaoProcessarRelatorio()
        {
            // Starts the list empty so parameters can be added without a null check.
            RelatorioParametros = new List<ParametroProcessarRelatorio>();
        }
    }

}
