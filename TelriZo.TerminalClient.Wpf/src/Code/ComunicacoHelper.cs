using Newtonsoft.Json;
using SeltaTix.Shared.Util;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace TelriZo.TerminalClient.Wpf.Code
{
    public class ComunicacaoApi
    {
        readonly Uri ApiUrl;

        /// <summary>
        /// Cria uma comunição de API
        /// </summary>
        /// <param name="ApiUrl">Uri da API. Exemplo: Uri ApiUrl = new Uri("https://api.example/api/");</param>
        public ComunicacaoApi(Uri ApiUrl)
        {
            this.ApiUrl = ApiUrl;
        }

        /// <summary>
        /// Valida o certificado SSL/TLS do servidor.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="certificate"></param>
        /// <param name="chain"></param>
        /// <param name="policyErrors"></param>
        /// <returns></returns>
        private static bool AllwaysGoodCertificate(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors policyErrors)
        {
            return policyErrors == System.Net.Security.SslPolicyErrors.None;
        }

        /// <summary>
        /// Retorna o HttpClient que será utiliza para fazer a comunicação
        /// </summary>
        /// <returns>Retorna o HttpCliente com sucesso</returns>
        public (HttpClient HttpCliente, string Mensagem, bool Sucesso) Registro_GerarHttpCliente()
        {
            try
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls;
                ServicePointManager.ServerCertificateValidationCallback += AllwaysGoodCertificate;
                return (new HttpClient()
                {
                    BaseAddress = ApiUrl,
                    DefaultRequestHeaders =
                    {
                       Accept = { new MediaTypeWithQualityHeaderValue("application/json") }
                    }
                }, "Sucesso", true);
            }
            catch (Exception ex)
            {
                return (null, "Houve um Problema Para gera o HttpClient Motivo: " + ex.Message, false);
            }
        }

        /// <summary>
        /// Insere na autenticação em modelo Basic na HttpClient
        /// </summary>
        /// <param name="HttpCliente">HttpClient</param>
        /// <param name="Name">Nome do header</param>
        /// <param name="Value">Valor do header</param>
        /// <returns></returns>
        public (bool Sucesso, string Mensagem) Registro_InserirAuthorization(ref HttpClient HttpCliente, string Name = "Authorization", string Value = "")
        {
            try
            {
                HttpCliente.DefaultRequestHeaders.TryAddWithoutValidation(Name, Value);
                return (true, "Sucesso");
            }
            catch (Exception ex)
            {
                return (false, ex.Message);
            }
        }

        /// <summary>
        /// Inseri um informação na na Autenticação HttpClient
        /// </summary>
        /// <param name="HttpCliente">HttpClient</param>
        /// <param name="Name">Nome Exemplo: "User-Agent"</param>
        /// <param name="Value">Valor Exemplo: "Iphone X"</param>
        /// <returns></returns>
        public (bool Sucesso, string Mensagem) Registro_InserirHeader(ref HttpClient HttpCliente, string Name, string Value)
        {
            try
            {
                HttpCliente.DefaultRequestHeaders.Add(Name, Value);
                return (true, "Sucesso");
            }
            catch (Exception ex)
            {
                return (false, ex.Message);
            }
        }
    }

    public static class ComunicacoHelper
    {
        #region Com Resposta
        /// <summary>
        /// Get Utilizado por parte do cliente que recebe o modelo normal e modelo de erro solicita dados do web-serivce
        /// </summary>
        /// <typeparam name="Response">Nome da classe de resposta</typeparam>
        /// <typeparam name="Error">Nome da classe de erro da resposta</typeparam>
        /// <param name="HttpCliente">HttpCliente utilizado</param>
        /// <param name="EndPoint">Uri do WebService</param>
        /// <returns>Retorna o resultado da comunicação</returns>
        public static (Response Resposta, Error ErrosResposta, HttpStatusCode StatusCode, HttpResponseMessage HttpResponseMessage, bool Sucesso, string Mensagem) Get<Response, Error>(this HttpClient HttpCliente, string EndPoint)
            where Response : class
            where Error : class
        {
            try
            {
                return Registro_RetornaResultado<Response, Error>(HttpCliente.GetAsync(EndPoint).Result);
            }
            catch (Exception ex)
            {
                return (null, null, HttpStatusCode.InternalServerError, null, false, ex.Message);
            }
        }

        /// <summary>
        /// Post Utilizado por parte do cliente que recebe o modelo normal e modelo de erro para solicitar algo ou para enviar dados 
        /// </summary>
        /// <typeparam name="Response">Nome da classe de resposta</typeparam>
        /// <typeparam name="Error">Nome da classe de erro da resposta</typeparam>
        /// <param name="HttpCliente">HttpCliente utilizado</param>
        /// <param name="EndPoint">Uri do WebService</param>
        /// <param name="Objeto">É o objeto que esta recebendo exemplo um produto</param>
        /// <returns>Retorna o resultado da comunicação</returns>
        public static (Response Resposta, Error ErrosResposta, HttpStatusCode StatusCode, HttpResponseMessage HttpResponseMessage, bool Sucesso, string Mensagem) Post<Response, Error>(this HttpClient HttpCliente, string EndPoint, object Objeto)
            where Response : class
            where Error : class
        {
            try
            {
                //Instancia o content do Post de Objeto ou HttpContent
                HttpContent content = null;
                //Verifica se algo foi passado
                if (Objeto != null)
                {
                    try
                    {
                        if (((HttpContent)Objeto) != null)
                        {
                            content = ((HttpContent)Objeto);
                        }
                        else
                        {
                            content = Registro_GerarContent(Objeto).Item1;
                        }
                    }
                    catch
                    {
                        content = Registro_GerarContent(Objeto).Item1;
                    }
                }

                return Registro_RetornaResultado<Response, Error>(HttpCliente.PostAsync(EndPoint, content).Result);
            }
            catch (Exception ex)
            {
                return (null, null, HttpStatusCode.InternalServerError, null, false, ex.Message);
            }
        }

        /// <summary>
        /// Put Utilizado por parte do cliente que recebe o modelo normal e modelo de erro para atualizar alguma registro no servidor
        /// </summary>
        /// <typeparam name="Response">Nome da classe de resposta</typeparam>
        /// <typeparam name="Error">Nome da classe de erro da resposta</typeparam>
        /// <param name="HttpCliente">HttpCliente utilizado</param>
        /// <param name="EndPoint">Uri do WebService</param>
        /// <param name="Objeto">É o objeto que esta enviado</param>
        /// <returns>Retorna o resultado da comunicação</returns>
        public static (Response Resposta, Error ErrosResposta, HttpStatusCode StatusCode, HttpResponseMessage HttpResponseMessage, bool Sucesso, string Mensagem) Put<Response, Error>(this HttpClient HttpCliente, string EndPoint, object Objeto)
            where Response : class
            where Error : class
        {
            try
            {
                //Converter o objeto em JSON
                var (content, sucesso, mensagem) = Registro_GerarContent(Objeto);
                return Registro_RetornaResultado<Response, Error>(HttpCliente.PutAsync(EndPoint, content).Result);
            }
            catch (Exception ex)
            {
                return (null, null, HttpStatusCode.InternalServerError, null, false, ex.Message);
            }
        }

        /// <summary>
        /// Patch é o comendo http que atuto em complementar/atualizar partes do objeto por isso 95% das vezes deve ser Object expando
        /// </summary>
        /// <typeparam name="Response">Nome da classe de resposta</typeparam>
        /// <typeparam name="Error">Nome da classe de erro da resposta</typeparam>
        /// <param name="HttpCliente">HttpCliente utilizado</param>
        /// <param name="EndPoint">Uri do WebService</param>
        /// <param name="Objeto">É o objeto que esta enviado. Verfique se o dapper esta configuração para receber o ObjectExpando</param>
        /// <returns>Retorna o resultado da comunicação</returns>
        public static (Response Resposta, Error ErrosResposta, HttpStatusCode StatusCode, HttpResponseMessage HttpResponseMessage, bool Sucesso, string Mensagem) Patch<Response, Error>(this HttpClient HttpCliente, string EndPoint, object Objeto)
            where Response : class
            where Error : class
        {
            try
            {
                HttpRequestMessage req = new HttpRequestMessage(new HttpMethod("Patch"), new Uri($"{HttpCliente.BaseAddress}{EndPoint}"));
                //Se ele estiver preenchido então ele converte aqui
                if (Objeto != null)
                {
                    var (content, sucesso, mensagem) = Registro_GerarContent(Objeto);
                    //Caso passe no if então atualiza o content setado
                    if (sucesso)
                    {
                        req.Content = content;
                    }
                }

                return Registro_RetornaResultado<Response, Error>(HttpCliente.SendAsync(req).Result);
            }
            catch (Exception ex)
            {
                return (null, null, HttpStatusCode.InternalServerError, null, false, ex.Message);
            }
        }

        /// <summary>
        /// Delete Utilizado por parte do cliente que recebe o modelo normal e modelo de erro para remover algum registro no servidor
        /// </summary>
        /// <typeparam name="Response">Nome da classe de resposta</typeparam>
        /// <typeparam name="Error">Nome da classe de erro da resposta</typeparam>
        /// <param name="HttpCliente">HttpCliente utilizado</param>
        /// <param name="EndPoint">Uri do WebService</param>
        /// <returns>Retorna o resultado da comunicação</returns>
        public static (Response Resposta, Error ErrosResposta, HttpStatusCode StatusCode, HttpResponseMessage HttpResponseMessage, bool Sucesso, string Mensagem) Delete<Response, Error>(this HttpClient HttpCliente, string EndPoint)
            where Response : class
            where Error : class
        {
            try
            {
                return Registro_RetornaResultado<Response, Error>(HttpCliente.DeleteAsync(EndPoint).Result);
            }
            catch (Exception ex)
            {
                return (null, null, HttpStatusCode.InternalServerError, null, false, ex.Message);
            }
        }

        /// <summary>
        /// Adiciona informações na autenticação HttpClient
        /// </summary>
        /// <param name="HttpCliente"></param>
        /// <param name="Name">Nome Exemplo: "User-Agent"</param>
        /// <param name="Value">Valor Exemplo: "Iphone X"</param>
        /// <returns></returns>
        public static HttpClient Registro_InserirHeader(this HttpClient HttpCliente, string Name, string Value)
        {
            try
            {
                HttpCliente.DefaultRequestHeaders.Add(Name, Value);
                return HttpCliente;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Inseri na autenticação em modelo Basic na HttpClient
        /// </summary>
        /// <param name="HttpCliente">HttpClient</param>
        /// <param name="Name">Nome do header</param>
        /// <param name="Value">Valor do header</param>
        /// <returns></returns>
        public static HttpClient Registro_InserirAuthorization(this HttpClient HttpCliente, string Name = "Authorization", string Value = "")
        {
            try
            {
                HttpCliente.DefaultRequestHeaders.TryAddWithoutValidation(Name, Value);
                return HttpCliente;

            }
            catch
            {
                return HttpCliente;
            }
        }
        #endregion

        #region Privates
        /// <summary>
        /// Converte um objeto para type string
        /// </summary>
        /// <param name="Objeto">É o objeto que esta enviado</param>
        /// <returns>Retorna o objeto serializado</returns>
         internal static (string Objeto, bool Sucesso, string Mensagem) Registro_Serialize(object Objeto)
        {
            try
            {
                return (JsonConvert.SerializeObject(Objeto), true, "Sucesso");
            }
            catch (Exception ex)
            {
                return (null, false, ex.Message);
            }
        }

        /// <summary>
        /// Converte o type String para objeto normal
        /// </summary>
        /// <typeparam name="T">Informe o modelo original que deve retornar. Exemplo: request.Content as JsonTeste</typeparam>
        /// <param name="Text">Recebe o SerializeObject</param>
        /// <returns>Retornar o objeto original</returns>
        internal static (T Objeto, bool Sucesso, string Mensagem) Registro_Deserialize<T>(string Text) where T : class
        {
            try
            {
                return (JsonConvert.DeserializeObject<T>(Text), true, "Sucesso");
            }
            catch (Exception ex)
            {
                return (null, false, ex.Message);
            }
        }

        /// <summary>
        /// Converta o Objeto em serialize para StringContent
        /// </summary>
        /// <param name="Objeto">Objeto que vai ser convertido</param>
        /// <returns>Retorna o Content do Objeto informado</returns>
        internal static (System.Net.Http.StringContent Content, bool Sucesso, string Mensagem) Registro_GerarContent(object Objeto)
        {
            try
            {
                System.Net.Http.StringContent Content;
                if (Objeto != null)
                {
                    Content = new System.Net.Http.StringContent(Registro_Serialize(Objeto).Objeto, Encoding.UTF8, "application/json");
                }
                else
                {
                    Content = new System.Net.Http.StringContent("");
                }

                return (Content, true, "Sucesso");
            }
            catch (Exception ex)
            {
                return (null, false, ex.Message);
            }
        }

        /// <summary>
        /// Retorna o resultado validado de cada ação Get, Post, Pult, Delete
        /// </summary>
        /// <typeparam name="Response">Nome da classe de resposta</typeparam>
        /// <typeparam name="Error">Nome da classe de erro da resposta</typeparam>
        /// <param name="Messge">Resposta da requisição</param>
        /// <returns>Retorna o resultado da comunicação</returns>
        internal static (Response Resposta, Error ErrosResposta, HttpStatusCode StatusCode, HttpResponseMessage HttpResponseMessage, bool Sucesso, string Mensagem) Registro_RetornaResultado<Response, Error>(HttpResponseMessage Messge) where Response : class where Error : class
        {
            //Tratar os resultados e retornar caso seja sucesso
            if (Messge.IsSuccessStatusCode)
            {
                var (Retorno, Sucesso, Mensagem) = Registro_Deserialize<Response>(Messge.Content.ReadAsStringAsync().Result);
                return (Retorno, null, Messge.StatusCode, Messge, Sucesso, Mensagem);
            }
            else
            {
                var (RetornoError, SucessoError, MensagemError) = Registro_Deserialize<Error>(Messge.Content.ReadAsStringAsync().Result);
                return (null, RetornoError, Messge.StatusCode, Messge, false, MensagemError);
            }
        }
        #endregion
    }
}
