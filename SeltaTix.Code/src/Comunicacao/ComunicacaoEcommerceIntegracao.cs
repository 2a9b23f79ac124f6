/*
 * Wraps a REST API for stores, orders, products, terminals, credentials, applications and tokens
 * behind seven interface-typed properties, each backed by a private nested class. Every nested
 * class holds a factory that calls GerarHttpClient to build a fresh HttpClient for each operation.
 * That client gets the base address, a bearer token read from the caller's delegate at that
 * moment, and a "documento" header. Urls holds the relative routes the operations send to. Most
 * operations throw ComunicacaoException on a failed call, using the server's problem title or a
 * status-based message. The order sync, order import, product status and credential operations
 * instead return a success flag with a message.
 */
using SeltaTix.Code.Interface;
using SeltaTix.Estrutura.Models;
using SeltaTix.Estrutura.Models.Enums;
using SeltaTix.Estrutura.Models.InterfaceModels;
using SeltaTix.Estrutura.Models.Models.Importacao;
using SeltaTix.Estrutura.Models.Models.Produto;
using SeltaTix.Estrutura.Models.Pedido;
using SeltaTix.Estrutura.Models.Produto;
using SeltaTix.Models.Aplicacao;
using SeltaTix.Models.Aplicacao.Token;
using SeltaTix.Models.Contrato;
using SeltaTix.Models.interfaces;
using SeltaTix.Models.Loja;
using SeltaTix.Shared;
using SeltaTix.Shared.Util;
using SeltaTix.Shared.Util.Exceptions;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;

namespace SeltaTix.Code.Comunicacao
{
    /// <summary>
    /// Both constructors are internal. The seven service properties are get-only and assigned once
    /// during construction, so they cannot be swapped afterwards.
    /// </summary>
    public class ComunicacaoEcommerceIntegracao
    {
        #region[Urls]

        /// <summary>
        /// When these relative routes are resolved against a base address, routes beginning with
        /// "/" resolve from the host root, so any path segment of the base is dropped for them. The
        /// routes without a leading slash extend the base path only when the base ends with a
        /// slash.
        /// </summary>
        private struct Urls
        {
            /// <summary>
            /// Default base address, used only by the string-taking constructor when its urlApi
            /// argument is blank.
            /// </summary>
            public const string UrlApi = "https://api-pedidos-v1.example/";
            public const string EndPoint_Authorization = "api/v1/authorization";
            public const string GetAplicacao = "api/v2/aplicacao";
            /// <summary>
            /// string.Format with no placeholders returns the text unchanged, so this always yields
            /// the same route.
            /// </summary>
            public static string PostLoja() => string.Format("api/v1/loja");
            public static string PutLoja(Guid idLoja) => string.Format("api/v1/loja/{0}", idLoja);
            /// <summary>
            /// The document value is placed into the query string exactly as given; no escaping is
            /// applied here.
            /// </summary>
            public static string GetLoja(string documento) => $"api/v1/loja?documento={documento}";
            /// <summary>
            /// Same route text as PutLoja; only the HTTP verb used by the caller tells the two
            /// operations apart.
            /// </summary>
            public static string GetLoja(Guid idLoja) => string.Format("api/v1/loja/{0}", idLoja);
            public static string GetPedidos(Guid id) => string.Format("api/v1/pedido/{0}", id);
            /// <summary>
            /// Each id is appended followed by a semicolon, the last one included. Ids A and B give
            /// "api/v1/pedido?ids=A;B;". A null entry interpolates as empty and adds a bare ";". An
            /// empty list gives "api/v1/pedido?ids=".
            /// </summary>
            public static string GetPedidos(List<Guid?> ids)
            {
                var urlPedidos = string.Empty;

                foreach (var id in ids)
                    urlPedidos += $"{id};";

                return $"api/v1/pedido?ids={urlPedidos}";
            }
            /// <summary>
            /// The {1} placeholder renders the enum member name, not its number. The date-range
            /// overload below casts the status to int instead.
            /// </summary>
            public static string PutPedido(Guid id, StatusPedidoEnum status) => string.Format("api/v1/pedido/{0}/status/{1}", id, status);
            /// <summary>
            /// Both dates are cut to the day in yyyy-MM-dd form, so any time of day is not sent.
            /// The status is sent as its numeric value.
            /// </summary>
            public static string GetPedidos(DateTime dataInicial, DateTime dataFinal, StatusPedidoEnum status) => string.Format("api/v1/pedido?dataInicial={0:yyyy-MM-dd}&dataFinal={1:yyyy-MM-dd}&status={2}", dataInicial, dataFinal, (int)status);
            /// <summary>
            /// Here the status goes into the path as its member name, and the dates keep time down
            /// to seconds. In a custom format string "/" and ":" are replaced by the current
            /// culture's date and time separators. The space between date and time is inserted
            /// as-is.
            /// </summary>
            public static string PatchSincronizarPedidos(Guid idLoja, StatusPedidoEnum status, DateTime dataInicial, DateTime dataFinal) =>
                   string.Format("api/v1/pedido/{0}/sincronizar/{1}?dataInicial={2:yyyy/MM/dd HH:mm:ss}&dataFinal={3:yyyy/MM/dd HH:mm:ss}", new object[] { idLoja, status, dataInicial, dataFinal });

            /// <summary>
            /// The parameters arrive as (id, idLoja), but the format puts idLoja at {0} and id at
            /// {1}. The path therefore reads loja/{idLoja}/pedido/{id}.
            /// </summary>
            public static string PutSalvarImportacaoPedido(Guid id, Guid idLoja) => string.Format("api/v2/loja/{0}/pedido/{1}/confirmar-importacao", idLoja, id);

            /// <summary>
            /// Leading slash: resolves from the host root, unlike GetProduto on the next line.
            /// </summary>
            public static string PostProdutos(Guid idLoja) => $"/api/v1/produto/sincronizacao/{idLoja}/integracoes/processamento";
            public static string GetProduto(Guid idLoja) => string.Format("api/v1/{0}/processamento/produtos", idLoja);
            public static string Post_Produtos_Atualizar(Guid idLoja, Guid idProcessamento) => $"/api/v1/produto/sincronizacao/{idLoja}/integracoes/processamento/{idProcessamento}/atualizar";

            public static string PutTerminal(Guid idLoja, Guid idTerminal) => string.Format("api/v1/{0}/loja/terminal/{1}", idLoja, idTerminal);
            /// <summary>
            /// Identical text to PutTerminal; the Delete verb distinguishes unlinking from linking.
            /// </summary>
            public static string DeleteTerminal(Guid idLoja, Guid idTerminal) => string.Format("api/v1/{0}/loja/terminal/{1}", idLoja, idTerminal);

            /// <summary>
            /// A bool formats as "True" or "False", so closing a store yields
            /// ".../loja/aberto/False" and opening yields ".../loja/aberto/True".
            /// </summary>
            public static string PatchService(Guid idLoja, bool estaAberto) => string.Format("api/v1/{0}/loja/aberto/{1}", idLoja, estaAberto);

            public static string GetService(Guid idLoja) => string.Format("api/v1/{0}/loja/status", idLoja);

            public static string GetCredencial(Guid idloja) => $"/api/v1/loja/{idloja}/credencial";

            public static string PostCredencial(Guid idloja) => $"/api/v1/loja/{idloja}/credencial";

            public static string PutCredencial(Guid idloja, Guid idCredencial) => $"/api/v1/loja/{idloja}/credencial/{idCredencial}";

            public static string GetCredencial(Guid idloja, Guid idCredencial) => $"/api/v1/loja/{idloja}/credencial/{idCredencial}";

            /// <summary>
            /// This is the only credential route without a leading slash, so it resolves relative
            /// to the base path instead of the host root.
            /// </summary>
            public static string PachCredencial(Guid idloja, Guid idCredencial) => $"api/v1/loja/{idloja}/credencial/{idCredencial}/validar";

            public static string DeleteCredencial(Guid idloja, Guid idCredencial) => $"/api/v1/loja/{idloja}/credencial/{idCredencial}";
        }
        #endregion

        #region[Variaveis]
        /// <summary>
        /// Set once by a constructor and read by every GerarHttpClient call, so all services share
        /// one base address.
        /// </summary>
        Uri BaseUrl;
        /// <summary>
        /// Sent as the "documento" header on every request made by any of the services.
        /// </summary>
        string _documento;
        #endregion

        #region[Properties]
        public ILojaComunicacao Loja { get; }
        public ITokenComunicacao Token { get; }
        public IPedidosComunicacao Pedido { get; }
        public IProdutoComunicacao Produto { get; }
        public ITerminalComunicacao TerminalComunicacao { get; }
        public ICredencialComunicacao Credenciais { get; }
        public IAplicacaoComunicacao Aplicacao { get; }
        #endregion

        #region[Construtores]

        /// <summary>
        /// The Uri is stored as given, with no fallback to the default address. The lambdas only
        /// capture this instance and the token delegate, so no HTTP client is built during
        /// construction. Client-building errors therefore surface at call time, not inside this
        /// try.
        /// </summary>
        internal ComunicacaoEcommerceIntegracao(string documento, Uri urlApi, Func<string> token)
        {
            try
            {
                BaseUrl = urlApi;
                _documento = documento;
                Loja = new Lojas(() => GerarHttpClient(token));
                Pedido = new Pedidos(() => GerarHttpClient(token));
                // The token service gets a null delegate, so its requests carry no Authorization
                // header; its job is to obtain a token in the first place.
                Token = new TokenComunicacao(() => GerarHttpClient(null));
                Produto = new ProdutosComunicacao(() => GerarHttpClient(token));
                TerminalComunicacao = new Terminal(() => GerarHttpClient(token));
                Aplicacao = new AplicacaoComunicacao(() => GerarHttpClient(token));
                Credenciais = new CredencialComunicacao(() => GerarHttpClient(token));
            }
            catch (Exception ex)
            {
                // Any failure during construction is rethrown wrapped, with the constructor and
                // integration name as context.
                throw new TratamentoIntegracaoException(ex, $"{nameof(ComunicacaoEcommerceIntegracao)} Construtor", "IntegracaoEcommerce");
            }
        }

        internal ComunicacaoEcommerceIntegracao(string documento, string urlApi, Func<string> token)
        {
            try
            {
                // Blank text falls back to the default address. Otherwise new Uri(string) requires
                // an absolute URI and throws UriFormatException for relative or malformed text,
                // which the catch below wraps.
                BaseUrl = Converte.IsNullOrWhiteSpace(urlApi) ? new Uri(Urls.UrlApi) : new Uri(urlApi);
                _documento = documento;
                Loja = new Lojas(() => GerarHttpClient(token));
                Pedido = new Pedidos(() => GerarHttpClient(token));
                Token = new TokenComunicacao(() => GerarHttpClient(null));
                Produto = new ProdutosComunicacao(() => GerarHttpClient(token));
                TerminalComunicacao = new Terminal(() => GerarHttpClient(token));
                Aplicacao = new AplicacaoComunicacao(() => GerarHttpClient(token));
                Credenciais = new CredencialComunicacao(() => GerarHttpClient(token));
            }
            catch (Exception ex)
            {
                throw new TratamentoIntegracaoException(ex, $"{nameof(ComunicacaoEcommerceIntegracao)} Construtor", "IntegracaoEcommerce");
            }

        } 
        #endregion

        #region[Métodos]

        /// <summary>
        /// Builds a new client on every call. Because the token delegate is invoked each time, a
        /// token that changes between calls is picked up by the next request. A blank token adds no
        /// Authorization header, but the request still goes out. The documento header is added
        /// whether or not a token was used.
        /// </summary>
        HttpClient GerarHttpClient(Func<string> token)
        {
                var cliente = new ComunicacaoApi(BaseUrl).Registro_GerarHttpCliente();

                if (token != null)
                {
                    var autor = token();

                    if (!Converte.IsNullOrWhiteSpace(autor))
                        ComunicacoHelper.Registro_InserirAuthorization(cliente, "Authorization", $"Bearer {autor}");

                }


                ComunicacoHelper.Registro_InserirHeader(cliente, "documento", _documento);

                return cliente;
            
        }

        #endregion

        /// <summary>
        /// Store operations. Every method asks the factory for a new client, so per-call headers
        /// never leak into other requests.
        /// </summary>
        private class Lojas : ILojaComunicacao
        {
            Func<HttpClient> _httpClient;

            internal Lojas(Func<HttpClient> httpClient)
            {
                _httpClient = httpClient;
            }

            /// <summary>
            /// Sends a PATCH with no body to the "aberto/False" route. Any success returns true and
            /// the response body is ignored.
            /// </summary>
            public bool Registro_FecharLoja(Guid idLoja)
            {
                var retorno = ComunicacoHelper.Patch<object, ProblemDetails>(_httpClient(), Urls.PatchService(idLoja, false), null, false);
                if (retorno.success)
                    return true;

                // Failure path, repeated throughout the file. First the raw response body is
                // captured for the exception, then a title is chosen, then ComunicacaoException is
                // thrown.
                var erro = string.Empty;
                try
                {
                    // .Result blocks until the body is read. Any exception here, such as a missing
                    // response object, is swallowed so erro stays empty and the exception below is
                    // still thrown.
                    erro = retorno.response.Content.ReadAsStringAsync().Result;
                }
                catch
                {
                }

                // A null or blank problem title falls back to a message with the status name and
                // its numeric code. A NotFound status, for example, ends the text with "NotFound
                // 404".
                var title = retorno.problemDetails?.Title == null || Converte.IsNullOrWhiteSpace(retorno.problemDetails.Title) ?
                    $"Ocorreu um problema ao executar a função Retorno. Status de Retorno: {retorno.status} {(int)retorno.status}" :
                    retorno.problemDetails?.Title;

                // The exception carries the HTTP status, the chosen title, an operation label, a
                // class label and the raw body read above.
                throw new ComunicacaoException(retorno.status, title, "Registro_AbrirLoja", "SeltaTix.Code.ComunicacaoEcommerceIntegracao", erro);
            }

            public IContrato<ILoja> Registro_BuscarLoja(Guid id)
            {
                var _client = _httpClient();
                // The idLoja header goes only on this request's client, since the factory returns
                // a fresh client each time.
                ComunicacoHelper.Registro_InserirHeader(_client, "idLoja", id.ToString());
                var retorno = ComunicacoHelper.Get<ContratoZenlenex, ProblemDetails>(_client, Urls.GetLoja(id));
                if (retorno.success)
                {
                    // The stores from the deserialized response contract are copied into a new
                    // Contrato, which is returned through the IContrato<ILoja> interface.
                    Contrato contrato = new Contrato();
                    contrato.Lojas.AddRange(retorno.response1.Lojas);
                    return contrato;
                }

                var erro = string.Empty;
                try
                {
                    erro = retorno.response.Content.ReadAsStringAsync().Result;
                }
                catch
                {
                }

                var title = retorno.problemDetails?.Title == null || Converte.IsNullOrWhiteSpace(retorno.problemDetails.Title) ?
                    $"Ocorreu um problema ao executar a função Retorno. Status de Retorno: {retorno.status} {(int)retorno.status}" :
                    retorno.problemDetails?.Title;

                throw new ComunicacaoException(retorno.status, title, "Registro_BuscarLoja", "SeltaTix.Code.ComunicacaoEcommerceIntegracao", erro);
            }

            public IContrato<ILoja> Registro_SalvarLoja(ILoja loja)
            {
                // POSTs the store as the request body and returns the stores the server sends
                // back.
                var retorno = ComunicacoHelper.Post<ContratoZenlenex, ProblemDetails>(_httpClient(), Urls.PostLoja(), loja);
                if (retorno.success)
                {
                    Contrato contrato = new Contrato();
                    contrato.Lojas.AddRange(retorno.response1.Lojas);
                    return contrato;
                }

                var erro = string.Empty;
                try
                {
                    erro = retorno.response.Content.ReadAsStringAsync().Result;
                }
                catch
                {
                }

                var title = retorno.problemDetails?.Title == null || Converte.IsNullOrWhiteSpace(retorno.problemDetails.Title) ?
                    $"Ocorreu um problema ao executar a função Retorno. Status de Retorno: {retorno.status} { (int)retorno.status}" :
                    retorno.problemDetails?.Title;

                throw new ComunicacaoException(retorno.status, title, "Registro_SalvarLoja Post", "SeltaTix.Code.ComunicacaoEcommerceIntegracao", erro);
            }

            public ILojaProcessamento Registro_AbrirLoja(Guid idLoja)
            {
                // PATCH to "aberto/True" with no body. Unlike closing, the response is
                // deserialized and returned as the store's processing state.
                var retorno = ComunicacoHelper.Patch<LojaProcessamento, ProblemDetails>(_httpClient(), Urls.PatchService(idLoja, true), null, true);
                if (retorno.success)
                    return retorno.response1;

                var erro = string.Empty;
                try
                {
                    erro = retorno.response.Content.ReadAsStringAsync().Result;
                }
                catch
                {
                }

                var title = retorno.problemDetails?.Title == null || Converte.IsNullOrWhiteSpace(retorno.problemDetails.Title) ?
                    $"Ocorreu um problema ao executar a função Retorno. Status de Retorno: {retorno.status} {(int)retorno.status}" :
                    retorno.problemDetails?.Title;

                throw new ComunicacaoException(retorno.status, title, "Registro_AbrirLoja", "SeltaTix.Code.ComunicacaoEcommerceIntegracao", erro);
            }

            public IContrato<ILoja> Registro_BuscarLoja(string documento)
            {
                // Looks the store up by document through the query string. The result is wrapped
                // in a Contrato the same way as the Guid overload.
                var retorno = ComunicacoHelper.Get<ContratoZenlenex, ProblemDetails>(_httpClient(), Urls.GetLoja(documento));
                if (retorno.success)
                {
                    Contrato contrato = new Contrato();
                    contrato.Lojas.AddRange(retorno.response1.Lojas);
                    return contrato;
                }

                var erro = string.Empty;
                try
                {
                    erro = retorno.response.Content.ReadAsStringAsync().Result;
                }
                catch
                {
                }

                var title = retorno.problemDetails?.Title == null || Converte.IsNullOrWhiteSpace(retorno.problemDetails.Title) ?
                                    $"Ocorreu um problema ao executar a função Retorno. Status de Retorno: {retorno.status} {(int)retorno.status}" :
                                    retorno.problemDetails?.Title;

                throw new ComunicacaoException(retorno.status, title, "Registro_BuscarLoja", "SeltaTix.Code.ComunicacaoEcommerceIntegracao", erro);
            }

            public ILojaProcessamento Registro_VerificarLoja(Guid idLoja)
            {
                // GET on the store status route; the deserialized processing state is returned
                // unchanged.
                var retorno = ComunicacoHelper.Get<LojaProcessamento, ProblemDetails>(_httpClient(), Urls.GetService(idLoja));

                if (retorno.success)
                    return retorno.response1;

                var erro = string.Empty;
                try
                {
                    erro = retorno.response.Content.ReadAsStringAsync().Result;
                }
                catch
                {
                }

                var title = retorno.problemDetails?.Title == null || Converte.IsNullOrWhiteSpace(retorno.problemDetails.Title) ?
                    $"Ocorreu um problema ao executar a função Retorno. Status de Retorno: {retorno.status} {(int)retorno.status}" :
                    retorno.problemDetails?.Title;
                throw new ComunicacaoException(retorno.status, title, "Registro_VerificarLoja", "SeltaTix.Code.ComunicacaoEcommerceIntegracao", erro);
            }

            public IContrato<ILoja> Registro_AtualizarLoja(ILoja loja, Guid id)
            {
                // PUTs the store body to the route built from id, so the id in the path, not any
                // id inside loja, selects the record.
                var retorno = ComunicacoHelper.Put<ContratoZenlenex, ProblemDetails>(_httpClient(), Urls.PutLoja(id), loja);
                if (retorno.success)
                {
                    Contrato contrato = new Contrato();
                    contrato.Lojas.AddRange(retorno.response1.Lojas);
                    return contrato;
                }

                var erro = string.Empty;
                try
                {
                    erro = retorno.response.Content.ReadAsStringAsync().Result;
                }
                catch
                {
                }

                var title = retorno.problemDetails?.Title == null || Converte.IsNullOrWhiteSpace(retorno.problemDetails.Title) ?
                    $"Ocorreu um problema ao executar a função Retorno. Status de Retorno: {retorno.status} {(int)retorno.status}" :
                    retorno.problemDetails?.Title;

                throw new ComunicacaoException(retorno.status, title, "Registro_SalvarLoja Put", "SeltaTix.Code.ComunicacaoEcommerceIntegracao", erro);
            }
        }

        /// <summary>
        /// Order operations. Three methods throw on failure; the sync and import methods report
        /// failure through a tuple instead.
        /// </summary>
        private class Pedidos : IPedidosComunicacao
        {
            Func<HttpClient> _httpClient;

            internal Pedidos(Func<HttpClient> httpClient)
            {
                _httpClient = httpClient;
            }

            public IPedidoZenlenex Registro_BuscarPedido(Guid idPedido)
            {
                // Fetches one order by id and returns the deserialized order directly.
                var retorno = ComunicacoHelper.Get<PedidoZenlenex, ProblemDetails>(_httpClient(), Urls.GetPedidos(idPedido));

                if (retorno.success)
                    return retorno.response1;

                var erro = string.Empty;
                try
                {
                    erro = retorno.response.Content.ReadAsStringAsync().Result;
                }
                catch
                {
                }

                var title = retorno.problemDetails?.Title == null || Converte.IsNullOrWhiteSpace(retorno.problemDetails.Title) ?
                    $"Ocorreu um problema ao executar a função Retorno. Status de Retorno: {retorno.status} {(int)retorno.status}" :
                    retorno.problemDetails?.Title;

                throw new ComunicacaoException(retorno.status, title, "Registro_BuscarPedido", "SeltaTix.Code.ComunicacaoEcommerceIntegracao", erro);
            }

            public List<IPedidoZenlenex> Registro_BuscarPedidos(List<Guid?> values)
            {
                // Sends every id in one query string, built as shown in Urls.GetPedidos. An empty
                // list still sends the request, with an empty ids value.
                var retorno = ComunicacoHelper.Get<List<PedidoZenlenex>, ProblemDetails>(_httpClient(), Urls.GetPedidos(values));

                if (retorno.success)
                {
                    List<IPedidoZenlenex> retornoPedidos = new List<IPedidoZenlenex>();

                    // The concrete orders are copied into a list of the interface type, because
                    // List<PedidoZenlenex> cannot be returned as List<IPedidoZenlenex>.
                    retornoPedidos.AddRange(retorno.response1);

                    return retornoPedidos;
                }

                var erro = string.Empty;
                try
                {
                    erro = retorno.response.Content.ReadAsStringAsync().Result;
                }
                catch
                {
                }

                var title = retorno.problemDetails?.Title == null || Converte.IsNullOrWhiteSpace(retorno.problemDetails.Title) ?
                    $"Ocorreu um problema ao executar a função Retorno. Status de Retorno: {retorno.status} {(int)retorno.status}" :
                    retorno.problemDetails?.Title;

                throw new ComunicacaoException(retorno.status, title, "Registro_BuscarPedidos", "SeltaTix.Code.ComunicacaoEcommerceIntegracao", erro);
            }

            public List<IPedidoZenlenex> Registro_BuscarPedido(DateTime dataInicial, DateTime dataFinal, StatusPedidoEnum status)
            {
                // Queries by day range and numeric status. The result is converted to a list of
                // the interface type in the same way as the id-list overload.
                var retorno = ComunicacoHelper.Get<List<PedidoZenlenex>, ProblemDetails>(_httpClient(), Urls.GetPedidos(dataInicial, dataFinal, status));

                if (retorno.success)
                {
                    List<IPedidoZenlenex> retornoPedidos = new List<IPedidoZenlenex>();

                    retornoPedidos.AddRange(retorno.response1);

                    return retornoPedidos;
                }

                var erro = string.Empty;
                try
                {
                    erro = retorno.response.Content.ReadAsStringAsync().Result;
                }
                catch
                {
                }

                var title = retorno.problemDetails?.Title == null || Converte.IsNullOrWhiteSpace(retorno.problemDetails.Title) ?
                                    $"Ocorreu um problema ao executar a função Retorno. Status de Retorno: {retorno.status} {(int)retorno.status}" :
                                    retorno.problemDetails?.Title;

                throw new ComunicacaoException(retorno.status, title, "Registro_BuscarPedido", "SeltaTix.Code.ComunicacaoEcommerceIntegracao", erro);
            }

            public IPedidoZenlenex Registro_AlterarStatusPedido(Guid idPedido, StatusPedidoEnum status, DadosAlteracaoPedido dados)
            {
                // PUTs dados to the status route for the order and returns the order the server
                // sends back.
                var retorno = ComunicacoHelper.Put<PedidoZenlenex, ProblemDetails>(_httpClient(), Urls.PutPedido(idPedido, status), dados);

                if (retorno.success)
                    return retorno.response1;

                var erro = string.Empty;
                try
                {
                    erro = retorno.response.Content.ReadAsStringAsync().Result;
                }
                catch
                {
                }

                var title = retorno.problemDetails?.Title == null || Converte.IsNullOrWhiteSpace(retorno.problemDetails.Title) ?
                   $"Ocorreu um problema ao executar a função Retorno. Status de Retorno: {retorno.status} {(int)retorno.status}" :
                   retorno.problemDetails?.Title;

                throw new ComunicacaoException(retorno.status, title, "Registro_BuscarPedido", "SeltaTix.Code.ComunicacaoEcommerceIntegracao", erro);
            }

            /// <summary>
            /// Reports failure through the returned tuple instead of throwing. On failure the
            /// response body is not read.
            /// </summary>
            public (bool, string) Registro_Sincronizar_Pedidos(Guid idLoja, StatusPedidoEnum status, DateTime dataInicial, DateTime dataFinal)
            {
                var retorno = ComunicacoHelper.Patch<object, ProblemDetails>(_httpClient(), Urls.PatchSincronizarPedidos(idLoja, status, dataInicial, dataFinal), null, false);

                if (retorno.success)
                {
                    return (response: true, details: "Sincronização realizada com sucesso.");
                }
                else
                {
                    // Only a null title triggers the generic message; an empty title is returned
                    // as it is.
                    string details = retorno.problemDetails?.Title == null ? "Ocorreu um problema inesperado durante a execução" : retorno.problemDetails?.Title;

                    return (retorno.success, details);
                }
            }

            public (bool, string) Registro_SalvarImportacaoPedido(Guid idPedido, Guid idLoja, DadosImportacao dados)
            {
                // The deserialized response body is discarded. The caller receives only a fixed
                // success message or the problem title.
                var retorno = ComunicacoHelper.Put<DadosImportacao, ProblemDetails>(_httpClient(), Urls.PutSalvarImportacaoPedido(idPedido, idLoja), dados, false);

                if (retorno.success)
                    return (response: true, details: "Dados da venda importados com sucesso");
                else
                {
                    string details = retorno.problemDetails?.Title == null ? "Ocorreu um problema inesperado durante a execução" : retorno.problemDetails?.Title;

                    return (retorno.success, details);
                }
            }
        }

        /// <summary>
        /// Terminal operations: unlinking and linking a terminal to a store.
        /// </summary>
        private class Terminal : ITerminalComunicacao
        {
            Func<HttpClient> _httpClient;

            internal Terminal(Func<HttpClient> httpClient)
            {
                _httpClient = httpClient;
            }
            public bool Registro_DesvincularTerminal(Guid idLoja, Guid idTerminal)
            {
                // DELETE on the terminal route. Any success returns true and the response body is
                // ignored.
                var retorno = ComunicacoHelper.Delete<ContratoZenlenex, ProblemDetails>(_httpClient(), Urls.DeleteTerminal(idLoja, idTerminal));

                if (retorno.success)
                    return true;

                var erro = string.Empty;
                try
                {
                    erro = retorno.response.Content.ReadAsStringAsync().Result;
                }
                catch
                {
                }

                var title = retorno.problemDetails?.Title == null || Converte.IsNullOrWhiteSpace(retorno.problemDetails.Title) ?
                    $"Ocorreu um problema ao executar a função Retorno. Status de Retorno: {retorno.status} {(int)retorno.status}" :
                    retorno.problemDetails?.Title;

                throw new ComunicacaoException(retorno.status, title, "Registro_VincularTerminal", "SeltaTix.Code.ComunicacaoEcommerceIntegracao", erro);
            }

            public IContrato<ILoja> Registro_VincularTerminal(Guid idLoja, Guid idTerminal)
            {
                // PUT with no body; the link is expressed entirely by the store and terminal ids
                // in the path.
                var retorno = ComunicacoHelper.Put<ContratoZenlenex, ProblemDetails>(_httpClient(), Urls.PutTerminal(idLoja, idTerminal), null, true);

                if (retorno.success)
                {
                    Contrato contrato = new Contrato();
                    contrato.Lojas.AddRange(retorno.response1.Lojas);
                    return contrato;
                }
                var erro = string.Empty;
                try
                {
                    erro = retorno.response.Content.ReadAsStringAsync().Result;
                }
                catch
                {
                }

                var title = retorno.problemDetails?.Title == null || Converte.IsNullOrWhiteSpace(retorno.problemDetails.Title) ?
                    $"Ocorreu um problema ao executar a função Retorno. Status de Retorno: {retorno.status} {(int)retorno.status}" :
                    retorno.problemDetails?.Title;

                throw new ComunicacaoException(retorno.status, title, "Registro_VincularTerminal", "SeltaTix.Code.ComunicacaoEcommerceIntegracao", erro);
            }
        }

        /// <summary>
        /// Requests a token. The client built for it never has an Authorization header.
        /// </summary>
        private class TokenComunicacao : ITokenComunicacao
        {
            Func<HttpClient> _httpClient;

            internal TokenComunicacao(Func<HttpClient> httpClient)
            {
                _httpClient = httpClient;
            }

            public ITokenZenlenex Registro_GerarToken(string email, string senha)
            {

                var client = _httpClient();

                // Both values are passed through Converte.ToEncodeBase64 before being sent as form
                // fields named "senha" and "email".
                List<KeyValuePair<string, string>> formContent = new List<KeyValuePair<string, string>>() {
                    new KeyValuePair<string, string>("senha", Converte.ToEncodeBase64(senha)),
                    new KeyValuePair<string, string>("email",Converte.ToEncodeBase64(email))
                    };

                // Uses the Patch overload that takes form pairs. On success the deserialized token
                // response is returned through the token interface.
                var retorno = ComunicacoHelper.Patch<TokenResponse, ProblemDetails>(client, Urls.EndPoint_Authorization, formContent);
                if (retorno.success)
                {
                    return retorno.response1;
                }

                var erro = string.Empty;
                try
                {
                    erro = retorno.response.Content.ReadAsStringAsync().Result;
                }
                catch
                {
                }


                // A server-supplied title is prefixed with "Ao gerar o token, " so the exception
                // message names the token step. The generic fallback text has no such prefix.
                var title = retorno.problemDetails?.Title == null || Converte.IsNullOrWhiteSpace(retorno.problemDetails.Title) ?
                    $"Ocorreu um problema ao executar a função Retorno. Status de Retorno: {retorno.status} {(int)retorno.status}" :
                    $"Ao gerar o token, {retorno.problemDetails?.Title}";

                throw new ComunicacaoException(retorno.status, title, "Registro_GerarToken", "SeltaTix.Code.ComunicacaoEcommerceIntegracao", erro);
            }
        }

        /// <summary>
        /// Product load operations: sending a product load and posting processing status updates
        /// for it.
        /// </summary>
        private class ProdutosComunicacao : IProdutoComunicacao
        {
            Func<HttpClient> _httpClient;

            internal ProdutosComunicacao(Func<HttpClient> httpClient)
            {
                _httpClient = httpClient;
            }

            public (bool, string) Registro_Atualizar_Status_Carga_Produtos(Guid idLoja, Guid idProcessamento, ProdutosProcessamento produtosProcessados)
            {
                // POSTs the processing results and returns only a flag and a message. The "??"
                // falls back only when the title is null, not when it is blank.
                var retorno = ComunicacoHelper.Post<object, ProblemDetails>(_httpClient(), Urls.Post_Produtos_Atualizar(idLoja, idProcessamento), produtosProcessados, false);
                if (retorno.success)
                    return (true, "Produtos foram enviados para processamento");
                else
                    return (false, retorno.problemDetails?.Title ?? "Ocorreu um problema inesperado durante a execução");
            }

            /// <summary>
            /// The load's parameters travel as headers on this request's fresh client, and the
            /// product list travels as the body.
            /// </summary>
            public IProdutoProcessamento Registro_Enviar_Carga_Produtos(List<Produtos> produtos, Guid idLoja, int codigoAplicacao, string usuario, bool resetarProdutos)
            {
                var client = _httpClient();
                ComunicacoHelper.Registro_InserirHeader(client, "codigosAplicacao", $"{codigoAplicacao}");
                // A null user is sent as an empty header value.
                ComunicacoHelper.Registro_InserirHeader(client, "usuario", usuario ?? "");
                // The bool interpolates as "True" or "False".
                ComunicacoHelper.Registro_InserirHeader(client, "resetarProdutos", $"{resetarProdutos}");

                var retorno = ComunicacoHelper.Post<ProdutoProcessamento, ProblemDetails>(client, Urls.PostProdutos(idLoja), produtos);

                if (retorno.success)
                {
                    // Builds the pending list from new product objects carrying only Descricao,
                    // id, InfAdic, ProdCategoria and Variacao. Every other property of these new
                    // objects keeps its default value.
                    var novaLista = new List<Produtos>();
                    foreach (var item in produtos)
                        novaLista.Add(new Produtos() { Descricao = item.Descricao, id = item.id, InfAdic = item.InfAdic, ProdCategoria = item.ProdCategoria, Variacao = item.Variacao });

                    // The server's processing object is returned with local fields overwritten:
                    // the pending list, the "Carga Recebida" description and the aguardandoInicio
                    // situation.
                    retorno.response1.ProdutosPendentes = novaLista;
                    retorno.response1.DescricaoSituacao = "Carga Recebida";
                    retorno.response1.TpSituacao = TpSituacaoProcessamento.aguardandoInicio;
                    return retorno.response1;
                }
                else
                {
                    var erro = string.Empty;
                    try
                    {
                        erro = retorno.response.Content.ReadAsStringAsync().Result;
                    }
                    catch
                    {
                    }

                    var title = retorno.problemDetails?.Title == null || Converte.IsNullOrWhiteSpace(retorno.problemDetails.Title) ?
                    $"Ocorreu um problema ao executar a função Retorno. Status de Retorno: {retorno.status} {(int)retorno.status}" :
                    retorno.problemDetails?.Title;

                    // Thrown with the same failure handling as the other services.
                    throw new ComunicacaoException(retorno.status, title, "Registro_BuscarPedido", "SeltaTix.Code.ComunicacaoEcommerceIntegracao", erro);
                }
            }
        }

        /// <summary>
        /// Lists applications from the fixed GetAplicacao route.
        /// </summary>
        private class AplicacaoComunicacao : IAplicacaoComunicacao
        {
            Func<HttpClient> _httpClient;

            internal AplicacaoComunicacao(Func<HttpClient> httpClient)
            {
                _httpClient = httpClient;
            }
            public List<AplicacaoZenlenex> GetAplicacao()
            {
                // On success the deserialized list is returned unchanged.
                var retorno = ComunicacoHelper.Get<List<AplicacaoZenlenex>, ProblemDetails>(_httpClient(), Urls.GetAplicacao);

                if (retorno.success)
                    return retorno.response1;
                
                var erro = string.Empty;
                try
                {
                    erro = retorno.response.Content.ReadAsStringAsync().Result;
                }
                catch
                {
                }
                var title = retorno.problemDetails?.Title == null || Converte.IsNullOrWhiteSpace(retorno.problemDetails.Title) ?
                    $"Ocorreu um problema ao executar a função Retorno. Status de Retorno: {retorno.status} {(int)retorno.status}" :
                    retorno.problemDetails?.Title;

                throw new ComunicacaoException(retorno.status, title, "Registro_VincularTerminal", "SeltaTix.Code.ComunicacaoEcommerceIntegracao", erro);
            }
        }

        /// <summary>
        /// Credential operations for a store. Each returns a tuple with a success flag and a
        /// message instead of throwing on failure.
        /// </summary>
        private class CredencialComunicacao : ICredencialComunicacao
        {
            Func<HttpClient> _httpClient;

            internal CredencialComunicacao(Func<HttpClient> httpClient)
            {
                _httpClient = httpClient;
            }

            public (List<Credencial>, bool, string) GetCredencial(Guid idloja)
            {
                // On failure the list slot is null and the message is the problem title or, when
                // the title is null, a generic text.
                var retorno = ComunicacoHelper.Get<List<Credencial>, ProblemDetails>(_httpClient(), Urls.GetCredencial(idloja));

                if (!retorno.success)
                    return (null, retorno.success, retorno.problemDetails?.Title ?? "Ocorreu um problema inesperado durante a execução");

                return (retorno.response1, true, "Credencial localizda");
            }

            public (Credencial, bool, string) GetCredencial(Guid idloja, Guid idCredencial)
            {
                // Fetches one credential. The route has a leading slash, so it resolves from the
                // host root.
                var retorno = ComunicacoHelper.Get<Credencial, ProblemDetails>(_httpClient(), Urls.GetCredencial(idloja, idCredencial));

                if (!retorno.success)
                    return (null, retorno.success, retorno.problemDetails?.Title ?? "Ocorreu um problema inesperado durante a execução");

                return (retorno.response1, true, "Credencial localizda");
            }

            public (Credencial, bool, string) PostCredencial(Guid idloja, Credencial value)
            {
                // POSTs the credential as the body and returns the server's stored version.
                var retorno = ComunicacoHelper.Post<Credencial, ProblemDetails>(_httpClient(), Urls.PostCredencial(idloja), value);

                if (!retorno.success)
                    return (null, retorno.success, retorno.problemDetails?.Title ?? "Ocorreu um problema inesperado durante a execução");

                return (retorno.response1, true, "Credencial Inserida");
            }

            public (Credencial, bool, string) PutCredencial(Guid idloja, Guid idCredencial, Credencial value)
            {
                // PUTs to the route for idCredencial, so the path id selects the record being
                // replaced.
                var retorno = ComunicacoHelper.Put<Credencial, ProblemDetails>(_httpClient(), Urls.PutCredencial(idloja, idCredencial), value);

                if (!retorno.success)
                    return (null, retorno.success, retorno.problemDetails?.Title ?? "Ocorreu um problema inesperado durante a execução");

                return (retorno.response1, true, "Credencial Atualizada");
            }

            public (bool, string) DeleteCredencial(Guid idloja, Guid idCredencial)
            {
                // The delete response body is ignored. Only the success flag and the title, if
                // any, reach the caller.
                var reposta = ComunicacoHelper.Delete<object, ProblemDetails>(_httpClient(), Urls.DeleteCredencial(idloja, idCredencial));

                if (!reposta.success)
                    return (reposta.success, reposta.problemDetails?.Title ?? "Ocorreu um problema inesperado durante a execução");

                return (true, "Credencial deletada");
            }

            public (Credencial value, bool, string) ValidarCredencial(Guid idloja, Guid idCredencial)
            {
                // PATCH with no body to the "validar" route. On success the returned credential
                // fills the named value slot of the tuple.
                var retorno = ComunicacoHelper.Patch<Credencial, ProblemDetails>(_httpClient(), Urls.PachCredencial(idloja, idCredencial), null, false);

                if (!retorno.success)
                    return (null, retorno.success, retorno.problemDetails?.Title ?? "Ocorreu um problema inesperado durante a execução");

                return (retorno.response1, true, "Credencial valida");

            }
        }
    }
}
