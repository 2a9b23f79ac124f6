/*
 * Fetches a customer's purchase history from the terminal server, caches it in Pedidos, and lays
 * it out in GridPedido. The layout is either order by order or one aggregated row per product,
 * depending on RdItens. Mostrar_Tela starts the flow: Registro_LocalizarPedidosCliente calls
 * LocalizarHistoricoCliente, MapearPedidos groups the flat rows into Pedido objects, and
 * MontarGrids draws them. The filter and the view switch redraw from the cached list. Each product
 * row is a Button tagged with its Produto and holding a quantity TextBox. ConfirmarQuantidade and
 * the order-copy button raise onRegistro_ItensAdicionados, and GridPedido.Tag tracks the selected
 * row.
 */
using Zenlenex_Framework.Util;
using Zenlenex_Framework.WPF.Toolkit;
using TelriZo.TerminalClient.Wpf.Code;
using TelriZo.TerminalClient.Wpf.wsTerminalServer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Documents;
using System.Windows.Media;
using static TelriZo.TerminalClient.Wpf.Code.Configuracoes;

namespace TelriZo.TerminalClient.Wpf.Controls
{
    /// <summary>
    /// Interaction logic for HistoricoCliente.xaml
    /// </summary>
    public partial class HistoricoCliente : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Stored by Mostrar_Tela; this class does not read it back.
        /// </summary>
        public int IdPedido { get; set; }
        /// <summary>
        /// Close callback supplied by Carregar. Escape and the cancel button call it, and they
        /// clear and hide the screen only when it returns true. It is invoked without a null check,
        /// so Carregar must run before either key or button can be used.
        /// </summary>
        private Func<bool> _fechar;
        /// <summary>
        /// Event signature: the product id as text plus the quantity to add, as a decimal so
        /// fractional quantities pass through unchanged.
        /// </summary>
        public delegate void Registro_ItensAdicionados(string xIdProduto, decimal xQtd);
        /// <summary>
        /// Raised once per product by ConfirmarQuantidade with the typed quantity, and by
        /// btnImportar_Click with the historic quantity. Both raise it with ?.Invoke, so having no
        /// subscriber is allowed.
        /// </summary>
        public event Registro_ItensAdicionados onRegistro_ItensAdicionados;
        /// <summary>
        /// Full, unfiltered result of the last successful search. The filter and the view switches
        /// redraw from it without calling the server again, and BtnCancelarTela_Click sets it to
        /// null.
        /// </summary>
        private List<Pedido> Pedidos { get; set; }


        /// <summary>
        /// Desmontar os componente do grid: Nome, Quantidade, Valor e total dos itens na tela de pedidos.
        /// </summary>
        public void Registro_Limpar()
        {
            TxtFiltro.Text = string.Empty;

            // Only the children are removed; the row definitions stay, so the message from
            // Registro_LimparGrid lands in a newly appended last row.
            GridPedido.Children.Clear();

            Registro_LimparGrid("Não encontramos nenhuma venda deste cliente");
        }

        public void Carregar(Func<bool> fechar)
        {
            // Only keeps the callback; it is first called by Escape or the cancel button.
            _fechar = fechar;
        }

        public HistoricoCliente()
        {
            InitializeComponent();
            // The filter box raises Configuracoes.onAbrirTecladoVirtual every time it gains focus.
            TxtFiltro.GotFocus += Configuracoes.onAbrirTecladoVirtual;
            // Colours are applied after InitializeComponent, because the named XAML elements such
            // as ImgBuscar and ImgVoltar only exist once it has run.
            Configuracoes.Cor_Terminal.InicializarCores(this);
            ImgBuscar.Loaded += Configuracoes.Cor_Terminal.ImageTerciaria_Loaded;
            ImgVoltar.Loaded += Configuracoes.Cor_Terminal.ImageTerciaria_Loaded;
            // The control starts in its empty state, showing the no-sales message before any
            // search has been made.
            Registro_Limpar();
        }

        /// <summary>
        /// Exibe uma mensagem no grid de pedidos.
        /// </summary>
        public void Registro_LimparGrid(string xMensagem)
        {

            // With no selection stored, the focus step in Control_KeyDown finds no selected row
            // until a new list is drawn.
            GridPedido.Tag = null;

            // The method appends rather than resets: existing children and row definitions stay
            // unless the caller cleared them, and the message always goes into the new last row.
            RowDefinition row = new RowDefinition();
            GridPedido.RowDefinitions.Add(row);


            // The message is a non-focusable Button so it can use the same BotaoPadrao template as
            // real rows. Its content is a TextBlock, not a Grid, so ConfirmarQuantidade and the F1
            // check pass over it.
            Button box = new Button();
            box.Name = "BrdSemCad";
            box.Background = (Brush)this.FindResource("Primaria_Background");
            box.Focusable = false;
            box.Margin = new Thickness(0, 0, 2, 0);
            box.Padding = new Thickness(20);
            // Tagged with the grid itself rather than a Produto. The Grid-content test in
            // ConfirmarQuantidade keeps this button away from the Produto cast.
            box.Tag = GridPedido;
            box.Template = (ControlTemplate)FindResource("BotaoPadrao");
            box.OverridesDefaultStyle = true;
            box.VerticalContentAlignment = VerticalAlignment.Center;
            box.HorizontalContentAlignment = HorizontalAlignment.Center;
            // #00FFFFFF has a zero alpha byte, so the border brush is fully transparent.
            box.BorderBrush = (Brush)new BrushConverter().ConvertFrom("#00FFFFFF");
            TextBlock txt = new TextBlock();
            txt.Foreground = (Brush)this.FindResource("Terciaria_ForeColor");
            txt.FontSize = 24;
            txt.Inlines.Add(new Bold(new Run(xMensagem)));
            txt.TextAlignment = TextAlignment.Center;
            txt.HorizontalAlignment = HorizontalAlignment.Center;
            box.Content = txt;
            GridPedido.Children.Add(box);
            Grid.SetRow(box, GridPedido.RowDefinitions.Count - 1);
            Grid.SetColumn(box, 0);
        }

        /// <summary>
        /// Builds one aggregated row for the items view, called from Registro_MontarGridProduto.
        /// The row is a non-focusable Button tagged with the Produto. It holds a two-row,
        /// four-column grid with the description and code, a quantity editor, the order count and
        /// total quantity, and the unit price and total value. No Click handler is attached here,
        /// unlike PreencherDadosProdutos, and Cursors.None hides the pointer over the row.
        /// </summary>
        private Button RetornaProdutoGrid(Produto produto)
        {
            Button btnGlobal = new Button()
            {
                Focusable = false,
                Background = (Brush)this.FindResource("Primaria_Background"),
                Margin = new Thickness(0, 0, 4, 4),
                Cursor = Cursors.None,
                Tag = produto,
                Padding = new Thickness(0),
                Template = (ControlTemplate)FindResource("BotaoPadrao"),
                OverridesDefaultStyle = true,
                BorderBrush = (Brush)new BrushConverter().ConvertFrom("#00FFFFFF"),
                BorderThickness = new Thickness(0),
                HorizontalContentAlignment = HorizontalAlignment.Stretch,
                VerticalContentAlignment = VerticalAlignment.Stretch
            };

            // ---------- content Grid ----------
            Grid boxGrid = new Grid();

            boxGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            boxGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // Columns 0, 2 and 3 share the leftover width in a 70:20:20 ratio. Column 1 sizes to
            // its content but is never narrower than 260, which leaves room for the label, the
            // 120-wide box and the +/- buttons.
            boxGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(70, GridUnitType.Star) });
            boxGrid.ColumnDefinitions.Add(new ColumnDefinition { MinWidth = 260, Width = GridLength.Auto });
            boxGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20, GridUnitType.Star) });
            boxGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20, GridUnitType.Star) });

            // ---------- TEXTBLOCKS ----------
            TextBlock txtProduto = new TextBlock
            {
                Foreground = (Brush)this.FindResource("Primaria_ForeColor"),
                FontSize = 21,
                Margin = new Thickness(10, 5, 10, 0),
                TextWrapping = TextWrapping.NoWrap,
                TextTrimming = TextTrimming.CharacterEllipsis,
                Text = "Produto: " + produto.ProdutoDescricao,
                VerticalAlignment = VerticalAlignment.Center
            };
            boxGrid.Children.Add(txtProduto);
            Grid.SetRow(txtProduto, 0); Grid.SetColumn(txtProduto, 0);

            TextBlock txtcodigo = new TextBlock
            {
                Foreground = (Brush)this.FindResource("Primaria_ForeColor"),
                FontSize = 21,
                Margin = new Thickness(10, 0, 10, 10),
                TextWrapping = TextWrapping.NoWrap,
                TextTrimming = TextTrimming.CharacterEllipsis,
                Text = "Codigo: " + produto.IdProduto,
                VerticalAlignment = VerticalAlignment.Center
            };
            boxGrid.Children.Add(txtcodigo);
            Grid.SetRow(txtcodigo, 1); Grid.SetColumn(txtcodigo, 0);

            TextBlock txtQTD = new TextBlock
            {
                Text = "Quantidade: ",
                FontSize = 21,
                Margin = new Thickness(10, 7, 10, 7),
                Foreground = (Brush)this.FindResource("Primaria_ForeColor"),
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            boxGrid.Children.Add(txtQTD);
            // The label and the box both sit in column 1 across both rows. The label aligns left
            // and the box aligns right, so they share the cell without overlapping.
            Grid.SetRow(txtQTD, 0); Grid.SetColumn(txtQTD, 1); Grid.SetRowSpan(txtQTD, 2);

            TextBox inputTextBox = new TextBox
            {
                FontSize = 20,
                Width = 120,
                Height = 40,
                Margin = new Thickness(0, 7, 10, 7),
                Background = (Brush)this.FindResource("Primaria_Control_Focus"),
                BorderBrush = (Brush)this.FindResource("Primaria_BorderColor"),
                BorderThickness = new Thickness(1),
                Foreground = (Brush)this.FindResource("Primaria_ForeColor"),
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Right,
                TextAlignment = TextAlignment.Center,
                VerticalContentAlignment = VerticalAlignment.Center
            };
            boxGrid.Children.Add(inputTextBox);
            Grid.SetRow(inputTextBox, 0); Grid.SetColumn(inputTextBox, 1); Grid.SetRowSpan(inputTextBox, 2);

            // Typed text goes through the numeric check, and every key except Left and Right is
            // forwarded to Control_KeyDown for navigation and shortcuts.
            inputTextBox.PreviewTextInput += InputTextBox_ValidarNumerico;
            inputTextBox.PreviewKeyDown += InputTextBox_KeyDown;


            // Both +/- buttons share the box's cell and align right. The box spans 10 to 130
            // pixels from the cell's right edge, so the 110 right margin puts '-' over the box's
            // left end and the 10 margin puts '+' over its right end.
            Button btnMenosQtd = new Button
            {
                FontSize = 20,
                Content = "-",
                Width = 20,
                Height = 40,
                Margin = new Thickness(0, 7, 110, 7),
                Background = new SolidColorBrush(Colors.Transparent),
                BorderThickness = new Thickness(0),
                Foreground = (Brush)this.FindResource("Primaria_ForeColor"),
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Right
            };
            // Parses as int: '3' becomes '2', and '0' or any negative value clears the box. Empty
            // or fractional text such as '1.5' fails the parse and is left as it is.
            btnMenosQtd.Click += (sender, e) =>
            {
                if (int.TryParse(inputTextBox.Text, out int resultado))
                {
                    if (resultado > 0)
                    {
                        resultado--;
                        inputTextBox.Text = resultado.ToString();
                    }
                    else
                    {
                        inputTextBox.Text = "";
                    }
                }
            };
            boxGrid.Children.Add(btnMenosQtd);
            Grid.SetColumn(btnMenosQtd, 1);
            Grid.SetRowSpan(btnMenosQtd, 2);

            Button btnMaisQtd = new Button
            {
                FontSize = 20,
                Content = "+",
                Width = 20,
                Height = 40,
                Margin = new Thickness(0, 7, 10, 7),
                Background = new SolidColorBrush(Colors.Transparent),
                BorderThickness = new Thickness(0),
                Foreground = (Brush)this.FindResource("Primaria_ForeColor"),
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Right
            };
            // A valid integer goes up by one, so '3' becomes '4'. Any text that is not an integer,
            // including empty text or '1.5', is replaced by '1'.
            btnMaisQtd.Click += (sender, e) =>
            {
                if (int.TryParse(inputTextBox.Text, out int resultado))
                {
                    resultado++;
                    inputTextBox.Text = resultado.ToString();
                }
                else
                {
                    inputTextBox.Text = "1";
                }
            };
            boxGrid.Children.Add(btnMaisQtd);
            Grid.SetColumn(btnMaisQtd, 1);
            Grid.SetRowSpan(btnMaisQtd, 2);

            // In the items view, IdPedido holds the number of distinct orders that contained this
            // product (set in MontarGrids), not an order id, which is why the label reads as a
            // count.
            TextBlock txtIdPedido = new TextBlock
            {
                Text = $"Qtd de Pedidos: {produto.IdPedido}",
                FontSize = 21,
                Margin = new Thickness(10),
                Foreground = (Brush)this.FindResource("Primaria_ForeColor"),
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Right
            };
            boxGrid.Children.Add(txtIdPedido);
            Grid.SetRow(txtIdPedido, 0); Grid.SetColumn(txtIdPedido, 2);

            // Quantity decimals come from Configuracoes.CasasQtde and money decimals from
            // CasasValor. With CasasQtde = 3, a quantity of 5 prints as 5 followed by three
            // decimals, using the current culture's separator.
            TextBlock txtTotal = new TextBlock
            {
                Foreground = (Brush)this.FindResource("Primaria_ForeColor"),
                FontSize = 21,
                FontWeight = FontWeights.Bold,
                Margin = new Thickness(10),
                TextWrapping = TextWrapping.NoWrap,
                TextTrimming = TextTrimming.CharacterEllipsis,
                Text = "Qtd Total: " + produto.Quantidade.ToString($"F{Configuracoes.CasasQtde}"),
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Center
            };
            boxGrid.Children.Add(txtTotal);
            Grid.SetRow(txtTotal, 1); Grid.SetColumn(txtTotal, 2);

            TextBlock txtValorUnitario = new TextBlock
            {
                Text = "Valor unitário R$: " + produto.ValorUnitario.ToString($"F{Configuracoes.CasasValor}"),
                FontSize = 21,
                Margin = new Thickness(10),
                Foreground = (Brush)this.FindResource("Primaria_ForeColor"),
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Right
            };
            boxGrid.Children.Add(txtValorUnitario);
            Grid.SetRow(txtValorUnitario, 0); Grid.SetColumn(txtValorUnitario, 3);

            TextBlock txtValorTotal = new TextBlock
            {
                Text = "Total R$: " + produto.TotalItem.ToString($"F{Configuracoes.CasasValor}"),
                FontSize = 21,
                FontWeight = FontWeights.Bold,
                Margin = new Thickness(10),
                Foreground = (Brush)this.FindResource("Primaria_ForeColor"),
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Right
            };
            boxGrid.Children.Add(txtValorTotal);
            Grid.SetRow(txtValorTotal, 1); Grid.SetColumn(txtValorTotal, 3);

            btnGlobal.Content = boxGrid;

            return btnGlobal;
        }

        /// <summary>
        /// Runs synchronously on the calling thread: it shows the loading overlay, clears the grid,
        /// queries the server and then draws the rows. The overlay is hidden here on the empty and
        /// error paths. On success it is hidden at the end of Registro_MontarGridProduto or
        /// Registro_MontarGridPedido.
        /// </summary>
        private void Registro_LocalizarPedidosCliente(string xNome, string xDoc, string xTelefone)
        {
            Configuracoes.MostrarCarregando("Buscando Clientes",
                         "Reunindo Informações sobre os Clientes cadastrados na Retaguarda",
                         null,
                         false);
            try
            {
                // Rows, children and selection are cleared before the call, so an empty or failed
                // search does not leave the previous customer's rows on screen.
                GridPedido.Children.Clear();
                GridPedido.RowDefinitions.Clear();
                GridPedido.Tag = null;

                // The binding is built in code with one-hour send and receive timeouts and the
                // largest sizes an int allows (2147483647 bytes), because the whole history
                // arrives as a single DataTable.
                BasicHttpBinding basicHttpBinding = new BasicHttpBinding();
                basicHttpBinding.SendTimeout = new TimeSpan(1, 0, 0);
                basicHttpBinding.ReceiveTimeout = new TimeSpan(1, 0, 0);
                basicHttpBinding.MaxReceivedMessageSize = 2147483647;
                basicHttpBinding.MaxBufferSize = int.MaxValue;
                EndpointAddress endpoint = new EndpointAddress(Configuracoes.TerminalServer);

                var _TerminalClient = new wsTerminalServer.TerminalClient(basicHttpBinding, endpoint);
                // Anonymous impersonation level: the server is not allowed to act under the
                // terminal user's Windows identity.
                _TerminalClient.ClientCredentials.Windows.AllowedImpersonationLevel = System.Security.Principal.TokenImpersonationLevel.Anonymous;

                string xMsg;
                int xMsgCodigo;

                DataTable xTbPed = new DataTable();
                // The search keys are the document, name and phone passed in, plus
                // Configuracoes.Usuario.
                xTbPed = _TerminalClient.LocalizarHistoricoCliente(out xMsg, out xMsgCodigo, Configuracoes.Usuario, xDoc, xNome, xTelefone);

                // A null or empty table produces a message row instead of a list; Pedidos is not
                // replaced on this path.
                if (xTbPed == null || xTbPed.Rows.Count == 0)
                {
                    Configuracoes.OcultarCarregando();
                    Registro_LimparGrid("Nenhum Registro Encontrado");
                    return;
                }
                var PedidosAgrupados = MapearPedidos(xTbPed);
                // The grouped list is cached before drawing, so the filter and the view switches
                // can redraw without another server call.
                Pedidos = PedidosAgrupados;
                MontarGrids(Pedidos);
            }
            catch (Exception)
            {
                // Reached by a server failure and also by conversion errors thrown from
                // MapearPedidos or MontarGrids. The overlay is hidden and a generic error message
                // is shown.
                Configuracoes.OcultarCarregando();
                Configuracoes.MostrarMensagem("Historico de clientes",
                    "Não foi possível realizar a Pesquisa do Historico desse Cliente",
                    Mensagem.TpMensagem.Erro);
            }
        }
        /// <summary>
        /// Turns the flat result, one row per ordered item, into orders with their products. Each
        /// row is matched to an existing Pedido by id_pedido with a linear search, so orders keep
        /// the sequence in which their ids first appear. For example, rows (10, A), (10, B), (11,
        /// C) give order 10 with A and B, then order 11 with C. The Convert calls throw on DBNull
        /// or malformed values, and the caller catches that.
        /// </summary>
        public List<Pedido> MapearPedidos(DataTable xTbPed)
        {
            List<Pedido> pedidos = new List<Pedido>();

            foreach (DataRow row in xTbPed.Rows)
            {
                int idPedidoAtual = Convert.ToInt32(row["id_pedido"]);

                Pedido pedidoExistente = pedidos.FirstOrDefault(p => p.IdPedido == idPedidoAtual);

                if (pedidoExistente == null)
                {
                    // The header fields come from the first row of each order. Later rows of the
                    // same order only contribute products and are not compared with these values.
                    pedidoExistente = new Pedido
                    {
                        IdPedido = idPedidoAtual,
                        Documento = row["documento"].ToString(),
                        Vendedor = row["vendedor"].ToString(),
                        Nome = row["nome"].ToString(),
                        Telefone = row["telefone"].ToString(),
                        Endereco = row["endereco"].ToString(),
                        TotalPedido = Convert.ToDecimal(row["total_pedido"]),
                        Data = Convert.ToDateTime(row["data"])
                    };
                    pedidos.Add(pedidoExistente);
                }

                // Every row becomes its own Produto, so an item that appears twice within one
                // order produces two entries rather than being merged.
                Produto produto = new Produto
                {
                    IdPedido = idPedidoAtual,
                    ProdutoDescricao = row["produto"].ToString(),
                    Categoria = row["categoria"].ToString(),
                    SubCategoria = row["subcategoria"].ToString(),
                    Setor = row["setor"].ToString(),
                    ValorUnitario = Convert.ToDecimal(row["valor_unitario"]),
                    Quantidade = Convert.ToDecimal(row["quantidade"]),
                    Unidade = row["unidade"].ToString(),
                    TotalItem = Convert.ToDecimal(row["total_item"]),
                    IdProduto = row["id_Produto"].ToString()
                };

                pedidoExistente.Produtos.Add(produto);
            }
            return pedidos;
        }

        /// <summary>
        /// Draws the items view with one row per aggregated product, in list order. The first row's
        /// button becomes the selection stored in GridPedido.Tag and is passed with the scroll
        /// viewer to Grid_Terminal.AdicionaFocusRegistro. With an empty list, Tag would hold a
        /// fresh Button that is not in the grid. Hiding the overlay last closes the one opened by
        /// Registro_LocalizarPedidosCliente.
        /// </summary>
        private void Registro_MontarGridProduto(List<Produto> listaProdutos)
        {

            int idx = 0;

            Button btnGrid = new Button();
            // 2. Adiciona os produtos agrupados
            foreach (var produto in listaProdutos)
            {
                RowDefinition row = new RowDefinition();
                // Each row definition is added before its button, so RowDefinitions.Count - 1 is
                // always that button's row.
                GridPedido.RowDefinitions.Add(row);

                var btnProduto = RetornaProdutoGrid(produto);

                if (idx == 0)
                {
                    btnGrid = btnProduto;
                }

                GridPedido.Children.Add(btnProduto);
                Grid.SetRow(btnProduto, GridPedido.RowDefinitions.Count - 1);
                Grid.SetColumn(btnProduto, 0);
                idx++;
            }

            GridPedido.Tag = btnGrid;

            Configuracoes.Grid_Terminal.AdicionaFocusRegistro(ScrollClientes, GridPedido, btnGrid, true, this);

            Configuracoes.OcultarCarregando();

        }
        /// <summary>
        /// Adds the customer header as a plain Grid, not a Button, so the selection and quantity
        /// scans pass over it. An empty phone or document shows 'Não Informado'. Otherwise the
        /// values go through Configuracoes.FormatarTelefone and Funcoes.FormataDocumento.
        /// </summary>
        private void Registro_PreencherDadosCliente(Pedido pedido)
        {

            Grid Cliente = new Grid
            {
                Background = (Brush)this.FindResource("Terciaria_DestaqueBackground"),
                Margin = new Thickness(0, 0, 4, 10)
            };


            // Four star columns split the width 15:30:30:20 among phone, name, address and
            // document.
            Cliente.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2, GridUnitType.Star) });
            Cliente.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(15, GridUnitType.Star) });
            Cliente.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30, GridUnitType.Star) });
            Cliente.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30, GridUnitType.Star) });
            Cliente.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20, GridUnitType.Star) });
            // The header takes the next grid row. Registro_MontarGridPedido calls this first after
            // the grid was cleared, so the header lands in row 0.
            GridPedido.RowDefinitions.Add(new RowDefinition());

            TextBlock txtTelefone = new TextBlock()
            {
                Foreground = (Brush)this.FindResource("Terciaria_ForeColor"),
                FontSize = 21,
                Margin = new Thickness(10, 5, 10, 0),
                Padding = new Thickness(0, 10, 0, 10),
                TextWrapping = TextWrapping.NoWrap,
                TextAlignment = TextAlignment.Left,
                TextTrimming = TextTrimming.CharacterEllipsis,
                Text = "Telefone: " + (string.IsNullOrEmpty(pedido.Telefone) ? "Não Informado" : Configuracoes.FormatarTelefone(pedido.Telefone))
            };
            Cliente.Children.Add(txtTelefone);
            Grid.SetRow(txtTelefone, 0);
            Grid.SetColumn(txtTelefone, 0);

            TextBlock txtNomeCliente = new TextBlock()
            {
                Foreground = (Brush)this.FindResource("Terciaria_ForeColor"),
                FontSize = 21,
                Padding = new Thickness(0, 10, 0, 10),
                Margin = new Thickness(10, 5, 10, 0),
                FontWeight = FontWeights.Bold,
                TextWrapping = TextWrapping.NoWrap,
                TextAlignment = TextAlignment.Left,
                TextTrimming = TextTrimming.CharacterEllipsis,
                Text = "Cliente: " + pedido.Nome
            };
            Cliente.Children.Add(txtNomeCliente);
            Grid.SetRow(txtNomeCliente, 0);
            Grid.SetColumn(txtNomeCliente, 1);

            TextBlock txtEndereco = new TextBlock()
            {
                Foreground = (Brush)this.FindResource("Terciaria_ForeColor"),
                FontSize = 21,
                Padding = new Thickness(0, 10, 0, 10),
                Margin = new Thickness(10, 5, 10, 0),
                FontWeight = FontWeights.Bold,
                TextWrapping = TextWrapping.NoWrap,
                TextAlignment = TextAlignment.Right,
                TextTrimming = TextTrimming.CharacterEllipsis,
                Text = $"Endereço: {pedido.Endereco}"
            };
            Cliente.Children.Add(txtEndereco);
            Grid.SetRow(txtEndereco, 0);
            Grid.SetColumn(txtEndereco, 2);

            TextBlock txtCpfCnpj = new TextBlock()
            {
                Foreground = (Brush)this.FindResource("Terciaria_ForeColor"),
                FontSize = 21,
                Padding = new Thickness(0, 10, 0, 10),
                Margin = new Thickness(10, 5, 10, 0),
                TextWrapping = TextWrapping.NoWrap,
                TextTrimming = TextTrimming.CharacterEllipsis,
                TextAlignment = TextAlignment.Right,
                Text = "Documento: " + (string.IsNullOrEmpty(pedido.Documento) ? "Não Informado" : Funcoes.FormataDocumento(pedido.Documento))
            };
            Cliente.Children.Add(txtCpfCnpj);
            Grid.SetRow(txtCpfCnpj, 0);
            Grid.SetColumn(txtCpfCnpj, 3);

            GridPedido.Children.Add(Cliente);
            Grid.SetRow(Cliente, GridPedido.RowDefinitions.Count - 1);
            Grid.SetColumn(Cliente, 0);

        }
        /// <summary>
        /// Adiciona uma linha no grid para o pedido:
        /// DataLabel, DataLablel, BtImportarPedido(Tag=IdPedido)
        /// </summary>
        public void Registro_PreencherDadosPedidos(Pedido pedido)
        {

            // Each order header gets its own grid row, placed just before that order's product
            // rows.
            RowDefinition row = new RowDefinition();
            GridPedido.RowDefinitions.Add(row);

            Grid NumeroPedido = new Grid
            {
                Background = (Brush)this.FindResource("Terciaria_Background"),
                Margin = new Thickness(0, 0, 4, 0)
            };
            NumeroPedido.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2, GridUnitType.Star) });
            NumeroPedido.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20, GridUnitType.Star) });
            NumeroPedido.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) });
            NumeroPedido.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20, GridUnitType.Star) });
            // The last column is auto-sized with a minimum of 70 for the copy button; the other
            // three share the remaining width 20:50:20.
            NumeroPedido.ColumnDefinitions.Add(new ColumnDefinition { MinWidth = 70, Width = GridLength.Auto });

            TextBlock txtHora = new TextBlock
            {
                Foreground = (Brush)this.FindResource("Terciaria_ForeColor"),
                FontSize = 25,
                FontWeight = FontWeights.Bold,
                Margin = new Thickness(10, 10, 10, 10),
                TextWrapping = TextWrapping.NoWrap,
                TextTrimming = TextTrimming.CharacterEllipsis,
                Text = pedido.Data.ToString("dd/MM/yyyy") ?? "",
                VerticalAlignment = VerticalAlignment.Top
            };
            NumeroPedido.Children.Add(txtHora);
            Grid.SetRow(txtHora, 0); Grid.SetColumn(txtHora, 0);

            TextBlock txtNumeroVenda = new TextBlock
            {
                Text = $"Pedido Nº{pedido.IdPedido}",
                FontSize = 25,
                FontWeight = FontWeights.Bold,
                Margin = new Thickness(10, 10, 10, 10),
                Foreground = (Brush)this.FindResource("Terciaria_ForeColor"),
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Center
            };
            NumeroPedido.Children.Add(txtNumeroVenda);
            Grid.SetRow(txtNumeroVenda, 0); Grid.SetColumn(txtNumeroVenda, 1);

            TextBlock txtTotalPedido = new TextBlock
            {
                Text = $"Total: R$ {pedido.TotalPedido.ToString($"F{Configuracoes.CasasValor}")}",
                FontSize = 25,
                FontWeight = FontWeights.Bold,
                Margin = new Thickness(10, 10, 10, 10),
                Foreground = (Brush)this.FindResource("Terciaria_ForeColor"),
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Right
            };
            NumeroPedido.Children.Add(txtTotalPedido);
            Grid.SetRow(txtTotalPedido, 0); Grid.SetColumn(txtTotalPedido, 2);

            // The order id is boxed into Tag as an int. btnImportar_Click unboxes it with an int
            // cast, so Tag must keep holding an int.
            Button btnDuplicarPedido = new Button()
            {
                Cursor = Cursors.Arrow,
                Template = (ControlTemplate)FindResource("BotaoPadrao"),
                OverridesDefaultStyle = true,
                Tag = pedido.IdPedido,
                HorizontalContentAlignment = HorizontalAlignment.Stretch,
                VerticalContentAlignment = VerticalAlignment.Stretch,
                ToolTip = "Replicar este pedido"
            };
            btnDuplicarPedido.Click += btnImportar_Click;
            var imagem = new Image();
            // The pack URI loads ImportarPedido.png from the application's own resources under the
            // Images folder.
            imagem.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Images/ImportarPedido.png"));
            imagem.Width = 50;
            imagem.Height = 30;
            btnDuplicarPedido.Content = imagem;
            NumeroPedido.Children.Add(btnDuplicarPedido);
            Grid.SetRow(btnDuplicarPedido, 0); Grid.SetColumn(btnDuplicarPedido, 3);

            GridPedido.Children.Add(NumeroPedido);
            Grid.SetRow(NumeroPedido, GridPedido.RowDefinitions.Count - 1);
            Grid.SetColumn(NumeroPedido, 0);
        }
        /// <summary>
        /// Copies a past order by looking its id up in the full Pedidos list, not in the filtered
        /// view. Every product of that order is raised with its original quantity, including
        /// products hidden by the current filter.
        /// </summary>
        private void btnImportar_Click(object sender, RoutedEventArgs e)
        {
            Button btnDuplicarPedido = (Button)sender;
            int idPedido = (int)btnDuplicarPedido.Tag;

            var pedido = Pedidos.FirstOrDefault(x => x.IdPedido == idPedido);

            foreach (var item in pedido.Produtos)
            {
                onRegistro_ItensAdicionados?.Invoke(item.IdProduto, item.Quantidade);
            }

        }

        /// <summary>
        /// Draws the orders view: the customer header from the first order, then each order's
        /// header row followed by its product rows. idx counts product rows across all orders, so
        /// the selection is the first product of the first order. For example, orders with 2 and 1
        /// products fill rows 0 (customer), 1 (order), 2–3 (products), 4 (order) and 5 (product).
        /// Every caller in this class passes a non-empty list, so FirstOrDefault gets a real order.
        /// </summary>
        private void Registro_MontarGridPedido(List<Pedido> listaPedidos)
        {

            Registro_PreencherDadosCliente(listaPedidos.FirstOrDefault());

            int idx = 0;

            Button btnGrid = new Button();

            foreach (var p in listaPedidos)
            {
                Registro_PreencherDadosPedidos(p);

                // 2. Adiciona os produtos agrupados
                foreach (var produto in p.Produtos)
                {
                    RowDefinition row = new RowDefinition();
                    GridPedido.RowDefinitions.Add(row);

                    var btnProduto = PreencherDadosProdutos(produto);

                    if (idx == 0)
                    {
                        btnGrid = btnProduto;
                    }

                    GridPedido.Children.Add(btnProduto);
                    Grid.SetRow(btnProduto, GridPedido.RowDefinitions.Count - 1);
                    Grid.SetColumn(btnProduto, 0);
                    idx++;
                }
            }

            GridPedido.Tag = btnGrid;

            Configuracoes.Grid_Terminal.AdicionaFocusRegistro(ScrollClientes, GridPedido, btnGrid, true, this);

            Configuracoes.OcultarCarregando();
        }
        /// <summary>
        /// Builds one product row for the orders view. The row is a Button tagged with the Produto,
        /// and clicking it selects the row through BtnProduto_Click. It holds an eight-column grid:
        /// code, description, quantity editor, bought quantity, unit, 'X', unit price and line
        /// total.
        /// </summary>
        private Button PreencherDadosProdutos(Produto produto)
        {
            Button btnGlobal = new Button()
            {
                Focusable = false,
                Background = (Brush)this.FindResource("Primaria_Background"),
                Margin = new Thickness(0, 0, 5, 4),
                Padding = new Thickness(0, 0, 0, 0),
                Cursor = Cursors.Arrow,
                Tag = produto,
                Template = (ControlTemplate)FindResource("BotaoPadrao"),
                OverridesDefaultStyle = true,
                HorizontalContentAlignment = HorizontalAlignment.Stretch,
                VerticalContentAlignment = VerticalAlignment.Stretch
            };
            btnGlobal.Click += BtnProduto_Click;

            Grid gridInterna = new Grid
            {
                Margin = new Thickness(0),
                VerticalAlignment = VerticalAlignment.Stretch,
                HorizontalAlignment = HorizontalAlignment.Stretch
            };

            // Columns 0, 1, 6 and 7 share the free width 10:30:5:10. Columns 2 to 5 size to their
            // content with minimums of 260, 70, 40 and 40.
            gridInterna.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10, GridUnitType.Star) });
            gridInterna.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30, GridUnitType.Star) });
            gridInterna.ColumnDefinitions.Add(new ColumnDefinition { MinWidth = 260, Width = GridLength.Auto });
            gridInterna.ColumnDefinitions.Add(new ColumnDefinition { MinWidth = 70, Width = GridLength.Auto });
            gridInterna.ColumnDefinitions.Add(new ColumnDefinition { MinWidth = 40, Width = GridLength.Auto });
            gridInterna.ColumnDefinitions.Add(new ColumnDefinition { MinWidth = 40, Width = GridLength.Auto });
            gridInterna.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });
            gridInterna.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10, GridUnitType.Star) });

            TextBlock txtcodigo = new TextBlock
            {
                Text = "Codigo: " + produto.IdProduto,
                FontSize = 21,
                Margin = new Thickness(10, 7, 0, 7),
                Foreground = (Brush)this.FindResource("Primaria_ForeColor"),
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Left
            };

            gridInterna.Children.Add(txtcodigo);
            Grid.SetColumn(txtcodigo, 0);

            TextBlock txtProduto = new()
            {
                Text = produto.ProdutoDescricao ?? "",
                FontSize = 21,
                Margin = new Thickness(0, 7, 0, 7),
                Foreground = (Brush)this.FindResource("Primaria_ForeColor"),
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Left
            };

            gridInterna.Children.Add(txtProduto);
            Grid.SetColumn(txtProduto, 1);



            TextBlock txtQTD = new TextBlock
            {
                Text = "Quantidade: ",
                FontSize = 21,
                Margin = new Thickness(0, 7, 0, 7),
                Foreground = (Brush)this.FindResource("Primaria_ForeColor"),
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            gridInterna.Children.Add(txtQTD);
            Grid.SetColumn(txtQTD, 2);


            TextBox inputTextBox = new()
            {
                FontSize = 20,
                Width = 120,
                Height = 40,
                Margin = new Thickness(0, 7, 10, 7),
                Background = (Brush)this.FindResource("Primaria_Control_Focus"),
                BorderBrush = (Brush)this.FindResource("Primaria_BorderColor"),
                BorderThickness = new Thickness(1),
                Foreground = (Brush)this.FindResource("Primaria_ForeColor"),
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Right,
                TextAlignment = TextAlignment.Center,
                VerticalContentAlignment = VerticalAlignment.Center
            };
            gridInterna.Children.Add(inputTextBox);
            // As in RetornaProdutoGrid, the label, the box and both +/- buttons share column 2,
            // with the label aligned left and the box aligned right.
            Grid.SetColumn(inputTextBox, 2);
            inputTextBox.PreviewTextInput += InputTextBox_ValidarNumerico;
            inputTextBox.PreviewKeyDown += InputTextBox_KeyDown;

            Button btnMenosQtd = new Button
            {
                FontSize = 20,
                Content = "-",
                Width = 20,
                Height = 40,
                Margin = new Thickness(0, 7, 110, 7),
                Background = new SolidColorBrush(Colors.Transparent),
                BorderThickness = new Thickness(0),
                Foreground = (Brush)this.FindResource("Primaria_ForeColor"),
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Right
            };
            // Parses as decimal under the current culture, unlike the int version in the items
            // view. '2' becomes '1', zero or below clears the box, and unparseable text is left
            // alone.
            btnMenosQtd.Click += (sender, e) =>
            {
                if (decimal.TryParse(inputTextBox.Text, out decimal resultado))
                {
                    if (resultado > 0)
                    {
                        resultado--;
                        inputTextBox.Text = resultado.ToString();
                    }
                    else
                    {
                        inputTextBox.Text = "";
                    }
                }
            };
            gridInterna.Children.Add(btnMenosQtd);
            Grid.SetColumn(btnMenosQtd, 2);

            Button btnMaisQtd = new Button
            {
                FontSize = 20,
                Content = "+",
                Width = 20,
                Height = 40,
                Margin = new Thickness(0, 7, 10, 7),
                BorderBrush = (Brush)this.FindResource("Primaria_Control_Focus"),
                Background = new SolidColorBrush(Colors.Transparent),
                BorderThickness = new Thickness(0),
                Foreground = (Brush)this.FindResource("Primaria_ForeColor"),
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Right
            };
            // A valid number goes up by one. Unparseable text, including empty text, is replaced
            // with '1'.
            btnMaisQtd.Click += (sender, e) =>
            {
                if (decimal.TryParse(inputTextBox.Text, out decimal resultado))
                {
                    resultado++;
                    inputTextBox.Text = resultado.ToString();
                }
                else
                {
                    inputTextBox.Text = "1";
                }
            };
            gridInterna.Children.Add(btnMaisQtd);
            Grid.SetColumn(btnMaisQtd, 2);

            // Shows the quantity bought in this order, underlined. Clicking it copies that value
            // into the row's box and focuses it, so the same amount can be entered in one click.
            TextBlock txtQuantidade = new TextBlock
            {
                Text = produto.Quantidade.ToString($"F{Configuracoes.CasasQtde}") ?? "",
                TextAlignment = TextAlignment.Right,
                FontWeight = FontWeights.Bold,
                FontSize = 21,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(0, 7, 0, 7),
                Foreground = (Brush)this.FindResource("Primaria_ForeColor"),
                TextDecorations = TextDecorations.Underline,
            };
            txtQuantidade.MouseLeftButtonDown += (sender, e) =>
            {

                // gridInterna holds a single TextBox, so FirstOrDefault returns the row's quantity
                // box.
                TextBox? txtQtd = gridInterna.Children.OfType<TextBox>().FirstOrDefault();
                if (txtQtd != null)
                {
                    txtQtd.Text = txtQuantidade.Text;
                    txtQtd.Focus();
                }
            };

            gridInterna.Children.Add(txtQuantidade);
            Grid.SetColumn(txtQuantidade, 3);

            TextBlock txtUnidadeMedida = new TextBlock
            {
                Text = produto.Unidade ?? "",
                TextAlignment = TextAlignment.Right,
                FontWeight = FontWeights.Bold,
                FontSize = 21,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(0, 7, 0, 7),
                Foreground = (Brush)this.FindResource("Primaria_ForeColor")
            };
            gridInterna.Children.Add(txtUnidadeMedida);
            Grid.SetColumn(txtUnidadeMedida, 4);

            TextBlock txtX = new TextBlock
            {
                Text = "X",
                TextAlignment = TextAlignment.Center,
                FontWeight = FontWeights.Bold,
                FontSize = 21,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(0, 7, 0, 7),
                Foreground = (Brush)this.FindResource("Primaria_ForeColor")
            };
            gridInterna.Children.Add(txtX);
            Grid.SetColumn(txtX, 5);

            TextBlock txtValorUnitario = new TextBlock
            {
                Text = $"R$ {produto.ValorUnitario.ToString($"F{Configuracoes.CasasValor}")}",
                TextAlignment = TextAlignment.Left,
                FontWeight = FontWeights.Bold,
                FontSize = 21,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(7, 7, 0, 7),
                Foreground = (Brush)this.FindResource("Primaria_ForeColor")
            };
            gridInterna.Children.Add(txtValorUnitario);
            Grid.SetColumn(txtValorUnitario, 6);

            TextBlock txtValorTotal = new TextBlock
            {
                Text = $"Total: R$ {produto.TotalItem.ToString($"F{Configuracoes.CasasValor}")}",
                FontSize = 21,
                TextAlignment = TextAlignment.Right,
                FontWeight = FontWeights.Bold,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(0, 7, 10, 7),
                Foreground = (Brush)this.FindResource("Primaria_ForeColor")
            };
            gridInterna.Children.Add(txtValorTotal);
            Grid.SetColumn(txtValorTotal, 7);

            btnGlobal.Content = gridInterna;
            return btnGlobal;
        }

        /// <summary>
        /// Moves the selection to the clicked row. The previous selection in GridPedido.Tag is
        /// released first, then the new button is stored and registered, and focus goes to its
        /// quantity box. Only order-view rows are wired to this handler.
        /// </summary>
        private void BtnProduto_Click(object sender, RoutedEventArgs e)
        {
            Configuracoes.Grid_Terminal.RetiraFocusRegistro(GridPedido.Tag as Button);

            Button btnGrid = (Button)sender;

            GridPedido.Tag = btnGrid;

            Configuracoes.Grid_Terminal.AdicionaFocusRegistro(ScrollClientes, GridPedido, btnGrid, true, this);

            // Always true after the assignment above; the loop focuses the first TextBox found in
            // the row's grid.
            if (GridPedido.Tag is Button botaoSelecionado)
            {
                if (botaoSelecionado.Content is Grid gridSelecionado)
                {
                    foreach (var child in gridSelecionado.Children)
                    {
                        if (child is TextBox txtBox)
                        {
                            txtBox.Focus();
                            return;
                        }

                    }
                }
            }

        }
        /// <summary>
        /// Left and Right stay out of Control_KeyDown, which uses them to switch views, so inside a
        /// quantity box they move the caret instead. Every other key, including Enter, Escape, Up,
        /// Down and F1, goes through.
        /// </summary>
        private void InputTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Left && e.Key != Key.Right)
            {
                Control_KeyDown(sender, e);
            }
        }
        /// <summary>
        /// Checks each piece of typed text on its own, not the box's resulting content. A typed
        /// comma or dot is let through. Anything else is blocked unless double.TryParse accepts it,
        /// so '7' passes and 'a' or '-' is blocked. The Replace only affects the test; the
        /// character actually inserted is the one that was typed.
        /// </summary>
        private void InputTextBox_ValidarNumerico(object sender, TextCompositionEventArgs e)
        {
            string novaTecla = e.Text.Replace(',', '.');

            if (novaTecla != ".")
            {
                // Se a entrada não for um número, bloqueia.
                e.Handled = !double.TryParse(novaTecla, out _);
            }
        }

        /// <summary>
        /// Redraws from the full cached list, so an active filter is dropped; MontarGrids reads
        /// RdItens to choose the layout. Without cached history nothing changes.
        /// </summary>
        private void Pedidos_Checked(object sender, RoutedEventArgs e)
        {
            if (Pedidos != null && Pedidos.Count > 0)
            {
                try
                {
                    GridPedido.Children.Clear();
                    GridPedido.RowDefinitions.Clear();
                    MontarGrids(Pedidos);
                }
                catch (Exception ex)
                {
                    Configuracoes.MostrarMensagem("Buscar Historico",
                        "Não foi possível buscar o histórico do cliente. \nMotivo: " + ex.Message,
                        Mensagem.TpMensagem.Erro);
                }
            }
        }
        /// <summary>
        /// Same redraw as Pedidos_Checked. MontarGrids decides the layout from RdItens, so both
        /// handlers draw whichever mode is checked at that moment.
        /// </summary>
        private void Itens_Checked(object sender, RoutedEventArgs e)
        {
            if (Pedidos != null && Pedidos.Count > 0)
            {
                try
                {
                    GridPedido.Children.Clear();
                    GridPedido.RowDefinitions.Clear();
                    MontarGrids(Pedidos);
                }
                catch (Exception ex)
                {
                    Configuracoes.MostrarMensagem("Buscar Historico",
                        "Não foi possível buscar o histórico do cliente. \nMotivo: " + ex.Message,
                        Mensagem.TpMensagem.Erro);
                }
            }
        }

        /// <summary>
        /// Raises onRegistro_ItensAdicionados for every product row whose quantity box holds a
        /// positive number. Only Button children with Grid content are examined, so the customer
        /// header, the order headers and the message button are skipped. A zero quantity is skipped
        /// silently. The first unparseable entry shows an alert and stops, after the rows above it
        /// have already been raised.
        /// </summary>
        private void ConfirmarQuantidade()
        {
            try
            {
                foreach (var btnItem in GridPedido.Children)
                {
                    if (btnItem is Button btnMenu)
                    {
                        TextBox? txtQtd_ = null;

                        if (btnMenu.Content is Grid gridMenu)
                        {
                            foreach (var item2 in gridMenu.Children)
                            {
                                if (item2 is TextBox qtd)
                                {
                                    // The loop keeps overwriting, so the last TextBox in the row
                                    // is used; each row builder adds exactly one.
                                    txtQtd_ = qtd;
                                }

                            }
                            if (txtQtd_ != null && !string.IsNullOrEmpty(txtQtd_.Text))
                            {
                                // The comma becomes a dot and parsing is invariant, so '2,5' and
                                // '2.5' both give 2.5 whatever the current culture.
                                string texto = txtQtd_.Text.Replace(",", ".");

                                if (decimal.TryParse(texto, NumberStyles.Any, CultureInfo.InvariantCulture, out decimal qtd))
                                {
                                    if (qtd > 0)
                                    {
                                        // Both row builders tag product rows with a Produto, so
                                        // the cast holds for any Button that reaches this point.
                                        // In the items view, IdProduto is the grouping key.
                                        var legenda = (Produto)btnMenu.Tag;
                                        onRegistro_ItensAdicionados?.Invoke(legenda.IdProduto, qtd);
                                    }

                                }
                                else
                                {

                                    Configuracoes.MostrarMensagem("Inserir Item",
                                        "Não foi possivel inserir essa quantidade: " + texto,
                                        Mensagem.TpMensagem.Alerta);
                                    return;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Configuracoes.MostrarMensagem("Inserir Item",
                    "Não foi possivel inserir esse item " + ex.Message,
                    Mensagem.TpMensagem.Alerta);
            }


        }

        private void BtnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            // Confirms every filled quantity box in the grid at once, as F1 does.
            ConfirmarQuantidade();
        }

        private void BtnBuscar_Click(object sender, RoutedEventArgs e)
        {
            // Filters the cached history by product. A product matches when its lowercased
            // description contains the lowercased filter or its lowercased id equals it. For
            // example, filter '10' keeps product id '10' and any description containing '10'. An
            // empty filter redraws the full list, and without cached history nothing happens.
            if (!string.IsNullOrEmpty(TxtFiltro.Text) && Pedidos != null)
            {
                GridPedido.Children.Clear();
                GridPedido.RowDefinitions.Clear();
                //Copia da lista para fazer o filtro
                string filtro = TxtFiltro.Text.ToLower();

                var listaPedidosFiltrados = Pedidos.Select(pedido =>
                {
                    // The order header fields are copied into new Pedido objects with new product
                    // lists, so Pedidos itself keeps all its products. The Produto objects are
                    // shared between both lists.
                    return new Pedido
                    {
                        IdPedido = pedido.IdPedido,
                        Documento = pedido.Documento,
                        Vendedor = pedido.Vendedor,
                        Nome = pedido.Nome,
                        Telefone = pedido.Telefone,
                        Endereco = pedido.Endereco,
                        TotalPedido = pedido.TotalPedido,
                        Data = pedido.Data,
                        Produtos = pedido.Produtos
                            .Where(produto => produto.ProdutoDescricao.ToLower().Contains(filtro)
                                           || produto.IdProduto.ToLower().Equals(filtro))
                            .ToList()
                    };
                })
                .Where(pedido => pedido.Produtos.Any()).ToList();

                if (listaPedidosFiltrados != null && listaPedidosFiltrados.Count > 0)
                {
                    MontarGrids(listaPedidosFiltrados);
                    return;
                }
                else
                {
                    // The rows were cleared above, so the message lands in row 0.
                    Registro_LimparGrid("Não encontramos nada com este filtro");
                    return;
                }
            }

            if (Pedidos != null)
            {
                GridPedido.Children.Clear();
                GridPedido.RowDefinitions.Clear();
                MontarGrids(Pedidos);
            }

        }


        public void MontarGrids(List<Pedido> pedidos)
        {
            // Picks the layout from RdItens. In the items view, products from all orders are
            // grouped by IdProduto. Quantities and line totals are summed, while description,
            // unit, price and categories come from the first occurrence. IdPedido is reused to
            // count the distinct orders. For example, product 7 with quantity 2 and total 20 in
            // order 10, and quantity 3 and total 33 in order 11, becomes one row with IdPedido 2,
            // Quantidade 5 and TotalItem 53.
            if (RdItens.IsChecked == true)
            {
                var listaProdutos = pedidos
                    .SelectMany(p => p.Produtos)
                    .GroupBy(produto => produto.IdProduto)
                    .Select(g => new Produto
                    {
                        IdPedido = g.Select(p => p.IdPedido).Distinct().Count(),
                        IdProduto = g.Key,
                        ProdutoDescricao = g.First().ProdutoDescricao,
                        Categoria = g.First().Categoria,
                        SubCategoria = g.First().SubCategoria,
                        Setor = g.First().Setor,
                        ValorUnitario = g.First().ValorUnitario,
                        Unidade = g.First().Unidade,
                        TotalItem = g.Sum(p => p.TotalItem),
                        Quantidade = g.Sum(p => p.Quantidade),
                    })
                    .OrderByDescending(produto => produto.Quantidade)
                    .ToList();

                Registro_MontarGridProduto(listaProdutos);
            }
            else
            {
                // Any other state of RdItens, including null, draws the orders view with the list
                // exactly as given.
                Registro_MontarGridPedido(pedidos);
            }

        }
        /// <summary>
        /// Entry point: stores the order id, clears and focuses the filter, then searches by name,
        /// document and phone. The call blocks until the server answers or fails.
        /// </summary>
        public void Mostrar_Tela(string xNome, string xDoc, string xTelefone, int xIdPedido)
        {
            IdPedido = xIdPedido;
            TxtFiltro.Text = "";
            TxtFiltro.Focus();

            Registro_LocalizarPedidosCliente(xNome, xDoc, xTelefone);
        }
        /// <summary>
        /// One order from the history, with header fields taken from its first result row and the
        /// items that belong to it.
        /// </summary>
        public class Pedido
        {
            public int IdPedido { get; set; }
            public string Documento { get; set; }
            public string Vendedor { get; set; }
            public string Nome { get; set; }
            public string Telefone { get; set; }
            public string Endereco { get; set; }
            public decimal TotalPedido { get; set; }
            public DateTime Data { get; set; }
            /// <summary>
            /// Starts as an empty list so MapearPedidos can append without a null check.
            /// </summary>
            public List<Produto> Produtos { get; set; } = new List<Produto>();
        }

        /// <summary>
        /// One ordered item. In the items view it is an aggregate across orders, where IdPedido
        /// holds the order count instead of an id.
        /// </summary>
        public class Produto
        {
            public int IdPedido { get; set; }
            public string ProdutoDescricao { get; set; }
            public string Categoria { get; set; }
            public string SubCategoria { get; set; }
            public string Setor { get; set; }
            public decimal ValorUnitario { get; set; }
            public decimal Quantidade { get; set; }
            public string Unidade { get; set; }
            public decimal TotalItem { get; set; }
            public string IdProduto { get; set; }

        }

        private void BtnCancelarTela_Click(object sender, RoutedEventArgs e)
        {
            // Pedidos is dropped only when _fechar lets the screen close, so the rows left on
            // screen keep their list.
            bool retorno = _fechar();

            if (retorno)
            {
                Pedidos = null;

                Registro_LimparGrid("");

                // The control is hidden rather than unloaded, so its fields stay in place until
                // the next Mostrar_Tela.
                Visibility = Visibility.Hidden;
            }
        }

        private void TxtFiltro_KeyDown(object sender, KeyEventArgs e)
        {
            // The filter box shares the quantity boxes' handler, so Enter there runs the search
            // and the arrows move the selection.
            Control_KeyDown(sender, e);
        }

        /// <summary>
        /// Keyboard handler for the filter and every quantity box. Enter and Up/Down pass the key
        /// to Grid_Terminal.ManipulaRegistrosGrid, then focus the quantity box of the row now held
        /// in GridPedido.Tag. Escape closes through _fechar, Left and Right switch views, the
        /// keypad +/- step the quantity, and F1 confirms.
        /// </summary>
        public void Control_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter is passed on as Down. If the filter has text, focus then returns to the
                // filter and the search reruns, redrawing the grid. This also happens when Enter
                // is pressed in a quantity box while filter text is present.
                Configuracoes.Grid_Terminal.ManipulaRegistrosGrid(ScrollClientes, GridPedido, Key.Down, this);

                if (GridPedido.Tag is Button botaoSelecionado)
                {
                    if (botaoSelecionado.Content is Grid gridSelecionado)
                    {
                        foreach (var child in gridSelecionado.Children)
                        {
                            if (child is TextBox txtBox)
                            {
                                txtBox.Focus();
                                break;
                            }

                        }
                    }
                }
                e.Handled = true;

                if (!string.IsNullOrEmpty(TxtFiltro.Text))
                {
                    TxtFiltro.Focus();
                    // BtnBuscar_Click reads neither its sender nor its arguments, so null is
                    // passed for both.
                    BtnBuscar_Click(null, null);
                }
            }
            else if (e.Key == Key.Escape)
            {
                // Closes only when the callback returns true. Unlike BtnCancelarTela_Click,
                // Pedidos keeps its value here.
                bool deuMerda = _fechar();


                if (deuMerda)
                {
                    Registro_LimparGrid("");

                    Visibility = Visibility.Hidden;
                }

            }
            else if (e.Key == Key.Up || e.Key == Key.Down)
            {
                // Same selection-and-focus sequence as Enter, with the actual arrow key passed on.
                Configuracoes.Grid_Terminal.ManipulaRegistrosGrid(ScrollClientes, GridPedido, e.Key, this);

                if (GridPedido.Tag is Button botaoSelecionado)
                {
                    if (botaoSelecionado.Content is Grid gridSelecionado)
                    {
                        foreach (var child in gridSelecionado.Children)
                        {
                            if (child is TextBox txtBox)
                            {
                                txtBox.Focus();
                                break;
                            }

                        }
                    }
                }
                e.Handled = true;
            }
            else if (e.Key == Key.Left)
            {
                // Swaps the checked radio button between RdItens and RdPedidos, going by what
                // Converte.CBool returns for each; only this Left branch marks the key handled.
                if (Converte.CBool(RdItens.IsChecked))
                {
                    RdPedidos.IsChecked = true;
                }
                else if (Converte.CBool(RdPedidos.IsChecked))
                {
                    RdItens.IsChecked = true;
                }
                e.Handled = true;
            }
            else if (e.Key == Key.Right)
            {
                if (Converte.CBool(RdItens.IsChecked))
                {
                    RdPedidos.IsChecked = true;
                }
                else if (Converte.CBool(RdPedidos.IsChecked))
                {
                    RdItens.IsChecked = true;
                }
            }
            else if (e.Key == Key.Add)
            {
                // Only the numeric keypad keys reach this branch. A decimal goes up by one, and
                // anything else becomes '1'.
                if (sender is TextBox txtQuantidade)
                {
                    if (decimal.TryParse(txtQuantidade.Text, out decimal resultado))
                    {
                        resultado++;
                        txtQuantidade.Text = resultado.ToString();
                    }
                    else
                    {
                        txtQuantidade.Text = "1";
                    }
                }
            }
            else if (e.Key == Key.Subtract)
            {
                // Unparseable text is left untouched; zero or below clears the box.
                if (sender is TextBox txtQuantidade && decimal.TryParse(txtQuantidade.Text, out decimal resultado))
                {
                    if (resultado > 0)
                    {
                        resultado--;
                        txtQuantidade.Text = resultado.ToString();
                    }
                    else
                    {
                        txtQuantidade.Text = "";
                    }
                }
            }
            else if (e.Key == Key.F1)
            {
                // Confirms as soon as one row's quantity box has text. ConfirmarQuantidade walks
                // every row itself, so it is called once and the scan stops there. If no box has
                // text, the key is left unhandled.
                if (GridPedido != null)
                {
                    foreach (var btnItem in GridPedido.Children)
                    {
                        if (btnItem is Button btnMenu)
                        {
                            TextBox? txtQtd_ = null;

                            if (btnMenu.Content is Grid gridMenu)
                            {
                                foreach (var item2 in gridMenu.Children)
                                {
                                    if (item2 is TextBox qtd)
                                    {
                                        txtQtd_ = qtd;
                                    }
                                }
                                if (txtQtd_ != null && !string.IsNullOrEmpty(txtQtd_.Text))
                                {
                                    ConfirmarQuantidade();
                                    e.Handled = true;
                                    return;
                                }

                            }
                        }
                    }
                }
            }
        }
    }
}
