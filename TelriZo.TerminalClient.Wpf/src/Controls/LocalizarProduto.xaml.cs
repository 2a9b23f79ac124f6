/*
 * Shows a product search panel: the user picks a search mode with radio buttons, types a filter,
 * and gets one clickable row per product returned by clProdutoService.BuscarProdutos. Each row is
 * a Button whose content Grid holds the product id and code in the Tag of its first two
 * TextBlocks, plus side buttons that open a ConsultarPreco detail modal or load per-store stock
 * from the terminal web service into an inner panel of that row. GridProduto.Tag holds the product
 * Button that Enter acts on, and the Digitou flag decides whether Enter repeats the search or
 * selects that product. Choosing a product raises onRegistro_AdicionarProduto with quantity 1, and
 * cancelling raises it with id 0, an empty code and quantity 0. Keys forwarded through
 * KeyDownExecute drive the same actions as touch and mouse input.
 */
using Zenlenex_Framework.Util;
using Zenlenex_Framework.WPF;
using TelriZo.TerminalClient.Wpf.Code;
using TelriZo.TerminalClient.Wpf.Code.Models;
using TelriZo.TerminalClient.Wpf.Code.Service;
using TelriZo.TerminalClient.Wpf.wsTerminalServer;
using System;
using System.Data;
using System.ServiceModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace TelriZo.TerminalClient.Wpf.Controls
{
    /// <summary>
    /// Lógica interna para LocalizarProduto.xaml
    /// </summary>
    public partial class LocalizarProduto : UserControl, Code.Models.IKeyDownService
    {
        /// <summary>
        /// Lazily created price/detail modal: built on the first MostrarPesquisarPreco call, placed
        /// in GrdModalPrincipal, and reset to null by ConsultarPreco1_OnFechar, so the next open
        /// builds a new one.
        /// </summary>
        ConsultarPreco ConsultarPreco1;
        /// <summary>
        /// Set when the filter is touched, clicked, typed into or the search mode changes, and
        /// cleared after a search fills the grid; while it is true, Enter in the filter box runs
        /// the search again instead of selecting the current product.
        /// </summary>
        bool Digitou;

        /// <summary>
        /// Id da Tabela de Preço
        /// </summary>
        public int IdTabela { get; set; }
        /// <summary>
        /// Evento quando clica em um Produto
        /// </summary>
        public event Registro_AdicionarProduto onRegistro_AdicionarProduto;
        /// <summary>
        /// Evento para Mostrar Teclado
        /// </summary>
        public event TecladoVirtual OnTecladoVirtual;
        /// <summary>
        /// Limpar os Filtros da Busca de Produtos
        /// </summary>
        public void Registro_Limpar(bool xSemRegistro = true)
        {
            // Only the filter text and the product grid are reset; the chosen search mode radio
            // button is left as it is.
            TxtFiltro.Text = string.Empty;
            Registro_LimparGrid_Produtos(xSemRegistro);
        }

        /// <summary>
        /// Checks the radio button that matches the given search mode, which
        /// Registro_LocalizarProduto reads to choose the filter it sends; for example
        /// TpPesquisa.Marca checks RdMarca, so the next search filters by brand.
        /// </summary>
        public void ExibirEm(TpPesquisa tipo)
        {
            switch (tipo)
            {
                case TpPesquisa.Codigo:
                    RdCodigo.IsChecked = true;
                    break;
                case TpPesquisa.Descricacao:
                    RdDescricao.IsChecked = true;
                    break;
                case TpPesquisa.Categoria:
                    RdCategoria.IsChecked = true;
                    break;
                case TpPesquisa.SubCategoria:
                    RdSubCategoria.IsChecked = true;
                    break;
                case TpPesquisa.Marca:
                    RdMarca.IsChecked = true;
                    break;
                // Values outside the enum leave the current radio selection unchanged.
                default:
                    break;
            }
        }

        /// <summary>
        /// Carrega o Estoque do Produto nas Lojas
        /// </summary>
        public void Registro_CarregarEstoque(int xId, string xCodigo, Grid xGridControle)
        {
            // The loading overlay shown here is hidden in the finally block, so it also goes away
            // on the early return and on any failure.
            Configuracoes.MostrarCarregando("Carregando Estoque", "Localizando a Quantidade em Estoque na Retaguarda Online");
            try
            {
                // Acts as a toggle: Children[8] is the per-row stock panel (grid1 in the
                // ProdutoDadosTerminal overload), so a second press on a row whose stock is
                // already shown clears it and returns without calling the service.
                if (((Grid)xGridControle.Children[8]).Children.Count > 0)
                {
                    ((Grid)xGridControle.Children[8]).Children.Clear();
                    ((Grid)xGridControle.Children[8]).Margin = new Thickness(0);
                    // Returning from inside the try still runs the finally block, so
                    // OcultarCarregando is called on this path too.
                    return;
                }

                //Conexão WebService
                BasicHttpBinding myBinding = new BasicHttpBinding();
                // One-hour send and receive timeouts keep a slow stock query on the server from
                // being cut short by the binding.
                myBinding.SendTimeout = new TimeSpan(1, 0, 0);
                myBinding.ReceiveTimeout = new TimeSpan(1, 0, 0);
                // 2147483647 equals Int32.MaxValue; in buffered transfer mode WCF requires
                // MaxBufferSize to match MaxReceivedMessageSize, so both are raised together to
                // accept large DataTables.
                myBinding.MaxReceivedMessageSize = 2147483647;
                myBinding.MaxBufferSize = Int32.MaxValue;
                // A new client is built for every stock query, pointed at the address held in
                // Configuracoes.TerminalServer.
                EndpointAddress address = new EndpointAddress(Configuracoes.TerminalServer);
                TelriZo.TerminalClient.Wpf.wsTerminalServer.TerminalClient ws = new TelriZo.TerminalClient.Wpf.wsTerminalServer.TerminalClient(myBinding, address);
                // Anonymous impersonation means the server is not allowed to act with the Windows
                // identity of the terminal user.
                ws.ClientCredentials.Windows.AllowedImpersonationLevel =
                    System.Security.Principal.TokenImpersonationLevel.Anonymous;

                string vMsgErro = string.Empty;
                int vErro = 0;
                // The error outputs are not read afterwards; a null or empty table is what sends
                // the code to the "not found" message below.
                DataTable dt = ws.LocalizarProdutoEstoque(out vMsgErro, out vErro, Configuracoes.Usuario, xCodigo);

                ((Grid)xGridControle.Children[8]).Children.Clear();
                ((Grid)xGridControle.Children[8]).Margin = new Thickness(0, 0, 0, 0);

                // Covers both a missing result and a result with no rows, and fills the panel with
                // a single message entry instead of store rows.
                if (dt == null || dt.Rows.Count == 0)
                {
                    Registro_LimparGridEstoque((Grid)xGridControle.Children[8], "Estoque do Produto não Encontrado");
                    return;
                }
                // The table may hold rows for other product ids, so only rows whose idProduto
                // equals xId produce an entry.
                foreach (DataRow dr in dt.Rows)
                {
                    // Converte.CInt turns the cell into an int before comparing it with the id
                    // stored in the row's hidden TextBlock.
                    int vIdProduto = Converte.CInt(dr["idProduto"]);
                    if (xId == vIdProduto)
                    {
                        // Each matching store gets a new row at the end of the stock panel; the
                        // entry is placed in it below using RowDefinitions.Count - 1.
                        RowDefinition row = new RowDefinition();
                        ((Grid)xGridControle.Children[8]).RowDefinitions.Add(row);

                        Grid vGridReg = new Grid();

                        SolidColorBrush vBrush = (SolidColorBrush)FindResource("Terciaria_Background");
                        // Shading alternates by the row's position in the whole table, not among
                        // matching rows: row 0 uses brightness -0.25, row 1 uses -0.3, row 2 uses
                        // -0.25 again, each after a saturation change of -10 to the theme's
                        // Terciaria_Background colour.
                        if (dt.Rows.IndexOf(dr) % 2 == 0)
                        {
                            vBrush = new SolidColorBrush(Configuracoes.Cor_Terminal.AdicionarBrightness(Configuracoes.Cor_Terminal.AdicionarSaturation(vBrush.Color, -10), -0.25M));
                        }
                        else
                        {
                            vBrush = new SolidColorBrush(Configuracoes.Cor_Terminal.AdicionarBrightness(Configuracoes.Cor_Terminal.AdicionarSaturation(vBrush.Color, -10), -0.3M));
                        }
                        vGridReg.Background = vBrush;


                        // Each store entry is a one-row grid: a star column for the store name on
                        // the left and an auto column for the quantity on the right.
                        RowDefinition rdRegistro1 = new RowDefinition();
                        rdRegistro1.Height = GridLength.Auto;
                        vGridReg.RowDefinitions.Add(rdRegistro1);

                        ColumnDefinition cdRegistro1 = new ColumnDefinition();
                        cdRegistro1.Width = new GridLength(1, GridUnitType.Star);
                        vGridReg.ColumnDefinitions.Add(cdRegistro1);

                        ColumnDefinition cdRegistro2 = new ColumnDefinition();
                        cdRegistro2.Width = GridLength.Auto;
                        vGridReg.ColumnDefinitions.Add(cdRegistro2);

                        Label vTxtLojaReg = new Label();
                        vTxtLojaReg.FontSize = 17;
                        vTxtLojaReg.FontWeight = FontWeights.Bold;

                        // The store label stays empty when idLoja is null or empty; otherwise it
                        // reads as the numeric store id, " - " and the fant field.
                        if (!string.IsNullOrEmpty(Converte.CString(dr["idLoja"])))
                        {
                            vTxtLojaReg.Content = Converte.CInt(dr["idLoja"]).ToString() + " - " + Converte.CString(dr["fant"], 0);
                        }

                        // Alpha 230 out of 255 makes the white text slightly translucent over the
                        // shaded background.
                        vTxtLojaReg.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromArgb(230, 255, 255, 255));

                        TextBlock vTxtQtdeReg = new TextBlock();
                        vTxtQtdeReg.FontSize = 17;
                        vTxtQtdeReg.Inlines.Add(new Run("Qtde: "));
                        // The balance is converted with Converte.CDecimal(…, 4) and printed with
                        // Configuracoes.CasasQtde decimals; with CasasQtde = 3 a balance of 12.5
                        // shows as "12.500".
                        vTxtQtdeReg.Inlines.Add(new Bold(new Run(Converte.CDecimal(dr["qSaldo"], 4).ToString("F" + Configuracoes.CasasQtde))));
                        vTxtQtdeReg.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromArgb(230, 255, 255, 255));
                        vTxtQtdeReg.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                        vTxtQtdeReg.Margin = new Thickness(0, 0, 10, 0);

                        vGridReg.Children.Add(vTxtLojaReg);
                        vGridReg.Children.Add(vTxtQtdeReg);

                        // Both texts share row 0; the columns split them into name on the left and
                        // quantity on the right.
                        Grid.SetRow(vTxtLojaReg, 0);
                        Grid.SetRow(vTxtQtdeReg, 0);

                        Grid.SetColumn(vTxtLojaReg, 0);
                        Grid.SetColumn(vTxtQtdeReg, 1);

                        ((Grid)xGridControle.Children[8]).Children.Add(vGridReg);
                        // Placing the entry on the last row keeps stores in the same order as the
                        // table rows.
                        Grid.SetRow(vGridReg, ((Grid)xGridControle.Children[8]).RowDefinitions.Count - 1);
                        Grid.SetColumn(vGridReg, 0);
                    }
                }
            }
            catch
            {
                // On any failure the panel is cleared and shows a failure message; the inner
                // try/catch keeps a second exception from escaping, for example when xGridControle
                // does not have a ninth child.
                try
                {
                    ((Grid)xGridControle.Children[8]).Children.Clear();
                    Registro_LimparGridEstoque((Grid)xGridControle.Children[8], "Não foi possível realizar a Consulta do Estoque");
                }
                catch { }
            }
            finally
            {
                // Runs on every path out of the try, including both early returns and the catch.
                Configuracoes.OcultarCarregando();
            }
        }

        /// <summary>
        /// inicializar o grid de Produtos
        /// </summary>
        void Registro_LimparGrid_Produtos(bool xSemRegistro)
        {
            // Both children and row definitions are removed, so the grid is rebuilt from scratch.
            GridProduto.Children.Clear();
            GridProduto.RowDefinitions.Clear();

            // With false the grid is left empty and its Tag is not touched; with true a single "no
            // product found" placeholder row is added.
            if (xSemRegistro)
            {
                // Clearing Tag means Enter has no selected product to act on until a search fills
                // the grid again.
                GridProduto.Tag = null;
                //adicionando rowdefinition
                RowDefinition rowDefinition = new RowDefinition();
                GridProduto.RowDefinitions.Add(rowDefinition);

                //Adicionando Botao
                Button sfButton = new Button();
                sfButton.Name = "BrdSemProd";
                sfButton.Background = (SolidColorBrush)FindResource("Terciaria_Background");
                // Not focusable and without a Click handler, so the placeholder cannot be picked
                // as a product.
                sfButton.Focusable = false;
                sfButton.Margin = new Thickness(0, 0, 2, 0);
                sfButton.Padding = new Thickness(20);
                // The Tag points back to the grid that owns the placeholder.
                sfButton.Tag = GridProduto;
                sfButton.Template = (ControlTemplate)FindResource("BotaoPadrao");
                sfButton.OverridesDefaultStyle = true;
                sfButton.VerticalContentAlignment = VerticalAlignment.Center;
                sfButton.HorizontalContentAlignment = HorizontalAlignment.Center;
                sfButton.Cursor = System.Windows.Input.Cursors.Hand;

                TextBlock txtNenhumPro = new TextBlock();
                txtNenhumPro.Foreground = (SolidColorBrush)FindResource("Terciaria_ForeColor");
                txtNenhumPro.FontSize = 24;
                txtNenhumPro.Inlines.Add(new Run("Nenhum Produto foi Encontrado"));
                txtNenhumPro.TextAlignment = TextAlignment.Center;
                txtNenhumPro.HorizontalAlignment = HorizontalAlignment.Center;
                txtNenhumPro.VerticalAlignment = VerticalAlignment.Center;
                sfButton.Content = txtNenhumPro;

                GridProduto.Children.Add(sfButton);
                Grid.SetRow(sfButton, GridProduto.RowDefinitions.Count - 1);
                Grid.SetColumn(sfButton, 0);
            }
        }

        public void Registro_LimparGridEstoque(Grid xGrid, string xMensagem)
        {
            // Does not clear existing children itself; each caller clears the target grid first
            // and then uses this to add one message row.
            xGrid.Tag = null;
            //adicionando rowdefinition
            RowDefinition rowDefinition = new RowDefinition();
            // The message goes on a new last row of the target grid.
            xGrid.RowDefinitions.Add(rowDefinition);

            SolidColorBrush vBrush = (SolidColorBrush)FindResource("Terciaria_Background");
            // Same shading as the even rows of the stock list: saturation -10, then brightness
            // -0.25 on Terciaria_Background.
            vBrush = new SolidColorBrush(Configuracoes.Cor_Terminal.AdicionarBrightness(Configuracoes.Cor_Terminal.AdicionarSaturation(vBrush.Color, -10), -0.25M));

            //Adicionando Botao
            Button sfButton = new Button();
            // Non-focusable and without a Click handler, so the message entry is display only.
            sfButton.Name = "BrdSemCad";
            sfButton.Background = vBrush;
            sfButton.Focusable = false;
            sfButton.Margin = new Thickness(1, 0, 1, 0);
            sfButton.Padding = new Thickness(10);
            sfButton.Tag = xGrid;
            sfButton.Template = (ControlTemplate)FindResource("BotaoPadrao");
            sfButton.OverridesDefaultStyle = true;
            sfButton.VerticalContentAlignment = VerticalAlignment.Center;
            sfButton.HorizontalContentAlignment = HorizontalAlignment.Center;

            TextBlock txtNenhumPro = new TextBlock();
            txtNenhumPro.Foreground = (SolidColorBrush)FindResource("Terciaria_ForeColor");
            txtNenhumPro.FontSize = 18;
            txtNenhumPro.Text = xMensagem;
            txtNenhumPro.TextAlignment = TextAlignment.Center;
            txtNenhumPro.HorizontalAlignment = HorizontalAlignment.Center;
            sfButton.Content = txtNenhumPro;

            xGrid.Children.Add(sfButton);
            // Placed on the last row, i.e. the one added above.
            Grid.SetRow(sfButton, xGrid.RowDefinitions.Count - 1);
            Grid.SetColumn(sfButton, 0);
        }

        /// <summary>
        /// Criar o registro do Produto na Grid
        /// </summary>
        Button RetornaGridReg_Produtos(int xIdProduto, string xCodProduto, string xDescProduto, string xUCom, decimal xVUnCom, string xDescLocal, string xInfAdic)
        {
            // Builds the clickable row for one product from separate values; the whole Button
            // selects the product through sfButton_Click, and its inner Grid holds every piece of
            // the row.
            Button sfButton = new Button()
            {
                Focusable = false,
                Background = (SolidColorBrush)FindResource("Terciaria_Background"),
                Margin = new Thickness(0, 0, 4, 4),
                Padding = new Thickness(0, 0, 0, 0),
                Tag = GridProduto,
                Template = (ControlTemplate)FindResource("BotaoPadrao"),
                OverridesDefaultStyle = true,
                BorderBrush = (Brush)new BrushConverter().ConvertFrom("#00FFFFFF"),
                BorderThickness = new Thickness(0),
                ToolTip = "Clique para Selecionar este Produto",
                Cursor = System.Windows.Input.Cursors.Hand,
                HorizontalContentAlignment = HorizontalAlignment.Stretch,
                VerticalContentAlignment = VerticalAlignment.Stretch,
            };
            // Clicking anywhere on the row that is not handled by an inner button raises the
            // product selection.
            sfButton.Click += sfButton_Click;

            Grid mainGrid = new Grid();
            mainGrid.Margin = new Thickness(-1);
            mainGrid.ShowGridLines = false;

            // A collapsed TextBlock stores the product id in its Tag as child 0; click handlers
            // read it back by position.
            TextBlock vTxtId = new TextBlock();
            vTxtId.Tag = xIdProduto;
            vTxtId.Name = "txtId";
            vTxtId.Visibility = System.Windows.Visibility.Collapsed;

            mainGrid.Children.Add(vTxtId);

            // Child 1: shows the code and stores it in Tag; handlers read Children[1].Tag as the
            // product code, so this must stay the second child added.
            TextBlock vTxtCod = new TextBlock();
            vTxtCod.Inlines.Add("Codigo: ");
            vTxtCod.Inlines.Add(new Bold(new Run(xCodProduto.ToString())));
            vTxtCod.Tag = xCodProduto.ToString();
            vTxtCod.FontSize = 23;
            vTxtCod.Name = "TxtCod";
            vTxtCod.Foreground = (SolidColorBrush)FindResource("Terciaria_DestaqueForeColor");
            vTxtCod.Margin = new Thickness(10, 0, 0, 0);
            vTxtCod.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            vTxtCod.TextWrapping = TextWrapping.NoWrap;
            vTxtCod.TextTrimming = TextTrimming.CharacterEllipsis;

            mainGrid.Children.Add(vTxtCod);

            TextBlock vTxtDescPro = new TextBlock();
            vTxtDescPro.Text = xDescProduto.ToString();
            vTxtDescPro.FontSize = 19;
            vTxtDescPro.Foreground = (SolidColorBrush)FindResource("Terciaria_ForeColor");
            vTxtDescPro.Margin = new Thickness(10, 0, 0, 0);
            vTxtDescPro.TextWrapping = TextWrapping.Wrap;
            vTxtDescPro.VerticalAlignment = System.Windows.VerticalAlignment.Top;

            mainGrid.Children.Add(vTxtDescPro);

            TextBlock vTxtPreco = new TextBlock();
            // The price text comes from Configuracoes.RetornaValor.
            vTxtPreco.Text = Configuracoes.RetornaValor(xVUnCom);
            vTxtPreco.TextWrapping = TextWrapping.NoWrap;
            vTxtPreco.FontSize = 26;
            vTxtPreco.FontWeight = FontWeights.Bold;
            vTxtPreco.Foreground = (SolidColorBrush)FindResource("Terciaria_ForeColor");
            vTxtPreco.Margin = new Thickness(0, 0, 10, 0);
            vTxtPreco.TextWrapping = TextWrapping.NoWrap;
            vTxtPreco.TextTrimming = TextTrimming.CharacterEllipsis;
            vTxtPreco.TextAlignment = TextAlignment.Right;
            vTxtPreco.VerticalAlignment = System.Windows.VerticalAlignment.Center;

            mainGrid.Children.Add(vTxtPreco);

            TextBlock vTxtUnCom = new TextBlock();
            vTxtUnCom.Text = xUCom.ToString();
            vTxtUnCom.FontSize = 19;
            vTxtUnCom.Margin = new Thickness(10, 0, 20, 0);
            vTxtUnCom.Foreground = (SolidColorBrush)FindResource("Terciaria_ForeColor");
            vTxtUnCom.TextWrapping = TextWrapping.NoWrap;
            vTxtUnCom.TextTrimming = TextTrimming.CharacterEllipsis;
            vTxtUnCom.TextAlignment = TextAlignment.Right;
            vTxtUnCom.VerticalAlignment = System.Windows.VerticalAlignment.Center;

            mainGrid.Children.Add(vTxtUnCom);

            // Side button that loads per-store stock into this row when clicked.
            Button btnInfo = new Button();
            Image imagemEst = new Image();
            imagemEst.Margin = new Thickness(0, 0, 0, 0);
            imagemEst.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            imagemEst.Loaded += Configuracoes.Cor_Terminal.ImageTerciaria_Loaded;
            imagemEst.Width = 32;
            imagemEst.Height = 32;
            imagemEst.HorizontalAlignment = HorizontalAlignment.Center;
            imagemEst.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Images/Estoque.png"));
            btnInfo.Content = imagemEst;
            btnInfo.Padding = new Thickness(0);
            btnInfo.FontSize = 15;
            btnInfo.Opacity = .9;
            btnInfo.ToolTip = "Consultar Quantidade em Estoque (Retaguarda Online)";
            btnInfo.Focusable = false;
            btnInfo.Width = 55;
            btnInfo.Margin = new Thickness(1);
            // Reuses the template of the BtnRefEstoque control declared in XAML so the side button
            // looks like it.
            btnInfo.Template = this.BtnRefEstoque.Template;
            SolidColorBrush vBrush = (SolidColorBrush)FindResource("Terciaria_Background");
            vBrush = new SolidColorBrush(Configuracoes.Cor_Terminal.AdicionarBrightness(Configuracoes.Cor_Terminal.AdicionarSaturation(vBrush.Color, -10), -0.3M));
            btnInfo.Background = vBrush;
            btnInfo.BorderThickness = new Thickness(0);
            btnInfo.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
            btnInfo.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
            btnInfo.Foreground = (SolidColorBrush)FindResource("Terciaria_ImageColor");
            btnInfo.Visibility = Visibility.Visible;
            // BtnEstoque_Click marks the event handled so the click does not also select the
            // product.
            btnInfo.Click += BtnEstoque_Click;
            mainGrid.Children.Add(btnInfo);

            Grid.SetRowSpan(vTxtPreco, 2);
            Grid.SetRowSpan(vTxtUnCom, 2);

            Grid grid1 = new Grid();
            mainGrid.Children.Add(grid1);
            Grid.SetColumn(btnInfo, 5);
            Grid.SetRow(btnInfo, 0);
            Grid.SetRowSpan(btnInfo, 4);

            // Fixed rows: 0 is a 5-pixel top spacer, 1 holds code, unit and price, 2 holds the
            // description.
            RowDefinition vRDrows = new RowDefinition();
            vRDrows.Height = new GridLength(5);
            mainGrid.RowDefinitions.Add(vRDrows);


            RowDefinition vRDrowHeadProd = new RowDefinition();
            vRDrowHeadProd.Height = GridLength.Auto;
            mainGrid.RowDefinitions.Add(vRDrowHeadProd);


            RowDefinition vRRowDescPro = new RowDefinition();
            vRRowDescPro.Height = GridLength.Auto;
            mainGrid.RowDefinitions.Add(vRRowDescPro);


            // The location row is appended after the three fixed rows, so its text goes on row 3.
            if (xDescLocal.Length > 0)
            {
                RowDefinition vlRowDesPz = new RowDefinition();
                vlRowDesPz.Height = GridLength.Auto;
                mainGrid.RowDefinitions.Add(vlRowDesPz);

                TextBlock vTxtDescLocEst = new TextBlock();
                vTxtDescLocEst.Text = "Localização: " + xDescLocal.ToString();
                vTxtDescLocEst.FontSize = 15;
                vTxtDescLocEst.FontStyle = FontStyles.Italic;
                vTxtDescLocEst.Foreground = (SolidColorBrush)FindResource("Terciaria_DestaqueForeColor");
                vTxtDescLocEst.Margin = new Thickness(20, 0, 5, 0);
                vTxtDescLocEst.TextWrapping = TextWrapping.Wrap;
                vTxtDescLocEst.VerticalAlignment = System.Windows.VerticalAlignment.Top;

                mainGrid.Children.Add(vTxtDescLocEst);

                Grid.SetRow(vTxtDescLocEst, 3);
                Grid.SetColumn(vTxtDescLocEst, 0);
                Grid.SetColumnSpan(vTxtDescLocEst, 3);
                Grid.SetRowSpan(btnInfo, 5);
            }

            // Additional info takes the next free row: row 3 when there is no location, row 4 when
            // there is one.
            if (!string.IsNullOrEmpty(xInfAdic))
            {
                RowDefinition vlRowDesPz = new RowDefinition();
                vlRowDesPz.Height = GridLength.Auto;
                mainGrid.RowDefinitions.Add(vlRowDesPz);

                TextBlock vTxtDesInfAdic = new TextBlock();
                vTxtDesInfAdic.Text = "Inf. Adicionais: " + xInfAdic;
                vTxtDesInfAdic.FontSize = 15;
                vTxtDesInfAdic.FontStyle = FontStyles.Italic;
                vTxtDesInfAdic.Foreground = (SolidColorBrush)FindResource("Terciaria_DestaqueForeColor");
                vTxtDesInfAdic.Margin = new Thickness(20, 0, 5, 0);
                vTxtDesInfAdic.TextWrapping = TextWrapping.Wrap;
                vTxtDesInfAdic.VerticalAlignment = System.Windows.VerticalAlignment.Top;

                mainGrid.Children.Add(vTxtDesInfAdic);

                // Mirrors the row count above: without a location this text takes row 3.
                if (string.IsNullOrEmpty(xDescLocal))
                {
                    Grid.SetRow(vTxtDesInfAdic, 3);
                }
                else
                {
                    Grid.SetRow(vTxtDesInfAdic, 4);
                }
                Grid.SetColumn(vTxtDesInfAdic, 1);
                Grid.SetColumnSpan(vTxtDesInfAdic, 3);
                Grid.SetRowSpan(btnInfo, 6);
            }
            
            // Foto
            var vImgSource = Configuracoes.RetornaFotoProduto(xCodProduto.ToString());
            // A photo is shown only when Configuracoes.RetornaFotoProduto returns a source for the
            // code; it goes in the auto-sized column 0.
            if (vImgSource != null)
            {
                Image vImg = new Image();
                vImg.Margin = new Thickness(10, 0, 10, 0);
                vImg.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                vImg.Width = 70;
                vImg.Height = 70;
                vImg.HorizontalAlignment = HorizontalAlignment.Center;
                vImg.Source = vImgSource;

                mainGrid.Children.Add(vImg);

                Grid.SetColumn(vImg, 0);
                Grid.SetRow(vImg, 0);
                if (string.IsNullOrEmpty(xDescLocal) && string.IsNullOrEmpty(xInfAdic))
                {
                    //apenas o codigo de barras
                    Grid.SetRowSpan(vImg, 4);
                }

                if (!string.IsNullOrEmpty(xDescLocal) && string.IsNullOrEmpty(xInfAdic))
                {
                    //localizao e codigo de barras
                    Grid.SetRowSpan(vImg, 5);
                }
                else
                {
                    //localizao e inf adicionais
                    Grid.SetRowSpan(vImg, 6);
                }
            }
            // A 5-pixel spacer, then a final auto row that holds grid1.
            RowDefinition vlRowEspSpc = new RowDefinition();
            vlRowEspSpc.Height = new GridLength(5);
            mainGrid.RowDefinitions.Add(vlRowEspSpc);

            RowDefinition vlRowEsp = new RowDefinition();
            vlRowEsp.Height = GridLength.Auto;
            mainGrid.RowDefinitions.Add(vlRowEsp);

            // Five columns: photo (auto), a star column for code and description, then three auto
            // columns used by unit and price.
            ColumnDefinition colFoto = new ColumnDefinition();
            colFoto.Width = GridLength.Auto;
            ColumnDefinition colPib = new ColumnDefinition();
            colPib.Width = new GridLength(1, GridUnitType.Star);
            ColumnDefinition colfilPQTAtc = new ColumnDefinition();
            colfilPQTAtc.Width = GridLength.Auto;
            ColumnDefinition colPLPQTAtc = new ColumnDefinition();
            colPLPQTAtc.Width = GridLength.Auto;
            ColumnDefinition colPQTAtc = new ColumnDefinition();
            colPQTAtc.Width = GridLength.Auto;
            mainGrid.ColumnDefinitions.Add(colFoto);
            mainGrid.ColumnDefinitions.Add(colPib);
            mainGrid.ColumnDefinitions.Add(colfilPQTAtc);
            mainGrid.ColumnDefinitions.Add(colPLPQTAtc);
            mainGrid.ColumnDefinitions.Add(colPQTAtc);

            Grid.SetRow(vTxtCod, 1);
            Grid.SetRow(vTxtPreco, 1);
            Grid.SetRow(vTxtUnCom, 1);
            // grid1 always takes the last row, whose index depends on how many optional rows were
            // added.
            Grid.SetRow(grid1, mainGrid.RowDefinitions.Count - 1);

            Grid.SetRow(vTxtDescPro, 2);
            Grid.SetColumn(vTxtCod, 1);
            Grid.SetColumn(vTxtDescPro, 1);
            Grid.SetColumn(vTxtUnCom, 2);
            Grid.SetColumn(vTxtPreco, 3);
            Grid.SetColumn(grid1, 0);
            Grid.SetColumnSpan(grid1, 5);
            Grid.SetColumnSpan(grid1, 4);

             sfButton.Content = mainGrid;

                return sfButton;
        }

        /// <summary>
        /// Criar o registro do Produto na Grid
        /// </summary>
        Button RetornaGridReg_Produtos(ProdutoDadosTerminal produto)
        {
            // Builds the clickable row for one product returned by the service, with brand, a
            // detail button and a stock button; this is the overload Registro_LocalizarProduto
            // uses, and Registro_CarregarEstoque, BtnEstoque_Click, BtnPromocao_Click,
            // sfButton_Click and the Ctrl key path all find parts of it by child index.
            int xIdProduto = produto.IdProduto;
            string xCodProduto = produto.CodigoProduto;
            string xDescProduto = produto.DescricaoProduto;
            string xUCom = produto.UnidadeComercial;
            decimal xVUnCom = produto.ValorUnitario;
            string xDescLocal = produto.DescricaoLocal;
            string xInfAdic = produto.InformacaoAdicional;
            string xMarca = produto.Marca;

            // The outer Button is the row as a whole; its Content is mainGrid, which
            // sfButton_Click and the Ctrl key path read through Content.
            Button sfButton = new Button()
            {
                Focusable = false,
                Background = (SolidColorBrush)FindResource("Terciaria_Background"),
                Margin = new Thickness(0, 0, 4, 4),
                Padding = new Thickness(0, 0, 0, 0),
                Tag = GridProduto,
                Template = (ControlTemplate)FindResource("BotaoPadrao"),
                OverridesDefaultStyle = true,
                BorderBrush = (Brush)new BrushConverter().ConvertFrom("#00FFFFFF"),
                BorderThickness = new Thickness(0),
                ToolTip = "Clique para Selecionar este Produto",
                Cursor = System.Windows.Input.Cursors.Hand,
                HorizontalContentAlignment = HorizontalAlignment.Stretch,
                VerticalContentAlignment = VerticalAlignment.Stretch,
            };
            sfButton.Click += sfButton_Click;

            Grid mainGrid = new Grid();
            mainGrid.Margin = new Thickness(-1);
            mainGrid.ShowGridLines = false;

            // Child order is part of the contract: 0 is this hidden id, 1 is the code TextBlock,
            // and 8 is grid1, the stock panel; adding, removing or reordering any child before
            // grid1 breaks those lookups.
            TextBlock vTxtId = new TextBlock();
            vTxtId.Tag = xIdProduto;
            vTxtId.Name = "txtId";
            vTxtId.Visibility = System.Windows.Visibility.Collapsed;

            mainGrid.Children.Add(vTxtId);

            // Child 1, whose Tag carries the code read by the click, detail and stock handlers.
            TextBlock vTxtCod = new TextBlock();
            vTxtCod.Inlines.Add("Codigo: ");
            vTxtCod.Inlines.Add(new Bold(new Run(xCodProduto.ToString())));
            vTxtCod.Tag = xCodProduto.ToString();
            vTxtCod.FontSize = 23;
            vTxtCod.Name = "TxtCod";
            vTxtCod.Foreground = (SolidColorBrush)FindResource("Terciaria_DestaqueForeColor");
            vTxtCod.Margin = new Thickness(10, 0, 0, 0);
            vTxtCod.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            vTxtCod.TextWrapping = TextWrapping.NoWrap;
            vTxtCod.TextTrimming = TextTrimming.CharacterEllipsis;

            mainGrid.Children.Add(vTxtCod);

            TextBlock vTxtDescPro = new TextBlock();
            vTxtDescPro.Text = xDescProduto.ToString();
            vTxtDescPro.FontSize = 19;
            vTxtDescPro.Foreground = (SolidColorBrush)FindResource("Terciaria_ForeColor");
            vTxtDescPro.Margin = new Thickness(10, 0, 0, 0);
            vTxtDescPro.TextWrapping = TextWrapping.Wrap;
            vTxtDescPro.VerticalAlignment = System.Windows.VerticalAlignment.Top;

            mainGrid.Children.Add(vTxtDescPro);

            TextBlock vTxtPreco = new TextBlock();
            vTxtPreco.Text = Configuracoes.RetornaValor(xVUnCom);
            vTxtPreco.TextWrapping = TextWrapping.NoWrap;
            vTxtPreco.FontSize = 26;
            vTxtPreco.FontWeight = FontWeights.Bold;
            vTxtPreco.Foreground = (SolidColorBrush)FindResource("Terciaria_ForeColor");
            vTxtPreco.Margin = new Thickness(0, 0, 10, 0);
            vTxtPreco.TextWrapping = TextWrapping.NoWrap;
            vTxtPreco.TextTrimming = TextTrimming.CharacterEllipsis;
            vTxtPreco.TextAlignment = TextAlignment.Right;
            vTxtPreco.VerticalAlignment = System.Windows.VerticalAlignment.Center;

            mainGrid.Children.Add(vTxtPreco);

            TextBlock vTxtUnCom = new TextBlock();
            vTxtUnCom.Text = xUCom.ToString();
            vTxtUnCom.FontSize = 19;
            vTxtUnCom.Margin = new Thickness(10, 0, 20, 0);
            vTxtUnCom.Foreground = (SolidColorBrush)FindResource("Terciaria_ForeColor");
            vTxtUnCom.TextWrapping = TextWrapping.NoWrap;
            vTxtUnCom.TextTrimming = TextTrimming.CharacterEllipsis;
            vTxtUnCom.TextAlignment = TextAlignment.Right;
            vTxtUnCom.VerticalAlignment = System.Windows.VerticalAlignment.Center;

            mainGrid.Children.Add(vTxtUnCom);

            // Child 5: opens the price/detail modal for this product's code.
            Button btnInfo = new Button();
            Image imagemPromocaos = new Image();
            imagemPromocaos.Margin = new Thickness(0, 0, 0, 0);
            imagemPromocaos.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            imagemPromocaos.Loaded += Configuracoes.Cor_Terminal.ImageTerciaria_Loaded;
            imagemPromocaos.Width = 32;
            imagemPromocaos.Height = 32;
            imagemPromocaos.HorizontalAlignment = HorizontalAlignment.Center;
            imagemPromocaos.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Images/Desconto.png"));
            btnInfo.Content = imagemPromocaos;
            btnInfo.Padding = new Thickness(0);
            btnInfo.FontSize = 15;
            btnInfo.Opacity = .9;
            btnInfo.ToolTip = "Consultar informações do Produto";
            btnInfo.Focusable = false;
            btnInfo.Width = 55;
            btnInfo.Margin = new Thickness(1);
            // Borrows the template of BtnRefPromocao from XAML, as the stock button borrows
            // BtnRefEstoque's.
            btnInfo.Template = this.BtnRefPromocao.Template;
            SolidColorBrush vBrush = (SolidColorBrush)FindResource("Terciaria_Background");
            vBrush = new SolidColorBrush(Configuracoes.Cor_Terminal.AdicionarBrightness(Configuracoes.Cor_Terminal.AdicionarSaturation(vBrush.Color, -10), -0.3M));
            btnInfo.Background = vBrush;
            btnInfo.BorderThickness = new Thickness(0);
            btnInfo.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
            btnInfo.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
            btnInfo.Foreground = (SolidColorBrush)FindResource("Terciaria_ImageColor");
            btnInfo.Visibility = Visibility.Visible;
            // BtnPromocao_Click marks the event handled, so opening the detail modal does not also
            // select the product.
            btnInfo.Click += new RoutedEventHandler(BtnPromocao_Click);
            mainGrid.Children.Add(btnInfo);
            Grid.SetColumn(btnInfo, 5);
            Grid.SetRow(btnInfo, 0);
            Grid.SetRowSpan(btnInfo, 4);

            // Child 6: loads stock for this product into grid1 of the same row.
            Button btnInfo2 = new Button();
            Image imagemEst = new Image();
            imagemEst.Margin = new Thickness(0, 0, 0, 0);
            imagemEst.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            imagemEst.Loaded += Configuracoes.Cor_Terminal.ImageTerciaria_Loaded;
            imagemEst.Width = 32;
            imagemEst.Height = 32;
            imagemEst.HorizontalAlignment = HorizontalAlignment.Center;
            imagemEst.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Images/Estoque.png"));
            btnInfo2.Content = imagemEst;
            btnInfo2.Padding = new Thickness(0);
            btnInfo2.FontSize = 15;
            btnInfo2.Opacity = .9;
            btnInfo2.ToolTip = "Consultar Quantidade em Estoque (Retaguarda Online)";
            btnInfo2.Focusable = false;
            btnInfo2.Width = 55;
            btnInfo2.Margin = new Thickness(1);
            btnInfo2.Template = this.BtnRefEstoque.Template;
            SolidColorBrush vBrush2 = (SolidColorBrush)FindResource("Terciaria_Background");
            vBrush2 = new SolidColorBrush(Configuracoes.Cor_Terminal.AdicionarBrightness(Configuracoes.Cor_Terminal.AdicionarSaturation(vBrush2.Color, -10), -0.3M));
            btnInfo2.Background = vBrush2;
            btnInfo2.BorderThickness = new Thickness(0);
            btnInfo2.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
            btnInfo2.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
            btnInfo2.Foreground = (SolidColorBrush)FindResource("Terciaria_ImageColor");
            btnInfo2.Visibility = Visibility.Visible;
            btnInfo2.Click += BtnEstoque_Click;
            mainGrid.Children.Add(btnInfo2);

            // Child 7: brand label; it also stores the product code in Tag, but handlers read the
            // code from child 1.
            TextBlock vTxtMarcaCod = new TextBlock();
            vTxtMarcaCod.Inlines.Add("Marca: ");
            vTxtMarcaCod.Inlines.Add(new Bold(new Run(xMarca.ToString())));
            vTxtMarcaCod.Tag = xCodProduto.ToString();
            vTxtMarcaCod.FontSize = 20;
            vTxtMarcaCod.Name = "txtMarca";
            vTxtMarcaCod.Foreground = (SolidColorBrush)FindResource("Terciaria_DestaqueForeColor");
            vTxtMarcaCod.Margin = new Thickness(10, 0, 10, 0);
            vTxtMarcaCod.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            vTxtMarcaCod.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            vTxtMarcaCod.TextWrapping = TextWrapping.NoWrap;
            vTxtMarcaCod.TextTrimming = TextTrimming.CharacterEllipsis;

            mainGrid.Children.Add(vTxtMarcaCod);

            // Added as the ninth child so that Registro_CarregarEstoque finds it as Children[8];
            // it starts empty and receives the per-store stock entries.
            Grid grid1 = new Grid();
            mainGrid.Children.Add(grid1);

            // Optional rows are appended first and the three fixed rows are inserted at 0–2 later;
            // with both location and extra info present, location moves from index 0 to 3 and
            // extra info from 1 to 4, which matches the row numbers set here.
            if (xDescLocal.Length > 0)
            {
                RowDefinition vlRowDesPz = new RowDefinition();
                vlRowDesPz.Height = GridLength.Auto;
                mainGrid.RowDefinitions.Add(vlRowDesPz);

                TextBlock vTxtDescLocEst = new TextBlock();
                vTxtDescLocEst.Text = "Localização: " + xDescLocal.ToString();
                vTxtDescLocEst.FontSize = 15;
                vTxtDescLocEst.FontStyle = FontStyles.Italic;
                vTxtDescLocEst.Foreground = (SolidColorBrush)FindResource("Terciaria_DestaqueForeColor");
                vTxtDescLocEst.Margin = new Thickness(20, 0, 5, 0);
                vTxtDescLocEst.TextWrapping = TextWrapping.Wrap;
                vTxtDescLocEst.VerticalAlignment = System.Windows.VerticalAlignment.Top;

                mainGrid.Children.Add(vTxtDescLocEst);

                Grid.SetRow(vTxtDescLocEst, 3);
                Grid.SetColumn(vTxtDescLocEst, 0);
                Grid.SetColumnSpan(vTxtDescLocEst, 3);
                Grid.SetRowSpan(btnInfo2, 5);
            }

            // Additional info goes on row 4 when a location row exists and on row 3 when it does
            // not, because of the later inserts at the top.
            if (!string.IsNullOrEmpty(xInfAdic))
            {
                RowDefinition vlRowDesPz = new RowDefinition();
                vlRowDesPz.Height = GridLength.Auto;
                mainGrid.RowDefinitions.Add(vlRowDesPz);

                TextBlock vTxtDesInfAdic = new TextBlock();
                vTxtDesInfAdic.Text = "Inf. Adicionais: " + xInfAdic;
                vTxtDesInfAdic.FontSize = 15;
                vTxtDesInfAdic.FontStyle = FontStyles.Italic;
                vTxtDesInfAdic.Foreground = (SolidColorBrush)FindResource("Terciaria_DestaqueForeColor");
                vTxtDesInfAdic.Margin = new Thickness(20, 0, 5, 0);
                vTxtDesInfAdic.TextWrapping = TextWrapping.Wrap;
                vTxtDesInfAdic.VerticalAlignment = System.Windows.VerticalAlignment.Top;

                mainGrid.Children.Add(vTxtDesInfAdic);

                // Without a location only one optional row exists, and it becomes row 3 after the
                // three inserts.
                if (string.IsNullOrEmpty(xDescLocal))
                {
                    Grid.SetRow(vTxtDesInfAdic, 3);
                }
                else
                {
                    Grid.SetRow(vTxtDesInfAdic, 4);
                }
                Grid.SetColumn(vTxtDesInfAdic, 1);
                Grid.SetColumnSpan(vTxtDesInfAdic, 3);
                Grid.SetRowSpan(btnInfo2, 6);
            }
            
            // Foto
            var vImgSource = Configuracoes.RetornaFotoProduto(xCodProduto.ToString());
            // The photo appears only when RetornaFotoProduto returns a source; it sits in column 0
            // from row 0.
            if (vImgSource != null)
            {
                Image vImg = new Image();
                vImg.Margin = new Thickness(10, 0, 10, 0);
                vImg.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                vImg.Width = 70;
                vImg.Height = 70;
                vImg.HorizontalAlignment = HorizontalAlignment.Center;
                vImg.Source = vImgSource;

                mainGrid.Children.Add(vImg);

                Grid.SetColumn(vImg, 0);
                Grid.SetRow(vImg, 0);
                if (string.IsNullOrEmpty(xDescLocal) && string.IsNullOrEmpty(xInfAdic))
                {
                    //apenas o codigo de barras
                    Grid.SetRowSpan(vImg, 4);
                }

                if (!string.IsNullOrEmpty(xDescLocal) && string.IsNullOrEmpty(xInfAdic))
                {
                    //localizao e codigo de barras
                    Grid.SetRowSpan(vImg, 5);
                }
                else
                {
                    //localizao e inf adicionais
                    Grid.SetRowSpan(vImg, 6);
                }
            }

            // Column 0 is auto-sized, so it collapses to nothing when no photo was added.
            ColumnDefinition cdRegistro0 = new ColumnDefinition();
            cdRegistro0.Width = GridLength.Auto;
            mainGrid.ColumnDefinitions.Add(cdRegistro0);

            ColumnDefinition cdRegistro1 = new ColumnDefinition();
            // The only star column, holding code and description, so it takes all width left over
            // by the auto columns.
            cdRegistro1.Width = new GridLength(10, GridUnitType.Star);
            mainGrid.ColumnDefinitions.Add(cdRegistro1);

            ColumnDefinition cdRegistro2 = new ColumnDefinition();
            cdRegistro2.Width = GridLength.Auto;
            mainGrid.ColumnDefinitions.Add(cdRegistro2);

            ColumnDefinition cdRegistro7 = new ColumnDefinition();
            cdRegistro7.Width = GridLength.Auto;
            mainGrid.ColumnDefinitions.Add(cdRegistro7);

            ColumnDefinition cdRegistro4 = new ColumnDefinition();
            cdRegistro4.Width = GridLength.Auto;
            mainGrid.ColumnDefinitions.Add(cdRegistro4);

            ColumnDefinition cdRegistro5 = new ColumnDefinition();
            cdRegistro5.Width = GridLength.Auto;
            mainGrid.ColumnDefinitions.Add(cdRegistro5);

            ColumnDefinition cdRegistro6 = new ColumnDefinition();
            cdRegistro6.Width = GridLength.Auto;
            mainGrid.ColumnDefinitions.Add(cdRegistro6);

            // Head row: code in column 1, brand in 2, unit in 3, price in 4; brand, unit and price
            // span rows 1–2 so they sit beside both code and description.
            Grid.SetRow(vTxtCod, 1);
            Grid.SetColumn(vTxtCod, 1);

            Grid.SetRow(vTxtMarcaCod, 1);
            Grid.SetColumn(vTxtMarcaCod, 2);
            Grid.SetRowSpan(vTxtMarcaCod, 2);

            Grid.SetRow(vTxtDescPro, 2);
            Grid.SetColumn(vTxtDescPro, 1);
            // The description spans columns 1–2 so long text can use the space under the brand.
            Grid.SetColumnSpan(vTxtDescPro, 2);

            Grid.SetRow(vTxtPreco, 1);
            Grid.SetColumn(vTxtPreco, 4);
            Grid.SetRowSpan(vTxtPreco, 2);

            Grid.SetRow(vTxtUnCom, 1);
            Grid.SetColumn(vTxtUnCom, 3);
            Grid.SetRowSpan(vTxtUnCom, 2);

            Grid.SetRow(btnInfo2, 0);
            Grid.SetColumn(btnInfo2, 7);
            Grid.SetRowSpan(btnInfo2, 4);

            Grid.SetColumn(grid1, 0);
            Grid.SetColumnSpan(grid1, 7);

            RowDefinition vRDrows = new RowDefinition();
            vRDrows.Height = new GridLength(5);
            // Inserting at the front pushes the optional rows down; this is why location and info
            // were given rows 3 and 4 before these rows existed.
            mainGrid.RowDefinitions.Insert(0, vRDrows);

            RowDefinition vRDrowHeadProd = new RowDefinition();
            vRDrowHeadProd.Height = GridLength.Auto;
            mainGrid.RowDefinitions.Insert(1, vRDrowHeadProd);

            RowDefinition vRRowDescPro = new RowDefinition();
            vRRowDescPro.Height = GridLength.Auto;
            mainGrid.RowDefinitions.Insert(2, vRRowDescPro);

            RowDefinition vRDrows1 = new RowDefinition();
            vRDrows1.Height = new GridLength(5);
            // A 5-pixel bottom spacer, then a final auto row for grid1; without optional rows the
            // rows are 0–2 fixed, 3 spacer, 4 grid1.
            mainGrid.RowDefinitions.Add(vRDrows1);

            RowDefinition vlRowEsp = new RowDefinition();
            vlRowEsp.Height = GridLength.Auto;
            mainGrid.RowDefinitions.Add(vlRowEsp);

            // With both optional rows present there are 7 row definitions, so grid1 goes on row 6;
            // without them it goes on row 4.
            Grid.SetRow(grid1, mainGrid.RowDefinitions.Count - 1);

            sfButton.Content = mainGrid;

            return sfButton;
        }

        /// <summary>
        /// Stock button handler: the button's Parent is the row's mainGrid, from which the id
        /// (child 0) and code (child 1) are read before loading stock into that same grid.
        /// </summary>
        void BtnEstoque_Click(object sender, RoutedEventArgs e)
        {
            Grid vpar = (Grid)((Button)sender).Parent;

            // Converte.ToInt turns the boxed id stored in the hidden TextBlock's Tag back into an
            // int.
            int vId = Converte.ToInt(((TextBlock)vpar.Children[0]).Tag);
            string vCodigo = ((TextBlock)vpar.Children[1]).Tag.ToString();

            this.Registro_CarregarEstoque(vId, vCodigo, vpar);
            // Handling the event stops it from bubbling to the outer row Button, whose Click
            // handler would otherwise add the product.
            e.Handled = true;
        }

        void BtnPromocao_Click(object sender, RoutedEventArgs e)
        {
            // Any failure while reading the row, such as a missing Tag, is swallowed, so the
            // button then does nothing.
            try 
            { 
                Grid vpar = (Grid)((Button)sender).Parent;
                // Passes the code stored on child 1 of the row's grid.
                MostrarPesquisarPreco(Converte.CString(((TextBlock)vpar.Children[1]).Tag.ToString()));
            }
            catch { }
            e.Handled = true;
        }

        /// <summary>
        /// Opens the price/detail modal for one product code; empty or null codes are ignored.
        /// </summary>
        void MostrarPesquisarPreco(string xCodigoProduto)
        {
            if (string.IsNullOrEmpty(xCodigoProduto))
                return;

            // Settings and the code are applied only when a new modal is created; the OnFechar
            // handler sets the field back to null, so each reopen after a close gets a new modal
            // with the current code.
            if (ConsultarPreco1 == null)
            {
                ConsultarPreco1 = new ConsultarPreco();
                ConsultarPreco1.OnFechar += ConsultarPreco1_OnFechar;
                ConsultarPreco1.IdCadastro = Configuracoes.UsuarioId;
                ConsultarPreco1.IdTabPreco = IdTabela;
                ConsultarPreco1.CodigoProduto = xCodigoProduto;
                ConsultarPreco1.TxtTituloPrincipal.Text = "Detalhes do Produto";
                GrdModalPrincipal.Children.Add(ConsultarPreco1);
            }
            // On every call the modal is made visible, set to stay open, cleared, and focused
            // before searching.
            ConsultarPreco1.Visibility = Visibility.Visible;
            ConsultarPreco1.PodeFechar = false;
            ConsultarPreco1.Registro_Limpar();
            // The modal's Tag points at its code text box.
            ConsultarPreco1.Tag = ConsultarPreco1.TxtCodigo;
            ConsultarPreco1.Focus();

            // The control's own Tag holds the open modal.
            this.Tag = ConsultarPreco1;
            // Runs the modal's own product lookup once it is visible.
            ConsultarPreco1.Registro_Procurar_Produto();
        }

        /// <summary>
        /// Hides the modal, drops the reference so the next open builds a new one, and gives focus
        /// back to the search panel.
        /// </summary>
        void ConsultarPreco1_OnFechar()
        {
            ConsultarPreco1.Visibility = Visibility.Collapsed;
            ConsultarPreco1 = null;
            this.Focus();
        }

        /// <summary>
        /// Carrega os Produtos
        /// </summary>
        void Registro_LocalizarProduto()
        {
            // Runs the product search with the filter from TxtFiltro and the checked search mode,
            // then rebuilds GridProduto with one row Button per product and marks the first row as
            // the current selection.
            Configuracoes.MostrarCarregando("Buscando Produtos", "Reunindo Informações sobre os Produtos cadastrados na Retaguarda");
            try
            {
                // Old rows are removed and the selection is cleared before the service is called.
                GridProduto.Children.Clear();
                GridProduto.Tag = null;

                //Conexão WebService
                BasicHttpBinding myBinding = new BasicHttpBinding();
                myBinding.SendTimeout = new TimeSpan(1, 0, 0);
                myBinding.ReceiveTimeout = new TimeSpan(1, 0, 0);
                myBinding.MaxReceivedMessageSize = 2147483647;
                myBinding.MaxBufferSize = Int32.MaxValue;
                EndpointAddress address = new EndpointAddress(Configuracoes.TerminalServer);
                TelriZo.TerminalClient.Wpf.wsTerminalServer.TerminalClient ws = new TelriZo.TerminalClient.Wpf.wsTerminalServer.TerminalClient(myBinding, address);
                ws.ClientCredentials.Windows.AllowedImpersonationLevel =
                    System.Security.Principal.TokenImpersonationLevel.Anonymous;

                string xCodigo = string.Empty;
                string xDescPro = string.Empty;
                string xCategoria = string.Empty;
                string xSubCategoria = string.Empty;
                string xMarca = string.Empty;
                string vMsgErro = string.Empty;
                int vErro = 0;

                // Only the filter for the checked mode is filled; the other filters stay empty
                // strings when passed to BuscarProdutos.
                if (Converte.ToBoolean(RdCodigo.IsChecked))
                {
                    // The code filter is sent exactly as typed, with no wildcard added.
                    xCodigo = TxtFiltro.Text;
                }
                else if (Converte.ToBoolean(RdDescricao.IsChecked))
                {
                    // Spaces become % and a % is appended, so "arroz branco" is sent as
                    // "arroz%branco%"; the same rule is used for category, subcategory and brand.
                    xDescPro = TxtFiltro.Text.Replace(" ", "%") + "%";
                }
                else if (Converte.ToBoolean(RdCategoria.IsChecked))
                {
                    xCategoria = TxtFiltro.Text.Replace(" ", "%") + "%";
                }
                else if (Converte.ToBoolean(RdSubCategoria.IsChecked))
                {
                    xSubCategoria = TxtFiltro.Text.Replace(" ", "%") + "%";
                }
                else if (Converte.ToBoolean(RdMarca.IsChecked))
                {
                    xMarca = TxtFiltro.Text.Replace(" ", "%") + "%";
                }

                // Nova funcionalidade do Client WebService
                var productService = new clProdutoService();
                // Results are filtered for the price table in IdTabela; errors come back through
                // vErro and vMsgErro, not as exceptions.
                var produtos = productService.BuscarProdutos(xCategoria, xSubCategoria, xCodigo, IdTabela, xDescPro, xMarca, out vMsgErro, out vErro);

                // vErro equal to 1 shows the service message in a dialog and leaves the grid
                // empty.
                if (vErro == 1)
                {
                    Configuracoes.OcultarCarregando();
                    Configuracoes.MostrarMensagem("Pesquisar Produtos", vMsgErro, Mensagem.TpMensagem.Erro, new string[] { "OK" }, "OK", Window.GetWindow(this));
                    return;
                }

                // No results shows the "no product found" placeholder and clears the selection.
                if (produtos == null || produtos.Count == 0)
                {
                    Configuracoes.OcultarCarregando();
                    Registro_LimparGrid_Produtos(true);
                    return;
                }
                int nCount = 0;
                // Starts as a throwaway Button; with at least one product it is replaced by the
                // first row.
                Button vBtnPrimeiroProduto = new Button();
                foreach (ProdutoDadosTerminal produto in produtos)
                {
                    // Each product gets a new row definition, and its Button is placed on that
                    // last row, so rows follow the order of the returned list.
                    RowDefinition row = new RowDefinition();
                    GridProduto.RowDefinitions.Add(row);

                    Button sfButton = RetornaGridReg_Produtos(produto);

                    // Only the first product's Button is kept, to become the initial selection.
                    if (nCount == 0) 
                    {
                        vBtnPrimeiroProduto = sfButton;
                    }

                    GridProduto.Children.Add(sfButton);
                    Grid.SetRow(sfButton, GridProduto.RowDefinitions.Count - 1);
                    Grid.SetColumn(sfButton, 0);

                    nCount += 1;
                }

                // The first product becomes the target of Enter until the user navigates or types.
                GridProduto.Tag = vBtnPrimeiroProduto;

                // Hands the scroll viewer, grid and first row to
                // Grid_Terminal.AdicionaFocusRegistro, which Up/Down navigation through
                // ManipulaRegistrosGrid works with afterwards.
                Configuracoes.Grid_Terminal.AdicionaFocusRegistro(ScrollProdutos, GridProduto, vBtnPrimeiroProduto, true, this);
                Configuracoes.OcultarCarregando();

                // Cleared so the next Enter in the filter box selects the current product instead
                // of searching again.
                Digitou = false;
            }
            catch (Exception e)
            {
                // Any exception hides the overlay and shows the exception message in an error
                // dialog.
                Configuracoes.OcultarCarregando();
                Configuracoes.MostrarMensagem("Pesquisar Produtos", "Não foi possível realizar a Pesquisa de Produtos. Detalhes: " + e.Message, Mensagem.TpMensagem.Erro, new string[] { "OK" }, "OK", Window.GetWindow(this));
            }
        }

        public LocalizarProduto()
        {
            // XAML elements must exist before events are attached to them below.
            InitializeComponent();
            // Focusing the filter box opens the on-screen keyboard through
            // Configuracoes.onAbrirTecladoVirtual.
            TxtFiltro.GotFocus += Configuracoes.onAbrirTecladoVirtual;
            Configuracoes.Cor_Terminal.InicializarCores(this, null);

            // The Loaded handler from Cor_Terminal is attached to the search and back icons, as it
            // is to the images built for each row.
            this.ImgBuscar.Loaded += Configuracoes.Cor_Terminal.ImageTerciaria_Loaded;
            this.ImgVoltar.Loaded += Configuracoes.Cor_Terminal.ImageTerciaria_Loaded;

            // Starts with an empty filter and the "no product found" placeholder.
            Registro_Limpar(true);
        }

        /// <summary>
        /// Validar se mostra o teclado.
        /// </summary>
        public void Registro_ValidarTeclado()
        {
            // Text modes (category, description, subcategory, brand) ask for keyboard type 2,
            // while code mode asks for type 3; nothing is raised when no handler is attached.
            if (RdCategoria.IsChecked == true || RdDescricao.IsChecked == true ||
                RdSubCategoria.IsChecked == true || RdMarca.IsChecked == true)
            {
                if (OnTecladoVirtual != null) OnTecladoVirtual(2);
            }
            else
            {
                if (OnTecladoVirtual != null) OnTecladoVirtual(3);
            }
        }

        /// <summary>
        /// Row click handler: sender is the outer row Button, whose Content grid holds the id at
        /// child 0 and the code at child 1; the product is reported with quantity 1.
        /// </summary>
        void sfButton_Click(object sender, RoutedEventArgs e)
        {
            // Also called directly with GridProduto.Tag and a null e from the Enter key paths; e
            // is not used, so that is allowed.
            Grid vGridPai = (Grid)((Button)sender).Content;

            int vIdProduto = Converte.CInt(((TextBlock)vGridPai.Children[0]).Tag);
            string vCodProduto = ((TextBlock)vGridPai.Children[1]).Tag.ToString();

            if (onRegistro_AdicionarProduto != null)
                onRegistro_AdicionarProduto(vIdProduto, vCodProduto, 1);
        }

        /// <summary>
        /// The search button and the Enter key paths all run the same search.
        /// </summary>
        private void BtnBuscar_Click(object sender, RoutedEventArgs e)
        {
            this.Registro_LocalizarProduto();
        }

        /// <summary>
        /// Enter searches again when Digitou is set; otherwise it selects the product in
        /// GridProduto.Tag; when neither holds, Enter does nothing.
        /// </summary>
        void txtFiltro_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (Digitou)
                {
                    BtnBuscar_Click(null, null);
                }
                else if (GridProduto.Tag != null)
                {
                    sfButton_Click((Button)GridProduto.Tag, null);
                }
            }
            else if (e.Key == Key.Up || e.Key == Key.Down)
            {
                // Up and Down move through the product rows; marking them handled keeps the text
                // box from moving its caret.
                Configuracoes.Grid_Terminal.ManipulaRegistrosGrid(ScrollProdutos, GridProduto, e.Key, this);
                e.Handled = true;
            }
            else
            {
                // Any other key typed in the filter drops the selection, so Enter cannot pick a
                // product that no longer matches the text.
                GridProduto.Tag = null;
            }
        }

        /// <summary>
        /// Cancela a Seleção do Produto
        /// </summary>        
        private void BtnCancelarTela_Click(object sender, RoutedEventArgs e)
        {
            // Cancel reports id 0, an empty code and quantity 0 to whoever handles product
            // selection.
            if (onRegistro_AdicionarProduto != null)
                onRegistro_AdicionarProduto(0, "", 0);
        }

        /// <summary>
        /// Touching the filter opens the keyboard that fits the search mode and marks the filter as
        /// edited, so Enter will search.
        /// </summary>
        private void TxtFiltro_TouchDown(object sender, TouchEventArgs e)
        {
            Registro_ValidarTeclado();
            Digitou = true;
        }

        /// <summary>
        /// Mouse clicks are handled the same way as touch.
        /// </summary>
        private void TxtFiltro_MouseDown(object sender, MouseButtonEventArgs e)
        {
            TxtFiltro_TouchDown(null, null);
        }

        /// <summary>
        /// Handles keys forwarded through IKeyDownService; unlike the text box handler, Enter here
        /// selects whenever a product is selected and only searches when none is.
        /// </summary>
        public void KeyDownExecute(System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                if (GridProduto.Tag != null)
                {
                    sfButton_Click((System.Windows.Controls.Button)GridProduto.Tag, null);
                }
                else
                {
                    BtnBuscar_Click(null, null);
                    
                }
            }
            else if (e.Key == Key.Escape)
            {
                // First Escape clears a non-empty filter; Escape on an empty filter cancels with
                // id 0 and quantity 0 and asks for keyboard type 0.
                if (!string.IsNullOrEmpty(TxtFiltro.Text))
                {
                    TxtFiltro.Text = string.Empty;
                }
                else if (onRegistro_AdicionarProduto != null)
                {
                    onRegistro_AdicionarProduto(0, "", 0);
                    if (OnTecladoVirtual != null) OnTecladoVirtual(0);
                }
            }
            else if (e.Key == System.Windows.Input.Key.Up || e.Key == System.Windows.Input.Key.Down)
            {
                Configuracoes.Grid_Terminal.ManipulaRegistrosGrid(ScrollProdutos, GridProduto, e.Key, this);
                e.Handled = true;
            }
            else if (e.Key == Key.Left || e.Key == Key.Right)
            {
                // Left and Right cycle the search mode in the order code, description, category,
                // subcategory, brand, wrapping at both ends, e.g. Left on code goes to brand;
                // Digitou is set so the next Enter searches in the new mode.
                Digitou = true;
                if (Converte.CBool(RdCodigo.IsChecked))
                {
                    if (e.Key == Key.Left)
                        RdMarca.IsChecked = true;
                    else
                        RdDescricao.IsChecked = true;
                }
                else if (Converte.CBool(RdDescricao.IsChecked))
                {
                    if (e.Key == Key.Left)
                        RdCodigo.IsChecked = true; 
                    else
                        RdCategoria.IsChecked = true;   
                }
                else if (Converte.CBool(RdCategoria.IsChecked))
                {
                    if (e.Key == Key.Left)
                        RdDescricao.IsChecked = true;
                    else
                        RdSubCategoria.IsChecked = true;
                }
                else if (Converte.CBool(RdSubCategoria.IsChecked))
                {
                    if (e.Key == Key.Left)
                        RdCategoria.IsChecked = true;
                    else
                        RdMarca.IsChecked = true;
                }
                else if (Converte.CBool(RdMarca.IsChecked))
                {
                    if (e.Key == Key.Left)
                        RdSubCategoria.IsChecked = true;
                    else
                        RdCodigo.IsChecked = true;
                }
                e.Handled = true;
            }
            else if (e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl)
            {
                // Ctrl loads stock for the selected product, reading the id and code from its
                // Content grid just as the stock button does from its Parent; with no selection
                // the key is not handled.
                if (GridProduto.Tag != null)
                {
                    Grid vpar = (Grid)((Button)GridProduto.Tag).Content;

                    int vId = Converte.ToInt(((TextBlock)vpar.Children[0]).Tag);
                    string vCodigo = ((TextBlock)vpar.Children[1]).Tag.ToString();

                    this.Registro_CarregarEstoque(vId, vCodigo, vpar);
                    e.Handled = true;
                }
            }
            else
            {
                // Other keys are applied to the filter text by
                // Configuracoes.RetornaStringControle; the selection is cleared only when the text
                // actually changed.
                string xtxt = TxtFiltro.Text;
                Digitou = true;
                TxtFiltro.Text = Configuracoes.RetornaStringControle(TxtFiltro.Text, e);
                if (xtxt != TxtFiltro.Text)
                {
                    GridProduto.Tag = null;
                }
            }
        }

        /// <summary>
        /// Search modes used by ExibirEm, each matching one radio button.
        /// </summary>
        public enum TpPesquisa
        {
            Codigo = 0,
            Descricacao = 1,
            Categoria = 2,
            SubCategoria = 3,
            Marca = 4
        }

        /// <summary>
        /// Product selection callback: a chosen product is reported with its id, code and quantity
        /// 1; cancel reports 0, an empty string and 0.
        /// </summary>
        public delegate void Registro_AdicionarProduto(int xIdProduto, string xCodigo, decimal xQtde);
        /// <summary>
        /// Callback asking the host for an on-screen keyboard; this control passes 0, 2 or 3.
        /// </summary>
        public delegate void TecladoVirtual(int xTpTeclado);
    }
}
