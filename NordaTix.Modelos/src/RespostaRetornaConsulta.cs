/*
 * Carries a query response: query ID, return text and the result as a byte array.
 */
using System;

namespace NordaTix.Modelos
{
    public class RespostaRetornaConsulta
    {
        public Guid ConsultaID { get; set; }
        public string RetTexto { get; set; }
        public byte[] ConsultaSerializadaZip { get; set; }
    }
}
