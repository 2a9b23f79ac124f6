/*
 * Runs the terminal's login window: it shows a clock, the server connection state and optional
 * on-screen keyboard, and lets an operator open a session panel and log in by typing a user name
 * and password, by swiping a card that types a prefixed code, or with a fingerprint reader. Every
 * path ends in Registro_VerificarLogin, which validates through Configuracoes and, on success,
 * stops the fingerprint thread and replaces this window with Principal. Registro_ControlarPnlLogin
 * is the gate for opening the panel: it checks the server version and connection first, and on
 * scale terminals it tries an automatic login. Events from the fingerprint device and the
 * server-status control are passed through the Dispatcher before they touch controls.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using TelriZo.TerminalClient.Wpf;
using TelriZo.TerminalClient.Wpf.Code;
using TelriZo.TerminalClient.Wpf.Code.Models.Usuario;
using TelriZo.TerminalClient.Wpf.Code.Models.Terminal;
using Zenlenex_Framework.Util;
using System.Windows.Threading;
using System.Windows.Interop;
using Zenlenex_Framework.WPF.Toolkit;
using WindowsInput;
using Zenlenex_AccessControl.Code;
using Zenlenex_AccessControl.Code.Model;

namespace TelriZo.TerminalClient.Wpf
{
    /// <summary>
    /// Interaction logic for Login.xaml
    /// </summary>
    public partial class Login : Window
    {
        /// <summary>
        /// Fingerprint reader wrapper; set to null when no device is plugged in, so every use
        /// outside the constructor has to tolerate null.
        /// </summary>
        BiometriaDevice<BiometriaZenlenex> XBio;
        /// <summary>
        /// Name used as both user and password for the automatic login on scale terminals; filled
        /// from Configuracoes.NomeUsuario when Enter opens the panel.
        /// </summary>
        private string AutenticacaoTerminalBalanca { get; set; }

        /// <summary>
        /// Hides Window.Show so that callers must go through Show(Window), which resets the session
        /// state and disposes of the previous screen.
        /// </summary>
        public new void Show()
        {
            throw new Exception("Utilize o Metodo Show");
        }
        /// <summary>
        /// Shows Login and closes xWindow, as the other screens do when they go back to Login.
        /// </summary>
        public void Show(Window xWindow)
        {
            Show(xWindow, true);
        }
        /// <summary>
        /// Clears the current user, makes this the main window and refreshes the details, then
        /// shows Login with the panel closed and the configured window state. After a 50 ms
        /// background wait it queues work on the UI thread that hides the initial form and closes
        /// xWindow when xClose converts to true, or hides it otherwise, so the previous window goes
        /// away only after Login is on screen.
        /// </summary>
        public void Show(Window xWindow, Nullable<bool> xClose)
        {
            Configuracoes.Usuario = string.Empty;
            Application.Current.MainWindow = this;

            Detalhes1.PreencheDados();
            Registro_ControlarPnlLogin(false, false);
            UpdateLayout();

            Application.Current.MainWindow = this;
            base.Show();
            this.Activate();
            this.WindowState = Configuracoes.StatusTela;
            this.Focus();

            new System.Threading.Thread(() =>
            {
                System.Threading.Thread.Sleep(50);

                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    Configuracoes.FrmInicial.Hide();
                    
                    if (xWindow != null && Zenlenex_Framework.Util.Converte.CBool(xClose))
                        xWindow.Close();

                    if (xWindow != null && !Zenlenex_Framework.Util.Converte.CBool(xClose))
                        xWindow.Hide();

                }));
            }).Start();
        }

        /// <summary>
        /// Builds the window in a fixed order: it applies colours, subscribes to keyboard and
        /// server-status events, starts the clock and syncs the connection state, and only then
        /// probes the fingerprint reader.
        /// </summary>
        public Login()
        {
            InitializeComponent();
            Configuracoes.AlterarRenderizacao(this);
            CodCartaoLogin = string.Empty;
            RenderOptions.ProcessRenderMode = System.Windows.Interop.RenderMode.SoftwareOnly;
            Configuracoes.Cor_Terminal.InicializarCores(this);
            Configuracoes.Cor_Terminal.InicializarCores(Detalhes1);
            Configuracoes.Cor_Terminal.InicializarCores(TecladoCompletoGeral);
            Tag = this;

            Registro_ControlarPnlLogin(false);

            #region Adicionar Cor nas Imagens

            Configuracoes.Cor_Terminal.ImageSecundaria_Loaded(ImgLogin, null);
            Configuracoes.Cor_Terminal.ImageSecundaria_Loaded(ImgBiometria, null);
            Configuracoes.Cor_Terminal.ImageSecundaria_Loaded(ImgBiometriaSessao, null);
            Configuracoes.Cor_Terminal.ImageSecundaria_Loaded(ImgConfigs, null);
            Configuracoes.Cor_Terminal.ImageSecundaria_Loaded(ImgSair, null);

            ImgLogin.Loaded += Configuracoes.Cor_Terminal.ImagePrimaria_Loaded;
            ImgBiometria.Loaded += Configuracoes.Cor_Terminal.ImagePrimaria_Loaded;

            ImgConfigs.Loaded += Configuracoes.Cor_Terminal.ImageSecundaria_Loaded;
            ImgSair.Loaded += Configuracoes.Cor_Terminal.ImageSecundaria_Loaded;

            #endregion

            Detalhes1.AbrirTeclado += Detalhes1_AbrirTeclado;
            Detalhes1.OnStatusServerChanged += Detalhes1_OnStatusServerChanged;
            TecladoCompletoGeral.OnRecolherTeclado += TecladoCompletoGeral_OnRecolherTeclado;

            // Null starts with the full keyboard hidden.
            MostrarTecladoVirtual(null);


            // One-second timer for the clock text; the direct call below fills the clock at once
            // instead of after the first tick.
            DispatcherTimer tmrRelogio = new DispatcherTimer();
            tmrRelogio.Tick += TmrRelogio_Tick;
            tmrRelogio.Interval = new TimeSpan(0, 0, 0, 1);
            tmrRelogio.Start();
            TmrRelogio_Tick(null, null);


            Tag = null;
            Registro_ControlarPnlLogin(false);
            Detalhes1_OnStatusServerChanged();
            #region Leitor Biometrico

            // If the reader is plugged in, verification starts for the store's CNPJ and both
            // fingerprint panels are shown; otherwise XBio is dropped and the panels are hidden.
            // Any exception is swallowed, so a failing reader never stops the login window from
            // opening.
            try
            {
                XBio = new BiometriaDevice<BiometriaZenlenex>();
                XBio.OnCallback += CallbackBiometria;
                XBio.OnSucesso += SucessoBiometria;
                XBio.OnDispositivoConectado += DeviceBiometriaReady;
                XBio.OnComunicacaoApi += ComunicacaApi;

                if (XBio.DispositivoPlugado())
                {
                    XBio.LigarVerificao(Configuracoes.CnpjLoja);

                    GridBiometria.Visibility = Visibility.Visible;
                    GridBiometriaSessao.Visibility = Visibility.Visible;
                }
                else
                {
                    XBio = null;
                    GridBiometria.Visibility = Visibility.Hidden;
                    GridBiometriaSessao.Visibility = Visibility.Hidden;
                }
            }
            catch { }

            #endregion 
        }

        #region Teclado

        /// <summary>
        /// Raised by the keyboard's own collapse button; false hides the keyboard and leaves
        /// Detalhes1's keyboard button available.
        /// </summary>
        void TecladoCompletoGeral_OnRecolherTeclado()
        {
            MostrarTecladoVirtual(false);
        }
        /// <summary>
        /// Always resets to the hidden layout first. Only when the virtual keyboard is enabled and
        /// xExibir has a value does it go further: true opens the keyboard row with a minimum of
        /// 30% of the window height and a maximum of the height minus 410, sized to 200*width/600 +
        /// 20 px (a 1200 px wide window gives 420 px). The final call overrides the earlier
        /// ExibirTeclado calls, so Detalhes1 shows its keyboard button exactly when the full
        /// keyboard is hidden.
        /// </summary>
        private void MostrarTecladoVirtual(Nullable<bool> xExibir)
        {
            BrdTecladoCompletoGeral.Visibility = Visibility.Hidden;
            SplitterTecladoHorizontal.Visibility = Visibility.Hidden;
            RowTeclado.MinHeight = 0;
            RowTeclado.MaxHeight = 0;

            Detalhes1.ExibirTeclado(false);

            if (Configuracoes.TecladoVirtual && xExibir.HasValue)
            {
                if (xExibir.Value)
                {
                    Detalhes1.ExibirTeclado(false);
                    SplitterTecladoHorizontal.Visibility = Visibility.Visible;
                    BrdTecladoCompletoGeral.Visibility = Visibility.Visible;
                    RowTeclado.MinHeight = (this.ActualHeight * 30) / 100;
                    RowTeclado.MaxHeight = this.ActualHeight - 410;

                    int xHeight = Converte.CInt((200 * this.ActualWidth) / 600);
                    xHeight = xHeight + 20;
                    RowTeclado.Height = new GridLength(xHeight, GridUnitType.Pixel);
                }
                else
                    Detalhes1.ExibirTeclado(true);

                TecladoCompletoGeral.Registro_Preencher(true);
            }

            Detalhes1.ExibirTeclado(BrdTecladoCompletoGeral.Visibility != Visibility.Visible);
        }
        /// <summary>
        /// Toggles the full keyboard: opens it when hidden and closes it when shown.
        /// </summary>
        void Detalhes1_AbrirTeclado()
        {
            MostrarTecladoVirtual(BrdTecladoCompletoGeral.Visibility != Visibility.Visible);
        }
        #endregion
        #region Eventos do Biometrico
        /// <summary>
        /// A recognised fingerprint logs in with the reader's login and an empty password; xKeyDown
        /// is false, so failures show only in the text fields, not in a message box.
        /// </summary>
        void SucessoBiometria(BiometriaZenlenex xCredenciais)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                Registro_VerificarLogin(xCredenciais.Login, "", false, true);
            }));
        }
        /// <summary>
        /// API-type callbacks restore the prompt text; every other type shows the error text in
        /// both fingerprint panels.
        /// </summary>
        void CallbackBiometria(string xError, TipoCalback TipoCallback)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {

                if (TipoCallback == TipoCalback.TipoApi)
                {

                    TxtRetornoBiometria.Text = "Coloque o dedo no sensor para logar por biometria";
                    TxtRetornoBiometriaSessao.Text = "Coloque o dedo no sensor para logar por biometria";

                }
                else
                {
                    TxtRetornoBiometria.Text = xError;
                    TxtRetornoBiometriaSessao.Text = xError;
                }
            }));
        }
        void ComunicacaApi(string xMensagem)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                TxtRetornoBiometria.Text = xMensagem;
                TxtRetornoBiometriaSessao.Text = xMensagem;
                
            }));
        }


        void DeviceBiometriaReady()
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                TxtRetornoBiometria.Text = "Coloque o dedo no sensor para logar por biometria";
                TxtRetornoBiometriaSessao.Text = "Coloque o dedo no sensor para logar por biometria";
            }));
        }

        #endregion
        #region Eventos da Tela

        /// <summary>
        /// Enter in the user field moves focus to the password instead of submitting.
        /// </summary>
        private void TxtUsuario_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                TxtSenha.Focus();
                e.Handled = true;
            }
        }

        void TmrRelogio_Tick(object sender, EventArgs e)
        {
            TxtRelogio.Text = DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");
        }
       
        /// <summary>
        /// Enter in the password field submits the typed credentials, the same as the Entrar
        /// button.
        /// </summary>
        private void TxtSenha_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.BtnEntrar_Click(null, null);
                e.Handled = true;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Configuracoes.OcultarCarregando();

        }

        /// <summary>
        /// DragMove is only valid while the left button is held, so the call is guarded and any
        /// exception is swallowed.
        /// </summary>
        private void Form_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e.ChangedButton == MouseButton.Left)
                    DragMove();
            }
            catch { }
        }
        private void BtnCancelar_Click(object sender, RoutedEventArgs e)
        {
            Registro_ControlarPnlLogin(false);
        }
        private void BtnEntrar_Click(object sender, RoutedEventArgs e)
        {
            Registro_VerificarLogin(TxtUsuario.Text, TxtSenha.Password, false);
        }

        private void BtnIniciarSessao_Click(object sender, RoutedEventArgs e)
        {
            Registro_ControlarPnlLogin(true);
        }

        /// <summary>
        /// The application closes only when the answer is "Sim"; any other reply leaves the
        /// terminal running.
        /// </summary>
        private void BtnSair_Click(object sender, RoutedEventArgs e)
        {
            if (Configuracoes.MostrarMensagem("Finalizar", "Deseja realmente sair do Terminal de Venda?", Mensagem.TpMensagem.Pergunta, new string[] { "Sim", "Não" }, "Não") == "Sim")
                Configuracoes.FecharProjeto();
        }

        /// <summary>
        /// Re-entrancy flag for Window_KeyDown: a key event that arrives while a previous one is
        /// still running is ignored. The finally block clears it on every exit path.
        /// </summary>
        bool Executando = false;
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (Executando)
                return;

            try
            {

                Executando = true;
                // Alt+F4 is swallowed so the window cannot be closed from the keyboard. F12 and
                // F10 act whatever the connection state is.
                if (e.Key == Key.System && e.SystemKey == Key.F4)
                {
                    e.Handled = true;
                    return;
                }
                else if (e.Key == Key.F12)
                {
                    BtnSair_Click(sender, null);
                    return;
                }
                else if (e.Key == Key.F10 || e.SystemKey == Key.F10)
                {
                    BtnConfiguracoes_Click(sender, null);
                    return;
                }
                else if (GrdSemConexao.Visibility == System.Windows.Visibility.Collapsed)
                {
                    if (e.Key == Key.Escape && SelecionarSessao.Visibility != Visibility.Collapsed)
                    {
                        Registro_ControlarPnlLogin(false);
                        CodCartaoLogin = string.Empty;
                        return;
                    }

                    if (e.Key == Key.Return || e.Key == Key.Return)
                    {
                        // A card reader types its code followed by Enter. When the buffered code
                        // holds the prefix and a dash, the part after the first character of the
                        // prefix is split at the dash into user and password. For example, with
                        // prefix ";" the code ";abc-123" gives user "abc" and password "123".
                        // These are validated with xKeyDown true, so failures also raise a message
                        // box.
                        if (CodCartaoLogin.IndexOf(Configuracoes.PrefixoLoginCartao) > -1 &&
                        CodCartaoLogin.IndexOf("-") > -1 && Configuracoes.PrefixoLoginCartao.Length > 0)
                        {
                            string xSubstring = CodCartaoLogin.Substring(CodCartaoLogin.IndexOf(Configuracoes.PrefixoLoginCartao) + 1);
                            string xUsuario = xSubstring.Substring(0, xSubstring.IndexOf("-"));
                            string xSenha = xSubstring.Substring(xSubstring.IndexOf("-") + 1);

                            Registro_VerificarLogin(xUsuario, xSenha, true);
                            CodCartaoLogin = string.Empty;
                        }
                        else if (e.Key == Key.Return && SelecionarSessao.Visibility == Visibility.Collapsed)
                        {
                            if (Configuracoes.TipoTerminal == (int)TpTerminal.Balanca)
                            {

                                AutenticacaoTerminalBalanca = Configuracoes.NomeUsuario;

                                Registro_ControlarPnlLogin(true);

                                CodCartaoLogin = string.Empty;
                                return;
                            }

                            Registro_ControlarPnlLogin(true);
                            CodCartaoLogin = string.Empty;
                        }
                    }
                    else if (Configuracoes.PrefixoLoginCartao.Length > 0)
                    {
                        CodCartaoLogin = Configuracoes.RetornaStringControle(CodCartaoLogin, e, false, false);
                    }
                }
            }
            finally
            {
                Executando = false;
            }
        }

        /// <summary>
        /// Characters collected from the keyboard while waiting for a card swipe; cleared after
        /// each Enter that uses them and on Escape.
        /// </summary>
        string CodCartaoLogin { get; set; }
        #endregion
        #region Metodos

        /// <summary>
        /// Opens the settings screen only if the typed text equals a value built from the current
        /// day plus month and the current hour plus 10; any other answer does nothing. The settings
        /// screen is shown with true, so it closes Login in the same way that Show(Window, true)
        /// closes the previous window.
        /// </summary>
        private void BtnConfiguracoes_Click(object sender, RoutedEventArgs e)
        {
            string xSenhaSync = "@" + (DateTime.Now.Day + DateTime.Now.Month).ToString() + (DateTime.Now.Hour + 10).ToString();
            string Senha = Configuracoes.MostrarMensagem("Alterar Configurações", "Informe a Senha Sync para alterar as Configurações deste Ponto de Venda", Mensagem.TpMensagem.Pergunta, new string[] { "OK", "TextBox" }, "", this);

            if (Senha == xSenhaSync)
            {

                TelaConfiguracoes TelaDeConfiguracoes = new TelaConfiguracoes();
                TelaDeConfiguracoes.Show(this, true);

            }

        }

        /// <summary>
        /// Tries to log in using the stored scale user name as both user and password. The retry
        /// depends on RetNumero of a fresh Configuracoes instance, not on the result of the first
        /// call.
        /// </summary>
        private void LoginAutomatico()
        {
            Configuracoes xConfiguracoes = new Configuracoes();

            Registro_VerificarLogin(AutenticacaoTerminalBalanca, AutenticacaoTerminalBalanca, false);

            if (xConfiguracoes.RetNumero != 0)
            {
                Registro_VerificarLogin(AutenticacaoTerminalBalanca, AutenticacaoTerminalBalanca, false);
                return;
            }

        }
        /// <summary>
        /// Stops the fingerprint verification thread when the window closes, showing a loading
        /// indicator while it stops.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            TelriZo.TerminalClient.Wpf.Code.Configuracoes.MostrarCarregando("Fechando", "Parando Verificação Biometria");

            if (XBio != null)
                XBio.DesligarThread();

            TelriZo.TerminalClient.Wpf.Code.Configuracoes.OcultarCarregando();
        }
        #endregion
        /// <summary>
        /// Queued on the Dispatcher because the server-status event may come from another thread.
        /// When the connection is lost, it shows the no-connection grid, hides the start button and
        /// closes the session panel, which also disables card handling in Window_KeyDown.
        /// </summary>
        private void Detalhes1_OnStatusServerChanged()
        {
            try
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (Detalhes1.ComunicacaoServidor == true)
                    {
                        GrdSemConexao.Visibility = Visibility.Collapsed;
                        BtnIniciarSessao.Visibility = Visibility.Visible;
                        BtnIniciarSessao.IsEnabled = true;
                    }
                    else
                    {
                        BtnIniciarSessao.Visibility = Visibility.Collapsed;
                        GrdSemConexao.Visibility = Visibility.Visible;
                        Registro_ControlarPnlLogin(false, true);
                        BtnIniciarSessao.IsEnabled = true;
                    }
                }));
            }
            catch { }
        }
        private void Registro_Limpar()
        {
            this.TxtSenha.Password = string.Empty;
            this.TxtUsuario.Text = string.Empty;
            this.TxtRetorno.Text = string.Empty;
        }
        /// <summary>
        /// Opening is refused if the version prompt is cancelled or the server is unreachable; in
        /// the second case the user is offered the settings screen. Both opening and closing clear
        /// the fields, and only opening focuses the user box and requests the keyboard.
        /// </summary>
        public void Registro_ControlarPnlLogin(bool Mostrar, bool Display = true)
        {
            if (Mostrar)
            {
                if (!ValidarVersao()) return;
               
                if (Detalhes1.ComunicacaoServidor == false)
                {

                    if (TelriZo.TerminalClient.Wpf.Code.Configuracoes.MostrarMensagem("Servidor não Encontrado", "O Servidor do Serviço de Terminal não foi Localizado. Deseja verificar as configurações agora?", Mensagem.TpMensagem.Pergunta, new string[] { "Sim", "Não" }, "Sim") == "Sim")
                        BtnConfiguracoes_Click(null, null);
                    return;
                }

                // Scale terminals attempt the automatic login before the panel is shown, whenever
                // a stored name is present.
                if (Configuracoes.TipoTerminal == (int)TpTerminal.Balanca)
                {
                    if (AutenticacaoTerminalBalanca != "")
                    {
                        LoginAutomatico();
                    }
                }

                SelecionarSessao.Visibility = System.Windows.Visibility.Visible;
                Registro_Limpar();
                this.TxtUsuario.Focus();
                MostrarTecladoVirtual(true);
               
            }
            else
            {
                SelecionarSessao.Visibility = System.Windows.Visibility.Collapsed;
                MostrarTecladoVirtual(null);
                Registro_Limpar();
            }
        }
        /// <summary>
        /// Shared validation for typed, card and fingerprint logins. ValidarSenha reports failure
        /// text through RetTexto, and the loading indicator is hidden on both the success path and
        /// the exception path.
        /// </summary>
        private void Registro_VerificarLogin(string xUsuario, string xSenha, bool xKeyDown, bool IsFromBiometria = false)
        {
            try
            {
                Configuracoes.MostrarCarregando("Validando Login", "Estamos verificando se o Usuário e Senha informado é Válido");

                Code.Configuracoes xCodeConfiguracoes = new Code.Configuracoes();

                Code.Models.Usuario.UsuarioTerminal xUser = null;
                if (!xCodeConfiguracoes.ValidarSenha(xUsuario, xSenha, true, out xUser, IsFromBiometria))
                {
                    if (xKeyDown)
                        Configuracoes.MostrarMensagem("Validação de Login", xCodeConfiguracoes.RetTexto, Mensagem.TpMensagem.Alerta, new string[] { "OK" }, "OK");

                    TxtRetorno.Text = xCodeConfiguracoes.RetTexto;

                    TxtUsuario.Focus();

                    // After a failed fingerprint match the reader is stopped, then restarted 3 s
                    // later on the UI thread, so the message stays readable and the same finger is
                    // not re-read straight away.
                    if(IsFromBiometria)
                    {
                        TxtRetornoBiometriaSessao.Text = xCodeConfiguracoes.RetTexto;
                        XBio.DesligarThread();

                        new System.Threading.Tasks.Task(() =>
                        {
                            System.Threading.Thread.Sleep(3000);

                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                XBio.LigarVerificao(Configuracoes.CnpjLoja);
                            }));
                        }).Start();
                    }
                }
                else
                {
                    // On success the reader thread is stopped before Principal opens;
                    // Principal.Show(this, true) closes Login.
                    if (XBio != null) XBio.DesligarThread();

                    Principal xFrmPrincipal = new Principal();
                    xFrmPrincipal.Show(this, true);
                }

                Configuracoes.OcultarCarregando();
            }
            catch (Exception ex)
            {
                Configuracoes.OcultarCarregando();
                Configuracoes.MostrarMensagem("Validação de Login", ex.Message, Mensagem.TpMensagem.Alerta, new string[] { "OK" }, "OK");
            }
        }
        /// <summary>
        /// Servers below the fixed version number trigger a warning. The dialog is shown again
        /// whenever it returns "COMMAND_EXIT", so a button must be chosen; "Cancelar" blocks
        /// opening the panel and "Continuar" allows it.
        /// </summary>
        private bool ValidarVersao()
        {
            if (Configuracoes.VersaoTerminalServer < 40000094)
            {
                string[] xbtns = new string[] { "Cancelar", "Continuar" };
                string Resposta = "";
                do
                {
                    Resposta = Configuracoes.MostrarMensagem("Verificação de Versão", "A versão do servidor é uma versao inferior da versao atual do terminal, isso pode acarretar problemas de compatibilidade, atualize a versao do servidor no PDV.", Mensagem.TpMensagem.Alerta, xbtns, xbtns[0]);
                }
                while (Resposta == "COMMAND_EXIT");
                if (Resposta == xbtns[0])
                    return false;
                return true;
            }
            return true;
        }
        /// <summary>
        /// Reapplies colours and image tints to the window and its details, then refreshes the
        /// details data, so a screen can update Login after settings change without rebuilding it.
        /// </summary>
        public void AtualizarConfigsTela()
        {
            Configuracoes.Cor_Terminal.InicializarCores(this);
            Configuracoes.Cor_Terminal.InicializarCores(Detalhes1);

            Configuracoes.Cor_Terminal.ImageSecundaria_Loaded(ImgSair, null);
            Configuracoes.Cor_Terminal.ImageSecundaria_Loaded(ImgConfigs, null);
            Configuracoes.Cor_Terminal.ImagePrimaria_Loaded(ImgLogin, null);
            Configuracoes.Cor_Terminal.ImagePrimaria_Loaded(ImgBiometria, null);

            Detalhes1.PreencheDados();
        }
    }
}
