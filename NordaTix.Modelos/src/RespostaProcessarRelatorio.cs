/*
 * Carries a report response: query ID, return text and report URL.
 */
using System;

namespace NordaTix.Modelos
{
    public class RespostaProcessarRelatorio
    {
        public Guid ConsultaID { get; set; }
        public string RetTexto { get; set; }
        public string UrlRelatorio { get; set; }
    }
}
