/*
 * Shows delivery orders in six status tabs, lets the operator move each order forward or back
 * through its status, and keeps ZappLivery orders in step with the ZappLivery API. GridSepare
 * merges the internal-delivery and ZappLivery order lists and keeps those matching the tab held in
 * OpSelected. It hands them to PreencherGrid, which builds one button row per order through
 * RetornaPedidoGrid. The row buttons, the keyboard handler, the modals and the background sync all
 * end by calling RegistroPreencher, which redraws the whole list. The control's Tag names which
 * embedded modal, if any, receives key presses.
 */
using Zenlenex_Framework.Util;
using SeltaTix.Models;
using TelriZo.TerminalClient.Wpf.Code;
using TelriZo.TerminalClient.Wpf.Code.Integracao;
using TelriZo.TerminalClient.Wpf.Code.Integracao.Modelo;
using static TelriZo.TerminalClient.Wpf.Code.Configuracoes;
using TelriZo.TerminalClient.Wpf.ZappLivery.Modelo;
using TelriZo.TerminalClient.Wpf.ZappLivery;
using TelriZo.TerminalClient.Wpf.wsTerminalServer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using static TelriZo.TerminalClient.Wpf.Code.Integracao.FreteHelper;
using System.Data;

namespace TelriZo.TerminalClient.Wpf.Controls
{
    /// <summary>
    /// Interaction logic for PedidoDelivery.xaml
    /// </summary>
    public partial class PedidoDelivery : UserControl
    {
        /// <summary>
        /// Static, so every construction with ZappLivery enabled replaces it with a new thread
        /// bound to that instance. StartThread starts whichever one was stored last.
        /// </summary>
        private static Thread ThreadSyncZappLivery;
        /// <summary>
        /// Loop flag for SyncZappLivery. It must be true before StartThread, or the loop exits at
        /// once. Setting it false ends the loop after the current 20-second pause.
        /// </summary>
        public Boolean ThreadLigada;
        /// <summary>
        /// Index of the current status tab, 0 to 5. It matches the radio buttons in SelecionarGrid,
        /// the filter in GridSepare and the mapping in Registro_LocalizarPedido.
        /// </summary>
        private int OpSelected { get; set; }
        /// <summary>
        /// Web-service client created once in the constructor. RetornaPedidoGrid calls it once per
        /// displayed order to read fields that PedidoFrete does not carry.
        /// </summary>
        private wsTerminalServer.TerminalClient Term { get; set; }
        public PedidoDelivery()
        {
            InitializeComponent();

            // The thread is only created here, not started; StartThread does that.
            if (Configuracoes.ZappLivery.UtilizaZappLivery) ThreadSyncZappLivery = new Thread(SyncZappLivery);

            Configuracoes.Cor_Terminal.InicializarCores(this);
            OpSelected = 0;

            // Both modals report closing through these events. The handlers hand key routing back
            // to this control and redraw the list.
            SelecionarEntregador1.OnFechar += SelecionarEntregador1_OnFechar;

            LocalizarPedidoDelivery1.OnFechar += LocalizarPedidoDelivery1_OnFechar;
            // Fires when the search modal picks an order, so the list can switch to that order's
            // tab and focus its row.
            LocalizarPedidoDelivery1.OnRegistroLocalizado += this.Registro_LocalizarPedido;

            // One-hour send and receive timeouts and an int.MaxValue message limit let slow or
            // large replies from LocalizarPedidoTable complete rather than fail on the binding
            // defaults.
            var binding = new BasicHttpBinding()
            {
                SendTimeout = new TimeSpan(1, 0, 0),
                ReceiveTimeout = new TimeSpan(1, 0, 0),
                MaxReceivedMessageSize = 2147483647,
                MaxBufferSize = int.MaxValue,
            };
            EndpointAddress address = new EndpointAddress(Configuracoes.TerminalServer);
            Term = new wsTerminalServer.TerminalClient(binding, address);
        }

        /// <summary>
        /// Static and reassigned on every GridSepare call. Afterwards it holds only the current
        /// tab's orders, filtered but not sorted; PreencherGrid sorts its own copy.
        /// </summary>
        public static List<PedidoFrete> ListFrete = new List<PedidoFrete>();

        #region Threads

        /// <summary>
        /// Starts the sync thread only when the constructor created one; ThreadLigada must already
        /// be true.
        /// </summary>
        public void StartThread()
        {
            if (ThreadSyncZappLivery != null) ThreadSyncZappLivery.Start();
        }

        /// <summary>
        /// Runs on the background thread. For each locally stored ZappLivery order it asks the API
        /// for its state and maps the first provider's status into the local numbering. It writes
        /// that status only when it is higher than the local one, so the sync can move an order
        /// forward but never back.
        /// </summary>
        public void SyncZappLivery()
        {
            int iHttpCode;
            string sHttpMsg;

            while (ThreadLigada)
            {
                try
                {
                    foreach (PedidoFrete pedidoFrete in FreteHelper.ZappLivery.Registro_buscarPedidos().Item1)
                    {
                        // The out code and message are not read. If the reply is null, the next
                        // line throws and the catch skips the rest of this pass, including the
                        // redraw.
                        var pedido = APIZappLiveryRequester.GetPedido(out iHttpCode, out sHttpMsg, pedidoFrete.PedIdReferencia, "0");

                        if (pedido.PedidoPrestador != null)
                        {
                            List<PedidoPrestador> prestadores = pedido.PedidoPrestador;
                            if (prestadores.Count > 0)
                            {
                                // Only the first provider entry is used; any further entries are
                                // ignored.
                                PedidoPrestador prestador = prestadores.FirstOrDefault();
                                if (prestador != null)
                                {
                                    // Value throws when the remote status is null, which the catch
                                    // turns into a skipped pass.
                                    int StatuslvImportado = (int)prestador.StatusPedidoID.Value;
                                    // Remote codes map to local numbers: 1 and 10 to 0; 2 and 9 to
                                    // 2; 3, 4 and 7 to 3; 5 and 11 to 4; 6 and 8 to 5. No code
                                    // maps to 1, so the sync never sets SEPARANDO. A code outside
                                    // these lists has no case and is compared unchanged.
                                    switch (StatuslvImportado)
                                    {
                                        case 1:
                                        case 10:
                                            StatuslvImportado = 0;
                                            break;
                                        case 2:
                                        case 9:
                                            StatuslvImportado = 2;
                                            break;
                                        case 3:
                                        case 4:
                                        case 7:
                                            StatuslvImportado = 3;
                                            break;
                                        case 5:
                                        case 11:
                                            StatuslvImportado = 4;
                                            break;
                                        case 8:
                                        case 6:
                                            StatuslvImportado = 5;
                                            break;
                                    }

                                    // Forward-only update. Example: local 2 with remote code 5
                                    // maps to 4; 2 < 4, so the order is set to 4. Local 3 with
                                    // remote code 2 maps to 2, and nothing is written.
                                    if ((int)pedidoFrete.StatusEntrega.Value < StatuslvImportado)
                                        FreteHelper.ZappLivery.Registro_AlteraStatusPedido(pedidoFrete.IdPedido.ToString(), pedidoFrete.PedIdReferencia, (StatusPedido)StatuslvImportado);
                                }
                            }
                        }
                    }

                    // The grid belongs to the UI thread, so the redraw goes through the
                    // Dispatcher. Invoke blocks this thread until the redraw has finished.
                    this.Dispatcher.Invoke(() =>
                    {
                        RegistroPreencher();
                    });
                }
                catch (Exception)
                {
                }

                // The pause also runs after an exception, so a failing API is retried every 20
                // seconds rather than in a tight loop.
                Thread.Sleep(TimeSpan.FromSeconds(20));
            }
        }
        #endregion

        /// <summary>
        /// Keyboard entry point called by the host. When Tag points at a modal, every key goes to
        /// that modal. Otherwise Escape closes the screen, Left and Right cycle tabs, Up and Down
        /// move the focused row, Enter advances the focused order, Backspace moves it back, and F9
        /// opens the search.
        /// </summary>
        public void ManipulaTeclaForm(KeyEventArgs xEvTecla)
        {
            if (this.Tag == LocalizarPedidoDelivery1)
            {
                LocalizarPedidoDelivery1.ManipulaTeclaForm(xEvTecla);
            }
            else if (this.Tag == SelecionarEntregador1)
            {
                SelecionarEntregador1.ManipulaTeclaForm(xEvTecla);
            }
            else if (xEvTecla.Key == Key.Escape)
            {
                xEvTecla.Handled = true;
                BtnCancelarTela_Click(null, null);
            }
            else if (xEvTecla.Key == Key.Left)
            {
                // Left wraps from tab 0 to tab 5. SelecionarGrid then checks the matching radio
                // button, whose Checked handler reloads the list.
                if (OpSelected == 0)
                {
                    OpSelected = 5;
                }
                else
                {
                    OpSelected -= 1;
                }
                xEvTecla.Handled = true;
                SelecionarGrid();
            }
            else if (xEvTecla.Key == Key.Right)
            {
                // Right wraps from tab 5 back to tab 0.
                if (OpSelected == 5)
                {
                    OpSelected = 0;
                }
                else
                {
                    OpSelected += 1;
                }
                xEvTecla.Handled = true;
                SelecionarGrid();
            }
            else if (xEvTecla.Key == Key.Up || xEvTecla.Key == Key.Down)
            {
                Configuracoes.Grid_Terminal.ManipulaRegistrosGrid(ScrollPedidos, gridPedidos, xEvTecla.Key, this);
                xEvTecla.Handled = true;
            }
            else if (xEvTecla.Key == Key.Enter)
            {
                // gridPedidos.Tag holds the focused row button, and is null while the placeholder
                // is shown, so nothing happens then. Children[7] of the row's content grid is the
                // advance button because RetornaPedidoGrid adds it eighth. The handler only uses
                // it to reach the row grid through Parent.
                if (gridPedidos.Tag != null)
                {
                    var _Frame = (gridPedidos.Tag as Button).Content as Grid;
                    var _BotaoEditar = _Frame.Children[7] as Button;
                    BtnProximo_Click(_BotaoEditar, null);
                }
            }
            else if (xEvTecla.Key == Key.Back)
            {
                // Passes the advance button as sender. BtnAnterior_Click only reads sender.Parent,
                // so either row button reaches the same row grid.
                if (gridPedidos.Tag != null)
                {
                    var _Frame = (gridPedidos.Tag as Button).Content as Grid;
                    var _BotaoEditar = _Frame.Children[7] as Button;
                    BtnAnterior_Click(_BotaoEditar, null);
                }
            }
            else if (xEvTecla.Key == Key.F9)
            {
                // Same action as the search button.
                MostrarLocalizarPedido();
            }
        }


        /// <summary>
        /// Rebuilds the list for the current tab: loads internal-delivery orders, appends
        /// ZappLivery orders when that integration is on, keeps those whose status matches
        /// OpSelected, and draws them. Any failure, such as a service error, is swallowed, so the
        /// grid may keep its previous or a partly drawn content.
        /// </summary>
        public void GridSepare()
        {
            try
            {
                // Empties the list object from the previous call before the field is pointed at
                // the newly loaded list.
                ListFrete.Clear();


                ListFrete = FreteHelper.DeliveryInterno.Registro_buscarPedidos().Item1;
                // A null ZappLivery result is replaced by an empty list so AddRange does not
                // throw.
                if (Configuracoes.ZappLivery.UtilizaZappLivery) ListFrete.AddRange(FreteHelper.ZappLivery.Registro_buscarPedidos().Item1 ?? new List<PedidoFrete>());

                // Tab index to status: 0 PENDENTE, 1 SEPARANDO, 2 AGUARDANDO_COLETA, 3 EM_ENTREGA,
                // 4 ENTREGUE, 5 CANCELADO. Any other value leaves the merged list unfiltered.
                switch (OpSelected)
                {
                    case 0:
                        ListFrete = ListFrete.Where(x => x.StatusEntrega == StatusPedido.PENDENTE).ToList();
                        break;
                    case 1:
                        ListFrete = ListFrete.Where(x => x.StatusEntrega == StatusPedido.SEPARANDO).ToList();
                        break;
                    case 2:
                        ListFrete = ListFrete.Where(x => x.StatusEntrega == StatusPedido.AGUARDANDO_COLETA).ToList();
                        break;
                    case 3:
                        ListFrete = ListFrete.Where(x => x.StatusEntrega == StatusPedido.EM_ENTREGA).ToList();
                        break;
                    case 4:
                        ListFrete = ListFrete.Where(x => x.StatusEntrega == StatusPedido.ENTREGUE).ToList();
                        break;
                    case 5:
                        ListFrete = ListFrete.Where(x => x.StatusEntrega == StatusPedido.CANCELADO).ToList();
                        break;
                    default:
                        break;
                }

                PreencherGrid(gridPedidos, ListFrete);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Common redraw entry used by the sync thread, the row buttons and the modals; it only
        /// delegates to GridSepare.
        /// </summary>
        public void RegistroPreencher()
        {
            GridSepare();
        }


        #region Grid

        /// <summary>
        /// Replaces the grid content with one full-width row per order, newest first by
        /// Sys_dInsert, and focuses the first row. An empty list shows the placeholder instead.
        /// </summary>
        public void PreencherGrid(Grid xGrid, List<PedidoFrete> xListPed)
        {
            var aux = 0;
            xListPed = xListPed.OrderByDescending(x => x.Sys_dInsert).ToList();

            // Initial value only. The loop replaces it with the first row's button, and the list
            // is known to be non-empty by then, so Tag always ends up on a real row.
            Button _BrdItem = new Button();

            // Checa se tem registros no DataTable
            if (xListPed.Count <= 0)
            {
                // Registro_LimparGrid also sets Tag to null, which turns Enter and Backspace into
                // no-ops.
                Registro_LimparGrid(xGrid, "Nenhum Pedido Encontrado");
                return;
            }

            // Limpa as linhas existentes
            xGrid.Children.Clear();
            xGrid.RowDefinitions.Clear();

            foreach (PedidoFrete item in xListPed)
            {
                // Adiciona 1 linha na grid
                RowDefinition _Linha = new RowDefinition();
                xGrid.RowDefinitions.Add(_Linha);

                // Cria um border com os dados
                Button _BrdPedido = RetornaPedidoGrid(item, xGrid);

                // The first row gets no top margin. The others keep the 5-pixel top margin set in
                // RetornaPedidoGrid, which spaces the rows apart.
                if (aux == 0)
                {
                    _BrdPedido.Margin = new Thickness(0, 0, 0, 0);
                    _BrdItem = _BrdPedido;
                }
                xGrid.Children.Add(_BrdPedido);
                // Each button goes into the row definition just added, so row i holds the i-th
                // newest order.
                Grid.SetRow(_BrdPedido, xGrid.RowDefinitions.Count - 1);
                Grid.SetColumn(_BrdPedido, 0);
                aux++;
            };

            // Adiciona o primeiro resultado da grid como tag, para pesquisar valores quando usar a tecla ENTER
            xGrid.Tag = _BrdItem;

            // Atribui o primeiro registo da lista
            Configuracoes.Grid_Terminal.AdicionaFocusRegistro(ScrollPedidos, gridPedidos, _BrdItem, true, this);
        }

        /// <summary>
        /// Converte para um Button cada pedido encontrado
        /// </summary>
        /// <param name="xPed">Pedido de frete com os dados do pedido</param>
        /// <param name="xGrid">Grid onde o pedido será adicionado</param>
        private Button RetornaPedidoGrid(PedidoFrete xPed, Grid xGrid)
        {
            // Builds the row for one order. It reads sys_dInsert, ped_infAdic and
            // ped_codEntregador from the first row of LocalizarPedidoTable, so each displayed
            // order costs one web-service call. An empty table makes Rows[0] throw, which stops
            // drawing and is absorbed by the catch in GridSepare.
            var _PedidoGrid = new Button()
            {
                Focusable = false,
                Name = $"BrdDelivery{xPed.IdPedido}",
                Tag = xGrid,
                Padding = new Thickness(0),
                Template = (ControlTemplate)this.FindResource("BotaoPadrao"),
                OverridesDefaultStyle = true,
                BorderBrush = (Brush)new BrushConverter().ConvertFrom("#00FFFFFF"),
                BorderThickness = new Thickness(0),
                Margin = new Thickness(0, 5, 0, 0),
                Cursor = Cursors.Hand,
                Height = 70,
                HorizontalContentAlignment = HorizontalAlignment.Stretch,
                VerticalContentAlignment = VerticalAlignment.Stretch
            };
            string _Mensagem = string.Empty;
            int _CodMensagem = 0;
            DataTable _Pedido = Term.LocalizarPedidoTable(out _Mensagem, out _CodMensagem, Configuracoes.Usuario, xPed.IdPedido);

            #region Tamanhos das Colunas

            // Layout is two star rows, plus a third when there is extra info, and six columns.
            // Column 0 holds the back button; 1 the order number over the delivery type; 2 the
            // address over the customer; 3 the courier over the issue time; 4 the time over the
            // value; 5 the advance button.
            Grid _gridItem = new Grid();
            _gridItem.Margin = new Thickness(0);

            RowDefinition _rowC0 = new RowDefinition();
            _rowC0.Height = new GridLength(1.0, GridUnitType.Star);
            _gridItem.RowDefinitions.Add(_rowC0);

            RowDefinition _rowC1 = new RowDefinition();
            _gridItem.RowDefinitions.Add(_rowC1);
            _rowC1.Height = new GridLength(1.0, GridUnitType.Star);

            ColumnDefinition _colunaPedido = new ColumnDefinition();
            _colunaPedido.MinWidth = 0.0;
            // Auto columns size to their content; only the address column takes the remaining
            // width, with at least 200 pixels.
            _colunaPedido.Width = GridLength.Auto;

            ColumnDefinition _colunaCliente = new ColumnDefinition();
            _colunaCliente.MinWidth = 100.0;
            _colunaCliente.Width = GridLength.Auto;

            ColumnDefinition _colunaEndereco = new ColumnDefinition();
            _colunaEndereco.Width = new GridLength(1.0, GridUnitType.Star);
            _colunaEndereco.MinWidth = 200.0;

            ColumnDefinition _colunaEntregador = new ColumnDefinition();
            _colunaEntregador.Width = GridLength.Auto;
            _colunaEntregador.MinWidth = 20.0;

            ColumnDefinition _colunaHora = new ColumnDefinition();
            _colunaHora.Width = GridLength.Auto;
            _colunaHora.MinWidth = 120.0;

            ColumnDefinition _colunaValor = new ColumnDefinition();
            _colunaValor.MinWidth = 0.0;
            _colunaValor.Width = GridLength.Auto;

            // The order of these adds fixes the column indexes used by Grid.SetColumn below.
            _gridItem.ColumnDefinitions.Add(_colunaPedido);
            _gridItem.ColumnDefinitions.Add(_colunaCliente);
            _gridItem.ColumnDefinitions.Add(_colunaEndereco);
            _gridItem.ColumnDefinitions.Add(_colunaEntregador);
            _gridItem.ColumnDefinitions.Add(_colunaHora);
            _gridItem.ColumnDefinitions.Add(_colunaValor);

            #endregion

            #region TextBlocks

            // Child order matters. _txtPedido is added first (index 0), and its Tag holds
            // IdPedido, which the click handlers and Registro_LocalizarPedido read back. _txtFrete
            // becomes index 6 and the advance button index 7.
            var _txtPedido = new TextBlock()
            {
                Tag = xPed.IdPedido,
                FontSize = 25,
                Foreground = (Brush)this.FindResource("Terciaria_ForeColor"),
                Margin = new Thickness(10, 15, 0, 0),
                VerticalAlignment = VerticalAlignment.Center,
                TextWrapping = TextWrapping.NoWrap,
                TextTrimming = TextTrimming.CharacterEllipsis
            };
            _txtPedido.ToolTip = _txtPedido.Tag;
            _txtPedido.Inlines.Add(new Bold(new Run(xPed.IdPedido.ToString())));

            _gridItem.Children.Add(_txtPedido);

            // Text reads document, dash, name, with a dash for each empty part. Example: doc 123
            // and name Ana give "123 - Ana"; an empty doc with name Ana gives " -  Ana".
            TextBlock _txtCliente = new TextBlock()
            {
                Tag = (xPed.DocCliente.Length > 0 ? $"{xPed.DocCliente} -" : " - ") + (xPed.NomeCliente.Length > 0 ? $" {xPed.NomeCliente}" : " - "),
                FontSize = 20,
                Foreground = (Brush)this.FindResource("Terciaria_ForeColor"),
                Margin = new Thickness(0),
                TextWrapping = TextWrapping.NoWrap,
                TextAlignment = TextAlignment.Center,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
                TextTrimming = TextTrimming.CharacterEllipsis
            };
            _txtCliente.Tag = (xPed.DocCliente.Length > 0 ? $"{xPed.DocCliente} -" : " - ") + (xPed.NomeCliente.Length > 0 ? $" {xPed.NomeCliente}" : " - ");
            _txtCliente.Inlines.Add(new Bold(new Run(_txtCliente.Tag.ToString())));
            _txtCliente.ToolTip = _txtCliente.Tag;
            _gridItem.Children.Add(_txtCliente);

            TextBlock _txtEndereco = new TextBlock();
            string _Endereco = "";

            int _Contador = 0;
            // The address is a semicolon list, of which at most the first four pieces are shown.
            // Piece 0 is followed by a comma, piece 1 by a dash, and pieces 2 and 3 are each
            // preceded by a space. Empty pieces are skipped but still counted. Example: "Rua
            // A;10;Centro;Cidade;UF" becomes "Rua A, 10 - Centro Cidade".
            foreach (string _Item in xPed.Endereco.Split(new char[] { ';' }))
            {
                if (_Contador > 3)
                    break;

                if (_Item.Length > 0)
                {
                    if (_Contador == 0)
                        _Endereco += $"{_Item}, ";
                    else
                        _Endereco += _Contador < 2 ? $"{_Item} -" : $" {_Item}";
                }
                _Contador++;
            }

            // An address with no non-empty piece among the first four shows a single dash.
            _txtEndereco.Text = _Endereco.Length > 0 ? _Endereco : "-";
            _txtEndereco.FontSize = 19;
            _txtEndereco.Foreground = (Brush)this.FindResource("Terciaria_ForeColor");
            _txtEndereco.TextWrapping = TextWrapping.NoWrap;
            _txtEndereco.TextTrimming = TextTrimming.CharacterEllipsis;
            _txtEndereco.VerticalAlignment = VerticalAlignment.Bottom;
            _txtEndereco.HorizontalAlignment = HorizontalAlignment.Left;
            _txtEndereco.Margin = new Thickness(0, 0, 10, 0);
            _txtEndereco.ToolTip = _txtEndereco.Text;
            _gridItem.Children.Add(_txtEndereco);


            // All four brushes start from the theme background; only _Brush0 is used unchanged.
            var _Brush0 = (SolidColorBrush)this.FindResource("Terciaria_Background");
            var _Brush1 = (SolidColorBrush)this.FindResource("Terciaria_Background");
            var _Brush2 = (SolidColorBrush)this.FindResource("Terciaria_Background");
            var _Brush3 = (SolidColorBrush)this.FindResource("Terciaria_Background");


            // _Brush1 is rebuilt first, and _Brush2 and _Brush3 are then derived from the already
            // shifted _Brush1 colour, not from the original background. Reordering these lines
            // therefore changes the resulting colours.
            _Brush1 = new SolidColorBrush(Configuracoes.Cor_Terminal.AdicionarBrightness(Configuracoes.Cor_Terminal.AplicarHue(_Brush1.Color, 140), -0.15M));
            _Brush2 = new SolidColorBrush(Configuracoes.Cor_Terminal.AdicionarBrightness(Configuracoes.Cor_Terminal.AplicarHue(_Brush1.Color, 10), 0.1M));
            _Brush3 = new SolidColorBrush(Configuracoes.Cor_Terminal.AdicionarBrightness(Configuracoes.Cor_Terminal.AplicarHue(_Brush1.Color, 40), 0.25M));

            var _Brush = _Brush0;

            // Row colour by status: AGUARDANDO_COLETA and EM_ENTREGA share _Brush3, ENTREGUE uses
            // _Brush1 and CANCELADO uses _Brush2. PENDENTE, SEPARANDO and any other value keep the
            // plain background.
            switch (xPed.StatusEntrega)
            {
                case StatusPedido.AGUARDANDO_COLETA:
                    _Brush = _Brush3;
                    break;
                case StatusPedido.EM_ENTREGA:
                    _Brush = _Brush3;
                    break;
                case StatusPedido.ENTREGUE:
                    _Brush = _Brush1;
                    break;
                case StatusPedido.CANCELADO:
                    _Brush = _Brush2;
                    break;
                default:
                    break;
            }
            _PedidoGrid.Background = _Brush;

            // The issue time comes from the service table, while the bold time label below comes
            // from PedidoFrete.
            var _DataBd = Zenlenex_Framework.Util.Converte.ToDate(_Pedido.Rows[0]["sys_dInsert"]);
            // Only the day-of-month numbers are subtracted, not whole dates. Example: Sys_dInsert
            // on the 15th and a database date on the 14th give 1, so both labels include day and
            // month. The 14th and the 14th give 0, so both show the time only.
            var _DiferencaDias = xPed.Sys_dInsert.Day - _DataBd.Day;

            var _txtEmissao = new TextBlock();
            string _Emissao = string.Empty;
            // Example: database time 14/03 09:05 with a positive difference gives "Emissão:  14/03
            // 09h05", with a double space because the format string starts with a space. Otherwise
            // the text is "Emissão:  09h05".
            if (_DiferencaDias > 0)
                _Emissao = $"Emissão: {_DataBd.ToString(" dd/MM HH")}h{_DataBd.ToString("mm")}";
            else
                _Emissao = $"Emissão: {_DataBd.ToString(" HH")}h{_DataBd.ToString("mm")}";
            _txtEmissao.Inlines.Add(new Run(_Emissao));
            _txtEmissao.FontSize = 20;
            _txtEmissao.Foreground = (Brush)this.FindResource("Terciaria_ForeColor");
            _txtEmissao.Margin = new Thickness(0, 0, 10, 0);
            _txtEmissao.VerticalAlignment = VerticalAlignment.Top;
            _txtEmissao.TextWrapping = TextWrapping.NoWrap;
            _txtEmissao.TextTrimming = TextTrimming.CharacterEllipsis;
            _txtEmissao.TextAlignment = TextAlignment.Justify;
            _txtEmissao.HorizontalAlignment = HorizontalAlignment.Right;
            _txtEmissao.ToolTip = _Emissao;
            _gridItem.Children.Add(_txtEmissao);


            var _txtHora = new TextBlock();
            string _Hora = string.Empty;
            // Same rule with an upper-case H: 15/03 10:30 gives "15/03 10H30", or just "10H30".
            if (_DiferencaDias > 0)
                _Hora = $"{xPed.Sys_dInsert.ToString("dd/MM HH")}H{xPed.Sys_dInsert.ToString("mm")}";
            else
                _Hora = $"{xPed.Sys_dInsert.ToString("HH")}H{xPed.Sys_dInsert.ToString("mm")}";
            _txtHora.Inlines.Add(new Bold(new Run(_Hora)));
            _txtHora.FontSize = 20;
            _txtHora.Foreground = (Brush)this.FindResource("Terciaria_ForeColor");
            _txtHora.Margin = new Thickness(0, 0, 10, 0);
            _txtHora.VerticalAlignment = VerticalAlignment.Top;
            _txtHora.TextWrapping = TextWrapping.NoWrap;
            _txtHora.TextTrimming = TextTrimming.CharacterEllipsis;
            _txtHora.TextAlignment = TextAlignment.Right;
            _txtHora.ToolTip = _Hora;
            _gridItem.Children.Add(_txtHora);


            var _txtValor = new TextBlock();
            string _ValorText = TelriZo.TerminalClient.Wpf.Code.Configuracoes.RetornaValor(xPed.ValorPedido, 2);
            _txtValor.Inlines.Add(new Bold(new Run(_ValorText)));
            _txtValor.FontSize = 20;
            _txtValor.Foreground = (Brush)this.FindResource("Terciaria_ForeColor");
            _txtValor.Margin = new Thickness(0, 0, 10, 0);
            _txtValor.VerticalAlignment = VerticalAlignment.Bottom;
            _txtValor.TextWrapping = TextWrapping.NoWrap;
            _txtValor.TextAlignment = TextAlignment.Right;
            _txtValor.TextTrimming = TextTrimming.CharacterEllipsis;
            _txtValor.ToolTip = _ValorText;
            _gridItem.Children.Add(_txtValor);


            // Stays empty when Integracao is null or any other value. The click handlers then
            // match no case, so clicks only redraw.
            string _NomeFrete = "";

            if (xPed.Integracao != null)
                switch (xPed.Integracao)
                {
                    case TpIntegracaoFrete.Interno:
                        _NomeFrete = FreteHelper.DeliveryInterno.NomeFrete;
                        break;
                    case TpIntegracaoFrete.ZappLivery:
                        _NomeFrete = FreteHelper.ZappLivery.NomeFrete;
                        break;
                    default:
                        break;
                }

            var _txtFrete = new TextBlock()
            {
                Text = _NomeFrete,
                FontSize = 15,
                FontWeight = FontWeights.Bold,
                Foreground = (Brush)this.FindResource("Terciaria_ForeColor"),
                Margin = new Thickness(10, -8, 0, 0),
                VerticalAlignment = VerticalAlignment.Center,
                TextWrapping = TextWrapping.NoWrap,
                TextTrimming = TextTrimming.CharacterEllipsis
            };
            _txtFrete.ToolTip = _txtFrete.Text;

            _gridItem.Children.Add(_txtFrete);

            #endregion

            #region Button
            var _btnAvancar = new Button();
            _btnAvancar.Template = (ControlTemplate)this.FindResource("BotaoPadrao");

            Image _ImgProximo = new Image();
            _ImgProximo.Margin = new Thickness(0, 0, 0, 0);
            _ImgProximo.VerticalAlignment = VerticalAlignment.Center;
            _ImgProximo.Loaded += Cor_Terminal.ImageTerciaria_Loaded;
            _ImgProximo.Width = 40;
            _ImgProximo.Height = 40;
            _ImgProximo.HorizontalAlignment = HorizontalAlignment.Center;
            _ImgProximo.Source = new BitmapImage(new Uri(@"pack://application:,,,/Images/Proximo.png"));

            _btnAvancar.Content = _ImgProximo;
            _btnAvancar.Padding = new Thickness(0);
            _btnAvancar.FontSize = 15;
            _btnAvancar.Opacity = 0.9;
            _btnAvancar.ToolTip = "Alterar status";
            _btnAvancar.Focusable = false;
            _btnAvancar.Width = 70;
            _btnAvancar.Margin = new Thickness(0);
            _btnAvancar.Background = new SolidColorBrush(Colors.Transparent);
            _btnAvancar.SetBackgroundChecked(new SolidColorBrush(Colors.Transparent));
            _btnAvancar.SetBackgroundDown(new SolidColorBrush(Colors.Transparent));
            _btnAvancar.SetBackgroundFocus(new SolidColorBrush(Colors.Transparent));
            _btnAvancar.SetBackgroundHover(new SolidColorBrush(Colors.Transparent));
            _btnAvancar.BorderThickness = new Thickness(0);
            _btnAvancar.VerticalContentAlignment = VerticalAlignment.Center;
            _btnAvancar.HorizontalContentAlignment = HorizontalAlignment.Center;
            _btnAvancar.Foreground = (Brush)this.FindResource("Terciaria_ImageColor");
            _btnAvancar.Visibility = Visibility.Visible;

            // Advance is hidden for cancelled orders and, for ZappLivery, from status number 2 on.
            // MudarProximoStatusZappLivery only writes values below 3, so later ZappLivery steps
            // come from the sync thread.
            if (xPed.StatusEntrega != StatusPedido.CANCELADO)
            {
                // The integration is identified here by comparing against ZappLivery.NomeFrete,
                // but in the click handlers by the literal "ZappLivery"; both must agree for the
                // buttons to act.
                if (_txtFrete.Text == FreteHelper.ZappLivery.NomeFrete)
                {
                    if ((int)xPed.StatusEntrega >= 2)
                    {
                        _btnAvancar.Visibility = Visibility.Hidden;
                    }
                }
            }
            else
            {
                _btnAvancar.Visibility = Visibility.Hidden;
            }

            // Hidden buttons keep the handler. ManipulaTeclaForm calls BtnProximo_Click directly
            // whatever the visibility, so the status methods' own limits are what bound the
            // change.
            _btnAvancar.Click += BtnProximo_Click;

            _gridItem.Children.Add(_btnAvancar);

            var _btnVoltar = new Button();

            Image _ImgVoltar = new Image();
            _ImgVoltar.Margin = new Thickness(0, 0, 0, 0);
            _ImgVoltar.VerticalAlignment = VerticalAlignment.Center;
            _ImgVoltar.Loaded += Cor_Terminal.ImageTerciaria_Loaded;
            _ImgVoltar.Width = 40;
            _ImgVoltar.Height = 40;
            _ImgVoltar.HorizontalAlignment = HorizontalAlignment.Center;
            _ImgVoltar.Source = new BitmapImage(new Uri(@"pack://application:,,,/Images/Voltar.png"));

            _btnVoltar.Content = _ImgVoltar;
            _btnVoltar.Padding = new Thickness(0);
            _btnVoltar.FontSize = 15;
            _btnVoltar.Opacity = 0.9;
            _btnVoltar.ToolTip = "Alterar status";
            _btnVoltar.Focusable = false;
            _btnVoltar.Width = 70;
            _btnVoltar.Margin = new Thickness(0);
            _btnVoltar.Background = new SolidColorBrush(Colors.Transparent);
            _btnVoltar.Template = (ControlTemplate)this.FindResource("BotaoPadrao");
            _btnVoltar.SetBackgroundChecked(new SolidColorBrush(Colors.Transparent));
            _btnVoltar.SetBackgroundDown(new SolidColorBrush(Colors.Transparent));
            _btnVoltar.SetBackgroundFocus(new SolidColorBrush(Colors.Transparent));
            _btnVoltar.SetBackgroundHover(new SolidColorBrush(Colors.Transparent));
            _btnVoltar.BorderThickness = new Thickness(0);
            _btnVoltar.VerticalContentAlignment = VerticalAlignment.Center;
            _btnVoltar.HorizontalContentAlignment = HorizontalAlignment.Center;
            _btnVoltar.Foreground = (Brush)this.FindResource("Terciaria_ImageColor");
            _btnVoltar.Visibility = Visibility.Visible;

            // Back is hidden for PENDENTE and, for ZappLivery, from status number 3 on. By hand a
            // ZappLivery order can therefore only move among 0, 1 and 2.
            if (xPed.StatusEntrega != StatusPedido.PENDENTE)
            {
                if (_txtFrete.Text == FreteHelper.ZappLivery.NomeFrete)
                {
                    if ((int)xPed.StatusEntrega >= 3)
                    {
                        _btnVoltar.Visibility = Visibility.Hidden;
                    }
                }
            }
            else
            {
                _btnVoltar.Visibility = Visibility.Hidden;
            }
            _btnVoltar.Click += BtnAnterior_Click;
            _gridItem.Children.Add(_btnVoltar);


            // Extra info in ped_infAdic adds a third row. The button grows from 70 to 95 pixels,
            // some labels are re-aligned to fit, and the text spans columns 1 to 4 of the new row.
            if (!string.IsNullOrEmpty(_Pedido.Rows[0]["ped_infAdic"].ToString()))
            {
                _PedidoGrid.Height = 95;

                RowDefinition _rowC2 = new RowDefinition();
                _gridItem.RowDefinitions.Add(_rowC2);
                _rowC2.Height = new GridLength(1.0, GridUnitType.Star);

                _txtPedido.Margin = new Thickness(10, 10, 0, 0);
                _txtCliente.VerticalAlignment = VerticalAlignment.Center;
                _txtEmissao.VerticalAlignment = VerticalAlignment.Center;
                _txtHora.VerticalAlignment = VerticalAlignment.Center;
                _txtFrete.Margin = new Thickness(10, 0, 0, 0);

                var _txtInfAdic = new TextBlock();
                string _InfAdic = _Pedido.Rows[0]["ped_infAdic"].ToString();
                _txtInfAdic.Inlines.Add(new Run(_InfAdic));
                _txtInfAdic.Foreground = (Brush)this.FindResource("Terciaria_ForeColor");
                _txtInfAdic.TextWrapping = TextWrapping.NoWrap;
                _txtInfAdic.FontSize = 15;
                _txtInfAdic.TextAlignment = TextAlignment.Center;
                _txtInfAdic.Margin = new Thickness(10, 0, 0, 0);
                _txtInfAdic.VerticalAlignment = VerticalAlignment.Top;
                _txtInfAdic.HorizontalAlignment = HorizontalAlignment.Left;
                _txtInfAdic.TextTrimming = TextTrimming.CharacterEllipsis;
                _txtInfAdic.ToolTip = _InfAdic;
                _gridItem.Children.Add(_txtInfAdic);
                Grid.SetRow(_txtInfAdic, 2);
                Grid.SetColumn(_txtInfAdic, 1);
                Grid.SetColumnSpan(_txtInfAdic, 4);
            }

            // For EM_ENTREGA and ENTREGUE, the courier name is looked up by ped_codEntregador in
            // the full list from ReturnEntregador, showing "Não Informado" when there is no match.
            // Column 3 is fixed at 270 pixels so the name has room.
            if (xPed.StatusEntrega == StatusPedido.EM_ENTREGA || xPed.StatusEntrega == StatusPedido.ENTREGUE)
            {
                int xcodEntregador = Zenlenex_Framework.Util.Converte.ToInt(_Pedido.Rows[0]["ped_codEntregador"]);
                var _Teste = new EntregadorDados();
                EntregadorDados _Entregador = _Teste.ReturnEntregador().Where(x => x.IdEntregador == xcodEntregador).FirstOrDefault();

                var _txtEntregador = new TextBlock();
                string _Mensagem1 = string.Empty;
                if (_Entregador == null)
                {
                    _Mensagem1 = "Entregador: Não Informado";
                }
                else
                {
                    _Mensagem1 = "Entregador: " + _Entregador.NomeEntregador;
                }

                _txtEntregador.Inlines.Add(new Run(_Mensagem1));
                _txtEntregador.Tag = "entregador";
                _txtEntregador.FontSize = 20;
                _txtEntregador.Foreground = (Brush)this.FindResource("Terciaria_ForeColor");
                _txtEntregador.Margin = new Thickness(0, 0, 10, 0);
                _txtEntregador.VerticalAlignment = VerticalAlignment.Bottom;
                _txtEntregador.TextWrapping = TextWrapping.NoWrap;
                _txtEntregador.TextTrimming = TextTrimming.CharacterEllipsis;
                _txtEntregador.TextAlignment = TextAlignment.Justify;
                _txtEntregador.HorizontalAlignment = HorizontalAlignment.Left;
                _colunaEntregador.MinWidth = 270.0;
                _colunaEntregador.Width = new GridLength(270, GridUnitType.Pixel);
                _txtEntregador.ToolTip = _Mensagem1;
                _gridItem.Children.Add(_txtEntregador);

                // The issue label moves to the left edge of column 3, below the courier label in
                // the same column.
                _txtEmissao.HorizontalAlignment = HorizontalAlignment.Left;
                Grid.SetRow(_txtEntregador, 0);
                Grid.SetColumn(_txtEntregador, 3);
            }

            Grid.SetRow(_txtPedido, 0);
            Grid.SetRow(_txtCliente, 1);
            Grid.SetRow(_txtEndereco, 0);
            Grid.SetRow(_txtHora, 0);
            Grid.SetRow(_txtValor, 1);
            Grid.SetRow(_txtFrete, 1);
            Grid.SetRow(_txtEmissao, 1);

            Grid.SetColumn(_txtPedido, 1);
            Grid.SetColumn(_txtFrete, 1);
            Grid.SetColumn(_txtCliente, 2);
            Grid.SetColumn(_txtEndereco, 2);
            Grid.SetColumn(_txtEmissao, 3);
            Grid.SetColumn(_txtHora, 4);
            Grid.SetColumn(_txtValor, 4);
            Grid.SetColumnSpan(_txtEndereco, 1);

            #region Celula de Botões

            // These two grids stay empty. The buttons themselves sit directly in columns 5 and 0
            // with RowSpan 3, so they cover every row, including the optional third.
            var _gridBotoesAvancar = new Grid();
            _gridItem.Children.Add(_gridBotoesAvancar);

            Grid.SetColumn(_btnAvancar, 5);
            Grid.SetRow(_gridBotoesAvancar, _gridItem.RowDefinitions.Count - 1);
            Grid.SetRow(_btnAvancar, 0);
            Grid.SetRowSpan(_btnAvancar, 3);
            Grid.SetColumn(_gridBotoesAvancar, 5);

            var _gridBotoesVoltar = new Grid();
            _gridItem.Children.Add(_gridBotoesVoltar);

            Grid.SetColumn(_btnVoltar, 0);
            Grid.SetRow(_gridBotoesVoltar, 0);
            Grid.SetRow(_btnVoltar, 0);
            Grid.SetRowSpan(_btnVoltar, 3);
            Grid.SetColumn(_gridBotoesVoltar, 0);

            #endregion

            #endregion

            _PedidoGrid.Content = _gridItem;

            return _PedidoGrid;
        }

        /// <summary>
        /// Advance handler for both the mouse and the Enter key. The sender's Parent is the row's
        /// content grid: Children[0].Tag gives the order id and Children[6].Text the delivery type.
        /// The child order in RetornaPedidoGrid must therefore not change.
        /// </summary>
        private void BtnProximo_Click(object sender, RoutedEventArgs e)
        {
            var _Frame = (sender as Button).Parent as Grid;
            int _IdPedido = Zenlenex_Framework.Util.Converte.CInt((_Frame.Children[0] as TextBlock).Tag);

            try
            {
                switch ((_Frame.Children[6] as TextBlock).Text)
                {
                    // An internal delivery on tab 2 first asks for a courier. The actual advance
                    // then happens in SelecionarEntregador1_OnFechar, and only if a courier was
                    // chosen.
                    case "Delivery":
                        if (OpSelected == 2)
                        {
                            SelecionarEntregador1.xIdPedidoDelivery = _IdPedido;
                            MostrarSelecionarEntregador();
                        }
                        else
                            MudarProximoStatusDeliveryInterno(_IdPedido);
                        break;
                    case "ZappLivery":
                        MudarProximoStatusZappLivery(_IdPedido);
                        break;
                    default:
                        break;
                }

                // Redraws after every click, including after opening the courier modal, so an
                // order whose status changed leaves this tab.
                RegistroPreencher();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Back handler, with the same lookup of id and type as BtnProximo_Click but no courier
        /// step.
        /// </summary>
        private void BtnAnterior_Click(object sender, RoutedEventArgs e)
        {
            var _Frame = (sender as Button).Parent as Grid;
            int _IdPedido = Zenlenex_Framework.Util.Converte.CInt((_Frame.Children[0] as TextBlock).Tag);

            try
            {
                switch ((_Frame.Children[6] as TextBlock).Text)
                {
                    case "Delivery":
                        MudarAnteriorStatusDeliveryInterno(_IdPedido);
                        break;
                    case "ZappLivery":
                        MudarAnteriorStatusZappLivery(_IdPedido);
                        break;
                    default:
                        break;
                }

                RegistroPreencher();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Moves a ZappLivery order one step forward, writing only when the result is below 3.
        /// Example: 1 becomes 2 and is saved; 2 would become 3, so nothing is written. If the order
        /// is not found, FirstOrDefault gives null, the next line throws and the catch ignores it.
        /// </summary>
        private void MudarProximoStatusZappLivery(int xIdPedido)
        {
            try
            {
                PedidoFrete _PedFrete = FreteHelper.ZappLivery.Registro_buscarPedidoId(xIdPedido.ToString()).Item1.FirstOrDefault();
                int _NroEntrega = (int)_PedFrete.StatusEntrega.Value;

                _NroEntrega++;
                if (_NroEntrega < 3)
                    FreteHelper.ZappLivery.Registro_AlteraStatusPedido(_PedFrete.IdPedido.ToString(), _PedFrete.PedIdReferencia, (StatusPedido)_NroEntrega);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Moves a ZappLivery order one step back; 0 stays 0. Example: 2 becomes 1 and is saved.
        /// </summary>
        private void MudarAnteriorStatusZappLivery(int xIdPedido)
        {
            try
            {
                PedidoFrete _PedFrete = FreteHelper.ZappLivery.Registro_buscarPedidoId(xIdPedido.ToString()).Item1.FirstOrDefault();
                int _NroEntrega = (int)_PedFrete.StatusEntrega.Value;

                if (_NroEntrega == 0)
                    return;

                _NroEntrega--;
                if (_NroEntrega < 3)
                    FreteHelper.ZappLivery.Registro_AlteraStatusPedido(_PedFrete.IdPedido.ToString(), _PedFrete.PedIdReferencia, (StatusPedido)_NroEntrega);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Moves an internal order one step forward, while 5 and above stay as they are. Stepping
        /// from 4 to 5 means cancellation and needs a "Sim" answer in the dialog, so advancing a
        /// delivered order asks to cancel it.
        /// </summary>
        private void MudarProximoStatusDeliveryInterno(int xIdPedido)
        {
            try
            {

                PedidoFrete _PedFrete = FreteHelper.DeliveryInterno.Registro_buscarPedidoId(xIdPedido.ToString()).Item1.FirstOrDefault();
                int _NroEntrega = (int)_PedFrete.StatusEntrega.Value;

                if (_NroEntrega >= 5)
                    return;

                _NroEntrega++;

                // Any returned answer other than "Sim" aborts without writing.
                if (_NroEntrega == 5)
                    if (Configuracoes.MostrarMensagem("Cancelamento do Delivery", $"Deseja realmente cancelar o Delivery do pedido: {_PedFrete.IdPedido}", Mensagem.TpMensagem.Alerta, new string[] { "Sim", "Não" }, "Sim", Window.GetWindow(this), true, true) != "Sim")
                        return;

                FreteHelper.DeliveryInterno.Registro_AlteraStatusPedido(_PedFrete.IdPedido.ToString(), _PedFrete.PedIdReferencia, (StatusPedido)_NroEntrega);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Moves an internal order one step back, and 0 stays 0. From 5, a confirmed "Sim" reopens
        /// the order straight to 0 rather than 4. Otherwise the number drops by one, so 3 becomes
        /// 2.
        /// </summary>
        private void MudarAnteriorStatusDeliveryInterno(int xIdPedido)
        {
            try
            {
                PedidoFrete _PedFrete = FreteHelper.DeliveryInterno.Registro_buscarPedidoId(xIdPedido.ToString()).Item1.FirstOrDefault();
                int _NroEntrega = (int)_PedFrete.StatusEntrega.Value;

                if (_NroEntrega == 0)
                    return;

                if (_NroEntrega == 5)
                {
                    if (Configuracoes.MostrarMensagem("Reabrir o Pedido ", $"Deseja realmente reabrir o Delivery do pedido: {_PedFrete.IdPedido}", Mensagem.TpMensagem.Alerta, new string[] { "Sim", "Não" }, "Sim", Window.GetWindow(this), true, true) != "Sim")
                        return;

                    _NroEntrega = 0;
                }
                else
                {
                    _NroEntrega--;
                }

                FreteHelper.DeliveryInterno.Registro_AlteraStatusPedido(_PedFrete.IdPedido.ToString(), _PedFrete.PedIdReferencia, (StatusPedido)_NroEntrega);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Shows one placeholder button with the given message in place of the rows. Clearing Tag
        /// makes Enter and Backspace do nothing while it is shown.
        /// </summary>
        public void Registro_LimparGrid(Grid xGrid, string xMensagem)
        {
            // Limpa as linhas existentes
            xGrid.Children.Clear();
            xGrid.RowDefinitions.Clear();
            xGrid.Tag = null;

            // Adiciona 1 linha na grid
            RowDefinition _Linha = new RowDefinition();
            xGrid.RowDefinitions.Add(_Linha);

            var _BrdSemCad = new Button()
            {
                Name = "BrdSemCad",
                Background = (Brush)this.FindResource("Terciaria_Background"),
                Focusable = false,
                Margin = new Thickness(0, 0, 2, 0),
                Padding = new Thickness(20),
                Tag = xGrid,
                Template = (ControlTemplate)this.FindResource("BotaoPadrao"),
                OverridesDefaultStyle = true,
                VerticalContentAlignment = VerticalAlignment.Center,
                HorizontalContentAlignment = HorizontalAlignment.Center,
                BorderBrush = (Brush)new BrushConverter().ConvertFrom("#00FFFFFF"),
                Cursor = Cursors.Hand
            };

            var _txtMenssagem = new TextBlock()
            {
                Foreground = (Brush)this.FindResource("Terciaria_ForeColor"),
                FontSize = 24,
                Text = xMensagem,
                TextAlignment = TextAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center
            };
            _BrdSemCad.Content = _txtMenssagem;

            xGrid.Children.Add(_BrdSemCad);
            Grid.SetRow(_BrdSemCad, xGrid.RowDefinitions.Count - 1);
            Grid.SetColumn(_BrdSemCad, 0);
        }

        /// <summary>
        /// Called when the search modal finds an order. It switches to the tab for the order's
        /// status, then focuses the matching row and removes focus from all others. A null status
        /// keeps the current tab.
        /// </summary>
        public void Registro_LocalizarPedido(int idpedLocalizado, StatusPedido? pedStatus)
        {
            try
            {
                if (pedStatus != null)
                {
                    // SelecionarGrid reloads only through the radio button's Checked event. If
                    // that tab is already checked, the event does not fire and the current rows
                    // are searched as they are.
                    switch (pedStatus)
                    {
                        case StatusPedido.PENDENTE:
                            OpSelected = 0;
                            SelecionarGrid();
                            break;
                        case StatusPedido.SEPARANDO:
                            OpSelected = 1;
                            SelecionarGrid();
                            break;
                        case StatusPedido.AGUARDANDO_COLETA:
                            OpSelected = 2;
                            SelecionarGrid();
                            break;
                        case StatusPedido.EM_ENTREGA:
                            OpSelected = 3;
                            SelecionarGrid();
                            break;
                        case StatusPedido.ENTREGUE:
                            OpSelected = 4;
                            SelecionarGrid();
                            break;
                        case StatusPedido.CANCELADO:
                            OpSelected = 5;
                            SelecionarGrid();
                            break;
                        default:
                            break;
                    }
                }

                // Forces a layout pass so the newly created row buttons have positions before the
                // scroll correction.
                this.UpdateLayout();

                // Each child is cast to Button and its content to Grid. With the placeholder shown
                // the content is a TextBlock, so the access throws and the catch ends the search.
                foreach (Button btn in gridPedidos.Children)
                {
                    if (Zenlenex_Framework.Util.Converte.ToInt(((btn.Content as Grid).Children[0] as TextBlock).Tag) == idpedLocalizado)
                    {
                        // Setting Tag makes Enter and Backspace act on the found order.
                        gridPedidos.Tag = btn;
                        Configuracoes.Grid_Terminal.CorrigeFocoScroll(ScrollPedidos, gridPedidos, btn);
                        Configuracoes.Grid_Terminal.AdicionaFocusRegistro(ScrollPedidos, gridPedidos, btn, true, this);
                    }
                    else
                    {
                        Configuracoes.Grid_Terminal.RetiraFocusRegistro(btn);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion



        #region Botões
        /// <summary>
        /// Raised by Escape or the cancel button so the host can close this screen; nothing is
        /// raised when no handler is attached.
        /// </summary>
        public delegate void Fechar();
        public event Fechar OnFechar;

        private void BtnCancelarTela_Click(object sender, RoutedEventArgs e)
        {
            OnFechar?.Invoke();
        }

        /// <summary>
        /// Checks the radio button for OpSelected. The button's Checked handler then stores the
        /// same index again and calls GridSepare.
        /// </summary>
        private void SelecionarGrid()
        {
            switch (OpSelected)
            {
                case 0:
                    RdPendente.IsChecked = true;
                    break;
                case 1:
                    RdSeparando.IsChecked = true;
                    break;
                case 2:
                    RdAguardandoColeta.IsChecked = true;
                    break;
                case 3:
                    RdEmEntrega.IsChecked = true;
                    break;
                case 4:
                    RdEntregue.IsChecked = true;
                    break;
                case 5:
                    RdCancelado.IsChecked = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Each radio handler stores its tab index and reloads the list; keyboard tab changes
        /// arrive here through SelecionarGrid.
        /// </summary>
        private void RdPendente_Checked(object sender, RoutedEventArgs e)
        {
            OpSelected = 0;
            GridSepare();
        }

        private void RdSeparando_Checked(object sender, RoutedEventArgs e)
        {
            OpSelected = 1;
            GridSepare();
        }

        private void RdAguardandoColeta_Checked(object sender, RoutedEventArgs e)
        {
            OpSelected = 2;
            GridSepare();
        }

        private void RdEmEntrega_Checked(object sender, RoutedEventArgs e)
        {
            OpSelected = 3;
            GridSepare();
        }

        private void RdEntregue_Checked(object sender, RoutedEventArgs e)
        {
            OpSelected = 4;
            GridSepare();
        }

        private void RdCancelado_Checked(object sender, RoutedEventArgs e)
        {
            OpSelected = 5;
            GridSepare();
        }


        private void BtnPesquisarPedido_Click(object sender, RoutedEventArgs e)
        {
            MostrarLocalizarPedido();
        }

        /// <summary>
        /// Shows the search modal over the dimmed background with cleared fields, and sets Tag so
        /// ManipulaTeclaForm routes keys to it.
        /// </summary>
        private void MostrarLocalizarPedido()
        {
            OcultarTodosModais();
            BrdMdlBackground.Visibility = Visibility.Visible;
            LocalizarPedidoDelivery1.Visibility = Visibility.Visible;
            LocalizarPedidoDelivery1.Registro_Limpar();
            this.Tag = LocalizarPedidoDelivery1;
        }

        /// <summary>
        /// Hides the background and both modals but leaves Tag unchanged; each caller sets Tag
        /// itself.
        /// </summary>
        private void OcultarTodosModais()
        {
            BrdMdlBackground.Visibility = Visibility.Hidden;
            LocalizarPedidoDelivery1.Visibility = Visibility.Hidden;
            SelecionarEntregador1.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// A Tag equal to this matches neither modal check in ManipulaTeclaForm, so keys go back to
        /// the list.
        /// </summary>
        private void LocalizarPedidoDelivery1_OnFechar()
        {
            this.Tag = this;
            MostrarDadosPadrao();
            LocalizarPedidoDelivery1.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// If a courier was chosen, advances the order whose id BtnProximo_Click stored in
        /// xIdPedidoDelivery. Keys then return to the list and it is redrawn.
        /// </summary>
        private void SelecionarEntregador1_OnFechar()
        {
            if (SelecionarEntregador1.xSelecionouEntregaddor)
                MudarProximoStatusDeliveryInterno(SelecionarEntregador1.xIdPedidoDelivery);

            this.Tag = this;
            MostrarDadosPadrao();
            SelecionarEntregador1.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Returns to the plain list: hides the modals, redraws, and takes keyboard focus.
        /// </summary>
        public void MostrarDadosPadrao()
        {
            OcultarTodosModais();
            RegistroPreencher();
            this.Focus();
        }

        /// <summary>
        /// Opens the courier modal. The order id must already be in xIdPedidoDelivery, as
        /// BtnProximo_Click sets it before calling this.
        /// </summary>
        private void MostrarSelecionarEntregador()
        {
            OcultarTodosModais();
            BrdMdlBackground.Visibility = Visibility.Visible;
            SelecionarEntregador1.Visibility = Visibility.Visible;
            this.Tag = SelecionarEntregador1;
            SelecionarEntregador1.RegistroPreencher();
        }
        #endregion
    }
}
