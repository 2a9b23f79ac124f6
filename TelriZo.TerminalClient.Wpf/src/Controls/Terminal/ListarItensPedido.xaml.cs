/*
 * Shows the items of one order in two stacked grids, one for open items and one for finalized
 * items. Each row is a Button whose inner Grid keeps the item id in its Tag, and its children sit
 * at fixed positions that other handlers read back by index. Registro_Localizar is the hub: it
 * fetches both item lists through clPedidoService, rebuilds the grids on the dispatcher, restores
 * focus to the previously selected item id and fills the open-item totals; cancel, partial cancel,
 * transfer and confirm all call it again on success. Progress goes out through DefineRetorno with
 * status 1 when a command starts, 2 on success and 3 on failure, and PedidoAlterado fires after an
 * item is cancelled or transferred. While the partial-cancel or accompaniment panel is open, Tag
 * points at it and KeyDownExecute forwards keys there; closing either panel runs
 * CallBack_FecharTela, which clears Tag, unblocks the screen and reloads.
 */
using SeltaTix.Shared.Util;
using TelriZo.TerminalClient.Wpf.Code;
using static TelriZo.TerminalClient.Wpf.Code.Configuracoes;
using TelriZo.TerminalClient.Wpf.Code.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace TelriZo.TerminalClient.Wpf.Controls.Terminal
{
    /// <summary>
    /// Interaction logic for ListarItensPedido.xaml
    /// </summary>
    public partial class ListarItensPedido : UserControl, IKeyDownService
    {
        /// <summary>
        /// Row Button that holds keyboard focus, or null. Its Content is the row's inner Grid,
        /// whose Tag holds the item id; Registro_Localizar reads that id to reselect the same item
        /// after rebuilding. The arrow keys update it by ref through ManipulaRegistrosGrid, and
        /// Return, Delete and T act on it.
        /// </summary>
        public Button FocoGrid;

        /// <summary>
        /// Subscribes to both child panels so that closing either one, or a confirmed partial
        /// cancellation, comes back through this control's handlers.
        /// </summary>
        public ListarItensPedido()
        {
            InitializeComponent();
            Cor_Terminal.InicializarCores(this);
            ImgConfirmar.Loaded += Cor_Terminal.ImagePrimaria_Loaded;
            CancelarItem1.FecharTela += CallBack_FecharTela;
            CancelarItem1.ConfirmarCancelamento += CancelarItem1_ConfirmarCancelamento;
            Acompanhamento.FecharTela += CallBack_FecharTela;
            Acompanhamento.DefineRetorno += CallBack_DefineRetorno;
        }

        /// <summary>
        /// Relays status messages from the accompaniment panel unchanged to this control's own
        /// DefineRetorno subscribers.
        /// </summary>
        private void CallBack_DefineRetorno(int status, string texto)
        {
            DefineRetorno?.Invoke(status, texto);
        }

        /// <summary>
        /// Shared close path for both child panels, the Escape key and the items tab. It unblocks
        /// the screen, hides both panels, clears Tag so KeyDownExecute handles keys here again, and
        /// reloads the current IdPedido with messages on.
        /// </summary>
        private void CallBack_FecharTela()
        {
            DesbloquearComandoTela?.Invoke();
            Acompanhamento.Visibility = Visibility.Collapsed;
            CancelarItem1.Visibility = Visibility.Collapsed;
            Tag = null;
            Registro_Localizar();
        }

        /// <summary>
        /// Reports progress to the host: this file sends 1 when a command starts, 2 on success and
        /// 3 with an error text on failure.
        /// </summary>
        public event OnDefineRetorno DefineRetorno;
        public delegate void OnDefineRetorno(int xStatus, string xTexto);

        /// <summary>
        /// Raised with IdPedido after an item is cancelled, partially cancelled or transferred, so
        /// listeners can refresh the order.
        /// </summary>
        public event OnPedidoAlterado PedidoAlterado;
        public delegate void OnPedidoAlterado(int xIdPedido);

        /// <summary>
        /// BloquearComandoTela fires when a child panel opens. DesbloquearComandoTela fires when a
        /// panel closes or the screen hides. FecharTela fires only from Hide.
        /// </summary>
        public event Code.Service.HelperTerminal.OnExecutar BloquearComandoTela;
        public event Code.Service.HelperTerminal.OnExecutar DesbloquearComandoTela;
        public event Code.Service.HelperTerminal.OnExecutar FecharTela;

        /// <summary>
        /// Runs when CancelarItem1 confirms a partial cancellation of xQuantidade units of item
        /// xIdItem.
        /// </summary>
        private void CancelarItem1_ConfirmarCancelamento(int xIdItem, decimal xQuantidade)
        {
            DefineRetorno?.Invoke(1, "Cancelando Item");
            try
            {
                Code.Service.clPedidoService Service = new Code.Service.clPedidoService();

                var cmdRetProc = Service.Itens.CancelarProdutoParcial(xIdItem, xQuantidade);

                // Item1 false is treated as failure here: Item2 is reported with status 3 and
                // nothing reloads.
                if (!cmdRetProc.Item1)
                {
                    DefineRetorno?.Invoke(3, cmdRetProc.Item2);
                    return;
                }

                DefineRetorno?.Invoke(2, "Comando executado com Sucesso!");

                // Clearing the open grid first makes Registro_Localizar see zero rows when it
                // picks the row height, so the pending section starts at Auto height.
                Dispatcher.Invoke(() =>
                {
                    GridControleProdutos.Children.Clear();
                    Registro_Localizar(IdPedido);
                });
                PedidoAlterado?.Invoke(IdPedido);
                // The panel is finalized only after the reload and PedidoAlterado. A failed or
                // throwing call returns before this line, leaving the panel open with its current
                // entry.
                CancelarItem1.Finalizar();                
            }
            catch (Exception ex)
            {
                // Dispatcher.Invoke runs the message box synchronously on the UI thread, and
                // status 3 is sent only after it returns.
                Dispatcher.Invoke(delegate
                {
                    Code.Configuracoes.MostrarMensagem("Enviar Solicitação", "Houve um erro ao executar o Processo. Detalhe: " + ex.Message, Mensagem.TpMensagem.Erro, new string[] { "OK" }, "OK", Window.GetWindow(this), waitWindow: true, focus: true);
                });
                DefineRetorno?.Invoke(3, "Erro ao Executar o Comando");
            }
        }

        /// <summary>
        /// Id of the order on screen. It is set whenever Registro_Localizar gets a value and reused
        /// by every parameterless reload, by confirm and by PedidoAlterado; zero means no order,
        /// which Registro_ConfirmarItens rejects.
        /// </summary>
        public int IdPedido;
        /// <summary>
        /// Loads and displays an order. A null idPedido reloads the current IdPedido, and
        /// exibirMensagem false suppresses the status messages of the lookup.
        /// </summary>
        public void Show(int? idPedido = null, bool exibirMensagem = true)
        {
            Registro_Localizar(idPedido, exibirMensagem);
        }

        /// <summary>
        /// Switches the layout back to the items view: the accompaniment column shrinks to zero
        /// star width, the items radio button is checked and Tag is cleared so keys are handled
        /// here.
        /// </summary>
        public void ExibirItens()
        {
            colAcompanhamento.Width = new GridLength(0, GridUnitType.Star);
            RdItens.IsChecked = true;
            Acompanhamento.Visibility = Visibility.Collapsed;
            Tag = null;
        }

        /// <summary>
        /// Fetches the open and finalized items of an order and rebuilds both grids on the
        /// dispatcher, keeping focus on the same item id when that item still exists.
        /// </summary>
        private void Registro_Localizar(int? xIdPedido = null, bool exibirMensagem = true)
        {
            try
            {
                // Null means reload the current order, and any value becomes the new IdPedido. For
                // example, Show(5) followed by a reload with no argument queries order 5 both
                // times.
                if (xIdPedido == null)
                {
                    xIdPedido = IdPedido;
                }
                else
                {
                    IdPedido = xIdPedido.Value;
                }

                Code.Service.clPedidoService Service = new Code.Service.clPedidoService();
                // The result carries sucesso and alerta, plus Item2 with the open items and Item3
                // with the finalized items, which feed the two grid builders below.
                var cmdRetProc = Service.Itens.LocalizarItensPedido(xIdPedido.Value);
                // A failed lookup stops here only when exibirMensagem is set; with it off, the
                // code goes on to render the lists that came back.
                if (exibirMensagem && !cmdRetProc.sucesso)
                {
                    DefineRetorno?.Invoke(3, cmdRetProc.alerta);
                    return;
                }

                if (exibirMensagem)
                {
                    DefineRetorno?.Invoke(2, "Comando executado com Sucesso!");
                }

                // The rebuild runs inside Dispatcher.Invoke, which executes synchronously on the
                // UI thread, so the service lookup above can happen on the calling thread.
                Dispatcher.Invoke(delegate
                {
                    ExibirItens();

                    // The row height depends on the child count left from the previous render,
                    // because the grids are cleared only below. For example, 6 rows shown before
                    // give a 2* row capped at 500 pixels, while 3 rows, or a grid emptied by a
                    // cancel, give Auto.
                    RowEmAberto.MaxHeight = 500;
                    if (GridControleProdutos.Children.Count >= 5)
                    {
                        RowEmAberto.Height = new GridLength(2, GridUnitType.Star);
                    }
                    else
                    {
                        RowEmAberto.Height = GridLength.Auto;
                    }

                    // Both grids lose their children and row definitions, and the builders below
                    // add one row per item.
                    GridControleProdutos.Children.Clear();
                    GridControleProdutos.RowDefinitions.Clear();
                    GridControleProdutosConfirmados.Children.Clear();
                    GridControleProdutosConfirmados.RowDefinitions.Clear();

                    Button BtnPedFoco;
                    Button BtnPedFocoFinalizados;
                    // Captures the focused item's id before the rebuild discards its Button, so
                    // the same item can be found among the new rows. It stays 0 when nothing was
                    // focused.
                    int xIdItemSel = 0;
                    if (FocoGrid != null)
                        xIdItemSel = Converte.ToInt(((Grid)FocoGrid.Content).Tag);

                    Registro_LocalizarGridEmAberto(cmdRetProc.Item2, out BtnPedFoco, xIdItemSel);
                    Registro_LocalizarGridFinalizados(cmdRetProc.Item3, out BtnPedFocoFinalizados, xIdItemSel);
                    // A match in the open grid wins; otherwise the match from the finalized grid
                    // is used, which may also be null.
                    if (BtnPedFoco == null)
                        BtnPedFoco = BtnPedFocoFinalizados;

                    // FocoGrid is cleared because its old Button no longer exists; the timer below
                    // sets it again.
                    FocoGrid = null;
                    if (GridControleProdutos.Children.Count > 0 || GridControleProdutosConfirmados.Children.Count > 0)
                    {
                        // Without a match, focus falls on the first row of the open grid, or on
                        // the first row of the finalized grid when no item is open. Placeholders
                        // are added only after this block, so the target is always an item row.
                        Button probrd = null;
                        if (GridControleProdutos.Children.Count > 0)
                            probrd = (Button)GridControleProdutos.Children[0];
                        else
                        {
                            probrd = (Button)GridControleProdutosConfirmados.Children[0];
                        }

                        if (BtnPedFoco != null)
                            probrd = BtnPedFoco;

                        // Focus is applied from a one-shot DispatcherTimer, on a later dispatcher
                        // pass, rather than inside this Invoke. The row's parent Grid and that
                        // Grid's ScrollViewer parent go to AdicionaFocusRegistro. Any exception
                        // there is swallowed and leaves FocoGrid null, and the timer stops itself
                        // after its first tick either way.
                        System.Windows.Threading.DispatcherTimer dTimer = new System.Windows.Threading.DispatcherTimer();
                        dTimer.Tick += (s, ev) =>
                        {
                            try
                            {
                                Grid parentGrid = probrd.Parent as Grid;
                                ScrollViewer parentScroll = parentGrid.Parent as ScrollViewer;
                                Code.Configuracoes.Grid_Terminal.AdicionaFocusRegistro(parentScroll, parentGrid, probrd, true, this);
                                FocoGrid = probrd;
                            }
                            catch
                            {
                            }
                            ((System.Windows.Threading.DispatcherTimer)s).Stop();
                        };
                        dTimer.Interval = new TimeSpan(0, 0, 0, 0, 1);
                        dTimer.Start();
                    }

                    // An empty open grid gets its placeholder, but its row collapses to zero
                    // pixels with no minimum, so only the finalized section shows. An empty
                    // finalized grid keeps its placeholder visible.
                    if (GridControleProdutos.Children.Count == 0)
                    {
                        Registro_LimparGrid(GridControleProdutos, "Nenhum Produto Pendente");
                        RowEmAberto.Height = new GridLength(0, GridUnitType.Pixel);
                        RowEmAberto.MinHeight = 0;
                    }

                    if (GridControleProdutosConfirmados.Children.Count == 0)
                    {
                        Registro_LimparGrid(GridControleProdutosConfirmados, "Nenhum Produto no Pedido");
                    }

                });
            }
            catch (Exception ex)
            {
                // A message box always appears, but status 3 goes out only when messages are
                // enabled.
                Dispatcher.Invoke(delegate
                {
                    Code.Configuracoes.MostrarMensagem("Enviar Solicitação", "Houve um erro ao executar o Processo. Detalhe: " + ex.Message, Mensagem.TpMensagem.Erro, new string[] { "OK" }, "OK", Window.GetWindow(this), waitWindow: true, focus: true);
                });
                if (exibirMensagem)
                {
                    DefineRetorno?.Invoke(3, "Erro ao Executar o Comando");
                }
            }
        }

        /// <summary>
        /// Replaces the contents of both grids with their placeholder rows; Hide uses this.
        /// </summary>
        public void LimparGrid()
        {
            Registro_LimparGrid(GridControleProdutos, "Nenhum Produto Pendente");
            Registro_LimparGrid(GridControleProdutosConfirmados, "Nenhum Produto no Pedido");
        }

        /// <summary>
        /// Resets a grid to a single placeholder row showing xMensagem. The placeholder is named
        /// BrdSemCad, which KeyDownExecute checks to keep placeholder grids out of arrow navigation
        /// and to block F1. It is not focusable and its Tag is the grid itself.
        /// </summary>
        private void Registro_LimparGrid(Grid xGrid, string xMensagem)
        {
            xGrid.Children.Clear();
            xGrid.RowDefinitions.Clear();
            xGrid.Tag = null;

            RowDefinition rd = new RowDefinition();
            xGrid.RowDefinitions.Add(rd);

            Button sfButtonReg = new Button();
            sfButtonReg.Name = "BrdSemCad";
            sfButtonReg.Background = (System.Windows.Media.Brush)FindResource("Terciaria_Background");
            sfButtonReg.Focusable = false;
            sfButtonReg.Margin = new System.Windows.Thickness(0, 0, 0, 0);
            sfButtonReg.Padding = new Thickness(0);
            sfButtonReg.Tag = xGrid;
            sfButtonReg.Template = (System.Windows.Controls.ControlTemplate)FindResource("BotaoPadrao");
            sfButtonReg.OverridesDefaultStyle = true;
            sfButtonReg.Height = 48;
            sfButtonReg.VerticalContentAlignment = VerticalAlignment.Center;
            sfButtonReg.HorizontalContentAlignment = HorizontalAlignment.Center;
            // The ARGB string has zero alpha, so the 3-pixel border takes up space but draws
            // nothing.
            sfButtonReg.BorderBrush = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#00FFFFFF");
            sfButtonReg.BorderThickness = new System.Windows.Thickness(3);
            sfButtonReg.Cursor = System.Windows.Input.Cursors.Hand;

            TextBlock txtCodigo = new TextBlock();
            txtCodigo.Foreground = (System.Windows.Media.Brush)FindResource("Terciaria_ForeColor");
            txtCodigo.FontSize = 20;
            txtCodigo.Text = xMensagem;
            txtCodigo.TextAlignment = TextAlignment.Center;
            txtCodigo.HorizontalAlignment = HorizontalAlignment.Center;
            sfButtonReg.Content = txtCodigo;
            xGrid.Children.Add(sfButtonReg);

            Grid.SetRow(sfButtonReg, xGrid.RowDefinitions.Count - 1);
            Grid.SetColumn(sfButtonReg, 0);
        }

        /// <summary>
        /// Fills the open-items grid and its totals, returning through xBtnPedFoco the row whose
        /// item id equals xIdItemSel, or null.
        /// </summary>
        private void Registro_LocalizarGridEmAberto(List<Code.Models.Pedidos.PedidoItens> pedidosEmAberto, out Button xBtnPedFoco, int xIdItemSel)
        {
            xBtnPedFoco = null;
            // Totals are reset first so an empty list shows zeros, formatted with CasasQtde and
            // CasasValor decimal places, such as 0.00 for two places.
            txtItens.Text = "0";
            txtQuantidade.Text = Converte.ToDecimal(0).ToString(string.Format("F{0}", Configuracoes.CasasQtde));
            txtTotal.Text = Converte.ToDecimal(0).ToString(string.Format("F{0}", Configuracoes.CasasValor));

            if (pedidosEmAberto.Count > 0)
            {
                // Newest items by DInsert come first, and each gets its own row appended below the
                // previous one.
                pedidosEmAberto = pedidosEmAberto.OrderByDescending(x => x.DInsert).ToList();

                foreach (Code.Models.Pedidos.PedidoItens item in pedidosEmAberto)
                {
                    RowDefinition rd = new RowDefinition();
                    GridControleProdutos.RowDefinitions.Add(rd);

                    Button sfButtonProd = RetornaGridReg_Item(item.IdItem, item.CodProduto, item.DescProduto, item.CodVendedor, item.QCom, item.VUnCom, item.VProd, item.DescOpcoes, item.IndStatus);
                    GridControleProdutos.Children.Add(sfButtonProd);
                    Grid.SetRow(sfButtonProd, GridControleProdutos.RowDefinitions.Count - 1);
                    Grid.SetColumn(sfButtonProd, 0);

                    if (item.IdItem == xIdItemSel)
                        xBtnPedFoco = sfButtonProd;
                }

                // The item count also uses the quantity decimal places, so 4 items with CasasQtde
                // of 2 read 4.00. Quantity sums QCom and total sums VProd; finalized items never
                // enter these totals.
                txtItens.Text = Converte.ToInt(pedidosEmAberto.Count).ToString(string.Format("F{0}", Configuracoes.CasasQtde));
                txtQuantidade.Text = pedidosEmAberto.Sum(x => x.QCom).ToString(string.Format("F{0}", Configuracoes.CasasQtde));
                txtTotal.Text = pedidosEmAberto.Sum(x => x.VProd).ToString(string.Format("F{0}", Configuracoes.CasasValor));
            }
        }

        /// <summary>
        /// Builds rows the same way as the open grid, newest first, but into the finalized grid and
        /// without touching the totals.
        /// </summary>
        private void Registro_LocalizarGridFinalizados(List<Code.Models.Pedidos.PedidoItens> pedidosFinalizados, out Button xBtnPedFoco, int xIdItemSel)
        {
            xBtnPedFoco = null;
            if (pedidosFinalizados.Count > 0)
            {
                pedidosFinalizados = pedidosFinalizados.OrderByDescending(x => x.DInsert).ToList();

                foreach (Code.Models.Pedidos.PedidoItens item in pedidosFinalizados)
                {
                    RowDefinition rd = new RowDefinition();
                    GridControleProdutosConfirmados.RowDefinitions.Add(rd);

                    Button sfButtonProd = RetornaGridReg_Item(item.IdItem, item.CodProduto, item.DescProduto, item.CodVendedor, item.QCom, item.VUnCom, item.VProd, item.DescOpcoes, item.IndStatus);
                    GridControleProdutosConfirmados.Children.Add(sfButtonProd);
                    Grid.SetRow(sfButtonProd, GridControleProdutosConfirmados.RowDefinitions.Count - 1);
                    Grid.SetColumn(sfButtonProd, 0);
                    if (item.IdItem == xIdItemSel)
                        xBtnPedFoco = sfButtonProd;
                }
            }
        }

        /// <summary>
        /// Builds one item row: an outer Button whose Content is a Grid with three rows and five
        /// columns, with the item id in its Tag. Handlers read the inner Grid's children back by
        /// position, so the add order below must be kept: 0 code and seller, 1 description, 2
        /// quantity times unit price, 3 the Valor Final label, 4 total, 5 cancel button, 6 transfer
        /// button, 7 hidden status, 8 hidden quantity, then the optional accompaniment list.
        /// </summary>
        private Button RetornaGridReg_Item(int xIdItem, string xCodigo, string xDescricao, string xVendedor, decimal xQtde, decimal xVUnCom, decimal xVProd, string xDescOpcoes, int xIndStatus)
        {
            Button sfButtonProd = new Button();

            sfButtonProd.Focusable = false;
            System.Windows.Media.SolidColorBrush SColor = (System.Windows.Media.SolidColorBrush)FindResource("Terciaria_DestaqueBackground");
            // Rows with a nonzero xIndStatus get a colour derived from the highlight background
            // through AplicarSaturation with 0 and AdicionarBrightness with -0.30. Status 0 rows
            // keep the resource brush.
            System.Windows.Media.SolidColorBrush DesColor = new System.Windows.Media.SolidColorBrush(Cor_Terminal.AdicionarBrightness(Cor_Terminal.AplicarSaturation(SColor.Color, (decimal)0), (decimal)-0.30));
            sfButtonProd.Background = SColor;
            if (xIndStatus != 0)
                sfButtonProd.Background = DesColor;
            sfButtonProd.Margin = new System.Windows.Thickness(0, 0, 0, 0);
            sfButtonProd.Padding = new Thickness(0);
            sfButtonProd.Tag = GridProdutos;
            sfButtonProd.ToolTip = "ENTER - Editar Acompanhamentos deste Item";
            sfButtonProd.MinHeight = 64;
            sfButtonProd.Template = (System.Windows.Controls.ControlTemplate)FindResource("BotaoPadrao");
            sfButtonProd.OverridesDefaultStyle = true;
            sfButtonProd.BorderBrush = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#00FFFFFF");
            sfButtonProd.BorderThickness = new System.Windows.Thickness(3);
            sfButtonProd.Cursor = System.Windows.Input.Cursors.Hand;
            sfButtonProd.HorizontalContentAlignment = HorizontalAlignment.Stretch;
            sfButtonProd.VerticalContentAlignment = VerticalAlignment.Stretch;
            // A click goes to sfButtonProd_Click, which opens the accompaniment panel only for
            // status 0 rows.
            sfButtonProd.Click += sfButtonProd_Click;

            Grid grid = new Grid();
            grid.Margin = new Thickness(-1);
            RowDefinition row1 = new RowDefinition();
            row1.Height = GridLength.Auto;
            grid.RowDefinitions.Add(row1);

            RowDefinition row2 = new RowDefinition();
            row2.Height = new GridLength(1, GridUnitType.Star);
            grid.RowDefinitions.Add(row2);

            RowDefinition row3 = new RowDefinition();
            row3.Height = GridLength.Auto;
            grid.RowDefinitions.Add(row3);

            // The item id lives here. Registro_Localizar, the cancel and transfer handlers and
            // sfButtonProd_Click all recover it from this Tag.
            grid.Tag = xIdItem;

            ColumnDefinition column1 = new ColumnDefinition();
            column1.Width = GridLength.Auto;

            ColumnDefinition column2 = new ColumnDefinition();
            column2.Width = new GridLength(1, GridUnitType.Star);

            ColumnDefinition column3 = new ColumnDefinition();
            column3.Width = new GridLength(1, GridUnitType.Star);

            ColumnDefinition column4 = new ColumnDefinition();
            column4.Width = new GridLength(60, GridUnitType.Pixel);

            ColumnDefinition column5 = new ColumnDefinition();
            column5.Width = new GridLength(60, GridUnitType.Pixel);

            grid.ColumnDefinitions.Add(column1);
            grid.ColumnDefinitions.Add(column2);
            grid.ColumnDefinitions.Add(column3);
            grid.ColumnDefinitions.Add(column4);
            grid.ColumnDefinitions.Add(column5);

            TextBlock textBlock0 = new TextBlock();
            string codigo = xCodigo;
            // An empty product code is displayed as Sem Código.
            if (xCodigo.Length == 0)
                codigo = "Sem Código";
            textBlock0.Inlines.Add(new Run("Cód: "));
            textBlock0.Inlines.Add(new Bold(new Run(codigo)));
            textBlock0.Inlines.Add(new Run(" - Vendedor: "));
            textBlock0.Inlines.Add(new Bold(new Run(xVendedor)));
            textBlock0.Foreground = (System.Windows.Media.Brush)FindResource("Terciaria_DestaqueForeColor");
            textBlock0.TextWrapping = TextWrapping.NoWrap;
            textBlock0.FontSize = 16;
            textBlock0.Margin = new Thickness(10, 10, 10, 0);
            textBlock0.VerticalAlignment = VerticalAlignment.Bottom;
            textBlock0.TextTrimming = TextTrimming.CharacterEllipsis;
            grid.Children.Add(textBlock0);

            TextBlock textBlock1 = new TextBlock();
            textBlock1.Text = xDescricao.ToString();
            textBlock1.VerticalAlignment = VerticalAlignment.Top;
            textBlock1.Margin = new Thickness(10, -5, 10, 0);
            textBlock1.FontSize = 18;
            textBlock1.FontWeight = FontWeights.Bold;
            textBlock1.Foreground = (System.Windows.Media.Brush)FindResource("Terciaria_DestaqueForeColor");
            textBlock1.VerticalAlignment = VerticalAlignment.Center;
            textBlock1.TextWrapping = TextWrapping.NoWrap;
            textBlock1.TextTrimming = TextTrimming.CharacterEllipsis;
            grid.Children.Add(textBlock1);

            TextBlock textBlock2 = new TextBlock();
            // Quantity uses CasasQtde decimals, and the unit price goes through RetornaValor with
            // CasasValor. For quantity 2 with CasasQtde 3, the left side reads 2.000.
            textBlock2.Text = $"{xQtde.ToString(string.Format("F{0}", Configuracoes.CasasQtde))} x {Configuracoes.RetornaValor(xVUnCom, Configuracoes.CasasValor)}";
            textBlock2.FontSize = 16;
            textBlock2.Margin = new Thickness(10, 10, 10, 0);
            textBlock2.Foreground = (System.Windows.Media.Brush)FindResource("Terciaria_DestaqueForeColor");
            textBlock2.VerticalAlignment = VerticalAlignment.Bottom;
            textBlock2.TextWrapping = TextWrapping.NoWrap;
            textBlock2.TextTrimming = TextTrimming.CharacterEllipsis;
            textBlock2.TextAlignment = TextAlignment.Right;
            grid.Children.Add(textBlock2);

            TextBlock textBlock2_1 = new TextBlock();
            textBlock2_1.Text = $"Valor Final";
            textBlock2_1.FontSize = 12;
            textBlock2_1.Foreground = (System.Windows.Media.Brush)FindResource("Terciaria_ForeColor");
            textBlock2_1.Margin = new Thickness(10, -20, 10, 0);
            textBlock2_1.TextWrapping = TextWrapping.NoWrap;
            textBlock2_1.HorizontalAlignment = HorizontalAlignment.Right;
            textBlock2_1.VerticalAlignment = VerticalAlignment.Top;
            textBlock2_1.TextTrimming = TextTrimming.CharacterEllipsis;
            grid.Children.Add(textBlock2_1);

            TextBlock textBlock3 = new TextBlock();
            // The final value always uses 2 decimal places, independent of CasasValor.
            textBlock3.Text = $"{Configuracoes.RetornaValor(xVProd, 2)}";
            textBlock3.FontSize = 24;
            textBlock3.Margin = new Thickness(10, -10, 10, 0);
            textBlock3.Foreground = (System.Windows.Media.Brush)FindResource("Terciaria_DestaqueForeColor");
            textBlock3.VerticalAlignment = VerticalAlignment.Top;
            textBlock3.TextWrapping = TextWrapping.NoWrap;
            textBlock3.TextTrimming = TextTrimming.CharacterEllipsis;
            textBlock3.TextAlignment = TextAlignment.Right;
            textBlock3.FontWeight = FontWeights.Bold;
            grid.Children.Add(textBlock3);

            Button btnCancelar = new Button();
            TextBlock tbBtnCancelar = new TextBlock();
            tbBtnCancelar.Text = "x";
            tbBtnCancelar.Margin = new Thickness(0, 5, 0, 0);
            tbBtnCancelar.VerticalAlignment = VerticalAlignment.Center;
            btnCancelar.Content = tbBtnCancelar;
            tbBtnCancelar.FontSize = 36;
            btnCancelar.Padding = new Thickness(0);
            btnCancelar.Height = 60;
            btnCancelar.ToolTip = "DEL - Cancelar Item";
            btnCancelar.Width = 60;
            btnCancelar.Focusable = false;
            btnCancelar.Margin = new Thickness(0, 0, 0, 0);
            btnCancelar.Template = BtnRefDeletar.Template;
            btnCancelar.FontWeight = FontWeights.Bold;
            btnCancelar.Background = (System.Windows.Media.Brush)new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            btnCancelar.BorderThickness = new Thickness(0);
            btnCancelar.VerticalContentAlignment = VerticalAlignment.Top;
            btnCancelar.HorizontalContentAlignment = HorizontalAlignment.Center;
            btnCancelar.Foreground = (System.Windows.Media.Brush)FindResource("Terciaria_ImageColor");

            btnCancelar.Visibility = Visibility.Visible;
            btnCancelar.Click += sfButtonCancelamento_Click;
            // Hidden keeps the button's layout space; rows with a nonzero status show no clickable
            // cancel or transfer button.
            if (xIndStatus != 0)
                btnCancelar.Visibility = Visibility.Hidden;

            Button btnTransferir = new Button();
            Image imgTransferir = new Image();
            imgTransferir.Margin = new Thickness(0, 0, 0, 0);
            imgTransferir.VerticalAlignment = VerticalAlignment.Center;
            imgTransferir.Loaded += Code.Configuracoes.Cor_Terminal.ImageTerciaria_Loaded;
            imgTransferir.Width = 28;
            imgTransferir.Height = 28;
            imgTransferir.HorizontalAlignment = HorizontalAlignment.Center;
            imgTransferir.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri($"pack://application:,,,/Images/Atualizar.png"));
            btnTransferir.Content = imgTransferir;
            btnTransferir.Padding = new Thickness(0);
            btnTransferir.Width = 60;
            btnTransferir.Height = 60;
            btnTransferir.ToolTip = "T - Transferir para outra Comanda";
            btnTransferir.Focusable = false;
            btnTransferir.Margin = new Thickness(0, 0, -10, 0);
            btnTransferir.Template = BtnRefDeletar.Template;
            btnTransferir.FontWeight = FontWeights.Bold;
            btnTransferir.Background = (System.Windows.Media.Brush)new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            btnTransferir.BorderThickness = new Thickness(0);
            btnTransferir.VerticalContentAlignment = VerticalAlignment.Stretch;
            btnTransferir.HorizontalContentAlignment = HorizontalAlignment.Stretch;
            btnTransferir.Foreground = (System.Windows.Media.Brush)FindResource("Terciaria_ImageColor");

            btnTransferir.Visibility = Visibility.Visible;
            btnTransferir.Click += BtnTransferir_Click; 
            if (xIndStatus != 0)
                btnTransferir.Visibility = Visibility.Hidden;

            grid.Children.Add(btnCancelar);
            grid.Children.Add(btnTransferir);

            TextBlock textBlock6 = new TextBlock();
            // Status and quantity are stored as hidden text. sfButtonProd_Click reads child 7, and
            // the cancel button and Delete key read child 8 to choose between full and partial
            // cancellation.
            textBlock6.Text = xIndStatus.ToString();
            textBlock6.Visibility = Visibility.Hidden;
            grid.Children.Add(textBlock6);

            TextBlock textBlock7 = new TextBlock();
            textBlock7.Text = xQtde.ToString();
            textBlock7.Visibility = Visibility.Hidden;
            grid.Children.Add(textBlock7);

            // Both action buttons span the first two rows in the two fixed 60-pixel columns, while
            // the hidden text blocks stay at row 0, column 0.
            Grid.SetRow(btnCancelar, 0);
            Grid.SetRowSpan(btnCancelar, 2);
            Grid.SetColumn(btnCancelar, 4);

            Grid.SetRow(btnTransferir, 0);
            Grid.SetRowSpan(btnTransferir, 2);
            Grid.SetColumn(btnTransferir, 3);

            Grid.SetColumn(textBlock1, 0);
            Grid.SetRow(textBlock1, 1);
            Grid.SetColumnSpan(textBlock1, 2);

            Grid.SetColumn(textBlock0, 0);
            Grid.SetRow(textBlock0, 0);

            Grid.SetColumn(textBlock2, 1);

            Grid.SetRow(textBlock2, 0);

            Grid.SetRow(textBlock2_1, 1);
            Grid.SetColumn(textBlock2_1, 2);

            Grid.SetRow(textBlock3, 1);
            Grid.SetColumn(textBlock3, 2);

            // Accompaniments arrive as one semicolon-separated string, and empty entries are
            // dropped, so A;;B produces two bullet lines under the Acompanhamentos header. The
            // block spans all five columns of the third row.
            if (xDescOpcoes != string.Empty)
            {
                TextBlock txtOpcoesAdicionais = new TextBlock();

                txtOpcoesAdicionais.Inlines.Add(new Run("Acompanhamentos"));
                string[] VetComplemento = xDescOpcoes.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string iComp in VetComplemento)
                {
                    txtOpcoesAdicionais.Inlines.Add(new LineBreak());
                    txtOpcoesAdicionais.Inlines.Add(new Bold(new Run("   ▪ ")));
                    txtOpcoesAdicionais.Inlines.Add(new Run($"{iComp}"));
                }

                // A new brush is built from the resource colour, so setting Opacity to 0.3 affects
                // this block only and not the shared resource.
                txtOpcoesAdicionais.Background = new System.Windows.Media.SolidColorBrush(((System.Windows.Media.SolidColorBrush)FindResource("Terciaria_DestaqueBackground")).Color);
                txtOpcoesAdicionais.Background.Opacity = 0.3;
                txtOpcoesAdicionais.VerticalAlignment = VerticalAlignment.Bottom;
                txtOpcoesAdicionais.Margin = new Thickness(0);
                txtOpcoesAdicionais.Padding = new Thickness(10, 5, 10, 5);
                txtOpcoesAdicionais.FontSize = 14;
                txtOpcoesAdicionais.Foreground = (System.Windows.Media.Brush)FindResource("Terciaria_DestaqueForeColor");
                txtOpcoesAdicionais.VerticalAlignment = VerticalAlignment.Center;
                txtOpcoesAdicionais.TextWrapping = TextWrapping.NoWrap;
                txtOpcoesAdicionais.TextTrimming = TextTrimming.CharacterEllipsis;
                grid.Children.Add(txtOpcoesAdicionais);

                Grid.SetRow(txtOpcoesAdicionais, 2);
                Grid.SetColumn(txtOpcoesAdicionais, 0);
                Grid.SetColumnSpan(txtOpcoesAdicionais, 5);
            }

            sfButtonProd.Content = grid;

            return sfButtonProd;
        }

        /// <summary>
        /// Marking the event handled keeps the click from bubbling to the row Button, whose Click
        /// handler would otherwise open the accompaniment panel.
        /// </summary>
        private void sfButtonCancelamento_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            // The item id comes from the parent Grid's Tag, the description from child 1 and the
            // quantity from hidden child 8.
            Int32 xIdItem = Converte.ToInt(((Button)sender).Parent is Grid ? ((Grid)((Button)sender).Parent).Tag : 0);
            String xDescProduto = ((TextBlock)((Grid)((Button)sender).Parent).Children[1]).Text;
            decimal xQtdItem = Converte.ToDecimal(((TextBlock)((Grid)((Button)sender).Parent).Children[8]).Text, 10);

            // A fractional quantity such as 1.5 is cancelled whole at once. A whole number such as
            // 3 opens the partial-cancel panel to choose how many units to cancel.
            if (xQtdItem % 1 > 0)
            {
                Registro_CancelarItem(xIdItem);
            }
            else
            {
                Registro_CancelarItemParcial(xIdItem, xDescProduto, xQtdItem);
            }
        }

        /// <summary>
        /// Cancels a whole item through PedidoItensCancelar. On success it clears the open grid,
        /// reloads the order and raises PedidoAlterado; on failure it reports status 3 with the
        /// service message.
        /// </summary>
        private void Registro_CancelarItem(Int32 xIdItem)
        {
            DefineRetorno?.Invoke(1, "Cancelando Item");
            try
            {
                if (xIdItem == default(Int32))
                    DefineRetorno?.Invoke(3, "Item não Encontrado");

                Code.Service.clPedidoService Service = new Code.Service.clPedidoService();
                var cmdRetProc = Service.Itens.PedidoItensCancelar(xIdItem);

                if (!cmdRetProc.Item1)
                {
                    DefineRetorno?.Invoke(3, cmdRetProc.Item2);
                    return;
                }
                DefineRetorno?.Invoke(2, "Comando executado com Sucesso!");
                Dispatcher.Invoke(() =>
                {
                    GridControleProdutos.Children.Clear();
                    Registro_Localizar(IdPedido);
                });
                PedidoAlterado?.Invoke(IdPedido);
            }
            catch (Exception ex)
            {
                Dispatcher.Invoke(delegate
                {
                    Code.Configuracoes.MostrarMensagem("Enviar Solicitação", "Houve um erro ao executar o Processo. Detalhe: " + ex.Message, Mensagem.TpMensagem.Erro, new string[] { "OK" }, "OK", Window.GetWindow(this), waitWindow: true, focus: true);
                });
                DefineRetorno?.Invoke(3, "Erro ao Executar o Comando");
            }
        }

        /// <summary>
        /// Opens the partial-cancel panel. Tag points to it so KeyDownExecute forwards keys while
        /// it is open, and the screen stays blocked until CancelarItem1 raises FecharTela, which
        /// runs CallBack_FecharTela.
        /// </summary>
        private void Registro_CancelarItemParcial(Int32 xIdItem, String xDescrProduto, decimal xQuantidade)
        {
            Tag = CancelarItem1;
            BloquearComandoTela?.Invoke();
            CancelarItem1.Inicializar(xIdItem, xDescrProduto, xQuantidade);
            CancelarItem1.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Marked handled for the same reason as the cancel button, so the row Button's Click does
        /// not fire.
        /// </summary>
        private void BtnTransferir_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            Int32 xIdItem = Converte.ToInt(((Button)sender).Parent is Grid ? ((Grid)((Button)sender).Parent).Tag : 0);
            Registro_TransferirItem(xIdItem);
        }

        /// <summary>
        /// Asks for a destination comanda and moves one item there.
        /// </summary>
        private void Registro_TransferirItem(Int32 xIdItem)
        {
            try
            {
                String xNumComandaDestino = String.Empty;
                // The prompt repeats while the entry converts to a negative number. A result that
                // converts to 0 leaves the loop, and the check below returns without transferring.
                do
                {
                    xNumComandaDestino = Code.Configuracoes.MostrarMensagem("Transferir Comanda", "Digite o Número da Nova Comanda para Transferir os Itens.", Mensagem.TpMensagem.Vazio, new String[] { "Cancelar", "Confirmar", "TextBox" });
                }
                while ((Converte.ToInt(clUtil.RemoverPrefixoComanda(xNumComandaDestino, Configuracoes.PrefixoComanda)) != 0 && Converte.ToInt(clUtil.RemoverPrefixoComanda(xNumComandaDestino, Configuracoes.PrefixoComanda)) <= 0));

                if (Converte.ToInt(clUtil.RemoverPrefixoComanda(xNumComandaDestino, Configuracoes.PrefixoComanda)) <= 0)
                    return;

                // The number is zero-padded to at least three digits and prefixed with
                // PrefixoComanda when the prefix is absent. An entry converting to 7 is sent as
                // PrefixoComanda followed by 007, while 1234 stays four digits.
                xNumComandaDestino = Converte.ToInt(clUtil.RemoverPrefixoComanda(xNumComandaDestino, Configuracoes.PrefixoComanda)).ToString("000");
                if (xNumComandaDestino.IndexOf(Configuracoes.PrefixoComanda) == -1)
                    xNumComandaDestino = Configuracoes.PrefixoComanda + xNumComandaDestino;

                DefineRetorno?.Invoke(1, "Transferindo Item");
                if (xIdItem == default(Int32))
                    DefineRetorno?.Invoke(3, "Item não Encontrado");

                Code.Service.clPedidoService Service = new Code.Service.clPedidoService();
                // Unlike the other service calls here, this result uses Item2 as the success flag
                // and Item3 as the message.
                var cmdRetProc = Service.Itens.TransferirItem(xIdItem, xNumComandaDestino);

                if (!cmdRetProc.Item2)
                {
                    DefineRetorno?.Invoke(3, cmdRetProc.Item3);
                    return;
                }

                DefineRetorno?.Invoke(2, "Comando executado com Sucesso!");
                Dispatcher.Invoke(() =>
                {
                    GridControleProdutos.Children.Clear();
                    Registro_Localizar(IdPedido);
                });
                // PedidoAlterado carries IdPedido, which is the order the item left.
                PedidoAlterado?.Invoke(IdPedido);
            }
            catch (Exception ex)
            {
                Dispatcher.Invoke(delegate
                {
                    Code.Configuracoes.MostrarMensagem("Enviar Solicitação", "Houve um erro ao executar o Processo. Detalhe: " + ex.Message, Mensagem.TpMensagem.Erro, new string[] { "OK" }, "OK", Window.GetWindow(this), waitWindow: true, focus: true);
                });
                DefineRetorno?.Invoke(3, "Erro ao Executar o Comando");
            }
        }

        /// <summary>
        /// Opens the accompaniment panel for a row. KeyDownExecute calls it with null event args on
        /// Return, and nothing here reads them.
        /// </summary>
        private void sfButtonProd_Click(object sender, RoutedEventArgs e)
        {
            if (sender != null)
            {
                Grid grid = ((Grid)((Button)sender).Content);
                // The hidden status text (child 7) must convert to 0 for the panel to open, so
                // only status 0 rows open it.
                if ((Converte.ToInt((grid.Children[7] as TextBlock).Text) == 0))
                {
                    // The accompaniment column widens to 50 star, and Tag is set to the panel so
                    // keys go to it until CallBack_FecharTela clears Tag.
                    colAcompanhamento.Width = new GridLength(50, GridUnitType.Star);
                    RdAcompanhamentos.IsChecked = true;

                    BloquearComandoTela?.Invoke();
                    // The panel receives the item id from the Grid's Tag and the description from
                    // child 1.
                    Acompanhamento.Show(Converte.ToInt(grid.Tag), ((TextBlock)grid.Children[1]).Text);

                    Tag = Acompanhamento;
                }
            }

        }

        /// <summary>
        /// Confirms all open items of the current order through ConfirmarItens, then reloads both
        /// grids. An IdPedido of 0 is rejected before any service call.
        /// </summary>
        private void Registro_ConfirmarItens()
        {
            DefineRetorno?.Invoke(1, "Confirmando Itens");
            try
            {
                if (IdPedido == default(Int32))
                {
                    DefineRetorno?.Invoke(3, "O Pedido não foi Informado.");
                    return;
                }

                Code.Service.clPedidoService Service = new Code.Service.clPedidoService();
                var cmdRetProc = Service.Itens.ConfirmarItens(IdPedido);
                if (!cmdRetProc.Item1)
                {
                    DefineRetorno?.Invoke(3, cmdRetProc.Item2);
                    return;
                }

                DefineRetorno?.Invoke(2, "Comando executado com Sucesso!");
                // The open grid is not cleared before this reload, so its previous row count still
                // decides the section height.
                Dispatcher.Invoke(() =>
                {
                    Registro_Localizar(IdPedido);
                });
            }
            catch (Exception ex)
            {
                Dispatcher.Invoke(delegate
                {
                    Code.Configuracoes.MostrarMensagem("Enviar Solicitação", "Houve um erro ao executar o Processo. Detalhe: " + ex.Message, Mensagem.TpMensagem.Erro, new string[] { "OK" }, "OK", Window.GetWindow(this), waitWindow: true, focus: true);
                });
                DefineRetorno?.Invoke(3, "Erro ao Executar o Comando");
            }
        }

        /// <summary>
        /// Runs the same confirmation as F1, but without F1's check for real open items.
        /// </summary>
        private void BtnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            Registro_ConfirmarItens();
        }

        /// <summary>
        /// Closes this screen: unblocks commands, puts the placeholders in both grids and raises
        /// FecharTela to the host.
        /// </summary>
        public void Hide()
        {
            DesbloquearComandoTela?.Invoke();
            LimparGrid();
            FecharTela?.Invoke();
        }

        /// <summary>
        /// Routes terminal keys. While a child panel is open, Tag holds it, and keys go to it if it
        /// implements IKeyDownService. Otherwise Escape closes the accompaniment view or the whole
        /// screen, arrows move between rows, Return opens accompaniments, F1 confirms, Delete
        /// cancels and T transfers the focused row.
        /// </summary>
        public void KeyDownExecute(KeyEventArgs e)
        {
            if (Tag is IKeyDownService)
            {
                ((IKeyDownService)Tag).KeyDownExecute(e);
            }
            else
            {
                // Escape with the accompaniment panel visible only closes it and reloads. Without
                // the panel, Escape runs the same close path and then Hide.
                if (e.Key == Key.Escape && Acompanhamento.Visibility == Visibility.Visible)
                {
                    CallBack_FecharTela();
                    Registro_Localizar();
                }
                else if (e.Key == Key.Escape)
                {
                    CallBack_FecharTela();
                    Hide();
                }
                else if (e.Key == Key.Up || e.Key == Key.Down || e.Key == Key.Left || e.Key == Key.Right)
                {
                    // Only grids with real rows take part, recognised by a first child that is not
                    // the BrdSemCad placeholder. FocoGrid is passed by ref so
                    // ManipulaRegistrosGrid can move the selection and store the new row.
                    List<Grid> grids = new List<Grid>();

                    if (GridControleProdutos.Children.Count > 0 && ((Button)GridControleProdutos.Children[0]).Name != "BrdSemCad")
                        grids.Add(GridControleProdutos);

                    if (GridControleProdutosConfirmados.Children.Count > 0 && ((Button)GridControleProdutosConfirmados.Children[0]).Name != "BrdSemCad")
                        grids.Add(GridControleProdutosConfirmados);

                    Code.Configuracoes.Grid_Terminal.ManipulaRegistrosGrid(ref FocoGrid, grids.ToArray(), e.Key, this, true);

                    e.Handled = true;
                }
                else if (e.Key == Key.Return)
                {
                    if (FocoGrid != null)
                    {
                        sfButtonProd_Click(FocoGrid, null);
                        e.Handled = true;
                    }
                }
                else if (e.Key == Key.F1)
                {
                    // F1 confirms only when the open grid holds real items, not just its
                    // placeholder.
                    if (GridControleProdutos.Children.Count > 0 && ((Button)GridControleProdutos.Children[0]).Name != "BrdSemCad")
                    {
                        Registro_ConfirmarItens();
                        e.Handled = true;
                    }
                }
                else if (e.Key == Key.Delete)
                {
                    if (FocoGrid != null)
                    {
                        Int32 xIdItem = Converte.ToInt((FocoGrid.Content as Grid).Tag);
                        String xDescProduto = ((TextBlock)(FocoGrid.Content as Grid).Children[1]).Text;
                        decimal xQtdItem = Converte.ToDecimal(((TextBlock)(FocoGrid.Content as Grid).Children[8]).Text, 10);

                        // Follows the same rule as the row's cancel button: fractional quantities
                        // are cancelled whole, and whole-number quantities open the partial-cancel
                        // panel.
                        if (xQtdItem % 1 > 0)
                        {
                            Registro_CancelarItem(xIdItem);
                        }
                        else
                        {
                            Registro_CancelarItemParcial(xIdItem, xDescProduto, xQtdItem);
                        }

                        e.Handled = true;
                    }
                }
                else if (e.Key == Key.T)
                {
                    if (FocoGrid != null)
                    {
                        // T transfers the focused row, using the item id in its Grid's Tag.
                        Registro_TransferirItem(Converte.ToInt(((Grid)FocoGrid.Content).Tag));
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Switching to the items tab runs the shared close path, which hides any open panel and
        /// reloads the order.
        /// </summary>
        private void RdItens_Click(object sender, RoutedEventArgs e)
        {
            CallBack_FecharTela();
        }
    }
}
