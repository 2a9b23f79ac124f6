using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace SeltaTix.Shared
{
	public class ComunicacaoApi
	{
		readonly Uri ApiUrl;

		/// <summary>
		/// Cria uma comunição de API
		/// </summary>
		/// <param name="ApiUrl">Uri da API. Exemplo: Uri ApiUrl = new Uri("https://api.example/");</param>
		public ComunicacaoApi(Uri ApiUrl)
		{
			this.ApiUrl = ApiUrl;
		}

		/// <summary>
		/// Valida o certificado SSL/TLS do servidor.
		/// </summary>
		private static bool AllwaysGoodCertificate(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors policyErrors)
		{
			return policyErrors == System.Net.Security.SslPolicyErrors.None;
		}

		/// <summary>
		/// Retorna um novo HttpClient que será utilizado para fazer a comunicação
		/// </summary>
		public HttpClient Registro_GerarHttpCliente()
		{
			ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls;
			ServicePointManager.ServerCertificateValidationCallback -= AllwaysGoodCertificate;
			ServicePointManager.ServerCertificateValidationCallback += AllwaysGoodCertificate;
			return new HttpClient()
			{
				BaseAddress = ApiUrl,
				DefaultRequestHeaders =
				{
					Accept = { new MediaTypeWithQualityHeaderValue("application/json") }
				}
			};
		}
	}

	/// <summary>
	/// Verbos REST. Todos retornam (success, response1 = resposta, problemDetails = erro, response = HttpResponseMessage, status).
	/// O parâmetro LerResposta diz se o corpo da resposta deve ser lido: com true o sucesso exige que o corpo seja convertido
	/// para Response; com false o sucesso vem só do status, e o corpo é convertido quando houver.
	/// </summary>
	public static class ComunicacoHelper
	{
		#region Com Resposta
		/// <summary>
		/// Get Utilizado por parte do cliente que recebe o modelo normal e modelo de erro solicita dados do web-serivce
		/// </summary>
		public static (bool success, Response response1, Error problemDetails, HttpResponseMessage response, HttpStatusCode status) Get<Response, Error>(this HttpClient HttpCliente, string EndPoint)
			where Response : class
			where Error : class
		{
			try
			{
				return Registro_RetornaResultado<Response, Error>(HttpCliente.GetAsync(EndPoint).Result, true);
			}
			catch (Exception)
			{
				return (false, null, null, null, HttpStatusCode.InternalServerError);
			}
		}

		/// <summary>
		/// Post Utilizado por parte do cliente que recebe o modelo normal e modelo de erro para solicitar algo ou para enviar dados
		/// </summary>
		public static (bool success, Response response1, Error problemDetails, HttpResponseMessage response, HttpStatusCode status) Post<Response, Error>(this HttpClient HttpCliente, string EndPoint, object Objeto, bool LerResposta = true)
			where Response : class
			where Error : class
		{
			try
			{
				return Registro_RetornaResultado<Response, Error>(HttpCliente.PostAsync(EndPoint, Objeto == null ? null : Registro_GerarContent(Objeto).Content).Result, LerResposta);
			}
			catch (Exception)
			{
				return (false, null, null, null, HttpStatusCode.InternalServerError);
			}
		}

		/// <summary>
		/// Put Utilizado por parte do cliente que recebe o modelo normal e modelo de erro para atualizar alguma registro no servidor
		/// </summary>
		public static (bool success, Response response1, Error problemDetails, HttpResponseMessage response, HttpStatusCode status) Put<Response, Error>(this HttpClient HttpCliente, string EndPoint, object Objeto, bool LerResposta = true)
			where Response : class
			where Error : class
		{
			try
			{
				//Converter o objeto em JSON
				var (content, sucesso, mensagem) = Registro_GerarContent(Objeto);
				return Registro_RetornaResultado<Response, Error>(HttpCliente.PutAsync(EndPoint, content).Result, LerResposta);
			}
			catch (Exception)
			{
				return (false, null, null, null, HttpStatusCode.InternalServerError);
			}
		}

		/// <summary>
		/// Patch é o comendo http que atua em complementar/atualizar partes do objeto
		/// </summary>
		public static (bool success, Response response1, Error problemDetails, HttpResponseMessage response, HttpStatusCode status) Patch<Response, Error>(this HttpClient HttpCliente, string EndPoint, object Objeto, bool LerResposta = true)
			where Response : class
			where Error : class
		{
			try
			{
				HttpRequestMessage req = new HttpRequestMessage(new HttpMethod("PATCH"), EndPoint);
				//Se ele estiver preenchido então ele converte aqui
				if (Objeto != null)
				{
					var (content, sucesso, mensagem) = Registro_GerarContent(Objeto);
					if (sucesso)
					{
						req.Content = content;
					}
				}

				return Registro_RetornaResultado<Response, Error>(HttpCliente.SendAsync(req).Result, LerResposta);
			}
			catch (Exception)
			{
				return (false, null, null, null, HttpStatusCode.InternalServerError);
			}
		}

		/// <summary>
		/// Delete Utilizado por parte do cliente que recebe o modelo normal e modelo de erro para remover algum registro no servidor
		/// </summary>
		public static (bool success, Response response1, Error problemDetails, HttpResponseMessage response, HttpStatusCode status) Delete<Response, Error>(this HttpClient HttpCliente, string EndPoint)
			where Response : class
			where Error : class
		{
			try
			{
				return Registro_RetornaResultado<Response, Error>(HttpCliente.DeleteAsync(EndPoint).Result, true);
			}
			catch (Exception)
			{
				return (false, null, null, null, HttpStatusCode.InternalServerError);
			}
		}

		/// <summary>
		/// Adiciona informações no header do HttpClient
		/// </summary>
		/// <param name="Name">Nome Exemplo: "User-Agent"</param>
		/// <param name="Value">Valor Exemplo: "Iphone X"</param>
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
		/// Insere a autenticação no HttpClient
		/// </summary>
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
		/// Converte o type String para objeto normal
		/// </summary>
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
		/// Converte o Objeto em HttpContent: um HttpContent segue como está, uma lista de pares chave/valor vai como formulário
		/// e qualquer outro objeto vai serializado em JSON
		/// </summary>
		internal static (HttpContent Content, bool Sucesso, string Mensagem) Registro_GerarContent(object Objeto)
		{
			try
			{
				if (Objeto is HttpContent xContent)
					return (xContent, true, "Sucesso");
				if (Objeto is IEnumerable<KeyValuePair<string, string>> xFormulario)
					return (new FormUrlEncodedContent(xFormulario), true, "Sucesso");
				if (Objeto != null)
					return (new StringContent(JsonConvert.SerializeObject(Objeto), Encoding.UTF8, "application/json"), true, "Sucesso");

				return (new StringContent(""), true, "Sucesso");
			}
			catch (Exception ex)
			{
				return (null, false, ex.Message);
			}
		}

		/// <summary>
		/// Retorna o resultado validado de cada ação Get, Post, Put, Patch, Delete
		/// </summary>
		internal static (bool success, Response response1, Error problemDetails, HttpResponseMessage response, HttpStatusCode status) Registro_RetornaResultado<Response, Error>(HttpResponseMessage Messge, bool LerResposta) where Response : class where Error : class
		{
			//Tratar os resultados e retornar caso seja sucesso
			if (Messge.IsSuccessStatusCode)
			{
				var (Retorno, Sucesso, Mensagem) = Registro_Deserialize<Response>(Messge.Content.ReadAsStringAsync().Result);
				return (Sucesso || !LerResposta, Retorno, null, Messge, Messge.StatusCode);
			}
			else
			{
				var (RetornoError, SucessoError, MensagemError) = Registro_Deserialize<Error>(Messge.Content.ReadAsStringAsync().Result);
				return (false, null, RetornoError, Messge, Messge.StatusCode);
			}
		}
		#endregion
	}
}
