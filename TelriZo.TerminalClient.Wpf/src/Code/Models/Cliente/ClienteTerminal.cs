/*
 * Copies a client's document, name, extra info, plain and formatted addresses and phone from one
 * DataRow into read-only properties.
 */
using System.Data;

namespace TelriZo.TerminalClient.Wpf.Code.Models.Cliente
{
    public class ClienteTerminal
    {

        public ClienteTerminal(DataRow dr)
        {
            
            // Field<string> turns DBNull into null. Any exception stops the copy silently: a
            // missing column leaves that property and every later one null, and a null row leaves
            // all of them null.
            try
            {
                Doc = dr.Field<string>("cli_doc");
                Nome = dr.Field<string>("cli_xnome");
                MaisInfo = dr.Field<string>("cli_maisInfo");
                Endereco = dr.Field<string>("cli_endereco");
                EnderecoFormatado = dr.Field<string>("cli_enderecoFormatado");
                Telefone = dr.Field<string>("cli_telefone");
            }
            catch
            {

            }
        }
        public string Doc { get; }
            
        public string Nome { get; }
           
        public string MaisInfo { get; }
            
        public string Endereco { get; }
        public string EnderecoFormatado { get; }

        public string Telefone { get; }
    }
}
