/*
 * Holds the terminal's e-commerce setup: a fixed set of integration configuration objects, the
 * store document and the store record returned by the remote service. Registro_Iniciar_Loja drives
 * startup. It builds DadosLoja from the enabled credentials, creates the IntegracaoEcommerce
 * client and subscribes to its token updates. It then generates a token from the JSON file in the
 * working directory, looks up and verifies the store, opens or reopens it, and links the terminal
 * when IoT is on. The token file is shared state: Registro_Ler_Token reads it, the
 * OnAtualizarToken handler rewrites it, and Registro_Limpar_Token deletes it. IntegracaoEcommerce
 * is assigned only during startup, so the store, token and order methods need startup to have run
 * first.
 */
using Newtonsoft.Json;
using SeltaTix.Code;
using SeltaTix.Estrutura.Models.Enums;
using SeltaTix.Estrutura.Models.InterfaceModels;
using SeltaTix.Models;
using SeltaTix.Models.Aplicacao;
using SeltaTix.Models.Aplicacao.Token;
using SeltaTix.Models.interfaces;
using SeltaTix.Models.Loja;
using SeltaTix.Shared.Util;
using TelriZo.TerminalClient.Wpf.Code.Integracao.ECommerce.Aplicacoes;
using TelriZo.TerminalClient.Wpf.Code.Integracao.Interfaces;
using TelriZo.TerminalClient.Wpf.Controls.Ecommerce;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace TelriZo.TerminalClient.Wpf.Code.Integracao
{
    public class EcommerceConfiguracao
    {
        /// <summary>
        /// Static, so the sync throttle is shared by every instance. It starts at
        /// DateTime.MinValue, so the first sync is never blocked.
        /// </summary>
        public static DateTime UltimaSincronizacao;
        /// <summary>
        /// Resolved against Directory.GetCurrentDirectory() on each use, so the token file moves if
        /// the process working directory changes.
        /// </summary>
        private static string NomeArquivo = "AplicacaoApi.json";

        public static void LogEcommerce(string mensagem)
        {
            Log.SalvarLogDia("Ecommerce", $" {mensagem} ");
        }

        /// <summary>
        /// Writes to the separate "EcommerceException" daily log. A null exception logs nothing,
        /// and only one level of InnerException is included.
        /// </summary>
        public static void LogEcommerce(Exception ex, string metodo)
        {
            string mensagem = string.Empty;
            if (ex == null)
                return;

            mensagem += $" Houve um erro durante a execução do metodo {metodo} : {ex.Message}";

            if (ex != null && ex.InnerException != null)
                mensagem += $"\n\r InnerException: {ex.InnerException.Message}";

            Log.SalvarLogDia("EcommerceException", $" {mensagem} ");
        }

        public bool EcommerceAtivo { get; set; }

        public string DocumentoLoja { get; set; }

        #region Construtor

        /// <summary>
        /// The constructor builds every integration object and the enabled list, so the properties
        /// are non-null right after construction.
        /// </summary>
        public EcommerceConfiguracao()
        {
            Registro_IniciarClasse();
        }

        #endregion

        #region Propriedades

        public ILoja LojaServico { get; set; }

        public ECommercePido Pido { get; set; }

        public EcommerceOSuper OSuper { get; set; }

        public IfoodConfiguracao Ifood { get; set; }

        public ECommerceClickMix ClickMix { get; set; }

        public string CodigoServicoOnline { get; set; }

        public bool AplicarDescontoSeMenor { get; set; }

        public IfoodV2Configuracao IfoodV2 { get; set; }

        public string CodigoServicoProprio { get; set; }

        public EcommerceNuvemShop NuvemShop { get; set; }

        public string CodigoProdutoGenerico { get; set; }

        public EcommerceNowConfig MercadoNow { get; set; }

        public EcommerceZeDelivery ZeDelivery { get; set; }

        public EcommerceDeliveryVip DeliveryVip { get; set; }

        public SiteMercadoConfiguracao SiteMercado { get; set; }

        public LojaIntegradaConfiguracao LojaIntegrada { get; set; }

        public EcommerceZomm Zomm { get; set; }

        public EcommerceGotoGo GotoGo { get; set; }

        public EcommerceCardaps Cardaps { get; set; }

        /// <summary>
        /// Ordered list of integrations that the credential, status and "configured" checks iterate
        /// over. Only Registro_IniciarClasse rebuilds it.
        /// </summary>
        public List<IEcommerceConfiguracao> EcommercesConfigurados { get; private set; }

        #endregion

        #region Métodos

        /// <summary>
        /// Closes the store on the service only when a store record with an Id is known. It needs
        /// IntegracaoEcommerce to have been created by Registro_Iniciar_Loja.
        /// </summary>
        public void FecharLoja()
        {
            if (LojaServico != null && Converte.IsNullOrWhiteOrDefault(LojaServico.Id) == false)
                IntegracaoEcommerce.LojaService.Registro_FecharLoja(LojaServico.Id.Value);
        }

        /// <summary>
        /// Deletion failures are swallowed. After a successful delete, Registro_Ler_Token returns
        /// null and the next token generation starts without a stored token.
        /// </summary>
        public void Registro_Limpar_Token()
        {
            try
            {
                var localizacaoArquivio = Path.Combine(Directory.GetCurrentDirectory(), NomeArquivo);
                if (File.Exists(localizacaoArquivio))
                    File.Delete(localizacaoArquivio);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Replaces every integration object with a fresh instance, discarding any state on the
        /// previous ones.
        /// </summary>
        public void Registro_IniciarClasse()
        {
            EcommercesConfigurados = new List<IEcommerceConfiguracao>();
            EcommercesConfigurados.Clear();
            
            Zomm = new EcommerceZomm();
            Pido = new ECommercePido();
            OSuper = new EcommerceOSuper();
            GotoGo = new EcommerceGotoGo();
            Ifood = new IfoodConfiguracao();
            Cardaps = new EcommerceCardaps();
            ClickMix = new ECommerceClickMix();
            IfoodV2 = new IfoodV2Configuracao();
            NuvemShop = new EcommerceNuvemShop();
            MercadoNow = new EcommerceNowConfig();
            ZeDelivery = new EcommerceZeDelivery();
            DeliveryVip = new EcommerceDeliveryVip();
            SiteMercado = new SiteMercadoConfiguracao();
            LojaIntegrada = new LojaIntegradaConfiguracao();

            // These eleven integrations are always listed. Three more are inserted between them
            // only when Configuracoes.HomologacaoEcommerce is true, which gives fourteen entries.
            EcommercesConfigurados.Add(Pido);
            EcommercesConfigurados.Add(Ifood);

            if (Configuracoes.HomologacaoEcommerce)
            {
                EcommercesConfigurados.Add(Zomm);
                EcommercesConfigurados.Add(GotoGo);
                EcommercesConfigurados.Add(Cardaps);
            }

            EcommercesConfigurados.Add(OSuper);
            EcommercesConfigurados.Add(IfoodV2);
            EcommercesConfigurados.Add(ClickMix);
            EcommercesConfigurados.Add(NuvemShop);
            EcommercesConfigurados.Add(MercadoNow);
            EcommercesConfigurados.Add(ZeDelivery);
            EcommercesConfigurados.Add(DeliveryVip);
            EcommercesConfigurados.Add(SiteMercado);
            EcommercesConfigurados.Add(LojaIntegrada);
        }

        /// <summary>
        /// Returns null when the file is missing, unreadable or not valid JSON for TokenResponse.
        /// Callers cannot tell these cases apart.
        /// </summary>
        public ITokenZenlenex Registro_Ler_Token()
        {
            try
            {
                var localizacaoArquivio = Path.Combine(Directory.GetCurrentDirectory(), NomeArquivo);
                if (File.Exists(localizacaoArquivio) == false)
                    return null;

                var tokenResponseContent = File.ReadAllText(localizacaoArquivio);
                // Deserialized into the concrete TokenResponse and returned through the
                // ITokenZenlenex interface.
                var tokenBase64 = JsonConvert.DeserializeObject<TokenResponse>(tokenResponseContent);

                return tokenBase64;
            }
            catch (Exception e)
            {
                var m = e.Message;
            }

            return null;
        }

        /// <summary>
        /// Has no exception handling, so write failures propagate to the caller, including the
        /// OnAtualizarToken handler.
        /// </summary>
        public void Registro_Salvar_Token(ITokenZenlenex token)
        {
            LogEcommerce($"         Salvando ITokenZenlenex - {NomeArquivo}");
            string localizacaoArquivio = Path.Combine(Directory.GetCurrentDirectory(), NomeArquivo);

            // Serializes whatever concrete type the token is, and Registro_Ler_Token later reads
            // it back as TokenResponse.
            string serializado = JsonConvert.SerializeObject(token);

            LogEcommerce($"             Arquivo - {localizacaoArquivio}");
            File.WriteAllText(localizacaoArquivio, serializado);
            LogEcommerce($"         Salvo ITokenZenlenex com sucesso.");
        }

        /// <summary>
        /// True when at least one listed integration has UtilizaECommerce set, regardless of
        /// IsEnable.
        /// </summary>
        public bool Registro_ECommerceConfigurado()
        {
            return EcommercesConfigurados.Any(x => x.UtilizaECommerce);
        }

        /// <summary>
        /// Builds the payload used to start the integration client: the normalized store document,
        /// the configured email, the stored password passed through ToDecriptCurrentUser, and the
        /// log flag.
        /// </summary>
        public DadosLoja Registro_Retorna_Dados_Loja()
        {
            try
            {
                // The password is masked as *** in this log line, and only the email and document
                // are written.
                LogEcommerce($"        Dados da Integração - Documento:{Zenlenex_Framework.Util.Converte.CStringAlfaNumerico(DocumentoLoja)} DadosAutenticação: {Configuracoes.Email} | *** | Log: {Configuracoes.LogAtivo}");

                var dados = new DadosIntegracao
                {
                    Documento = Zenlenex_Framework.Util.Converte.CStringAlfaNumerico(DocumentoLoja),
                    DadosAutenticacao = new DadosToken
                    {
                        Email = Configuracoes.Email,
                        Senha = EncriptacaoSenha.ToDecriptCurrentUser(Configuracoes.Senha)
                    },
                    Log = Configuracoes.LogAtivo
                };

                var credenciais = new List<Credencial>();

                LogEcommerce($"        Obtendo credenciais - EcommercesConfigurados: {EcommercesConfigurados.Count()}");

                // Every integration is asked for its credential, but only those with IsEnable set
                // are sent. For example, with eleven listed and two enabled, DadosLoja carries two
                // credentials.
                foreach (var ecommerce in EcommercesConfigurados)
                {
                    var credencial = ecommerce.Registro_Retorna_Credencial();

                    if (ecommerce.IsEnable)
                    {
                        credenciais.Add(credencial);
                        LogEcommerce($"            Aplicação: {credencial.CodigoAplicacao} |-> Situação: {credencial.TpSituacao}");
                    }
                }

                LogEcommerce($"        Credenciais obtidas: {credenciais.Count()}");

                return new DadosLoja(dados, credenciais);
            }
            catch (Exception ex)
            {
                // On any failure callers receive null instead of DadosLoja, and only the message
                // text is logged.
                LogEcommerce($"        Erro ao tentar obter credenciais. Mais informações no log EcommerceException.");
                LogEcommerce($"        Erro ao tentar obter credenciais. Detalhe: {ex.Message}");
                return null;
            }
        }

        /// <summary>
        /// Startup sequence. It reads store data through Configuracoes.ECommerce, which is not
        /// necessarily this instance, creates the client, hooks token updates, and runs token
        /// generation before any store call so those calls have credentials.
        /// </summary>
        public void Registro_Iniciar_Loja(bool isEnableIot)
        {
            LogEcommerce($"Iniciando Loja (Registro_Iniciar_Loja | isEnableIot: {isEnableIot})");

            LogEcommerce($"    Obtendo dados da Loja");
            var loja = Configuracoes.ECommerce.Registro_Retorna_Dados_Loja();
            LogEcommerce($"    Fim do procedimento para obter os dados da loja");

            LogEcommerce($"    Iniciando integração Ecommerce");
            IntegracaoEcommerce = IniciarIntegracaoEcommerce(loja);
            LogEcommerce($"    Fim do procedimento de integração");

            LogEcommerce($"    Validando Token");
            // The handler is attached before IniciarFuncaoToken runs, so a token issued during
            // that generation can be saved and rescheduled by the handler.
            IntegracaoEcommerce.OnAtualizarToken += IntegracaoEcommerce_OnAtualizarToken;
            LogEcommerce($"    Fim da validação");

            LogEcommerce($"    Iniciando Função Token");
            IniciarFuncaoToken(IntegracaoEcommerce);
            LogEcommerce($"    Inicializado Função Token");

            ILoja lojaServico = null;

            try
            {
                LogEcommerce($"    Buscando Loja na IntegracaoEcommerce");
                // Any lookup failure is swallowed, leaving lojaServico null. The assignment below
                // then sets LojaServico to null, and the store is treated as unknown.
                var retorno = IntegracaoEcommerce.LojaService.Registro_BuscarLoja(Zenlenex_Framework.Util.Converte.CStringAlfaNumerico(loja.DadosIntegracao.Documento));
                lojaServico = retorno;
                LogEcommerce($"    Loja encontrada (LojaServico): {retorno.Documento} | {retorno.RazaoSocial}");
                LojaServico = retorno;
            }
            catch { }

            LojaServico = lojaServico;

            // Stays null when the store is unknown or verification throws. Both cases take the
            // "open the store" branch below.
            var lojaProcessamento = (ILojaProcessamento)null;

            if (LojaServico != null)
            {
                LogEcommerce($"     LojaServico não é nula. Iremos iniciar a verificação.");

                try
                {
                    LogEcommerce($"         Verificando loja no LojaService da Integração (ILojaProcessamento)");
                    lojaProcessamento = IntegracaoEcommerce.LojaService.Registro_VerificarLoja(LojaServico.Id.Value);
                    LogEcommerce($"             Status: LojaId: {lojaProcessamento.LojaId} | Ativo: {lojaProcessamento.Ativo} | Inicio: {lojaProcessamento.DataInicio} | Expiração: {lojaProcessamento.DataExpiracao}");
                    LogEcommerce($"         Loja verificada");
                }
                catch (Exception ex)
                {
                    // The exception message is cut to its first 500 characters to keep the log
                    // line bounded.
                    LogEcommerce($"           Falha na Verificação. {(ex.Message.Length > 500 ? ex.Message.Substring(0, 500) : ex.Message)}");
                }
            }

            LogEcommerce($"     Atualizando os dados da loja.");
            Configuracoes.MostrarCarregando("E-commerce", "Atualizando os dados da loja.");

            LogEcommerce($"     Obtendo dados de configuração da loja.");
            // Builds a store object from the credentials and the current LojaServico fields. In
            // this branch it is used only for logging.
            var configuracaoLOja = Configuracoes.ECommerce.Registro_Retorna_Configuracao_Loja(loja);
            LogEcommerce($"         Configurações Loja: Id: {configuracaoLOja.Id}");
            LogEcommerce($"     Configurações obtidas.");

            // With no verified status, or an inactive one, the store is opened only if a record is
            // known. The store thread starts either way.
            if (lojaProcessamento == null || lojaProcessamento.Ativo == false)
            {
                LogEcommerce($"     Status da loja não encontrada, ou loja se encontra fechada.");
                LogEcommerce($"         Iniciando a loja e verificando os Pedidos em aberto.");
                Configuracoes.MostrarCarregando("E-commerce", "Iniciando a loja e verificando os Pedidos em aberto.");
                if (LojaServico != null)
                    IntegracaoEcommerce.LojaService.Registro_AbrirLoja(LojaServico.Id.Value);
                EcommerceThreadsSession.Registro_Func_Thread_Loja();
            }
            else
            {
                LogEcommerce($"     Status Loja Ativa: {lojaProcessamento.Ativo}");
                // An active store whose expiration falls within two minutes is closed and
                // reopened. For example, at 10:00 an expiration of 10:01 triggers the reopen,
                // while 10:05 takes the plain open below.
                if (lojaProcessamento.DataExpiracao <= DateTime.Now.AddMinutes(2))
                {
                    LogEcommerce($"         Data de expiração é menor ou igual a data condição: {lojaProcessamento.DataExpiracao <= DateTime.Now.AddMinutes(2)}. " + $"Data Expiração: {lojaProcessamento.DataExpiracao} | Data Condição: {DateTime.Now.AddMinutes(2)}");
                    LogEcommerce($"             Fechando Loja para reabrir...");
                    IntegracaoEcommerce.LojaService.Registro_FecharLoja(LojaServico.Id.Value);
                    LogEcommerce($"             Loja fechada.");
                    LogEcommerce($"             Abrindo Loja...");
                    IntegracaoEcommerce.LojaService.Registro_AbrirLoja(LojaServico.Id.Value);
                    LogEcommerce($"             Loja Aberta.");
                    EcommerceThreadsSession.Registro_Func_Thread_Loja();
                }
                else
                {
                    LogEcommerce($"     Data de expiração dentro do esperado. Data Expiração: {lojaProcessamento.DataExpiracao}");
                    LogEcommerce($"         Abrindo Loja...");
                    IntegracaoEcommerce.LojaService.Registro_AbrirLoja(LojaServico.Id.Value);
                    EcommerceThreadsSession.Registro_Func_Thread_Loja();
                    LogEcommerce($"         Loja Aberta.");
                }

                LogEcommerce($"     Atualizando os dados da loja.");
                Configuracoes.MostrarCarregando("E-commerce", "Atualizando os dados da loja.");

                LogEcommerce($"     Obtendo dados de configuração da loja.");
                // LojaServico becomes a LojaClienteZenlenex that carries the current credentials
                // while keeping the Id, linked terminals and other fields copied from the service
                // record.
                LojaServico = Configuracoes.ECommerce.Registro_Retorna_Configuracao_Loja(loja);
                LogEcommerce($"         Configurações Loja: Id: {configuracaoLOja.Id}");
                LogEcommerce($"     Configurações obtidas.");
            }

            // With IoT on, the terminal is linked only when no entry in TerminaisVinculado equals
            // Configuracoes.IdTerminal, so repeated startups do not link it twice.
            if (isEnableIot && LojaServico != null)
            {
                LogEcommerce($"     IOT ativo");
                if (LojaServico.TerminaisVinculado.Any(x => x.Equals(Configuracoes.IdTerminal)) == false)
                {
                    LogEcommerce($"     Terminal não vinculado! iniciando vinculação - Id: {Configuracoes.IdTerminal}");
                    IntegracaoEcommerce.TerminalService.Registro_VincularTerminal(LojaServico.Id.Value, Configuracoes.IdTerminal);
                    LogEcommerce($"     Terminal vinculado com sucesso!");
                }
            }
        }

        /// <summary>
        /// Static: cancels the order threads first, then stops the session threads.
        /// </summary>
        public static void Registro_PararThreadsEcommerce()
        {
            PedidosEcommerceAdm.Registro_Cancelar_Threads();
            EcommerceThreadsSession.Registro_PararThreadSession();
        }

        public IntegracaoEcommerce IntegracaoEcommerce { get; private set; }

        /// <summary>
        /// Copies the normalized document and credentials from the given data. Every identity field
        /// comes from the current LojaServico, so a null LojaServico yields a store with a null Id
        /// and null fields.
        /// </summary>
        public ILoja Registro_Retorna_Configuracao_Loja(DadosLoja dados)
        {
            return new LojaClienteZenlenex
            {
                Credenciais = dados.Credenciais,
                Documento = Zenlenex_Framework.Util.Converte.CStringAlfaNumerico(dados.DadosIntegracao.Documento),
                Id = LojaServico?.Id,
                TerminaisVinculado = LojaServico?.TerminaisVinculado,
                DInsert = LojaServico?.DInsert,
                DUpdate = LojaServico?.DUpdate,
                Servicos = LojaServico?.Servicos,
                RazaoSocial = LojaServico?.RazaoSocial
            };
        }

        /// <summary>
        /// Persists the new token, then stops the token schedule before starting one with the new
        /// token, so the previous schedule does not keep running next to the new one.
        /// </summary>
        private void IntegracaoEcommerce_OnAtualizarToken(ITokenZenlenex token)
        {
            LogEcommerce($"         Salvando Token: {token}");
            Registro_Salvar_Token(token);
            LogEcommerce($"         Token Salvo - {NomeArquivo}");

            LogEcommerce($"         Parando ThreadAgendamentoToken");
            EcommerceThreadsSession.Registro_PararThreadToken();
            LogEcommerce($"         Parado ThreadAgendamentoToken");

            LogEcommerce($"         Iniciando ThreadAgendamentoToken");
            EcommerceThreadsSession.Registro_Func_Thread_Token(token);
            LogEcommerce($"         Em Execução ThreadAgendamentoToken");
        }

        /// <summary>
        /// Always targets the single endpoint below with the integration data from dadosLoja. A
        /// null dadosLoja throws here.
        /// </summary>
        public IntegracaoEcommerce IniciarIntegracaoEcommerce(DadosLoja dadosLoja)
        {
            LogEcommerce($"     Versão Ativa API: 2");
            var urlEntrada = "https://api-pedidos-prod.example";
            LogEcommerce($"Entrada Url Produção : {urlEntrada}");

            return new IntegracaoEcommerce(dadosLoja.DadosIntegracao, new Uri(urlEntrada));
        }

        /// <summary>
        /// The stored token, or null if there is none, is handed to Registro_GerarToken. The token
        /// thread is then scheduled with that same pre-generation value when iniciarThread is true.
        /// </summary>
        public ITokenZenlenex IniciarFuncaoToken(IntegracaoEcommerce integracaoEcommerce, bool iniciarThread = true)
        {
            var tokenZenlenex = Registro_Ler_Token();

            if (tokenZenlenex != null)
            {
                LogEcommerce($"         Criação: {tokenZenlenex?.CreationDate} | Expiração: {tokenZenlenex?.ExpirationDate} | TimeLifeMinutes: {tokenZenlenex?.TimeLifeMinutes} | Tipo: {tokenZenlenex?.Type}");
            }

            LogEcommerce($"         Validando os dados de comunicação com o E-Commerce");
            Configuracoes.MostrarCarregando("E-commerce", "Validando os dados de comunicação com o E-Commerce");
            integracaoEcommerce.Registro_GerarToken(tokenZenlenex);
            LogEcommerce($"         Dados de comunicação com o E-Commerce validados");

            if (iniciarThread)
                EcommerceThreadsSession.Registro_Func_Thread_Token(tokenZenlenex);

            // Re-reads the file so the returned token is whatever is stored after generation, not
            // the value read before it.
            return Registro_Ler_Token();
        }

        /// <summary>
        /// Throttled to one successful sync every 15 minutes. For example, a success at 14:00 sets
        /// UltimaSincronizacao to 14:15, and a call at 14:10 throws with the message "14:15:00".
        /// </summary>
        public bool Registro_Sincronizar_Pedidos(StatusPedidoEnum status, DateTime dataInicial, DateTime dataFinal)
        {
            LogEcommerce($"         Sincronizando pedidos. Status Selecionado: {status.ToString()} | Data Inicial {dataInicial} | Data Final: {dataFinal}");

            if (UltimaSincronizacao > DateTime.Now)
            {
                throw new Exception($"Voce so podera Sincronizar Novamente as '{UltimaSincronizacao.ToString("HH:mm:ss")}' ");
            }

            // When the shared configuration has no store record, it is fetched again with the raw
            // DocumentoLoja and stored on Configuracoes.ECommerce. The sync call below reads this
            // instance's LojaServico.
            if (Configuracoes.ECommerce.LojaServico == null)
            {
                LogEcommerce($"             Dados da LojaServico não encontradas. (null)");

                var documento = Configuracoes.ECommerce.DocumentoLoja;

                LogEcommerce($"             Buscando novamente a loja para sincronização, Documento: {documento}");

                var loja = IntegracaoEcommerce.LojaService.Registro_BuscarLoja(documento);
                LogEcommerce($"             Loja encontrada: {loja?.Id.ToString() ?? "Erro no retorno da loja"}");
                Configuracoes.ECommerce.LojaServico = loja;
            }

            var retorno = IntegracaoEcommerce.PedidoService.Registro_Sincronizar_Pedidos(LojaServico.Id.Value, status, dataInicial, dataFinal);

            if (retorno == true)
            {
                // The window advances only when the service reports success, so a failed sync can
                // be retried at once.
                UltimaSincronizacao = DateTime.Now.AddMinutes(15);
                LogEcommerce($"         Pedidos sincronizados. Ultima sincronização: {UltimaSincronizacao} ");
            }

            return retorno;
        }

        /// <summary>
        /// Recomputes IsEnable and the status message of every listed integration from the store
        /// the service returns. The bool says whether the service is operating, the string is a
        /// summary message, and the ILoja is the store found or null.
        /// </summary>
        public (List<IEcommerceConfiguracao> ecommerceConfiguracaos, bool, string, ILoja lojaServico) Registro_Atualizar_Status_Ecommerce_Configurado()
        {
            var dadosLoja = Configuracoes.ECommerce.Registro_Retorna_Dados_Loja();
            // The document is passed as built in DadosIntegracao, which is already normalized. A
            // null result from Registro_Retorna_Dados_Loja would make this dereference throw.
            var loja = IntegracaoEcommerce.LojaService.Registro_BuscarLoja(dadosLoja.DadosIntegracao.Documento);

            // An inactive store disables everything and returns a null store. The null check comes
            // first in the condition, so a missing store reaches the next branch instead.
            if (loja != null && !IntegracaoEcommerce.LojaService.Registro_VerificarLoja(loja.Id.Value).Ativo)
            {
                foreach (var ecommerceConfiguracao in EcommercesConfigurados)
                {
                    ecommerceConfiguracao.IsEnable = false;
                    ecommerceConfiguracao.MensagemEcommerceConfig = "O Serviço não esta ativado no momento.";
                }
                return (EcommercesConfigurados, false, "O Serviço não esta funcionando no momento.", null);
            }

            if (loja == null)
            {
                foreach (var ecommerceConfiguracao in EcommercesConfigurados)
                {
                    ecommerceConfiguracao.IsEnable = false;
                    ecommerceConfiguracao.MensagemEcommerceConfig = "Não foi possivel localizar a loja o serviço esta desativado.";
                }
                return (EcommercesConfigurados, false, "Não foi possivel localizar a loja.", null);
            }

            // A store with no credentials disables every integration but still reports the service
            // as operating and returns the store.
            if (loja.Credenciais == null || loja.Credenciais.Count == 0)
            {
                foreach (var ecommerceConfiguracao in EcommercesConfigurados)
                {
                    ecommerceConfiguracao.IsEnable = false;
                    ecommerceConfiguracao.MensagemEcommerceConfig = "O Serviço nao esta Configurado.";
                }
                return (EcommercesConfigurados, true, "O Serviço esta funcionando normalmente.", loja);
            }

            foreach (var xIntegracoes in EcommercesConfigurados)
            {
                // Matches by CodigoAplicacao and takes the first credential when codes repeat. An
                // integration with no matching credential is disabled.
                var integracao = loja.Credenciais.FirstOrDefault(x => x.CodigoAplicacao == xIntegracoes.CodigoAplicacao);

                if (integracao == null)
                {
                    xIntegracoes.IsEnable = false;
                    xIntegracoes.MensagemEcommerceConfig = "O Serviço esta Desabilitado.";
                }
                else
                {
                    xIntegracoes.StatusLoja = integracao.StatusLoja;
                    xIntegracoes.MenagemLoja = integracao.MensagemLoja;

                    // Only the four listed situations change IsEnable. Any other value leaves the
                    // integration's previous IsEnable and message as they were.
                    switch (integracao.TpSituacao)
                    {
                        case SituacaoIntegracaoEnum.Invalido:
                            xIntegracoes.IsEnable = false;
                            xIntegracoes.MensagemEcommerceConfig = "O Serviço esta Invalido para funcionamento no moemento.";
                            break;
                        case SituacaoIntegracaoEnum.Desabilitado:
                            xIntegracoes.IsEnable = false;
                            xIntegracoes.MensagemEcommerceConfig = "O Serviço esta Desabilitado.";
                            break;
                        case SituacaoIntegracaoEnum.Ativo:
                            xIntegracoes.IsEnable = true;
                            xIntegracoes.MensagemEcommerceConfig = "O Serviço esta Funcionando normalmente.";
                            break;
                        case SituacaoIntegracaoEnum.Falha:
                            xIntegracoes.IsEnable = false;
                            // A failure shows the service's last response when it has text, and
                            // otherwise shows a generic authorization message.
                            if (!integracao.UltimoRetorno.IsNullOrWhiteSpace())
                            {
                                xIntegracoes.MensagemEcommerceConfig = integracao.UltimoRetorno;
                            }
                            else
                            {
                                xIntegracoes.MensagemEcommerceConfig = "O Serviço esta com problema de autorização (Verificar Configurações).";
                            }
                            break;
                    }
                }
            }

            // LojaServico is updated only on this full path. The early returns above leave it
            // unchanged.
            LojaServico = loja;
            return (EcommercesConfigurados, true, "O Serviço esta funcionando normalmente.", LojaServico);
        }
        #endregion
    }
}
