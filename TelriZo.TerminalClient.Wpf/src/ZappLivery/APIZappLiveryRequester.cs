/*
 * Calls the ZappLivery HTTP API to look up an order, to quote a freight price between two
 * addresses and to create an order. Each public method builds a new HttpClient from the base
 * address in Urls and adds an Authorization header. It then sends the request through
 * ComunicacoHelper and reports the HTTP status and any error text through out parameters. A 200
 * response returns the deserialized body. Any other status returns null, with xMensagemError
 * filled from the body's error.message when that value is present. Exceptions are rethrown as
 * ApplicationException, prefixed with a message from MensagensExceptions.
 */
using Newtonsoft.Json.Linq;
using TelriZo.TerminalClient.Wpf.Code;
using TelriZo.TerminalClient.Wpf.ZappLivery.Modelo;
using System;
using System.Net;
using System.Net.Http;
using System.Text;

namespace TelriZo.TerminalClient.Wpf.ZappLivery
{
    internal static class APIZappLiveryRequester
    {
        /// <summary>
        /// Both ids default to "0", which Urls.Get_Pedido writes straight into the query string.
        /// This method builds its Authorization value itself, while the other two methods read
        /// theirs from Configuracoes.ZappLivery.Auth().
        /// </summary>
        public static ResponseConsultarPedido GetPedido(out int xStatusCode, out string xMensagemError, string xIdPedidoReferencia = "0", string xIdPrestador = "0")
        {
            try
            {
                xMensagemError = string.Empty;
                ComunicacaoApi api = new ComunicacaoApi(new Uri(Urls.Url_Request));
                string auth = "Authorization";
                // Builds an HTTP Basic credential: the user:password text becomes ISO-8859-1
                // bytes, which are Base64 encoded and prefixed with "Basic ".
                string valor = "Basic " + System.Convert.ToBase64String(System.Text.ASCIIEncoding.GetEncoding("ISO-8859-1").GetBytes("<USUARIO>:<SENHA>"));
                // Gera o Http, popula com a autenticacao
                HttpClient httpClient = api.Registro_GerarHttpCliente().HttpCliente; // Gera a requisição
                ComunicacoHelper.Registro_InserirAuthorization(httpClient, auth, valor); // Insere a autenticação na requisição do request

                var response = ComunicacoHelper.Get<ResponseConsultarPedido, object>(httpClient, Urls.Get_Pedido(xIdPedidoReferencia, xIdPrestador));
                // The status is taken before the body is checked, so callers receive it on both
                // success and failure.
                xStatusCode = (int)response.StatusCode;

                // Both conditions must hold, so a 200 with no deserialized body still falls
                // through and ends with null.
                if (response.Resposta != null && response.StatusCode == HttpStatusCode.OK)
                {              
                    return response.Resposta;
                }
                // ErrosResposta holds the error body. Its error.message, when present, becomes
                // xMensagemError; otherwise the message stays empty.
                if(response.ErrosResposta != null)
                {
                    if(JObject.Parse(response.ErrosResposta.ToString())["error"]["message"] != null)
                       xMensagemError = JObject.Parse(response.ErrosResposta.ToString())["error"]["message"].ToString();
                }
                return null;
            }
            catch (Exception ex)
            {
                // The caught exception is not kept as InnerException; only its Message survives,
                // appended after the prefix.
                throw new ApplicationException(MensagensExceptions.Error_Consultar_Pedido() + ex.Message);
            }
        }

        public static ResponseGetFrete GetValorFrete(string xOrigemEndereco, string xDestinoEndereco, out int xStatusCode, out string xMensagemError)
        {
            // Assigned before the try so the out parameter is set on every path that returns
            // normally.
            xMensagemError = string.Empty;
            try
            {
                ComunicacaoApi api = new ComunicacaoApi(new Uri(Urls.Url_Request));
                string auth = "Authorization";
                // Gera o Http, popula com a autenticacao
                HttpClient httpClient = api.Registro_GerarHttpCliente().HttpCliente; // Gera a requisição
                ComunicacoHelper.Registro_InserirAuthorization(httpClient, auth, Configuracoes.ZappLivery.Auth()); // Insere a autenticação na requisição do request

                var response = ComunicacoHelper.Get<ResponseGetFrete, object>(httpClient, Urls.Get_ValorFrete(xOrigemEndereco, xDestinoEndereco));
                xStatusCode = (int)response.StatusCode;
                // A 200 returns Resposta as is, without the null check the other two methods make,
                // so an empty 200 body yields null with an empty xMensagemError.
                if (response.StatusCode == HttpStatusCode.OK)
                    return response.Resposta;
                if (response.ErrosResposta != null)
                {
                    if (JObject.Parse(response.ErrosResposta.ToString())["error"]["message"] != null)
                        xMensagemError = JObject.Parse(response.ErrosResposta.ToString())["error"]["message"].ToString();
                }
                return null;
            }
            catch (Exception ex)
            {
                throw new ApplicationException(MensagensExceptions.Error_Consultar_Frete() + ex.Message);
            }
        }

        public static ResponseCriarPedido PostPedido(RequestCriarPedido pedido, out int xStatusCode, out string xMensagemError)
        {
            try
            {
                xMensagemError = string.Empty;
                ComunicacaoApi api = new ComunicacaoApi(new Uri(Urls.Url_Request));
                string auth = "Authorization";
                // Gera o Http, popula com a autenticacao
                HttpClient httpClient = api.Registro_GerarHttpCliente().HttpCliente; // Gera a requisição
                ComunicacoHelper.Registro_InserirAuthorization(httpClient, auth, Configuracoes.ZappLivery.Auth()); // Insere a autenticação na requisição do request

                // The order is sent as the request body. Success is decided only by HTTP status
                // and a non-null body, not by the StatusInsercao field inside it.
                var response = ComunicacoHelper.Post<ResponseCriarPedido, object>(httpClient, Urls.Post_Pedido(), pedido);
                xStatusCode = (int)response.StatusCode;
                if (response.Resposta != null && response.StatusCode == HttpStatusCode.OK)
                {
                    return response.Resposta;
                }
                if (response.ErrosResposta != null)
                {
                    if (JObject.Parse(response.ErrosResposta.ToString())["error"]["message"] != null)
                        xMensagemError = JObject.Parse(response.ErrosResposta.ToString())["error"]["message"].ToString();
                }
                return null;
            }
            catch (Exception ex)
            {
                throw new ApplicationException(MensagensExceptions.Error_Criar_Pedido() + ex.Message);
            }
        }
        /// <summary>
        /// Groups the API base address with the builders of the relative paths used against it.
        /// </summary>
        struct Urls
        {
            public const string Url_Request = "https://webapizapplivery-homolog.azurewebsites.net";

            /// <summary>
            /// Values are inserted into the query as given; with GetPedido's defaults this yields
            /// "?pedidoID=0&amp;prestadorID=0".
            /// </summary>
            public static string Get_Pedido(string xIdPedidoReferencia, string xIdPrestador)
            {
                return $"/api/Prestador/Pedido?pedidoID={xIdPedidoReferencia}&prestadorID={xIdPrestador}";
            }
            /// <summary>
            /// Both addresses are free text placed in the query; for example origem "A" and destino
            /// "B" give "CalcularFrete?origemEndereco=A&amp;destinoEndereco=B".
            /// </summary>
            public static string Get_ValorFrete(string xOrigemEndereco, string xDestinoEndereco)
            {
                return $"/api/WebSvcExterno/CalcularFrete?origemEndereco={xOrigemEndereco}&destinoEndereco={xDestinoEndereco}";
            }

            public static string Post_Pedido()
            {
                return $"/api/WebSvcExterno/CriarPedido";
            }
        }
        /// <summary>
        /// Prefixes for the ApplicationException messages; the caught exception's Message is
        /// appended directly after each one.
        /// </summary>
        struct MensagensExceptions
        {
            public static string Error_Criar_Pedido()
            {
                return $"Houve um problema com a criação do pedido. Motivo: ";
            }
            public static string Error_Consultar_Pedido()
            {
                return $"Houve um problema com a consulta do pedido. Motivo:";
            }
            public static string Error_Consultar_Frete()
            {
                return $"Houve um problema com a consulta do Frete. Motivo:";
            }
        }
    }
}
