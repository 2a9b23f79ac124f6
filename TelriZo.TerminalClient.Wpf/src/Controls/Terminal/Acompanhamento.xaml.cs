/*
 * Shows the side items ("acompanhamentos") of one order item as a scrollable list of buttons and
 * lets the operator add, link or cancel them. Show fills the list through Registro_Preencher and
 * Registro_Localizar, which fetch the options from clProdutoService and rebuild
 * GridScrollAcompanhamentos. The grid's Tag holds the last focused row button, and that button is
 * what Return and Delete act on. Saving or cancelling calls the service and then reloads the list,
 * trying to keep the same row selected. Progress goes out through DefineRetorno with status 1
 * (working), 2 (success) or 3 (error), and FecharTela asks the owner to close the panel.
 */
using Zenlenex_Framework.WPF.Toolkit;
using SeltaTix.Models;
using SeltaTix.Shared.Util;
using TelriZo.TerminalClient.Wpf.Code;
using TelriZo.TerminalClient.Wpf.Code.Models;
using TelriZo.TerminalClient.Wpf.Code.Models.Produtos;
using TelriZo.TerminalClient.Wpf.Code.Service;
using NordaTix;
using SeltaTix;
using TelriZo.TerminalClient.Wpf.Controls.Terminal;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using FormEventArgs = System.Windows.Forms.KeyEventArgs;

namespace TelriZo.TerminalClient.Wpf.Controls.Terminal
{
    /// <summary>
    /// Interaction logic for Acompanhamento.xaml
    /// </summary>
    public partial class Acompanhamento : UserControl, IKeyDownService
    {
        #region VariaveisGLB
        /// <summary>
        /// Order item id, set only after a successful fetch in Registro_Localizar; Registro_Salvar
        /// sends it to the service and reloads the list with it, so a successful Show must come
        /// first.
        /// </summary>
        public int IdPedidoItem;
        #endregion

        #region FormEvents
        /// <summary>
        /// Colours are applied after InitializeComponent, since InicializarCores needs the XAML
        /// elements to exist.
        /// </summary>
        public Acompanhamento()
        {
            InitializeComponent();

            Configuracoes.Cor_Terminal.InicializarCores(this, null);
            ImgConfirmar.Loaded += Configuracoes.Cor_Terminal.ImagePrimaria_Loaded;
        }

        /// <summary>
        /// Returns the description shown in the header label, which Registro_Preencher sets.
        /// </summary>
        public string DescItem
        {
            get { return lblDescProduto.Text; }
        }

        /// <summary>
        /// Makes the control visible before filling it, so the "Buscando" status and the rebuilt
        /// list show on a visible panel.
        /// </summary>
        public void Show(int idTem, string descricaoItem)
        {
            this.Visibility = Visibility.Visible;
            Registro_Preencher(idTem, descricaoItem);
        }

        /// <summary>
        /// Puts the empty-list placeholder back and raises FecharTela; this method does not change
        /// Visibility itself.
        /// </summary>
        public void Hide()
        {
            Registro_LimparGrid("Nenhum Acompanhamento foi Inserido");
            FecharTela?.Invoke();
        }

        /// <summary>
        /// xStatus is sent as 1 while work runs, 2 on success and 3 on error, with xTexto as the
        /// message to display.
        /// </summary>
        public delegate void OnDefineRetorno(int xStatus, string xTexto);
        public delegate void OnFecharTela();
        #endregion

        #region Eventos
        public event OnDefineRetorno DefineRetorno;
        public event OnFecharTela FecharTela;
        #endregion

        #region Registro
        /// <summary>
        /// Clears the grid, shows the placeholder, then loads the options with no preselection. Any
        /// exception is shown in a message box and reported as status 3.
        /// </summary>
        private void Registro_Preencher(int idTem, string descricaoItem)
        {
            DefineRetorno?.Invoke(1, "Buscando Acompanhamentos do Item");

            // Only the placeholder remains after this until Registro_Localizar rebuilds the rows.
            // Registro_LimparGrid appends a row and does not remove the ones already there.
            this.Dispatcher.Invoke(new System.Action(() => { GridScrollAcompanhamentos.Children.Clear(); GridScrollAcompanhamentos.RowDefinitions.Clear(); }));

            try
            {
                //Define a Descrição do Item Pruduto
                lblDescProduto.Text = descricaoItem;

                // Limpa os Registros da Grid
                Registro_LimparGrid("Nenhum Acompanhamento foi Inserido");

                // Localiza os Registros
                Registro_Localizar(idTem, 0);
            }
            catch (Exception ex)
            {
                this.Dispatcher.Invoke(new System.Action(() => { Configuracoes.MostrarMensagem("Enviar Solicitação", "Houve um erro ao executar o Processo. Detalhe: " + ex.Message, Mensagem.TpMensagem.Erro, new string[] { "OK" }, "OK", Window.GetWindow(this), true, true); }));
                DefineRetorno?.Invoke(3, "Erro ao Executar o Comando");
            }
        }

        /// <summary>
        /// Fetches the options of idItem and rebuilds the rows. xIdOpcao &gt; 0 selects the row
        /// with that option id. With 0, the row whose description matches the previously focused
        /// row is selected; if none matches, the first row is. Exceptions propagate to the caller,
        /// including through Dispatcher.Invoke.
        /// </summary>
        private void Registro_Localizar(int idItem, int xIdOpcao)
        {
            try
            {
                int retStatus = 0;
                string retMessage = string.Empty;

                clProdutoService prodS = new clProdutoService();
                List<ProdutoAcompanhamentoTerminal> retAcompanhamentos = prodS.Acompanhamentos.BuscarAcompanhamentos(idItem, out retMessage, out retStatus);
                // A service status of 1 means failure: the message is passed on as status 3 and
                // the grid keeps what it had.
                if (retStatus == 1)
                {
                    DefineRetorno?.Invoke(3, retMessage);
                    return;
                }
                DefineRetorno?.Invoke(2, "Comando executado com Sucesso!");

                IdPedidoItem = idItem;

                int ItemSelect = 0;
                string DescSelect = string.Empty;
                if (xIdOpcao == 0)
                {
                    // Localiza o te Registro Selecionado
                    if (GridScrollAcompanhamentos.Tag != null)
                    {
                        // The Tag holds the last focused row button, and its content Grid has the
                        // description TextBlock at Children[1]. Coming from Registro_Preencher,
                        // the Tag was already set to null by Registro_LimparGrid, so nothing is
                        // preselected there.
                        DescSelect = (ItemSelect == 0) ? ((TextBlock)((Grid)((Button)GridScrollAcompanhamentos.Tag).Content).Children[1]).Text.ToString() : string.Empty;
                    }
                }
                else
                {
                    ItemSelect = xIdOpcao;
                }

                this.Dispatcher.Invoke(new System.Action(() => {

                    GridScrollAcompanhamentos.Children.Clear();
                    GridScrollAcompanhamentos.RowDefinitions.Clear();

                    // An empty result shows only the placeholder row, and no row gets focus.
                    if (retAcompanhamentos.Count == 0)
                    {
                        Registro_LimparGrid("Nenhum Acompanhamento foi Inserido");
                        return;
                    }

                    Button BrdSel = null;
                    foreach (ProdutoAcompanhamentoTerminal item in retAcompanhamentos)
                    {
                        GridScrollAcompanhamentos.RowDefinitions.Add(new RowDefinition());

                        Button xGrid = RetornaGridReg_Acompanhamento(item.IdOpcao, item.DescricaoOpcao);

                        GridScrollAcompanhamentos.Children.Add(xGrid);
                        Grid.SetRow(xGrid, GridScrollAcompanhamentos.RowDefinitions.Count - 1);
                        Grid.SetColumn(xGrid, 0);

                        // For example, after saving returns option id 57, ItemSelect is 57 and
                        // that row is chosen. After a cancel, ItemSelect is 0 and the row is found
                        // by the stored description instead.
                        if (((item.IdOpcao == ItemSelect) && ItemSelect > 0) || item.DescricaoOpcao == DescSelect)
                        {
                            BrdSel = xGrid;
                        }
                    }

                    if (GridScrollAcompanhamentos.Children.Count > 0)
                    {
                        Button xBorder = (Button)GridScrollAcompanhamentos.Children[0];
                        if (BrdSel != null)
                        {
                            xBorder = BrdSel;
                        }

                        // Focus is set from a one-shot 1 ms timer, so it runs after this
                        // dispatcher call has finished adding the rows. The Tag is updated only at
                        // that point, and the timer stops itself after the first tick.
                        DispatcherTimer tFocus = new DispatcherTimer();
                        tFocus.Tick += (s, ev) => {
                            Configuracoes.Grid_Terminal.AdicionaFocusRegistro(ScrollAcompanhamentos, GridScrollAcompanhamentos, xBorder, true, this);
                            GridScrollAcompanhamentos.Tag = xBorder;
                            ((DispatcherTimer)s).Stop();
                        };
                        tFocus.Interval = new TimeSpan(0, 0, 0, 0, 1);
                        tFocus.Start();
                    }

                }));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region GridAssit
        /// <summary>
        /// Appends a single non-focusable button showing xMensagem and clears the selection Tag.
        /// Return and Delete do nothing while the Tag is null.
        /// </summary>
        private void Registro_LimparGrid(string xMensagem)
        {
            GridScrollAcompanhamentos.Tag = null;
            GridScrollAcompanhamentos.RowDefinitions.Add(new RowDefinition());
            Button xGrid = new Button
            {
                Name = "BrdSemCad",
                Background = (System.Windows.Media.Brush)this.FindResource("Terciaria_Background"),
                Focusable = false,
                Margin = new Thickness(0, 0, 0, 0),
                Padding = new Thickness(0),
                Tag = GridScrollAcompanhamentos,
                Template = (ControlTemplate)this.FindResource("BotaoPadrao"),
                OverridesDefaultStyle = true,
                Height = 48,
                VerticalContentAlignment = System.Windows.VerticalAlignment.Center,
                HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center,
                BorderBrush = (System.Windows.Media.Brush)new BrushConverter().ConvertFrom("#00FFFFFF"),
                BorderThickness = new Thickness(3),
                Cursor = Cursors.Hand
            };

            TextBlock txt = new TextBlock();
            txt.Foreground = (System.Windows.Media.Brush)this.FindResource("Terciaria_ForeColor");
            txt.FontSize = 20;
            txt.Text = xMensagem;
            txt.TextAlignment = System.Windows.TextAlignment.Center;
            txt.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            xGrid.Content = txt;

            GridScrollAcompanhamentos.Children.Add(xGrid);
            Grid.SetRow(xGrid, GridScrollAcompanhamentos.RowDefinitions.Count - 1);
            Grid.SetColumn(xGrid, 0);
        }

        /// <summary>
        /// Builds one option row: a check image in column 0 and the description TextBlock in column
        /// 1. The TextBlock's Tag carries the option id, and sfButtonAcomp_Click and
        /// Registro_Localizar depend on this Children[1] layout.
        /// </summary>
        private Button RetornaGridReg_Acompanhamento(int xIdOpcao, string xDescricao)
        {
            Button xBorder = new Button();
            xBorder.Click += sfButtonAcomp_Click;

            xBorder.Focusable = false;
            xBorder.Tag = GridAcompanhamento;
            xBorder.Margin = new Thickness(0, 0, 0, 0);
            xBorder.Padding = new Thickness(0);
            xBorder.Template = (ControlTemplate)this.FindResource("BotaoPadrao");
            xBorder.OverridesDefaultStyle = true;
            xBorder.Height = 50;
            xBorder.BorderBrush = (System.Windows.Media.Brush)new BrushConverter().ConvertFrom("#00FFFFFF");
            xBorder.BorderThickness = new Thickness(2);
            xBorder.Cursor = Cursors.Hand;
            xBorder.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Stretch;
            xBorder.VerticalContentAlignment = System.Windows.VerticalAlignment.Stretch;

            Grid xStack = new Grid();
            xStack.Margin = new Thickness(-1);
            xStack.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            xStack.ColumnDefinitions.Add(new ColumnDefinition { Width = System.Windows.GridLength.Auto });
            xStack.ColumnDefinitions.Add(new ColumnDefinition { Width = System.Windows.GridLength.Auto });

            Image xImg = new Image();
            xImg.Source = new BitmapImage(new Uri("pack://application:,,,/Images/CheckVazio.png"));
            xImg.Width = 25;
            xImg.Height = 25;
            xImg.Tag = 0;
            xImg.Loaded += Configuracoes.Cor_Terminal.ImageTerciaria_Loaded;
            xImg.Margin = new Thickness(15, 0, 15, 0);
            xImg.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            xImg.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            xImg.Stretch = Stretch.Uniform;
            xStack.Children.Add(xImg);

            TextBlock txt = new TextBlock();
            txt.Text = xDescricao.ToString();
            txt.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            txt.Margin = new Thickness(10, 5, 10, 5);
            txt.FontSize = 22;
            txt.Foreground = (System.Windows.Media.Brush)this.FindResource("Terciaria_ForeColor");
            txt.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            txt.TextWrapping = System.Windows.TextWrapping.NoWrap;
            txt.TextTrimming = System.Windows.TextTrimming.CharacterEllipsis;
            txt.Tag = xIdOpcao;
            xStack.Children.Add(txt);

            xBorder.Background = (System.Windows.Media.SolidColorBrush)this.FindResource("Terciaria_Background");
            // Option id 0 gets the empty check and image Tag 0, so it shows as not yet linked. Any
            // other id gets the filled check and Tag 1.
            if (xIdOpcao == 0)
            {
                xImg.Tag = 0;
                xImg.Source = new BitmapImage(new Uri("pack://application:,,,/Images/CheckVazio.png"));
            }
            else
            {
                xImg.Tag = 1;
                xImg.Source = new BitmapImage(new Uri("pack://application:,,,/Images/CheckCheio.png"));
            }

            Grid.SetRow(xImg, 0);
            Grid.SetColumn(xImg, 0);
            Grid.SetRow(txt, 0);
            Grid.SetColumn(txt, 1);

            xBorder.Content = xStack;

            return xBorder;
        }
        #endregion

        #region Salvar

        #region Eventos Button
        /// <summary>
        /// Saves a typed or clicked description against IdPedidoItem. The service returns the new
        /// option id, which the reload uses to select the new row. An empty description clears the
        /// text box and reports status 3 without calling the service.
        /// </summary>
        private void Registro_Salvar(string xDescAcomp)
        {
            DefineRetorno?.Invoke(1, "Salvando Acompanhamento do Item");

            try
            {
                string retMessage = string.Empty;
                int retStatus = 0;

                if (xDescAcomp == string.Empty)
                {
                    this.TxtDescAcomp.Text = string.Empty;
                    DefineRetorno?.Invoke(3, "Nenhum Acompanhamento Informado");
                    return;
                }

                clProdutoService prodS = new clProdutoService();
                int xRetAcomp = prodS.Acompanhamentos.SalvarAcompanhamento(IdPedidoItem, xDescAcomp, out retMessage, out retStatus);
                if (retStatus == 1)
                {
                    DefineRetorno?.Invoke(3, retMessage);
                    return;
                }
                DefineRetorno?.Invoke(2, "Comando executado com Sucesso!");

                this.TxtDescAcomp.Text = string.Empty;
                // Registro_Localizar runs in the try block, so a failing reload is reported here
                // as well.
                this.Dispatcher.Invoke(new System.Action(() => { Registro_Localizar(IdPedidoItem, xRetAcomp); }));
            }
            catch (Exception ex)
            {
                this.Dispatcher.Invoke(new System.Action(() => { Configuracoes.MostrarMensagem("Enviar Solicitação", "Houve um erro ao executar o Processo. Detalhe: " + ex.Message, Mensagem.TpMensagem.Erro, new string[] { "OK" }, "OK", Window.GetWindow(this), true, true); }));
                DefineRetorno?.Invoke(3, "Erro ao Executar o Comando");
            }
        }

        /// <summary>
        /// Cancels the option with id xIdOpcao through the service, then reloads with 0, so the
        /// selection falls back to the previously focused description. Id 0 is refused because such
        /// a row has nothing linked to cancel.
        /// </summary>
        private void Registro_Deletar(int xIdOpcao)
        {
            DefineRetorno?.Invoke(1, "Cancelando Acompanhamento do Item");

            try
            {
                string retMessage = string.Empty;
                int retStatus = 0;

                if (xIdOpcao == 0)
                {
                    DefineRetorno?.Invoke(3, "Acompanhamento não Vinculado!");
                    return;
                }

                clProdutoService prodS = new clProdutoService();
                prodS.Acompanhamentos.CancelarAcompanhamento(xIdOpcao, out retMessage, out retStatus);
                if (retStatus == 1)
                {
                    DefineRetorno?.Invoke(3, retMessage);
                    return;
                }
                DefineRetorno?.Invoke(2, "Comando executado com Sucesso!");

                this.TxtDescAcomp.Text = string.Empty;
                this.Dispatcher.Invoke(new System.Action(() => { Registro_Localizar(IdPedidoItem, 0); }));
            }
            catch (Exception ex)
            {
                this.Dispatcher.Invoke(new System.Action(() => { Configuracoes.MostrarMensagem("Enviar Solicitação", "Houve um erro ao executar o Processo. Detalhe: " + ex.Message, Mensagem.TpMensagem.Erro, new string[] { "OK" }, "OK", Window.GetWindow(this), true, true); }));
                DefineRetorno?.Invoke(3, "Erro ao Executar o Comando");
            }
        }

        #region ButtonReg

        /// <summary>
        /// Saves the text typed in TxtDescAcomp. The Return key also calls this with null
        /// arguments, which it does not read.
        /// </summary>
        private void BtnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            Registro_Salvar(TxtDescAcomp.Text.ToString());
        }

        /// <summary>
        /// Toggles a row by its TextBlock Tag: id 0 saves the row's description as a new side item,
        /// and any other id cancels that option. For example, a row "Arroz" with id 0 is saved,
        /// while a row with id 57 is cancelled.
        /// </summary>
        private void sfButtonAcomp_Click(object sender, RoutedEventArgs e)
        {
            if (sender != null)
            {
                if (((TextBlock)((Grid)((Button)sender).Content).Children[1]).Tag.ToInt() ==  0)
                {
                    Registro_Salvar(((TextBlock)((Grid)((Button)sender).Content).Children[1]).Text.ToString());
                }
                else { Registro_Deletar(((TextBlock)((Grid)((Button)sender).Content).Children[1]).Tag.ToInt()); }
            }
        }
        #endregion

        #endregion
        #endregion

        #region KyEvents
        public void KeyDownExecute(FormEventArgs e)
        {
        }

        /// <summary>
        /// Handles all keys for the panel. Navigation goes to Grid_Terminal, Return and Delete act
        /// on the focused row or the typed text, Escape clears the text or hides the panel, and
        /// every other key edits TxtDescAcomp.
        /// </summary>
        public void KeyDownExecute(KeyEventArgs e)
        {
            // Tab is not matched by the else-if chain below, so it also reaches the final branch
            // that edits the text.
            if (e.Key == Key.Tab)
            {
                Configuracoes.Grid_Terminal.ManipulaRegistrosGrid(ScrollAcompanhamentos, GridScrollAcompanhamentos, Key.Down, this, true);
            }

            // Every arrow key, like Tab, is passed to ManipulaRegistrosGrid as Key.Down.
            if (e.Key == Key.Left || e.Key == Key.Right || e.Key == Key.Down || e.Key == Key.Up)
            {
                Configuracoes.Grid_Terminal.ManipulaRegistrosGrid(ScrollAcompanhamentos, GridScrollAcompanhamentos, Key.Down, this, true);
            }
            else if (e.Key == Key.Return)
            {
                // Typed text takes priority over the focused row, so Return saves the new
                // description instead of toggling the row.
                if (TxtDescAcomp.Text.Length > 0)
                {
                    BtnConfirmar_Click(null, null);
                }
                else if (GridScrollAcompanhamentos.Tag != null) {
                    sfButtonAcomp_Click(GridScrollAcompanhamentos.Tag, null);
                }
                e.Handled = true;
            }
            else if (e.Key == Key.Delete)
            {
                // This goes through the same toggle as a click, so Delete on a row with id 0 saves
                // it rather than cancelling it.
                if (GridScrollAcompanhamentos.Tag != null) {
                    sfButtonAcomp_Click((Button)GridScrollAcompanhamentos.Tag, null);
                }
                e.Handled = true;
            }
            else if (e.Key == Key.Escape)
            {
                // A first Escape clears typed text and a second one hides the panel. On the hide
                // path, e.Handled is left unset.
                if (string.IsNullOrEmpty(TxtDescAcomp.Text))
                {
                    Hide();
                    return;
                }
                TxtDescAcomp.Text = string.Empty;
                e.Handled = true;
            }
            else
            {
                // The key and the current text go to Configuracoes.RetornaStringControle, and the
                // string it returns replaces the text box content.
                TxtDescAcomp.Text = Configuracoes.RetornaStringControle(TxtDescAcomp.Text, e, false, false);
                e.Handled = true;
            }
        }
        #endregion
    }
}
