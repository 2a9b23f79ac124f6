/*
 * A WPF control for finding orders. It queries the terminal web service using one of four filters,
 * picked by radio button: document, razão, order number or comanda. Each order found becomes a
 * button row in GridPedidos, and the chosen order id is raised through
 * onRegistro_PedidoLocalizado. Cancel and Escape raise 0 instead. Two pieces of state decide what
 * Enter does: GridPedidos.Tag holds the default order button, and Digitou records whether the user
 * has typed since the last search. Control_KeyDown is public and does not subscribe itself, so the
 * host has to route key presses to it.
 */
using Zenlenex_Framework.Util;

using SeltaTix.Models;

using TelriZo.TerminalClient.Wpf.Code;

using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace TelriZo.TerminalClient.Wpf.Controls
{
    /// <summary>
    /// Interaction logic for LocalizarPedido.xaml
    /// </summary>
    public partial class LocalizarPedido : UserControl
    {

        /// <summary>
        /// Carries the selected order id to the host. BtnCancelarTela_Click and Escape send 0, so
        /// subscribers should read 0 as "nothing chosen".
        /// </summary>
        public delegate void Registro_PedidoLocalizado(int xIdPedido);
        public event Registro_PedidoLocalizado onRegistro_PedidoLocalizado;

        /// <summary>
        /// Raised by Registro_ValidarTeclado with 2 when the Razao or Documento filter is checked,
        /// and with 3 for any other filter.
        /// </summary>
        public delegate void TecladoVirtual(int xTpTeclado);
        public event TecladoVirtual OnTecladoVirtual;

        /// <summary>
        /// Set to true by typing, by Left/Right filter changes and by touching or clicking the
        /// filter box. It is cleared only at the end of a search that added at least one order.
        /// While it is true, Enter runs a new search instead of opening GridPedidos.Tag.
        /// </summary>
        bool Digitou;
        bool importarpedido;
        /// <summary>
        /// Only changes the title text shown by Registro_Limpar. The backing field is passed
        /// through Converte.CBool on both get and set.
        /// </summary>
        public bool ImportarPedido
        {
            get { return Converte.CBool(this.importarpedido); }
            set { this.importarpedido = Converte.CBool(value); }
        }

        /// <summary>
        /// The order with this id is left out of the search results, so it can never be picked
        /// here.
        /// </summary>
        public int IdPedido { get; set; }
        /// <summary>
        /// Resets the screen: it empties the filter text and the grid's children, sets the title
        /// according to ImportarPedido, shows the "no search yet" placeholder and focuses the
        /// filter box. It clears children but not RowDefinitions, so the placeholder goes into a
        /// newly appended row.
        /// </summary>
        public void Registro_Limpar()
        {
            TxtFiltro.Text = String.Empty;
            GridPedidos.Children.Clear();

            if (ImportarPedido)
            {
                txtTitulo.Text = "Importar Pedido";

            }
            else
            {
                txtTitulo.Text = "Localize o Pedido";
            }


            Registro_LimparGrid("Nenhuma busca foi Efetuada até o Momento");
            TxtFiltro.Focus();
        }

        /// <summary>
        /// Shows a single message in place of results. Setting Tag to null means Enter finds no
        /// default order to open. The method does not remove existing children, so callers clear
        /// the grid first.
        /// </summary>
        public void Registro_LimparGrid(string xMensagem)
        {
            GridPedidos.Tag = null;

            RowDefinition xrowGridNewRowEmpty = new RowDefinition();
            GridPedidos.RowDefinitions.Add(xrowGridNewRowEmpty);

            // The placeholder is a non-focusable button with no Click handler, so it only displays
            // the message. sfButton_Click, which expects a Grid as Content, is never wired to it.
            System.Windows.Controls.Button p = new System.Windows.Controls.Button();

            p.Name = "BrdSemCad";
            p.Background = (Brush)this.FindResource("Terciaria_Background");
            p.Focusable = false;
            p.Margin = new Thickness(0, 0, 2, 0);
            p.Padding = new Thickness(20);
            p.Tag = GridPedidos;

            p.Template = (ControlTemplate)this.FindResource("BotaoPadrao");
            p.OverridesDefaultStyle = true;
            p.VerticalContentAlignment = VerticalAlignment.Center;
            p.HorizontalContentAlignment = HorizontalAlignment.Center;
            // #00FFFFFF has zero alpha, which makes the border fully transparent.
            p.BorderBrush = (SolidColorBrush)(new BrushConverter().ConvertFrom("#00FFFFFF"));
            p.Cursor = System.Windows.Input.Cursors.Hand;

  


            TextBlock txt = new TextBlock();
            txt.Foreground = (Brush)this.FindResource("Terciaria_ForeColor");

            txt.FontSize = 24;
            txt.Text = xMensagem;
            txt.TextAlignment = TextAlignment.Center;
            txt.HorizontalAlignment = HorizontalAlignment.Center;
            p.Content = txt;
            GridPedidos.Children.Add(p);
            // Placed in the row just added, so it sits below any rows that were not cleared.
            Grid.SetRow(p, GridPedidos.RowDefinitions.Count - 1);
            Grid.SetColumn(p, 0);

        }

        /// <summary>
        /// Builds one result button whose content is a 2-row, 5-column Grid. Column 0 holds the id,
        /// 1 the comanda, 2 the document over the name, 3 the status and 4 the item count and
        /// total. The status picks the background colour. The id TextBlock must stay the first
        /// child added, because sfButton_Click reads the id from Children[0].Tag.
        /// </summary>
        private Button RetornaPedidoGrid(int xIdPedido, string xComanda, String xDoc, string xNome, int xIndStatus, decimal xValor, int xQtd,DateTime? xDataReabertura=null, bool xPedidoReaberto = false)
        {
            Button xButton = new Button();
            xButton.Click += new RoutedEventHandler(sfButton_Click);
           
            // The button never takes keyboard focus, so keyboard selection goes through
            // Control_KeyDown and Grid_Terminal rather than through button focus.
            xButton.Focusable = false;    
            xButton.Tag = GridPedidos;
            xButton.Padding = new Thickness(0, 0, 0, 0);
        

            xButton.Template = (ControlTemplate)this.FindResource("BotaoPadrao");
            xButton.OverridesDefaultStyle = true;
            xButton.BorderBrush = (SolidColorBrush)(new BrushConverter().ConvertFrom("#00FFFFFF"));
            xButton.BorderThickness = new Thickness(0);
            xButton.Margin = new Thickness(0, 0, 4, 4);
            xButton.Cursor = System.Windows.Input.Cursors.Hand;
            xButton.Height = 60;
            xButton.HorizontalContentAlignment = HorizontalAlignment.Stretch;
            xButton.VerticalContentAlignment = VerticalAlignment.Stretch;

            Grid Grd = new Grid();
            Grd.Margin = new Thickness(-1);
            RowDefinition xrowGridNewRow = new RowDefinition();
            xrowGridNewRow.Height = new GridLength(1, GridUnitType.Star);
            Grd.RowDefinitions.Add(xrowGridNewRow);

            RowDefinition xrowGridNewRow2 = new RowDefinition();
            xrowGridNewRow2.Height = new GridLength(1, GridUnitType.Star);
            Grd.RowDefinitions.Add(xrowGridNewRow2);

            // The id, comanda, status and value columns size to their content, with minimums of
            // 120, 140, 100 and 150. The name column takes all remaining width.
            ColumnDefinition xcolGridNewColData1 = new ColumnDefinition();
            xcolGridNewColData1.MinWidth = 120;
       

            xcolGridNewColData1.Width = System.Windows.GridLength.Auto;

            ColumnDefinition xcolGridNewColean = new ColumnDefinition();

            xcolGridNewColean.MinWidth = 140;
 

            xcolGridNewColean.Width = System.Windows.GridLength.Auto;

            ColumnDefinition xcolGridNewColNome = new ColumnDefinition();
            xcolGridNewColNome.Width = new GridLength(1, GridUnitType.Star);

    
            ColumnDefinition xcolGridNewColStatus = new ColumnDefinition();
            xcolGridNewColStatus.MinWidth = 100;

            xcolGridNewColStatus.Width = System.Windows.GridLength.Auto;

            ColumnDefinition xcolGridNewColValor = new ColumnDefinition();
            xcolGridNewColValor.MinWidth = 150;

            xcolGridNewColValor.Width = System.Windows.GridLength.Auto;

  

            Grd.ColumnDefinitions.Add(xcolGridNewColData1);
            Grd.ColumnDefinitions.Add(xcolGridNewColean);
            Grd.ColumnDefinitions.Add(xcolGridNewColNome);
            Grd.ColumnDefinitions.Add(xcolGridNewColStatus);
            Grd.ColumnDefinitions.Add(xcolGridNewColValor);



            TextBlock txtIdPedido = new TextBlock();
            // This Tag holds the int id that sfButton_Click converts back. The displayed text is
            // the same number in bold.
            txtIdPedido.Tag = xIdPedido;
            txtIdPedido.Inlines.Add(new Bold(new Run(xIdPedido.ToString())));
            txtIdPedido.FontSize =25;
            txtIdPedido.Foreground = (Brush)this.FindResource("Terciaria_ForeColor");
            txtIdPedido.Margin = new Thickness(10, 0, 10, 0);
            txtIdPedido.VerticalAlignment = VerticalAlignment.Center;
            txtIdPedido.TextWrapping = TextWrapping.NoWrap;
            txtIdPedido.TextTrimming = TextTrimming.CharacterEllipsis;
            Grd.Children.Add(txtIdPedido);

            TextBlock txtComanda = new TextBlock();
            txtComanda.Tag = xComanda.ToString();


            // An empty comanda is shown as "-" so the column never looks blank.
            if (xComanda.Length == 0)
            {
                txtComanda.Text = "-";
     

            }
            else
             txtComanda.Text = xComanda;

            txtComanda.Foreground = (Brush)this.FindResource("Terciaria_ForeColor");

            txtComanda.TextWrapping = TextWrapping.NoWrap;

  

            txtComanda.FontWeight = FontWeights.Bold;
            txtComanda.FontSize = 25; 
            txtComanda.TextAlignment = TextAlignment.Center;
            txtComanda.Margin = new Thickness(20, 0, 20, 0);

            txtComanda.VerticalAlignment = VerticalAlignment.Center;
            txtComanda.TextTrimming = TextTrimming.CharacterEllipsis;

            Grd.Children.Add(txtComanda);

            TextBlock txtDoc = new TextBlock();
            txtDoc.Tag = xDoc.ToString();


            // With no document the TextBlock is collapsed, and later the name is made to span both
            // rows, centred.
            if (xDoc.Length == 0)
            {
    

                txtDoc.Visibility = Visibility.Collapsed;
            }
            else
                txtDoc.Text = Funcoes.FormataDocumento(xDoc.ToString());

            txtDoc.Foreground = (Brush)this.FindResource("Terciaria_DestaqueForeColor");

            txtDoc.TextWrapping = TextWrapping.NoWrap;
            txtDoc.FontSize = 19;

            txtDoc.Margin = new Thickness(0, 0, 0, 0);


            txtDoc.VerticalAlignment = VerticalAlignment.Bottom;
            txtDoc.TextTrimming = TextTrimming.CharacterEllipsis;

            Grd.Children.Add(txtDoc);

            TextBlock txtNome = new TextBlock();
            txtNome.Text = xNome.ToString();


            txtNome.FontSize = 19;
            txtNome.Foreground = (Brush)this.FindResource("Terciaria_ForeColor");

            txtNome.TextWrapping = TextWrapping.NoWrap;

      

   
     
            txtNome.TextTrimming = TextTrimming.CharacterEllipsis;

            Grd.Children.Add(txtNome);

        
            // All four brushes start from Terciaria_Background. The closing colour shifts its hue
            // by 140 and its brightness by -0.15. The "sent/finished" and "reopened" colours are
            // derived from the closing colour rather than from the resource, using hue 10 with
            // brightness +0.1 and hue 40 with brightness +0.25.
            string xTxtStatus = "";
            SolidColorBrush xCor = (SolidColorBrush)this.FindResource("Terciaria_Background");
            SolidColorBrush xCorFechamento = (SolidColorBrush)this.FindResource("Terciaria_Background");
            SolidColorBrush xCorBkg = (SolidColorBrush)this.FindResource("Terciaria_Background");
            SolidColorBrush xpedidoreaberto = (SolidColorBrush)this.FindResource("Terciaria_Background");

            xCorFechamento = new SolidColorBrush( Configuracoes.Cor_Terminal.AdicionarBrightness(Configuracoes.Cor_Terminal.AplicarHue(xCorFechamento.Color, 140), -0.15M));
            xCorBkg = new SolidColorBrush( Configuracoes.Cor_Terminal.AdicionarBrightness(Configuracoes.Cor_Terminal.AplicarHue(xCorFechamento.Color, 10),  0.1M));

            xpedidoreaberto = new SolidColorBrush(Configuracoes.Cor_Terminal.AdicionarBrightness(Configuracoes.Cor_Terminal.AplicarHue(xCorFechamento.Color, 40), 0.25M));
      
          
            // Status codes map to text and colour. 0 is Aberto, tinted with a tooltip when
            // reopened. 1 is Enviado and 4 is Finalizado, both using xCorBkg. 2 is Fechamento. 3
            // is Cancelado, a desaturated and darker base colour. Any other code shows "Não
            // Definido" on the untouched base background.
            switch (xIndStatus)
            {
     

                case 0: 

                    if (xPedidoReaberto)
                    {
                        xTxtStatus = "Aberto";
                        xCor = xpedidoreaberto;
                        // Calls .Value on the date, so it depends on the caller passing a date
                        // whenever xPedidoReaberto is true. Registro_LocalizarPedido sets both
                        // together.
                        xButton.ToolTip = "Pedido Reaberto Data:" + xDataReabertura.Value.ToString("dd/MM/yyyy HH:mm:ss") + " ";

                    }
                    else
                    {
                        xTxtStatus = "Aberto";
                    }
                 
                  
                    break;
                case 1:
                    xTxtStatus = "Enviado";
                    xCor = xCorBkg;
                    break;
                case 2:
                    xTxtStatus = "Fechamento";
                    xCor = xCorFechamento;

               
                    break;
                case 3:
                    xTxtStatus = "Cancelado";

                    // Derived from xCor, which at this point is still the base
                    // Terciaria_Background, not any of the derived brushes.
                    xCor = new SolidColorBrush(Configuracoes.Cor_Terminal.AdicionarBrightness(Configuracoes.Cor_Terminal.AdicionarSaturation(xCor.Color, -10), -0.2M));
                  
                    break;
                case 4:
                    xTxtStatus = "Finalizado";
                    xCor = xCorBkg;
                    break;

                default:
                    xTxtStatus = "Não Definido";

                    break;
            }

            xButton.Background = xCor;

            TextBlock txtStatus = new TextBlock();
            txtStatus.Text = xTxtStatus;
    
            txtStatus.FontSize = 15;
            txtStatus.FontWeight = FontWeights.Bold;
            txtStatus.Foreground = (Brush)this.FindResource("Terciaria_ForeColor");
        
            txtStatus.Margin = new Thickness(0,0, 10, 0);
            txtStatus.VerticalAlignment = VerticalAlignment.Center;

            txtStatus.TextWrapping = TextWrapping.NoWrap;
  
            txtStatus.TextTrimming = TextTrimming.CharacterEllipsis;
            txtStatus.TextAlignment = TextAlignment.Center;

            Grd.Children.Add(txtStatus);

            TextBlock txtQtd = new TextBlock();
            txtQtd.Inlines.Add(new Run("Qtd. Itens: "));
            txtQtd.Inlines.Add(new Bold(new Run(xQtd.ToString())));

    
            txtQtd.FontSize = 19;
            txtQtd.Foreground = (Brush)this.FindResource("Terciaria_ForeColor");

            txtQtd.Margin = new Thickness(0, 0, 10,  0);
            txtQtd.VerticalAlignment = VerticalAlignment.Bottom;

            txtQtd.TextWrapping = TextWrapping.NoWrap;

      
         
            txtQtd.TextTrimming = TextTrimming.CharacterEllipsis;

            txtQtd.TextAlignment = TextAlignment.Right;
            Grd.Children.Add(txtQtd);

            // Configuracoes.RetornaValor formats the total with 2 decimals, and only that part is
            // bolded after the "Total: " label.
            TextBlock txtValor = new TextBlock();
            txtValor.Inlines.Add(new Run("Total: "));
            txtValor.Inlines.Add(new Bold(new Run(Configuracoes.RetornaValor( xValor, 2))));

            txtValor.FontSize = 19;
            txtValor.Foreground = (Brush)this.FindResource("Terciaria_ForeColor");

            txtValor.Margin = new Thickness(0, 0, 10,  0);
            txtValor.VerticalAlignment = VerticalAlignment.Top;

            txtValor.TextWrapping = TextWrapping.NoWrap;

            txtValor.TextAlignment = TextAlignment.Right;


            txtValor.TextTrimming = TextTrimming.CharacterEllipsis;
            Grd.Children.Add(txtValor);

            Grid.SetRow(txtIdPedido, 0);
            Grid.SetRow(txtComanda, 0);
            Grid.SetRow(txtStatus, 0);
            // Without a document, the name spans both rows and is centred vertically. With one,
            // the document sits bottom-aligned in row 0 and the name top-aligned in row 1, so the
            // two lines meet at the middle of the button.
            if (xDoc.Length == 0)
            {
                Grid.SetRow(txtDoc, 0);
                Grid.SetRow(txtNome, 0);
                Grid.SetRowSpan(txtNome, 2);
                txtNome.VerticalAlignment = VerticalAlignment.Center;
            }
            else
            {
                Grid.SetRow(txtDoc, 0);
                Grid.SetRow(txtNome, 1);
                txtNome.VerticalAlignment = VerticalAlignment.Top;
            }
            Grid.SetRow(txtQtd, 0);
            Grid.SetRow(txtValor, 1);


            Grid.SetColumn(txtIdPedido, 0);
            Grid.SetColumn(txtComanda, 1);
            Grid.SetColumn(txtDoc, 2);
            Grid.SetColumn(txtNome, 2);
            Grid.SetColumn(txtStatus, 3);
            Grid.SetColumn(txtQtd, 4);
            Grid.SetColumn(txtValor, 4);

            // The id, comanda, status and total span both rows. The quantity stays in row 0 only.
            Grid.SetRowSpan(txtIdPedido, 2);
          
            Grid.SetRowSpan(txtComanda, 2);
            Grid.SetRowSpan(txtStatus, 2);
          
            Grid.SetRowSpan(txtValor, 2);

            xButton.Content = Grd;
            return xButton;
        }

        /// <summary>
        /// Runs the search and rebuilds the result list. It shows the loading overlay, clears
        /// children, rows and Tag, then calls LocalizarTodosPedidos with the single filter that
        /// applies. Each returned order, except IdPedido, gets a button. The first button added
        /// becomes GridPedidos.Tag and is handed to Grid_Terminal for focus tracking. Every exit
        /// path hides the loading overlay. xTopRegistros is passed straight to the service, and the
        /// button and Enter paths use the default 0.
        /// </summary>
        public void Registro_LocalizarPedido(int xTopRegistros=0)
        {
            Configuracoes.MostrarCarregando("Buscando Pedidos", "Reunindo Informações sobre os Pedidos");
            try
            {
                GridPedidos.Children.Clear();
                GridPedidos.RowDefinitions.Clear();
                GridPedidos.Tag = null;

          
                // One-hour send and receive timeouts, plus message and buffer limits of 2147483647
                // (int.MaxValue), keep slow or large result tables from being cut off by the
                // binding's defaults.
                System.ServiceModel.BasicHttpBinding myBinding = new System.ServiceModel.BasicHttpBinding();

                myBinding.SendTimeout = new TimeSpan(1, 0, 0);
                myBinding.ReceiveTimeout = new TimeSpan(1, 0, 0);
                myBinding.MaxReceivedMessageSize = 2147483647;
                myBinding.MaxBufferSize = 2147483647;
                System.ServiceModel.EndpointAddress endpointAddress = new System.ServiceModel.EndpointAddress(Configuracoes.TerminalServer);
                wsTerminalServer.TerminalClient xTerminal = new wsTerminalServer.TerminalClient(myBinding, endpointAddress);

                xTerminal.ClientCredentials.Windows.AllowedImpersonationLevel = System.Security.Principal.TokenImpersonationLevel.Anonymous;

                string xDoc = string.Empty;
                int xPedido = 0;
                string xComanda = string.Empty;
                string xRazao = string.Empty;

                string xMensagem = string.Empty;
                int xErro = 0;

                // Only the first checked radio, in the order Documento, Razao, Numero, Comanda,
                // fills its parameter. The others stay empty or 0. If none is checked, every
                // filter is sent empty.
                if (RdDocumento.IsChecked == true)
                {
                    xDoc = Converte.ToAlphaNumericString(TxtFiltro.Text);
                }
                else if (RdRazao.IsChecked == true)
                {
                    xRazao = TxtFiltro.Text;


                }
                else if (RdNumero.IsChecked == true)
                {
                    xPedido = Converte.CInt(TxtFiltro.Text);


                }
                else if (RdComanda.IsChecked == true)
                {
                    xComanda = TxtFiltro.Text;

                    // The comanda prefix is added unless the text already starts with it. IndexOf
                    // returns 0 only for a match at the start, so with prefix P, "12" becomes
                    // "P12" while "P12" is left as it is.
                    if (TxtFiltro.Text.IndexOf(Configuracoes.PrefixoComanda) !=0)
                    {
                        xComanda = Configuracoes.PrefixoComanda + xComanda;

                    }

                    // Writes the prefixed value back so the box shows exactly what was searched.
                    TxtFiltro.Text = xComanda;
                }

                DataTable xDTPedidos = xTerminal.LocalizarTodosPedidos(out  xMensagem, out  xErro, Configuracoes.Usuario, xPedido, xComanda, xDoc, xRazao,xTopRegistros);

                // Error code 1 resets the whole screen through Registro_Limpar before showing the
                // server's message. Other non-zero codes carry on to the result checks.
                if (xErro == 1)
                {
                    Registro_Limpar();
                    Configuracoes.OcultarCarregando();
                    Configuracoes.MostrarMensagem("Pesquisar Pedidos", xMensagem, Mensagem.TpMensagem.Erro, new String[] { "OK" }, "OK", Window.GetWindow(this), true, true);
                    return;
                }
                if (xDTPedidos == null || xDTPedidos.Rows.Count == 0)
                {
                    Configuracoes.OcultarCarregando();
                    Registro_LimparGrid("Nenhum Pedido com o Filtro escolhido foi Encontrado");
                    return;
                }
                // Row counts buttons actually added, not rows read. Skipped orders do not count,
                // so the first added button is the one chosen as default.
                int Row = 0;
                // This placeholder button is replaced as soon as the first order is added. It is
                // only used if Row ends above 0.
                Button xButtonSelecionado = new Button();

                foreach (DataRow xdrPedidos in xDTPedidos.Rows)
                {

                    if (Converte.CInt(xdrPedidos["ped_idPedido"]) != IdPedido)
                    {
                        Boolean PedidoReaberto = false;
                        DateTime? xDataReabertura = null;

                        // An order counts as reopened only when the table has the ped_dReabertura
                        // column and its value converts to a non-blank string. A missing column
                        // leaves it not reopened.
                        if (xdrPedidos.Table.Columns["ped_dReabertura"] != null)
                        {
                            if (xdrPedidos["ped_dReabertura"] != null)
                            {
                                if(!String.IsNullOrWhiteSpace(Converte.ParseString(xdrPedidos["ped_dReabertura"])))
                                {

                                    PedidoReaberto = true;
                                    xDataReabertura = Converte.ToDateNullable(xdrPedidos["ped_dReabertura"]);
                                }
                              
                            }
                        }

                        

                        // Each order adds its own row definition, and the button goes into that
                        // last row, column 0.
                        RowDefinition xrowGridNewRow = new RowDefinition();
                        GridPedidos.RowDefinitions.Add(xrowGridNewRow);

                        Button xBtn = RetornaPedidoGrid(Converte.CInt(xdrPedidos["ped_idPedido"]), Converte.CString(xdrPedidos["ped_nroComanda"]), Converte.CString(xdrPedidos["ped_docCliente"]),Converte.CString(xdrPedidos["ped_xNomeCliente"]), Converte.CInt(xdrPedidos["ped_indStatus"]), Converte.CDecimal(xdrPedidos["ped_vProd"], 2), Converte.CInt(xdrPedidos["ped_qtdItens"]), xDataReabertura,  PedidoReaberto);

                        if(Row==0)
                        {
                            xButtonSelecionado = xBtn;
                        }
                      
                        GridPedidos.Children.Add(xBtn);
                        Grid.SetRow(xBtn, GridPedidos.RowDefinitions.Count - 1);
                        Grid.SetColumn(xBtn, 0);
                        Row++;

                    }


                }
                // Reached when every returned row was the excluded IdPedido. The placeholder is
                // shown instead of an empty grid.
                if (Row == 0)
                {
                    Configuracoes.OcultarCarregando();
                    Registro_LimparGrid("Nenhum Pedido com o Filtro escolhido foi Encontrado");
                    return;
                }
                // Enter with Digitou false opens this button through sfButton_Click.
                GridPedidos.Tag = xButtonSelecionado;
                Configuracoes.Grid_Terminal.AdicionaFocusRegistro(ScrollPedidos, GridPedidos, xButtonSelecionado, true, this);



          


                Configuracoes.OcultarCarregando();
                // Clearing the flag only here means a failed or empty search leaves Digitou as it
                // was.
                Digitou = false;

            }
            catch (Exception ex)
            {
                // Any exception, including from the service call, hides the overlay and shows
                // ex.Message. The grid is left as cleared or partly filled.
                Configuracoes.OcultarCarregando();
                Configuracoes.MostrarMensagem("Pesquisar Pedidos", "Não foi possível realizar a Pesquisa de Pedidos.\n\nDetalhe:" + ex.Message, Mensagem.TpMensagem.Erro, new String[] { "OK" }, "OK", Window.GetWindow(this), true, true);
            }
        }
        public LocalizarPedido()
        {
            InitializeComponent();



            // Focusing the filter box triggers the shared virtual-keyboard handler.
            // Registro_ValidarTeclado separately raises OnTecladoVirtual to pick the keyboard
            // type.
            TxtFiltro.GotFocus += Configuracoes.onAbrirTecladoVirtual;
            Configuracoes.Cor_Terminal.InicializarCores(this, null);

            ImgVoltar.Loaded += Configuracoes.Cor_Terminal.ImageTerciaria_Loaded;

            ImgBuscar.Loaded += Configuracoes.Cor_Terminal.ImageTerciaria_Loaded;
            RdComanda.Content = "Comanda";

        }

        /// <summary>
        /// Text filters (Razao, Documento) ask for keyboard type 2, and number-like filters
        /// (Numero, Comanda) ask for type 3. Nothing happens without subscribers.
        /// </summary>
        public void Registro_ValidarTeclado()
        {
            if (RdRazao.IsChecked == true || RdDocumento.IsChecked == true)
            {
                if (OnTecladoVirtual != null)
                {
                    OnTecladoVirtual(2);

                }
            }
            else
            {
                if (OnTecladoVirtual != null)
                {
                    OnTecladoVirtual(3);

                }
            }
        }

        private void sfButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {

            // Walks Button → Grid content → first child TextBlock → Tag to recover the id stored
            // by RetornaPedidoGrid. Both parameters may be null-like when Control_KeyDown calls
            // this with GridPedidos.Tag and no event args.
            int xIdPedido = Converte.CInt(((TextBlock)((Grid)((Button)sender).Content).Children[0]).Tag);

            if (onRegistro_PedidoLocalizado != null)
            {
                onRegistro_PedidoLocalizado(xIdPedido);

            }


        }

        private void BtnBuscar_Click(object sender, RoutedEventArgs e)
        {

            Registro_LocalizarPedido();

        }

        /// <summary>
        /// Sends 0 so the host treats the screen as closed without a selection.
        /// </summary>
        private void BtnCancelarTela_Click(object sender, RoutedEventArgs e)
        {
            if (onRegistro_PedidoLocalizado != null)
            {
                onRegistro_PedidoLocalizado(0);

            }
        }

        /// <summary>
        /// Enter searches if the user has typed since the last search, otherwise it opens the
        /// default order in GridPedidos.Tag. Escape sends 0. Up/Down are passed to Grid_Terminal to
        /// move through rows. Left/Right cycle the filter. Any other key is applied to the filter
        /// text through Configuracoes.RetornaStringControle.
        /// </summary>
        public void Control_KeyDown(Object sender, System.Windows.Input.KeyEventArgs e)
        {

            if (e.Key == Key.Enter)
            {
                if (Digitou)
                {
                    BtnBuscar_Click(null, null);
                }
                else
                {

                    if (GridPedidos.Tag != null)
                    {


                        sfButton_Click((Button)GridPedidos.Tag, null);
                    }

                }
                // Enter returns without setting e.Handled, so it still propagates after searching
                // or selecting.
                return;


            }
            else if (e.Key == Key.Escape)
            {
                if (onRegistro_PedidoLocalizado != null)
                {
                    onRegistro_PedidoLocalizado(0);

                }
            }
            else if (e.Key == Key.Up || e.Key == Key.Down)
            {
                Configuracoes.Grid_Terminal.ManipulaRegistrosGrid(ScrollPedidos, GridPedidos, e.Key, this, true, 0);
                e.Handled = true;

            }
            else if (e.Key == Key.Left || e.Key == Key.Right)
            {
                // Moving right cycles Numero → Comanda → Documento → Razao → Numero, and Left goes
                // the reverse way. Registro_ValidarTeclado then matches the virtual keyboard to
                // the new filter.
                Digitou = true;

                if (Converte.CBool(RdNumero.IsChecked))
                {

                    if (e.Key == Key.Left)
                    {
                        RdRazao.IsChecked = true;
                    }
                    else
                    {
                        RdComanda.IsChecked = true;

                    }


                }
                else if (Converte.CBool(RdComanda.IsChecked))
                {


                    if (e.Key == Key.Left)
                    {
                        RdNumero.IsChecked = true;
                    }
                    else
                    {
                        RdDocumento.IsChecked = true;

                    }

                }
                else if (Converte.CBool(RdDocumento.IsChecked))
                {


                    if (e.Key == Key.Left)
                    {
                        RdComanda.IsChecked = true;
                    }
                    else
                    {
                        RdRazao.IsChecked = true;

                    }

                }
                else if (Converte.CBool(RdRazao.IsChecked))
                {



                    if (e.Key == Key.Left)
                    {
                        RdDocumento.IsChecked = true;
                    }
                    else
                    {
                        RdNumero.IsChecked = true;

                    }

                }
                Registro_ValidarTeclado();

                e.Handled = true;
            }
            else
            {
                Digitou = true;

                string xValor = TxtFiltro.Text;
                // The keystroke is applied to the text here rather than by the TextBox itself. The
                // text before and after are compared to know whether the key changed anything.
                TxtFiltro.Text = Configuracoes.RetornaStringControle(TxtFiltro.Text, e, false, false);
                if (xValor != TxtFiltro.Text)
                {

                    // A text change drops the default order, so a stale selection cannot be
                    // opened. Enter already searches again because Digitou is true.
                    GridPedidos.Tag = null;
                    // Taken here, so the focused box does not type it a second time.
                    e.Handled = true;


                }
            }
        }

        /// <summary>
        /// Touching the box refreshes the keyboard type and marks the text as typed, so the next
        /// Enter runs a search.
        /// </summary>
        private void TxtFiltro_TouchDown(object sender, TouchEventArgs e)
        {
            Registro_ValidarTeclado();
            Digitou = true;
        }

        private void TxtFiltro_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Mouse clicks reuse the touch logic. The null arguments are not read there.
            TxtFiltro_TouchDown(null, null);
        }
    }
}
