/*
 * Shows one card per sector configured for this terminal, and inside each card the order items
 * that a SOAP service returns for the current process step; each item has a button that moves it
 * one process index forward or back. Configuracoes.Setores gives the sector list, and
 * Registro_ProximoProcesso cycles through the steps listed in Configuracoes.Processos, switching
 * the colour scheme and the sort order as it goes. Registro_LocalizarSetores rebuilds everything
 * through RetornaSetor, Registro_PreencherSetor and RetornaProdutoGrid. It runs at construction,
 * after every process change or item move, and on each timer tick when the interval setting
 * exceeds 5 seconds. The private properties SetorAtual, ProcessoAtual, DescProcessoAtual and
 * ProcessoAvancar hold the shared state, so the step must be chosen before the cards are built.
 * The keyboard handler then moves focus between sector cards with Left/Right and between items
 * with Up/Down through Configuracoes.Grid_Terminal.
 */
using Zenlenex_Framework.Util;
using TelriZo.TerminalClient.Wpf.Code;
using TelriZo.TerminalClient.Wpf.Code.Helper;
using TelriZo.TerminalClient.Wpf.Controls;
using TelriZo.TerminalClient.Wpf.wsTerminalServer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace TelriZo.TerminalClient.Wpf.Main
{
    /// <summary>
    /// Lógica interna para Setores.xaml
    /// </summary>
    public partial class Setores : UserControl
    {
        /// <summary>
        /// Refresh timer; the constructor only wires and starts it when
        /// Configuracoes.IntervaloSetor is above 5, and BtnVoltar_Click stops it before leaving the
        /// screen.
        /// </summary>
        private DispatcherTimer dispatcherTimer = new DispatcherTimer();
        public Principal frmPrincipal;
        public Detalhes frmDetalhes;
        /// <summary>
        /// Name of the focused sector card. It starts empty, Registro_LocalizarSetores sets it to
        /// the first configured sector, and Registro_PreencherFocoSetor updates it after keyboard
        /// navigation; because cards are matched by this name, focus survives each rebuild.
        /// </summary>
        private string SetorAtual { get; set; }
        /// <summary>
        /// Number of the selected process step; -1 means none, which makes Registro_ProximoProcesso
        /// pick the first configured entry. It is passed to the service when loading items and is
        /// also stored in each sector title's Tag.
        /// </summary>
        private int ProcessoAtual { get; set; }
        private string DescProcessoAtual { get; set; }
        /// <summary>
        /// Taken from the selected step's code. It chooses the item sort direction, the icon on
        /// each item's action button, whether a click adds or subtracts 1 from the item's process
        /// index, and which hue CorrigirCores applies.
        /// </summary>
        private bool ProcessoAvancar { get; set; }
        private int RegistroAtual { get; set; }
        /// <summary>
        /// Item grid inside the focused sector card, read from the card's ScrollViewer by
        /// Registro_PreencherFocoSetor; Up/Down and Enter act on it.
        /// </summary>
        private Grid GridProdAtual { get; set; }
        private ScrollViewer ScrollProdAtual { get; set; }

        /// <summary>
        /// Lays out GridConteudo's children in row-major order in equal star-sized cells, using as
        /// many columns as whole multiples of xWidth fit the current width. Every caller passes
        /// Configuracoes.TamanhoSetor, and it always works on GridConteudo, even when called from
        /// Registro_PreencherSetor while an item grid is being filled.
        /// </summary>
        private void Registro_OrganizarGrid(int xWidth = 400)
        {
            try
            {
                // Example: ActualWidth 1300 and xWidth 400 give 3.25, floored below to 3 columns.
                // Before the first layout pass ActualWidth is 0, which ends up as a single column
                // after the clamp.
                double _maxColums = GridConteudo.ActualWidth / xWidth;
                GridConteudo.ColumnDefinitions.Clear();
                GridConteudo.RowDefinitions.Clear();

                int _qtde_colum = Converte.CInt(Math.Floor(_maxColums));
                // Never create more columns than cards, so 2 cards on a wide screen get two
                // half-width columns instead of sitting in a corner.
                if (_qtde_colum > GridConteudo.Children.Count)
                {
                    _qtde_colum = GridConteudo.Children.Count;
                }

                // Covers both a width narrower than xWidth and an empty grid, so at least one
                // column always exists and the divisions below never divide by zero.
                if (_qtde_colum <= 0)
                {
                    _qtde_colum = 1;
                }

                for (int c = 0; c < _qtde_colum; c++)
                {
                    ColumnDefinition _Colum = new ColumnDefinition();
                    _Colum.Width = new GridLength(1, GridUnitType.Star);
                    GridConteudo.ColumnDefinitions.Add(_Colum);
                }


                int _countCard = GridConteudo.Children.Count;

                // _countCard / _qtde_colum is integer division, so it is already truncated before
                // the conversions; the remainder test then rounds up. Example: 7 cards in 3
                // columns give 2 full rows plus 1 for the leftover card, so 3 rows.
                int _rows = Converte.CInt(Math.Floor(Converte.CDecimal(_countCard / _qtde_colum)));
                if ((_countCard % _qtde_colum) > 0)
                {
                    _rows++;
                }

                // With no children the count is 0, so one row is still defined.
                if (_rows <= 0)
                {
                    _rows = 1;
                }



                for (int l = 0; l < _rows; l++)
                {
                    RowDefinition _Row = new RowDefinition();
                    _Row.Height = new GridLength(1, GridUnitType.Star);
                    GridConteudo.RowDefinitions.Add(_Row);
                }

                int _colum = 0;
                int _row = 0;
                // Placement walks the children in insertion order: column 0..n-1, then wraps to
                // the next row. Every child added by this control is a Button, so the cast to
                // Control holds.
                foreach (Control c in GridConteudo.Children)
                {
                    if (_colum >= _qtde_colum)
                    {
                        _colum = 0;
                        _row++;
                    }
                    Grid.SetColumn(c, _colum);
                    Grid.SetRow(c, _row);
                    _colum++;
                }

            }
            catch (Exception ex)
            {
                Configuracoes.MostrarMensagem("Ocorreu um Problema", "Houve um problema durante a execução  \n " + ex.Message + " -1", Mensagem.TpMensagem.Erro);
            }
        }

        /// <summary>
        /// Replaces everything in xGrid with a single non-focusable button that shows xMensagem,
        /// used for the "no sector" and "server problem" states. Clearing Tag means no card is
        /// marked as focused, so Registro_PreencherFocoSetor and the Enter key find nothing to act
        /// on. ColumnDefinitions are left as they were; the button goes into row 0, column 0.
        /// </summary>
        private void Registro_LimparGrid(Grid xGrid, string xMensagem)
        {
            try
            {
                xGrid.Children.Clear();
                xGrid.RowDefinitions.Clear();
                xGrid.Tag = null;

                RowDefinition _Row = new RowDefinition();
                xGrid.RowDefinitions.Add(_Row);

                Button btnGrid = new Button();
                btnGrid.Name = "BrdSemCad";
                btnGrid.Background = (System.Windows.Media.Brush)this.FindResource("Terciaria_Background");
                btnGrid.Focusable = false;
                btnGrid.Margin = new Thickness(0, 0, 0, 0);
                btnGrid.Padding = new Thickness(0);
                btnGrid.Tag = xGrid;
                btnGrid.Template = ((System.Windows.Controls.ControlTemplate)this.FindResource("BotaoPadrao"));
                btnGrid.OverridesDefaultStyle = true;
                btnGrid.Height = 48;
                btnGrid.VerticalContentAlignment = VerticalAlignment.Center;
                btnGrid.HorizontalContentAlignment = HorizontalAlignment.Center;
                btnGrid.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFrom("#00FFFFFF");
                btnGrid.BorderThickness = new System.Windows.Thickness(3);
                btnGrid.Cursor = Cursors.Hand;

                TextBlock lblLegenda = new TextBlock();
                lblLegenda.Foreground = (System.Windows.Media.Brush)this.FindResource("Terciaria_ForeColor");
                lblLegenda.FontSize = 20;
                lblLegenda.Text = xMensagem;
                lblLegenda.TextAlignment = TextAlignment.Center;
                lblLegenda.HorizontalAlignment = HorizontalAlignment.Center;
                btnGrid.Content = lblLegenda;

                xGrid.Children.Add(btnGrid);

                // RowDefinitions was cleared and one row added just above, so Count - 1 is always
                // 0 here.
                Grid.SetRow(btnGrid, xGrid.RowDefinitions.Count - 1);
                Grid.SetColumn(btnGrid, 0);

            }
            catch (Exception ex)
            {
                Configuracoes.MostrarMensagem("Ocorreu um Problema", "Houve um problema durante a execução  \n " + ex.Message + " -2", Mensagem.TpMensagem.Erro);
            }
        }

        /// <summary>
        /// Checks that the terminal server answers before any list is rebuilt. It uses a fresh
        /// binding with 20-second timeouts, much shorter than the one-hour timeouts used for the
        /// data calls, so an unreachable server fails quickly. Status 1 counts as available. Any
        /// other status replaces GridConteudo with a connection message and returns false. An
        /// exception is reported in a message box and also returns false, but leaves the grid
        /// untouched.
        /// </summary>
        private bool Registro_TesteServidor()
        {
            try
            {
                wsTerminalServer.TerminalClient _cl = null;
                System.ServiceModel.BasicHttpBinding _endpoint = new System.ServiceModel.BasicHttpBinding();
                _endpoint.OpenTimeout = new TimeSpan(0, 0, 0, 20);
                _endpoint.CloseTimeout = new TimeSpan(0, 0, 0, 20);
                _endpoint.SendTimeout = new TimeSpan(0, 0, 0, 20);
                _endpoint.ReceiveTimeout = new TimeSpan(0, 0, 0, 20);
                _endpoint.MaxReceivedMessageSize = 2147483647;
                _endpoint.MaxBufferSize = int.MaxValue;
                System.ServiceModel.EndpointAddress _address = new System.ServiceModel.EndpointAddress(Configuracoes.TerminalServer);
                _cl = new wsTerminalServer.TerminalClient(_endpoint, _address);

                DateTime _DataHoraInicioExec = DateTime.Now;
                int _retStatus = _cl.RetornaStatusServico();
                DateTime _DataHoraFimExec = DateTime.Now;
                TimeSpan _duracaoExec = (_DataHoraFimExec - _DataHoraInicioExec);

                if (_retStatus == 1)
                {
                    return true;
                }
                else
                {
                    Registro_LimparGrid(GridConteudo, "Problema de Conexão com o Servidor");
                    return false;
                }

            }
            catch (Exception ex)
            {
                Configuracoes.MostrarMensagem("Ocorreu um Problema", "Houve um problema durante a execução  \n " + ex.Message + " -3", Mensagem.TpMensagem.Erro);
                return false;
            }
        }

        /// <summary>
        /// Reads the focused sector card from GridConteudo.Tag and copies its sector name, process
        /// number, ScrollViewer and item grid into the shared properties. It relies on the layout
        /// built by RetornaSetor: child 0 is the title TextBlock whose Tag is object[] { sector,
        /// process, description }, and child 1 is the ScrollViewer holding the item grid. When Tag
        /// is null, the previous values stay as they are.
        /// </summary>
        private void Registro_PreencherFocoSetor()
        {
            try
            {

                Button btnSetor = (Button)GridConteudo.Tag;
                if (btnSetor != null)
                {
                    Grid gridSetor = (Grid)btnSetor.Content;
                    SetorAtual = ((object[])((TextBlock)(gridSetor.Children[0])).Tag)[0].ToString();
                    ProcessoAtual = Converte.CInt(((object[])((TextBlock)(gridSetor.Children[0])).Tag)[1].ToString());
                    ScrollProdAtual = (ScrollViewer)gridSetor.Children[1];
                    GridProdAtual = (Grid)ScrollProdAtual.Content;
                }
            }
            catch (Exception ex)
            {
                Configuracoes.MostrarMensagem("Ocorreu um Problema", "Houve um problema durante a execução  \n " + ex.Message + " -4", Mensagem.TpMensagem.Erro);
            }
        }

        /// <summary>
        /// Rebuilds all sector cards from scratch after a server check, keeping focus on the card
        /// named SetorAtual, then refreshes the focus properties and the column layout. Called by
        /// the constructor, the timer, process changes and successful item moves.
        /// </summary>
        private void Registro_LocalizarSetores()
        {
            try
            {
                // Cleared first so that, if the server check fails, no reference to a card from
                // the previous build remains as the focused sector.
                GridConteudo.Tag = null;

                if (!Registro_TesteServidor())
                {
                    return; //Necessário realizar teste de conectividade com o servidor
                }

                GridConteudo.Children.Clear();
                GridConteudo.RowDefinitions.Clear();

                // Empty segments are dropped, so "A;;B;" yields the two sectors A and B; an empty
                // or all-separator setting falls into the "no sector" branch below.
                string[] _Setores = Configuracoes.Setores.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                if (_Setores.Length == 0)
                {
                    Registro_LimparGrid(GridConteudo, "Nenhum Setor Vinculado neste Terminal");

                    Registro_OrganizarGrid(Configuracoes.TamanhoSetor);
                    return;
                }

                if (_Setores.Length > 0)
                {
                    foreach (string _setor in _Setores)
                    {
                        // Only the first configured sector is adopted, and only while nothing is
                        // focused yet; afterwards the existing name is kept so a refresh does not
                        // jump back to the first card.
                        if (SetorAtual == string.Empty)
                        {
                            SetorAtual = _setor;
                        }

                        // A failure while building one card is swallowed here so the remaining
                        // sectors still appear.
                        try
                        {
                            Button btnSetor = RetornaSetor(_setor, ProcessoAtual, DescProcessoAtual);

                            // The matching card becomes GridConteudo.Tag and is registered with
                            // Grid_Terminal as the focused entry; a new, unattached ScrollViewer
                            // is passed in place of a real one. If SetorAtual names a sector no
                            // longer configured, no card matches and Tag stays null.
                            if (SetorAtual == _setor)
                            {
                                GridConteudo.Tag = btnSetor;
                                Configuracoes.Grid_Terminal.AdicionaFocusRegistro(new ScrollViewer(), GridConteudo, btnSetor, true, this);
                            }

                            GridConteudo.Children.Add(btnSetor);
                        }
                        catch
                        {
                            //Do nothing...
                        }
                    }
                }

                // Must run after the loop, because it reads the card just stored in
                // GridConteudo.Tag to point GridProdAtual and ScrollProdAtual at the new item
                // grid.
                Registro_PreencherFocoSetor();
                Registro_OrganizarGrid(Configuracoes.TamanhoSetor);

            }
            catch (Exception ex)
            {
                Configuracoes.MostrarMensagem("Ocorreu um Problema", "Houve um problema durante a execução  \n " + ex.Message + " -5", Mensagem.TpMensagem.Erro);
            }
        }

        /// <summary>
        /// Builds one sector card: a Button whose content is a two-row grid with the sector title
        /// on top and a vertically scrolling item list below, filled straight away through
        /// Registro_PreencherSetor. The order of the two children is what
        /// Registro_PreencherFocoSetor indexes into. Returns null if anything throws, after showing
        /// the error.
        /// </summary>
        private Button RetornaSetor(string xSetor, int xProcesso, string xDescProcesso)
        {
            try
            {
                Button btn = new Button();

                // Element names are run through NomeValido. Example: sector "Bar 1" with process 2
                // becomes "btnSetorBar_1_2".
                btn.Name = NomeValido("btnSetor" + xSetor + "_" + xProcesso.ToString());
                btn.Focusable = false;
                // The card points back to its parent grid through Tag, like the item cards do with
                // their own grid.
                btn.Tag = GridConteudo;

                btn.Background = (System.Windows.Media.Brush)this.FindResource("Primaria_Background");
                btn.Margin = new Thickness(5);
                btn.Padding = new Thickness(0);
                btn.Template = ((System.Windows.Controls.ControlTemplate)this.FindResource("BotaoPadrao"));
                btn.OverridesDefaultStyle = true;
                btn.BorderThickness = new System.Windows.Thickness(2);
                btn.BorderBrush = (System.Windows.Media.Brush)this.FindResource("Secundaria_Background");
                btn.Cursor = Cursors.Hand;
                btn.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                btn.VerticalContentAlignment = VerticalAlignment.Stretch;

                Grid gridConteudoBtn = new Grid();
                gridConteudoBtn.Margin = new Thickness(-1);
                ColumnDefinition colSetor = new ColumnDefinition();
                colSetor.Width = new GridLength(1, GridUnitType.Star);
                gridConteudoBtn.ColumnDefinitions.Add(colSetor);

                RowDefinition rowTitulo = new RowDefinition();
                rowTitulo.Height = GridLength.Auto;
                gridConteudoBtn.RowDefinitions.Add(rowTitulo);

                RowDefinition rowConteudo = new RowDefinition();
                rowConteudo.Height = new GridLength(1, GridUnitType.Star);
                gridConteudoBtn.RowDefinitions.Add(rowConteudo);

                TextBlock txtTitulo = new TextBlock();
                txtTitulo.Text = xSetor;
                // The title's Tag carries the sector, process number and process description this
                // card was built for; Registro_PreencherFocoSetor reads elements 0 and 1 back from
                // it.
                txtTitulo.Tag = new object[] { xSetor, xProcesso, xDescProcesso };
                txtTitulo.Foreground = (System.Windows.Media.Brush)this.FindResource("Primaria_DestaqueForeColor");

                txtTitulo.Height = 80;
                txtTitulo.FontSize = 40;
                txtTitulo.Padding = new Thickness(0, 20, 0, 0);
                txtTitulo.TextAlignment = TextAlignment.Center;

                gridConteudoBtn.Children.Add(txtTitulo);

                ScrollViewer scrollConteudo = new ScrollViewer();
                scrollConteudo.Name = NomeValido("ScrollSetor" + xSetor + "_" + xProcesso.ToString());
                scrollConteudo.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
                scrollConteudo.VerticalAlignment = VerticalAlignment.Top;
                scrollConteudo.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                scrollConteudo.Margin = new Thickness(0, 10, 0, 10);
                TouchScrolling.SetIsEnabled(scrollConteudo, true);

                gridConteudoBtn.Children.Add(scrollConteudo);

                Grid gridConteudo = new Grid();
                gridConteudo.Name = NomeValido("GridSetor" + xSetor + "_" + xProcesso.ToString());
                gridConteudo.Margin = new Thickness(10);
                gridConteudo.VerticalAlignment = VerticalAlignment.Top;

                // The item grid is filled before being set as the ScrollViewer's content, and it
                // receives the ScrollViewer so it can register both with Grid_Terminal.
                Registro_PreencherSetor(xSetor, xProcesso, gridConteudo, scrollConteudo);
                scrollConteudo.Content = gridConteudo;

                Grid.SetColumn(txtTitulo, 0);
                Grid.SetRow(txtTitulo, 0);
                Grid.SetColumn(scrollConteudo, 0);
                Grid.SetRow(scrollConteudo, 1);

                btn.Content = gridConteudoBtn;

                return btn;
            }
            catch (Exception ex)
            {
                Configuracoes.MostrarMensagem("Ocorreu um Problema", "Houve um problema durante a execução  \n " + ex.Message + " -6", Mensagem.TpMensagem.Erro);
                return null;
            }
        }

        /// <summary>
        /// Asks the service for the pending items of one sector and process step and turns each row
        /// into an item card stacked in a single column. The first card becomes xGrid.Tag and the
        /// initial focus for Up/Down navigation. An error result or null table shows the server
        /// message and leaves the list empty. An empty table shows a single placeholder card, and
        /// in that case xGrid.Tag stays null, so Enter does nothing.
        /// </summary>
        private void Registro_PreencherSetor(string xSetor, int xProcesso, Grid xGrid, ScrollViewer xScroll)
        {
            try
            {
                string _msg = string.Empty;
                int _ret = 0;
                xGrid.Children.Clear();
                xGrid.RowDefinitions.Clear();

                ColumnDefinition colPrincipal = new ColumnDefinition();
                colPrincipal.Width = new GridLength(1, GridUnitType.Star);
                // Added without clearing ColumnDefinitions; each call receives a newly created
                // grid from RetornaSetor, so it ends up with exactly one star column.
                xGrid.ColumnDefinitions.Add(colPrincipal);

                wsTerminalServer.TerminalClient _cl = null;
                System.ServiceModel.BasicHttpBinding _endpoint = new System.ServiceModel.BasicHttpBinding();
                // One-hour send and receive timeouts: this call can block the UI thread that long
                // if the server stalls.
                _endpoint.SendTimeout = System.TimeSpan.FromHours(1);
                _endpoint.ReceiveTimeout = System.TimeSpan.FromHours(1);
                _endpoint.MaxReceivedMessageSize = 2147483647;
                _endpoint.MaxBufferSize = int.MaxValue;
                System.ServiceModel.EndpointAddress _address = new System.ServiceModel.EndpointAddress(Configuracoes.TerminalServer);
                _cl = new wsTerminalServer.TerminalClient(_endpoint, _address);

                DataTable _dtReturnSetor = _cl.LocalizarPedidoItensSetores(out _msg, out _ret, Configuracoes.Usuario, xSetor, xProcesso);

                // _ret is an out value from the service; 1 is treated as failure here, with _msg
                // shown as the reason.
                if (_ret == 1 || _dtReturnSetor == null)
                {
                    Configuracoes.MostrarMensagem("Localizar Pedido", _msg, Mensagem.TpMensagem.Alerta, new string[] { "Ok" }, "Ok", null, true);
                    return;
                }
                else if (_dtReturnSetor.Rows.Count == 0)
                {
                    // An item id of 0 makes RetornaProdutoGrid build the centred "Nenhuma
                    // Pendência" placeholder with no action button.
                    Button btn = RetornaProdutoGrid(xGrid, 0, "", 0, 0, "", "Nenhuma Pendência", 0, "", "", null);

                    RowDefinition _Row = new RowDefinition();
                    xGrid.RowDefinitions.Add(_Row);

                    xGrid.Children.Add(btn);
                    Grid.SetRow(btn, xGrid.RowDefinitions.Count - 1);
                    Grid.SetColumn(btn, 0);

                    Registro_OrganizarGrid(Configuracoes.TamanhoSetor);
                    return;
                } 

                int _rowsCards = 0;

                Button btnCardReg = new Button();
                xGrid.Children.Clear();

                // When the step does not advance, items are listed by last update and item id
                // descending (newest first); when it does advance, ascending (oldest first).
                // ToTable below materialises the view so the loop sees rows in that order.
                if (!ProcessoAvancar)
                {
                    _dtReturnSetor.DefaultView.Sort = "sys_dUpdate desc, ped_idItem desc";
                }
                else
                {
                    _dtReturnSetor.DefaultView.Sort = "sys_dUpdate asc, ped_idItem asc";
                }

                foreach (DataRow item in _dtReturnSetor.DefaultView.ToTable().Rows)
                {
                    RowDefinition _Row = new RowDefinition();
                    xGrid.RowDefinitions.Add(_Row);

                    // Only the first card built is kept, as the starting focus of this sector's
                    // list.
                    object[] _objColumns = item.ItemArray;
                    string descOpcoes = item["ped_descOpcoes"].ToString();
                    
                    // Column names are fixed by the service's DataTable; the quantity is converted
                    // using Configuracoes.CasasQtde, and sys_dInsertPedido supplies the time shown
                    // on the card.
                    Button btn = RetornaProdutoGrid(xGrid, Converte.CInt(item["ped_idItem"]), item["ped_nroComanda"].ToString(), Converte.CInt(item["ped_idPedido"]), Converte.CInt(item["ped_indProc"]), item["ped_codProduto"].ToString(), item["ped_descProduto"].ToString(), Converte.CDecimal(item["ped_qCom"], Configuracoes.CasasQtde), item["ped_uCom"].ToString(), $"{descOpcoes}", Converte.ToDate(item["sys_dInsertPedido"], false));

                    if (_rowsCards == 0)
                    {
                        btnCardReg = btn;
                    }

                    xGrid.Children.Add(btn);

                    Grid.SetRow(btn, xGrid.RowDefinitions.Count - 1);
                    Grid.SetColumn(btn, 0);

                    _rowsCards++;
                }

                // Registered after all cards exist so Grid_Terminal starts on the first one;
                // Control_KeyDown's Enter branch reads this Tag as the focused item.
                xGrid.Tag = btnCardReg;
                Configuracoes.Grid_Terminal.AdicionaFocusRegistro(xScroll, xGrid, btnCardReg, true, this);
                Registro_OrganizarGrid(Configuracoes.TamanhoSetor);
            }
            catch (Exception ex)
            {
                Configuracoes.MostrarMensagem("Ocorreu um Problema", "Houve um problema durante a execução  \n " + ex.Message + " -7", Mensagem.TpMensagem.Erro);
            }
        }

        /// <summary>
        /// Builds one item card. For a real item (xIdItem &gt; 0) the inner grid has two star rows
        /// and five columns: pedido, comanda and id on the top row; quantity, product and order
        /// time on the second; the options text in an extra auto row; and the action button in
        /// column 3 spanning all rows. For xIdItem 0 only the hidden id, the product text and the
        /// time are added, into a grid with one column and one row, and WPF clamps their row and
        /// column indices to that single cell. Returns null on any error.
        /// </summary>
        private Button RetornaProdutoGrid(Grid xGrid, int xIdItem, string xComanda, int xIdPedido, int xIndProc, string cProd, string xProd, decimal qCom, string uCom, string observacaoProduto, DateTime? dataPedido)
        {
            try
            {
                bool exibiObs = false;

                Button btn = new Button();
                btn.Name = "BrdProd" + xIdItem.ToString();
                btn.Focusable = false;
                btn.Tag = xGrid;
                btn.Background = (System.Windows.Media.Brush)this.FindResource("Terciaria_Background");
                btn.Margin = new Thickness(0, 0, 0, 0);
                btn.Padding = new Thickness(0);
                btn.Template = ((System.Windows.Controls.ControlTemplate)this.FindResource("BotaoPadrao"));
                btn.OverridesDefaultStyle = true;
                btn.MinHeight = 66;

                btn.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFrom("#00FFFFFF");
                btn.BorderThickness = new System.Windows.Thickness(2);
                btn.Cursor = Cursors.Hand;
                btn.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                btn.VerticalContentAlignment = VerticalAlignment.Stretch;


                Grid gridConteudoBtn = new Grid();
                gridConteudoBtn.Margin = new Thickness(-1);

                RowDefinition rowTitulo = new RowDefinition();
                rowTitulo.Height = new GridLength(1, GridUnitType.Star);

                RowDefinition rowTitulo2 = new RowDefinition();
                rowTitulo2.Height = new GridLength(1, GridUnitType.Star);

                gridConteudoBtn.RowDefinitions.Add(rowTitulo);
                // The second row and the first four columns exist only for real items; the
                // placeholder keeps one row and just colRecall.
                if (xIdItem > 0)
                {
                    gridConteudoBtn.RowDefinitions.Add(rowTitulo2);
                }
                gridConteudoBtn.Margin = new Thickness(-1);



                RowDefinition rowTituloDescOP = new RowDefinition();
                rowTituloDescOP.Height = GridLength.Auto;

                // String.Split always returns at least one element, so this amounts to the options
                // text being non-blank; it then gets its own auto-sized row.
                if (!string.IsNullOrWhiteSpace(observacaoProduto) && observacaoProduto.Split(new char[] { ';' }).Length > 0)
                {
                    gridConteudoBtn.RowDefinitions.Add(rowTituloDescOP);
                    exibiObs = true;
                }

                ColumnDefinition colTitulo = new ColumnDefinition();
                colTitulo.Width = GridLength.Auto;

                ColumnDefinition colProdValor = new ColumnDefinition();
                colProdValor.Width = new GridLength(1, GridUnitType.Star);

                ColumnDefinition colConteudoValor = new ColumnDefinition();
                colConteudoValor.Width = GridLength.Auto;

                ColumnDefinition colTempo = new ColumnDefinition();
                colTempo.Width = GridLength.Auto;

                ColumnDefinition colRecall = new ColumnDefinition();
                colRecall.Width = GridLength.Auto;

                if (xIdItem > 0)
                {
                    gridConteudoBtn.ColumnDefinitions.Add(colTitulo);
                }

                if (xIdItem > 0)
                {
                    gridConteudoBtn.ColumnDefinitions.Add(colProdValor);
                }

                if (xIdItem > 0)
                {
                    gridConteudoBtn.ColumnDefinitions.Add(colConteudoValor);
                }

                if (xIdItem > 0)
                {
                    gridConteudoBtn.ColumnDefinitions.Add(colTempo);
                }

                gridConteudoBtn.ColumnDefinitions.Add(colRecall);

                TextBlock txtIdItem = new TextBlock();
                txtIdItem.Text = xIdItem.ToString();
                txtIdItem.Visibility = Visibility.Hidden;
                txtIdItem.FontSize = 12;
                txtIdItem.Margin = new Thickness(10, 0, 5, 0);
                txtIdItem.Foreground = (System.Windows.Media.Brush)this.FindResource("Terciaria_ForeColor");
                txtIdItem.Opacity = 0.5;
                txtIdItem.TextWrapping = TextWrapping.NoWrap;
                txtIdItem.VerticalAlignment = VerticalAlignment.Top;
                txtIdItem.HorizontalAlignment = HorizontalAlignment.Right;
                txtIdItem.TextTrimming = TextTrimming.CharacterEllipsis;
                txtIdItem.TextAlignment = TextAlignment.Right;

                // Hidden still takes layout space, so the id column keeps its width; it becomes
                // visible only for real items.
                if (xIdItem > 0)
                {
                    txtIdItem.Visibility = Visibility.Visible;
                }

                gridConteudoBtn.Children.Add(txtIdItem);

                TextBlock txtComanda = new TextBlock();
                txtComanda.FontSize = 24;
                txtComanda.Margin = new Thickness(10, 0, 20, 0);
                txtComanda.Visibility = Visibility.Hidden;
                txtComanda.Foreground = (System.Windows.Media.Brush)this.FindResource("Terciaria_ForeColor");
                txtComanda.TextWrapping = TextWrapping.NoWrap;
                txtComanda.VerticalAlignment = VerticalAlignment.Center;
                txtComanda.TextTrimming = TextTrimming.CharacterEllipsis;
                txtComanda.TextAlignment = TextAlignment.Left;

                txtComanda.MinWidth = 150;
                txtComanda.MaxWidth = 300;

                // Shows the comanda with the configured prefix cut off by length. Example: prefix
                // "CM" and comanda "CM15" show "Comanda: 15". A comanda shorter than the prefix
                // makes Substring throw, and the catch then returns null.
                if (xComanda.Length > 0)
                {
                    txtComanda.Text = "Comanda: " + xComanda.Substring(Configuracoes.PrefixoComanda.Length);
                    txtComanda.Visibility = Visibility.Visible;
                }


                if (xIdItem > 0)
                {
                    gridConteudoBtn.Children.Add(txtComanda);
                }

                TextBlock txtPedido = new TextBlock();
                txtPedido.FontSize = 24;
                txtPedido.Margin = new Thickness(10, 0, 0, 0);
                txtPedido.Foreground = (System.Windows.Media.Brush)this.FindResource("Terciaria_ForeColor");
                txtPedido.TextWrapping = TextWrapping.NoWrap;
                txtPedido.VerticalAlignment = VerticalAlignment.Center;
                txtPedido.TextTrimming = TextTrimming.CharacterEllipsis;
                txtPedido.TextAlignment = TextAlignment.Left;
                txtPedido.Text = "Pedido #" + xIdPedido.ToString();

                if (xIdItem > 0)
                {
                    gridConteudoBtn.Children.Add(txtPedido);
                }

                TextBlock txtQtde = new TextBlock();
                txtQtde.Text = Configuracoes.RetornaQuantidade(qCom);
                txtQtde.FontSize = 24;
                txtQtde.Margin = new Thickness(10, 0, 0, 0);
                txtQtde.Foreground = (System.Windows.Media.Brush)this.FindResource("Terciaria_ForeColor");
                txtQtde.TextWrapping = TextWrapping.NoWrap;
                txtQtde.VerticalAlignment = VerticalAlignment.Top;
                txtQtde.TextTrimming = TextTrimming.CharacterEllipsis;
                txtQtde.TextAlignment = TextAlignment.Right;
                // Example: a quantity rendered as "2" with unit "UN" reads "2 UN x ", followed by
                // the product in the next column.
                txtQtde.Text = txtQtde.Text + " " + uCom.ToString() + " x ";
                if (xIdItem > 0)
                {
                    gridConteudoBtn.Children.Add(txtQtde);
                }

                TextBlock txtProd = new TextBlock();
                // The product code is shown in bold, followed by " - " and the description.
                txtProd.Inlines.Add(new Bold(new Run(cProd)));
                txtProd.Inlines.Add(new Run($" - {xProd}"));

                txtProd.FontSize = 24;
                txtProd.Foreground = (System.Windows.Media.Brush)this.FindResource("Terciaria_ForeColor");
                txtProd.Margin = new Thickness(0);
                txtProd.VerticalAlignment = VerticalAlignment.Top;
                txtProd.TextWrapping = TextWrapping.NoWrap;
                txtProd.TextTrimming = TextTrimming.CharacterEllipsis;

                // The placeholder text is centred and enlarged because it fills the whole
                // single-cell card.
                if (xIdItem == 0)
                {
                    txtProd.VerticalAlignment = VerticalAlignment.Center;
                    txtProd.TextAlignment = TextAlignment.Center;
                    txtProd.HorizontalAlignment = HorizontalAlignment.Center;
                    txtProd.FontSize = 35;
                }

                gridConteudoBtn.Children.Add(txtProd);

                TextBlock txtDataPedido = new TextBlock();

                // Only hours and minutes are shown; a null date formats as an empty string.
                DataParaHora(dataPedido, txtDataPedido);

                txtDataPedido.FontSize = 24;
                txtDataPedido.Foreground = (System.Windows.Media.Brush)this.FindResource("Terciaria_ForeColor");
                txtDataPedido.Margin = new Thickness(0);
                txtDataPedido.VerticalAlignment = VerticalAlignment.Bottom;
                txtDataPedido.TextWrapping = TextWrapping.NoWrap;
                txtDataPedido.TextTrimming = TextTrimming.CharacterEllipsis;


                if (xIdItem == 0)
                {
                    txtDataPedido.VerticalAlignment = VerticalAlignment.Center;
                    txtDataPedido.TextAlignment = TextAlignment.Center;
                    txtDataPedido.HorizontalAlignment = HorizontalAlignment.Center;
                    txtDataPedido.FontSize = 35;
                }

                gridConteudoBtn.Children.Add(txtDataPedido);

                // Options go in row 2, column 0; this row only exists when exibiObs added
                // rowTituloDescOP above.
                if (exibiObs)
                {
                    TextBlock txtDescOP = new TextBlock();
                    PopularDescOpcoes(observacaoProduto, txtDescOP);

                    txtDescOP.FontSize = 24;
                    txtDescOP.Foreground = (System.Windows.Media.Brush)this.FindResource("Terciaria_ForeColor");
                    txtDescOP.Margin = new Thickness(15, 0, 0, 0);
                    txtDescOP.VerticalAlignment = VerticalAlignment.Top;
                    txtDescOP.TextWrapping = TextWrapping.NoWrap;
                    txtDescOP.TextTrimming = TextTrimming.CharacterEllipsis;

                    if (xIdItem == 0)
                    {
                        txtDescOP.VerticalAlignment = VerticalAlignment.Center;
                        txtDescOP.TextAlignment = TextAlignment.Center;
                        txtDescOP.HorizontalAlignment = HorizontalAlignment.Center;
                        txtDescOP.FontSize = 35;
                    }

                    gridConteudoBtn.Children.Add(txtDescOP);

                    Grid.SetRow(txtDescOP, 2);
                    Grid.SetColumn(txtDescOP, 0);
                }

                Button btnAceito = new Button();


                Image srcBotao = new Image();
                srcBotao.Width = 32;
                srcBotao.Height = 32;
                // Icon depends on the step direction: Sucesso.png when ProcessoAvancar is true,
                // Qtde.png otherwise.
                Uri uri = new Uri("/TelriZo.TerminalClient.Wpf;component/Images/Sucesso.png", UriKind.Relative);

                if (!ProcessoAvancar)
                {
                    uri = new Uri("/TelriZo.TerminalClient.Wpf;component/Images/Qtde.png", UriKind.Relative);
                }

                srcBotao.Source = new BitmapImage(uri);
                // Subscribes to the Configuracoes.Cor_Terminal instance current at build time,
                // which CorrigirCores has already replaced for the selected step.
                srcBotao.Loaded += Configuracoes.Cor_Terminal.ImageTerciaria_Loaded;

                btnAceito.Content = srcBotao;
                btnAceito.Padding = new Thickness(0);

                btnAceito.Height = 46;
                btnAceito.Focusable = false;
                btnAceito.Margin = new Thickness(8);
                // Borrows its template from BtnModeloAceitar, a button defined in the control's
                // XAML.
                btnAceito.Template = BtnModeloAceitar.Template;
                btnAceito.Background = (System.Windows.Media.Brush)this.FindResource("Secundaria_Background");

                btnAceito.BorderThickness = new Thickness(0);
                btnAceito.VerticalContentAlignment = VerticalAlignment.Center;
                btnAceito.HorizontalContentAlignment = HorizontalAlignment.Center;
                btnAceito.Foreground = (System.Windows.Media.Brush)this.FindResource("Secundaria_ImageColor");

                btnAceito.Visibility = Visibility.Visible;
                btnAceito.MinWidth = 46;
                btnAceito.MaxWidth = 46;

                btnAceito.Click += new RoutedEventHandler(btn_Click);
                // Everything btn_Click needs is captured at build time: item id, current process
                // index and direction. A later process change only takes effect on these buttons
                // after the cards are rebuilt.
                btnAceito.Tag = new object[] { xIdItem, xIndProc, ProcessoAvancar };

                // Added last among the children. A real item therefore has 7 children (8 with
                // options), the placeholder 3, and Control_KeyDown relies on both the count above
                // 4 and this button being the last child.
                if (xIdItem > 0)
                {
                    gridConteudoBtn.Children.Add(btnAceito);
                }

                Grid.SetRow(txtIdItem, 0);
                Grid.SetRow(txtPedido, 0);
                Grid.SetRow(txtComanda, 0);
                Grid.SetRow(txtQtde, 1);
                Grid.SetRow(txtProd, 1);
                Grid.SetRow(txtDataPedido, 1);
                Grid.SetRow(btnAceito, 0);
                Grid.SetRowSpan(btnAceito, 3);
                Grid.SetColumn(txtIdItem, 2);
                Grid.SetColumn(txtDataPedido, 2);
                Grid.SetColumn(txtPedido, 0);
                Grid.SetColumn(txtComanda, 1);
                Grid.SetColumn(txtQtde, 0);

                // Both branches put the product text in row 1, column 1; for the placeholder those
                // indices clamp to the only cell.
                if (xIdItem > 0)
                {
                    Grid.SetColumn(txtProd, 1);
                }
                else
                {
                    Grid.SetRow(txtProd, 1);
                    Grid.SetColumn(txtProd, 1);
                }

                Grid.SetColumn(btnAceito, 3);

                btn.Content = gridConteudoBtn;

                return btn;
            }
            catch (Exception ex)
            {
                Configuracoes.MostrarMensagem("Ocorreu um Problema", "Houve um problema durante a execução  \n " + ex.Message + " -7", Mensagem.TpMensagem.Erro);
                return null;
            }
        }

        private static string NomeValido(string xValor)
        {
            // Element names accept only letters, digits and '_'; any other character becomes '_'.
            return new string(xValor.Select(ch => char.IsLetterOrDigit(ch) || ch == '_' ? ch : '_').ToArray());
        }

        /// <summary>
        /// Writes the order time as HH:mm into the given TextBlock, e.g. 14:05.
        /// </summary>
        private static void DataParaHora(DateTime? dataPedido, TextBlock txtDataPedido)
        {
            txtDataPedido.Text = string.Format("{0:HH:mm}", dataPedido);
        }

        /// <summary>
        /// Formats the ';'-separated options as a heading followed by one bullet line per option.
        /// Example: "a;b" gives "Acompanhamento:", then " • a" and " • b" on separate lines. Split
        /// always returns at least one element, so the heading is always written, and empty
        /// segments such as in "a;;b" produce empty bullets.
        /// </summary>
        private static void PopularDescOpcoes(string uDescOpcoes, TextBlock txtDescOP)
        {
            try
            {
                string[] opcoes = uDescOpcoes.Split(new char[] { ';' });

                bool primeira = true;
                if (opcoes != null && opcoes.Length > 0)
                {
                    foreach (var opcao in opcoes)
                    {
                        if (primeira)
                        {
                            txtDescOP.Text = "Acompanhamento:";
                            txtDescOP.Text += $"{System.Environment.NewLine} • {opcao}";
                            primeira = false;
                        }
                        else
                        {
                            txtDescOP.Text += $"{System.Environment.NewLine} • {opcao}";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Configuracoes.MostrarMensagem("Ocorreu um Problema", "Houve um problema durante a execução  \n " + ex.Message + " -8", Mensagem.TpMensagem.Erro);
            }
        }

        /// <summary>
        /// Moves to the next process step from Configuracoes.Processos, a ';'-separated list of
        /// "number|description|code" entries, and applies the matching colours through
        /// CorrigirCores. Entries whose description is blank are dropped; this includes malformed
        /// entries, which keep a null description. With no usable entries the loop does not run and
        /// the state is unchanged. Only the first entry is ever examined inside the loop, because
        /// both of its branches return.
        /// </summary>
        private void Registro_ProximoProcesso()
        {
            try
            {
                try
                {
                    string[] _procs = Configuracoes.Processos.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                    var _procsOrdenado = new List<Processo>();

                    foreach (var item in _procs)
                    {
                        Processo convProcesso = new Processo(item);

                        if (!Util.IsNullOrWhiteSpaces(convProcesso.DescricaoProcesso))
                        {
                            _procsOrdenado.Add(convProcesso);
                        }
                    }

                    // With no step selected (-1), the first entry in configuration order is taken,
                    // not the lowest number.
                    foreach (var item in _procsOrdenado)
                    {
                        if (ProcessoAtual == -1)
                        {
                            ProcessoAtual = item.NumeroProcesso;
                            DescProcessoAtual = item.DescricaoProcesso;
                            ProcessoAvancar = Converte.ToBoolean(item.CodigoProcesso);
                            TxtDescProcesso.Text = ProcessoAtual + " - " + DescProcessoAtual;
                            CorrigirCores();
                            return;
                        }
                        else
                        {
                            // Codes 0, 1 and 999 are the accepted values. If the first configured
                            // entry has any other code, the state is reset to -1 and the method
                            // calls itself, which then selects that first entry.
                            if ((item.CodigoProcesso != 999) && (item.CodigoProcesso != 1) && (item.CodigoProcesso != 0))
                            {
                                ProcessoAtual = -1;
                                DescProcessoAtual = "";
                                ProcessoAvancar = false;
                                TxtDescProcesso.Text = "Processo não Identificado";
                                Registro_ProximoProcesso();
                                return;
                            }

                            // The next step is the lowest number above the current one. If there
                            // is none, or it has code 999, the cycle wraps to the lowest number.
                            // Example: entries 1, 2 and 3 with entry 3 coded 999: from 1 it moves
                            // to 2, from 2 it wraps back to 1, so entry 3 is skipped by this path.
                            Processo proxItem = _procsOrdenado.OrderBy(x => x.NumeroProcesso).FirstOrDefault(z => z.NumeroProcesso > ProcessoAtual);
                            if (proxItem == null)
                            {
                                proxItem = _procsOrdenado.OrderBy(x => x.NumeroProcesso).FirstOrDefault();
                            }
                            else if (proxItem.CodigoProcesso == 999)
                            {
                                proxItem = _procsOrdenado.OrderBy(x => x.NumeroProcesso).FirstOrDefault();
                            }

                            ProcessoAtual = proxItem.NumeroProcesso;
                            DescProcessoAtual = proxItem.DescricaoProcesso;
                            ProcessoAvancar = Converte.ToBoolean(proxItem.CodigoProcesso);
                            TxtDescProcesso.Text = ProcessoAtual + " - " + DescProcessoAtual;
                            CorrigirCores();
                            return;
                        }

                    }
                }
                catch (Exception)
                {
                    // Any failure while parsing, such as a null Processos setting, leaves no step
                    // selected and asks the user to check the terminal configuration.
                    ProcessoAtual = -1;
                    DescProcessoAtual = "";
                    ProcessoAvancar = false;
                    TxtDescProcesso.Text = "Processo não Identificado";
                    CorrigirCores();
                    Configuracoes.MostrarMensagem("Identificar Processos", "Os Processos não estão formatados Adequadamente. Por favor, verifique as configurações deste Terminal", Mensagem.TpMensagem.Alerta, new string[] { "Ok" }, "Ok", null, true);
                    return;
                }
            }
            catch (Exception ex)
            {
                Configuracoes.MostrarMensagem("Ocorreu um Problema", "Houve um problema durante a execução  \n " + ex.Message + " -9", Mensagem.TpMensagem.Erro);
            }
        }

        /// <summary>
        /// Rebuilds the terminal colour scheme for the current direction: hue 0 when
        /// ProcessoAvancar is false and hue 210 when true, with saturation and brightness 0 in both
        /// cases. It applies the new scheme to this control and to the two forms passed to the
        /// constructor, so those fields must be set before the first call. Cards built afterwards
        /// hook their icons to the new Cor_Terminal instance.
        /// </summary>
        private void CorrigirCores()
        {
            try
            {
                if (!ProcessoAvancar)
                {
                    Configuracoes.Hue_Primaria = Converte.CInt(0);
                    Configuracoes.Hue_Secundaria = Converte.CInt(0);
                    Configuracoes.Hue_Terciaria = Converte.CInt(0);
                    Configuracoes.Saturation_Primaria = Converte.CDecimal(0);
                    Configuracoes.Saturation_Secundaria = Converte.CDecimal(0);
                    Configuracoes.Saturation_Terciaria = Converte.CDecimal(0);
                    Configuracoes.Brightness_Primaria = Converte.CDecimal(0);
                    Configuracoes.Brightness_Secundaria = Converte.CDecimal(0);
                    Configuracoes.Brightness_Terciaria = Converte.CDecimal(0);

                    Configuracoes.Cor_Terminal = new Zenlenex_Framework.WPF.Toolkit.clCores.CorPadrao(Configuracoes.Hue_Primaria, Configuracoes.Hue_Secundaria, Configuracoes.Hue_Terciaria, Configuracoes.Saturation_Primaria, Configuracoes.Saturation_Secundaria, Configuracoes.Saturation_Terciaria, Configuracoes.Brightness_Primaria, Configuracoes.Brightness_Secundaria, Configuracoes.Brightness_Terciaria);
                    Configuracoes.Cor_Terminal.InicializarCores(this);
                    Configuracoes.Cor_Terminal.InicializarCores(frmDetalhes);
                    Configuracoes.Cor_Terminal.InicializarCores(frmPrincipal);
                }
                else
                {
                    Configuracoes.Hue_Primaria = Converte.CInt(210);
                    Configuracoes.Hue_Secundaria = Converte.CInt(210);
                    Configuracoes.Hue_Terciaria = Converte.CInt(210);
                    Configuracoes.Saturation_Primaria = Converte.CDecimal(0);
                    Configuracoes.Saturation_Secundaria = Converte.CDecimal(0);
                    Configuracoes.Saturation_Terciaria = Converte.CDecimal(0);
                    Configuracoes.Brightness_Primaria = Converte.CDecimal(0);
                    Configuracoes.Brightness_Secundaria = Converte.CDecimal(0);
                    Configuracoes.Brightness_Terciaria = Converte.CDecimal(0);

                    Configuracoes.Cor_Terminal = new Zenlenex_Framework.WPF.Toolkit.clCores.CorPadrao(Configuracoes.Hue_Primaria, Configuracoes.Hue_Secundaria, Configuracoes.Hue_Terciaria, Configuracoes.Saturation_Primaria, Configuracoes.Saturation_Secundaria, Configuracoes.Saturation_Terciaria, Configuracoes.Brightness_Primaria, Configuracoes.Brightness_Secundaria, Configuracoes.Brightness_Terciaria);
                    Configuracoes.Cor_Terminal.InicializarCores(this);
                    Configuracoes.Cor_Terminal.InicializarCores(frmDetalhes);
                    Configuracoes.Cor_Terminal.InicializarCores(frmPrincipal);
                }
            }
            catch (Exception ex)
            {
                Configuracoes.MostrarMensagem("Ocorreu um Problema", "Houve um problema durante a execução  \n " + ex.Message + " -10", Mensagem.TpMensagem.Erro);
            }
        }

        /// <summary>
        /// Sends the new process index for one item to the server, then rebuilds all cards.
        /// Example: index 2 becomes 3 when advancing and 1 when not. A result of 1 shows the server
        /// message and skips the refresh, leaving the list as it was.
        /// </summary>
        private void Registro_AlterarProc(int xIdItem, int xIndProc, bool xAvancar)
        {
            try
            {
                try
                {
                    string _msg = string.Empty;
                    int _ret = 0;

                    wsTerminalServer.TerminalClient _cl = null;
                    System.ServiceModel.BasicHttpBinding _endpoint = new System.ServiceModel.BasicHttpBinding();
                    _endpoint.SendTimeout = System.TimeSpan.FromHours(1);
                    _endpoint.ReceiveTimeout = System.TimeSpan.FromHours(1);
                    _endpoint.MaxReceivedMessageSize = 2147483647;
                    _endpoint.MaxBufferSize = int.MaxValue;
                    System.ServiceModel.EndpointAddress _address = new System.ServiceModel.EndpointAddress(Configuracoes.TerminalServer);
                    _cl = new wsTerminalServer.TerminalClient(_endpoint, _address);

                    int _nproc = xIndProc + 1;
                    if (!xAvancar)
                    {
                        _nproc = xIndProc - 1;
                    }

                    _cl.PedidoItensProcesso(out _msg, out _ret, Configuracoes.Usuario, xIdItem, _nproc);

                    if (_ret == 1)
                    {
                        Configuracoes.MostrarMensagem("Alterar Processo", _msg, Mensagem.TpMensagem.Alerta, new string[] { "Ok" }, "Ok", null, true);
                        return;
                    }

                    // A full rebuild (including a new server check) so the moved item disappears
                    // from, or reorders within, its sector.
                    Registro_LocalizarSetores();
                }
                catch (Exception ex)
                {
                    Configuracoes.MostrarMensagem("Alterar Processo", "Erro ao Alterar o Processo do Item. Detalhe: " + ex.Message, Mensagem.TpMensagem.Alerta, new string[] { "Ok" }, "Ok", null, true);
                    return;
                }

            }
            catch (Exception ex)
            {
                Configuracoes.MostrarMensagem("Ocorreu um Problema", "Houve um problema durante a execução  \n " + ex.Message + " -11", Mensagem.TpMensagem.Erro);
            }
        }

        #region " --- CONSTRUTORES :: EVENTOS"

        /// <summary>
        /// The owning forms must be stored before Registro_ProximoProcesso, because CorrigirCores
        /// reapplies colours to them. The process step is then chosen before
        /// Registro_LocalizarSetores, since the cards are built for ProcessoAtual and
        /// ProcessoAvancar.
        /// </summary>
        public Setores(Principal xPrinc, Detalhes xDetalhes)
        {
            try
            {
                InitializeComponent();
                frmPrincipal = xPrinc;
                frmDetalhes = xDetalhes;

                Configuracoes.Cor_Terminal.InicializarCores(this);

                this.ImgVoltar.Loaded += Configuracoes.Cor_Terminal.ImageTerciaria_Loaded;
                this.ImgSucesso.Loaded += Configuracoes.Cor_Terminal.ImageTerciaria_Loaded;
                this.ImgVotlar2.Loaded += Configuracoes.Cor_Terminal.ImageTerciaria_Loaded;


                SetorAtual = string.Empty;
                DescProcessoAtual = string.Empty;
                ProcessoAtual = -1;
                RegistroAtual = 0;
                ProcessoAvancar = false;
                Registro_ProximoProcesso();
                Registro_LocalizarSetores();

                // TimeSpan(0, 0, n) is n seconds: a setting of 30 refreshes every 30 seconds,
                // while 5 or less disables automatic refresh.
                if (Configuracoes.IntervaloSetor > 5)
                {
                    dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
                    dispatcherTimer.Interval = new TimeSpan(0, 0, Configuracoes.IntervaloSetor);
                    dispatcherTimer.Start();
                }
            }
            catch (Exception ex)
            {
                Configuracoes.MostrarMensagem("Ocorreu um Problema", "Houve um problema durante a execução  \n " + ex.Message + " -12", Mensagem.TpMensagem.Erro);
            }
        }

        /// <summary>
        /// Handles the action button of an item card and is also called directly from
        /// Control_KeyDown on Enter with null event args. The Tag array built in RetornaProdutoGrid
        /// supplies item id, process index and direction.
        /// </summary>
        void btn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Button _sender = (Button)sender;
                object[] _objTags = (object[])_sender.Tag;
                int _idItem = Converte.CInt(_objTags[0]);
                int _indProc = Converte.CInt(_objTags[1]);
                bool _Avancar = Converte.CBool(_objTags[2]);
                Registro_AlterarProc(_idItem, _indProc, _Avancar);
            }
            catch (Exception ex)
            {
                Configuracoes.MostrarMensagem("Ocorreu um Problema", "Houve um problema durante a execução  \n " + ex.Message + " -13", Mensagem.TpMensagem.Erro);
            }
        }

        #endregion

        /// <summary>
        /// Re-runs the column layout whenever the sector area is resized, so the number of columns
        /// follows the available width.
        /// </summary>
        private void GridConteudo_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                Registro_OrganizarGrid(Configuracoes.TamanhoSetor);

            }
            catch (Exception ex)
            {
                Configuracoes.MostrarMensagem("Ocorreu um Problema", "Houve um problema durante a execução  \n " + ex.Message + " -19", Mensagem.TpMensagem.Erro);
            }
        }

        /// <summary>
        /// Stops the refresh timer so no rebuild runs after leaving, then opens the login with this
        /// control's window. F12 also reaches this handler, with null arguments.
        /// </summary>
        private void BtnVoltar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                dispatcherTimer.Stop();
                Login _login = new Login();

                _login.Show(Window.GetWindow(this), true);
            }
            catch (Exception ex)
            {
                Configuracoes.MostrarMensagem("Ocorreu um Problema", "Houve um problema durante a execução  \n " + ex.Message + " -14", Mensagem.TpMensagem.Erro);
            }
        }

        #region " CONTROLE DE TERMINAL"

        /// <summary>
        /// Keyboard control. Left/Right move between sector cards and then re-read the focused
        /// card's item grid. Up/Down move within the focused sector's items. Enter triggers the
        /// focused item's action button. Either Ctrl key advances the process step and rebuilds.
        /// F12 goes back to the login.
        /// </summary>
        public void Control_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Left || e.Key == Key.Right)
                {
                    // The sector grid is passed with a new, unattached ScrollViewer;
                    // Registro_PreencherFocoSetor must follow so that Up/Down and Enter act on the
                    // newly focused card.
                    Configuracoes.Grid_Terminal.ManipulaRegistrosGrid(new ScrollViewer(), GridConteudo, e.Key, this);
                    Registro_PreencherFocoSetor();
                    e.Handled = true;
                }
                else if (e.Key == Key.Up || e.Key == Key.Down)
                {
                    Configuracoes.Grid_Terminal.ManipulaRegistrosGrid(ScrollProdAtual, GridProdAtual, e.Key, this);
                    e.Handled = true;
                }
                else if (e.Key == Key.Enter)
                {
                    if (GridProdAtual.Tag != null)
                    {
                        Grid gridProduto = (Grid)((Button)GridProdAtual.Tag).Content;
                        // More than 4 children means a real item (7 or 8 children) rather than the
                        // 3-child placeholder, and the action button is always the last child.
                        if (gridProduto.Children.Count > 4)
                        {
                            //Usuário está no registro válido
                            Button btnAceito = (Button)gridProduto.Children[gridProduto.Children.Count - 1];
                            btn_Click(btnAceito, null);
                        }
                    }
                }
                else if (e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl)
                {
                    Registro_ProximoProcesso();
                    Registro_LocalizarSetores();
                }
                else if (e.Key == Key.F12)
                {
                    BtnVoltar_Click(null, null);
                }
            }
            catch (Exception ex)
            {
                Configuracoes.MostrarMensagem("Ocorreu um Problema", "Houve um problema durante a execução  \n " + ex.Message + " -15", Mensagem.TpMensagem.Erro);
            }
        }

        #endregion

        /// <summary>
        /// Same effect as pressing Ctrl: next process step, then a full rebuild under it.
        /// </summary>
        private void BtnAlterarProcesso_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Registro_ProximoProcesso();
                Registro_LocalizarSetores();
            }
            catch (Exception ex)
            {
                Configuracoes.MostrarMensagem("Ocorreu um Problema", "Houve um problema durante a execução  \n " + ex.Message + " -16", Mensagem.TpMensagem.Erro);
            }
        }

        /// <summary>
        /// Periodic full rebuild. The focused sector is kept by name, but the item focus returns to
        /// the first card of the list.
        /// </summary>
        void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                Registro_LocalizarSetores();
            }
            catch (Exception ex)
            {
                Configuracoes.MostrarMensagem("Ocorreu um Problema", "Houve um problema durante a execução  \n " + ex.Message + " -17", Mensagem.TpMensagem.Erro);
            }
        }

        /// <summary>
        /// One entry of Configuracoes.Processos parsed from "number|description|code"; for example
        /// "2|Preparo|1" gives number 2, description "Preparo" and code 1. Any other number of '|'
        /// parts leaves the defaults 0, null and 0. The properties are read-only, so only the
        /// constructor sets them.
        /// </summary>
        public class Processo
        {
            public Processo()
            {

            }

            public Processo(string value)
            {
                try
                {

                    string[] _valores = value.Split(new char[] { '|' });

                    if (_valores.Length != 3)
                    {
                        return;
                    }

                    NumeroProcesso = Converte.ToInt(_valores[0]);
                    DescricaoProcesso = Converte.ParseString(_valores[1]);
                    CodigoProcesso = Converte.ToInt(_valores[2]);
                }
                catch (Exception ex)
                {
                    Configuracoes.MostrarMensagem("Ocorreu um Problema", "Houve um problema durante a execução  \n " + ex.Message + " -18", Mensagem.TpMensagem.Erro);
                }
            }

            public int NumeroProcesso { get; }
            public int CodigoProcesso { get; }
            public string DescricaoProcesso { get; }
        }

	}
}
