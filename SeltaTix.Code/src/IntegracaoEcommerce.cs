/*
 * Wraps an e-commerce web API behind six service objects (store, order, product, terminal,
 * application, credential) that share one communication object and one access token. The
 * constructor checks the e-mail and password, builds the communication object and hands every
 * service two delegates: one reads the current token and one returns the shared communication
 * object. The token starts out null, so Registro_GerarToken must run before any service call;
 * until then every service method throws because the token is blank. Each service method follows
 * the same path: read the token, reject it if blank, call the matching communication member, and
 * turn any failure into TratamentoIntegracaoException.
 */
using SeltaTix.Code.Comunicacao;
using SeltaTix.Code.Interface;
using SeltaTix.Estrutura.Models;
using SeltaTix.Estrutura.Models.Enums;
using SeltaTix.Estrutura.Models.InterfaceModels;
using SeltaTix.Estrutura.Models.Models.Importacao;
using SeltaTix.Estrutura.Models.Models.Produto;
using SeltaTix.Estrutura.Models.Pedido;
using SeltaTix.Estrutura.Models.Produto;
using SeltaTix.Models.Aplicacao;
using SeltaTix.Models.interfaces;
using SeltaTix.Shared.Util;
using SeltaTix.Shared.Util.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SeltaTix.Code
{
    /// <summary>
    /// Holds the token state for all six services, so replacing the token here changes what every
    /// service sends on its next call without rebuilding them.
    /// </summary>
    public class IntegracaoEcommerce
    {
        /// <summary>
        /// Signature of the handler that receives a freshly generated token, so the caller can
        /// persist it and pass it back to Registro_GerarToken later.
        /// </summary>
        public delegate void AtualizarToken(ITokenZenlenex token);
        /// <summary>
        /// Raised only when Registro_GerarToken has to fetch a new token, not when it reuses the
        /// token it was given.
        /// </summary>
        public event AtualizarToken OnAtualizarToken;


        /// <summary>
        /// Token de acesso da integração ecommerce
        /// </summary>
        private ITokenZenlenex _token;
        /// <summary>
        /// Dados de autenticação utilizados para gerar o token
        /// </summary>
        private readonly DadosToken _dadosAutorizacaoToken;
        /// <summary>
        /// Realiza as integrações de serviços WEB
        /// </summary>
        private readonly ComunicacaoEcommerceIntegracao _comunicacao;

        /// <summary>
        /// Serviço de loja
        /// </summary>
        public IServiceLoja LojaService { get; }

        /// <summary>
        /// Serviço de pedido
        /// </summary>
        public IServicePedido PedidoService { get; }

        /// <summary>
        /// Serviço de produto
        /// </summary>
        public IServiceProduto ProdutoService { get; }

        /// <summary>
        /// Serviço de terminal
        /// </summary>
        public IServiceTerminal TerminalService { get; }

        /// <summary>
        /// Serviço de credencial
        /// </summary>
        public IServiceCredencial CredencialService { get; }

        /// <summary>
        /// Serviço de aplicacao
        /// </summary>
        public IServiceAplicacao AplicacaoService { get; }
        /// <summary>
        /// Inicia os serviço de integração de Ecommerce e Portal ZENLENEX
        /// </summary>
        /// <param name="dadosIntegracao">Dados utilizados na integração</param>
        public IntegracaoEcommerce(DadosIntegracao dadosIntegracao)
        {
            // Any failure in this block, including a NullReferenceException when dadosIntegracao
            // itself is null, ends up as TratamentoIntegracaoException for the caller.
            try
            {
                // Log.HabilitarLog is reached through the type, so this flag is shared state and
                // the most recently built instance decides it; a null Log value turns logging off.
                Log.HabilitarLog = dadosIntegracao.Log.HasValue && dadosIntegracao.Log.Value;

                // Credentials are validated up front because Registro_GerarToken reads the stored
                // e-mail and password later and has no other source for them; a null, empty or
                // whitespace-only e-mail or password stops construction here.
                if (dadosIntegracao.DadosAutenticacao == null || dadosIntegracao.DadosAutenticacao.Email.IsNullOrWhiteSpace() || dadosIntegracao.DadosAutenticacao.Senha.IsNullOrWhiteSpace())
                {
                    throw new TratamentoIntegracaoException("Houve um problema ao inicar o ecommerce, pois os dados de Email e senha do Portal Zenlenex não estao preenchidos", "Criação do Construtor", nameof(IntegracaoEcommerce));
                }
                else
                {
                    // Kept for the life of the instance; every token renewal uses these same
                    // credentials.
                    _dadosAutorizacaoToken = dadosIntegracao.DadosAutenticacao;
                    // The token delegate captures this instance, so the communication object reads
                    // _token each time it invokes the delegate, not the null value that _token
                    // holds during construction.
                    _comunicacao = new ComunicacaoEcommerceIntegracao(dadosIntegracao.Documento, dadosIntegracao.UrlApi, () => GetToken());
                    // Each service gets delegates rather than values, so they see a token set
                    // after construction by Registro_GerarToken; the communication delegate
                    // returns the single instance built above.
                    LojaService = new ServiceLoja(() => GetToken(), () => _comunicacao);
                    PedidoService = new ServicePedido(() => GetToken(), () => _comunicacao);
                    ProdutoService = new ServiceProduto(() => GetToken(), () => _comunicacao);
                    TerminalService = new ServiceTerminal(() => GetToken(), () => _comunicacao);
                    AplicacaoService = new ServiceAplicacao(() => GetToken(), () => _comunicacao);
                    CredencialService = new ServiceCredenciais(() => GetToken(), () => _comunicacao);
                }

            }
            catch (TratamentoIntegracaoException ef)
            {
                // Caught separately so the validation error above passes on without being wrapped
                // a second time by the general handler below.
                throw ef;
            }
            catch (Exception ex)
            {
                // Other failures, such as a null dadosIntegracao or an error from the
                // communication constructor, are wrapped with a fixed context label.
                throw new TratamentoIntegracaoException(ex, "IntegracaoEcommerce Criação do Construtor", nameof(IntegracaoEcommerce));
            }
        }

        /// <summary>
        /// Same setup as the other constructor, except that the communication object uses the
        /// uriApi argument and ignores dadosIntegracao.UrlApi.
        /// </summary>
        public IntegracaoEcommerce(DadosIntegracao dadosIntegracao, Uri uriApi)
        {
            // Error handling matches the first constructor: validation errors pass through and
            // anything else is wrapped.
            try
            {
                // Sets the same shared logging flag as the other constructor.
                Log.HabilitarLog = dadosIntegracao.Log.HasValue && dadosIntegracao.Log.Value;

                // Same credential rule as the first constructor: a missing authentication object,
                // or a blank e-mail or password, aborts construction.
                if (dadosIntegracao.DadosAutenticacao == null || dadosIntegracao.DadosAutenticacao.Email.IsNullOrWhiteSpace() || dadosIntegracao.DadosAutenticacao.Senha.IsNullOrWhiteSpace())
                {
                    throw new TratamentoIntegracaoException("Houve um problema ao inicar o ecommerce, pois os dados de Email e senha do Portal Zenlenex não estao preenchidos", "Criação do Construtor", nameof(IntegracaoEcommerce));
                }
                else
                {
                    _dadosAutorizacaoToken = dadosIntegracao.DadosAutenticacao;
                    // Only this line differs from the first constructor; the base address comes
                    // from the uriApi parameter.
                    _comunicacao = new ComunicacaoEcommerceIntegracao(dadosIntegracao.Documento, uriApi, () => GetToken());
                    // Services get the same lazy delegates as in the first constructor, so a token
                    // set later is visible to them.
                    LojaService = new ServiceLoja(() => GetToken(), () => _comunicacao);
                    PedidoService = new ServicePedido(() => GetToken(), () => _comunicacao);
                    ProdutoService = new ServiceProduto(() => GetToken(), () => _comunicacao);
                    TerminalService = new ServiceTerminal(() => GetToken(), () => _comunicacao);
                    AplicacaoService = new ServiceAplicacao(() => GetToken(), () => _comunicacao);
                    CredencialService = new ServiceCredenciais(() => GetToken(), () => _comunicacao);
                }

            }
            catch (TratamentoIntegracaoException ef)
            {
                throw ef;
            }
            catch (Exception ex)
            {
                throw new TratamentoIntegracaoException(ex, "IntegracaoEcommerce Criação do Construtor", nameof(IntegracaoEcommerce));
            }
        }

        /// <summary>
        /// Source of every token delegate handed out by the constructors; returns null while no
        /// token has been set, and the services treat null as an invalid token.
        /// </summary>
        private string GetToken()
        {
            // A failure while reading Token is turned into null, which the services then reject as
            // a blank token instead of letting the exception escape.
            try
            {
                return _token?.Token;

            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Busca/Gera/Atualiza Token da ZENLENEX
        /// </summary>
        /// <param name="token">TokenZenlenex gerado anteriormente</param>
        /// <returns>Retorna com sucesso ou erro </returns>
        public bool Registro_GerarToken(ITokenZenlenex token)
        {
            // Returns true whenever it returns; failures come back as
            // TratamentoIntegracaoException, never as false.
            try
            {

                // The given token is reused unless it is null or its ExpirationDate is earlier
                // than the local clock. Example: expiring at 10:00 and checked at 10:05 means a
                // new token is fetched; checked at exactly 10:00 the comparison is false and the
                // token is reused.
                if (token == null || token.ExpirationDate < DateTime.Now)
                {
                    // Requests a new token with the credentials stored by the constructor.
                    var newToken = _comunicacao.Token.Registro_GerarToken(_dadosAutorizacaoToken.Email, _dadosAutorizacaoToken.Senha);

                    // The handler runs before _token is assigned, so if it throws, the exception
                    // is wrapped below and _token keeps its previous value.
                    OnAtualizarToken?.Invoke(newToken);

                    // From here on, every service delegate returns this new token.
                    _token = newToken;
                    return true;
                }

                // A still-valid token from the caller is stored as-is with no remote call, which
                // lets a saved token be restored after restart.
                _token = token;

                return true;
            }
            catch (ComunicacaoException ex)
            {
                // Communication errors are converted with the constructor that takes only the
                // inner exception, with no context label added.
                throw new TratamentoIntegracaoException(ex);
            }
            catch (TratamentoIntegracaoException ef)
            {
                throw ef;
            }
            catch (Exception ex)
            {
                // Any other failure, including one thrown by an OnAtualizarToken handler, is
                // wrapped with a fixed context label.
                throw new TratamentoIntegracaoException(ex, "IntegracaoEcommerce Criação do Construtor", nameof(IntegracaoEcommerce));
            }
        }

        #region Serviços
        /// <summary>
        /// Store operations; every method reads the token and the shared communication object
        /// through the delegates on each call, so a token renewed after construction is picked up.
        /// </summary>
        private class ServiceLoja : IServiceLoja
        {
            /// <summary>
            /// Invoked on each call instead of stored as a string, so the service always sees the
            /// owner's current token.
            /// </summary>
            private readonly Func<string> _GetToken;
            private readonly Func<ComunicacaoEcommerceIntegracao> _comunicacao;

            /// <summary>
            /// Built only by the outer class's constructors, which pass delegates bound to the
            /// shared token and communication object.
            /// </summary>
            internal ServiceLoja(Func<string> token, Func<ComunicacaoEcommerceIntegracao> comunicacao)
            {
                _GetToken = token;
                _comunicacao = comunicacao;
            }
            /// <summary>
            /// Realiza a ação de fechar a loja
            /// </summary>
            /// <param name="idLoja">Identificador da loja</param>
            /// <returns></returns>
            public bool Registro_FecharLoja(Guid idLoja)
            {
                // The general pattern: ComunicacaoException becomes TratamentoIntegracaoException,
                // a TratamentoIntegracaoException passes through, and anything else is wrapped.
                try
                {
                    // The local variables shadow the fields; this._comunicacao() invokes the
                    // delegate and returns the shared communication object.
                    var _token = _GetToken();
                    var _comunicacao = this._comunicacao();

                    // Checked before any remote call, so nothing is sent with a null, empty or
                    // whitespace-only token.
                    if (_token.IsNullOrWhiteSpace())
                    {
                        throw new TratamentoIntegracaoException("Não foi iniciar a loja pois o token esta invalido", "Registro_AbrirLoja", nameof(IntegracaoEcommerce));
                    }


                    // The boolean from the communication layer is returned unchanged; errors
                    // arrive as exceptions and are converted below.
                    return _comunicacao.Loja.Registro_FecharLoja(idLoja);




                }
                catch (ComunicacaoException ex)
                {
                    throw new TratamentoIntegracaoException(ex);
                }
                catch (TratamentoIntegracaoException bex)
                {
                    throw bex;
                }
                catch (Exception ex)
                {
                    throw new TratamentoIntegracaoException(ex, "Registro_SalvarAtualizarLoja", nameof(IntegracaoEcommerce));
                }
            }
            /// <summary>
            /// Busca as informações da loja 
            /// </summary>
            /// <param name="idLoja">Identificador da loja</param>
            /// <returns>Dados da Loja gravado no banco de dados da Zenlenex</returns>
            public ILoja Registro_BuscarLoja(Guid idLoja)
            {
                // Lookup by id alone; the string overload further down can also search by
                // document.
                try
                {
                    var _token = _GetToken();
                    var _comunicacao = this._comunicacao();

                    // No remote request is made when the token is blank.
                    if (_token.IsNullOrWhiteSpace())
                    {
                        throw new TratamentoIntegracaoException("Não foi possivel localizar a loja pois o token esta invalido", "Registro_BuscarLoja", nameof(IntegracaoEcommerce));
                    }

                    // Only the first store in the response is used, and null comes back when the
                    // list is empty; a null Lojas list raises an exception that the general catch
                    // wraps.
                    return _comunicacao.Loja.Registro_BuscarLoja(idLoja).Lojas.FirstOrDefault();
                }
                catch (ComunicacaoException ex)
                {
                    throw new TratamentoIntegracaoException(ex);
                }
                catch (TratamentoIntegracaoException bex)
                {
                    throw bex;
                }
                catch (Exception ex)
                {
                    throw new TratamentoIntegracaoException(ex, "Registro_BuscarLoja", nameof(IntegracaoEcommerce));
                }
            }

            /// <summary>
            /// Realiza o registro ou atualização de uma loja
            /// Registra uma nova loja se o identificador for nulo ou somente com zeros
            /// </summary>
            /// <param name="loja">Dados da Loja</param>
            /// <param name="idLoja">Identificador da loja</param>
            /// <returns>Dados da Loja gravado no banco de dados da Zenlenex</returns>
            public ILoja Registro_SalvarAtualizarLoja(ILoja loja, Guid? idLoja = null)
            {
                // Chooses between creating and updating a store from the idLoja argument.
                try
                {
                    var _token = _GetToken();
                    var _comunicacao = this._comunicacao();


                    // The blank-token check runs before the branch, so neither the save nor the
                    // update is attempted without a token.
                    if (_token.IsNullOrWhiteSpace())
                    {
                        throw new TratamentoIntegracaoException("Não foi possivel salvar loja pois o token esta invalido", "Registro_SalvarAtualizarLoja", nameof(IntegracaoEcommerce));
                    }


                    // Null or Guid.Empty means create; any other id means update that store.
                    // Example: idLoja = Guid.Empty calls Registro_SalvarLoja, while a real Guid
                    // calls Registro_AtualizarLoja with idLoja.Value. Either way the first store
                    // in the response is returned, or null when the response list is empty.
                    return idLoja == null || idLoja == Guid.Empty ?
                        _comunicacao.Loja.Registro_SalvarLoja(loja).Lojas.FirstOrDefault() :
                        _comunicacao.Loja.Registro_AtualizarLoja(loja, idLoja.Value).Lojas.FirstOrDefault();





                }
                catch (ComunicacaoException ex)
                {
                    throw new TratamentoIntegracaoException(ex);
                }
                catch (TratamentoIntegracaoException bex)
                {
                    throw bex;
                }
                catch (Exception ex)
                {
                    throw new TratamentoIntegracaoException(ex, "Registro_SalvarAtualizarLoja", nameof(IntegracaoEcommerce));
                }
            }

            /// <summary>
            /// Realiza a abertura da loja
            /// </summary>
            /// <param name="idLoja">Identificador da loja</param>
            /// <returns></returns>
            public ILojaProcessamento Registro_AbrirLoja(Guid idLoja)
            {
                // Opens the store through the communication layer and returns its processing
                // result unchanged.
                try
                {
                    var _token = _GetToken();
                    var _comunicacao = this._comunicacao();


                    // A blank token stops the call before the store is opened.
                    if (_token.IsNullOrWhiteSpace())
                    {
                        throw new TratamentoIntegracaoException("Não foi iniciar a loja pois o token esta invalido", "Registro_AbrirLoja", nameof(IntegracaoEcommerce));
                    }


                    // The processing object comes straight from the communication layer with no
                    // interpretation here.
                    return _comunicacao.Loja.Registro_AbrirLoja(idLoja);


                }
                catch (ComunicacaoException ex)
                {

                    throw new TratamentoIntegracaoException(ex);
                }
                catch (TratamentoIntegracaoException bex)
                {
                    throw bex;
                }
                catch (Exception ex)
                {
                    throw new TratamentoIntegracaoException(ex, "Registro_SalvarAtualizarLoja", nameof(IntegracaoEcommerce));
                }

            }

            /// <summary>
            /// Realiza a verificação da loja
            /// </summary>
            /// <param name="idLoja">Identificador da loja</param>
            /// <returns></returns>
            public ILojaProcessamento Registro_VerificarLoja(Guid idLoja)
            {
                // Same flow as Registro_AbrirLoja, but calls the verification endpoint.
                try
                {
                    var _token = _GetToken();
                    var _comunicacao = this._comunicacao();


                    // No verification request is sent with a blank token.
                    if (_token.IsNullOrWhiteSpace())
                    {
                        throw new TratamentoIntegracaoException("Não foi iniciar a loja pois o token esta invalido", "Registro_AbrirLoja", nameof(IntegracaoEcommerce));
                    }


                    // Returns the processing result of the verification unchanged.
                    return _comunicacao.Loja.Registro_VerificarLoja(idLoja);


                }
                catch (ComunicacaoException ex)
                {

                    throw new TratamentoIntegracaoException(ex);
                }
                catch (TratamentoIntegracaoException bex)
                {
                    throw bex;
                }
                catch (Exception ex)
                {
                    throw new TratamentoIntegracaoException(ex, "Registro_VerificarLoja", nameof(IntegracaoEcommerce));
                }

            }

            /// <summary>
            /// Busca as informações da loja 
            /// </summary>
            /// <param name="documento">Documento da loja</param>
            /// <param name="id">Identificador da loja</param>
            /// <returns>Dados da Loja gravado no banco de dados da Zenlenex</returns>
            public ILoja Registro_BuscarLoja(string documento, Guid? id = null)
            {
                // Looks up a store by id when one is given, otherwise by document.
                try
                {
                    var _token = _GetToken();
                    var _comunicacao = this._comunicacao();


                    // Checked before either lookup branch runs.
                    if (_token.IsNullOrWhiteSpace())
                    {
                        throw new TratamentoIntegracaoException("Não foi possivel localizar a loja pois o token esta invalido", "Registro_BuscarLoja", nameof(IntegracaoEcommerce));
                    }

                    // The id wins whenever it is non-null, even when it is Guid.Empty, unlike
                    // Registro_SalvarAtualizarLoja, which treats Guid.Empty as missing. Example:
                    // documento "X" with id = Guid.Empty still searches by the empty Guid and
                    // ignores "X". documento is used only when id is null.
                    return id != null ? _comunicacao.Loja.Registro_BuscarLoja(id.Value).Lojas.FirstOrDefault() : _comunicacao.Loja.Registro_BuscarLoja(documento).Lojas.FirstOrDefault();

                }
                catch (ComunicacaoException ex)
                {
                    throw new TratamentoIntegracaoException(ex);
                }
                catch (TratamentoIntegracaoException bex)
                {
                    throw bex;
                }
                catch (Exception ex)
                {
                    throw new TratamentoIntegracaoException(ex, "Registro_SalvarAtualizarLoja", nameof(IntegracaoEcommerce));
                }
            }
        }

        /// <summary>
        /// Order operations; like the other services, they reach the shared token and communication
        /// object through delegates.
        /// </summary>
        private class ServicePedido : IServicePedido
        {
            private readonly Func<string> _GetToken;
            private readonly Func<ComunicacaoEcommerceIntegracao> _comunicacao;

            internal ServicePedido(Func<string> token, Func<ComunicacaoEcommerceIntegracao> comunicacao)
            {
                _GetToken = token;
                _comunicacao = comunicacao;
            }

            /// <summary>
            /// Realiza a busca do pedido
            /// </summary>
            /// <param name="idPedido">Identificador do pedido</param>
            /// <returns></returns>
            public IPedidoZenlenex Registro_BuscarPedido(Guid idPedido)
            {

                // Single-order lookup by id; the result from the communication layer is returned
                // as-is.
                try
                {
                    var _token = _GetToken();
                    var _comunicacao = this._comunicacao();

                    // A blank token aborts before any order request is made.
                    if (_token.IsNullOrWhiteSpace())
                    {
                        throw new TratamentoIntegracaoException("Não foi iniciar a loja pois o token esta invalido", "Registro_AbrirLoja", nameof(IntegracaoEcommerce));
                    }


                    return _comunicacao.Pedido.Registro_BuscarPedido(idPedido);


                }
                catch (ComunicacaoException ex)
                {

                    throw new TratamentoIntegracaoException(ex);
                }
                catch (TratamentoIntegracaoException bex)
                {
                    throw bex;
                }
                catch (Exception ex)
                {
                    throw new TratamentoIntegracaoException(ex, "Registro_SalvarAtualizarLoja", nameof(IntegracaoEcommerce));
                }
            }

            /// <summary>
            /// Realiza a busca dos pedidos
            /// </summary>
            /// <param name="values">Lista de Identificadores de pedidos</param>
            /// <returns></returns>
            public List<IPedidoZenlenex> Registro_BuscarPedidos(List<Guid?> values)
            {
                // Fetches several orders in one call; the list of nullable ids is passed through
                // untouched, with no filtering of nulls or duplicates here.
                try
                {
                    var _token = _GetToken();
                    var _comunicacao = this._comunicacao();

                    if (_token.IsNullOrWhiteSpace())
                    {
                        throw new TratamentoIntegracaoException("Não foi iniciar a loja pois o token esta invalido", "Registro_AbrirLoja", nameof(IntegracaoEcommerce));
                    }


                    // Whatever list the communication layer returns is handed back directly.
                    return _comunicacao.Pedido.Registro_BuscarPedidos(values);


                }
                catch (ComunicacaoException ex)
                {

                    throw new TratamentoIntegracaoException(ex);
                }
                catch (TratamentoIntegracaoException bex)
                {
                    throw bex;
                }
                catch (Exception ex)
                {
                    throw new TratamentoIntegracaoException(ex, "Registro_SalvarAtualizarLoja", nameof(IntegracaoEcommerce));
                }
            }

            /// <summary>
            /// Realiza a busca dos pedidos com base nas datas recebidas
            /// </summary>
            /// <param name="dataInicial">Data e Hora inicial para busca</param>
            /// <param name="dataFinal">Data e Hora final para busca</param> 
            /// <param name="status">Status dos pedidos</param>
            /// <returns></returns>
            public List<IPedidoZenlenex> Registro_BuscarPedido(DateTime dataInicial, DateTime dataFinal, StatusPedidoEnum status)
            {

                // Date-range overload: passes both bounds and the status filter through without
                // checking that dataInicial comes before dataFinal.
                try
                {
                    var _token = _GetToken();
                    var _comunicacao = this._comunicacao();

                    if (_token.IsNullOrWhiteSpace())
                    {
                        throw new TratamentoIntegracaoException("Não foi iniciar a loja pois o token esta invalido", "Registro_AbrirLoja", nameof(IntegracaoEcommerce));
                    }


                    // The result list is returned as built by the communication layer.
                    return _comunicacao.Pedido.Registro_BuscarPedido(dataInicial, dataFinal, status);


                }
                catch (ComunicacaoException ex)
                {

                    throw new TratamentoIntegracaoException(ex);
                }
                catch (TratamentoIntegracaoException bex)
                {
                    throw bex;
                }
                catch (Exception ex)
                {
                    throw new TratamentoIntegracaoException(ex, "Registro_SalvarAtualizarLoja", nameof(IntegracaoEcommerce));
                }
            }

            /// <summary>
            /// Realiza a sincronização dos pedidos da loja com base nas datas recebidas
            /// </summary>
            /// <param name="idLoja">Identificador da loja</param>
            /// <param name="status">Status dos pedidos</param>
            /// <param name="dataInicial">Data e Hora inicial para busca</param>
            /// <param name="dataFinal">Data e Hora final para busca</param> 
            /// <returns></returns>
            public bool Registro_Sincronizar_Pedidos(Guid idLoja, StatusPedidoEnum status, DateTime dataInicial, DateTime dataFinal)
            {

                // Turns the (success, message) result of the synchronisation into an exception on
                // failure, so the method returns true or throws, and never returns false.
                try
                {
                    var _token = _GetToken();
                    var _comunicacao = this._comunicacao();

                    // No synchronisation is requested when the token is blank.
                    if (_token.IsNullOrWhiteSpace())
                    {
                        throw new TratamentoIntegracaoException("Não foi iniciar a loja pois o token esta invalido", "Registro_AbrirLoja", nameof(IntegracaoEcommerce));
                    }

                    // Item1 holds the success flag and Item2 holds the message used if it failed.
                    var retorno = _comunicacao.Pedido.Registro_Sincronizar_Pedidos(idLoja, status, dataInicial, dataFinal);

                    // The plain Exception thrown here is caught by the general catch below and
                    // wrapped, so the caller gets TratamentoIntegracaoException with this message
                    // on the inner exception.
                    if (!retorno.Item1)
                        throw new Exception(retorno.Item2);

                    return true;
                }
                catch (ComunicacaoException ex)
                {

                    throw new TratamentoIntegracaoException(ex);
                }
                catch (TratamentoIntegracaoException bex)
                {
                    throw bex;
                }
                catch (Exception ex)
                {
                    throw new TratamentoIntegracaoException(ex, "Registro_SalvarAtualizarLoja", nameof(IntegracaoEcommerce));
                }
            }

            /// <summary>
            /// Realiza a alteração do status do pedido
            /// </summary>
            /// <param name="idPedido">Identificador do pedido</param>
            /// <param name="status">Novo status do pedido</param>
            /// <param name="dadosAlteracaoPedido">Dados da alteração</param>
            /// <returns></returns>
            public IPedidoZenlenex Registro_AlterarStatusPedido(Guid idPedido, StatusPedidoEnum status, DadosAlteracaoPedido dadosAlteracaoPedido = null)
            {

                // Changes an order's status; dadosAlteracaoPedido is optional and is forwarded
                // even when null.
                try
                {
                    var _token = _GetToken();
                    var _comunicacao = this._comunicacao();

                    // The status change is never attempted with a blank token.
                    if (_token.IsNullOrWhiteSpace())
                    {
                        throw new TratamentoIntegracaoException("Não foi iniciar a loja pois o token esta invalido", "Registro_AbrirLoja", nameof(IntegracaoEcommerce));
                    }


                    // Returns the order as reported back by the communication layer after the
                    // change.
                    return _comunicacao.Pedido.Registro_AlterarStatusPedido(idPedido, status, dadosAlteracaoPedido);


                }
                catch (ComunicacaoException ex)
                {

                    throw new TratamentoIntegracaoException(ex);
                }
                catch (TratamentoIntegracaoException bex)
                {
                    throw bex;
                }
                catch (Exception ex)
                {
                    throw new TratamentoIntegracaoException(ex, "Registro_SalvarAtualizarLoja", nameof(IntegracaoEcommerce));
                }
            }

            /// <summary>
            /// Salva os dados de importação do pedido
            /// </summary>
            /// <param name="idPedido">Identificador do pedido</param>
            /// <param name="idLoja">Identificador da loja</param>
            /// <param name="dadosImportacao">Dados da importação</param>
            /// <returns></returns>
            public (bool, string) Registro_SalvarImportacaoPedido(Guid idPedido, Guid idLoja, DadosImportacao dadosImportacao)
            {

                // Unlike Registro_Sincronizar_Pedidos, the (success, message) tuple from the
                // communication layer is returned to the caller, so a false result arrives as a
                // value rather than an exception.
                try
                {
                    var _token = _GetToken();
                    var _comunicacao = this._comunicacao();

                    // Blank tokens raise an exception here instead of producing a false tuple.
                    if (_token.IsNullOrWhiteSpace())
                    {
                        throw new TratamentoIntegracaoException("Não foi possivel iniciar a loja pois o token esta invalido", "Registro_AbrirLoja", nameof(IntegracaoEcommerce));
                    }


                    // The tuple is passed back without inspection.
                    return _comunicacao.Pedido.Registro_SalvarImportacaoPedido(idPedido, idLoja, dadosImportacao);



                }
                catch (ComunicacaoException ex)
                {

                    throw new TratamentoIntegracaoException(ex);
                }
                catch (TratamentoIntegracaoException bex)
                {
                    throw bex;
                }
                catch (Exception ex)
                {
                    throw new TratamentoIntegracaoException(ex, "Registro_SalvarAtualizarLoja", nameof(IntegracaoEcommerce));
                }
            }



        }

        /// <summary>
        /// Product upload: validates the list, adjusts stock and active flags in place on the
        /// caller's variation objects, sends the load, and puts the original values back if the
        /// send fails.
        /// </summary>
        private class ServiceProduto : IServiceProduto
        {
            private readonly Func<string> _GetToken;
            private readonly Func<ComunicacaoEcommerceIntegracao> _comunicacao;
            /// <summary>
            /// Receives the same token and communication delegates as the other services.
            /// </summary>
            internal ServiceProduto(Func<string> token, Func<ComunicacaoEcommerceIntegracao> comunicacao)
            {
                _GetToken = token;
                _comunicacao = comunicacao;
            }

            /// <summary>
            /// Realiza o envio da carga de produtos
            /// </summary>
            /// <param name="produtos">Produtos a serem enviados</param>
            /// <param name="idLoja">Identificador da loja</param>
            /// <returns></returns>
            public IProdutoProcessamento Registro_Atualizar_Produtos(List<Produtos> produtos, Guid idLoja, int codigoAplicacao, string usuario, decimal percEstoque, bool tratarNegativosEZero, bool desativarPrecoZero, bool resetarProdutos)
            {
                // The outer try converts errors the way the other methods do; the inner try
                // further down exists only to undo the in-place changes.
                try
                {
                    // A null or empty list fails before any variation is touched.
                    if (produtos == null || produtos.Count == 0)
                    {
                        throw new TratamentoIntegracaoException($"Nenhum produto enviado para a integração", "Registro_Atualizar_Produtos", nameof(IntegracaoEcommerce));
                    }

                    // A null Variacao list counts as empty; the first product without variations
                    // is named in the error, and nothing has been modified yet.
                    var prod = produtos.FirstOrDefault(x => !(x.Variacao ?? new List<ProdutoVariacao>()).Any());

                    if (prod != null)
                    {
                        throw new TratamentoIntegracaoException($"O produto '{prod.Descricao}' não possui nenhuma variação. Todos os produtos enviados para a integração devem conter ao menos uma variação.", "Registro_Atualizar_Produtos", nameof(IntegracaoEcommerce));
                    }

                    // Snapshot taken before any mutation. Each tuple keeps a reference to the
                    // variation object itself, so the restore below writes back onto the same
                    // objects the caller owns.
                    var valoresOriginais = produtos.SelectMany(x => x.Variacao).Select(x => (Variacao: x, Estoque: x.EstoqueAtual, Ativo: x.Ativo)).ToList();

                    // ToList() materialises every variation of every product so ForEach can change
                    // them in place, and the caller's objects carry the adjusted values
                    // afterwards.
                    produtos.SelectMany(x => x.Variacao).ToList().ForEach(x =>
                    {
                        // Applied only when the percentage is strictly between 0 and 100. Example:
                        // stock 10 with percEstoque 15 gives 10 - 1.5 = 8.5. A percentage of 0,
                        // 100 or more leaves stock unchanged.
                        if (percEstoque > 0 && percEstoque < 100)
                        {
                            x.EstoqueAtual = x.EstoqueAtual - (x.EstoqueAtual * percEstoque / 100);
                        }

                        // Non-scale products are rounded down after the percentage step, so the
                        // 8.5 above becomes 8; scale products keep their fraction.
                        if (!x.ProdutoBalanca)
                        {
                            x.EstoqueAtual = Math.Floor(x.EstoqueAtual);
                        }

                        // With this flag on, any stock at or below zero becomes 1. Example: -3
                        // becomes 1, and a non-scale 0.6 that was floored to 0 also becomes 1,
                        // while a scale product at 0.6 stays 0.6.
                        if (tratarNegativosEZero)
                        {
                            x.EstoqueAtual = x.EstoqueAtual <= 0 ? 1 : x.EstoqueAtual;
                        }
                        // Clamps negative stock to 0 when the flag above is off; when it is on,
                        // stock is already at least 1 here and this line has no effect.
                        x.EstoqueAtual = x.EstoqueAtual < 0 ? 0 : x.EstoqueAtual;

                        // Only deactivates: a variation whose price is zero or negative gets Ativo
                        // = false, but no variation is switched back on here.
                        if (desativarPrecoZero && x.Valor <= 0)
                            x.Ativo = false;
                    });


                    // Any failure from here on, including the blank-token check, runs the restore
                    // below before the error continues outward.
                    try
                    {
                        // The token is read only after the adjustments, so a blank token still
                        // triggers the restore.
                        var _token = _GetToken();
                        var _comunicacao = this._comunicacao();

                        if (_token.IsNullOrWhiteSpace())
                        {
                            throw new TratamentoIntegracaoException("Não foi iniciar a loja pois o token esta invalido", "Registro_Atualizar_Produtos", nameof(IntegracaoEcommerce));
                        }


                        // On success the adjusted stock and active values stay on the caller's
                        // objects.
                        return _comunicacao.Produto.Registro_Enviar_Carga_Produtos(produtos, idLoja, codigoAplicacao, usuario, resetarProdutos);
                    }
                    catch
                    {
                        // On failure the caller's variations get their original values back.
                        foreach (var item in valoresOriginais)
                        {
                            // Writes back the stock value captured before the percentage, rounding
                            // and clamping steps.
                            item.Variacao.EstoqueAtual = item.Estoque;
                            // Restores the active flag, undoing a deactivation made for a zero
                            // price.
                            item.Variacao.Ativo = item.Ativo;
                        }
                        // A bare throw keeps the original exception, so the outer catches still
                        // tell ComunicacaoException from TratamentoIntegracaoException.
                        throw;
                    }


                }
                catch (ComunicacaoException ex)
                {

                    // Communication errors from the upload are converted after the restore above
                    // has already run.
                    throw new TratamentoIntegracaoException(ex);
                }
                catch (TratamentoIntegracaoException bex)
                {
                    throw bex;
                }
                catch (Exception ex)
                {
                    // Other failures, including ones from the adjustment loop, are wrapped here.
                    throw new TratamentoIntegracaoException(ex, "Registro_SalvarAtualizarLoja", nameof(IntegracaoEcommerce));
                }
            }

        }

        /// <summary>
        /// Terminal operations that link a terminal to a store and unlink it, through the
        /// communication object's TerminalComunicacao member.
        /// </summary>
        private class ServiceTerminal : IServiceTerminal
        {
            private readonly Func<string> _GetToken;
            private readonly Func<ComunicacaoEcommerceIntegracao> _comunicacao;
            /// <summary>
            /// Gets the same shared token and communication delegates as every other service.
            /// </summary>
            internal ServiceTerminal(Func<string> token, Func<ComunicacaoEcommerceIntegracao> comunicacao)
            {
                _GetToken = token;
                _comunicacao = comunicacao;
            }

            /// <summary>
            /// Realiza o vínculo do terminal com a loja
            /// </summary>
            /// <param name="idLoja">Identificador da loja</param>
            /// <param name="idTerminal">Identificador do terminal</param>
            /// <returns></returns>
            public ILoja Registro_VincularTerminal(Guid idLoja, Guid idTerminal)
            {

                // Links a terminal to a store and returns the store as the response describes it.
                try
                {
                    var _token = _GetToken();
                    var _comunicacao = this._comunicacao();

                    // The link request is not sent when the token is blank.
                    if (_token.IsNullOrWhiteSpace())
                    {
                        throw new TratamentoIntegracaoException("Não foi iniciar a loja pois o token esta invalido", "Registro_AbrirLoja", nameof(IntegracaoEcommerce));
                    }


                    // Only the first store in the response is returned, or null when the list is
                    // empty.
                    return _comunicacao.TerminalComunicacao.Registro_VincularTerminal(idLoja, idTerminal).Lojas.FirstOrDefault();


                }
                catch (ComunicacaoException ex)
                {

                    throw new TratamentoIntegracaoException(ex);
                }
                catch (TratamentoIntegracaoException bex)
                {
                    throw bex;
                }
                catch (Exception ex)
                {
                    throw new TratamentoIntegracaoException(ex, "Registro_SalvarAtualizarLoja", nameof(IntegracaoEcommerce));
                }
            }


            /// <summary>
            /// Remove o vínculo do terminal com a loja
            /// </summary>
            /// <param name="idLoja">Identificador da loja</param>
            /// <param name="idTerminal">Identificador do terminal</param>
            /// <returns></returns>
            public bool Registro_DesvincularTerminal(Guid idLoja, Guid idTerminal)
            {

                // Unlinks a terminal; the boolean from the communication layer is returned
                // unchanged.
                try
                {
                    var _token = _GetToken();
                    var _comunicacao = this._comunicacao();

                    // A blank token aborts before the unlink request is made.
                    if (_token.IsNullOrWhiteSpace())
                    {
                        throw new TratamentoIntegracaoException("Não foi iniciar a loja pois o token esta invalido", "Registro_AbrirLoja", nameof(IntegracaoEcommerce));
                    }


                    // Errors arrive as exceptions and are converted by the catches below.
                    return _comunicacao.TerminalComunicacao.Registro_DesvincularTerminal(idLoja, idTerminal);


                }
                catch (ComunicacaoException ex)
                {

                    throw new TratamentoIntegracaoException(ex);
                }
                catch (TratamentoIntegracaoException bex)
                {
                    throw bex;
                }
                catch (Exception ex)
                {
                    throw new TratamentoIntegracaoException(ex, "Registro_SalvarAtualizarLoja", nameof(IntegracaoEcommerce));
                }
            }

        }

        /// <summary>
        /// Exposes the application list as a single read with no parameters.
        /// </summary>
        private class ServiceAplicacao : IServiceAplicacao
        {
            private readonly Func<string> _GetToken;
            private readonly Func<ComunicacaoEcommerceIntegracao> _comunicacao;
            /// <summary>
            /// Same delegate wiring as the other services.
            /// </summary>
            internal ServiceAplicacao(Func<string> token, Func<ComunicacaoEcommerceIntegracao> comunicacao)
            {
                _GetToken = token;
                _comunicacao = comunicacao;
            }
            /// <summary>
            /// Returns the application list exactly as the communication layer builds it.
            /// </summary>
            public List<AplicacaoZenlenex> BuscarAplicacao()
            {
                try
                {
                    var _token = _GetToken();
                    var _comunicacao = this._comunicacao();

                    // The list is not requested when the token is blank.
                    if (_token.IsNullOrWhiteSpace())
                    {
                        throw new TratamentoIntegracaoException("Não foi iniciar a loja pois o token esta invalido", "Registro_AbrirLoja", nameof(IntegracaoEcommerce));
                    }


                    // The list is returned as-is, with no filtering.
                    return _comunicacao.Aplicacao.GetAplicacao();

                }
                catch (ComunicacaoException ex)
                {

                    throw new TratamentoIntegracaoException(ex);
                }
                catch (TratamentoIntegracaoException bex)
                {
                    throw bex;
                }
                catch (Exception ex)
                {
                    throw new TratamentoIntegracaoException(ex, "Registro_Atualizar_Produtos", nameof(IntegracaoEcommerce));
                }
            }
        }

        /// <summary>
        /// Credential operations; each read or write returns a tuple with a success flag, and a
        /// false flag is turned into an exception, so callers get a value or an exception but never
        /// a failure flag.
        /// </summary>
        private class ServiceCredenciais : IServiceCredencial
        {
            private readonly Func<string> _GetToken;
            private readonly Func<ComunicacaoEcommerceIntegracao> _comunicacao;
            /// <summary>
            /// Built by the outer constructors with the shared delegates.
            /// </summary>
            internal ServiceCredenciais(Func<string> token, Func<ComunicacaoEcommerceIntegracao> comunicacao)
            {
                _GetToken = token;
                _comunicacao = comunicacao;
            }
            /// <summary>
            /// Lists the credentials of one store.
            /// </summary>
            public List<Credencial> BuscarCredencial(Guid idLoja)
            {
                try
                {
                    var _token = _GetToken();
                    var _comunicacao = this._comunicacao();

                    // Rejected before any request goes out.
                    if (_token.IsNullOrWhiteSpace())
                    {
                        throw new TratamentoIntegracaoException("Não foi iniciar a loja pois o token esta invalido", "Registro_AbrirLoja", nameof(IntegracaoEcommerce));
                    }

                    // The triple is deconstructed so the message can go into the error when
                    // sucesso is false.
                    var (credencial, sucesso, mensagem) = _comunicacao.Credenciais.GetCredencial(idLoja);

                    if (!sucesso)
                    {
                        // The remote message is added to the text; a null message adds nothing
                        // visible because string concatenation treats null as empty.
                        throw new TratamentoIntegracaoException("Não foi possivel localizar a credencial Motivo:" + mensagem, "BuscarCredencial", nameof(IntegracaoEcommerce));
                    }


                    return credencial;
                }
                catch (ComunicacaoException ex)
                {

                    throw new TratamentoIntegracaoException(ex);
                }
                catch (TratamentoIntegracaoException bex)
                {
                    throw bex;
                }
                catch (Exception ex)
                {
                    throw new TratamentoIntegracaoException(ex, "BuscarCredencial", nameof(IntegracaoEcommerce));
                }
            }

            /// <summary>
            /// Deletes one credential of a store.
            /// </summary>
            public bool RemoverCredencial(Guid idLoja, Guid idCredencial)
            {
                try
                {
                    var _token = _GetToken();
                    var _comunicacao = this._comunicacao();

                    // No delete request is made when the token is blank.
                    if (_token.IsNullOrWhiteSpace())
                    {
                        throw new TratamentoIntegracaoException("Não foi iniciar a loja pois o token esta invalido", "Registro_AbrirLoja", nameof(IntegracaoEcommerce));
                    }

                    // The pair gives the delete result and the reason for a failure.
                    var (sucesso, mensagem) = _comunicacao.Credenciais.DeleteCredencial(idLoja, idCredencial);

                    if (!sucesso)
                    {
                        throw new TratamentoIntegracaoException("Não foi possivel atualizar a credencial Motivo:" + mensagem, "AtualizarCredencial", nameof(IntegracaoEcommerce));
                    }

                    // Reached only when sucesso is true, so this method returns true or throws.
                    return sucesso;
                }
                catch (ComunicacaoException ex)
                {

                    throw new TratamentoIntegracaoException(ex);
                }
                catch (TratamentoIntegracaoException bex)
                {
                    throw bex;
                }
                catch (Exception ex)
                {
                    throw new TratamentoIntegracaoException(ex, "AtualizarCredencial", nameof(IntegracaoEcommerce));
                }
            }

            /// <summary>
            /// Creates a credential for the store; the credential returned by the communication
            /// layer is handed back.
            /// </summary>
            public Credencial SalvarCredencial(Guid idLoja, Credencial obj)
            {
                try
                {
                    var _token = _GetToken();
                    var _comunicacao = this._comunicacao();

                    // A blank token aborts before the create request.
                    if (_token.IsNullOrWhiteSpace())
                    {
                        throw new TratamentoIntegracaoException("Não foi iniciar a loja pois o token esta invalido", "Registro_AbrirLoja", nameof(IntegracaoEcommerce));
                    }

                    // Returns the created credential only when sucesso is true.
                    var (credencial, sucesso, mensagem) = _comunicacao.Credenciais.PostCredencial(idLoja, obj);

                    if (!sucesso)
                    {
                        throw new TratamentoIntegracaoException("Não foi criar uma nova atualizar a credencial Motivo:" + mensagem, "AtualizarCredencial", nameof(IntegracaoEcommerce));
                    }


                    return credencial;
                }
                catch (ComunicacaoException ex)
                {

                    throw new TratamentoIntegracaoException(ex);
                }
                catch (TratamentoIntegracaoException bex)
                {
                    throw bex;
                }
                catch (Exception ex)
                {
                    throw new TratamentoIntegracaoException(ex, "SalvarCredencial", nameof(IntegracaoEcommerce));
                }
            }

            /// <summary>
            /// Single-credential overload: forwards both ids to GetCredencial and returns the
            /// credential it finds.
            /// </summary>
            public Credencial BuscarCredencial(Guid idLoja, Guid idCredencial)
            {
                try
                {
                    var _token = _GetToken();
                    var _comunicacao = this._comunicacao();

                    // Checked before the lookup request.
                    if (_token.IsNullOrWhiteSpace())
                    {
                        throw new TratamentoIntegracaoException("Não foi iniciar a loja pois o token esta invalido", "Registro_AbrirLoja", nameof(IntegracaoEcommerce));
                    }

                    // Uses the two-argument GetCredencial overload, which yields one credential
                    // rather than a list.
                    var (credencial, sucesso, mensagem) = _comunicacao.Credenciais.GetCredencial(idLoja,idCredencial);

                    if (!sucesso)
                    {
                        throw new TratamentoIntegracaoException("Não foi possivel localizar a credencial Motivo:" + mensagem, "BuscarCredencial", nameof(IntegracaoEcommerce));
                    }


                    return credencial;
                }
                catch (ComunicacaoException ex)
                {

                    throw new TratamentoIntegracaoException(ex);
                }
                catch (TratamentoIntegracaoException bex)
                {
                    throw bex;
                }
                catch (Exception ex)
                {
                    throw new TratamentoIntegracaoException(ex, "BuscarCredencial", nameof(IntegracaoEcommerce));
                }
            }

            /// <summary>
            /// Asks the communication layer to validate one credential and returns the credential
            /// it reports.
            /// </summary>
            public Credencial ValidarCredencial(Guid idLoja, Guid idCredencial)
            {
                try
                {
                    var _token = _GetToken();
                    var _comunicacao = this._comunicacao();

                    // The validation request is not sent when the token is blank.
                    if (_token.IsNullOrWhiteSpace())
                    {
                        throw new TratamentoIntegracaoException("Não foi iniciar a loja pois o token esta invalido", "Registro_AbrirLoja", nameof(IntegracaoEcommerce));
                    }

                    // A false sucesso leads to the exception below, with the remote message
                    // appended.
                    var (credencial, sucesso, mensagem) = _comunicacao.Credenciais.ValidarCredencial(idLoja, idCredencial);

                    if (!sucesso)
                    {
                        throw new TratamentoIntegracaoException("Não foi possivel localizar a credencial Motivo:" + mensagem, "BuscarCredencial", nameof(IntegracaoEcommerce));
                    }


                    return credencial;
                }
                catch (ComunicacaoException ex)
                {

                    throw new TratamentoIntegracaoException(ex);
                }
                catch (TratamentoIntegracaoException bex)
                {
                    throw bex;
                }
                catch (Exception ex)
                {
                    throw new TratamentoIntegracaoException(ex, "BuscarCredencial", nameof(IntegracaoEcommerce));
                }
            }

            /// <summary>
            /// Updates an existing credential and returns the version the communication layer sends
            /// back.
            /// </summary>
            public Credencial AtualizarCredencial(Guid idLoja, Guid idCredencial, Credencial obj)
            {
                try
                {
                    var _token = _GetToken();
                    var _comunicacao = this._comunicacao();

                    // No update request is made when the token is blank.
                    if (_token.IsNullOrWhiteSpace())
                    {
                        throw new TratamentoIntegracaoException("Não foi iniciar a loja pois o token esta invalido", "Registro_AbrirLoja", nameof(IntegracaoEcommerce));
                    }

                    // The id and the new data go to PutCredencial together.
                    var (credencial, sucesso, mensagem) = _comunicacao.Credenciais.PutCredencial(idLoja, idCredencial, obj);

                    if (!sucesso)
                    {
                        // Unlike the other credential methods, the remote message is the whole
                        // error text, and a null message becomes an empty string.
                        throw new TratamentoIntegracaoException((mensagem ?? ""), "AtualizarCredencial", nameof(IntegracaoEcommerce));
                    }


                    return credencial;
                }
                catch (ComunicacaoException ex)
                {

                    throw new TratamentoIntegracaoException(ex);
                }
                catch (TratamentoIntegracaoException bex)
                {
                    throw bex;
                }
                catch (Exception ex)
                {
                    throw new TratamentoIntegracaoException(ex, "AtualizarCredencial", nameof(IntegracaoEcommerce));
                }
            }
        }

        #endregion
    }
}
