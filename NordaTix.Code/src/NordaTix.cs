/*
 * Wraps a report web API behind a class that keeps one HttpClient per instance. Either constructor
 * sets the base address and a JSON Accept header. RetornaConsulta and ProcessarRelatorio each
 * encrypt the caller's connection string, post a JSON body to their own relative route, and
 * deserialize the reply into their response model. Each call also sets the inherited RetNumero and
 * RetTexto: 0 only for a 201 Created reply, and 1 for any other status or for an exception, whose
 * message becomes RetTexto.
 */
using Newtonsoft.Json;
using Zenlenex_Framework.Util;
using NordaTix.Modelos;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace NordaTix.Code
{
    public class NordaTix : Propriedades
    {
        /// <summary>
        /// Both request methods share this client, so headers set on DefaultRequestHeaders carry
        /// over from one call to the next.
        /// </summary>
        HttpClient xRequest;

        public NordaTix()
        {
            xRequest = new HttpClient();
            // The URL comes from the project resources, and relative routes such as
            // api/Relatorio/retornaConsulta are resolved against it.
            xRequest.BaseAddress = new Uri(Properties.Resources.URL_API);
            xRequest.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
        }

        public NordaTix(string xEnderecoApi)
        {
            xRequest = new HttpClient();
            xRequest.BaseAddress = new Uri(xEnderecoApi);
            xRequest.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
        }

        /// <summary>
        /// HttpClient accepts a new Timeout only before its first request is sent, so call this
        /// right after construction; for example, SetTimeout(30) gives each post 30 seconds.
        /// </summary>
        public void SetTimeout(double segundos)
        {
            xRequest.Timeout = TimeSpan.FromSeconds(segundos);
        }

        public RespostaRetornaConsulta RetornaConsulta(RequisicaoRetornaConsulta xRequisicaoRetornaConsulta)
        {
            RespostaRetornaConsulta xResposta = new RespostaRetornaConsulta();

            try
            {
                // The key is assigned just before Criptografar so the connection string is
                // encrypted with it; only StringConexao is encrypted, and the query and type
                // fields are sent as given.
                Criptografia.Chave = "<CHAVE_CRIPTOGRAFIA>";
                var xParam = new
                {
                    StringConexao = Criptografia.Criptografar(xRequisicaoRetornaConsulta.StringConexao),
                    QuerySQL = xRequisicaoRetornaConsulta.QuerySQL,
                    TpArq = xRequisicaoRetornaConsulta.TpArq,
                    TpRel = xRequisicaoRetornaConsulta.TpRel
                };

                StringContent xDados = new StringContent(JsonConvert.SerializeObject(xParam), Encoding.UTF8, "application/json");
                // Removing the header first keeps a single Authorization value, because the header
                // remains from the previous call on this client. TryAddWithoutValidation accepts
                // the raw value without a format check, and a null from Registro_SenhaWS is sent
                // as an empty string.
                xRequest.DefaultRequestHeaders.Remove("Authorization");
                xRequest.DefaultRequestHeaders.TryAddWithoutValidation("Authorization", clPropriedades.Registro_SenhaWS() ?? "");

                var result = xRequest.PostAsync("api/Relatorio/retornaConsulta", xDados).Result;
                // The body is deserialized whatever the status, so an error reply that matches the
                // model still supplies its RetTexto.
                RespostaRetornaConsulta xRetorno = JsonConvert.DeserializeObject<RespostaRetornaConsulta>(result.Content.ReadAsStringAsync().Result);

                xResposta = xRetorno;

                // Only 201 counts as success, so a 200 reply with a valid body still ends with
                // RetNumero 1.
                if (result.StatusCode == HttpStatusCode.Created)
                {
                    RetNumero = 0;
                    RetTexto = xRetorno.RetTexto;
                }
                else
                {
                    if (xRetorno != null)
                    {
                        RetNumero = 1;
                        RetTexto = xRetorno.RetTexto;
                    }
                    else
                    {
                        RetNumero = 1;
                        RetTexto = "Erro ao Processar a Consulta";
                    }
                }
            }
            catch (Exception Ex)
            {
                // When the failure happens before the reply is parsed, the method returns the
                // empty instance created at the start.
                RetNumero = 1;
                RetTexto = Ex.Message;
            }

            return xResposta;
        }

        /// <summary>
        /// Follows the same flow as RetornaConsulta, but posts the query, the encrypted connection
        /// string, ConsultaID, report model, parameters, logo, report name and query data to
        /// api/Relatorio/processarRelatorio, and uses its own fallback text.
        /// </summary>
        public RespostaProcessarRelatorio ProcessarRelatorio(RequisicaoProcessarRelatorio xRequisicaoProcessarRelatorio)
        {
            RespostaProcessarRelatorio xResposta = new RespostaProcessarRelatorio();

            try
            {
                Criptografia.Chave = "<CHAVE_CRIPTOGRAFIA>";
                var xParam = new
                {
                    QuerySQL = xRequisicaoProcessarRelatorio.QuerySQL,
                    StringConexao = Criptografia.Criptografar(xRequisicaoProcessarRelatorio.StringConexao),
                    ConsultaID = xRequisicaoProcessarRelatorio.ConsultaID,
                    RelatorioModel = xRequisicaoProcessarRelatorio.RelatorioModel,
                    RelatorioParametros = xRequisicaoProcessarRelatorio.RelatorioParametros,
                    ImagemLogo = xRequisicaoProcessarRelatorio.ImagemLogo,
                    NomeRpt = xRequisicaoProcessarRelatorio.NomeRpt,
                    DadosConsulta = xRequisicaoProcessarRelatorio.DadosConsulta
                };

                StringContent xDados = new StringContent(JsonConvert.SerializeObject(xParam), Encoding.UTF8, "application/json");
                xRequest.DefaultRequestHeaders.Remove("Authorization");
                xRequest.DefaultRequestHeaders.TryAddWithoutValidation("Authorization", clPropriedades.Registro_SenhaWS() ?? "");

                var result = xRequest.PostAsync("api/Relatorio/processarRelatorio", xDados).Result;
                RespostaProcessarRelatorio xRetorno = JsonConvert.DeserializeObject<RespostaProcessarRelatorio>(result.Content.ReadAsStringAsync().Result);

                xResposta = xRetorno;

                if (result.StatusCode == HttpStatusCode.Created)
                {
                    RetNumero = 0;
                    RetTexto = xRetorno.RetTexto;
                }
                else
                {
                    if (xRetorno != null)
                    {
                        RetNumero = 1;
                        RetTexto = xRetorno.RetTexto;
                    }
                    else
                    {
                        RetNumero = 1;
                        RetTexto = "Erro ao Processar o Relatório.";
                    }
                }
            }
            catch (Exception Ex)
            {
                RetNumero = 1;
                RetTexto = Ex.Message;
            }

            return xResposta;
        }
    }
}
