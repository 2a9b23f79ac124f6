using System;
using System.Windows;
using TelriZo.TerminalClient.Wpf.Code;
using TelriZo.TerminalClient.Wpf.Code.Integracao;

namespace TelriZo.TerminalClient.Wpf
{
    /// <summary>
    /// First window (App.xaml StartupUri). It stays open and hidden for the whole run: it is the
    /// owner that Principal and the messages fall back to, and it keeps the application alive
    /// while Login, Principal and TelaConfiguracoes replace each other.
    /// </summary>
    public partial class Inicial : Window
    {
        /// <summary>
        /// Set by Reiniciar: the settings screen asked for a restart.
        /// </summary>
        private bool Reiniciando { get; set; }

        public Inicial()
        {
            InitializeComponent();
            Configuracoes.FrmInicial = this;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Only one terminal runs on the machine.
            Configuracoes.Registro_InicializarControleThreads();

            // Subscribed before ValidacaoInicial, whose Exit handler ends the process.
            Application.Current.Exit += Current_Exit;
            Configuracoes.ValidacaoInicial();

            Registro_CarregarConfiguracoes();
            ReinicializaPDV();
        }

        /// <summary>
        /// ZerarVariaveis creates the objects (ECommerce, ImpressaoPDF, ZappLivery, devices) that
        /// LerArquivoConfiguracao then fills from Zenlenex_STC.xml.
        /// </summary>
        private void Registro_CarregarConfiguracoes()
        {
            Configuracoes.ZerarVariaveis();
            Configuracoes.LerArquivoConfiguracao();
        }

        /// <summary>
        /// Called by TelaConfiguracoes after saving or going back, before ReinicializaPDV.
        /// </summary>
        public void Reiniciar(Window origem)
        {
            Reiniciando = true;
        }

        /// <summary>
        /// At start-up opens Login, which hides this window. After Reiniciar the program is started
        /// anew, so that all it builds from the settings (FreteHelper's deliveries, the e-commerce
        /// store and its threads) is built from the new ones; this process ends as Login's Sair
        /// ends it (Current_Exit closes the store), and if it still runs, the new one's
        /// Registro_InicializarControleThreads ends it before reading the settings.
        /// </summary>
        public void ReinicializaPDV()
        {
            if (Reiniciando)
            {
                System.Diagnostics.Process.Start(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName);
                Configuracoes.FecharProjeto();
                return;
            }
            Login xLogin = new Login();
            xLogin.Show(null, true);
        }

        /// <summary>
        /// The store is closed and the e-commerce threads stopped when the program ends.
        /// </summary>
        private void Current_Exit(object sender, ExitEventArgs e)
        {
            try
            {
                Configuracoes.ECommerce?.FecharLoja();
                EcommerceConfiguracao.Registro_PararThreadsEcommerce();
            }
            catch (Exception xError)
            {
                EcommerceConfiguracao.LogEcommerce(xError, nameof(Current_Exit));
            }
        }
    }
}
