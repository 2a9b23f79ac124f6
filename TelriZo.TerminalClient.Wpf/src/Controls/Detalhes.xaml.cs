/*
 * Shows a status bar with the application version, the terminal server address and version, the
 * printer path, a server-connection indicator, and buttons that toggle the window between normal
 * and maximized and raise keyboard and biometric requests. A static background thread polls
 * Configuracoes.ValidarAtivacao about every 1.1 s and stores the result in ComunicacaoServidor,
 * which raises OnStatusServerChanged; the indicator colour is refreshed through the Dispatcher.
 * Once loaded, the control hooks its parent window's events to save size, position and state into
 * Configuracoes, and restores them on render and visibility changes. CarregandoTela keeps the
 * restore from being written back as a user change.
 */
using Zenlenex_PDV.Dispositivos;
using TelriZo.TerminalClient.Wpf.Code;
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace TelriZo.TerminalClient.Wpf.Controls
{
    public partial class Detalhes : UserControl
    {
        private bool comunicacaoservidor;
        public bool ComunicacaoServidor
        {
            get { return comunicacaoservidor; }
            set
            {
                // OnStatusServerChanged fires only when the stored value actually changes. It runs
                // on whichever thread sets the property, which is usually the polling thread.
                if (value != comunicacaoservidor)
                {
                    comunicacaoservidor = value;
                    OnStatusServerChanged?.Invoke();
                }
                comunicacaoservidor = value;
            }
        }

        #region =============== Propriedades ===============

        /// <summary>
        /// Static, so it is shared by every Detalhes instance. The polling loop keeps running only
        /// while this field refers to its own thread, so replacing or clearing it stops the loop.
        /// </summary>
        private static Thread ThVerificarServer { get; set; }

        /// <summary>
        /// Starts as Minimized so that the first Normal or Maximized state seen by
        /// Janela_StateChanged counts as a change and gets saved.
        /// </summary>
        private WindowState xUltimoStatus;

        /// <summary>
        /// Null while the control has no parent window, for example inside the constructor. Any
        /// exception from GetWindow is also turned into null.
        /// </summary>
        private Window Janela
        {
            get
            {
                try
                {
                    return Window.GetWindow(this);
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// True while Registro_CarregarPropriedades applies saved values, so the SizeChanged and
        /// LocationChanged events this causes are not saved again.
        /// </summary>
        private bool CarregandoTela { get; set; }

        #endregion

        #region =============== Eventos ===============

        public delegate void OnAbrirTeclado();
        public event OnAbrirTeclado AbrirTeclado;
        public delegate void OnAbrirBiometria();
        public event OnAbrirBiometria AbrirBiometria;

        public delegate void StatusServer();
        public event StatusServer OnStatusServerChanged;

        #endregion

        #region ================= Metodos =================

        /// <summary>
        /// Containner manipular a tela do tamanho minimo ate tela cheia
        /// </summary>
        public void ControlaWindow()
        {
            // Throws if the control is not hosted in a window, because Janela is then null.
            if (Janela.WindowState == WindowState.Maximized)
            {
                Janela.WindowState = WindowState.Normal;
            }
            else
            {
                Janela.WindowState = WindowState.Maximized;
            }
        }

        public void ExibirTeclado(bool? xExibirTeclado)
        {
            if (Configuracoes.TecladoVirtual)
            {
                // When xExibirTeclado is false, the button stays in its current visibility and
                // only dims to half opacity. Null hides it, and true shows it at full opacity.
                BtnTeclado.Opacity = 0.5;

                if (xExibirTeclado == null) { BtnTeclado.Visibility = Visibility.Collapsed; }
                else if (xExibirTeclado.Value && Configuracoes.TecladoVirtual)
                {
                    BtnTeclado.Visibility = Visibility.Visible;
                    BtnTeclado.Opacity = 1;
                }
            }
            else { BtnTeclado.Visibility = Visibility.Collapsed; }
        }

        public void PreencheDados()
        {
            try
            {
                if (Configuracoes.TecladoVirtual)
                {
                    BrdDetalhes.Height = 50;
                    BtnWindowState.Width = 40;
                    BtnWindowState.Height = 40;
                    BtnTeclado.Width = 40;
                    BtnTeclado.Height = 40;
                }

                //Pegar versao do Assembly
                var xAssembly = System.Reflection.Assembly.GetExecutingAssembly();
                var xVersao = xAssembly.GetName().Version;
                // The displayed revision has three digits, so any value above 999 is replaced by
                // 0. A file version containing a wildcard also forces 0.
                int xReversion = xVersao.Revision;
                string xLocation = string.Empty;
                try
                {
                    if (!string.IsNullOrEmpty(xAssembly.Location))
                    {
                        xLocation = System.Diagnostics.FileVersionInfo.GetVersionInfo(xAssembly.Location)?.FileVersion ?? string.Empty;
                    }
                }
                catch
                {

                }

                if (xLocation.Contains("*") || xReversion > 999)
                {
                    xReversion = 0;
                }

                //Montar versão exbida ao usuário.
                int xVersaoApp = Zenlenex_Framework.Util.Converte.CInt(xVersao.Major.ToString("0") + xVersao.Minor.ToString("00") + xVersao.Build.ToString("00") + xReversion.ToString("000"));

                Registro_PreencherComunicacao();

                try
                {
                    var xUri = new Uri(Configuracoes.TerminalServer);
                    TxtServidor.Text = xUri.Host + ": " + xUri.AbsolutePath.Replace("/", "");
                    TxtServidor.ToolTip = Configuracoes.TerminalServer;
                }
                catch
                {
                    TxtServidor.Text = "Não Configurado";
                    TxtServidor.ToolTip = "Não Configurado";
                }

                TxtImpressora.Text = string.IsNullOrEmpty(Configuracoes.CaminhoImpressora) ? "-" : Configuracoes.CaminhoImpressora;

                TxtVersaoApp.Text = xVersaoApp.ToString("0'.'00'.'00'.'000");
                // A server version of 0 means no version has been received and is shown as "Não
                // Conectado".
                TxtVersaoServer.Text = Configuracoes.VersaoTerminalServer == 0 ? "Não Conectado" : Configuracoes.VersaoTerminalServer.ToString("0'.'00'.'00'.'000");

                Janela_StateChanged(null, null);
            }
            catch
            {

            }
            // Runs even if the filling above throws. The saved window geometry is then applied.
            CarregandoTela = false;
            Registro_CarregarPropriedades();
        }
        #endregion

        private void Registro_PreencherComunicacao()
        {
            // The base colour is the Terciaria_Background resource darkened by 0.1. When
            // connected, it is hue-shifted by 270 and then darkened a further 0.2.
            var xCor = (SolidColorBrush)FindResource("Terciaria_Background");
            xCor = new SolidColorBrush(Configuracoes.Cor_Terminal.AdicionarBrightness(xCor.Color, (decimal)-0.1));
            if (ComunicacaoServidor)
            {
                xCor = new SolidColorBrush(Configuracoes.Cor_Terminal.AdicionarBrightness(Configuracoes.Cor_Terminal.AdicionarHue(xCor.Color, 270), (decimal)-0.2));
            }
            BrdServidor.Background = xCor;
        }

        #region ================= Construtores =================

        public Detalhes()
        {
            // This state must be set before Janela_StateChanged runs, and that method compares
            // against it.
            xUltimoStatus = WindowState.Minimized;
            InitializeComponent();

            #region ================= Cor Orta  =================

            Configuracoes.Cor_Terminal.InicializarCores(this);

            #endregion

            Grid_Detalhes.Margin = new Thickness(5, 5, 5, 0);

            //Caregamento de imagens
            ImgWindowStyle.Source = (ImageSource)new ImageSourceConverter().ConvertFrom(new Uri(@"pack://application:,,,/TelriZo.TerminalClient.Wpf;Component/Images/Restaurar.png"));
            Configuracoes.Cor_Terminal.ImageTerciaria_Loaded(ImgWindowStyle, null);

            // Here the control has no window yet, so this call does nothing. Window events are
            // hooked later in Detalhes_Loaded.
            Janela_StateChanged(null, null);
            this.Loaded += Detalhes_Loaded;
            ComunicacaoServidor = false;

            var inicial = true;

            #region ======== Verificar Teclado_Virtual ========          
            ImgTeclado.Loaded += Configuracoes.Cor_Terminal.ImageTerciaria_Loaded;
            #endregion
            BtnBiometria.Visibility = Visibility.Collapsed;
            // Passing true replaces any polling thread left by an earlier instance instead of
            // keeping it.
            VerificarServer(inicial);
        }

        private void VerificarServer(bool inicial)
        {
            // A later call with inicial false leaves an existing thread alone. With inicial true,
            // the old thread is cleared, and the 150 ms wait gives its loop time to see this and
            // exit.
            if (ThVerificarServer != null)
            {
                if (!inicial) return;

                ThVerificarServer = null;
                Thread.Sleep(150);
            }

            ThVerificarServer = new Thread(() =>
            {
                try
                {
                    int i = 0;
                    // The lambda captures inicial, so only the first pass calls ValidarAtivacao
                    // with true. The dispatched action then sets inicial to false.
                    while (ThVerificarServer == Thread.CurrentThread)
                    {
                        //Verifica se está na rede para exibir isso na tela.                    
                        ComunicacaoServidor = Configuracoes.ValidarAtivacao(inicial);

                        // The border must be painted on the UI thread. BeginInvoke queues the
                        // repaint without waiting for it.
                        Dispatcher.BeginInvoke(new Action(() =>
                        {
                            Registro_PreencherComunicacao();

                            if (inicial)
                            {
                                inicial = false;
                            }
                        }));

                        if (i % 5 == 0)
                        {
                            // Toggling twice leaves the value unchanged but raises
                            // OnStatusServerChanged twice. Listeners therefore get a notification
                            // every fifth pass (i = 0, 5, 10, …) even when the status is steady.
                            ComunicacaoServidor = !ComunicacaoServidor;
                            ComunicacaoServidor = !ComunicacaoServidor;
                        }

                        // With ii running 0 to 10, each pass sleeps 11 × 100 ms, about 1.1 s.
                        // Checking the static field between sleeps lets the loop stop within about
                        // 100 ms once it no longer holds this thread.
                        for (int ii = 0; ThVerificarServer == Thread.CurrentThread && ii <= 10; ii++)
                        {
                            Thread.Sleep(100);
                            // Exits the thread at once when the field was swapped during the
                            // sleep, without finishing the pass.
                            if (ThVerificarServer != Thread.CurrentThread) { return; }
                        }
                        i++;
                    }
                }
                catch
                {
                    // An exception from the check or the loop ends the thread with the indicator
                    // value set to false. Nothing restarts polling unless VerificarServer is
                    // called again.
                    ComunicacaoServidor = false;
                }
            });
            ThVerificarServer.IsBackground = true;
            ThVerificarServer.Start();
        }

        private void Registro_CarregarPropriedades()
        {
            // Setting the window properties below raises SizeChanged, LocationChanged and
            // StateChanged. The flag makes Registro_AlterarPropriedades ignore those events.
            CarregandoTela = true;
            try
            {
                if (Janela != null)
                {
                    Janela.WindowState = Configuracoes.StatusTela;
                    Janela.Width = Configuracoes.WidthTela;
                    Janela.Height = Configuracoes.HeightTela;
                    Janela.Top = Configuracoes.TopTela;
                    Janela.Left = Configuracoes.LeftTela;
                }
            }
            catch { }
            CarregandoTela = false;
        }

        private void Registro_AlterarPropriedades(SizeChangedEventArgs e)
        {
            // Minimized geometry is never saved, so a restore never reopens the window minimized.
            // When Janela is null, this line throws.
            if (!CarregandoTela && Janela.WindowState != WindowState.Minimized)
            {
                Configuracoes.WidthTela = Janela.Width;
                Configuracoes.HeightTela = Janela.Height;
                Configuracoes.StatusTela = Janela.WindowState;
                Configuracoes.TopTela = Janela.Top;
                Configuracoes.LeftTela = Janela.Left;
                // When called from SizeChanged, the new size carried by the event replaces the
                // Width and Height just read from the window.
                if (e != null)
                {
                    Configuracoes.WidthTela = e.NewSize.Width;
                    Configuracoes.HeightTela = e.NewSize.Height;
                }
            }
        }
        #endregion

        private void Detalhes_Loaded(object sender, RoutedEventArgs e)
        {
            // The window is only reachable after the control is loaded into it, so the
            // subscriptions are made here and not in the constructor.
            Janela.SizeChanged += Janela_SizeChanged;
            Janela.StateChanged += Janela_StateChanged;
            Janela.Closing += Janela_Closing;
            Janela.IsVisibleChanged += Janela_IsVisibleChanged;
            Janela.ContentRendered += Janela_ContentRendered;
            Janela.LocationChanged += Janela_LocationChanged;
        }

        void Janela_StateChanged(object sender, EventArgs e)
        {
            try
            {
                if (Janela != null)
                {
                    // Saves the geometry only when the state differs from the last one recorded.
                    // Repeated calls from render and visibility events therefore do not rewrite
                    // it.
                    if (Janela.WindowState != xUltimoStatus)
                    {
                        Janela.UpdateLayout();
                        Registro_AlterarPropriedades(null);
                        xUltimoStatus = Janela.WindowState;
                    }

                    // Tests the saved StatusTela rather than the live state. The line above
                    // normally updates it, but not while loading or when minimized.
                    if (Configuracoes.StatusTela != WindowState.Normal)
                    {
                        var xos = Environment.OSVersion;

                        // Version 6.1 and above matches Windows 7 or later. On those systems the
                        // window content gets a 7-pixel inset whenever the state is not Normal.
                        if (xos.Platform == PlatformID.Win32NT && (xos.Version.Major > 6 || (xos.Version.Major == 6 && xos.Version.Minor >= 1)))
                        {
                            ((FrameworkElement)Janela.Content).Margin = new Thickness(7);//identificar Windows 7 ou superior
                        }

                        Grid_Detalhes.Margin = new Thickness(5, 5, 5, 0);
                        ImgWindowStyle.Source = (ImageSource)new ImageSourceConverter().ConvertFrom(new Uri(@"pack://application:,,,/TelriZo.TerminalClient.Wpf;Component/Images/Restaurar.png"));
                    }
                    else
                    {
                        Grid_Detalhes.Margin = new Thickness(5, 5, 20, 0);
                        // In Normal state the button shows the maximize image, and the grid gets a
                        // wider right margin of 20. In other states it shows the restore image.
                        ImgWindowStyle.Source = (ImageSource)new ImageSourceConverter().ConvertFrom(new Uri(@"pack://application:,,,/TelriZo.TerminalClient.Wpf;Component/Images/Maximizar.png"));
                        ((FrameworkElement)Janela.Content).Margin = new Thickness(0);
                    }
                    // Reapplies the terminal colour to the image, since a new Source was just
                    // assigned.
                    Configuracoes.Cor_Terminal.ImageTerciaria_Loaded(ImgWindowStyle, null);
                }
            }
            catch
            { }
        }

        void Janela_LocationChanged(object sender, EventArgs e)
        {
            Registro_AlterarPropriedades(null);
        }

        void Janela_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Registro_AlterarPropriedades(e);
        }

        void Janela_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Restores the saved geometry first, then updates margins and icon for the resulting
            // state.
            Registro_CarregarPropriedades();
            Janela_StateChanged(null, null);
        }

        void Janela_ContentRendered(object sender, EventArgs e)
        {
            Registro_CarregarPropriedades();
            Janela_StateChanged(null, null);
        }

        void Janela_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        private void BtnWindowState_Click(object sender, RoutedEventArgs e)
        {
            ControlaWindow();
        }

        private void BtnTeclado_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing when no handler is attached. Opening the keyboard is left entirely to
            // the subscriber.
            AbrirTeclado?.Invoke();
        }

        private void BtnBiometria_Click(object sender, RoutedEventArgs e)
        {
            // The button is collapsed in the constructor, so this handler runs only if other code
            // makes it visible.
            if (AbrirBiometria != null)
            {
                AbrirBiometria?.Invoke();
            }
        }
    }
}
