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
        /// The window that asked for the restart (TelaConfiguracoes); Login closes it once shown.
        /// </summary>
        private Window JanelaOrigem { get; set; }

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
        /// Called by TelaConfiguracoes after saving or going back: the settings are read again.
        /// </summary>
        public void Reiniciar(Window origem)
        {
            JanelaOrigem = origem;
            Registro_CarregarConfiguracoes();
        }

        /// <summary>
        /// Opens Login, which hides this window and closes the window that asked for the restart.
        /// </summary>
        public void ReinicializaPDV()
        {
            Login xLogin = new Login();
            xLogin.Show(JanelaOrigem, true);
            JanelaOrigem = null;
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
