/*
 * A permission prompt window authenticates a user and stores in Retorno the value of the one
 * permission field named at construction. The user can type a user and password, use a card reader
 * whose keystrokes begin with a configured prefix character, or use a fingerprint device. The key
 * handlers divert prefixed keystrokes into CodCartaoLogin instead of the text boxes, and
 * ValidarPermissao splits that buffer into user and password before checking credentials through
 * Configuracoes.ValidarSenha. Fingerprint events are marshalled to the UI thread with
 * Dispatcher.BeginInvoke, and a successful read validates without a password. The success, cancel
 * and Closed paths all call DesligarThread on the device.
 */
using Zenlenex_AccessControl.Code;
using Zenlenex_AccessControl.Code.Model;
using Zenlenex_Framework.Util;
using TelriZo.TerminalClient.Wpf.Code;
using TelriZo.TerminalClient.Wpf.Code.Models.Usuario;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace TelriZo.TerminalClient.Wpf
{
    /// <summary>
    /// Interação lógica para permissao.xam
    /// </summary>
    public partial class Permissao : Window
    {
        /// <summary>
        /// Fingerprint device wrapper created in the constructor; its thread is stopped on success,
        /// on cancel and when the window closes.
        /// </summary>
        private BiometriaDevice<BiometriaZenlenex> XBio;
        /// <summary>
        /// Read by the caller after the window closes; it stays null after cancel, after an
        /// unmatched CampoPermissao, or after an exception in RetPermissao.
        /// </summary>
        public object Retorno { get; set; }
        /// <summary>
        /// Must match one of the case labels in RetPermissao exactly, or Retorno ends up null.
        /// </summary>
        public String CampoPermissao { get; set; }
        public Int32 IdLoginPermissao { get; set; }
        /// <summary>
        /// True while card input is being captured: set when the prefix character is typed, cleared
        /// after validation or when Backspace empties the buffer.
        /// </summary>
        public bool LeituraPrefixo = false;
        /// <summary>
        /// Card keystrokes accumulate here, expected as prefix, user, a hyphen, then password.
        /// </summary>
        private string CodCartaoLogin { get; set; }
        /// <summary>
        /// Always hides the keyboard and collapses its row first, and shows it again only when the
        /// keyboard is enabled in config and xExibir is true. For HeightTela 1080: MinHeight 324,
        /// MaxHeight 680, X = 360, so the row is 380 pixels.
        /// </summary>
        private void MostrarTecladoVirtual(bool? xExibir)
        {
            this.UpdateLayout();
            BrdTecladoCompletoGeral.Visibility = Visibility.Hidden;
            SplitterTecladoHorizontal.Visibility = Visibility.Hidden;
            RowTeclado.MinHeight = 0;
            RowTeclado.MaxHeight = 0;
            if (Configuracoes.TecladoVirtual && xExibir != null)
            {
                if ((bool)xExibir)
                {
                    SplitterTecladoHorizontal.Visibility = Visibility.Visible;
                    BrdTecladoCompletoGeral.Visibility = Visibility.Visible;
                    RowTeclado.MinHeight = Configuracoes.HeightTela * 30 / 100;
                    RowTeclado.MaxHeight = Configuracoes.HeightTela - 400;

                    double X = 200 * Configuracoes.HeightTela / 600;
                    int ValorY = Converte.CInt(X) + 20;
                    RowTeclado.Height = new GridLength(ValorY, GridUnitType.Pixel);
                }
                // Runs whenever the keyboard is enabled and xExibir is non-null, including when
                // false leaves it hidden.
                this.TecladoCompletoGeral.Registro_Preencher(false);
            }
        }
        /// <summary>
        /// Maps CampoPermissao to one UsuarioTerminal property: most are converted with
        /// Converte.ToInt, PermAcrescItem becomes a nullable int, and PermTpDescItem and
        /// PermDescMaximo are returned unconverted. A null user, an unmatched field or any
        /// exception yields null.
        /// </summary>
        public object RetPermissao(UsuarioTerminal usuario)
        {
            try
            {
                if (usuario != null)
                {
                    switch (CampoPermissao)
                    {
                        case "usu_permAbrirTerminal":
                            return Converte.ToInt(usuario.PermAbrirTerminal);
                        case "usu_permTpDescItem":
                            return usuario.PermTpDescItem;
                        case "usu_permAcrescItem":
                            return Converte.ToIntNullable(usuario.PermAcrescItem);
                        case "usu_permDescMaximo":
                            return usuario.PermDescMaximo;
                        case "usu_permCancItem":
                            return Converte.ToInt(usuario.PermCancItem);
                        case "usu_permCancCupom":
                            return Converte.ToInt(usuario.PermCancCupom);
                        case "usu_permReabrirCupom":
                            return Converte.ToInt(usuario.PermReabrirCupom);
                        case "usu_permTransfItem":
                            return Converte.ToInt(usuario.PermTransfItem);
                    }
                }
                return null;
            }
            catch
            {
                return null;
            }

        }
        /// <summary>
        /// On success, sets Retorno, stops the device and closes the window; on failure, shows the
        /// message and leaves the window open for another try.
        /// </summary>
        public void ValidarPermissao(bool IsFromBiometria = false)
        {
            Configuracoes.MostrarCarregando("Validando Login", "Estamos verificando se o Usuário e Senha informado é Válido");
            string xUser = this.TxtUsuario.Text;
            string xSenha = this.TxtSenha.Password;
            // With a card prefix configured, the card buffer overrides the typed fields. Example:
            // buffer "%ana-123" skips one character past the prefix to give "ana-123", so the user
            // is "ana" and the password is "123". Any exception, such as a null buffer, keeps the
            // typed values.
            if (Configuracoes.PrefixoLoginCartao.Length > 0)
            {
                try
                {
                    string xConvertidoPrefixo = CodCartaoLogin.Substring(CodCartaoLogin.IndexOf(Configuracoes.PrefixoLoginCartao) + 1);

                    xUser = xConvertidoPrefixo.Substring(0, xConvertidoPrefixo.IndexOf("-"));
                    xSenha = xConvertidoPrefixo.Substring(xConvertidoPrefixo.IndexOf("-") + 1);
                }
                catch { }
                // Reset whether or not parsing succeeded, so the next card read starts from an
                // empty buffer.
                CodCartaoLogin = string.Empty;
                LeituraPrefixo = false;
            }

            if (!IsFromBiometria)//Logado por biometria a chamada é direta naõ precisa obrigatoriahmente de usuario e senha
            {
                // Empty input stops here, before the validator is called.
                if (xUser.Length == 0 || xSenha.Length == 0)
                {
                    this.TxtRetorno.Text = "Usuário e Senha digitado é Inválido";
                    Configuracoes.OcultarCarregando();
                    return;
                }
            }
            Configuracoes PDVConfig = new Configuracoes();

            UsuarioTerminal xUsuario = null;
            // The biometric flag is passed through to the validator; on failure, its RetTexto is
            // shown and focus returns to the password box.
            if (!PDVConfig.ValidarSenha(xUser, xSenha, false, out xUsuario, IsFromBiometria))
            {
                this.TxtRetorno.Text = PDVConfig.RetTexto;
                Configuracoes.OcultarCarregando();
                TxtSenha.Focus();
                return;
            }
            Configuracoes.MostrarCarregando("Validando Permissão", "Verificando consistência de Permissão para o Usuário Informado");
            // Retorno is set before Close so the caller sees it once the window is gone.
            this.Retorno = this.RetPermissao(xUsuario);
            XBio.DesligarThread();
            Close();
            Configuracoes.OcultarCarregando();
        }
        /// <summary>
        /// Runs from PreviewKeyDown, before the KeyDown handlers. Backspace drops the last buffered
        /// card character, and an emptied buffer ends card mode.
        /// </summary>
        private void Registro_LimparCodCartaoLogin(KeyEventArgs e)
        {
            if (e.Key == Key.Back && Configuracoes.PrefixoLoginCartao.Length > 0)
            {
                if (CodCartaoLogin?.Length > 0)
                {
                    this.CodCartaoLogin = CodCartaoLogin.Substring(0, CodCartaoLogin.Length - 1);
                    if (CodCartaoLogin.Length == 0)
                    {
                        LeituraPrefixo = false;
                    }
                }
            }
        }
        private void TxtUsuario_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            Registro_LimparCodCartaoLogin(e);
        }
        private void TxtSenha_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            Registro_LimparCodCartaoLogin(e);
        }
        public Permissao(string xCampoPermissao, string xMensagem)
        {
            // Controls must exist before the lines below touch them.
            InitializeComponent();
            this.CampoPermissao = xCampoPermissao;
            Configuracoes.AlterarRenderizacao(this);
            Configuracoes.OcultarCarregando();
            Configuracoes.Cor_Terminal.InicializarCores(this);
            MostrarTecladoVirtual(true);
            this.TxtRetorno.Text = string.Empty;
            this.TxtMensagem.Text = xMensagem;
            this.TxtUsuario.Text = string.Empty;
            this.TxtSenha.Password = string.Empty;
            this.TxtUsuario.Focus();
            // One-shot 50 ms timer that moves focus into the user box after the window is shown.
            DispatcherTimer tmrShow = new DispatcherTimer();
            tmrShow.Tick += TmrShow_Tick;
            tmrShow.Interval = new TimeSpan(0, 0, 0, 0, 50);
            tmrShow.Start();

            XBio = new BiometriaDevice<BiometriaZenlenex>();

            // Handlers are attached before verification is started below.
            XBio.OnDispositivoConectado += this.DeviceBiometriaReady;//Evento para ser chamado tão logo o dispositivo seja conectado e pronto para ser utilizado
            XBio.OnCallback += this.CallBackBiometria;//Evento para ser chamado sempre que houver uma leitura de biometria seja sucesso ou falha na leitura por motivo de leitura ruim
            XBio.OnSucesso += this.SucessoBiometria;//Evento para ser chamado caso a leitura de biometria for satisfatoria
            XBio.OnComunicacaoApi += this.ComunicacaApi;//Evento coms as comunicações feitas coms a Api caso tenha alguma coisa sobre comunicação
            // Without a plugged device the fingerprint area is hidden and verification is never
            // started.
            if (XBio.DispositivoPlugado())
            {
                Configuracoes.Cor_Terminal.ImagePrimaria_Loaded(ImgBiometria, null);
                GridBiometria.Visibility = Visibility.Visible;
                XBio.LigarVerificao(Configuracoes.CnpjLoja);
            }
            else
            {
                GridBiometria.Visibility = Visibility.Hidden;
            }
        }
        /// <summary>
        /// Stops itself on the first tick, so focus is set only once.
        /// </summary>
        private void TmrShow_Tick(object sender, EventArgs e)
        {
            this.Focus();
            ((DispatcherTimer)sender).Stop();
            this.TxtUsuario.Focus();
            this.TxtUsuario.SelectAll();
        }
        private void BtnEntrar_Click(object sender, RoutedEventArgs e)
        {
            ValidarPermissao();
        }

        private void BtnCancelar_Click(object sender, RoutedEventArgs e)
        {
            this.Retorno = null;
            Configuracoes.MostrarCarregando("Fechando", "Parando Verificação Biometria");
            XBio.DesligarThread();
            Configuracoes.OcultarCarregando();
            this.Close();
        }

        private void window_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape while the window is visible behaves exactly like the Cancel button.
            if (this.Visibility == Visibility.Visible && e.Key == Key.Escape)
            {
                BtnCancelar_Click(null, null);
                e.Handled = true;
            }
        }

        private void TxtUsuario_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // With a card prefix configured, Enter submits directly, since the card supplies
                // both user and password; otherwise it moves to the password box.
                if (e.Key == Key.Return)
                {
                    if (Configuracoes.PrefixoLoginCartao.Length > 0)
                    {
                        BtnEntrar_Click(null, null);
                    }
                    else
                    {
                        this.TxtSenha.Focus();
                        this.TxtSenha.SelectAll();
                    }
                }
                else
                {
                    if (Configuracoes.PrefixoLoginCartao.Length > 0)
                    {
                        // Handled keys are kept out of the text box, so card data does not appear
                        // on screen.
                        e.Handled = Registro_TratarPrefixo(e);
                    }
                }
            }
            catch
            {
                return;
            }
        }
        /// <summary>
        /// Compares the typed key's character with the first prefix character. Once matched, this
        /// key and every later key are appended through RetornaStringControle and marked handled;
        /// otherwise returns false so normal typing reaches the box.
        /// </summary>
        private bool Registro_TratarPrefixo(KeyEventArgs e)
        {
            if (Convert.ToInt32(Configuracoes.GetCharFromKey(e.Key)) == Convert.ToInt32(Configuracoes.PrefixoLoginCartao[0]))//Se o caracter for o Prefixo aciona a leitura
            {
                LeituraPrefixo = true;
            }
            if (LeituraPrefixo)
            {
                this.CodCartaoLogin = Configuracoes.RetornaStringControle(this.CodCartaoLogin, e, false, false);
                return true;
            }
            return false;
        }
        private void TxtSenha_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    // Enter in the password box always submits.
                    BtnEntrar_Click(null, null);
                }
                else
                {
                    if (Configuracoes.PrefixoLoginCartao.Length > 0)
                    {
                        e.Handled = Registro_TratarPrefixo(e);
                    }
                }
            }
            catch
            {
                return;
            }

        }

        private void SucessoBiometria(BiometriaZenlenex xCredenciais)
        {
            // Device events are moved onto the UI thread before touching controls. The login from
            // the reading fills the user box, and validation runs with IsFromBiometria true, so an
            // empty password is accepted.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                this.TxtUsuario.Text = xCredenciais.Login;
                ValidarPermissao(true);
            }));
        }

        private void CallBackBiometria(string xError, Zenlenex_AccessControl.Code.Model.TipoCalback TipoCallback)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // AguardandoDedo shows the fixed prompt; any other callback type shows the
                // device's error text.
                if (TipoCallback == Zenlenex_AccessControl.Code.Model.TipoCalback.AguardandoDedo)
                {
                    TxtRetornoBiometria.Text = "Coloque o dedo no sensor para logar por biometria";
                }
                else
                {
                    TxtRetornoBiometria.Text = xError;
                }
            }));
        }
        private void ComunicacaApi(string xMensagem)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                TxtRetornoBiometria.Text = xMensagem;
            }));
        }
        private void DeviceBiometriaReady()
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                TxtRetornoBiometria.Text = "Coloque o dedo no sensor para logar por biometria";
            }));
        }

        private void window_Closed(object sender, EventArgs e)
        {
            // Also covers closes that bypass Cancel and Entrar; after those paths the device
            // thread is stopped a second time.
            XBio.DesligarThread();
        }
    }
}
