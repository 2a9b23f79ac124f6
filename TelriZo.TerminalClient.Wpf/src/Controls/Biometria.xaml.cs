/*
 * Runs a fingerprint screen that drives three separate device wrappers: one enrolls a user's
 * biometry, one loads biometries into the device, and one deletes them one at a time or all for
 * the store's CNPJ. IniciarBio must run before any button is used, because it creates the three
 * wrappers and subscribes the handlers that report their progress. Every handler posts its UI
 * update through Dispatcher.BeginInvoke, so the wrappers can raise them from any thread. Before
 * starting an operation, CancelaTudoPorFavor stops all three wrappers so that only one works with
 * the device at a time.
 */
using Newtonsoft.Json;
using Zenlenex_AccessControl.Code;
using Zenlenex_AccessControl.Code.Model;
using TelriZo.TerminalClient.Wpf.Code;
using TelriZo.TerminalClient.Wpf.Code.Models.Usuario;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using _Estrutura = SeltaTix.Estrutura;

namespace TelriZo.TerminalClient.Wpf.Controls
{
    public partial class Biometria : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Assigned only in IniciarBio; null until it runs.
        /// </summary>
        BiometriaDevice<object> xBioCarga;
        BiometriaDevice<object> xBioDeletar;
        BiometriaDevice<BiometriaZenlenex> xBioCadastrar;
        /// <summary>
        /// Raised by BtnCancelarTela_Click after all device work is stopped, so the host can close
        /// this control.
        /// </summary>
        public delegate void FecharBiometria();
        public event FecharBiometria OnFecharBiometria;

        public Biometria()
        {
            InitializeComponent();
        }

        private void BtnCadastrar_Click(object sender, RoutedEventArgs e)
        {
            // Stops any running load, enrollment or deletion before credentials are checked and a
            // new enrollment starts.
            CancelaTudoPorFavor();
            VerificarLogin();
        }

        private void BtnCancelarCadastrar_Click(object sender, RoutedEventArgs e)
        {
            // The loading overlay is shown only for the duration of DesligarThread.
            Configuracoes.MostrarCarregando("Cancelando Cadastro", "Cancelando o cadastro da biometria");
            xBioCadastrar.DesligarThread();
            Configuracoes.OcultarCarregando();
            LimparCampos();
        }

        /// <summary>
        /// Enrollment starts only for a user whose login and password pass ValidarSenha. Otherwise
        /// the failure is shown through the same callback the enrollment wrapper uses.
        /// </summary>
        private void VerificarLogin()
        {
            Configuracoes xConfig = new Configuracoes();

            // Placeholder text that the device callbacks or the validation error replace later.
            TxtRetornoBiometriaCadastro.Text = "Aguarde";

            UsuarioTerminal xLogado;
            if (xConfig.ValidarSenha(TxtUsuario.Text, TxtSenha.Password, true, out xLogado, false))
            {
                string xNomeUser = xLogado.Nome;
                // Serializing a BiometriaZenlenex and reading it back as Dictionary<string,
                // string> turns its properties into name/value pairs. LigarCadastro receives this
                // dictionary along with the store CNPJ.
                Dictionary<string, string> xDicAll = JsonConvert.DeserializeObject<Dictionary<string, string>>(JsonConvert.SerializeObject
                    (new BiometriaZenlenex()
                    {
                        IdLoja = Configuracoes.IdLoja,
                        Login = TxtUsuario.Text,
                        Nome = xNomeUser
                    }));
                xBioCadastrar.LigarCadastro(Configuracoes.CnpjLoja, xDicAll);
            }
            else
            {
                OnCallbackCadastro("Usuario ou senha Inválidos", TipoCalback.Erro);
            }
        }

        private void TxtSenha_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter in the password box follows the same path as the register button. Handled
                // stops the key from being processed any further.
                BtnCadastrar_Click(null, null);
                e.Handled = true;
            }
        }

        private void OnSucessCadastro(BiometriaZenlenex xRetorno)
        {
            // Clears the credentials and puts the register button back in place of the cancel
            // button after a successful enrollment.
            Dispatcher.BeginInvoke((Action)(() =>
            {
                TxtSenha.Password = String.Empty;
                TxtUsuario.Text = String.Empty;
                TxtRetornoBiometriaCadastro.Text = "Biometria Cadastrada";
                BtnCadastrar.Visibility = Visibility.Visible;
                BtnCancelarCadastrar.Visibility = Visibility.Hidden;
            }));
        }

        private void OnDeviceReadyCadastro()
        {
            // Once the device is connected, the prompt appears and the register button is swapped
            // for the cancel button. LimparCampos and OnSucessCadastro reverse this swap.
            Dispatcher.BeginInvoke((Action)(() =>
            {
                TxtRetornoBiometriaCadastro.Text = "Coloque e tire o dedo do sensor 3 vezes para cadastrar";
                BtnCancelarCadastrar.Visibility = Visibility.Visible;
                BtnCadastrar.Visibility = Visibility.Hidden;
            }));
        }

        /// <summary>
        /// TipoCallBack is not used; every message, error or not, is written to the enrollment
        /// status text.
        /// </summary>
        public void OnCallbackCadastro(string xError, TipoCalback TipoCallBack)
        {
            Dispatcher.BeginInvoke((Action)(() =>
            {
                TxtRetornoBiometriaCadastro.Text = xError;
            }));
        }

        private void BtnPararCarga_Click(object sender, RoutedEventArgs e)
        {
            // Stops only the load wrapper; enrollment and deletion keep running.
            xBioCarga.DesligarCarga();
        }

        private void BtnCarga_Click(object sender, RoutedEventArgs e)
        {
            RealizarCarga(false);
        }

        private void BtnCargaCompleta_Click(object sender, RoutedEventArgs e)
        {
            RealizarCarga(true);
        }

        private void RealizarCarga(bool IsCargaCompleta)
        {
            // Other device work is stopped and all status texts are cleared before the load
            // starts. IsCargaCompleta chooses a full load or a partial one.
            CancelaTudoPorFavor();
            LimparCampos();

            xBioCarga.RealizarCarga(Configuracoes.CnpjLoja, IsCargaCompleta, true);
        }

        private void OnSucessCarga(object xRetorno)
        {
            Dispatcher.BeginInvoke((Action)(() =>
            {
                TxtRetornoBiometriaCarga.Text = "Carga Finalizada";
                // Runs inside the dispatcher callback because SetDateUltimaCarga writes to a UI
                // control.
                SetDateUltimaCarga();
            }));
        }

        private void OnCargaCadastrada(string xCarga)
        {
            Dispatcher.BeginInvoke((Action)(() =>
            {
                TxtRetornoBiometriaCarga.Text = xCarga;
            }));
        }

        public void OnCallbackCarga(string xError, TipoCalback TipoCallBack)
        {
            Dispatcher.BeginInvoke((Action)(() =>
            {
                TxtRetornoBiometriaCarga.Text = xError;
            }));
        }

        /// <summary>
        /// Reads the date from the load wrapper, so xBioCarga must already exist; IniciarBio calls
        /// this after creating it.
        /// </summary>
        public void SetDateUltimaCarga()
        {
            TxtDataUltimacarga.Text = "Última Carga: " + xBioCarga.DataUltimaCarga();
        }

        private void BtnDeletar_Click(object sender, RoutedEventArgs e)
        {
            // MostrarMensagem returns the label of the chosen button, with "Não" as the default.
            // Only an exact "Sim" starts the deletion.
            if (Configuracoes.MostrarMensagem("Deletar Biometria", "Tem certeza que deseja Deletar uma Biometria?",
                Mensagem.TpMensagem.Alerta, new string[] { "Sim", "Não" }, "Não") == "Sim")
            {
                CancelaTudoPorFavor();
                xBioDeletar.LigaDeletar(Configuracoes.CnpjLoja);
            }
        }

        private void BtnLimparBiometrias_Click(object sender, RoutedEventArgs e)
        {
            if (Configuracoes.MostrarMensagem("Limpar Biometrias", "Tem certeza que deseja apagar todas " +
                "as biometrias cadastradas nesse CNPJ ? essa operação não pode ser desfeita",
                Mensagem.TpMensagem.Alerta, new string[] { "Sim", "Não" }, "Não") == "Sim")
            {
                CancelaTudoPorFavor();

                // LimparBiometrias runs between the overlay's show and hide calls. The
                // cancel-delete button stays hidden while it runs and is shown again once it
                // returns.
                BtnCancelarDeletar.Visibility = Visibility.Hidden;
                Configuracoes.MostrarCarregando("Deletando", "Deletando todas as biometrias vinculadas a esse cnpj");
                xBioDeletar.LimparBiometrias(Configuracoes.CnpjLoja);
                Configuracoes.OcultarCarregando();
                BtnCancelarDeletar.Visibility = Visibility.Visible;
            }
        }

        private void BtnCancelarDeletar_Click(object sender, RoutedEventArgs e)
        {
            // Stops only the deletion wrapper, then clears every field with LimparCampos, not just
            // the deletion status.
            Configuracoes.MostrarCarregando("Cancelando Exclusão", "Cancelando a exclusão da biometria");
            xBioDeletar.DesligarThread();
            Configuracoes.OcultarCarregando();
            LimparCampos();
        }

        private void OnSucessDeletar(object xRetorno)
        {
            Dispatcher.BeginInvoke((Action)(() =>
            {
                TxtRetornoDeletar.Text = "Deletado";
            }));
        }

        private void OnDeviceReadyDeletar()
        {
            Dispatcher.BeginInvoke((Action)(() =>
            {
                TxtRetornoDeletar.Text = "Coloque o dedo que deseja deletar no sensor";
            }));
        }

        public void OnCallbackDeletar(string xError, TipoCalback TipoCallBack)
        {
            Dispatcher.BeginInvoke((Action)(() =>
            {
                TxtRetornoDeletar.Text = xError;
            }));
        }

        private void BtnCancelarTela_Click(object sender, RoutedEventArgs e)
        {
            CancelaTudoPorFavor();
            LimparCampos();
            // The null-conditional call means nothing happens here if the host has not subscribed.
            OnFecharBiometria?.Invoke();
        }

        /// <summary>
        /// Stops the load first. Then, behind the overlay, it stops the enrollment and deletion
        /// threads. All three fields must already be set by IniciarBio.
        /// </summary>
        private void CancelaTudoPorFavor()
        {
            xBioCarga.DesligarCarga();

            Configuracoes.MostrarCarregando("Desconectando", "dispositivo sendo usado em outro processo, desconectando...");
            xBioCadastrar.DesligarThread();
            xBioDeletar.DesligarThread();
            Configuracoes.OcultarCarregando();
        }

        /// <summary>
        /// Resets the three status texts, the credentials and the enrollment buttons. The
        /// cancel-delete button and the last-load date are left unchanged.
        /// </summary>
        public void LimparCampos()
        {
            TxtRetornoBiometriaCadastro.Text = String.Empty;
            TxtRetornoBiometriaCarga.Text = String.Empty;
            TxtRetornoDeletar.Text = String.Empty;
            TxtUsuario.Text = String.Empty;
            TxtSenha.Password = String.Empty;
            BtnCadastrar.Visibility = Visibility.Visible;
            BtnCancelarCadastrar.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Creates the three wrappers and subscribes the handlers: the load wrapper reports
        /// progress text, callbacks and success. Enrollment and deletion also report when the
        /// device is connected. The method then clears the fields and shows the last load date.
        /// </summary>
        public void IniciarBio()
        {
            xBioCadastrar = new BiometriaDevice<BiometriaZenlenex>();
            xBioDeletar = new BiometriaDevice<object>();
            xBioCarga = new BiometriaDevice<object>();

            xBioCarga.OnBiometriaCargaCadastrada += OnCargaCadastrada;
            xBioCarga.OnCallback += OnCallbackCarga;
            xBioCarga.OnSucesso += OnSucessCarga;

            xBioCadastrar.OnSucesso += OnSucessCadastro;
            xBioCadastrar.OnDispositivoConectado += OnDeviceReadyCadastro;
            xBioCadastrar.OnCallback += OnCallbackCadastro;


            xBioDeletar.OnSucesso += OnSucessDeletar;
            xBioDeletar.OnCallback += OnCallbackDeletar;
            xBioDeletar.OnDispositivoConectado += OnDeviceReadyDeletar;
            LimparCampos();
            SetDateUltimaCarga();

        }

        public void ManipulaTeclaForm(KeyEventArgs xEvTecla)
        {
            // The host forwards key presses here; Escape behaves like the close button.
            if (xEvTecla.Key == Key.Escape)
            {
                BtnCancelarTela_Click(null, null);
            }
        }
    }
}
