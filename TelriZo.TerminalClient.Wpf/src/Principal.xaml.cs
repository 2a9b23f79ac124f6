/*
 * Hosts one screen control at a time inside GridControles and picks it when the window loads, from
 * Configuracoes.TipoTerminal. Assigning TelaAtual empties the grid, builds the matching control,
 * sets the minimum window size and keeps the control in xControleTela. Window_KeyDown forwards
 * keys to that control, but only while Detalhes1 reports server communication. A status event from
 * Detalhes1 shows or hides the GrdSemConexao overlay. The window is opened through Show(Window,
 * bool?), which makes it the main window and then, after a short delay, closes or hides the
 * calling window on the UI thread.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using TelriZo.TerminalClient.Wpf.Main;
using TelriZo.TerminalClient.Wpf.Code;
using TelriZo.TerminalClient.Wpf.Code.Models.Terminal;
using Zenlenex_Framework.Util;

namespace TelriZo.TerminalClient.Wpf
{
    /// <summary>
    /// Interaction logic for Principal.xaml
    /// </summary>
    public partial class Principal : Window
    {
        #region Propriedades
        /// <summary>
        /// The initializer does not run the setter, so no screen control exists until Window_Loaded
        /// assigns TelaAtual.
        /// </summary>
        private TpTelaAtual _TelaAtual = TpTelaAtual.PreVenda;
        private TpTelaAtual TelaAtual
        {
            get { return _TelaAtual; }
            set
            {
                _TelaAtual = value;

                // The grid and xControleTela are reset before anything is built. If a constructor
                // below throws, the window is left with no screen at all, not the previous one,
                // and Window_KeyDown then has nothing to forward to.
                GridControles.Children.Clear();
                xControleTela = null;
                Detalhes1.BtnBiometria.Visibility = Visibility.Collapsed;

                if (TelaAtual == TpTelaAtual.PreVenda)
                {
                    MinWidth = 800;
                    MinHeight = 600;
                    // Unlike the other branches, this one has no try, so an exception from the
                    // PreVenda constructor propagates out of the setter to whoever assigned
                    // TelaAtual.
                    PreVenda xPreVenda = new PreVenda(this);
                    GridControles.Children.Add(xPreVenda);
                    xControleTela = xPreVenda;
                    Detalhes1.BtnBiometria.Visibility = Visibility.Collapsed;
                }
                else if (TelaAtual == TpTelaAtual.VisualizacaoSetor)
                {
                    try
                    {
                        MinWidth = 640;
                        MinHeight = 480;
                        Setores xSetores = new Setores(this, Detalhes1);
                        GridControles.Children.Add(xSetores);
                        xControleTela = xSetores;
                        Detalhes1.BtnBiometria.Visibility = Visibility.Collapsed;
                    }
                    catch (Exception xError)
                    {
                        // After this message TelaAtual already holds the new value while the grid
                        // stays empty.
                        Configuracoes.MostrarMensagem("Ocorreu um erro", xError.Message, Mensagem.TpMensagem.Erro);
                    }
                }
                else if (TelaAtual == TpTelaAtual.Terminal)
                {
                    try
                    {
                        MinWidth = 800;
                        MinHeight = 600;
                        Terminal xTerminal = new Terminal(this);
                        GridControles.Children.Add(xTerminal);
                        xControleTela = xTerminal;
                        Detalhes1.BtnBiometria.Visibility = Visibility.Collapsed;
                    }
                    catch (Exception xError)
                    {
                        Configuracoes.MostrarMensagem("Ocorreu um erro", xError.Message, Mensagem.TpMensagem.Erro);
                    }
                }
                else if (TelaAtual == TpTelaAtual.AtendimentoBalanca)
                {
                    try
                    {
                        MinWidth = 800;
                        MinHeight = 600;
                        AtendimentoBalanca xAtendimentoBalanca = new AtendimentoBalanca(this);
                        GridControles.Children.Add(xAtendimentoBalanca);
                        xControleTela = xAtendimentoBalanca;
                        Detalhes1.BtnBiometria.Visibility = Visibility.Collapsed;
                    }
                    catch (Exception xError)
                    {
                        Configuracoes.MostrarMensagem("Ocorreu um erro", xError.Message, Mensagem.TpMensagem.Erro);
                    }
                }
            }
        }
        /// <summary>
        /// Typed as UserControl, so Window_KeyDown casts it back to the concrete type that
        /// TelaAtual implies. It is null when no screen was built.
        /// </summary>
        private UserControl xControleTela { get; set; }
        #endregion

        #region Funções para fazer a tela funcionar

        /// <summary>
        /// Função obsoleta que mostra esta tela. O uso correto é o método Show do Window Pai ou via Função Show nesta classe com o WindowXaml de pai mencionado
        /// Lançar Exception apontando o uso incorreto
        /// </summary>
        public new void Show()
        {
            // Because this uses new rather than override, the throw only happens for calls through
            // a Principal-typed reference. A call through a Window reference still reaches
            // Window.Show.
            throw new Exception("Utilize o Metodo Show");
        }


        /// <summary>
        /// Mostra a tela atual. Função Show da janela pai em conjunto com mecanismos de visualização de tela
        /// </summary>
        /// <param name="xWindow">Janela Pai. A janela que mostrar esta tela</param>
        /// <param name="xClose">Se irá ou não fecha tela pai</param>
        public void Show(Window xWindow, bool? xClose)
        {
            try
            {
                /// Tela da aplicação e janea que mostrou esta tela
                Application.Current.MainWindow = this;
                // The owner is always Configuracoes.FrmInicial, not the xWindow argument.
                Owner = Configuracoes.FrmInicial;

                // Mostrar como Padrão da janela atual
                base.Show();
                Activate();
                WindowState = Configuracoes.StatusTela;
                Focus();

                // Mostrar Detalhes
                Detalhes1.PreencheDados();

                ///Thread para esperar o termino da inicialização desta tela antes de tomar as outras ações
                Thread xShowNewWindow = new Thread(() =>
                {
                    // The 50 ms pause lets this window finish appearing before the caller window
                    // disappears. BeginInvoke is needed because Close and Hide must run on the
                    // dispatcher thread, not on this worker thread.
                    Thread.Sleep(50);
                    // The two conditions below are complementary, so a non-null xWindow is either
                    // closed or hidden, never both, and a null xWindow is left untouched.
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // Decidir a close da tela antiga
                        if (xWindow != null && Converte.ToBoolean(xClose))
                        {
                            xWindow.Close();
                        }

                        // Decidir a show da tela antiga
                        if (xWindow != null && !Converte.ToBoolean(xClose))
                        {
                            xWindow.Hide();
                        }
                    }));
                });
                // The thread is not joined, so Show returns before the caller window is closed or
                // hidden.
                xShowNewWindow.Start();
            }
            catch (Exception xError)
            {
                Log.SalvarLog(xError.Message);
                Configuracoes.MostrarMensagem("Exibir Tela", "Houve um problema para Exibir a tela.\n\nDetalhe:" + xError.Message, Mensagem.TpMensagem.Erro, new string[] { "OK" }, "OK", Principal.GetWindow(this), true, true);
            }
        }
        #endregion

        #region Construção Tela

        /// <summary>
        /// Configuração da tela
        /// </summary>
        public Principal()
        {
            // InitializeComponent must come first so that Detalhes1 exists before its colors are
            // set and its event is subscribed.
            InitializeComponent();
            Configuracoes.AlterarRenderizacao(this);
            Configuracoes.Cor_Terminal.InicializarCores(this);
            Configuracoes.Cor_Terminal.InicializarCores(Detalhes1);
            Detalhes1.OnStatusServerChanged += Detalhes1_OnStatusServerChanged;
        }

        private void Detalhes1_OnStatusServerChanged()
        {
            try
            {
                // Marshals the visibility change onto the dispatcher, whichever thread raised the
                // event.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The overlay is visible exactly when ComunicacaoServidor is false.
                    if (Detalhes1.ComunicacaoServidor)
                    {
                        GrdSemConexao.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        GrdSemConexao.Visibility = Visibility.Visible;
                    }
                }));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Alt+F4 is marked handled only inside this branch, so while communication is down this
        /// handler does not suppress it.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // Se tiver comunicação disponível permite a movimentação caso contrário bloqueia tudo
            if (Detalhes1.ComunicacaoServidor)
            {
                // Disparar função para verificar se esta no terminal e se alt esta pressionado
                if (e.Key == Key.System && e.SystemKey == Key.F4)
                {
                    // Alt+F4 arrives as Key.System with SystemKey F4. Marking it handled stops the
                    // window from closing.
                    e.Handled = true;
                }
                else if (xControleTela == null)
                {
                    // No screen control was created, so there is nothing to forward the key to.
                }
                else if (TelaAtual == TpTelaAtual.Terminal)
                {
                    ((Terminal)xControleTela).Control_KeyDown(sender, e);
                }
                else if (TelaAtual == TpTelaAtual.PreVenda)
                {
                    ((PreVenda)xControleTela).Control_KeyDown(sender, e);
                }
                else if (TelaAtual == TpTelaAtual.VisualizacaoSetor)
                {
                    ((Setores)xControleTela).Control_KeyDown(sender, e);
                }
                else if (TelaAtual == TpTelaAtual.AtendimentoBalanca)
                {
                    ((AtendimentoBalanca)xControleTela).Control_KeyDown(sender, e);
                }
            }
        }

        private void Form_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e.ChangedButton == MouseButton.Left)
                {
                    // DragMove throws when the left button is no longer pressed, so the empty
                    // catch below absorbs that case.
                    DragMove();
                }
            }
            catch { }
        }
        #endregion

        #region Funções dos botões
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // TipoTerminal is an int, so each comparison casts the TpTerminal member.
            if (Configuracoes.TipoTerminal == (int)TpTerminal.Terminal)
                TelaAtual = TpTelaAtual.Terminal;
            else if (Configuracoes.TipoTerminal == (int)TpTerminal.Setores)
                TelaAtual = TpTelaAtual.VisualizacaoSetor;
            else if (Configuracoes.TipoTerminal == (int)TpTerminal.PreVenda)
                TelaAtual = TpTelaAtual.PreVenda;
            else if (Configuracoes.TipoTerminal == (int)TpTerminal.Balanca)
                TelaAtual = TpTelaAtual.AtendimentoBalanca;
            else
            {
                // With an unrecognized terminal type no screen is built here, and the Login window
                // is shown with this window passed as its parent.
                Login guru_Login = new Login();
                guru_Login.Show(Principal.GetWindow(this), true);
            }
        }
        #endregion

        /// <summary>
        /// Private to this window. It only selects which control the TelaAtual setter builds and
        /// how Window_KeyDown casts it.
        /// </summary>
        private enum TpTelaAtual
        {
            PreVenda,
            VisualizacaoSetor,
            Terminal,
            AtendimentoBalanca
        }
    }
}
