/*
 * Shows a store's e-commerce orders in five tabs, one per radio button and each mapped to
 * StatusPedidoEnum values, and keeps them current either from IOT push messages or from polling
 * threads. Three static lists, PedidoAtivos, PedidosCancelados and PedidosFinalizados, hold the
 * orders; background threads, IOT handlers and UI actions add, move and remove orders in them, and
 * each redraw reads them again. Registro_Carregar_Dados must run before Registro_Inicar_Funcoes,
 * because the IsEnableIOT it sets decides whether IOT is subscribed or the two polling threads
 * start; a third thread rings a bell and reports the open count. StatusAtual picks which list
 * CarregarDadosGrid draws as order buttons, and Tag routes key presses to the main list or an open
 * sub panel.
 */
using static TelriZo.TerminalClient.Wpf.Mensagem;
using Newtonsoft.Json;
using SeltaTix.Estrutura.Models;
using SeltaTix.Estrutura.Models.Enums;
using SeltaTix.Estrutura.Models.InterfaceModels;
using SeltaTix.Models.Loja;
using SeltaTix.Models.Servico;
using SeltaTix.Shared.Util;
using TelriZo.TerminalClient.Wpf.Code;
using TelriZo.TerminalClient.Wpf.Code.Integracao;
using TelriZo.TerminalClient.Wpf.Code.Integracao.ECommerce;
using TelriZo.TerminalClient.Wpf.Properties;
using ObvaVan.Models;
using ObvaVan.Reciever;
using SeltaTix.Estrutura.Models.Pedido;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Media;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using static TelriZo.TerminalClient.Wpf.Code.GerenciadorPedidosRejeitados;

namespace TelriZo.TerminalClient.Wpf.Controls.Ecommerce
{
    /// <summary>
    /// Interaction logic for PedidosEcommerceAdm.xaml
    /// </summary>
    public partial class PedidosEcommerceAdm : UserControl
    {
        /// <summary>
        /// Page size for the first fill of grdPedidos: CarregarDadosGrid takes at most this many
        /// orders when the grid is empty, and later scrolls add one row at a time.
        /// </summary>
        private readonly int _paginacao = Configuracoes.QuantidadeRegistro;
        /// <summary>
        /// Sound loop thread. The three thread fields are static, so one loop of each kind serves
        /// every instance; setting a field to null is what makes its loop return within about 100
        /// ms.
        /// </summary>
        public static Thread ThreadSom;
        /// <summary>
        /// True while Registro_Func_Thread_Executar_Som is in its loop; Registro_Inicar_Funcoes
        /// starts a new sound thread only when this is false and ThreadSom is null.
        /// </summary>
        public static bool IsActiveThreadSom;

        /// <summary>
        /// Counts 100 ms ticks of the status thread's wait; the radio handlers reset it to 0, which
        /// restarts that wait.
        /// </summary>
        public static int CountConsultaPedidoStatus;
        public static Thread ThreadConsultaPedidosStatus;
        public static bool IsActiveConsultaPedidosStatus;

        public static int CountConsultaNovosPedidos = 0;
        public static Thread ThreadConsultaPedidosNovos;
        public static bool IsActiveThreadConsultaPedidosNovos;
        public string MensagemApi { get; set; }
        /// <summary>
        /// Selected tab as a status. Novo and Confirmado both mean the new-orders tab; Show and
        /// rdbNovosPedidos_Checked store Confirmado for it, and the polling loops treat either
        /// value the same.
        /// </summary>
        private SeltaTix.Estrutura.Models.Enums.StatusPedidoEnum StatusAtual { get; set; } = SeltaTix.Estrutura.Models.Enums.StatusPedidoEnum.Novo;
        /// <summary>
        /// Re-entry guard for Registro_Gerar_Pedidos_Tela: true from the moment a redraw is
        /// scheduled until it finishes, so Registro_Apresentar_PedidosStatus drops requests made in
        /// between.
        /// </summary>
        private bool GerarPedidoTela { get; set; }
        public Guid IdTerminal { get; private set; }
        /// <summary>
        /// Set in Registro_Carregar_Dados. True means orders arrive through IotService and tab
        /// changes only redraw from memory; false means polling threads run and tab changes query
        /// the service.
        /// </summary>
        public bool IsEnableIOT { get; private set; }
        /// <summary>
        /// Result of Registro_Carregar_Dados, passed with MensagemApi to ctrlStatusServico when the
        /// status panel opens.
        /// </summary>
        public bool IsEnableService { get; private set; }
        /// <summary>
        /// Orders in Novo, Confirmado, Removido, Aguardando and Finalizar states. Static, so shared
        /// with the background threads and IOT handlers, and replaced with a fresh empty list by
        /// each constructor call.
        /// </summary>
        private static List<IPedidoZenlenex> PedidoAtivos { get; set; }
        /// <summary>
        /// Orders for the Cancelado tab, filled by MergeListas, the IOT handlers and a cancel made
        /// in the detail panel.
        /// </summary>
        private static List<IPedidoZenlenex> PedidosCancelados { get; set; }
        /// <summary>
        /// Orders for the Finalizado tab, filled by MergeListas, the IOT handlers and a finalize
        /// made in the detail panel.
        /// </summary>
        private static List<IPedidoZenlenex> PedidosFinalizados { get; set; }
        /// <summary>
        /// Bell built from resources in Registro_Carregar_Dados and played on the UI thread by the
        /// sound loop.
        /// </summary>
        private SoundPlayer SoundPlayer { get; set; }
        /// <summary>
        /// Push receiver created by Registro_RegistrarLoja_IOT; Registro_Cancelar_IOT only drops
        /// this reference.
        /// </summary>
        private static IOTReciever IotService { get; set; }
        private static DadosLoja DadosEcommerceLoja { get; set; }

        /// <summary>
        /// Raised when this screen closes, and by CtrlPedidosEcommerce_OnPedidoImportado just
        /// before OnPedidoImportado.
        /// </summary>
        public event Fechou OnFechou;
        /// <summary>
        /// Raised with an order handed to the host: after an import from the detail panel, and
        /// after a move to Aguardando.
        /// </summary>
        public event PedidoEcommerce.PedidoDelegate OnPedidoImportado;
        /// <summary>
        /// Raised on the UI thread by the sound loop with the number of distinct Novo or Confirmado
        /// order ids, or 0 when none are open.
        /// </summary>
        public event PedidosEmAberto OnPedidosEmAberto;

        public delegate void Fechou();
        public delegate void PedidosEmAberto(int numPedidos);

        /// <summary>
        /// Resetting the three static lists here means a new instance discards orders gathered by
        /// an earlier one, including lists that still running background loops write to. Sub panel
        /// close events are wired here; the detail panel's events are wired later in
        /// Registro_Carregar_Dados.
        /// </summary>
        public PedidosEcommerceAdm()
        {
            Log.HabilitarLog = Configuracoes.LogAtivo;
            InitializeComponent();
            Configuracoes.Cor_Terminal.InicializarCores(this);
            ImgVoltarTela.Loaded += Configuracoes.Cor_Terminal.ImageTerciaria_Loaded;
            imgInformacao.Loaded += Configuracoes.Cor_Terminal.ImageTerciaria_Loaded;
            imgSincronizacao.Loaded += Configuracoes.Cor_Terminal.ImageTerciaria_Loaded;
            PedidoAtivos = new List<IPedidoZenlenex>();
            PedidosCancelados = new List<IPedidoZenlenex>();
            PedidosFinalizados = new List<IPedidoZenlenex>();
            ctrlSincronizarPedidos.OnFechar += CtrlSincronizarPedidos_OnFechar;
            ctrlStatusServico.OnFechar += CtrlStatusServico_OnFechar;
        }

        /// <summary>
        /// Starts the store integration and prepares this screen; it must run before
        /// Registro_Inicar_Funcoes, whose branch depends on IsEnableIOT. Registro_Iniciar_Loja runs
        /// first, so if it throws, the detail panel subscriptions, the bell and IsEnableService =
        /// true are all skipped. An integration exception's own message becomes MensagemApi for the
        /// status panel; any other exception gets a generic text. The loading overlay is hidden on
        /// every path.
        /// </summary>
        public void Registro_Carregar_Dados(bool enableIOT)
        {
            try
            {
                Configuracoes.MostrarCarregando("E-Commerce", "Carregando Configurações da Aplicação de E-Commerce");
                IdTerminal = Configuracoes.IdTerminal;
                IsEnableIOT = enableIOT;
                Configuracoes.ECommerce.Registro_Iniciar_Loja(IsEnableIOT);
                ctrlPedidosEcommerce.OnFechou += CtrlPedidosEcommerce_OnFechou;
                ctrlPedidosEcommerce.OnPedidoImportado += CtrlPedidosEcommerce_OnPedidoImportado;
                ctrlPedidosEcommerce.OnPedidoAlterouStatus += CtrlPedidosEcommerce_OnPedidoAlterouStatus;
                SoundPlayer = new SoundPlayer(Properties.Resources.Sino);
                IsEnableService = true;
                MensagemApi = $"Integrações E-commerce Executando com Sucesso.";
            }
            catch (SeltaTix.Shared.Util.Exceptions.TratamentoIntegracaoException ex)
            {
                EcommerceConfiguracao.LogEcommerce(ex, nameof(Registro_Carregar_Dados));
                MensagemApi = ex.Message;
                IsEnableService = false;
            }
            catch (Exception ex)
            {
                EcommerceConfiguracao.LogEcommerce(ex, nameof(Registro_Carregar_Dados));
                MensagemApi = "Houve um Problema ao Iniciar as Integrações E-commerce.";
                IsEnableService = false;
            }
            finally
            {
                Configuracoes.OcultarCarregando();
            }
        }

        /// <summary>
        /// Routes keys by Tag: null means the main list has focus, while ctrlSincronizarPedidos or
        /// ctrlPedidosEcommerce means that panel receives the key. Keys the main list does not
        /// handle go to RetornaStringControle to edit the search text, and the text change
        /// refilters the grid.
        /// </summary>
        public void UserControl_KeyDown(object sender, KeyEventArgs e)
        {
            #region Eventos Tela
            if (Tag == null)
            {
                if (e.Key == Key.Return)
                {
                    // Return opens the order whose button is stored in grdPedidos.Tag; it is cast
                    // to Button for btnVisualizarPedido_Click, and nothing happens while the grid
                    // has no children.
                    if (grdPedidos.Tag != null && grdPedidos != null && grdPedidos.Children.Count > 0)
                        btnVisualizarPedido_Click(grdPedidos.Tag as Button, null);
                }
                else if (e.Key == Key.F6)
                {
                    // F6 opens the sync panel and claims Tag so later keys go to it; F6 inside
                    // that panel, in the sub panel branch below, closes it.
                    if (ctrlSincronizarPedidos.Visibility != Visibility.Visible)
                    {
                        ctrlSincronizarPedidos.Show();
                        Tag = ctrlSincronizarPedidos;
                    }
                }
                else if (e.Key == Key.F5)
                {
                    // F5 shows the status panel but leaves Tag null, so keys keep reaching this
                    // branch; that is why the next case closes it on Escape before the plain
                    // Escape that hides the whole screen.
                    if (ctrlStatusServico.Visibility != Visibility.Visible)
                    {
                        ctrlStatusServico.Show(MensagemApi, IsEnableService);
                    }
                }
                else if (e.Key == Key.Escape && ctrlStatusServico.Visibility == Visibility.Visible)
                {
                    ctrlStatusServico.Hide();
                    ctrlStatusServico.Visibility = Visibility.Collapsed;
                }
                else if (e.Key == Key.Escape)
                {
                    // Hide raises OnFechou before collapsing, and Handled keeps the Escape from
                    // travelling further.
                    Hide();
                    e.Handled = true;
                }
                else if (e.Key == Key.Up || e.Key == Key.Down)
                {
                    // Up and Down move the highlight through grdPedidos and scroll ScrollPedidos
                    // through the shared grid helper.
                    Configuracoes.Grid_Terminal.ManipulaRegistrosGrid(ScrollPedidos, grdPedidos, e.Key, this, true);
                    e.Handled = true;
                }
                else if (e.Key == Key.Left || e.Key == Key.Right)
                {
                    // Right walks the ring rdbNovosPedidos, rdbEmPreparo, rdbEntregar,
                    // rdbFinalizado, rdbCancelados and back to rdbNovosPedidos; Left steps back
                    // one, except from rdbCancelados, which goes to rdbEntregar. Checking a radio
                    // raises its Checked event, whose handler below changes StatusAtual and
                    // reloads.
                    if (rdbNovosPedidos.IsChecked.GetValueOrDefault())
                    {
                        if (e.Key == Key.Left)
                        {
                            rdbCancelados.IsChecked = true;
                        }
                        else
                        {
                            rdbEmPreparo.IsChecked = true;
                        }
                    }
                    else if (rdbEmPreparo.IsChecked.GetValueOrDefault())
                    {
                        if (e.Key == Key.Left)
                        {
                            rdbNovosPedidos.IsChecked = true;
                        }
                        else
                        {
                            rdbEntregar.IsChecked = true;
                        }
                    }
                    else if (rdbEntregar.IsChecked.GetValueOrDefault())
                    {
                        if (e.Key == Key.Left)
                        {
                            rdbEmPreparo.IsChecked = true;
                        }
                        else
                        {
                            rdbFinalizado.IsChecked = true;
                        }
                    }
                    else if (rdbFinalizado.IsChecked.GetValueOrDefault())
                    {
                        if (e.Key == Key.Left)
                        {
                            rdbEntregar.IsChecked = true;
                        }
                        else
                        {
                            rdbCancelados.IsChecked = true;
                        }
                    }
                    else if (rdbCancelados.IsChecked.GetValueOrDefault())
                    {
                        if (e.Key == Key.Left)
                        {
                            rdbEntregar.IsChecked = true;
                        }
                        else
                        {
                            rdbNovosPedidos.IsChecked = true;
                        }
                    }
                    e.Handled = true;
                }
                else
                {
                    txtPesquisa.Text = Configuracoes.RetornaStringControle(txtPesquisa.Text, e);
                }
            }
            #endregion
            #region Eventos SubTela
            else
            {
                // Sub panel mode. The F6 key is still forwarded after the panel is hidden, so the
                // panel also sees the key that closed it.
                if (Tag == ctrlSincronizarPedidos)
                {
                    if (e.Key == Key.F6 && ctrlSincronizarPedidos.Visibility == Visibility.Visible)
                    {
                        ctrlSincronizarPedidos.Hide();
                        Tag = null;
                    }
                    ctrlSincronizarPedidos.UserControl_KeyDown(null, e);
                }
                else if (Tag == ctrlPedidosEcommerce)
                {
                    // The detail panel gets every key; it reports back through OnFechou,
                    // OnPedidoImportado or OnPedidoAlterouStatus, and each of those handlers here
                    // sets Tag to null.
                    ctrlPedidosEcommerce.UserControl_KeyDown(null, e);
                }
                else
                {
                    txtPesquisa.Text = Configuracoes.RetornaStringControle(txtPesquisa.Text, e, true);
                }
            }
            #endregion
        }

        /// <summary>
        /// Only hides the detail panel; Tag is cleared in CtrlPedidosEcommerce_OnFechou, not here.
        /// </summary>
        public void FecharPedido()
        {
            ctrlPedidosEcommerce.Hide();
        }

        private void CtrlStatusServico_OnFechar()
        {

        }

        /// <summary>
        /// Returning Tag to null hands keys back to the main list.
        /// </summary>
        private void CtrlPedidosEcommerce_OnFechou()
        {
            Tag = null;
            ctrlPedidosEcommerce.Visibility = Visibility.Collapsed;
        }

        private void CtrlSincronizarPedidos_OnFechar()
        {
            Tag = null;
        }

        /// <summary>
        /// Handles an import from the detail panel. A Novo order is first confirmed through the
        /// service, and the returned order replaces the argument before it is passed on. If the
        /// confirmation throws, neither event is raised and the error is shown to the user; Tag is
        /// null either way.
        /// </summary>
        private void CtrlPedidosEcommerce_OnPedidoImportado(IPedidoZenlenex pedido)
        {
            try
            {
                Tag = null;
                // CodigoAplicacao is compared with 99001020; orders with that value are passed on
                // without the confirmation call.
                if (pedido.CodigoAplicacao != 99001020)
                {
                    if (pedido.TpStatusPedido == StatusPedidoEnum.Novo)
                        pedido = Configuracoes.ECommerce.IntegracaoEcommerce.PedidoService.Registro_AlterarStatusPedido(pedido.Id.Value, StatusPedidoEnum.Confirmado);
                }

                // The close event goes out first, then the host receives the order.
                OnFechou?.Invoke();
                OnPedidoImportado?.Invoke(pedido);
            }
            catch (SeltaTix.Shared.Util.Exceptions.TratamentoIntegracaoException ex)
            {
                EcommerceConfiguracao.LogEcommerce(ex, nameof(CtrlPedidosEcommerce_OnPedidoImportado));
                Configuracoes.MostrarMensagem("Ecommerce", $"Houve um problema ao Confirmar o Pedido e importar. Detalhes: {ex.Message}", TpMensagem.Erro);
            }
            catch (Exception ex)
            {
                EcommerceConfiguracao.LogEcommerce(ex, nameof(CtrlPedidosEcommerce_OnPedidoImportado));
                Configuracoes.MostrarMensagem("Ecommerce", "Houve um problema ao Confirmar o Pedido e importar. Motivo: " + ex.Message, TpMensagem.Erro);
            }
        }

        /// <summary>
        /// Applies a status change chosen in the detail panel: the service call runs first, then
        /// the local lists are updated from its returned order. Finalizado and Cancelado move the
        /// order out of PedidoAtivos, and Cancelado also records its CodigoReferecia so
        /// Registro_MontarPedido darkens that row later. Other statuses change only the server,
        /// apart from Aguardando below. Afterwards the screen is redrawn, the panel closed and
        /// StatusAtual queried again with the grid cleared.
        /// </summary>
        private void CtrlPedidosEcommerce_OnPedidoAlterouStatus(IPedidoZenlenex pedido, StatusPedidoEnum status)
        {
            try
            {
                var xRet = Configuracoes.ECommerce.IntegracaoEcommerce.PedidoService.Registro_AlterarStatusPedido(pedido.Id.Value, status);

                if (status == StatusPedidoEnum.Aguardando)
                {
                    // The local entry is found by the returned id and only its status changes; the
                    // host then receives the original argument, not xRet.
                    var xPedidoAtivo = PedidoAtivos.FirstOrDefault(x => x.Id == xRet.Id);
                    if (xPedidoAtivo != null)
                        xPedidoAtivo.TpStatusPedido = status;
                    OnPedidoImportado?.Invoke(pedido);
                }
                else if (status == StatusPedidoEnum.Finalizado)
                {
                    // Removing by id before adding keeps the order from being listed both as
                    // active and finalized.
                    PedidoAtivos.RemoveAll(x => x.Id == xRet.Id);
                    xRet.TpStatusPedido = StatusPedidoEnum.Finalizado;
                    PedidosFinalizados.Add(xRet);
                }
                else if (status == StatusPedidoEnum.Cancelado)
                {
                    PedidoAtivos.RemoveAll(x => x.Id == xRet.Id);
                    xRet.TpStatusPedido = StatusPedidoEnum.Cancelado;
                    PedidosCancelados.Add(xRet);
                    InserirPedidoRejeitado(pedido.CodigoReferecia);
                }
                Tag = null;
                Registro_Apresentar_PedidosStatus(StatusAtual);
                ctrlPedidosEcommerce.Hide();
                ctrlPedidosEcommerce.Visibility = Visibility.Collapsed;

                // Registro_Consultar_Pedidos returns at its Task.Yield, so the finally below hides
                // the overlay before that query starts; the query shows and hides its own overlay
                // when it runs.
                Registro_Consultar_Pedidos(StatusAtual, true);
            }
            catch (SeltaTix.Shared.Util.Exceptions.TratamentoIntegracaoException ex)
            {
                EcommerceConfiguracao.LogEcommerce(ex, nameof(CtrlPedidosEcommerce_OnPedidoAlterouStatus));
                Configuracoes.MostrarMensagem("Alterar Pedido Ecommerce", $"{ex.Message}", TpMensagem.Erro);
            }
            catch (Exception ex)
            {
                EcommerceConfiguracao.LogEcommerce(ex, nameof(CtrlPedidosEcommerce_OnPedidoAlterouStatus));
                Configuracoes.MostrarMensagem("Alterar Pedido Ecommerce", "Não foi possível alterar o pedido. Motivo: " + ex.Message, TpMensagem.Erro);
            }
            finally
            {
                Configuracoes.OcultarCarregando();
            }
        }

        #region Metodos Gerais
        /// <summary>
        /// Selects the radio for StatusAtual and shows the screen. Removido, Novo and Confirmado
        /// all land on rdbNovosPedidos and store Confirmado. Checking a radio that was not already
        /// checked runs its Checked handler at once, which in polling mode queries when the stored
        /// status differs; so the first Show, with StatusAtual still at its Novo default, queries
        /// new orders before Confirmado is stored here.
        /// </summary>
        public void Show()
        {
            switch (StatusAtual)
            {
                case SeltaTix.Estrutura.Models.Enums.StatusPedidoEnum.Cancelado:
                    rdbCancelados.IsChecked = true; break;
                case SeltaTix.Estrutura.Models.Enums.StatusPedidoEnum.Aguardando: rdbEmPreparo.IsChecked = true; break;
                case SeltaTix.Estrutura.Models.Enums.StatusPedidoEnum.Finalizar: rdbEntregar.IsChecked = true; break;
                case SeltaTix.Estrutura.Models.Enums.StatusPedidoEnum.Finalizado: rdbFinalizado.IsChecked = true; break;
                case SeltaTix.Estrutura.Models.Enums.StatusPedidoEnum.Removido:
                case SeltaTix.Estrutura.Models.Enums.StatusPedidoEnum.Novo:
                case SeltaTix.Estrutura.Models.Enums.StatusPedidoEnum.Confirmado:
                    rdbNovosPedidos.IsChecked = true;
                    StatusAtual = StatusPedidoEnum.Confirmado;
                    break;
            }
            Registro_Apresentar_PedidosStatus(StatusAtual);
            // CtrlSincronizarPedidos_OnFechar clears Tag, so the screen opens with keys routed to
            // the main list, and the sync panel is collapsed next.
            CtrlStatusServico_OnFechar();
            CtrlSincronizarPedidos_OnFechar();
            ctrlSincronizarPedidos.Visibility = Visibility.Collapsed;
            Visibility = Visibility.Visible;
        }

        /// <summary>
        /// OnFechou goes out before the collapse, the same order as btnVoltarTela_Click.
        /// </summary>
        public void Hide()
        {
            OnFechou?.Invoke();
            Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Opens the status panel with the message and flag from Registro_Carregar_Dados, without
        /// the visibility check the F5 key uses.
        /// </summary>
        public void Registro_ExibirStatus()
        {
            ctrlStatusServico.Show(MensagemApi, IsEnableService);
        }
        #endregion
        #region Funções Local de Registro.
        /// <summary>
        /// Starts background work once Registro_Carregar_Dados has set IsEnableIOT. IOT mode
        /// registers the push receiver instead of polling; otherwise the new-order and status
        /// polling threads start. The sound thread runs in both modes. A thread starts only if its
        /// static field is null and its active flag false, so a second call while loops are alive
        /// only logs, and a loop told to stop but still inside its last sleep also blocks a restart
        /// until its finally clears the flag.
        /// </summary>
        public void Registro_Inicar_Funcoes()
        {
            try
            {
                if (IsEnableIOT)
                {
                    EcommerceConfiguracao.LogEcommerce("Função iniciadas Registrar IOT");
                    Registro_RegistrarLoja_IOT();
                }
                else
                {
                    if (ThreadConsultaPedidosNovos == null && !IsActiveThreadConsultaPedidosNovos)
                    {
                        // Each loop runs until Registro_Cancelar_Threads nulls its static field.
                        ThreadConsultaPedidosNovos = new Thread(() => { Registro_Func_Thread_Consultar_Novos_Pedidos(); });
                        ThreadConsultaPedidosNovos.Start();
                        EcommerceConfiguracao.LogEcommerce("Função iniciadas ThreadConsultaPedidosNovos");
                    }
                    else
                        EcommerceConfiguracao.LogEcommerce("Função ja em execução ThreadConsultaPedidosNovos");

                    if (ThreadConsultaPedidosStatus == null && !IsActiveConsultaPedidosStatus)
                    {
                        ThreadConsultaPedidosStatus = new Thread(() => { Registro_Func_Thread_Consultar_Pedidos_Status(); });
                        ThreadConsultaPedidosStatus.Start();
                        EcommerceConfiguracao.LogEcommerce("Função iniciadas ThreadConsultaPedidosStatus");
                    }
                    else
                        EcommerceConfiguracao.LogEcommerce("Função ja em execução ThreadConsultaPedidosStatus");

                }
                if (ThreadSom == null && !IsActiveThreadSom)
                {
                    ThreadSom = new Thread(() => { Registro_Func_Thread_Executar_Som(); });
                    ThreadSom.Start();
                    EcommerceConfiguracao.LogEcommerce(
                        "Função iniciadas Registro_Func_Thread_Executar_Som");
                }
                else
                    EcommerceConfiguracao.LogEcommerce("Função ja em execução Registro_Func_Thread_Executar_Som");
            }
            catch (Exception ex)
            {
                EcommerceConfiguracao.LogEcommerce(ex, nameof(Registro_Inicar_Funcoes));
            }

        }

        /// <summary>
        /// Stops the polling and sound loops and drops the IOT receiver; the three lists keep their
        /// orders.
        /// </summary>
        public void Registro_Cancelar_Funcoes()
        {
            Registro_Cancelar_Threads();
            Registro_Cancelar_IOT();
        }

        /// <summary>
        /// Re-enables the tab radios in the finally of Registro_Consultar_Pedidos.
        /// </summary>
        private void Registro_Liberar_RadiosButton()
        {
            if (rdbCancelados != null)
                rdbCancelados.IsEnabled = true;
            if (rdbEmPreparo != null)
                rdbEmPreparo.IsEnabled = true;
            if (rdbEntregar != null)
                rdbEntregar.IsEnabled = true;
            if (rdbFinalizado != null)
                rdbFinalizado.IsEnabled = true;
            if (rdbNovosPedidos != null)
                rdbNovosPedidos.IsEnabled = true;
        }

        /// <summary>
        /// Disables the tab radios while Registro_Consultar_Pedidos runs, so a tab change cannot
        /// start a second query over the first.
        /// </summary>
        private void Registro_Bloquear_RadiosButton()
        {
            if (rdbCancelados != null)
                rdbCancelados.IsEnabled = false;
            if (rdbEmPreparo != null)
                rdbEmPreparo.IsEnabled = false;
            if (rdbEntregar != null)
                rdbEntregar.IsEnabled = false;
            if (rdbFinalizado != null)
                rdbFinalizado.IsEnabled = false;
            if (rdbNovosPedidos != null)
                rdbNovosPedidos.IsEnabled = false;
        }


        /// <summary>
        /// Static stop for the three loops. If one Abort throws, the remaining Abort calls are
        /// skipped, but the fields are nulled after the try regardless, and each loop checks its
        /// field every 100 ms and returns once it is null. The active flags are left alone here;
        /// each loop clears its own in finally.
        /// </summary>
        public static void Registro_Cancelar_Threads()
        {
            try
            {
                if (ThreadConsultaPedidosNovos != null)
                    ThreadConsultaPedidosNovos.Abort();
                if (ThreadSom != null)
                    ThreadSom.Abort();
                if (ThreadConsultaPedidosStatus != null)
                    ThreadConsultaPedidosStatus.Abort();
            }
            catch (Exception ex)
            {
                EcommerceConfiguracao.LogEcommerce(ex, nameof(Registro_Cancelar_Threads));
            }
            ThreadConsultaPedidosNovos = null;
            ThreadSom = null;
            ThreadConsultaPedidosStatus = null;
        }

        /// <summary>
        /// Fetches orders in Confirmado and then Novo status and returns them joined, Confirmado
        /// first. Each order in the last fetched batch is logged with its creation time shifted
        /// back three hours and the elapsed seconds since creation and since DInsert; logging
        /// failures are swallowed so they never change the result. A service exception is logged
        /// and gives an empty list, never null.
        /// </summary>
        private List<IPedidoZenlenex> Registro_Busca_Novos_Pedidos()
        {
            try
            {
                int confirmed = 0;
                int aguardandoConfirmacao = 0;
                List<IPedidoZenlenex> retorno = new List<IPedidoZenlenex>();

                // Each of the two status queries covers seven days before and after the current
                // time.
                var recebidos = Configuracoes.ECommerce.IntegracaoEcommerce.PedidoService.Registro_BuscarPedido(DateTime.Now.AddDays(-7), DateTime.Now.AddDays(7), StatusPedidoEnum.Confirmado);
                confirmed = recebidos.Count();
                retorno.AddRange(recebidos);

                recebidos = Configuracoes.ECommerce.IntegracaoEcommerce.PedidoService.Registro_BuscarPedido(DateTime.Now.AddDays(-7), DateTime.Now.AddDays(7), StatusPedidoEnum.Novo);
                aguardandoConfirmacao = recebidos.Count();
                retorno.AddRange(recebidos);

                EcommerceConfiguracao.LogEcommerce($"Busca de Novos pedidos realizados, Encontrados {(retorno == null ? 0 : retorno.Count)} | " +
                    $"   Confirmados: {confirmed} - Aguardando Confirmação: {aguardandoConfirmacao}");


                if (retorno != null && retorno.Count() > 0)
                {
                    try
                    {
                        foreach (var pedido in recebidos)
                        {
                            // The three-hour shift is only for the log text; the order object is
                            // not changed.
                            DateTime? xDateCriacaoPedido = pedido?.DataCriacao != null ? pedido?.DataCriacao?.AddHours(-3) : pedido?.DataCriacao;
                            DateTime xDateAtual = DateTime.Now;
                            TimeSpan xDiferenca2 = TimeSpan.Zero;
                            TimeSpan xDiferenca = TimeSpan.Zero;
                            string xDisplayDiferenca = string.Empty;
                            string xDisplayDiferenca2 = string.Empty;
                            DateTime? xdateInsert = pedido?.DInsert.Value;
                            try
                            {
                                // A missing creation or insert time throws here; the empty catch
                                // leaves the display texts empty and the log line is still
                                // written.
                                xDiferenca2 = xDateAtual - xDateCriacaoPedido.Value;
                                xDiferenca = xDateAtual - xdateInsert.Value;


                                xDisplayDiferenca = xDateCriacaoPedido.HasValue ? $"{xDiferenca2.TotalSeconds}ms" : "Sem Dados";
                                xDisplayDiferenca2 = xDateCriacaoPedido.HasValue ? $"{xDiferenca.TotalSeconds}ms" : "Sem Dados";
                            }
                            catch { }
                            EcommerceConfiguracao.LogEcommerce(
                                $"   Integração: {pedido?.DadosIntegracao.NomeIntegrador}|Pedido: {pedido?.CodigoPedido}|Status: {pedido?.TpStatusPedido}-{pedido?.TpStatusPedidoDescricao}|" +
                                $"Tipo Pedido: {pedido?.TpPedido}-{pedido?.TpPedidoDescricao}|Codigo Referência: {pedido?.CodigoReferecia}|" +
                                $"Tempo Estimado I/T: {xDisplayDiferenca}|Tempo Estimado B/T: {xDisplayDiferenca2}|" +
                                $"Data/Hora de Criação(Tratado-Original): {xDateCriacaoPedido}-{pedido.DataCriacao}|" +
                                $"Data/Hora Inserção {pedido?.DInsert}|Data/Hora Entrega: {pedido?.DataAgendamentoFinal}");
                        }
                    }
                    catch { }
                }

                return retorno;
            }
            catch (Exception ex)
            {
                EcommerceConfiguracao.LogEcommerce($"Falha ao buscar novos pedidos ({nameof(Registro_Busca_Novos_Pedidos)}). Ver o log EcommerceException para mais informações.");
                EcommerceConfiguracao.LogEcommerce(ex, nameof(Registro_Busca_Novos_Pedidos));
                return new List<IPedidoZenlenex>();
            }
        }

        /// <summary>
        /// Loads one tab from the service and redraws. Task.Yield returns control to the caller at
        /// once, and callers discard the task, so the rest, including the blocking service call,
        /// runs later as a continuation on the UI thread. Radios stay disabled and the loading
        /// overlay visible until the finally.
        /// </summary>
        private async Task Registro_Consultar_Pedidos(SeltaTix.Estrutura.Models.Enums.StatusPedidoEnum status, bool limparTela)
        {
            EcommerceConfiguracao.LogEcommerce($"Realizando Consulta de Pedidos {status.ToString()}");
            await Task.Yield();
            Registro_Bloquear_RadiosButton();
            Configuracoes.MostrarCarregando("Buscando Pedidos", "Realizando a Busca dos Pedidos");
            try
            {
                List<IPedidoZenlenex> retorno = new List<IPedidoZenlenex>();
                if (status != StatusPedidoEnum.Confirmado &&
                    status != StatusPedidoEnum.Novo)
                {
                    EcommerceConfiguracao.LogEcommerce($"Executando Consulta de Pedidos {status.ToString()}");
                    // Finalizado and Cancelado use a window from one day back to two days ahead,
                    // so older finished or canceled orders drop out of those tabs once MergeListas
                    // replaces the lists; other statuses use seven days each way.
                    if (status == StatusPedidoEnum.Finalizado || status == StatusPedidoEnum.Cancelado)
                        retorno = Configuracoes.ECommerce.IntegracaoEcommerce.PedidoService.Registro_BuscarPedido(DateTime.Now.AddDays(-1), DateTime.Now.AddDays(2), status);
                    else
                        retorno = Configuracoes.ECommerce.IntegracaoEcommerce.PedidoService.Registro_BuscarPedido(DateTime.Now.AddDays(-7), DateTime.Now.AddDays(7), status);
                    EcommerceConfiguracao.LogEcommerce($"Finalizando Consulta de Pedidos {status.ToString()}");
                }
                else
                {
                    // Novo and Confirmado go through Registro_Busca_Novos_Pedidos, which queries
                    // both statuses.
                    retorno = Registro_Busca_Novos_Pedidos();
                }
                // MergeListas folds the result into the static lists before the grid is rebuilt
                // from them; limparTela false, used by the timed poll, keeps existing rows and
                // appends at most one.
                MergeListas(status, retorno);
                Registro_Carregar_Retorna_Pedidos_Tela(limparTela);
            }
            catch (Exception ex)
            {
                EcommerceConfiguracao.LogEcommerce(ex, nameof(Registro_Consultar_Pedidos));
            }
            finally
            {
                Configuracoes.OcultarCarregando();
                Registro_Liberar_RadiosButton();
            }
        }

        /// <summary>
        /// Entry point for each redraw. It does nothing while a redraw scheduled by
        /// Registro_Gerar_Pedidos_Tela is still pending, and it does not wait for the one it
        /// starts.
        /// </summary>
        private void Registro_Apresentar_PedidosStatus(SeltaTix.Estrutura.Models.Enums.StatusPedidoEnum status)
        {
            if (!GerarPedidoTela)
                Registro_Gerar_Pedidos_Tela(status);
        }

        /// <summary>
        /// The guard is set before Task.Yield, so it is already true when control returns to the
        /// caller and any redraw asked for before the continuation runs is dropped. The
        /// continuation clears and rebuilds the grid, since limparTela defaults to true, from the
        /// list chosen by StatusAtual; the finally clears the guard even if that throws.
        /// </summary>
        private async Task Registro_Gerar_Pedidos_Tela(SeltaTix.Estrutura.Models.Enums.StatusPedidoEnum status, bool limparTela = true)
        {
            GerarPedidoTela = true;
            await Task.Yield();
            try
            {
                Registro_Carregar_Retorna_Pedidos_Tela(limparTela);
            }
            catch (Exception ex)
            {
                EcommerceConfiguracao.LogEcommerce(ex, nameof(Registro_Gerar_Pedidos_Tela));
            }
            finally
            {
                GerarPedidoTela = false;
            }
        }

        /// <summary>
        /// Folds a service result for one status into the static lists so that each order sits in
        /// one list. For Finalizado and Cancelado, received ids are taken out of the other lists
        /// and the whole status set in the own list is replaced. Example for Cancelado:
        /// PedidosCancelados holds A and B, the service returns B and C; A and B are removed, B and
        /// C added, so A disappears locally.
        /// </summary>
        private void MergeListas(SeltaTix.Estrutura.Models.Enums.StatusPedidoEnum statusPesquisa, List<IPedidoZenlenex> pedidosRecebidos)
        {
            switch (statusPesquisa)
            {
                case StatusPedidoEnum.Finalizado:
                    EcommerceConfiguracao.LogEcommerce($"Executando Consulta de Pedidos {statusPesquisa.ToString()}");

                    // These ids pull the received orders out of PedidoAtivos and
                    // PedidosCancelados, so an order that reached Finalizado is listed only once.
                    var listFinalizadosId = pedidosRecebidos.Select(xr => { return xr.Id; }).ToList();

                    if (!PedidoAtivos.IsNullOrEmpty())
                    {
                        if (!pedidosRecebidos.IsNullOrEmpty())
                        {
                            PedidoAtivos.RemoveAll(x => listFinalizadosId.Exists(s =>
                            {
                                return s.Value == x.Id;
                            }));
                        }
                    }
                    if (!PedidosCancelados.IsNullOrEmpty())
                    {
                        PedidosCancelados.RemoveAll(x => listFinalizadosId.Exists(s =>
                        {
                            return s.Value == x.Id;
                        }));
                    }

                    if (!PedidosFinalizados.IsNullOrEmpty())
                    {
                        // Drops every local Finalizado entry, including ones added by a local
                        // finalize or an IOT message, so the list mirrors the latest query window.
                        PedidosFinalizados.RemoveAll(x => x.TpStatusPedido.Value == StatusPedidoEnum.Finalizado);
                    }
                    PedidosFinalizados.AddRange(pedidosRecebidos);
                    EcommerceConfiguracao.LogEcommerce($"Finalizando Consulta de Pedidos {statusPesquisa.ToString()}");
                    break;

                case StatusPedidoEnum.Cancelado:
                    EcommerceConfiguracao.LogEcommerce($"Executando Consulta de Pedidos {statusPesquisa.ToString()}");
                    var listCanceladosId = pedidosRecebidos.Select(xr => { return xr.Id; }).ToList();

                    if (!PedidoAtivos.IsNullOrEmpty() && !pedidosRecebidos.IsNullOrEmpty())
                    {
                        PedidoAtivos.RemoveAll(x => listCanceladosId.Exists(s =>
                        {
                            return s.Value == x.Id;
                        }));
                    }
                    if (PedidosFinalizados.Count > 0)
                    {
                        PedidosFinalizados.RemoveAll(x =>
                        {
                            return listCanceladosId.Exists(s =>
                            {
                                return s.Value == x.Id;
                            });
                        });
                    }

                    if (!PedidosCancelados.IsNullOrEmpty())
                    {
                        PedidosCancelados.RemoveAll(x => x.TpStatusPedido.Value == StatusPedidoEnum.Cancelado);
                    }

                    PedidosCancelados.AddRange(pedidosRecebidos);
                    EcommerceConfiguracao.LogEcommerce($"Finalizando Consulta de Pedidos {statusPesquisa.ToString()}");
                    break;

                // Removido, Aguardando and Finalizar orders share PedidoAtivos with other
                // statuses, so only entries matching a received id or the queried status are
                // replaced. Example querying Aguardando: active holds X Novo, Y Aguardando, Z
                // Finalizar, and the service returns Z now Aguardando; Z goes by id, Y by status,
                // Z is added back, leaving X and the new Z.
                case StatusPedidoEnum.Removido:
                case StatusPedidoEnum.Aguardando:
                case StatusPedidoEnum.Finalizar:
                    EcommerceConfiguracao.LogEcommerce($"Executando Consulta de Pedidos {statusPesquisa.ToString()}");
                    var listId = pedidosRecebidos.Select(xr => { return xr.Id; }).ToList();

                    if (!PedidoAtivos.IsNullOrEmpty() && !pedidosRecebidos.IsNullOrEmpty())
                    {
                        PedidoAtivos.RemoveAll(x => listId.Exists(s =>
                        {
                            return s.Value == x.Id;
                        }));
                    }

                    if (!PedidoAtivos.IsNullOrEmpty())
                    {
                        PedidoAtivos.RemoveAll(x => x.TpStatusPedido.Value == statusPesquisa);
                    }

                    if (!pedidosRecebidos.IsNullOrEmpty())
                        PedidoAtivos.AddRange(pedidosRecebidos);

                    EcommerceConfiguracao.LogEcommerce($"Finalizando Consulta de Pedidos {statusPesquisa.ToString()}");
                    break;

                // The new-order result replaces every Novo and Confirmado entry in PedidoAtivos;
                // Aguardando, Finalizar and Removido entries stay unless their id is in the
                // result.
                case StatusPedidoEnum.Novo:
                case StatusPedidoEnum.Confirmado:
                    EcommerceConfiguracao.LogEcommerce($"Executando Consulta de Pedidos {statusPesquisa.ToString()}");
                    var listAbertosId = pedidosRecebidos.Select(xr => { return xr.Id; }).ToList();

                    if (!PedidoAtivos.IsNullOrEmpty() && !pedidosRecebidos.IsNullOrEmpty())
                    {
                        PedidoAtivos.RemoveAll(x => listAbertosId.Exists(s =>
                        {
                            return s.Value == x.Id;
                        }));
                    }

                    if (!PedidoAtivos.IsNullOrEmpty())
                    {
                        PedidoAtivos.RemoveAll(x => x.TpStatusPedido.Value == StatusPedidoEnum.Novo);
                        PedidoAtivos.RemoveAll(x => x.TpStatusPedido.Value == StatusPedidoEnum.Confirmado);
                    }

                    if (!pedidosRecebidos.IsNullOrEmpty())
                        PedidoAtivos.AddRange(pedidosRecebidos);

                    EcommerceConfiguracao.LogEcommerce($"Finalizando Consulta de Pedidos {statusPesquisa.ToString()}");
                    break;
            }
        }
        #endregion

        #region IOT
        /// <summary>
        /// Only clears the static reference; no unsubscribe or shutdown call is made on the
        /// receiver.
        /// </summary>
        public void Registro_Cancelar_IOT()
        {
            IotService = null;
        }

        /// <summary>
        /// Creates the push receiver for this terminal's id and wires both message events before
        /// calling Registro_Inicializar. IdTerminal is set in Registro_Carregar_Dados, so that must
        /// run first.
        /// </summary>
        public void Registro_RegistrarLoja_IOT()
        {
            IotService = new IOTReciever($"{IdTerminal.ToString()}", "", "");
            IotService.OnRegistroMsgNaoSerializadaRecebida += Iot_OnRegistroMsgNaoSerializadaRecebida;
            IotService.OnRegistroMsgRecebida += Iot_OnRegistroMsgRecebida;
            IotService.Registro_Inicializar();
        }

        /// <summary>
        /// Handles a raw JSON push. The first entry of Pedidos, passed through ToGuid, picks the
        /// order for single-order updates; Removido, Novo and Confirmado instead fetch every listed
        /// id from the service and append the results to PedidoAtivos. Aguardando and Finalizar
        /// change the status of the matching active entry, while Finalizado and Cancelado move it
        /// to their list. Ids not present in PedidoAtivos are ignored for those four. Parse or
        /// service errors are logged and the message is dropped.
        /// </summary>
        private void Iot_OnRegistroMsgNaoSerializadaRecebida(string mensagem)
        {
            try
            {
                IOTPedidosMensagem xMensagemPedidos = JsonConvert.DeserializeObject<IOTPedidosMensagem>(mensagem);
                Guid? xIdPedido = xMensagemPedidos.Pedidos.FirstOrDefault().ToGuid();

                switch (xMensagemPedidos.TpStatus)
                {
                    case SeltaTix.Estrutura.Models.Enums.StatusPedidoEnum.Removido:
                    case SeltaTix.Estrutura.Models.Enums.StatusPedidoEnum.Novo:
                    case SeltaTix.Estrutura.Models.Enums.StatusPedidoEnum.Confirmado:
                        var retorno = xMensagemPedidos.Pedidos.Select(x => x.ToGuid()).ToList();
                        var pedidos = Configuracoes.ECommerce.IntegracaoEcommerce.PedidoService.Registro_BuscarPedidos(retorno);
                        PedidoAtivos.AddRange(pedidos);
                        break;
                    case SeltaTix.Estrutura.Models.Enums.StatusPedidoEnum.Aguardando:
                    case SeltaTix.Estrutura.Models.Enums.StatusPedidoEnum.Finalizar:
                        if (PedidoAtivos.Any(x => x.Id == xIdPedido))
                        {
                            PedidoAtivos.FirstOrDefault(x => x.Id == xIdPedido).TpStatusPedido = xMensagemPedidos.TpStatus;
                        }
                        break;
                    case SeltaTix.Estrutura.Models.Enums.StatusPedidoEnum.Finalizado:
                        if (PedidoAtivos.Any(x => x.Id == xIdPedido))
                        {
                            IPedidoZenlenex xInativar = PedidoAtivos.FirstOrDefault(x => x.Id == xIdPedido);
                            PedidoAtivos.Remove(xInativar);
                            PedidosFinalizados.Add(xInativar);
                        }
                        break;
                    case SeltaTix.Estrutura.Models.Enums.StatusPedidoEnum.Cancelado:
                        if (PedidoAtivos.Any(x => x.Id == xIdPedido))
                        {
                            IPedidoZenlenex xInativar = PedidoAtivos.FirstOrDefault(x => x.Id == xIdPedido);
                            PedidoAtivos.Remove(xInativar);
                            PedidosCancelados.Add(xInativar);
                        }
                        break;
                }

                // The redraw goes through the guard, so a message arriving while one is pending
                // only changes the lists, and the pending redraw reads them when it runs.
                Registro_Apresentar_PedidosStatus(StatusAtual);
            }
            catch (Exception ex)
            {
                EcommerceConfiguracao.LogEcommerce(ex, nameof(Iot_OnRegistroMsgNaoSerializadaRecebida));
            }

        }

        /// <summary>
        /// Handles a typed push. EnviarPedidos carries order ids that are fetched and appended to
        /// PedidoAtivos; every other message type is read as a status change for the first listed
        /// id. Unlike the raw handler, Removido, Novo and Confirmado here only update an existing
        /// active entry instead of fetching.
        /// </summary>
        private void Iot_OnRegistroMsgRecebida(ObvaVan.Models.IOTMensagem mensagem)
        {
            try
            {
                switch (mensagem.Tipo)
                {
                    case ObvaVan.Models.IOTMensagem.TpMensagem.EnviarPedidos:
                        IOTPedidosMensagem xMensagemPedidos = JsonConvert.DeserializeObject<IOTPedidosMensagem>(mensagem.Conteudo);
                        var retorno = xMensagemPedidos.Pedidos.Select(x => x.ToGuid()).ToList();
                        var pedidos = Configuracoes.ECommerce.IntegracaoEcommerce.PedidoService.Registro_BuscarPedidos(retorno);
                        PedidoAtivos.AddRange(pedidos);
                        break;
                    default:
                        IOTPedidosMensagem xMensagemStatus = JsonConvert.DeserializeObject<IOTPedidosMensagem>(mensagem.Conteudo);
                        Guid? xIdPedido = xMensagemStatus.Pedidos.FirstOrDefault().ToGuid();
                        switch (xMensagemStatus.TpStatus)
                        {
                            case SeltaTix.Estrutura.Models.Enums.StatusPedidoEnum.Removido:
                            case SeltaTix.Estrutura.Models.Enums.StatusPedidoEnum.Novo:
                            case SeltaTix.Estrutura.Models.Enums.StatusPedidoEnum.Confirmado:
                            case SeltaTix.Estrutura.Models.Enums.StatusPedidoEnum.Aguardando:
                            case SeltaTix.Estrutura.Models.Enums.StatusPedidoEnum.Finalizar:
                                if (PedidoAtivos.Any(x => x.Id == xIdPedido))
                                {
                                    PedidoAtivos.FirstOrDefault(x => x.Id == xIdPedido).TpStatusPedido = xMensagemStatus.TpStatus;
                                }
                                break;
                            case SeltaTix.Estrutura.Models.Enums.StatusPedidoEnum.Finalizado:
                                if (PedidoAtivos.Any(x => x.Id == xIdPedido))
                                {
                                    IPedidoZenlenex xInativar = PedidoAtivos.FirstOrDefault(x => x.Id == xIdPedido);
                                    PedidoAtivos.Remove(xInativar);
                                    PedidosFinalizados.Add(xInativar);
                                }
                                break;
                            case SeltaTix.Estrutura.Models.Enums.StatusPedidoEnum.Cancelado:
                                if (PedidoAtivos.Any(x => x.Id == xIdPedido))
                                {
                                    IPedidoZenlenex xInativar = PedidoAtivos.FirstOrDefault(x => x.Id == xIdPedido);
                                    PedidoAtivos.Remove(xInativar);
                                    PedidosCancelados.Add(xInativar);
                                }
                                break;
                        }
                        break;
                }
                Registro_Apresentar_PedidosStatus(StatusAtual);
            }
            catch (Exception ex)
            {
                EcommerceConfiguracao.LogEcommerce(ex, nameof(Iot_OnRegistroMsgRecebida));
            }
        }
        #endregion

        #region Threads
        /// <summary>
        /// Bell and open-count loop. On each pass with any Novo or Confirmado active order, the
        /// bell plays on the UI thread and the open count goes out every eighth pass; with none
        /// open, 0 goes out on every pass. Trace of xCountPedidos: it starts at 0, so the first
        /// open pass sets 8, publishes and drops to 7; passes two to eight take it to 0, and the
        /// ninth publishes again. Setting 9 when nothing is open makes the next open pass publish
        /// at once.
        /// </summary>
        public void Registro_Func_Thread_Executar_Som()
        {
            try
            {
                int xCountPedidos = 0;
                // Interval counted in 100 ms sleeps; for example a setting of 2550 gives 25
                // sleeps, about 2.5 seconds between passes.
                int xSegundos = ControllerEcommerceThreads.TimeThreadSom / 100;

                // ThreadSom being null is the stop signal. IsActiveThreadSom tells
                // Registro_Inicar_Funcoes that a loop is still running.
                while (ThreadSom != null)
                {
                    try
                    {
                        IsActiveThreadSom = true;
                        if (PedidoAtivos != null && PedidoAtivos.Any(x => x.TpStatusPedido == StatusPedidoEnum.Novo || x.TpStatusPedido == StatusPedidoEnum.Confirmado))
                        {
                            Dispatcher.BeginInvoke(new Action(() =>
                            {
                                SoundPlayer.Load();
                                SoundPlayer.Play();
                            }));

                            if (xCountPedidos <= 0 || xCountPedidos == 9)
                            {
                                xCountPedidos = 8;
                                // The open orders are copied to a list on this thread, and the
                                // distinct-id count is taken inside the dispatched action, so ids
                                // A, A and B count as 2.
                                var xTotal = PedidoAtivos.Where(x => x.TpStatusPedido == StatusPedidoEnum.Novo || x.TpStatusPedido == StatusPedidoEnum.Confirmado).ToList();
                                Dispatcher.BeginInvoke(new Action(() =>
                                {

                                    int xTotalAberto = 0;
                                    if (!xTotal.IsNullOrEmpty())
                                    {
                                        xTotalAberto = xTotal.GroupBy(z => z.Id).Select(z => z.Key).Count();
                                    }
                                    OnPedidosEmAberto?.Invoke(xTotalAberto);
                                }));
                            }
                            xCountPedidos -= 1;
                        }
                        else
                        {
                            Dispatcher.BeginInvoke(new Action(() =>
                            {
                                OnPedidosEmAberto?.Invoke(0);
                            }));
                            xCountPedidos = 9;
                        }
                    }
                    catch (Exception ex)
                    {
                        EcommerceConfiguracao.LogEcommerce(ex, "ExecutarSomExebicacao");
                    }
                    // Sleeping in 100 ms steps and checking ThreadSom after each lets
                    // Registro_Cancelar_Threads end the loop within about 100 ms instead of a
                    // whole interval.
                    for (int i = 0; i < xSegundos; i++)
                    {
                        Thread.Sleep(100);
                        if (ThreadSom == null)
                            return;
                    }
                }
            }
            catch (Exception ex)
            {
                EcommerceConfiguracao.LogEcommerce(ex, nameof(Registro_Func_Thread_Executar_Som));
            }
            finally
            {
                // Cleared on every exit path so Registro_Inicar_Funcoes can start a new loop.
                IsActiveThreadSom = false;
            }
        }

        /// <summary>
        /// One poll for new orders, run on the polling thread. Every Novo and Confirmado entry is
        /// dropped from PedidoAtivos, then any active entry whose CodigoAplicacao and
        /// CodigoReferecia each appear somewhere in the fetched set; the two are matched
        /// separately, not as a pair. Fetched orders whose id is already in one of the three lists
        /// are skipped and the rest appended, and a redraw is queued if the new-orders tab is
        /// showing.
        /// </summary>
        public void Registro_Consultar_Novos_Pedidos()
        {
            // Marks the new-order loop as alive for Registro_Inicar_Funcoes; the loop's finally
            // clears it.
            IsActiveThreadConsultaPedidosNovos = true;
            // VERIFICA OS NOVOS PEDIDOS
            EcommerceConfiguracao.LogEcommerce($"Realizando Consulta de Pedidos ({nameof(Registro_Func_Thread_Consultar_Novos_Pedidos)})");
            List<IPedidoZenlenex> xRetPedidos = Registro_Busca_Novos_Pedidos();
            PedidoAtivos.RemoveAll(x => x.TpStatusPedido.GetValueOrDefault() == StatusPedidoEnum.Novo || x.TpStatusPedido.GetValueOrDefault() == StatusPedidoEnum.Confirmado);
            if (!xRetPedidos.IsNullOrEmpty())
                PedidoAtivos.RemoveAll(x => xRetPedidos.Select(z => z.CodigoAplicacao).ToList().Contains(x.CodigoAplicacao) && xRetPedidos.Select(z => z.CodigoReferecia).ToList().Contains(x.CodigoReferecia));

            if (xRetPedidos.Count > 0)
            {
                List<IPedidoZenlenex> convert = new List<IPedidoZenlenex>();
                // With all three lists empty nothing can be a duplicate, so every fetched order is
                // taken.
                if (convert.Count == 0 && PedidosCancelados.Count == 0 && PedidoAtivos.Count == 0 && PedidosFinalizados.Count == 0)
                {
                    convert.AddRange(xRetPedidos);
                }
                else
                {
                    // convert starts as the fetched list itself; each Where below builds a new
                    // list, so xRetPedidos is left unchanged.
                    convert = xRetPedidos;
                    if (PedidoAtivos != null && PedidoAtivos.Count > 0)
                        convert = convert.Where(x => !PedidoAtivos.Select(xx => xx.Id).Contains(x.Id)).ToList();
                    if (PedidoAtivos != null && PedidosFinalizados.Count > 0)
                        convert = convert.Where(x => !PedidosFinalizados.Select(xx => xx.Id).Contains(x.Id)).ToList();
                    if (PedidoAtivos != null && PedidosCancelados.Count > 0)
                        convert = convert.Where(x => !PedidosCancelados.Select(xx => xx.Id).Contains(x.Id)).ToList();
                }

                if (convert != null && convert.Count() > 0)
                {
                    PedidoAtivos.AddRange(convert);
                }
            }
            // The redraw passes Confirmado, and the guard in Registro_Apresentar_PedidosStatus
            // drops it if one is already pending.
            if (StatusAtual == StatusPedidoEnum.Confirmado || StatusAtual == StatusPedidoEnum.Novo)
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    Registro_Apresentar_PedidosStatus(StatusPedidoEnum.Confirmado);
                }));
        }

        /// <summary>
        /// Polling loop for new orders. A failing poll is logged and the loop carries on; it waits
        /// TimeThreadConsultaNovoPedido split into 100 ms sleeps and returns when
        /// ThreadConsultaPedidosNovos becomes null.
        /// </summary>
        public void Registro_Func_Thread_Consultar_Novos_Pedidos()
        {
            try
            {
                int xSegundos = ControllerEcommerceThreads.TimeThreadConsultaNovoPedido / 100;
                while (ThreadConsultaPedidosNovos != null)
                {
                    try
                    {
                        Registro_Consultar_Novos_Pedidos();
                    }
                    catch (Exception ex)
                    {
                        EcommerceConfiguracao.LogEcommerce(ex, $"BuscarNovosPedidos");
                    }

                    for (int i = 0; i < xSegundos; i++)
                    {
                        Thread.Sleep(100);
                        if (ThreadConsultaPedidosNovos == null)
                            return;
                    }
                }
            }
            catch (Exception ex)
            {
                EcommerceConfiguracao.LogEcommerce(ex, nameof(Registro_Func_Thread_Consultar_Novos_Pedidos));
            }
            finally
            {
                IsActiveThreadConsultaPedidosNovos = false;
            }
        }

        /// <summary>
        /// Polling loop for the selected tab. For tabs other than new orders it queues a service
        /// query on the UI thread with limparTela false, which keeps existing rows; for the
        /// new-orders tab it only queues a redraw, since the new-order loop already refreshes those
        /// orders.
        /// </summary>
        public void Registro_Func_Thread_Consultar_Pedidos_Status()
        {
            try
            {
                // VERIFICA OS PEDIDOS CONFORME STATUS DA TELA
                int xSegundos = ControllerEcommerceThreads.TimeThreadConsultaPedido / 100;
                while (ThreadConsultaPedidosStatus != null)
                {
                    try
                    {
                        IsActiveConsultaPedidosStatus = true;
                        if (StatusAtual != StatusPedidoEnum.Confirmado && StatusAtual != StatusPedidoEnum.Novo)
                        {
                            Dispatcher.BeginInvoke(new Action(() =>
                            {
                                _ = Registro_Consultar_Pedidos(StatusAtual, false);
                            }));
                        }
                        else if (StatusAtual == StatusPedidoEnum.Confirmado || StatusAtual == StatusPedidoEnum.Novo)
                        {
                            Dispatcher.BeginInvoke(new Action(() =>
                            {
                                Registro_Apresentar_PedidosStatus(StatusPedidoEnum.Confirmado);
                            }));
                        }
                    }
                    catch (Exception ex)
                    {
                        EcommerceConfiguracao.LogEcommerce(ex, "Consultar_Pedidos_Status");
                    }

                    // The wait counter is shared with the radio handlers, which reset it. Example:
                    // an interval of 5000 gives 50 ticks; a tab switch at tick 30 sets it back to
                    // 0, so the next timed poll comes 5 seconds after the switch instead of 2.
                    CountConsultaPedidoStatus = 0;
                    while (CountConsultaPedidoStatus < xSegundos)
                    {
                        Thread.Sleep(100);
                        CountConsultaPedidoStatus++;
                        if (ThreadConsultaPedidosStatus == null)
                            return;
                    }
                }
            }
            catch (Exception ex)
            {
                EcommerceConfiguracao.LogEcommerce(ex, nameof(Registro_Func_Thread_Consultar_Pedidos_Status));
            }
            finally
            {
                IsActiveConsultaPedidosStatus = false;
            }
        }
        #endregion

        #region Ações da Tela
        /// <summary>
        /// Finalizar tab. In IOT mode it only redraws from memory; in polling mode an unchanged
        /// status returns early, otherwise the wait counter is reset and a clearing query starts.
        /// </summary>
        private void rdbEntregar_Checked(object sender, RoutedEventArgs e)
        {
            if (Configuracoes.ECommerce.IntegracaoEcommerce != null)
            {
                if (IsEnableIOT)
                {
                    StatusAtual = StatusPedidoEnum.Finalizar;
                    Registro_Apresentar_PedidosStatus(StatusPedidoEnum.Finalizar);
                }
                else
                {
                    if (StatusAtual == StatusPedidoEnum.Finalizar) return;
                    CountConsultaPedidoStatus = 0;
                    StatusAtual = StatusPedidoEnum.Finalizar;
                    _ = Registro_Consultar_Pedidos(SeltaTix.Estrutura.Models.Enums.StatusPedidoEnum.Finalizar, true);
                }
            }
        }

        /// <summary>
        /// Same close sequence as Hide: OnFechou first, then collapse.
        /// </summary>
        private void btnVoltarTela_Click(object sender, RoutedEventArgs e)
        {
            OnFechou?.Invoke();
            Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Aguardando tab, with the same IOT and polling split as rdbEntregar_Checked.
        /// </summary>
        private void rdbEmPreparo_Checked(object sender, RoutedEventArgs e)
        {
            if (Configuracoes.ECommerce.IntegracaoEcommerce != null)
            {
                if (IsEnableIOT)
                {
                    StatusAtual = StatusPedidoEnum.Aguardando;
                    Registro_Apresentar_PedidosStatus(StatusPedidoEnum.Aguardando);
                }
                else
                {
                    if (StatusAtual == StatusPedidoEnum.Aguardando) return;
                    CountConsultaPedidoStatus = 0;
                    StatusAtual = StatusPedidoEnum.Aguardando;
                    _ = Registro_Consultar_Pedidos(SeltaTix.Estrutura.Models.Enums.StatusPedidoEnum.Aguardando, true);
                }
            }
        }

        /// <summary>
        /// Finalizado tab, with the same IOT and polling split as rdbEntregar_Checked.
        /// </summary>
        private void rdbFinalizado_Checked(object sender, RoutedEventArgs e)
        {
            if (Configuracoes.ECommerce.IntegracaoEcommerce != null)
            {
                if (IsEnableIOT)
                {
                    StatusAtual = StatusPedidoEnum.Finalizado;
                    Registro_Apresentar_PedidosStatus(StatusPedidoEnum.Finalizado);
                }
                else
                {
                    if (StatusAtual == StatusPedidoEnum.Finalizado) return;
                    CountConsultaPedidoStatus = 0;
                    StatusAtual = StatusPedidoEnum.Finalizado;
                    _ = Registro_Consultar_Pedidos(SeltaTix.Estrutura.Models.Enums.StatusPedidoEnum.Finalizado, true);
                }
            }
        }

        /// <summary>
        /// Cancelado tab, with the same IOT and polling split as rdbEntregar_Checked.
        /// </summary>
        private void rdbCancelados_Checked(object sender, RoutedEventArgs e)
        {
            if (Configuracoes.ECommerce.IntegracaoEcommerce != null)
            {
                if (IsEnableIOT)
                {
                    StatusAtual = StatusPedidoEnum.Cancelado;
                    Registro_Apresentar_PedidosStatus(StatusPedidoEnum.Cancelado);
                }
                else
                {
                    if (StatusAtual == StatusPedidoEnum.Cancelado) return;
                    CountConsultaPedidoStatus = 0;
                    StatusAtual = StatusPedidoEnum.Cancelado;
                    _ = Registro_Consultar_Pedidos(SeltaTix.Estrutura.Models.Enums.StatusPedidoEnum.Cancelado, true);
                }
            }
        }

        /// <summary>
        /// New-orders tab, stored as Confirmado; the query then goes through
        /// Registro_Busca_Novos_Pedidos for both Novo and Confirmado.
        /// </summary>
        private void rdbNovosPedidos_Checked(object sender, RoutedEventArgs e)
        {
            if (Configuracoes.ECommerce.IntegracaoEcommerce != null)
            {
                if (IsEnableIOT)
                {
                    StatusAtual = StatusPedidoEnum.Confirmado;
                    Registro_Apresentar_PedidosStatus(StatusPedidoEnum.Confirmado);
                }
                else
                {
                    if (StatusAtual == StatusPedidoEnum.Confirmado) return;
                    CountConsultaPedidoStatus = 0;
                    StatusAtual = StatusPedidoEnum.Confirmado;
                    _ = Registro_Consultar_Pedidos(SeltaTix.Estrutura.Models.Enums.StatusPedidoEnum.Confirmado, true);
                }
            }
        }
        #endregion

        #region Events Grid
        /// <summary>
        /// Loads one more row when a scroll brings the bottom edge within 100 px of the content
        /// end. Example: offset 400, viewport 500, extent 950 gives 1000 &gt;= 950, so
        /// CarregarDadosGrid runs. VerticalChange 0 filters events raised only by extent or
        /// viewport changes, such as the row just added, so loading does not chain.
        /// </summary>
        private void ScrollPedidos_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (e.VerticalChange != 0 && (e.VerticalOffset + e.ViewportHeight + 100) >= e.ExtentHeight)
            {
                CarregarDadosGrid();
            }
        }

        /// <summary>
        /// Builds or extends grdPedidos from the list chosen by StatusAtual, filtered by
        /// txtPesquisa when it has text. An empty result clears the grid and shows the placeholder
        /// row. With an empty grid, entries are reduced to one per CodigoReferecia and
        /// CodigoAplicacao pair and the first _paginacao become rows; with rows present, only the
        /// entry at index RowDefinitions.Count of the unreduced list is added.
        /// </summary>
        private void CarregarDadosGrid()
        {
            List<IPedidoZenlenex> xDados = new List<IPedidoZenlenex>();

            #region Guardar os Dados numa list xDados conforme status e text de pesquisa
            // Removido is shown on the new-orders tab together with Novo and Confirmado.
            if (StatusAtual == StatusPedidoEnum.Novo || StatusAtual == StatusPedidoEnum.Confirmado || StatusAtual == StatusPedidoEnum.Removido)
            {
                if (!string.IsNullOrWhiteSpace(txtPesquisa.Text))
                    xDados = FiltrarVenda(PedidoAtivos, StatusPedidoEnum.Novo, StatusPedidoEnum.Confirmado, StatusPedidoEnum.Removido);
                else
                    xDados = PedidoAtivos.Where(z => z.TpStatusPedido == StatusPedidoEnum.Novo || z.TpStatusPedido == StatusPedidoEnum.Confirmado || z.TpStatusPedido == StatusPedidoEnum.Removido).ToList();
            }
            else if (StatusAtual == StatusPedidoEnum.Cancelado)
            {
                if (!string.IsNullOrWhiteSpace(txtPesquisa.Text))
                    xDados = FiltrarVenda(PedidosCancelados, StatusPedidoEnum.Cancelado);
                else
                    xDados = PedidosCancelados.Where(z => z.TpStatusPedido == StatusPedidoEnum.Cancelado).ToList();
            }
            else if (StatusAtual == StatusPedidoEnum.Confirmado)
            {
                if (!string.IsNullOrWhiteSpace(txtPesquisa.Text))
                    xDados = FiltrarVenda(PedidoAtivos, StatusPedidoEnum.Confirmado);
                else
                    xDados = PedidoAtivos.Where(z => z.TpStatusPedido == StatusPedidoEnum.Confirmado).ToList();
            }
            else if (StatusAtual == StatusPedidoEnum.Aguardando)
            {
                if (!string.IsNullOrWhiteSpace(txtPesquisa.Text))
                    xDados = FiltrarVenda(PedidoAtivos, StatusPedidoEnum.Aguardando);
                else
                    xDados = PedidoAtivos.Where(z => z.TpStatusPedido == StatusPedidoEnum.Aguardando).ToList();
            }
            else if (StatusAtual == StatusPedidoEnum.Finalizado)
            {
                if (!string.IsNullOrWhiteSpace(txtPesquisa.Text))
                    xDados = FiltrarVenda(PedidosFinalizados, StatusPedidoEnum.Finalizado);
                else
                    xDados = PedidosFinalizados.Where(z => z.TpStatusPedido == StatusPedidoEnum.Finalizado).ToList();
            }
            else if (StatusAtual == StatusPedidoEnum.Finalizar)
            {
                if (!string.IsNullOrWhiteSpace(txtPesquisa.Text))
                    xDados = FiltrarVenda(PedidoAtivos, StatusPedidoEnum.Finalizar);
                else
                    xDados = PedidoAtivos.Where(z => z.TpStatusPedido == StatusPedidoEnum.Finalizar).ToList();
            }
            #endregion

            // Clearing here also removes rows already on screen, so a scroll on a tab that is now
            // empty leaves only the placeholder.
            if (xDados.IsNullOrEmpty())
            {
                CarregarGridVazia(true);
                return;
            }

            List<IPedidoZenlenex> xPedidosRepetidosRemovidos = new List<IPedidoZenlenex>();
            var xDadosAgrupados = xDados.GroupBy(x => new { x.CodigoReferecia, x.CodigoAplicacao })
                      .Select(x => x.Key).ToList();
            if (xDados.Count > 0)
            {
                foreach (var agrupado in xDadosAgrupados)
                {
                    try
                    {
                        // Of entries sharing the pair, the one with the smallest DUpdate is kept,
                        // since OrderBy sorts ascending.
                        var xItemMaisAtualizado = xDados.Where(x => x.CodigoReferecia == agrupado.CodigoReferecia && x.CodigoAplicacao == agrupado.CodigoAplicacao).OrderBy(x => x.DUpdate).FirstOrDefault();
                        xPedidosRepetidosRemovidos.Add(xItemMaisAtualizado);
                    }
                    catch(Exception ex)
                    {
                        EcommerceConfiguracao.LogEcommerce(ex, "Retorna_Pedidos_Tela");
                    }
                }
            }

            if (grdPedidos.RowDefinitions.Count > 0)//Carrega APenas os que nao sstiverem na tela
            {
                // Example: 10 rows on screen and 15 entries; Take(11).LastOrDefault() is the entry
                // at index 10, which becomes row 11. With exactly 10 entries the test 11 <= 10
                // fails and nothing is added.
                if (grdPedidos.RowDefinitions.Count + 1 <= xDados.Count)
                {
                    var xNovoPedido = xDados.Take(grdPedidos.RowDefinitions.Count + 1).LastOrDefault();
                    Registro_GerarNovoFilhoGrid(xNovoPedido);
                }
            }
            else
            {
                xDados = xPedidosRepetidosRemovidos.Take(_paginacao).ToList();
                foreach (var item in xDados)
                {
                    Registro_GerarNovoFilhoGrid(item);
                }
            }
        }

        /// <summary>
        /// Appends one order button as a new bottom row; a null order or a button that failed to
        /// build adds nothing, so row and child counts stay in step.
        /// </summary>
        private void Registro_GerarNovoFilhoGrid(IPedidoZenlenex pedido)
        {
            if (pedido == null) return;
            var xBotaoPedido = Registro_MontarPedido(pedido);
            if (xBotaoPedido != null)
            {
                RowDefinition gridRow = new RowDefinition();
                grdPedidos.RowDefinitions.Add(gridRow);

                grdPedidos.Children.Add(xBotaoPedido);
                // The button goes into the row just added, the last index.
                Grid.SetRow(xBotaoPedido, grdPedidos.RowDefinitions.Count - 1);
                Grid.SetColumn(xBotaoPedido, 0);
            }
        }

        /// <summary>
        /// Recovers the order from the first child of the button's grid, which
        /// Registro_MontarPedido makes the code TextBlock tagged with the order; changing that
        /// child order breaks this cast. Tag is set before Show so keys go to the detail panel.
        /// </summary>
        private void btnVisualizarPedido_Click(object sender, RoutedEventArgs e)
        {
            var xPedido = ((TextBlock)((Grid)((Button)sender).Content).Children[0]).Tag as IPedidoZenlenex;
            Tag = ctrlPedidosEcommerce;
            ctrlPedidosEcommerce.Show(xPedido);
        }

        /// <summary>
        /// Children and row definitions are cleared together so new rows start again at index 0.
        /// </summary>
        private void Registro_Limpar_Grid_Pedidos()
        {
            try
            {
                if (grdPedidos != null && grdPedidos.Children != null)
                    grdPedidos.Children.Clear();
                if (!grdPedidos.RowDefinitions.IsNullOrEmpty())
                    grdPedidos.RowDefinitions.Clear();
            }
            catch (Exception ex)
            {
                EcommerceConfiguracao.LogEcommerce(ex, nameof(Registro_Limpar_Grid_Pedidos));
            }
        }

        /// <summary>
        /// Placeholder row for an empty tab, styled like an order button but with no Click handler;
        /// its text spans both rows in column 2. Any exception, such as a missing resource, is
        /// logged and null returned, and CarregarGridVazia then adds nothing.
        /// </summary>
        private Button Registro_RetornarBotaoSemPedidos()
        {
            try
            {
                Button xBtn = new Button
                {
                    Focusable = false,
                    Tag = grdPedidos,
                    Padding = new Thickness()
                    {
                        Bottom = 0,
                        Top = 0,
                        Left = 0,
                        Right = 0
                    },
                    Template = (ControlTemplate)FindResource("BotaoPadrao"),
                    OverridesDefaultStyle = true,
                    BorderBrush = (SolidColorBrush)(new BrushConverter().ConvertFrom("#00FFFFFF")),
                    BorderThickness = new System.Windows.Thickness(0),
                    Margin = new System.Windows.Thickness(0, 0, 4, 4),
                    Cursor = System.Windows.Input.Cursors.Hand,
                    Height = 60,
                    HorizontalContentAlignment = HorizontalAlignment.Stretch,
                    VerticalContentAlignment = VerticalAlignment.Stretch
                };

                Grid xGrid = new Grid
                {
                    Margin = new Thickness(-1)
                };

                RowDefinition gridRowDefinition = new RowDefinition();
                gridRowDefinition.Height = new GridLength(1, GridUnitType.Star);

                xGrid.RowDefinitions.Add(gridRowDefinition);

                RowDefinition gridRowDefinition2 = new RowDefinition();
                gridRowDefinition2.Height = new GridLength(1, GridUnitType.Star);

                xGrid.RowDefinitions.Add(gridRowDefinition2);





                ColumnDefinition gridRow = new ColumnDefinition();
                gridRow.MinWidth = 120;
                gridRow.Width = GridLength.Auto;

                ColumnDefinition gridRowCodigo = new ColumnDefinition();
                gridRowCodigo.MinWidth = 140;
                gridRowCodigo.Width = GridLength.Auto;

                ColumnDefinition gridRowNomeCliente = new ColumnDefinition();
                gridRowNomeCliente.Width = new GridLength(1, GridUnitType.Star);

                ColumnDefinition gridRowMetodoPgt = new ColumnDefinition();
                gridRowMetodoPgt.MinWidth = 80;
                gridRowMetodoPgt.Width = GridLength.Auto;


                ColumnDefinition gridRow5 = new ColumnDefinition();
                gridRow5.MinWidth = 200;
                gridRow5.Width = GridLength.Auto;

                xGrid.ColumnDefinitions.Add(gridRow);
                xGrid.ColumnDefinitions.Add(gridRowCodigo);
                xGrid.ColumnDefinitions.Add(gridRowNomeCliente);
                xGrid.ColumnDefinitions.Add(gridRowMetodoPgt);
                xGrid.ColumnDefinitions.Add(gridRow5);



                TextBlock xNomeCli = new TextBlock
                {
                    Text = $"Nenhum pedido encontrado na situação selecionada.",
                    FontSize = 19,
                    Foreground = (Brush)FindResource("Terciaria_ForeColor"),
                    TextWrapping = TextWrapping.NoWrap,
                    TextTrimming = TextTrimming.CharacterEllipsis,
                    VerticalAlignment = VerticalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Center
                };
                xGrid.Children.Add(xNomeCli);

                xBtn.Background = (SolidColorBrush)this.FindResource("Terciaria_Background");
                Grid.SetRow(xNomeCli, 0);
                Grid.SetRowSpan(xNomeCli, 2);
                Grid.SetColumn(xNomeCli, 2);
                xBtn.Content = xGrid;

                return xBtn;
            }
            catch (Exception ex)
            {
                EcommerceConfiguracao.LogEcommerce(ex, nameof(Registro_RetornarBotaoSemPedidos));
                return null;
            }
        }

        /// <summary>
        /// Builds the clickable button for one order: a two-row grid with six columns, code and
        /// time in column 0, payment and customer in column 2, integrator name and schedule in
        /// column 3, item count and total in column 4 and the marketplace image in column 5. The
        /// code TextBlock must stay the first child, because btnVisualizarPedido_Click reads the
        /// order from Children[0].Tag. Any exception, for example a null DataCriacao at the
        /// deadline check, is logged and null returned, so no row is added for that order.
        /// </summary>
        private Button Registro_MontarPedido(IPedidoZenlenex pedido)
        {
            try
            {
                Button xBtn = new Button
                {
                    Focusable = false,
                    Tag = grdPedidos,
                    Padding = new Thickness()
                    {
                        Bottom = 0,
                        Top = 0,
                        Left = 0,
                        Right = 0
                    },
                    Template = (ControlTemplate)FindResource("BotaoPadrao"),
                    OverridesDefaultStyle = true,
                    BorderBrush = (SolidColorBrush)(new BrushConverter().ConvertFrom("#00FFFFFF")),
                    BorderThickness = new System.Windows.Thickness(0),
                    Margin = new System.Windows.Thickness(0, 0, 4, 4),
                    Cursor = System.Windows.Input.Cursors.Hand,
                    Height = 60,
                    HorizontalContentAlignment = HorizontalAlignment.Stretch,
                    VerticalContentAlignment = VerticalAlignment.Stretch
                };

                Grid xGrid = new Grid
                {
                    Margin = new Thickness(-1)
                };

                RowDefinition gridRowDefinition = new RowDefinition();
                gridRowDefinition.Height = new GridLength(1, GridUnitType.Star);

                xGrid.RowDefinitions.Add(gridRowDefinition);

                RowDefinition gridRowDefinition2 = new RowDefinition();
                gridRowDefinition2.Height = new GridLength(1, GridUnitType.Star);

                xGrid.RowDefinitions.Add(gridRowDefinition2);





                ColumnDefinition gridRow = new ColumnDefinition();
                gridRow.MinWidth = 100;
                gridRow.Width = GridLength.Auto;

                ColumnDefinition gridRowCodigo = new ColumnDefinition();
                gridRowCodigo.Width = GridLength.Auto;
                gridRowCodigo.MaxWidth = 200;

                ColumnDefinition gridRowNomeCliente = new ColumnDefinition();
                gridRowNomeCliente.Width = new GridLength(1, GridUnitType.Star);

                ColumnDefinition gridRow3 = new ColumnDefinition();
                gridRow3.MinWidth = 250;
                gridRow3.Width = GridLength.Auto;
                gridRow3.MaxWidth = 250;

                ColumnDefinition gridRow4 = new ColumnDefinition();
                gridRow4.MinWidth = 50;
                gridRow4.MaxWidth = 200;
                gridRow4.Width = GridLength.Auto;

                ColumnDefinition gridRow5 = new ColumnDefinition();
                gridRow5.MinWidth = 100;
                gridRow5.MaxWidth = 170;
                gridRow5.Width = GridLength.Auto;

                xGrid.ColumnDefinitions.Add(gridRow);
                xGrid.ColumnDefinitions.Add(gridRowCodigo);
                xGrid.ColumnDefinitions.Add(gridRowNomeCliente);
                xGrid.ColumnDefinitions.Add(gridRow3);
                xGrid.ColumnDefinitions.Add(gridRow4);
                xGrid.ColumnDefinitions.Add(gridRow5);



                // The label falls back from CodigoPedido to CodigoReferecia and then to N/a.
                string xNumeroCodigo = string.Empty;
                if (!pedido.CodigoPedido.IsNullOrWhiteSpace())
                {
                    xNumeroCodigo = pedido.CodigoPedido;
                }
                else
                {
                    if (pedido.CodigoReferecia.IsNullOrWhiteSpace())
                        xNumeroCodigo = "N/a";
                    else
                        xNumeroCodigo = pedido.CodigoReferecia;
                }
                TextBlock xCodigo = new TextBlock
                {
                    Tag = pedido,
                    Inlines =
                    {
                        new Bold(new Run($"{xNumeroCodigo}")),
                        new Run($" - {pedido.DataCriacao:HH:mm}")
                    },
                    FontSize = 20,
                    Foreground = (Brush)FindResource("Terciaria_ForeColor"),
                    Margin = new Thickness(10, 0, 10, 0),
                    VerticalAlignment = VerticalAlignment.Center,
                    TextWrapping = TextWrapping.NoWrap,
                    TextTrimming = TextTrimming.CharacterEllipsis
                };
                xGrid.Children.Add(xCodigo);

                string xNomeCliente = pedido.Cliente?.Nome;
                string xMetodoDePagamentoNome = string.Empty;
                // Payment label: the first unpaid payment's name, else PAG ONLINE when any payment
                // is paid, else empty. Example: a paid 50 plus an unpaid 20 named Cartao shows
                // Cartao; with only paid payments it shows PAG ONLINE.
                if (pedido.Pagamentos != null)
                {
                    PagamentoZenlenex pgtEmAberto = pedido.Pagamentos.FirstOrDefault(x => x.PagamentoRealizado == false);
                    if (pgtEmAberto == null)
                    {
                        pgtEmAberto = pedido.Pagamentos.Where(x => x.PagamentoRealizado == true).OrderByDescending(x => x.Valor).FirstOrDefault();
                        if (pgtEmAberto != null)
                            xMetodoDePagamentoNome = $"PAG ONLINE";
                    }
                    else
                        xMetodoDePagamentoNome = $"{pgtEmAberto.Nome}";
                }
                TextBlock xNomeCli = new TextBlock
                {
                    Inlines =
                    {
                        new Bold(new Run($"{xMetodoDePagamentoNome}"))
                    },
                    FontSize = 15,
                    Foreground = (Brush)FindResource("Terciaria_ForeColor"),
                    TextWrapping = TextWrapping.NoWrap,
                    TextTrimming = TextTrimming.CharacterEllipsis
                };
                if (!string.IsNullOrEmpty(xNomeCliente))
                    xNomeCli.Inlines.Add(new Run($" - {xNomeCliente}"));

                #region Coloração do Rejeitado.
                xGrid.Children.Add(xNomeCli);

                // Colour rules: an order whose CodigoReferecia was recorded as rejected is
                // darkened, with saturation -10 and brightness -0.25; otherwise a Novo or
                // Confirmado order created more than two minutes ago gets its hue shifted by 5. A
                // rejected order never gets the hue shift.
                bool xPedidoPassouDoPrazo = Registro_ObterPrazoPedido(pedido.DataCriacao.Value);
                var xCorDefault = (SolidColorBrush)this.FindResource("Terciaria_Background");

                if (ConferirSePedidoJaFoiRejeitado(pedido.CodigoReferecia))
                {
                    xCorDefault = new SolidColorBrush(Configuracoes.Cor_Terminal.AdicionarBrightness(Configuracoes.Cor_Terminal.AdicionarSaturation(xCorDefault.Color, -10), -0.25m));
                }
                else
                {

                    if (xPedidoPassouDoPrazo)
                    {
                        if (pedido.TpStatusPedido == StatusPedidoEnum.Novo || pedido.TpStatusPedido == StatusPedidoEnum.Confirmado)
                        {
                            xCorDefault = new SolidColorBrush(Configuracoes.Cor_Terminal.AdicionarHue(xCorDefault.Color, 5));
                        }
                    }
                }
                #endregion

                xBtn.Background = xCorDefault;


                // Integrator name and logo both come from ECommerceHelper, the name by
                // CodigoAplicacao and the image by the whole order.
                var xConversaoIntegrador = new TextBlock
                {
                    Text = ECommerceHelper.ToIntegracaoName(pedido.CodigoAplicacao),
                    FontSize = 15,
                    FontWeight = FontWeights.Bold,
                    Foreground = (Brush)FindResource("Terciaria_ForeColor"),
                    Margin = new Thickness(0, 0, 10, 0),
                    VerticalAlignment = VerticalAlignment.Center,
                    TextWrapping = TextWrapping.NoWrap,
                    TextTrimming = TextTrimming.CharacterEllipsis,
                    TextAlignment = TextAlignment.Center
                };
                xGrid.Children.Add(xConversaoIntegrador);

                TextBlock xConversaoIntegradorDataHora = new TextBlock { TextAlignment = TextAlignment.Center };
                if (pedido.Agendamento)
                {
                    // Missing schedule bounds are filled on the order object itself, the start
                    // with now and the end with two days ahead, so later reads of the same order
                    // see these values.
                    if (!pedido.DataAgendamentoInicial.HasValue) pedido.DataAgendamentoInicial = DateTime.Now;
                    if (!pedido.DataAgendamentoFinal.HasValue) pedido.DataAgendamentoFinal = DateTime.Now.AddDays(2);
                    string xFormatoHoraMinuto = $"HH:mm:ss";
                    string xFormatoData = $"dd/MM/yyyy";
                    // The date shown is the start day when start and end fall on the same day,
                    // otherwise the end date. Example: start 18:00 and end 19:00 on one day show
                    // that day followed by 18:00:00 até 19:00:00.
                    DateTime? xDataDoPed = Converte.ToDate(pedido.DataAgendamentoInicial.Value.ToString(xFormatoData)) == Converte.ToDate(pedido.DataAgendamentoFinal.Value.ToString(xFormatoData))
                        ? Converte.ToDate(pedido.DataAgendamentoInicial.Value.ToString(xFormatoData))
                        : pedido.DataAgendamentoFinal;
                    xConversaoIntegradorDataHora.Text = xDataDoPed.Value.ToString(xFormatoData) + " " + pedido.DataAgendamentoInicial.Value.ToString(xFormatoHoraMinuto) + " até " + pedido.DataAgendamentoFinal.Value.ToString(xFormatoHoraMinuto);
                    xConversaoIntegradorDataHora.FontSize = 12;
                    xConversaoIntegradorDataHora.FontWeight = FontWeights.Bold;
                    xConversaoIntegradorDataHora.Foreground = (Brush)FindResource("Terciaria_ForeColor");
                    xConversaoIntegradorDataHora.Margin = new Thickness(0, 0, 10, 0);
                    xConversaoIntegradorDataHora.VerticalAlignment = VerticalAlignment.Center;
                    xConversaoIntegradorDataHora.TextWrapping = TextWrapping.NoWrap;
                    xConversaoIntegradorDataHora.TextTrimming = TextTrimming.CharacterEllipsis;
                    xGrid.Children.Add(xConversaoIntegradorDataHora);
                }

                TextBlock xItensPedidos = new TextBlock
                {
                    Inlines =
                    {
                        new Run("Qtd. Itens: "),
                        new Bold(new Run($"{pedido.QuantidadeItens}"))
                    },
                    FontSize = 16,
                    Foreground = (Brush)FindResource("Terciaria_ForeColor"),
                    Margin = new Thickness(0, 0, 10, 0),
                    VerticalAlignment = VerticalAlignment.Bottom,
                    TextWrapping = TextWrapping.NoWrap,
                    TextTrimming = TextTrimming.CharacterEllipsis,
                    TextAlignment = TextAlignment.Right
                };
                xGrid.Children.Add(xItensPedidos);

                TextBlock xValorTotal = new TextBlock
                {
                    Inlines =
                    {
                        new Run("Total: "),
                        new Bold(new Run(Configuracoes.RetornaValor(pedido.ValorTotal, 2)))
                    },
                    FontSize = 16,
                    Foreground = (Brush)FindResource("Terciaria_ForeColor"),
                    Margin = new Thickness(0, 0, 10, 0),
                    VerticalAlignment = VerticalAlignment.Top,
                    TextWrapping = TextWrapping.NoWrap,
                    TextAlignment = TextAlignment.Right,
                    TextTrimming = TextTrimming.CharacterEllipsis
                };
                xGrid.Children.Add(xValorTotal);

                Image xMarketPlace = new Image();
                xMarketPlace.Source = new BitmapImage(ECommerceHelper.GetImageIntegracao(pedido));
                xMarketPlace.Width = 170;
                xMarketPlace.Height = 30;
                xGrid.Children.Add(xMarketPlace);

                // Scheduled orders split column 3 into the integrator name on top and the schedule
                // below; other orders let the name span both rows.
                if (pedido.Agendamento)
                {
                    Grid.SetColumn(xConversaoIntegrador, 3);
                    Grid.SetColumn(xConversaoIntegradorDataHora, 3);

                    Grid.SetRow(xConversaoIntegrador, 0);
                    Grid.SetRow(xConversaoIntegradorDataHora, 1);
                }
                else
                {
                    Grid.SetColumn(xConversaoIntegrador, 3);
                    Grid.SetRow(xConversaoIntegrador, 0);
                    Grid.SetRowSpan(xConversaoIntegrador, 2);
                }
                Grid.SetRow(xCodigo, 0);
                Grid.SetRow(xNomeCli, 0);
                Grid.SetRowSpan(xNomeCli, 2);
                xNomeCli.VerticalAlignment = VerticalAlignment.Center;
                Grid.SetRow(xItensPedidos, 0);
                Grid.SetRow(xValorTotal, 1);
                Grid.SetColumn(xMarketPlace, 5);
                Grid.SetRowSpan(xMarketPlace, 2);

                Grid.SetColumn(xCodigo, 0);
                Grid.SetColumn(xNomeCli, 2);
                Grid.SetColumn(xItensPedidos, 4);
                Grid.SetColumn(xValorTotal, 4);
                Grid.SetRowSpan(xCodigo, 3);
                Grid.SetRowSpan(xValorTotal, 2);
                xBtn.Content = xGrid;




                xBtn.Click += btnVisualizarPedido_Click;
                return xBtn;
            }
            catch (Exception ex)
            {
                EcommerceConfiguracao.LogEcommerce(ex, nameof(Registro_MontarPedido));
                return null;
            }
        }

        /// <summary>
        /// True once more than two minutes have passed since creation. Example: created 150 seconds
        /// ago gives 2.5 minutes, so true; exactly two minutes gives false.
        /// </summary>
        private bool Registro_ObterPrazoPedido(DateTime xDataCriacaoPedido)
        {
            TimeSpan xRetornoTempo = DateTime.Now.Subtract(xDataCriacaoPedido);
            return xRetornoTempo.TotalMinutes > 2;
        }

        /// <summary>
        /// Adds the placeholder as the next row; with limparTela true it is the only row.
        /// </summary>
        private void CarregarGridVazia(bool limparTela)
        {
            if (limparTela)
                Registro_Limpar_Grid_Pedidos();
            var xButton = Registro_RetornarBotaoSemPedidos();
            if (xButton == null) return;

            RowDefinition gridRow = new RowDefinition();
            grdPedidos.RowDefinitions.Add(gridRow);

            grdPedidos.Children.Add(xButton);
            Grid.SetRow(xButton, grdPedidos.RowDefinitions.Count - 1);
            Grid.SetColumn(xButton, 0);
        }

        /// <summary>
        /// Shared by queries and redraws; limparTela false leaves rows in place so
        /// CarregarDadosGrid appends at most one.
        /// </summary>
        private void Registro_Carregar_Retorna_Pedidos_Tela(bool limparTela)
        {
            try
            {
                if (limparTela)
                    Registro_Limpar_Grid_Pedidos();
                CarregarDadosGrid();
            }
            catch (Exception ex)
            {
                EcommerceConfiguracao.LogEcommerce(ex, nameof(Registro_Carregar_Retorna_Pedidos_Tela));
            }
        }

        #endregion

        /// <summary>
        /// Same action as the F5 key.
        /// </summary>
        private void btnInformacaoEcommerce_Click(object sender, RoutedEventArgs e)
        {
            if (ctrlStatusServico.Visibility != Visibility.Visible)
            {
                ctrlStatusServico.Show(MensagemApi, IsEnableService);
            }
        }

        /// <summary>
        /// Shows the sync panel and routes keys to it when its visibility differs from this
        /// control's own; otherwise hides it without clearing Tag.
        /// </summary>
        private void btnSincronizarPedidos_Click(object sender, RoutedEventArgs e)
        {
            if (ctrlSincronizarPedidos.Visibility != Visibility)
            {
                ctrlSincronizarPedidos.Show();
                Tag = ctrlSincronizarPedidos;
            }
            else
            {
                ctrlSincronizarPedidos.Hide();
            }
        }

        /// <summary>
        /// Case-insensitive substring search over customer name, document, order code, reference
        /// and full delivery address, keeping only orders whose status is one of status; orders
        /// with no status are dropped. Example: the text ana matches a customer named Mariana. A
        /// null or empty input list comes back as is, and on any error the unfiltered list is
        /// returned.
        /// </summary>
        private List<IPedidoZenlenex> FiltrarVenda(List<IPedidoZenlenex> pedidos, params StatusPedidoEnum[] status)
        {
            try
            {
                if (pedidos.IsNullOrEmpty())
                    return pedidos;

                // The filter is upper-cased once, and each field is upper-cased before Contains,
                // which makes the match case-insensitive.
                string filtro = txtPesquisa.Text.ToUpper();
                return pedidos.Where(z => ((z.Cliente?.Nome?.ToUpper().Contains(filtro) ?? false) || (z.Cliente?.Documento?.ToUpper().Contains(filtro) ?? false) || (z.CodigoPedido?.ToUpper().Contains(filtro) ?? false) || (z.CodigoReferecia?.ToUpper().Contains(filtro) ?? false) || (z.EnderecoEntrega?.EnderecoCompleto?.ToUpper().Contains(filtro) ?? false)) && (z.TpStatusPedido.HasValue ? (status.Contains(z.TpStatusPedido.Value)) : false)).ToList();
            }
            catch (Exception ex)
            {
                Log.SalvarLogDia("Erro Filtrar Vendas ECommere: " + Code.Helper.Util.GetMessageException(ex));
                return pedidos;
            }
        }

        /// <summary>
        /// Each text change rebuilds the grid from scratch, so the first page is applied again to
        /// the filtered list.
        /// </summary>
        private void txtPesquisa_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                Registro_Limpar_Grid_Pedidos();
                CarregarDadosGrid();
            }
            catch (Exception ex)
            {
                Log.SalvarLogDia("Erro Filtrar Vendas do ECommere: " + Code.Helper.Util.GetMessageException(ex));
            }
        }
    }
}
