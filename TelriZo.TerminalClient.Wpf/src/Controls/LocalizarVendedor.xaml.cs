/*
 * Lets the operator search sellers (users) on the terminal server by code, login or name and pick
 * one. Registro_LocalizarVendedor reads the checked radio button and filter text, calls the WCF
 * service, and fills GridVendedor with one button per returned row, built by
 * RetornaGridReg_Vendedor. Clicking a result, pressing Enter, cancelling or pressing Escape raises
 * onRegistro_VendedorAlterado; cancelling and Escape send code 0 and an empty login. The Digitou
 * flag and GridVendedor.Tag work together: after a search with results, Enter selects the button
 * held in Tag, and after any new input, Enter searches again.
 */
using Zenlenex_Framework.Util;
using Zenlenex_Framework.WPF.Toolkit;
using TelriZo.TerminalClient.Wpf.Code;
using TelriZo.TerminalClient.Wpf.Code.Models;
using TelriZo.TerminalClient.Wpf.wsTerminalServer;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace TelriZo.TerminalClient.Wpf.Controls
{
    /// <summary>
    /// Interação lógica para LocalizarVendedor.xam
    /// </summary>
    public partial class LocalizarVendedor : UserControl, IKeyDownService
    {
        #region Variaveis

        public Int32 IdPedido { get; set; }

        /// <summary>
        /// Receives the seller code, the login text and SeguirFluxo. This control sends code 0 with
        /// an empty login when the user cancels instead of choosing.
        /// </summary>
        public delegate void Registro_VendedorAlterado(int xCodigo, string xUsuario, bool xSeguirFluxo);

        public event Registro_VendedorAlterado onRegistro_VendedorAlterado;

        /// <summary>
        /// Not changed inside this control; it is only passed along with every
        /// onRegistro_VendedorAlterado event.
        /// </summary>
        public bool SeguirFluxo { get; set; } = false;

        /// <summary>
        /// Set to true by typing, touch or mouse on the filter, changing the search mode, or
        /// Registro_Limpar. It is set to false only after a search that listed at least one seller,
        /// which makes Enter select rather than search.
        /// </summary>
        private Boolean Digitou { get; set; } = false;

        #endregion

        #region Metodos

        #region Registro

        /// <summary>
        /// Resets to code mode with an empty filter and the placeholder message. Digitou is set to
        /// true so the next Enter runs a search instead of selecting a stale result.
        /// </summary>
        public void Registro_Limpar()
        {
            TxtFiltro.Text = string.Empty;
            GridVendedor.Children.Clear();
            RdCodigo.IsChecked = true;
            Digitou = true;

            Registro_LimparGrid("Nenhuma busca foi Efetuada até o Momento");

            TxtFiltro.Focus();
        }

        /// <summary>
        /// Nulls Tag first so Enter has no result to select while only a message is shown. It then
        /// appends a row and puts a non-focusable message button in it.
        /// </summary>
        public void Registro_LimparGrid(string xMensagem)
        {
            GridVendedor.Tag = null;

            RowDefinition Rdf = new RowDefinition();
            GridVendedor.RowDefinitions.Add(Rdf);

            var ltBtn = new Button()
            {
                Name = "BrdSemCad",
                Background = (Brush)FindResource("Terciaria_Background"),
                Focusable = false,
                Margin = new Thickness(0, 0, 2, 0),
                Padding = new Thickness(20),
                Tag = GridVendedor,
                Template = (ControlTemplate)FindResource("BotaoPadrao"),
                OverridesDefaultStyle = true,
                VerticalContentAlignment = VerticalAlignment.Center,
                HorizontalContentAlignment = HorizontalAlignment.Center,
                BorderBrush = (Brush)new BrushConverter().ConvertFrom("#00FFFFFF"),
                Cursor = Cursors.Hand,
            };

            var ltText = new TextBlock()
            {
                Foreground = (Brush)FindResource("Terciaria_ForeColor"),
                FontSize = 24,
                Text = xMensagem,
                TextAlignment = TextAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center,
            };

            ltBtn.Content = ltText;
            GridVendedor.Children.Add(ltBtn);
            // Count - 1 is the row added at the start of this method, so the message goes in the
            // newest row.
            Grid.SetRow(ltBtn, GridVendedor.RowDefinitions.Count - 1);
            Grid.SetColumn(ltBtn, 0);
        }

        /// <summary>
        /// Builds one result button as a 2x2 grid: the code spans both rows of column 0 (80 to 100
        /// wide), the login sits on top and the name below in column 1. sfButton_Click reads
        /// Children[0] and Children[1], so Codigo must be added before Usuario.
        /// </summary>
        private Button RetornaGridReg_Vendedor(Int32 xIdLogin, String xLogin, String xNome)
        {
            // The minus sign is stripped from the id for the element Name, so id -5 gives
            // "BrdVend5". Click is wired here, so only result buttons select a seller; the message
            // button from Registro_LimparGrid has no handler.
            var XButton = new Button
            {
                Name = "BrdVend" + xIdLogin.ToString().Replace("-", ""),
                Focusable = false,
                Background = (Brush)FindResource("Terciaria_Background"),
                Margin = new Thickness(0, 0, 4, 4),
                Padding = new Thickness(0),
                Tag = GridVendedor,
                Template = (ControlTemplate)FindResource("BotaoPadrao"),
                OverridesDefaultStyle = true,
                BorderBrush = (Brush)new BrushConverter().ConvertFrom("#00FFFFFF"),
                BorderThickness = new Thickness(0),
                ToolTip = "Clique para Selecionar este Vendedor",
                Cursor = Cursors.Hand,
                HorizontalContentAlignment = HorizontalAlignment.Stretch,
                VerticalContentAlignment = VerticalAlignment.Stretch,
            };
            XButton.Click += sfButton_Click;

            Grid XGrid = new Grid();
            XGrid.ShowGridLines = false;
            XGrid.Margin = new Thickness(-1);

            RowDefinition X1Linha = new RowDefinition();
            X1Linha.Height = new GridLength(1, GridUnitType.Star);

            RowDefinition X5Linha = new RowDefinition();
            X5Linha.Height = new GridLength(1, GridUnitType.Star);

            XGrid.RowDefinitions.Add(X1Linha);
            XGrid.RowDefinitions.Add(X5Linha);

            ColumnDefinition Xcol1 = new ColumnDefinition();
            Xcol1.MinWidth = 80;
            Xcol1.MaxWidth = 100;

            ColumnDefinition Xcol2 = new ColumnDefinition();
            Xcol2.Width = new GridLength(1, GridUnitType.Star); ;

            XGrid.ColumnDefinitions.Add(Xcol1);
            XGrid.ColumnDefinitions.Add(Xcol2);

            // Tag holds the code as a string, and sfButton_Click parses it back into the seller
            // code.
            var Codigo = new TextBlock()
            {
                Tag = xIdLogin.ToString(),
                Text = xIdLogin.ToString(),
                Foreground = (Brush)FindResource("Terciaria_DestaqueForeColor"),
                TextAlignment = TextAlignment.Left,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(15, 10, 5, 10),
                FontSize = 26,
                FontWeight = FontWeights.Bold,
            };
            XGrid.Children.Add(Codigo);

            var Usuario = new TextBlock()
            {
                Text = xLogin,
                FontSize = 28,
                Name = "TxtDoc",
                Foreground = (Brush)FindResource("Terciaria_ForeColor"),
                Margin = new Thickness(5, 5, 0, -2),
                TextWrapping = TextWrapping.NoWrap,
                VerticalAlignment = VerticalAlignment.Bottom,
                TextTrimming = TextTrimming.CharacterEllipsis,
            };
            XGrid.Children.Add(Usuario);

            var RazaoSocial = new TextBlock()
            {
                Text = xNome.ToString(),
                FontSize = 21,
                Foreground = (Brush)FindResource("Terciaria_ForeColor"),
                Margin = new Thickness(5, -2, 0, 10),
                TextWrapping = TextWrapping.NoWrap,
                TextTrimming = TextTrimming.CharacterEllipsis,
                VerticalAlignment = VerticalAlignment.Top,
            };
            XGrid.Children.Add(RazaoSocial);

            Grid.SetRow(Codigo, 0);
            Grid.SetRowSpan(Codigo, 2);
            Grid.SetRow(Usuario, 0);
            Grid.SetRow(RazaoSocial, 1);
            Grid.SetColumn(Codigo, 0);
            Grid.SetColumn(Usuario, 1);
            Grid.SetColumn(RazaoSocial, 1);

            XButton.Content = XGrid;
            return XButton;
        }


        #endregion


        /// <summary>
        /// Every exit path hides the loading overlay shown at the start. That includes the three
        /// early returns after it, the error return and the catch block.
        /// </summary>
        private void Registro_LocalizarVendedor()
        {
            Configuracoes.MostrarCarregando("Buscando Vendedores", "Reunindo Informações sobre os Vendedores cadastrados na Retaguarda");

            try
            {
                // Rows are cleared too, because each result and message appends its own row and
                // the old ones would otherwise pile up.
                GridVendedor.Children.Clear();
                GridVendedor.RowDefinitions.Clear();
                GridVendedor.Tag = null;

                // The binding uses one-hour send and receive timeouts and Int32.MaxValue
                // (2147483647) message and buffer sizes, so a large result table is not rejected.
                // A new client is built for each search.
                var binding = new System.ServiceModel.BasicHttpBinding();
                binding.SendTimeout = new TimeSpan(1, 0, 0);
                binding.ReceiveTimeout = new TimeSpan(1, 0, 0);
                binding.MaxReceivedMessageSize = 2147483647;
                binding.MaxBufferSize = Int32.MaxValue;

                System.ServiceModel.EndpointAddress endpoint = new System.ServiceModel.EndpointAddress(Configuracoes.TerminalServer);
                var wsClient = new wsTerminalServer.TerminalClient(binding, endpoint);

                int TLoginPesq = 0;
                string sLoginPesq = string.Empty;
                string sNomePesq = string.Empty;

                String sErro = string.Empty;
                int iTpErro = 0;

                // Only one filter is filled, and the other two stay 0 or empty. A code is
                // converted to int, a login is wrapped in % wildcards (for example "ana" becomes
                // "%ana%"), and a name is sent as typed.
                if (Converte.CBool(RdCodigo.IsChecked))
                    TLoginPesq = Converte.CInt(TxtFiltro.Text);

                else if (Converte.CBool(RdUsuario.IsChecked))
                    sLoginPesq = "%" + TxtFiltro.Text + "%";

                else if (Converte.CBool(RdRazao.IsChecked))
                    sNomePesq = TxtFiltro.Text;

                // No request is sent when all three filters are empty. This includes code mode
                // with a code of 0.
                if (sNomePesq.Length == 0 && sLoginPesq.Length == 0 && TLoginPesq == 0)
                {
                    Configuracoes.OcultarCarregando();

                    Registro_LimparGrid("Nenhuma busca foi Efetuada até o Momento");
                    return;
                }

                var dtVendedor = wsClient.LocalizarUsuario(out sErro, out iTpErro, Configuracoes.Usuario, TLoginPesq, sLoginPesq, sNomePesq, "");

                // An error type of 1 shows the server's sErro text and stops. Other values go on
                // to the table checks.
                if (iTpErro == 1)
                {
                    Configuracoes.OcultarCarregando();

                    Configuracoes.MostrarMensagem("Pesquisar Vendedores", sErro, Mensagem.TpMensagem.Erro,
                        new[] { "OK" }, "OK", Window.GetWindow(this), true);

                    return;
                }

                // A null table and an empty table both end with the same not-found message.
                if (dtVendedor == null)
                {
                    Configuracoes.OcultarCarregando();

                    Registro_LimparGrid("Nenhum Vendedor com o Filtro escolhido foi Encontrado");
                    return;
                }

                if (dtVendedor.Rows.Count == 0)
                {
                    Configuracoes.OcultarCarregando();

                    Registro_LimparGrid("Nenhum Vendedor com o Filtro escolhido foi Encontrado");
                    return;
                }

                int iA = 0;
                // The placeholder button is always replaced by the first row's button, because
                // empty tables returned earlier.
                Button BtnPrimeiro = new Button();
                foreach (DataRow rf in dtVendedor.Rows)
                {
                    RowDefinition RdfSub = new RowDefinition();
                    GridVendedor.RowDefinitions.Add(RdfSub);

                    // Each row gives the id, login and name from the service's usu_idUsuario,
                    // usu_usuario and usu_xNome columns.
                    var BtnClass = RetornaGridReg_Vendedor(Converte.CInt(rf["usu_idUsuario"]), Converte.CString(rf["usu_usuario"]), Converte.CString(rf["usu_xNome"]));

                    if (iA == 0)// registro 0 
                        BtnPrimeiro = BtnClass;

                    GridVendedor.Children.Add(BtnClass);
                    Grid.SetRow(BtnClass, GridVendedor.RowDefinitions.Count - 1);
                    Grid.SetColumn(BtnClass, 0);

                    iA++;
                }

                // Storing the first button in Tag makes it the Enter target in KeyDownExecute. The
                // grid, its scroll viewer and the first button are then passed to the terminal
                // grid helper.
                GridVendedor.Tag = BtnPrimeiro;
                Configuracoes.Grid_Terminal.AdicionaFocusRegistro(ScrollVendedor, GridVendedor, BtnPrimeiro, true, this);

                Configuracoes.OcultarCarregando();
                // Once there are results, the next Enter selects the button in Tag instead of
                // searching again.
                Digitou = false;
            }
            catch (Exception)
            {
                // Any exception, including a failed service call, shows one generic message, and
                // the exception itself is not kept.
                Configuracoes.OcultarCarregando();

                Configuracoes.MostrarMensagem("Pesquisar Vendedores", "Não foi possível realizar a Pesquisa de Vendedores",
                    Mensagem.TpMensagem.Erro, new[] { "OK" }, "OK", Window.GetWindow(this), true);
            }
        }

        #endregion

        #region Constructor
        public LocalizarVendedor()
        {
            InitializeComponent();

            // Focusing the filter box triggers the shared virtual-keyboard handler.
            this.TxtFiltro.GotFocus += new RoutedEventHandler(Configuracoes.onAbrirTecladoVirtual);

            Configuracoes.Cor_Terminal.InicializarCores(this, null);

            ImgVoltar.Loaded += Configuracoes.Cor_Terminal.ImageTerciaria_Loaded;
            ImgBuscar.Loaded += Configuracoes.Cor_Terminal.ImageTerciaria_Loaded;
        }

        #endregion

        #region Telco

        public delegate void TecladoVirtual(int xTpTeclado);

        public event TecladoVirtual OnTecladoVirtual;

        /// <summary>
        /// Sends 2 when login or name mode is checked and 3 otherwise, that is, in code mode.
        /// </summary>
        public void Registro_ValidarTeclado()
        {
            if (RdUsuario.IsChecked == true || RdRazao.IsChecked == true)
                OnTecladoVirtual?.Invoke(2);
            else
                OnTecladoVirtual?.Invoke(3);
        }

        /// <summary>
        /// Gets the code from the first child's Tag and the login from the second child's Text.
        /// This relies on the child order set in RetornaGridReg_Vendedor.
        /// </summary>
        private void sfButton_Click(object sender, RoutedEventArgs e)
        {
            var XGrid = (Grid)((Button)sender).Content;
            int iCodigo = Converte.CInt(((TextBlock)XGrid.Children[0]).Tag.ToString());
            var sUsuario = ((TextBlock)XGrid.Children[1]).Text;

            onRegistro_VendedorAlterado?.Invoke(iCodigo, sUsuario, SeguirFluxo);
        }

        private void BtnBuscar_Click(object sender, RoutedEventArgs e)
        {
            Registro_LocalizarVendedor();
        }

        /// <summary>
        /// Code 0 with an empty login tells the listener that no seller was chosen.
        /// </summary>
        private void BtnCancelarTela_Click(object sender, RoutedEventArgs e)
        {
            onRegistro_VendedorAlterado?.Invoke(0, "", SeguirFluxo);
        }

        #endregion

        private void TxtFiltro_TouchDown(object sender, System.Windows.Input.TouchEventArgs e)
        {
            Registro_ValidarTeclado();
            Digitou = true;
        }

        /// <summary>
        /// Reuses the touch handler, which ignores its arguments, so passing null is enough.
        /// </summary>
        private void TxtFiltro_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            TxtFiltro_TouchDown(null, null);
        }

        public void KeyDownExecute(KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // After new input, Enter runs a search. Otherwise it selects the button in Tag,
                // and does nothing when Tag is null, for example after a message was shown.
                if (Digitou)
                    BtnBuscar_Click(null, null);
                else
                {
                    if (GridVendedor.Tag != null)
                    {
                        sfButton_Click((Button)GridVendedor.Tag, null);   
                    }
                    
                }
            }
            else if (e.Key == Key.Escape)
                onRegistro_VendedorAlterado?.Invoke(0, "", SeguirFluxo);
            else if (e.Key == Key.Up || e.Key == Key.Down)
            {
                // Up and Down are passed to the shared grid helper to move through the results,
                // and are marked handled.
                Configuracoes.Grid_Terminal.ManipulaRegistrosGrid(ScrollVendedor, GridVendedor, e.Key, this, true);

                e.Handled = true;
            }
            else if (e.Key == Key.Left || e.Key == Key.Right)
            {
                // Switching the search mode counts as new input, so the next Enter searches again
                // with the new mode.
                Digitou = true;

                // Right cycles the modes Codigo to Usuario to Razao and back to Codigo, and Left
                // goes the other way. For example, Codigo with Left becomes Razao.
                if (Converte.CBool(RdCodigo.IsChecked))
                {
                    if (e.Key == Key.Left)
                        RdRazao.IsChecked = true;
                    else
                        RdUsuario.IsChecked = true;
                }
                else if (Converte.CBool(RdUsuario.IsChecked))
                {
                    if (e.Key == Key.Left)
                        RdCodigo.IsChecked = true;
                    else
                        RdRazao.IsChecked = true;
                }
                else if (Converte.CBool(RdRazao.IsChecked))
                {
                    if (e.Key == Key.Left)
                        RdUsuario.IsChecked = true;
                    else
                        RdCodigo.IsChecked = true;
                }

                e.Handled = true;
            }
            else
            {
                Digitou = true;

                // The new text is worked out from the current text and the key by the shared
                // Configuracoes helper.
                var sTextOld = TxtFiltro.Text;
                // The key is applied to the filter text here, and marked handled so the focused
                // text box does not take it as well.
                TxtFiltro.Text = Configuracoes.RetornaStringControle(TxtFiltro.Text, e);

                // When the text changed, the stored first result no longer matches the filter, so
                // it is dropped.
                if (sTextOld != TxtFiltro.Text)
                    GridVendedor.Tag = null;
                e.Handled = sTextOld != TxtFiltro.Text;
            }
        }
    }
}
