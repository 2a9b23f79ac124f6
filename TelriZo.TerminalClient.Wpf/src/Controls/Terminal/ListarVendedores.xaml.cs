/*
 * Shows a keyboard-driven picker that lists sellers and reports which one the user chose. Show
 * makes the control visible and loads the full list through Registro_Preencher and
 * Registro_Localizar; typing filters the list, and Enter runs the search again with the typed
 * text. Each seller becomes a Button in GridScrollVemdedores whose Tag holds the UsuarioTerminal.
 * The grid's own Tag holds the focused button, which Enter and Delete act on. The owner follows
 * progress and results through DefineRetorno, OnSelecionouVendedor and OnFecharTela.
 */
using TelriZo.TerminalClient.Wpf.Code.Models;
using TelriZo.TerminalClient.Wpf.Code.Models.Usuario;
using TelriZo.TerminalClient.Wpf.Code.Service;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace TelriZo.TerminalClient.Wpf.Controls.Terminal
{
    /// <summary>
    /// Interação lógica para ListarVendedores.xaml
    /// </summary>
    public partial class ListarVendedores : UserControl, Code.Models.IKeyDownService
    {
        #region Variáveis
        private const string MensagemSemVendedor = "Nenhum Vendedor Disponível";
        private const string BuscandoVendedor = "Buscando Vendedores";
        #endregion

        #region Delegates
        /// <summary>
        /// Raised with false when the user leaves without choosing (Hide) and with true right after
        /// a seller was chosen.
        /// </summary>
        public delegate void FecharTela(bool vendedorSelecionado);
        /// <summary>
        /// Progress channel for the host: this control sends 1 with the searching text, 2 on
        /// success and 3 with an error text.
        /// </summary>
        public delegate void OnDefineRetorno(int xStatus, string xTexto);
        /// <summary>
        /// Carries the seller's IdUsuario and Usuario fields; this control always passes true for
        /// xSeguirFluxo.
        /// </summary>
        public delegate void SelecionouVendedor(int codigo, string nome, bool xSeguirFluxo);
        #endregion

        #region Eventos

        public event OnDefineRetorno DefineRetorno;
        public event FecharTela OnFecharTela;
        public event SelecionouVendedor OnSelecionouVendedor;
        #endregion

        #region Construtor
        /// <summary>
        /// Seleção de Vendedores
        /// </summary>
        public ListarVendedores()
        {
            InitializeComponent();
            // Colours are applied before the Loaded handler is attached, so the confirm image is
            // tinted as the primary image once it loads.
            Code.Configuracoes.Cor_Terminal.InicializarCores(this);
            ImgConfirmar.Loaded += Code.Configuracoes.Cor_Terminal.ImagePrimaria_Loaded;
        }
        #endregion

        #region Métodos Públicos
        /// <summary>
        /// Call this to open the picker; each call rebuilds the list from a fresh, unfiltered
        /// search.
        /// </summary>
        public void Show()
        {
            Visibility = Visibility.Visible;
            Registro_Preencher();
        }

        /// <summary>
        /// Only raises OnFecharTela(false); it does not change Visibility, so the subscriber must
        /// actually close or hide the control.
        /// </summary>
        public void Hide()
        {
            OnFecharTela?.Invoke(false);
        }
        #endregion

        #region Métodos
        #region Dados
        private void Registro_Preencher()
        {
            // Tells the host a search is in progress before any data is requested.
            DefineRetorno?.Invoke(1, BuscandoVendedor);
            Dispatcher.Invoke(() =>
            {
                GridScrollVemdedores.Children.Clear();
            });
            try
            {
                // Puts the "no seller" placeholder in first so the grid is never empty while the
                // search runs; Registro_Localizar clears it again when the results arrive.
                Registro_LimparGrid(MensagemSemVendedor);
                // An empty filter asks BuscarVendedores for every seller.
                Registro_Localizar();
            }
            catch (Exception ex)
            {
                // Exceptions rethrown by Registro_Localizar end here: the user sees the detail in
                // a dialog and the host gets status 3.
                Dispatcher.Invoke(() =>
                {
                    Code.Configuracoes.MostrarMensagem("Enviar Solicitação", "Houve um erro ao executar o Processo. Detalhe: " + ex.Message, Mensagem.TpMensagem.Erro,
                    new string[] { "OK" }, "OK", Window.GetWindow(this));
                });
                DefineRetorno?.Invoke(3, "Erro ao Executar o Comando");
            }
        }

        /// <summary>
        /// Queries the sellers matching pesquisaVendedor, reports the outcome through DefineRetorno
        /// and rebuilds the grid on the UI thread. Called with no filter from Registro_Preencher
        /// and with the typed text from BtnConfirmar_Click.
        /// </summary>
        private void Registro_Localizar(string pesquisaVendedor = "")
        {
            try
            {
                int xStatus = 0;
                string xTexto = string.Empty;
                clUsuario xClass = new clUsuario();

                var vendedores = xClass.Usuario.BuscarVendedores(pesquisaVendedor, out xTexto, out xStatus);

                // A status of 1 from the service counts as failure: its message is sent to the
                // host as status 3 and the grid keeps what it showed before.
                if (xStatus == 1)
                {
                    DefineRetorno?.Invoke(3, xTexto);
                    return;
                }

                DefineRetorno?.Invoke(2, "Comando executado com Sucesso!");

                // Preferred selection for the rebuilt list; a button matching these values is
                // focused instead of the first row.
                var xIdItemSel = 0;
                var xDescSel = string.Empty;

                Dispatcher.Invoke(() =>
                {
                    GridScrollVemdedores.Children.Clear();
                    // Rows are cleared along with children so the new list starts at row 0 and
                    // does not pile up empty rows across searches.
                    GridScrollVemdedores.RowDefinitions.Clear();

                    if (vendedores.Count == 0)
                    {
                        // With no results the placeholder returns, which also sets the grid Tag to
                        // null so Enter and Delete have nothing to act on.
                        Registro_LimparGrid(MensagemSemVendedor);
                        return;
                    }

                    Button xItemSel = null;

                    foreach (UsuarioTerminal vendedor in vendedores)
                    {
                        RowDefinition rowDefinition = new RowDefinition();
                        GridScrollVemdedores.RowDefinitions.Add(rowDefinition);

                        Button xItem = RetornaGridReg_Acompanhamento(vendedor);
                        GridScrollVemdedores.Children.Add(xItem);
                        // Each button goes into the row just added; for the third seller
                        // RowDefinitions.Count is 3, so it goes to row 2.
                        Grid.SetRow(xItem, GridScrollVemdedores.RowDefinitions.Count - 1);
                        Grid.SetColumn(xItem, 0);

                        if ((vendedor.IdUsuario == xIdItemSel && xIdItemSel > 0) || vendedor.Nome == xDescSel)
                        {
                            xItemSel = xItem;
                        }
                    }

                    if (GridScrollVemdedores.Children.Count > 0)
                    {
                        // All children are seller buttons at this point, so the cast holds; the
                        // first row is the default focus.
                        Button xBrder = (Button)GridScrollVemdedores.Children[0];

                        if (xItemSel != null)
                        {
                            xBrder = xItemSel;
                        }

                        // Focus is set from a one-shot timer rather than right away, so it runs on
                        // a later dispatcher turn after this callback has added the buttons.
                        DispatcherTimer timer = new DispatcherTimer();
                        timer.Tick += (s, ev) =>
                        {
                            Code.Configuracoes.Grid_Terminal.AdicionaFocusRegistro(ScrollVendedores, GridScrollVemdedores, xBrder, true, this);
                            // Records the focused button; KeyDownExecute reads this Tag for Enter
                            // and Delete.
                            GridScrollVemdedores.Tag = xBrder;
                            ((DispatcherTimer)s).Stop();
                        };
                        timer.Interval = new TimeSpan(0, 0, 0, 0, 1);
                        timer.Start();
                    }
                });
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Adds a single non-focusable row showing xMensagem and clears the grid Tag so no seller
        /// counts as focused. It adds a row without clearing old rows, so the callers clear the
        /// grid first.
        /// </summary>
        void Registro_LimparGrid(string xMensagem)
        {
            GridScrollVemdedores.Tag = null;

            RowDefinition rowDefinition = new RowDefinition();
            GridScrollVemdedores.RowDefinitions.Add(rowDefinition);
            Button xDdados = new Button()
            {
                Name = "BrdSemCad",
                Background = (Brush)this.FindResource("Terciaria_Background"),
                Focusable = false,
                Margin = new Thickness(0, 0, 0, 0),
                Padding = new Thickness(0),
                Tag = GridScrollVemdedores,
                Template = (ControlTemplate)this.FindResource("BotaoPadrao"),
                OverridesDefaultStyle = true,
                Height = 48,
                VerticalContentAlignment = VerticalAlignment.Center,
                HorizontalContentAlignment = HorizontalAlignment.Center,
                BorderBrush = (Brush)new BrushConverter().ConvertFrom("#00FFFFFF"),
                BorderThickness = new Thickness(3),
                Cursor = Cursors.Hand
            };

            TextBlock xTexto = new TextBlock()
            {
                Foreground = (Brush)this.FindResource("Terciaria_ForeColor"),
                FontSize = 20,
                Text = xMensagem,
                TextAlignment = TextAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center,
            };

            xDdados.Content = xTexto;

            GridScrollVemdedores.Children.Add(xDdados);
            Grid.SetRow(xDdados, GridScrollVemdedores.RowDefinitions.Count - 1);
            Grid.SetColumn(xDdados, 0);
        }

        /// <summary>
        /// Builds one clickable row for a seller: a two-column grid with an icon and the name, with
        /// the seller object in the Tag of both the button and the text.
        /// </summary>
        Button RetornaGridReg_Acompanhamento(UsuarioTerminal usuario)
        {
            Button xDdados = new Button()
            {
                Focusable = false,
                Tag = usuario,
                Margin = new Thickness(0, 0, 0, 0),
                Padding = new Thickness(0),
                Template = (ControlTemplate)this.FindResource("BotaoPadrao"),
                OverridesDefaultStyle = true,
                Height = 50,
                BorderBrush = (Brush)new BrushConverter().ConvertFrom("#00FFFFFF"),
                BorderThickness = new Thickness(2),
                Cursor = Cursors.Hand,
                HorizontalContentAlignment = HorizontalAlignment.Stretch,
                VerticalContentAlignment = VerticalAlignment.Stretch,
            };
            // Clicking a row chooses that seller at once, through the same handler that Enter and
            // Delete use.
            xDdados.Click += sfButtonAcomp_Click;

            Grid grdContent = new Grid();
            grdContent.Margin = new Thickness(-1);
            RowDefinition rowDefinition = new RowDefinition();
            rowDefinition.Height = new GridLength(1, GridUnitType.Star);
            grdContent.RowDefinitions.Add(rowDefinition);

            ColumnDefinition columnDefinition = new ColumnDefinition();
            columnDefinition.Width = GridLength.Auto;

            ColumnDefinition columnDefinition2 = new ColumnDefinition();
            columnDefinition2.Width = GridLength.Auto;

            grdContent.ColumnDefinitions.Add(columnDefinition);
            grdContent.ColumnDefinitions.Add(columnDefinition2);

            Image image = new Image()
            {
                Source = new BitmapImage(new Uri("pack://application:,,,/Images/CheckVazio.png")),
                Width = 25,
                Height = 25,
                Tag = 0,
                Margin = new Thickness(15, 0, 15, 0),
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center,
                Stretch = Stretch.Uniform,
            };
            
            image.Loaded += Code.Configuracoes.Cor_Terminal.ImageTerciaria_Loaded;

            grdContent.Children.Add(image);

            TextBlock text = new TextBlock()
            {
                Text = " " + usuario.Nome.ToString(),
                Tag = usuario,
                HorizontalAlignment = HorizontalAlignment.Left,
                Margin = new Thickness(10, 5, 10, 5),
                FontSize = 22,
                Foreground = (Brush)this.FindResource("Terciaria_ForeColor"),
                VerticalAlignment = VerticalAlignment.Center,
                TextWrapping = TextWrapping.NoWrap,
                TextTrimming = TextTrimming.CharacterEllipsis
            };

            grdContent.Children.Add(text);

            xDdados.Background = (SolidColorBrush)this.FindResource("Terciaria_Background");

            image.Tag = 0;
            // Replaces the source set in the initializer, so the row shows the seller icon.
            image.Source = new BitmapImage(new Uri("pack://application:,,,/Images/Vendedor.png"));
            Grid.SetRow(image, 0);
            Grid.SetColumn(image, 0);

            Grid.SetRow(text, 0);
            Grid.SetColumn(text, 1);

            xDdados.Content = grdContent;

            return xDdados;
        }
        #endregion

        #region Eventos

        /// <summary>
        /// Runs the search with the current text; KeyDownExecute also calls it with null arguments
        /// when Enter is pressed with text typed.
        /// </summary>
        private void BtnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Registro_Localizar(txtVendedor.Text);
            }
            catch (Exception ex)
            {
                Dispatcher.Invoke(() =>
                {
                    Code.Configuracoes.MostrarMensagem("Enviar Solicitação", "Houve um erro ao executar o Processo. Detalhe: " + ex.Message, Mensagem.TpMensagem.Erro,
                    new string[] { "OK" }, "OK", Window.GetWindow(this));
                });
                DefineRetorno?.Invoke(3, "Erro ao Executar o Comando");
            }
        }

        private void sfButtonAcomp_Click(object sender, RoutedEventArgs e)
        {
            // The sender is either a clicked row or the button taken from the grid Tag; its Tag
            // must be a UsuarioTerminal for the cast to succeed.
            if (sender != null)
            {
                UsuarioTerminal xVendedor = (UsuarioTerminal)((Button)sender).Tag;
                OnSelecionouVendedor?.Invoke(xVendedor.IdUsuario, xVendedor.Usuario, true);
                // Selection is reported before closing, so the host has the seller before it tears
                // down the screen.
                OnFecharTela?.Invoke(true);
            }
        }

        public void KeyDownExecute(System.Windows.Forms.KeyEventArgs e)
        {
        }

        #endregion
        #endregion

        /// <summary>
        /// Handles all keys while the picker is active. Arrow keys and Tab move the focused row,
        /// Enter searches or chooses, Delete chooses, Escape clears or closes, and any other key
        /// edits the search text.
        /// </summary>
        public void KeyDownExecute(KeyEventArgs e)
        {
            if (e.Key == Key.Right || e.Key == Key.Down || e.Key == Key.Tab)
            {
                // Right, Down and Tab all move to the next row; the grid helper receives Key.Down
                // for each of them.
                TelriZo.TerminalClient.Wpf.Code.Configuracoes.Grid_Terminal.ManipulaRegistrosGrid(ScrollVendedores, GridScrollVemdedores, Key.Down, this, true, 0);
            }
            else if (e.Key == Key.Left || e.Key == Key.Up)
            {
                TelriZo.TerminalClient.Wpf.Code.Configuracoes.Grid_Terminal.ManipulaRegistrosGrid(ScrollVendedores, GridScrollVemdedores, Key.Up, this, true, 0);
            }
            else if (e.Key == Key.Enter)
            {
                // Typed text takes priority: Enter runs the filter, and only with an empty box
                // does it choose the focused seller.
                if (txtVendedor.Text.Length > 0)
                    BtnConfirmar_Click(null, null);

                else if (GridScrollVemdedores.Tag != null)
                    sfButtonAcomp_Click(GridScrollVemdedores.Tag, null);

                e.Handled = true;
            }
            else if (e.Key == Key.Delete)
            {
                if (GridScrollVemdedores.Tag != null)
                    sfButtonAcomp_Click((Button)GridScrollVemdedores.Tag, null);

                e.Handled = true;
            }
            else if (e.Key == Key.Escape)
            {
                // The first Escape clears a typed filter; a second Escape on an empty box closes
                // without a selection. The key is left unhandled when closing.
                if (string.IsNullOrEmpty(txtVendedor.Text))
                {
                    Hide();
                }
                else
                {
                    txtVendedor.Text = string.Empty;
                    e.Handled = true;
                }
            }
            else
            {
                // Keys not handled above are turned into edits of the search text by
                // RetornaStringControle, and the key is marked handled so nothing else processes
                // it.
                txtVendedor.Text = Code.Configuracoes.RetornaStringControle(txtVendedor.Text, e);
                e.Handled = true;
            }
        }
    }
}
