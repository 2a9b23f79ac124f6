/*
 * Drives a product picker that drills from categories to subcategories to products. Each level is
 * fetched from the terminal web service and shown as a grid of generated buttons. The level in
 * view is kept only in the txtCategoria and txtSubCategoria texts: both empty means categories, a
 * category alone means subcategories, and a subcategory means products. Back navigation, the Enter
 * key and resizing all read that state. Every load rebuilds GridControles, lays it out with
 * Registro_OrganizarGrid, and stores the first button in GridControles.Tag as the current item for
 * keyboard actions. Choosing a product raises onRegistro_AdicionarProduto with quantity 1, and
 * each product card can also toggle an inline per-store stock list fetched on demand.
 */
using Zenlenex_Framework.Util;
using Zenlenex_Framework.WPF.Toolkit;
using TelriZo.TerminalClient.Wpf.Code;
using TelriZo.TerminalClient.Wpf.wsTerminalServer;
using System;
using System.Data;
using System.Linq;
using System.ServiceModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace TelriZo.TerminalClient.Wpf.Controls
{
    /// <summary>
    /// Interaction logic for GradeProdutos.xaml
    /// </summary>
    public partial class GradeProdutos : UserControl
    {
        /// <summary>
        /// Passed through Configuracoes.FormatarCodigoLocalizar when products are searched; no
        /// other member here reads the property.
        /// </summary>
        public int IdTabela { get; set; }

        /// <summary>
        /// Raised once per product selection, by mouse or Enter, with the product id, its code and
        /// a fixed quantity of 1; the id is 0 when the row's id could not be converted.
        /// </summary>
        public delegate void Registro_AdicionarProduto(int xIdProduto, string xCodigo, decimal xQtde);
        public event Registro_AdicionarProduto onRegistro_AdicionarProduto;

        /// <summary>
        /// Raised by back navigation (back button or Escape) only when already at the category
        /// level, that is when both level fields are empty.
        /// </summary>
        public delegate void Registro_SairTela();
        public event Registro_SairTela onRegistro_SairTela;

        #region Métodos de Apoio

        #region Retorna Botões de Categoria, Subcategoria e Produto

        /// <summary>
        /// Replaces the main grid's content with a single message button that has no Click handler.
        /// Tag is nulled so Enter and Ctrl have no current item to act on. Callers run
        /// Registro_OrganizarGrid right after, which discards the row added here, rebuilds rows and
        /// columns and places this one child in cell 0,0.
        /// </summary>
        private void Registro_LimparGrid(string xMensagem)
        {
            GridControles.Children.Clear();
            GridControles.Tag = null;

            RowDefinition vDefRow = new RowDefinition();
            GridControles.RowDefinitions.Add(vDefRow);

            Button BrdControle = new Button();
            BrdControle.Name = "BrdSemCad";
            BrdControle.Background = (Brush)this.FindResource("Terciaria_Background");
            BrdControle.Focusable = false;
            BrdControle.Margin = new Thickness(0, 0, 0, 0);
            BrdControle.Padding = new Thickness(0);
            BrdControle.Tag = GridControles;
            BrdControle.Template = (ControlTemplate)this.FindResource("BotaoPadrao");
            BrdControle.OverridesDefaultStyle = true;
            BrdControle.Height = 48;
            BrdControle.VerticalContentAlignment = VerticalAlignment.Center;
            BrdControle.HorizontalContentAlignment = HorizontalAlignment.Center;
            // #00FFFFFF has alpha 0, so the 3px border takes up space without drawing a visible
            // line.
            BrdControle.BorderBrush = (SolidColorBrush)(new BrushConverter().ConvertFrom("#00FFFFFF"));
            BrdControle.BorderThickness = new Thickness(3);
            BrdControle.Cursor = Cursors.Hand;

            TextBlock txtMensagem = new TextBlock();
            txtMensagem.Foreground = (Brush)this.FindResource("Terciaria_ForeColor");
            txtMensagem.FontSize = 20;
            txtMensagem.Text = xMensagem;
            txtMensagem.TextAlignment = TextAlignment.Center;
            txtMensagem.HorizontalAlignment = HorizontalAlignment.Center;

            BrdControle.Content = txtMensagem;
            GridControles.Children.Add(BrdControle);

            Grid.SetRow(BrdControle, GridControles.RowDefinitions.Count - 1);
            Grid.SetColumn(BrdControle, 0);
        }

        /// <summary>
        /// Adds a message row to a product card's stock grid without clearing it first, so callers
        /// clear Children beforehand. The background is Terciaria_Background passed through the
        /// terminal color helper with -10 saturation and -0.25 brightness, the same shade used for
        /// even-positioned store rows.
        /// </summary>
        public void Registro_LimparGridEstoque(Grid xGrid, string xMensagem)
        {
            xGrid.Tag = null;

            RowDefinition vDefRow = new RowDefinition();
            xGrid.RowDefinitions.Add(vDefRow);

            //Define a Cor de Fundo da Mensagem

            SolidColorBrush vBackColor = (SolidColorBrush)this.FindResource("Terciaria_Background");
            vBackColor = new SolidColorBrush(Configuracoes.Cor_Terminal.AdicionarBrightness(Configuracoes.Cor_Terminal.AdicionarSaturation(vBackColor.Color, -10m), -0.25m));

            Button BrdControle = new Button();
            BrdControle.Name = "BrdSemCad";
            BrdControle.Background = vBackColor;
            BrdControle.Focusable = false;
            BrdControle.Margin = new Thickness(1, 0, 1, 0);
            BrdControle.Padding = new Thickness(10);
            BrdControle.Tag = xGrid;
            BrdControle.Template = (ControlTemplate)this.FindResource("BotaoPadrao");
            BrdControle.OverridesDefaultStyle = true;
            BrdControle.VerticalContentAlignment = VerticalAlignment.Center;
            BrdControle.HorizontalContentAlignment = HorizontalAlignment.Center;

            TextBlock txtMensagem = new TextBlock();
            txtMensagem.Foreground = (Brush)this.FindResource("Terciaria_ForeColor");
            txtMensagem.FontSize = 18;
            txtMensagem.Text = xMensagem;
            txtMensagem.TextAlignment = TextAlignment.Center;
            txtMensagem.HorizontalAlignment = HorizontalAlignment.Center;

            BrdControle.Content = txtMensagem;
            xGrid.Children.Add(BrdControle);

            Grid.SetRow(BrdControle, xGrid.RowDefinitions.Count - 1);
            Grid.SetColumn(BrdControle, 0);
        }

        /// <summary>
        /// Toggles the stock list inside one product card. xGridControle is the card's inner Grid,
        /// and Children[6] is the stock Grid that RetornaProduto adds seventh, so this depends on
        /// that child order. If the list is already filled it is cleared and the method returns,
        /// which hides it; otherwise the service is queried by product code and one row per store
        /// is appended. Any exception shows a message inside the card instead of a dialog. The
        /// finally block hides the loading indicator on every path, including the early return.
        /// </summary>
        public void Registro_CarregarEstoque(string xCodigo, Grid xGridControle)
        {
            Configuracoes.MostrarCarregando("Carregando Estoque", "Localizando a Quantidade em Estoque na Retaguarda Online");

            try
            {
                // A non-empty stock grid means the list is open, so this call closes it without
                // contacting the service.
                if (((Grid)xGridControle.Children[6]).Children.Count > 0)
                {
                    ((Grid)xGridControle.Children[6]).Children.Clear();
                    ((Grid)xGridControle.Children[6]).Margin = new Thickness(0);

                    return;
                }

                // A new binding and client are built per call, with the same one-hour timeouts and
                // Int32.MaxValue size limits as the other service calls in this control, so large
                // DataTable replies are not rejected for size.
                BasicHttpBinding vBinding = new BasicHttpBinding();
                vBinding.SendTimeout = new TimeSpan(1, 0, 0);
                vBinding.ReceiveTimeout = new TimeSpan(1, 0, 0);
                vBinding.MaxReceivedMessageSize = Int32.MaxValue;
                vBinding.MaxBufferSize = Int32.MaxValue;

                EndpointAddress vEndPoint = new EndpointAddress(Configuracoes.TerminalServer);

                wsTerminalServer.TerminalClient ws = new wsTerminalServer.TerminalClient(vBinding, vEndPoint);
                ws.ClientCredentials.Windows.AllowedImpersonationLevel = System.Security.Principal.TokenImpersonationLevel.Anonymous;

                string vMsg = string.Empty;
                int vcodMsg = 0;

                // vcodMsg is not inspected here; the outcome is judged only from the returned
                // table.
                DataTable vEstoque = ws.LocalizarProdutoEstoque(out vMsg, out vcodMsg, Configuracoes.Usuario, xCodigo);

                ((Grid)xGridControle.Children[6]).Children.Clear();
                ((Grid)xGridControle.Children[6]).Margin = new Thickness(0, 0, 0, 0);

                // A null table and an empty one are treated alike and leave a single message row.
                if (vEstoque == null || vEstoque.Rows.Count == 0)
                {
                    Registro_LimparGridEstoque((Grid)xGridControle.Children[6], "Estoque do Produto não Encontrado");
                    return;
                }

                foreach (DataRow vRow in vEstoque.Rows)
                {
                    // Each store gets its own row in the stock grid; rows are appended, and the
                    // new store is placed in the last one through RowDefinitions.Count - 1.
                    RowDefinition vDefRow = new RowDefinition();
                    ((Grid)xGridControle.Children[6]).RowDefinitions.Add(vDefRow);

                    //Criar Grid para Exibir cada Loja e Quantidades
                    Grid vGridEstoque = new Grid();

                    //Define a Cor de Fundo da Loja

                    SolidColorBrush vBackColor = (SolidColorBrush)this.FindResource("Terciaria_Background");

                    //Define a Cor de Fundo para os Controles das Lojas
                    if (vEstoque.Rows.IndexOf(vRow) % 2 == 0)
                    {
                        // Rows.IndexOf gives the row's position, so stores alternate shades.
                        // Positions 0, 2 and 4 get brightness -0.25, and 1, 3 and 5 get -0.3, both
                        // after -10 saturation, which stripes the list.
                        vBackColor = new SolidColorBrush(Configuracoes.Cor_Terminal.AdicionarBrightness(Configuracoes.Cor_Terminal.AdicionarSaturation(vBackColor.Color, -10m), -0.25m));
                    }
                    else
                    {
                        vBackColor = new SolidColorBrush(Configuracoes.Cor_Terminal.AdicionarBrightness(Configuracoes.Cor_Terminal.AdicionarSaturation(vBackColor.Color, -10m), -0.3m));
                    }

                    vGridEstoque.Background = vBackColor;
                    
                    // Inner layout of one Auto row and two columns: the store name takes the
                    // remaining width, and the quantity column sizes to its text.
                    RowDefinition vDefRowLoja = new RowDefinition();
                    vDefRowLoja.Height = GridLength.Auto;
                    vGridEstoque.RowDefinitions.Add(vDefRowLoja);

                    ColumnDefinition vDefColLoja = new ColumnDefinition();
                    vDefColLoja.Width = new GridLength(1, GridUnitType.Star);
                    vGridEstoque.ColumnDefinitions.Add(vDefColLoja);

                    ColumnDefinition vDefColLojaQtde = new ColumnDefinition();
                    vDefColLojaQtde.Width = GridLength.Auto;
                    vGridEstoque.ColumnDefinitions.Add(vDefColLojaQtde);

                    Label vLblLoja = new Label();
                    vLblLoja.FontSize = 17;
                    vLblLoja.FontWeight = FontWeights.Bold;
                    // Reads as the store id, a dash and the fant column, for example 3 - Centro.
                    vLblLoja.Content = $"{ Converte.CInt(vRow["idLoja"])} - { Converte.CString(vRow["fant"]) }";
                    // Alpha 230 of 255 gives white text at about 90% opacity.
                    vLblLoja.Foreground = new SolidColorBrush(Color.FromArgb(230, 255, 255, 255));

                    TextBlock vTxtQtde = new TextBlock();
                    vTxtQtde.FontSize = 17;
                    vTxtQtde.Inlines.Add(new Run("Qtde: "));
                    // The quantity uses Configuracoes.CasasQtde decimals. With CasasQtde 3 the
                    // format string is F3, so a saldo of 12.5 shows with three decimals, as 12.500
                    // (separator per current culture).
                    vTxtQtde.Inlines.Add(new Bold(new Run($"{ Converte.CDecimal(vRow["qSaldo"], 4).ToString($"F{ Configuracoes.CasasQtde}")}")));
                    vTxtQtde.Foreground = new SolidColorBrush(Color.FromArgb(230, 255, 255, 255));
                    vTxtQtde.VerticalAlignment = VerticalAlignment.Center;
                    vTxtQtde.Margin = new Thickness(0, 0, 10, 0);

                    vGridEstoque.Children.Add(vLblLoja);
                    vGridEstoque.Children.Add(vTxtQtde);

                    Grid.SetRow(vLblLoja, 0);
                    Grid.SetRow(vTxtQtde, 0);
                    
                    Grid.SetColumn(vLblLoja, 0);
                    Grid.SetColumn(vTxtQtde, 1);

                    ((Grid)xGridControle.Children[6]).Children.Add(vGridEstoque);

                    Grid.SetRow(vGridEstoque, ((Grid)xGridControle.Children[6]).RowDefinitions.Count - 1);
                    Grid.SetColumn(vGridEstoque, 0);
                }
            }
            catch
            {
                ((Grid)xGridControle.Children[6]).Children.Clear();
                // Clears again because the exception may come after some store rows were already
                // added, then shows the failure message in the card.
                Registro_LimparGridEstoque((Grid)xGridControle.Children[6], "Não foi possível realizar a Consulta do Estoque");
            }
            finally
            {
                Configuracoes.OcultarCarregando();
            }
        }

        /// <summary>
        /// Builds a 150px-high category tile whose content is a Grid holding a single TextBlock.
        /// sfButtonCat_Click reads that TextBlock as Children[0] of the content and uses its Text,
        /// so this content structure must stay as is.
        /// </summary>
        private Button RetornaCategoria(string xDescCategoria)
        {
            Button vBtnProd = new Button();
            vBtnProd.Click += new RoutedEventHandler(sfButtonCat_Click);
            vBtnProd.Focusable = false;
            vBtnProd.Tag = GridControles;
            vBtnProd.Background = (SolidColorBrush)this.FindResource("Terciaria_Background");
            vBtnProd.Margin = new Thickness(0, 0, 0, 0);
            vBtnProd.Padding = new Thickness(0);
            vBtnProd.Template = (ControlTemplate)this.FindResource("BotaoPadrao");
            vBtnProd.OverridesDefaultStyle = true;
            vBtnProd.Height = 150;
            vBtnProd.BorderBrush = (SolidColorBrush)(new BrushConverter().ConvertFrom("#00FFFFFF"));
            vBtnProd.BorderThickness = new Thickness(2);
            vBtnProd.Cursor = Cursors.Hand;
            vBtnProd.HorizontalContentAlignment = HorizontalAlignment.Stretch;
            vBtnProd.VerticalContentAlignment = VerticalAlignment.Stretch;

            Grid vGridCategoria = new Grid();
            // A margin of -1 lets the content Grid extend one pixel past the button's content area
            // on each side.
            vGridCategoria.Margin = new Thickness(-1);

            RowDefinition vRowCategoria = new RowDefinition();
            vRowCategoria.Height = new GridLength(1, GridUnitType.Star);
            vGridCategoria.RowDefinitions.Add(vRowCategoria);

            ColumnDefinition vColCategoria = new ColumnDefinition();
            vColCategoria.Width = new GridLength(1, GridUnitType.Star);
            vGridCategoria.ColumnDefinitions.Add(vColCategoria);

            TextBlock vTxtCategoria = new TextBlock();
            vTxtCategoria.Text = xDescCategoria;
            vTxtCategoria.Tag = xDescCategoria;
            vTxtCategoria.Foreground = (SolidColorBrush)this.FindResource("Terciaria_DestaqueForeColor");
            // No wrapping plus character ellipsis keeps a long description on one line, cut with
            // an ellipsis.
            vTxtCategoria.TextWrapping = TextWrapping.NoWrap;
            vTxtCategoria.FontSize = 28;
            vTxtCategoria.Margin = new Thickness(10, 0, 10, 0);
            vTxtCategoria.VerticalAlignment = VerticalAlignment.Center;
            vTxtCategoria.TextAlignment = TextAlignment.Center;
            vTxtCategoria.TextTrimming = TextTrimming.CharacterEllipsis;

            vGridCategoria.Children.Add(vTxtCategoria);
            
            Grid.SetRow(vTxtCategoria, 0);
            Grid.SetColumn(vTxtCategoria, 0);

            vBtnProd.Content = vGridCategoria;
            return vBtnProd;
        }

        /// <summary>
        /// Same tile as RetornaCategoria, but wired to sfButtonSub_Click, which reads Children[0]
        /// of the content Grid for the subcategory text.
        /// </summary>
        private Button RetornaSubCategoria(string xDescSubCategoria)
        {
            Button vBtnProd = new Button();
            vBtnProd.Click += new RoutedEventHandler(sfButtonSub_Click);
            vBtnProd.Focusable = false;
            vBtnProd.Tag = GridControles;
            vBtnProd.Background = (SolidColorBrush)this.FindResource("Terciaria_Background");
            vBtnProd.Margin = new Thickness(0, 0, 0, 0);
            vBtnProd.Padding = new Thickness(0);
            vBtnProd.Template = (ControlTemplate)this.FindResource("BotaoPadrao");
            vBtnProd.OverridesDefaultStyle = true;
            vBtnProd.Height = 150;
            vBtnProd.BorderBrush = (SolidColorBrush)(new BrushConverter().ConvertFrom("#00FFFFFF"));
            vBtnProd.BorderThickness = new Thickness(2);
            vBtnProd.Cursor = Cursors.Hand;
            vBtnProd.HorizontalContentAlignment = HorizontalAlignment.Stretch;
            vBtnProd.VerticalContentAlignment = VerticalAlignment.Stretch;

            Grid vGridProduto = new Grid();
            vGridProduto.Margin = new Thickness(-1);

            RowDefinition vRowProduto = new RowDefinition();
            vRowProduto.Height = new GridLength(1, GridUnitType.Star);
            vGridProduto.RowDefinitions.Add(vRowProduto);

            ColumnDefinition vColProduto = new ColumnDefinition();
            vColProduto.Width = new GridLength(1, GridUnitType.Star);
            vGridProduto.ColumnDefinitions.Add(vColProduto);

            TextBlock vTxtSubCategoria = new TextBlock();
            vTxtSubCategoria.Tag = xDescSubCategoria;
            vTxtSubCategoria.Text = xDescSubCategoria;
            vTxtSubCategoria.Foreground = (SolidColorBrush)this.FindResource("Terciaria_DestaqueForeColor");
            vTxtSubCategoria.TextWrapping = TextWrapping.NoWrap;
            vTxtSubCategoria.TextAlignment = TextAlignment.Center;
            vTxtSubCategoria.FontSize = 28;
            vTxtSubCategoria.Margin = new Thickness(10, 0, 10, 0);
            vTxtSubCategoria.VerticalAlignment = VerticalAlignment.Center;
            vTxtSubCategoria.TextTrimming = TextTrimming.CharacterEllipsis;

            vGridProduto.Children.Add(vTxtSubCategoria);

            Grid.SetRow(vTxtSubCategoria, 0);
            Grid.SetColumn(vTxtSubCategoria, 0);

            vBtnProd.Content = vGridProduto;
            return vBtnProd;
        }

        /// <summary>
        /// Builds one product card. The child order in the inner Grid is relied on elsewhere: 0 is
        /// a hidden TextBlock carrying the product id in Tag, 1 is the code TextBlock whose Tag
        /// holds the code string, and 6 is the empty stock Grid filled by Registro_CarregarEstoque.
        /// The optional location text and photo are added after these, so those indices stay fixed.
        /// xDescLocal and xCodProduto must be non-null, since Length and Replace are called on
        /// them.
        /// </summary>
        private Button RetornaProduto(int xIdProduto, string xCodProduto, string xDescProduto, string xUCom, decimal xVUnCom, string xDescLocal)
        {
            // The element Name is BrdProd plus the code with hyphens removed, because a hyphen is
            // not allowed in a WPF element name; code ABC-12 yields BrdProdABC12.
            Button vBtnProd = new Button()
            {
                Name = $"BrdProd{ xCodProduto.ToString().Replace("-", "")}",
                Focusable = false,
                Background = (SolidColorBrush)this.FindResource("Terciaria_Background"),
                Margin = new Thickness(0, 0, 10, 10),
                Padding = new Thickness(0, 0, 0, 0),
                Tag = GridControles,
                MinHeight = 80,
                Template = (ControlTemplate)this.FindResource("BotaoPadrao"),
                OverridesDefaultStyle = true,
                BorderBrush = (SolidColorBrush)(new BrushConverter().ConvertFrom("#00FFFFFF")),
                BorderThickness = new Thickness(0),
                ToolTip = "Clique para Selecionar este Produto",
                Cursor = Cursors.Hand,
                HorizontalContentAlignment = HorizontalAlignment.Stretch,
                VerticalContentAlignment = VerticalAlignment.Stretch
            };

            vBtnProd.Click += new RoutedEventHandler(sfButtonProd_Click);

            Grid vGridControle = new Grid();
            vGridControle.Margin = new Thickness(-1);
            vGridControle.ShowGridLines = false;

            // Invisible carrier for the id; sfButtonProd_Click reads its Tag as Children[0].
            TextBlock vTxtId = new TextBlock();
            vTxtId.Tag = xIdProduto;
            vTxtId.Name = "txtId";
            vTxtId.Visibility = Visibility.Collapsed;
            vGridControle.Children.Add(vTxtId);

            TextBlock vTxtCodigo = new TextBlock();
            vTxtCodigo.Tag = xCodProduto;
            vTxtCodigo.Inlines.Add("Codigo: ");
            vTxtCodigo.Inlines.Add(new Bold(new Run(xCodProduto.ToString())));
            // Tag is assigned twice; this second value, the code as a string, is what the click,
            // stock and Ctrl handlers read from Children[1].
            vTxtCodigo.Tag = xCodProduto.ToString();
            vTxtCodigo.FontSize = 26;
            vTxtCodigo.Name = "TxtCod";
            vTxtCodigo.Foreground = (SolidColorBrush)this.FindResource("Terciaria_DestaqueForeColor");
            vTxtCodigo.Margin = new Thickness(10, 0, 0, 0);
            vTxtCodigo.VerticalAlignment = VerticalAlignment.Bottom;
            vTxtCodigo.TextWrapping = TextWrapping.NoWrap;
            vTxtCodigo.TextTrimming = TextTrimming.CharacterEllipsis;

            vGridControle.Children.Add(vTxtCodigo);

            TextBlock vTxtDescricao = new TextBlock();
            vTxtDescricao.Text = xDescProduto.ToString();
            vTxtDescricao.FontSize = 19;
            vTxtDescricao.Foreground = (SolidColorBrush)this.FindResource("Terciaria_ForeColor");
            vTxtDescricao.Margin = new Thickness(10, 0, 0, 0);
            vTxtDescricao.TextWrapping = TextWrapping.Wrap;
            vTxtDescricao.VerticalAlignment = VerticalAlignment.Top;
            vGridControle.Children.Add(vTxtDescricao);
            
            TextBlock vTxtValor = new TextBlock();
            vTxtValor.Text = Configuracoes.RetornaValor(xVUnCom);
            vTxtValor.TextWrapping = TextWrapping.NoWrap;
            vTxtValor.FontSize = 26;
            vTxtValor.FontWeight = FontWeights.Bold;
            vTxtValor.Foreground = (SolidColorBrush)this.FindResource("Terciaria_ForeColor");
            vTxtValor.Margin = new Thickness(0, 0, 10, 0);
            vTxtValor.TextWrapping = TextWrapping.NoWrap;
            vTxtValor.TextTrimming = TextTrimming.CharacterEllipsis;
            vTxtValor.TextAlignment = TextAlignment.Right;
            vTxtValor.VerticalAlignment = VerticalAlignment.Bottom;
            vGridControle.Children.Add(vTxtValor);

            TextBlock vTxtUnidade = new TextBlock();
            vTxtUnidade.Text = xUCom.ToString();
            vTxtUnidade.FontSize = 19;
            vTxtUnidade.Margin = new Thickness(10, 0, 20, 0);
            vTxtUnidade.Foreground = (SolidColorBrush)this.FindResource("Terciaria_ForeColor");
            vTxtUnidade.TextWrapping = TextWrapping.NoWrap;
            vTxtUnidade.TextTrimming = TextTrimming.CharacterEllipsis;
            vTxtUnidade.TextAlignment = TextAlignment.Right;
            vTxtUnidade.VerticalAlignment = VerticalAlignment.Bottom;
            vGridControle.Children.Add(vTxtUnidade);

            Button vBtnEstoque = new Button();
            Image imgEstoque = new Image();
            imgEstoque.Margin = new Thickness(0, 0, 0, 0);
            imgEstoque.VerticalAlignment = VerticalAlignment.Center;
            imgEstoque.Loaded += Configuracoes.Cor_Terminal.ImageTerciaria_Loaded;
            imgEstoque.Width = 32;
            imgEstoque.Height = 32;
            imgEstoque.HorizontalAlignment = HorizontalAlignment.Center;
            imgEstoque.Source = new BitmapImage(new Uri("pack://application:,,,/Images/Estoque.png"));
            vBtnEstoque.Content = imgEstoque;
            vBtnEstoque.Padding = new Thickness(0);
            vBtnEstoque.FontSize = 15;
            vBtnEstoque.Opacity = .90;
            vBtnEstoque.ToolTip = "Consultar Quantidade em Estoque (Retaguarda Online)";
            vBtnEstoque.Focusable = false;
            vBtnEstoque.Width = 70;
            vBtnEstoque.Margin = new Thickness(1);
            // Takes its template from BtnRefEstoque, an element declared in the markup, rather
            // than from a resource lookup.
            vBtnEstoque.Template = BtnRefEstoque.Template;

            SolidColorBrush vBackColor = (SolidColorBrush)this.FindResource("Terciaria_Background");
            vBackColor = new SolidColorBrush(Configuracoes.Cor_Terminal.AdicionarBrightness(Configuracoes.Cor_Terminal.AdicionarSaturation(vBackColor.Color, -10m), -0.3m));
            vBtnEstoque.Background = vBackColor;

            vBtnEstoque.BorderThickness = new Thickness(0);
            vBtnEstoque.VerticalContentAlignment = VerticalAlignment.Center;
            vBtnEstoque.HorizontalContentAlignment = HorizontalAlignment.Center;
            vBtnEstoque.Foreground = (SolidColorBrush)this.FindResource("Terciaria_ImageColor");
            vBtnEstoque.Visibility = Visibility.Visible;
            vBtnEstoque.Click += new RoutedEventHandler(BtnEstoque_Click);

            vGridControle.Children.Add(vBtnEstoque);

            // Empty stock Grid, the seventh child (index 6); Registro_CarregarEstoque finds it by
            // that index.
            Grid vGridEstoque = new Grid();
            vGridControle.Children.Add(vGridEstoque);

            // Column 5 is beyond the five columns defined below (0 to 4), so the Grid puts the
            // button in the last one, column 4. RowSpan 4 covers every row above the stock row
            // when there is no location.
            Grid.SetColumn(vBtnEstoque, 5);
            Grid.SetRow(vBtnEstoque, 0);
            Grid.SetRowSpan(vBtnEstoque, 4);

            // Row layout: 0 is a 5px spacer, 1 holds code, unit and price, and 2 holds the
            // description and takes the remaining height. An optional Auto row 3 for the location
            // follows, then a 5px spacer and a final Auto row for the stock grid.
            RowDefinition vRow1 = new RowDefinition();
            vRow1.Height = new GridLength(5);
            vGridControle.RowDefinitions.Add(vRow1);

            RowDefinition vRow2 = new RowDefinition();
            vRow2.Height = GridLength.Auto;
            vGridControle.RowDefinitions.Add(vRow2);

            RowDefinition vRow3 = new RowDefinition();
            vRow3.Height = new GridLength(1, GridUnitType.Star);
            vGridControle.RowDefinitions.Add(vRow3);

            //Caso o Produto possua Localização, exibe a Localização no Depósito
            if (xDescLocal.Length > 0)
            {
                // With a location the rows run 0 to 5 instead of 0 to 4, so the stock button's
                // span grows from 4 to 5 and still reaches the row just above the stock grid.
                RowDefinition vRow4 = new RowDefinition();
                vRow4.Height = GridLength.Auto;
                vGridControle.RowDefinitions.Add(vRow4);

                TextBlock vTxtLocalizacao = new TextBlock();
                vTxtLocalizacao.Text = $"Localização: {xDescLocal.ToString()}";
                vTxtLocalizacao.FontSize = 15;
                vTxtLocalizacao.FontStyle = FontStyles.Italic;
                vTxtLocalizacao.Foreground = (SolidColorBrush)this.FindResource("Terciaria_DestaqueForeColor");
                vTxtLocalizacao.Margin = new Thickness(20, 0, 5, 0);
                vTxtLocalizacao.TextWrapping = TextWrapping.Wrap;
                vTxtLocalizacao.VerticalAlignment = VerticalAlignment.Top;
                vGridControle.Children.Add(vTxtLocalizacao);

                Grid.SetRow(vTxtLocalizacao, 3);
                Grid.SetColumn(vTxtLocalizacao, 0);
                // Spans columns 0 to 2, below the photo, code and unit.
                Grid.SetColumnSpan(vTxtLocalizacao, 3);

                Grid.SetRowSpan(vBtnEstoque, 5);
            }

            // The photo is optional; when RetornaFotoProduto returns null, column 0 has no content
            // and its Auto width collapses to zero.
            BitmapImage vImg = Configuracoes.RetornaFotoProduto(xCodProduto.ToString());

            if (vImg != null)
            {
                Image vImgControle = new Image();
                vImgControle.Margin = new Thickness(10, 0, 10, 0);
                vImgControle.VerticalAlignment = VerticalAlignment.Center;
                vImgControle.Width = 70;
                vImgControle.Height = 70;
                vImgControle.HorizontalAlignment = HorizontalAlignment.Center;
                vImgControle.Source = vImg;

                vGridControle.Children.Add(vImgControle);

                Grid.SetColumn(vImgControle, 0);
                Grid.SetRow(vImgControle, 0);

                // The span matches the stock button's: 5 rows with a location and 4 without.
                if (xDescLocal.Length > 0){
                    Grid.SetRowSpan(vImgControle, 5);
                }else{
                    Grid.SetRowSpan(vImgControle, 4);
                }

            }

            RowDefinition vRow5 = new RowDefinition();
            vRow5.Height = new GridLength(5);
            vGridControle.RowDefinitions.Add(vRow5);

            RowDefinition vRow6 = new RowDefinition();
            vRow6.Height = GridLength.Auto;
            vGridControle.RowDefinitions.Add(vRow6);

            // Column 0 (Auto) holds the photo, 1 (Star) the code and description, 2 the unit, 3
            // the price and 4 the stock button.
            ColumnDefinition vCol1 = new ColumnDefinition();
            vCol1.Width = GridLength.Auto;
            ColumnDefinition vCol2 = new ColumnDefinition();
            vCol2.Width = new GridLength(1, GridUnitType.Star);
            ColumnDefinition vCol3 = new ColumnDefinition();
            vCol3.Width = GridLength.Auto;
            ColumnDefinition vCol4 = new ColumnDefinition();
            vCol4.Width = GridLength.Auto;
            ColumnDefinition vCol5 = new ColumnDefinition();
            vCol5.Width = GridLength.Auto;

            vGridControle.ColumnDefinitions.Add(vCol1);
            vGridControle.ColumnDefinitions.Add(vCol2);
            vGridControle.ColumnDefinitions.Add(vCol3);
            vGridControle.ColumnDefinitions.Add(vCol4);
            vGridControle.ColumnDefinitions.Add(vCol5);

            Grid.SetRow(vTxtCodigo, 1);
            Grid.SetRow(vTxtValor, 1);
            Grid.SetRow(vTxtUnidade, 1);

            // The stock grid always takes the last row: index 4 without a location and 5 with one.
            Grid.SetRow(vGridEstoque, vGridControle.RowDefinitions.Count - 1);
            
            Grid.SetRow(vTxtDescricao, 2);

            Grid.SetColumn(vTxtCodigo, 1);
            Grid.SetColumn(vTxtDescricao, 1);
            Grid.SetColumn(vTxtUnidade, 2);
            Grid.SetColumn(vTxtValor, 3);

            Grid.SetColumn(vGridEstoque, 0);
            // The second SetColumnSpan overrides the first, so the stock grid spans columns 0 to
            // 3.
            Grid.SetColumnSpan(vGridEstoque, 5);
            Grid.SetColumnSpan(vGridEstoque, 4);

            vBtnProd.Content = vGridControle;

            return vBtnProd;
        }

        #endregion

        #region Localiza Categorias, Subcategorias e Produtos
        /// <summary>
        /// Loads the top level. Clearing both level fields is what marks the control as showing
        /// categories for Enter, back and resize handling. A service error code of 1 or a null
        /// table shows the service's own message and returns. An empty table shows a message tile.
        /// Any exception hides the loading indicator and shows a generic error owned by this
        /// control's window.
        /// </summary>
        public void Registro_LocalizarCategoria()
        {
            Configuracoes.MostrarCarregando("Buscando Categorias", "Reunindo Informações sobre as Categorias cadastradas na Retaguarda");

            try
            {
                string vMsg = string.Empty;
                int vCodMsg = 0;

                txtTitulo.Text = "Selecione uma Categoria";
                txtCategoria.Text = string.Empty;
                txtSubCategoria.Text = string.Empty;

                BasicHttpBinding vBinding = new BasicHttpBinding();
                vBinding.SendTimeout = new TimeSpan(1, 0, 0);
                vBinding.ReceiveTimeout = new TimeSpan(1, 0, 0);
                vBinding.MaxReceivedMessageSize = Int32.MaxValue;
                vBinding.MaxBufferSize = Int32.MaxValue;

                EndpointAddress vEndPoint = new EndpointAddress(Configuracoes.TerminalServer);

                wsTerminalServer.TerminalClient ws = new wsTerminalServer.TerminalClient(vBinding, vEndPoint);
                ws.ClientCredentials.Windows.AllowedImpersonationLevel = System.Security.Principal.TokenImpersonationLevel.Anonymous;

                DataTable vTb = ws.LocalizarProdutoCategoria(out vMsg, out vCodMsg, Configuracoes.Usuario, string.Empty);

                // An error code of 1 or no table at all is reported with the service's text; an
                // empty table is only a not-found case, handled next.
                if (vCodMsg == 1 || vTb == null)
                {
                    Configuracoes.MostrarMensagem("Pesquisar Categorias", vMsg, Mensagem.TpMensagem.Alerta, new string[] { "Ok" }, "Ok");
                    return;
                }

                if (vTb.Rows.Count == 0)
                {
                    Registro_LimparGrid("Nenhuma Categoria foi Encontrada");
                    Registro_OrganizarGrid(250);
                    return;
                }

                int vIndice = 0;
                // Placeholder only; it is always replaced by the first tile, because the table has
                // at least one row at this point.
                Button vBtnFocus = new Button();
                GridControles.Children.Clear();

                foreach (DataRow vRow in vTb.Rows)
                {
                    // Tiles are created in table order, so the first row's category becomes the
                    // initial current item.
                    Button vBtnProd = RetornaCategoria(Converte.CString(vRow["pro_descCategoria"]));

                    if (vIndice == 0)
                    {
                        vBtnFocus = vBtnProd;
                    }

                    GridControles.Children.Add(vBtnProd);
                    vIndice++;
                }

                // When TelaPrincipal is 1 the back button is hidden at the top level; the
                // subcategory and product loaders show it again under the same condition.
                if (Configuracoes.TelaPrincipal == 1)
                {
                    BtnVoltar.Visibility = Visibility.Collapsed;
                }

                // The first tile becomes the current item that Enter acts on.
                GridControles.Tag = vBtnFocus;

                // 250 is the minimum tile width used to work out the column count.
                Registro_OrganizarGrid(250);
                Configuracoes.Grid_Terminal.AdicionaFocusRegistro(ScrollControles, GridControles, vBtnFocus, true, this);

                Configuracoes.OcultarCarregando();
            }
            catch (Exception)
            {
                Configuracoes.OcultarCarregando();
                Configuracoes.MostrarMensagem("Pesquisar Categorias", "Não foi possível realizar a Pesquisa de Categorias", Mensagem.TpMensagem.Erro, new string[] { "OK" }, "OK", Window.GetWindow(this));
            }

        }

        /// <summary>
        /// Second level. Setting txtCategoria and clearing txtSubCategoria before the call marks
        /// the control as showing subcategories. Tiles come from the pro_descSubcategoria column
        /// and click through to Registro_LocalizarProdutos. The error, empty and exception paths
        /// mirror Registro_LocalizarCategoria.
        /// </summary>
        private void Registro_LocalizarSubcategoria(string xDescCategoria)
        {
            Configuracoes.MostrarCarregando("Buscando Subcategorias", "Reunindo Informações sobre as Subcategorias cadastradas na Retaguarda");

            try
            {
                string vMsg = string.Empty;
                int vCodMsg = 0;

                txtCategoria.Text = xDescCategoria;
                txtTitulo.Text = xDescCategoria;
                txtSubCategoria.Text = string.Empty;

                if (Configuracoes.TelaPrincipal == 1)
                {
                    BtnVoltar.Visibility = Visibility.Visible;
                }

                BasicHttpBinding vBinding = new BasicHttpBinding();
                vBinding.SendTimeout = new TimeSpan(1, 0, 0);
                vBinding.ReceiveTimeout = new TimeSpan(1, 0, 0);
                vBinding.MaxReceivedMessageSize = Int32.MaxValue;
                vBinding.MaxBufferSize = Int32.MaxValue;

                EndpointAddress vEndPoint = new EndpointAddress(Configuracoes.TerminalServer);

                wsTerminalServer.TerminalClient ws = new wsTerminalServer.TerminalClient(vBinding, vEndPoint);
                ws.ClientCredentials.Windows.AllowedImpersonationLevel = System.Security.Principal.TokenImpersonationLevel.Anonymous;

                DataTable vTb = ws.LocalizarProdutoSubCategoria(out vMsg, out vCodMsg, Configuracoes.Usuario, xDescCategoria, string.Empty);

                if (vCodMsg == 1 || vTb == null)
                {
                    Configuracoes.MostrarMensagem("Pesquisar Subcategorias", vMsg, Mensagem.TpMensagem.Alerta, new string[] { "Ok" }, "Ok");
                    return;
                }

                if (vTb.Rows.Count == 0)
                {
                    Registro_LimparGrid("Nenhuma Subcategoria foi Encontrada");
                    Registro_OrganizarGrid(250);
                    return;
                }

                int vIndice = 0;
                Button vBtnFocus = new Button();
                GridControles.Children.Clear();

                foreach (DataRow vRow in vTb.Rows)
                {
                    Button vBtnProd = RetornaSubCategoria(Converte.CString(vRow["pro_descSubcategoria"]));

                    if (vIndice == 0)
                    {
                        vBtnFocus = vBtnProd;
                    }

                    GridControles.Children.Add(vBtnProd);
                    vIndice++;
                }

                GridControles.Tag = vBtnFocus;

                Registro_OrganizarGrid(250);
                Configuracoes.Grid_Terminal.AdicionaFocusRegistro(ScrollControles, GridControles, vBtnFocus, true, this);

                Configuracoes.OcultarCarregando();
            }
            catch (Exception)
            {
                Configuracoes.OcultarCarregando();
                Configuracoes.MostrarMensagem("Pesquisar Subcategorias", "Não foi possível realizar a Pesquisa de Subcategorias", Mensagem.TpMensagem.Erro, new string[] { "OK" }, "OK", Window.GetWindow(this));
            }
            
        }

        /// <summary>
        /// Third level. The category comes from txtCategoria.Text, so
        /// Registro_LocalizarSubcategoria must have run first, and setting txtSubCategoria marks
        /// the product level. Cards use a 500 minimum width, the same value UserControl_SizeChanged
        /// uses at this level.
        /// </summary>
        private void Registro_LocalizarProdutos(string xDescSubcategoria)
        {
            Configuracoes.MostrarCarregando("Buscando Produtos", "Reunindo Informações sobre os Produtos cadastrados na Retaguarda");

            try
            {
                string vMsg = string.Empty;
                int vCodMsg = 0;

                // The title reads as the category, a dash and the subcategory.
                txtTitulo.Text = $"{ txtCategoria.Text } - { xDescSubcategoria }";
                txtSubCategoria.Text = xDescSubcategoria;

                if (Configuracoes.TelaPrincipal == 1)
                {
                    BtnVoltar.Visibility = Visibility.Visible;
                }

                BasicHttpBinding vBinding = new BasicHttpBinding();
                vBinding.SendTimeout = new TimeSpan(1, 0, 0);
                vBinding.ReceiveTimeout = new TimeSpan(1, 0, 0);
                vBinding.MaxReceivedMessageSize = Int32.MaxValue;
                vBinding.MaxBufferSize = Int32.MaxValue;

                EndpointAddress vEndPoint = new EndpointAddress(Configuracoes.TerminalServer);

                wsTerminalServer.TerminalClient ws = new wsTerminalServer.TerminalClient(vBinding, vEndPoint);
                ws.ClientCredentials.Windows.AllowedImpersonationLevel = System.Security.Principal.TokenImpersonationLevel.Anonymous;

                DataTable vTb = ws.LocalizarProduto(out vMsg, out vCodMsg, Configuracoes.Usuario, txtCategoria.Text.ToString(), xDescSubcategoria, Configuracoes.FormatarCodigoLocalizar(string.Empty, IdTabela), string.Empty, string.Empty);

                // Here only the error code decides the alert; a null table falls through to the
                // not-found tile instead of being treated as an error.
                if (vCodMsg == 1)
                {
                    Configuracoes.MostrarMensagem("Localizar Pedido", vMsg, Mensagem.TpMensagem.Alerta, new string[] { "Ok" }, "Ok");
                    return;
                }
                else if (vTb == null || vTb.Rows.Count == 0)
                {
                    Registro_LimparGrid("Nenhum Produto foi Encontrado");
                    Registro_OrganizarGrid(250);
                    return;
                }

                int vIndice = 0;
                Button vBtnFocus = new Button();
                GridControles.Children.Clear();

                foreach (DataRow vRow in vTb.Rows)
                {

                    int vIDTb = 0;

                    // An id that Converte.CInt cannot convert leaves vIDTb at 0 rather than
                    // dropping the row; that 0 then travels to onRegistro_AdicionarProduto.
                    try
                    {
                        vIDTb = Converte.CInt(vRow["pro_idProduto"]);
                    }
                    catch { }

                    Button vBtnProd = RetornaProduto
                    (
                        vIDTb, Converte.CString(vRow["pro_codProduto"]), Converte.CString(vRow["pro_descProduto"]), 
                        Converte.CString(vRow["pro_uCom"]), Converte.CDecimal(vRow["pro_vUnCom"], 2),
                        Converte.CString(vRow["pro_descLocal"])
                    );
                       
                    if (vIndice == 0)
                    {
                        vBtnFocus = vBtnProd;
                    }

                    GridControles.Children.Add(vBtnProd);
                    vIndice++;
                }

                GridControles.Tag = vBtnFocus;

                Registro_OrganizarGrid(500);
                Configuracoes.Grid_Terminal.AdicionaFocusRegistro(ScrollControles, GridControles, vBtnFocus, true, this);

                Configuracoes.OcultarCarregando();
            }
            catch (Exception)
            {
                Configuracoes.OcultarCarregando();
                Configuracoes.MostrarMensagem("Pesquisar Produtos", "Não foi possível realizar a Pesquisa de Produtos", Mensagem.TpMensagem.Erro, new string[] { "OK" }, "OK", Window.GetWindow(this));
            }
            
        }
        #endregion

        /// <summary>
        /// Lays out GridControles' children row by row in equal-width columns. Columns are
        /// floor(ActualWidth / xTamanho), capped at the child count and at least 1; rows are the
        /// ceiling of children divided by columns. Example: ActualWidth 1100 and xTamanho 250 give
        /// 4.4, so 4 columns. Ten tiles give 10 / 4 = 2 by integer division, plus 1 for the
        /// remainder of 2, so 3 Auto rows, with the last row holding 2 tiles.
        /// </summary>
        private void Registro_OrganizarGrid(int xTamanho = 250)
        {
            //Define a Quantidade minima de Colunas para preencher o Grid
            double vTmpColMin = GridControles.ActualWidth / xTamanho;

            GridControles.ColumnDefinitions.Clear();
            GridControles.RowDefinitions.Clear();

            int vColMin = Converte.CInt(Math.Floor(vTmpColMin));

            //Se a Quantidade de Colunas ultrapassar a Quantidade de Itens, a Quantidade de Colunas será a Quantidade de Itens
            if (vColMin > GridControles.Children.Count)
            {
                vColMin = GridControles.Children.Count;
            }

            // Reached when the width is less than one tile or there are no children; keeping one
            // column stops the division and modulo below from dividing by zero.
            if(vColMin <= 0)
            {
                vColMin = 1;
            }

            //Cria as Colunas com base na Quantidade Mínima de Colunas
            for (int i = 0; i < vColMin; i++)
            {
                ColumnDefinition vDef = new ColumnDefinition();
                vDef.Width = new GridLength(1, GridUnitType.Star);

                GridControles.ColumnDefinitions.Add(vDef);
            }

            int vLimitItens = GridControles.Children.Count;

            //Calcula a Quantidade de Linhas com base na Quantidade de Colunas
            int vQtdeLinhas = Converte.CInt(Math.Floor(Converte.CDecimal(vLimitItens / vColMin, 0)));

            //Caso a Divisão de Itens pelas Colunas não seja exata, calcula a Quantidade de Linhas Restantes
            if (vLimitItens % vColMin > 0)
            {
                vQtdeLinhas++;
            }

            // With no children the division yields 0 rows, so at least one row is kept.
            if(vQtdeLinhas <= 0)
            {
                vQtdeLinhas = 1;
            }

            //Cria as Linhas com base na Quantidade de Linhas calculada
            for (int i = 0; i < vQtdeLinhas; i++)
            {
                RowDefinition vDef = new RowDefinition();
                vDef.Height = GridLength.Auto;

                GridControles.RowDefinitions.Add(vDef);
            }

            //Adiciona os Componentes
            int vCol = 0;
            int vRow = 0;
            // Children are cast to Control, so only Control elements may sit in GridControles;
            // every builder here adds Buttons.
            foreach (Control vControles in GridControles.Children)
            {
                //Caso Coluna seja maior que a Quantidade de Colunas, ir para próxima Linha
                if (vCol >= vColMin)
                {
                    vCol = 0;
                    vRow++;
                }

                Grid.SetColumn(vControles, vCol);
                Grid.SetRow(vControles, vRow);

                vCol++;

            }

        }
        #endregion

        public GradeProdutos()
        {
            InitializeComponent();

            Configuracoes.Cor_Terminal.InicializarCores(this);
            
            // Categories load during construction, when ActualWidth is still 0, so the first
            // layout is a single column until a SizeChanged event runs Registro_OrganizarGrid
            // again.
            Registro_LocalizarCategoria();

            ImgVoltar.Loaded += Configuracoes.Cor_Terminal.ImageTerciaria_Loaded;
        }

        #region CLICKS BOTÕES PRODUTO, SUBCATEGORIA, CATEGORIA E OUTROS 

        /// <summary>
        /// Reads the description from the tile's first TextBlock and opens that category's
        /// subcategories. Control_KeyDown also calls it, with the current tile as sender and null
        /// event args, so it must not use e.
        /// </summary>
        private void sfButtonCat_Click(object sender, RoutedEventArgs e)
        {
            Grid vGrid = (Grid)((Button)sender).Content;

            TextBlock vTXT = (TextBlock)vGrid.Children[0];

            int vIdTabela = Converte.CInt(vTXT.Tag);
            string xDescCategoria = Converte.CString(vTXT.Text);

            Registro_LocalizarSubcategoria(xDescCategoria);
        }

        /// <summary>
        /// Reads the subcategory text from the tile's first TextBlock and loads its products; like
        /// the category handler, it is also called from Enter with null event args.
        /// </summary>
        private void sfButtonSub_Click(object sender, RoutedEventArgs e)
        {
            Grid vGrid = (Grid)((Button)sender).Content;

            TextBlock vTXT = (TextBlock)vGrid.Children[0];

            int vIdTabela = Converte.CInt(vTXT.Tag);
            string xDescSubcategoria = Converte.CString(vTXT.Text);

            Registro_LocalizarProdutos(xDescSubcategoria);
        }

        /// <summary>
        /// The id comes from the hidden TextBlock (child 0) and the code from child 1's Tag. The
        /// event is raised only when there is a subscriber, with quantity fixed at 1.
        /// </summary>
        private void sfButtonProd_Click(object sender, RoutedEventArgs e)
        {
            Grid vGrid = (Grid)((Button)sender).Content;

            int xIdProduto = Converte.CInt(((TextBlock)vGrid.Children[0]).Tag);
            string xCodigo = Converte.CString(((TextBlock)vGrid.Children[1]).Tag);

            if (onRegistro_AdicionarProduto != null)
            {
                onRegistro_AdicionarProduto(xIdProduto, xCodigo, 1);
            }
        }

        /// <summary>
        /// Goes up one level, judged by the level fields. From products it returns to the current
        /// category's subcategories, from subcategories to categories, and from categories it
        /// raises onRegistro_SairTela. Escape calls it with null arguments.
        /// </summary>
        private void BtnVoltar_Click(object sender, RoutedEventArgs e)
        {
            if (txtSubCategoria.Text.Length > 0)
            {
                Registro_LocalizarSubcategoria(Converte.CString(txtCategoria.Text));
            }
            else if (txtCategoria.Text.Length > 0)
            {
                Registro_LocalizarCategoria();
            }
            else if (onRegistro_SairTela != null)
            {
                onRegistro_SairTela();
            }
        }

        /// <summary>
        /// The tile width must match the level in view: 500 for product cards and 250 for category
        /// and subcategory tiles.
        /// </summary>
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (txtSubCategoria.Text.Length > 0)
            {
                Registro_OrganizarGrid(500);
            }
            else
            {
                Registro_OrganizarGrid(250);
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Reloads categories on Loaded only when TelaPrincipal is 1 and the terminal type is
            // Setores; because Registro_LocalizarCategoria clears the level fields, this resets
            // the drill-down to the top.
            if (Configuracoes.TelaPrincipal == 1 && Configuracoes.TipoTerminal == (int)Code.Models.Terminal.TpTerminal.Setores)
            {
                Registro_LocalizarCategoria();
            }
        }

        private void BtnEstoque_Click(object sender, RoutedEventArgs e)
        {
            // The sender's Parent is the product card's inner Grid, whose child 1 holds the code
            // in Tag.
            Grid vGridControle = (Grid)((Button)sender).Parent;

            string xDescCodigoProduto = ((TextBlock)vGridControle.Children[1]).Tag.ToString();

            Registro_CarregarEstoque(xDescCodigoProduto, vGridControle);

            // Click is a bubbling routed event; marking it handled keeps the enclosing product
            // button from also handling it and adding the product.
            e.Handled = true;
        }


        #endregion

        #region Tratamento de Grids
        /// <summary>
        /// Keyboard handling for the grid, public so a host can route key events to it. Arrow keys
        /// go to Grid_Terminal.ManipulaRegistrosGrid. Enter activates GridControles.Tag as if
        /// clicked, choosing the handler by level. Ctrl toggles stock for the current product card,
        /// and Escape goes back.
        /// </summary>
        public void Control_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Up || e.Key == Key.Down || e.Key == Key.Left || e.Key == Key.Right)
            {
                Configuracoes.Grid_Terminal.ManipulaRegistrosGrid(ScrollControles, GridControles, e.Key, this);

                e.Handled = true;
            }
            else if (e.Key == Key.Return)
            {
                // Tag is null while a message tile is shown, so Enter does nothing then.
                if (GridControles.Tag != null)
                {
                    if (txtSubCategoria.Text.Length > 0)
                    {
                        // Product level: the current card is passed as sender, and
                        // sfButtonProd_Click reads the id and code from its content.
                        sfButtonProd_Click((Button)GridControles.Tag, null);
                    }
                    else if (txtCategoria.Text.Length > 0)
                    {
                        sfButtonSub_Click((Button)GridControles.Tag, null);
                    }
                    else
                    {
                        sfButtonCat_Click((Button)GridControles.Tag, null);
                    }
                }

                e.Handled = true;
            }
            else if (e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl)
            {
                // Only at the product level, where Tag is a product card whose content Grid has
                // the code TextBlock at child 1 and the stock grid at child 6.
                if(GridControles.Tag != null && txtCategoria.Text.Length > 0 && txtSubCategoria.Text.Length > 0)
                {
                    Button vBtnProd = (Button)GridControles.Tag;
                    Grid vGridControle = (Grid)vBtnProd.Content;

                    string xDescCodigoProduto = ((TextBlock)vGridControle.Children[1]).Tag.ToString();

                    Registro_CarregarEstoque(xDescCodigoProduto, vGridControle);

                    // e.Handled is set only when stock was toggled; otherwise the Ctrl press
                    // continues on to other handlers.
                    e.Handled = true;
                }
            }
            else if (e.Key == Key.Escape)
            {
                BtnVoltar_Click(null, null);
                e.Handled = true;
            }
        }
        #endregion
    }
}
