/*
 * Lets the operator pick a delivery fee and the payment methods for one order, then writes the
 * choices back to the order through the terminal-server client or sends the order to an external
 * freight service. Registro_Preencher loads the order, its items and the delivery product, works
 * out a subtotal and a suggested fee, and then calls Registro_PreencherGrid to build one button
 * row for the fee and one per payment method. Each row keeps its own state: the name TextBlock's
 * Tag holds the selected flag and the amount TextBox's Tag holds the payment type.
 * GridScrollPagamentos.Name switches between normal mode and "GridScrollPagamentosZapp" mode, and
 * its Tag holds the focused row. In Zapp mode a successful CalcularFreteZappLivery must come
 * before PedidoZappLivery will send anything, and the FreteZappLiveryCalculado flag links the two
 * calls.
 */
using Zenlenex_Framework.Util;
using TelriZo.TerminalClient.Wpf.Code;
using TelriZo.TerminalClient.Wpf.wsTerminalServer;
using TelriZo.TerminalClient.Wpf.ZappLivery;
using TelriZo.TerminalClient.Wpf.ZappLivery.Modelo;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml;
using System.Xml.Linq;
using WindowsInput.Native;
using InputSimulator = WindowsInput.InputSimulator;
using KeyboardSimulator = WindowsInput.KeyboardSimulator;

namespace TelriZo.TerminalClient.Wpf.Controls
{
    public partial class OpcaoDelivery : UserControl
    {
        #region Delegates

        /// <summary>
        /// Raised with true when the operator leaves through BtnSair or Escape. Raised with false
        /// after a normal save and after each attempt to send in Zapp mode, whether or not the send
        /// succeeded.
        /// </summary>
        public delegate void Fechar(bool xCancelou);
        public event Fechar OnFechar;

        /// <summary>
        /// Raised to pass control to the address screen for IdPedido when the destination is
        /// missing or was rejected by the freight lookup. The control collapses itself before
        /// raising it, and SeguirFluxo is passed through unchanged.
        /// </summary>
        public delegate void AbrirInformacaoDelivery(int IdPedido, bool xSeguirFluxo);
        public event AbrirInformacaoDelivery OnAbrirInformacaoDelivery;

        #endregion

        #region Propiedades

        /// <summary>
        /// Order being edited. It must be set before Registro_Preencher runs, and a value of zero
        /// makes Registro_Salvar refuse to save.
        /// </summary>
        public int IdPedido { get; set; }
        /// <summary>
        /// Only used to format the delivery product code for the product lookup in
        /// Registro_Preencher.
        /// </summary>
        public int IdTabela { get; set; }

        /// <summary>
        /// The order's ped_infAdic as loaded. Text before the first '\0' is free text that
        /// Registro_Salvar keeps. The '\0'-separated entries after it are payment lines from an
        /// earlier save, which Registro_PreencherGrid parses to preselect rows.
        /// </summary>
        private string InfAdicFinal { get; set; }
        /// <summary>
        /// UCom, VOrig, DescProd, Categoria, Subcategoria and Setor describe the delivery item.
        /// Registro_Preencher resets them to defaults and then overwrites them from the delivery
        /// product, and PedidoItensSalvar sends them back. VOrig is also replaced by the computed
        /// freight in Zapp mode.
        /// </summary>
        private string UCom { get; set; }
        private decimal VOrig { get; set; }
        private string DescProd { get; set; }
        private string Categoria { get; set; }
        private string Subcategoria { get; set; }
        private string Setor { get; set; }
        /// <summary>
        /// Sum of ped_vProd over the order items, leaving out the delivery item and items with
        /// ped_indStatus 3. Registro_PreencherTotal adds the fee to this value.
        /// </summary>
        private decimal vTotal { get; set; }
        public bool SeguirFluxo { get; set; }
        /// <summary>
        /// Set to true only after a freight lookup returns 200. It is cleared after every send
        /// attempt, so each send needs a fresh calculation first.
        /// </summary>
        private bool FreteZappLiveryCalculado { get; set; }
        /// <summary>
        /// Records whether the last distance lookup answered OK for both the request and its single
        /// element.
        /// </summary>
        private bool EnderecoValido { get; set; }
        /// <summary>
        /// Stays false until the first Registro_Preencher finishes. Registro_LimparGrid checks
        /// OpDelivery during that first load, and the flag stops OpDelivery_Checked from starting a
        /// second, nested reload.
        /// </summary>
        private bool OpdeliveryCheck { get; set; }

        #endregion

        #region Registro

        /// <summary>
        /// Appends one row holding a plain message button to xGrid without removing existing
        /// children, and clears the grid's Tag so no row counts as focused. Registro_Preencher
        /// calls it with an empty message as a placeholder while data loads. Registro_PreencherGrid
        /// calls it when no fee or payment row was added. Checking OpDelivery at the end can raise
        /// OpDelivery_Checked.
        /// </summary>
        public void Registro_LimparGrid(Grid xGrid, string xMensagem)
        {
            // With Tag null, the Return and digit handling in ManipulaTeclaForm finds no focused
            // row to act on.
            xGrid.Tag = null;
            RowDefinition rowdef;

            rowdef = new RowDefinition();
            xGrid.RowDefinitions.Add(rowdef);

            // Tag points back to the grid, the same way payment rows do. The name "BrdSemCad"
            // keeps it out of every loop that looks for "btnFPag".
            var btn = new Button
            {
                Name = "BrdSemCad",
                Background = FindResource("Terciaria_Background") as Brush,
                Focusable = false,
                Margin = new Thickness(0, 0, 0, 0),
                Padding = new Thickness(0),
                Tag = xGrid,
                Template = (ControlTemplate)FindResource("BotaoPadrao"),
                OverridesDefaultStyle = true,
                Height = 48,
                VerticalContentAlignment = VerticalAlignment.Center,
                HorizontalContentAlignment = HorizontalAlignment.Center,
                BorderBrush = (Brush)new BrushConverter().ConvertFrom("#00FFFFFF"),
                BorderThickness = new Thickness(3),
                Cursor = Cursors.Hand,
            };

            var txt = new TextBlock
            {
                Foreground = FindResource("Terciaria_ForeColor") as Brush,
                FontSize = 20,
                Text = xMensagem,
                TextAlignment = TextAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center,
            };

            btn.Content = txt;
            xGrid.Children.Add(btn);
            // Row index is the last RowDefinition, which is the one added just above.
            Grid.SetRow(btn, xGrid.RowDefinitions.Count - 1);
            Grid.SetColumn(btn, 0);

            //Marcar OpDelivery
            OpDelivery.IsChecked = true;
        }

        /// <summary>
        /// Asks the Google Distance Matrix XML endpoint for the driving distance from
        /// EnderecoOrigem to txtLocalEntrega.Tag, which holds "cep-street". It puts the distance
        /// text in txtDistancia and the fee (km × ValorKM, formatted F2) in txtValorKM.Tag. It runs
        /// only when the distance matrix setting is on, or when xZappLivery forces it. Any
        /// exception is swallowed, so earlier values stay in place. Example: 12.4 km at ValorKM
        /// 1.50 gives 18.60, or 18.00 when ArredondaTaxaEntrega rounds the distance to 12 first.
        /// </summary>
        public void Registro_CalcularDistancia(bool xZappLivery = false)
        {
            try
            {
                if (!Configuracoes.UtilizarDistanceMatrix && !xZappLivery)
                    return;

                if (string.IsNullOrWhiteSpace(Configuracoes.EnderecoOrigem))
                    return;

                // Registro_Preencher sets this Tag to "" before anything else reads it, so an
                // empty destination ends the call here instead of sending a request.
                if (string.IsNullOrWhiteSpace(txtLocalEntrega.Tag.ToString()))
                    return;

                // Uses the configured key, or a fixed literal when the setting is blank.
                string apiDistancematrix = string.IsNullOrWhiteSpace(Configuracoes.ApiDistancematrix) ? "YOUR_GOOGLE_API_KEY" : Configuracoes.ApiDistancematrix;

                // XElement.Load downloads and parses the XML response synchronously. Origin and
                // destination are concatenated into the query as they are.
                var xmlDoc = XElement.Load("https://maps.googleapis.com/maps/api/distancematrix/xml?origins=" + Configuracoes.EnderecoOrigem
                                           + "&destinations=" + txtLocalEntrega.Tag.ToString()
                                           + "&mode=driving&language=pt-BR&sensor=false&key=" + apiDistancematrix);

                // Both the top-level status and the status of the single row/element must be "OK".
                // Otherwise EnderecoValido becomes false and txtDistancia and txtValorKM.Tag keep
                // their previous values.
                if (xmlDoc.Element("status").Value == "OK" && xmlDoc.Element("row").Element("element").Element("status").CStringElement() == "OK")
                {
                    string endereco = xmlDoc.Element("row").Element("element").Element("distance").Element("text").CStringElement();
                    // Removes the " km" suffix and parses the rest with CDecimal. The displayed
                    // text keeps the original wording.
                    decimal distance = endereco.Replace(" km", "").CDecimal();
                    txtDistancia.Text = endereco;
                    this.EnderecoValido = true;
                    // Rounding happens before the multiplication, so it rounds the distance, not
                    // the resulting fee.
                    if (Configuracoes.ArredondaTaxaEntrega)
                    {
                        distance = Math.Round(distance);
                    }
                    // Stored as an F2 string. Registro_Preencher reads it back with CDecimal(2)
                    // for both the label and the fee choice.
                    txtValorKM.Tag = (distance * Configuracoes.ValorKM).ToString("F2");
                }
                else
                {
                    this.EnderecoValido = false;
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Main load. It shows the loading panel, resets labels and fields to defaults, puts a
        /// placeholder in the grid and opens a terminal-server client. It then loads the order
        /// (stopping on error or no rows) and its items, and sums the items without the delivery
        /// item. When CodigoEntrega is set, it also resolves the delivery product, the address, the
        /// distance and a suggested fee. Finally it shows the total and builds the payment grid.
        /// Any exception hides the loading panel and shows the message.
        /// </summary>
        public void Registro_Preencher()
        {
            try
            {
                Configuracoes.MostrarCarregando("Localizando Opções de Delivery", "Aguarde enquanto carregamos as Formas de Pagamento e o a Taxa de Entrega do Pedido");

                // Defaults stay in effect when the delivery product lookup returns no row.
                InfAdicFinal = string.Empty;
                UCom = "UN";
                VOrig = 0M;
                DescProd = "TAXA DE ENTREGA";
                Categoria = "";
                Subcategoria = "";
                Setor = "ENTREGA";

                // An empty Tag means "no destination". CalcularDistancia, PedidoZappLivery and
                // CalcularFreteZappLivery all check for it.
                txtLocalEntrega.Text = "Não Definido";
                txtLocalEntrega.Tag = "";
                txtDistancia.Text = "-";
                txtValorKM.Text = Configuracoes.RetornaValor(0, 2);
                txtValorKM.Tag = 0.ToString("F2");
                calculadoKmZappLivery.Text = "Calculado KM";

                txtValorPadrao.Text = Configuracoes.RetornaValor(0, 2);


                txtValorTabelaAndZappLivery.Text = "Valor de Tabela";


                // Restores the labels that CalcularFreteZappLivery hides or renames, so a reload
                // after Zapp mode returns to the normal view.
                txtValorUltimaEntrega.Visibility = Visibility.Visible;
                titleUltimaEntrega.Visibility = Visibility.Visible;
                titleUltimaEntrega.Text = "Última Entrega";
                txtValorUltimaEntrega.Text = Configuracoes.RetornaValor(0, 2);
                Registro_LimparGrid(GridScrollPagamentos, "");
                // Tag stays null unless a delivery code is configured. Registro_PreencherGrid adds
                // the fee row only when this Tag is set.
                txtValorUltimaEntrega.Tag = null;
                GridEntrega.Visibility = Visibility.Collapsed;

                //Instanciar o Servidor do Terminal.
                var bindingTerminalServer = new System.ServiceModel.BasicHttpBinding();
                // One-hour send and receive timeouts and maximum message sizes. The same binding
                // setup is repeated in Registro_Salvar and RealizarPedidoZappLivery.
                bindingTerminalServer.SendTimeout = new TimeSpan(1, 0, 0);
                bindingTerminalServer.ReceiveTimeout = new TimeSpan(1, 0, 0);
                bindingTerminalServer.MaxReceivedMessageSize = 2147483647;
                bindingTerminalServer.MaxBufferSize = Int32.MaxValue;
                var tcsa = new System.ServiceModel.EndpointAddress(Configuracoes.TerminalServer);
                var cln = new wsTerminalServer.TerminalClient(bindingTerminalServer, tcsa);
                cln.ClientCredentials.Windows.AllowedImpersonationLevel = System.Security.Principal.TokenImpersonationLevel.Anonymous;

                //Carregar o Pedido para Localizar o Cliente.
                string retTexto;
                int retNumero;
                var pedido = cln.LocalizarPedidoTable(out retTexto, out retNumero, Configuracoes.Usuario, IdPedido);
                // The terminal server signals failure with retNumero 1 and puts the reason in
                // retTexto.
                if (retNumero == 1)
                {
                    Configuracoes.OcultarCarregando();
                    Configuracoes.MostrarMensagem("Consulta Pedido", "Erro na consulta do Pedido: " + retTexto, Mensagem.TpMensagem.Alerta);
                    return;
                }
                if (pedido == null || pedido.Rows.Count == 0)
                {
                    Configuracoes.OcultarCarregando();
                    Configuracoes.MostrarMensagem("Consulta Pedido", "Pedido não encontrado", Mensagem.TpMensagem.Alerta);
                    return;
                }

                //Carregar os Itens do Pedido
                var pedidoItem = cln.LocalizarPedidoItens(out retTexto, out retNumero, Configuracoes.Usuario, IdPedido, -1, -1);

                // Localiza o item da Entrega para não somá-lo ao total
                var itemExclusao = cln.PedidoLocalizarItem(out retTexto, out retNumero, Configuracoes.Usuario, IdPedido, Configuracoes.CodigoEntrega);

                // With no delivery code configured, the id to exclude is forced to 0 whatever
                // PedidoLocalizarItem returned.
                if (string.IsNullOrEmpty(Configuracoes.CodigoEntrega))
                {
                    itemExclusao = 0;
                }

                // DataTable.Select filter. Example: item 10 at 5.00, item 11 (delivery) at 8.00
                // and item 12 with status 3 at 4.00 leave only item 10, so vTotal is 5.00.
                var selPedidoItem = pedidoItem.Select(@"ped_idItem<>" + itemExclusao + @" and ped_indStatus<>3");

                //Calcula quanto que foi gasto no pedido sem o valor da entrega.
                decimal vTotal = 0;
                for (int j = 0; j < selPedidoItem.Length; j++)
                {
                    // Each item value is rounded to CasasValor before it is added.
                    vTotal += selPedidoItem[j]["ped_vProd"].ToDecimal(Configuracoes.CasasValor);
                }
                //Carrega os detalhes da entrega;
                string cep = pedido.Rows[0]["ped_cep"].CString();
                string endereco = pedido.Rows[0]["ped_xLgr"].CString();

                // Copies the local sum into the field that Registro_PreencherTotal reads.
                this.vTotal = vTotal;
                if (Configuracoes.CodigoEntrega.Length > 0)
                {
                    //Mostra a taxa de entrega no pedido.
                    GridEntrega.Visibility = Visibility.Visible;

                    decimal viCompra;
                    viCompra = 0;

                    decimal? ultimaEntrega;
                    ultimaEntrega = null;

                    // ped_vProduto from the last-value lookup. A positive value here takes
                    // priority over every other fee source further down.
                    decimal produtoAnterior = 0;

                    // A failure of this lookup is ignored, leaving produtoAnterior at 0 and
                    // ultimaEntrega null.
                    try
                    {
                        var pedidoUltimaEntrega = cln.LocalizarUltimoValorProdutoCep(out retTexto, out retNumero, Configuracoes.Usuario, IdPedido, Configuracoes.CodigoEntrega);
                        if (pedidoUltimaEntrega != null && pedidoUltimaEntrega.Rows.Count > 0)
                        {
                            produtoAnterior = pedidoUltimaEntrega.Rows[0]["ped_vProduto"].CDecimal(2);
                            ultimaEntrega = pedidoUltimaEntrega.Rows[0]["ped_vUltimoProduto"].CDecimalNullable(2);
                        }
                    }
                    catch
                    {

                    }

                    // Looks up the delivery product by its formatted code for IdTabela. Its first
                    // row supplies the registered price and the item description fields.
                    var retdadosProduto = cln.LocalizarProduto(out retTexto, out retNumero, Configuracoes.Usuario, "", "", Configuracoes.FormatarCodigoLocalizar(Configuracoes.CodigoEntrega, this.IdTabela), "", string.Empty);
                    if (retdadosProduto != null && retdadosProduto.Rows.Count > 0)
                    {
                        viCompra = retdadosProduto.Rows[0]["pro_vUnCom"].CDecimal(2);
                        UCom = retdadosProduto.Rows[0]["pro_uCom"].CString();
                        DescProd = retdadosProduto.Rows[0]["pro_descProduto"].CString();
                        Categoria = retdadosProduto.Rows[0]["pro_descCategoria"].CString();
                        Subcategoria = retdadosProduto.Rows[0]["pro_descSubCategoria"].CString();
                        Setor = retdadosProduto.Rows[0]["pro_descSetor"].CString();
                        VOrig = viCompra;
                    }

                    //Mostrar o Código do Cep.
                    txtLocalEntrega.Text = "";
                    // The label shows the CEP in bold followed by the street. The Tag keeps
                    // "cep-street", which serves as the destination text for both the distance and
                    // freight lookups.
                    txtLocalEntrega.Inlines.Add(new Bold(new Run(cep)));
                    txtLocalEntrega.Inlines.Add(" - " + endereco);
                    txtLocalEntrega.Tag = cep + "-" + endereco;
                    // Distance is computed only when an origin address is configured.
                    if (Configuracoes.EnderecoOrigem.Length > 0)
                    {
                        Registro_CalcularDistancia();
                    }

                    // Shows the km-based fee, or 0 when no distance was computed.
                    txtValorKM.Text = Configuracoes.RetornaValor(txtValorKM.Tag.CDecimal(2), 2);

                    var vKm = txtValorKM.Tag.CDecimal(2);
                    var PropFore = FindResource("Terciaria_DestaqueForeColor") as SolidColorBrush;

                    // "0" means within range. "1" marks the distance as over DistanciaMaxima, and
                    // Registro_Salvar then asks for confirmation.
                    txtDistancia.Tag = "0";

                    // Converts the km figure to metres before comparing. Example: 12.4 km becomes
                    // 12400, which is flagged when DistanciaMaxima is 10000.
                    if (txtDistancia.Text.Replace(" km", "").CDecimal() * 1000 > Configuracoes.DistanciaMaxima)
                    {
                        // Builds the warning brush by passing the normal highlight color through
                        // AplicarHue, AplicarSaturation and AdicionarBrightness with the values
                        // shown.
                        PropFore = new SolidColorBrush(Configuracoes.Cor_Terminal
                        .AdicionarBrightness(
                        Configuracoes.Cor_Terminal
                            .AplicarSaturation(
                            Configuracoes.Cor_Terminal
                                .AplicarHue(PropFore.Color, 0), 1),
                        -0.30M));
                        txtDistancia.Tag = "1";
                    }

                    lblDistancia.Foreground = PropFore;
                    txtDistancia.Foreground = PropFore;

                    //Preenche o valor da Entrega Cadastrado
                    txtValorPadrao.Text = Configuracoes.RetornaValor(viCompra);

                    //Preenche o valor da Ultima Entrega.
                    txtValorUltimaEntrega.Text = !ultimaEntrega.HasValue ? "-" : Configuracoes.RetornaValor(ultimaEntrega.Value);

                    // Suggested fee, in order of priority: produtoAnterior if positive; otherwise
                    // the km fee if it is positive and above the registered price; otherwise the
                    // last delivery value; otherwise the registered price. Example: with
                    // produtoAnterior 0 and a registered price of 10.00, a km fee of 18.60 wins; a
                    // km fee of 6.00 falls through to the last delivery value if there is one, or
                    // else to 10.00.
                    var valor = produtoAnterior > 0 ? produtoAnterior : (vKm > 0 && vKm > viCompra ? vKm : (ultimaEntrega.HasValue ? ultimaEntrega.Value : viCompra));
                    // Stored as a decimal. Registro_PreencherGrid uses it as the fee row's
                    // starting amount.
                    txtValorUltimaEntrega.Tag = valor;
                }

                // Total shown is the subtotal plus the suggested fee.
                Registro_PreencherTotal(txtValorUltimaEntrega.Tag.ToDecimal(Configuracoes.CasasValor));

                // Must be set before Registro_PreencherGrid runs, because the grid parses it to
                // preselect earlier payments.
                InfAdicFinal = pedido.Rows[0]["ped_infAdic"].CString();

                Registro_PreencherGrid(GridScrollPagamentos);

                // With the Zapp feature off, the mode selector is hidden.
                if (!Configuracoes.ZappLivery.UtilizaZappLivery)
                    GridOpDelivery.Visibility = Visibility.Collapsed;

                // From now on, checking OpDelivery reloads the screen.
                OpdeliveryCheck = true;
                Configuracoes.OcultarCarregando();
            }
            catch (Exception ex)
            {
                Configuracoes.OcultarCarregando();
                Configuracoes.MostrarMensagem("Consulta Pedido", "Erro na consulta do Pedido: " + ex.Message, Mensagem.TpMensagem.Alerta);
            }
        }

        /// <summary>
        /// Adds the fee to vTotal, each rounded to CasasValor, and shows the result after "R$ ".
        /// Registro_Salvar and the payment parsing read the total back by removing that prefix.
        /// Example: a fee of 8 with a subtotal of 5 shows R$ 13.
        /// </summary>
        public void Registro_PreencherTotal(decimal xValorEntrega)
        {
            decimal novoTotal = xValorEntrega.ToDecimal(Configuracoes.CasasValor) + vTotal.ToDecimal(Configuracoes.CasasValor);
            TxtValorTotal.Text = $"R$ {novoTotal.ToDecimal(2)}";
        }

        /// <summary>
        /// Rebuilds the grid from scratch in this order: an optional fee row (type 3), a reserved
        /// header row, then one row per payment method. The header goes in last because its label
        /// depends on whether any method has type 2. Outside Zapp mode, earlier entries in
        /// InfAdicFinal preselect rows and restore their amounts. The first row built becomes the
        /// grid's Tag and gets focus.
        /// </summary>
        public void Registro_PreencherGrid(Grid xGrid, bool xZapp = false, decimal valorZapp = 0)
        {
            try
            {
                // LIMPA O GRID
                xGrid.Children.Clear();
                xGrid.RowDefinitions.Clear();

                Button btn = null;

                RowDefinition rowdef;
                // A fee row is added only once a suggested fee exists, meaning a delivery code is
                // configured.
                if (txtValorUltimaEntrega.Tag != null)
                {
                    //Adiciona a Linha da Taxa de Entrega para o Grid
                    rowdef = new RowDefinition();
                    xGrid.RowDefinitions.Add(rowdef);

                    // Type 3 with a null selection, so the row has no check image but is treated
                    // as selected and its amount box is enabled. In Zapp mode its amount is the
                    // freight; otherwise it is the suggested fee.
                    var sfd = RetornaFormaPagamento("Taxa de Entrega", 3, null, xZapp ? valorZapp : txtValorUltimaEntrega.Tag.CDecimal(2), xGrid);
                    sfd.Name = "btnTaxaEntrega";
                    // In Zapp mode the fee comes from the freight calculation, so the row cannot
                    // be edited.
                    if (xGrid.Name == "GridScrollPagamentosZapp")
                    {
                        sfd.IsEnabled = false;
                    }
                    // The fee row takes the initial focus ahead of any payment row.
                    // Registro_Salvar expects it to be the first child.
                    btn = sfd;
                    xGrid.Children.Add(sfd);
                    Grid.SetRow(sfd, xGrid.RowDefinitions.Count - 1);
                    Grid.SetColumn(sfd, 0);
                }

                // Index of the reserved header row.
                int contRowTroco = 0;
                if (Configuracoes.FormaPagamento.Length > 0)
                {
                    //Preenche a lista de Pagamentos que já foram selecionados
                    //anteriomente e gravados no InfAditivas do Pedido.
                    var pagos = new List<String[]>();

                    // Earlier entries come after the first '\0'. A "Name - Troco: R$ x" entry
                    // stores change, so the current total is added back to recover the amount
                    // tendered. Example: change of 7.00 with a total of 13.00 gives 20.00.
                    if ((this.InfAdicFinal.Contains('\0')) && !xZapp)
                    {
                        var vet = this.InfAdicFinal.Substring(this.InfAdicFinal.IndexOf('\0')).Split(new Char[] { '\0' }, StringSplitOptions.RemoveEmptyEntries);
                        for (int i = 0; i < vet.Length; i++)
                        {

                            var nat = vet[i].Split(new string[] { " - Troco: " }, StringSplitOptions.RemoveEmptyEntries);
                            if (nat.Length > 1)
                            {
                                nat[1] = Configuracoes.RetornaValor(nat[1].Replace("R$ ", "").ToDecimal(2) + TxtValorTotal.Text.Replace("R$ ", "").ToDecimal(2), 2);
                                pagos.Add(nat);
                            }
                            else
                            {
                                // Other entries are split on the payment markers, leaving the
                                // method name first and any amount text second. A bare "Name -
                                // Pagamento" leaves a single element.
                                var resultado = vet[i].Split(new string[] { " - Pagamento", " - Pagamento de ", " - Adiantamento de " }, StringSplitOptions.RemoveEmptyEntries);
                                pagos.Add(resultado);
                            }
                        }
                    }

                    //Adiciona a Linha do Cabeçcalho para o Grid
                    rowdef = new RowDefinition();
                    // The header row is reserved before the method rows so it ends up above them.
                    xGrid.RowDefinitions.Add(rowdef);
                    contRowTroco = xGrid.RowDefinitions.Count - 1;

                    //Carrega os Pagamentos que estão Disponiveis para o Pedido.
                    bool IsAdiantamento = false;
                    // Each entry must have the form "name|type". Configured entries are separated
                    // by ';'. In Zapp mode the list comes from TiposPagamentosZapp instead.
                    foreach (string valor in xZapp ? TiposPagamentosZapp.GetPagamentosZapp() : Configuracoes.FormaPagamento.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        string nomeFormaPagamento = valor.Substring(0, valor.IndexOf("|"));
                        int tpFormaPagamento = valor.Substring(valor.IndexOf("|") + 1).CInt();
                        // In normal mode, any type-2 method switches the header to "Adiantamento
                        // de" for the whole grid. In Zapp mode the header always reads "Troco
                        // para".
                        if (tpFormaPagamento == 2)
                        {
                            if (xZapp)
                            {
                                IsAdiantamento = false;
                            }
                            else
                            {
                                IsAdiantamento = true;
                            }

                        }
                        bool selecionado = false;
                        decimal vTroco = 0;
                        foreach (String[] pag in pagos)
                        {

                            // Names match case-insensitively, and the last matching entry decides
                            // the amount. For a bare "Pagamento" entry, reading pag[1] throws
                            // inside the try, so the row is selected with amount 0.
                            if (pag[0].ToUpper() == nomeFormaPagamento.ToUpper())
                            {

                                selecionado = true;
                                try
                                {
                                    vTroco = pag[1].Substring(pag[1].IndexOf("R$ ") + 3).CDecimal(2);
                                }
                                catch { }
                            }
                        }
                        //Adiciona a Linha da Forma de Pagamento para o Grid
                        rowdef = new RowDefinition();
                        xGrid.RowDefinitions.Add(rowdef);

                        // Unmatched rows get false, not null, so they show an empty check.
                        var sfd = RetornaFormaPagamento(nomeFormaPagamento, tpFormaPagamento, selecionado, vTroco, xGrid);
                        // The first payment row takes focus only when there is no fee row.
                        if (btn == null)
                        {
                            btn = sfd;
                        }
                        xGrid.Children.Add(sfd);
                        Grid.SetRow(sfd, xGrid.RowDefinitions.Count - 1);
                        Grid.SetColumn(sfd, 0);
                    }

                    var btnHeader = RetornaCabecalhoPagamento("Forma de Pagamento", IsAdiantamento ? "Adiantamento de" : "Troco para");

                    xGrid.Children.Add(btnHeader);
                    Grid.SetRow(btnHeader, contRowTroco);
                    Grid.SetColumn(btnHeader, 0);
                }

                // No fee and no configured method leaves a single message row.
                if (xGrid.Children.Count == 0)
                {
                    Registro_LimparGrid(xGrid, "Forma de Pagamento e Entrega não Configurada");
                }

                if (btn != null)
                {
                    xGrid.Tag = btn;
                    // Registers the focused row with Grid_Terminal so that arrow keys and
                    // scrolling follow it.
                    Configuracoes.Grid_Terminal.AdicionaFocusRegistro(ScrollPagamentos, xGrid, btn, true, this);
                }

            }
            catch (Exception ex)
            {
                Configuracoes.MostrarMensagem("Consulta Pedido", "Erro na consulta do Pedido: " + ex.Message, Mensagem.TpMensagem.Alerta);
            }
        }

        /// <summary>
        /// Checks the order and the distance limit, then cuts InfAdicFinal back to its free text.
        /// In Zapp mode it hands off to PedidoZappLivery. Otherwise it appends one entry per
        /// selected payment row and saves the text, then sets the delivery item to the amount in
        /// the fee row and records the delivery. It returns false on any server error, and on
        /// success raises OnFechar(false) and returns true.
        /// </summary>
        public bool Registro_Salvar()
        {
            if (this.IdPedido == 0)
            {
                Configuracoes.MostrarMensagem("Salvar Opções", "Nenhum pedido encontrado para alteração.", Mensagem.TpMensagem.Alerta, owner: Window.GetWindow(this));
                return false;
            }

            // Set to "1" by Registro_Preencher when the distance exceeds DistanciaMaxima. Any
            // answer other than "Sim" stops the save.
            if (txtDistancia.Tag.CInt() == 1)
            {
                if (Configuracoes.MostrarMensagem("Salvar Opções",
                       "A Distância deste Cliente supera a Configuração Máxima, deseja confirmar mesmo assim?",
                       Mensagem.TpMensagem.Pergunta,
                       new[] { "Sim", "Não" },
                       "Não",
                       Window.GetWindow(this)) != "Sim")
                {
                    return false;
                }
            }

            string retTexto;
            int retNumero;
            string InfAdicFinal = this.InfAdicFinal;

            // Drops entries from an earlier save, so only the selections made now are written.
            if (InfAdicFinal.Contains('\0'))
            {
                InfAdicFinal = this.InfAdicFinal.Substring(0, this.InfAdicFinal.IndexOf('\0'));
            }

            // Zapp mode returns before any payment entries are built here.
            // RealizarPedidoZappLivery builds its own.
            if (Configuracoes.ZappLivery.UtilizaZappLivery && OpZappLivery.IsChecked.ToBoolean())
                return PedidoZappLivery();

            // Amount still to cover. Partial payments reduce it, and a later row with amount 0
            // takes what is left.
            var valorTotal = TxtValorTotal.Text.Replace("R$ ", "").ToDecimal(2);

            // Only rows named "btnFPag" count. The fee row is renamed "btnTaxaEntrega" and the
            // header has no name, so both are skipped.
            foreach (var obj in GridScrollPagamentos.Children)
            {
                var btn = obj as Button;
                if (btn.Name == "btnFPag")
                {
                    // Row layout that all readers here rely on: Children[0] is the name TextBlock
                    // (Tag = selected flag), Children[1] the amount TextBox (Tag = payment type)
                    // and Children[2] the check image.
                    Grid grdCtrls = (Grid)btn.Content;
                    string tpPagamento = ((TextBlock)grdCtrls.Children[0]).Text;
                    decimal vTroco = ((TextBox)grdCtrls.Children[1]).Text.CDecimal(2);

                    if (((TextBlock)grdCtrls.Children[0]).Tag.CInt().CBool())
                    {
                        // Type 2 records an advance with the typed amount, whatever the total.
                        if (((TextBox)grdCtrls.Children[1]).Tag.CInt() == 2)
                        {
                            InfAdicFinal += "\0" + tpPagamento + " - Adiantamento de " + Configuracoes.RetornaValor(vTroco);
                        }
                        else
                        {
                            // An amount above 0 but below the full total is a partial payment. An
                            // amount of 0 pays whatever remains. An amount at or above the total
                            // records the amount received and the change. Example with a total of
                            // 13: Pix 5 gives "Pagamento de 5" and leaves 8; Dinheiro 0 after it
                            // gives "Pagamento de 8"; Dinheiro 20 on its own gives "Valor a
                            // Receber: 20" and "Troco" of 7.
                            if (vTroco < TxtValorTotal.Text.Replace("R$ ", "").ToDecimal(2) && vTroco > 0M)
                            {
                                InfAdicFinal += "\0" + tpPagamento + " - Pagamento de " + Configuracoes.RetornaValor(vTroco);
                                valorTotal -= vTroco;
                            }
                            else if (vTroco == 0M)
                            {
                                // Once partial payments have used up the total, the row is saved
                                // as a bare "Pagamento" with no amount.
                                if (valorTotal > 0M)
                                {
                                    InfAdicFinal += "\0" + tpPagamento + " - Pagamento de " + Configuracoes.RetornaValor(valorTotal);
                                }
                                else
                                {
                                    InfAdicFinal += "\0" + tpPagamento + " - Pagamento";
                                }
                            }
                            else
                            {
                                // Writes two entries: the amount received, then change worked out
                                // against the full displayed total.
                                InfAdicFinal += $"\0Valor a Receber: {vTroco} ";
                                InfAdicFinal += $"\0{tpPagamento} - Troco: {Configuracoes.RetornaValor(vTroco - TxtValorTotal.Text.Replace("R$ ", "").ToDecimal(2))}";
                            }
                        }


                    }
                }
            }

            var bindingTerminalServer = new System.ServiceModel.BasicHttpBinding();
            bindingTerminalServer.SendTimeout = new TimeSpan(1, 0, 0);
            bindingTerminalServer.ReceiveTimeout = new TimeSpan(1, 0, 0);
            bindingTerminalServer.MaxReceivedMessageSize = 2147483647;
            bindingTerminalServer.MaxBufferSize = Int32.MaxValue;
            var TCSA = new System.ServiceModel.EndpointAddress(Configuracoes.TerminalServer);
            var cln = new wsTerminalServer.TerminalClient(bindingTerminalServer, TCSA);
            cln.ClientCredentials.Windows.AllowedImpersonationLevel = System.Security.Principal.TokenImpersonationLevel.Anonymous;

            // Sends only InfAdicFinal; the other order fields are passed as null or 0.
            cln.PedidoSalvarTodasInformacoesV2(out retTexto, out retNumero, false,
                                               Configuracoes.Usuario, this.IdPedido, null, null, null,
                                               null, null, null,
                                               null, null, 0,
                                               null, null, InfAdicFinal, null
                                               );
            if (retNumero == 1)
            {
                Configuracoes.MostrarMensagem("Salvar Opções", retTexto, Mensagem.TpMensagem.Alerta, owner: Window.GetWindow(this));
                return false;
            }

            //Caso Exista Manipulação da Taxa de Entrega,
            //Significa que é necessário atualizar o preço da Entrega também.
            if (Configuracoes.CodigoEntrega.Length > 0)
            {
                // Id of the order item that carries the delivery product.
                int itEntrega = cln.PedidoLocalizarItem(out retTexto, out retNumero, Configuracoes.Usuario, this.IdPedido, Configuracoes.CodigoEntrega);

                decimal priceResult = 0;

                // The fee row is expected to be the first child. If it is not there, priceResult
                // stays 0 and the item is saved at zero.
                var btn = (GridScrollPagamentos.Children[0] as Button);

                if (btn != null && btn.Name == "btnTaxaEntrega")
                {
                    priceResult = ((TextBox)((Grid)btn.Content).Children[1]).Text.CDecimal(2);
                }


                // A non-negative amount updates the item price and records a delivery. A negative
                // one marks the item for cancellation.
                if (priceResult >= 0)
                {
                    //Faz a Alteração do Preçã do Item
                    cln.PedidoItensSalvar(out retTexto, out retNumero, Configuracoes.Usuario, itEntrega, null, this.IdPedido, Configuracoes.Usuario,
                            Configuracoes.CodigoEntrega, this.UCom, this.VOrig, priceResult, 1, "", this.DescProd, this.Categoria, this.Subcategoria, this.Setor, "", Configuracoes.VariavelSalaoSetor);


                    if (retNumero == 1)
                    {
                        Configuracoes.MostrarMensagem("Salvar Opções", retTexto, Mensagem.TpMensagem.Alerta, owner: Window.GetWindow(this));
                        return false;
                    }

                    //Se for Entrega Registrar em outra Tabela.
                    cln.PedidoEntregaInserir(out retTexto, out retNumero, this.IdPedido, "", 0, 0);
                }
                else
                {
                    //Marcar Item para Cancelamento
                    cln.PedidoItensCancelar(out retTexto, out retNumero, Configuracoes.Usuario, itEntrega);
                }

            }
            // Reached only when every server call above returned without retNumero 1.
            OnFechar?.Invoke(false);
            return true;
        }

        /// <summary>
        /// Runs in two steps across two confirms. If the freight is not yet calculated, it
        /// calculates it and returns without sending, so the operator reviews the new total and
        /// confirms again. The next confirm sends the order and resets the flag. A missing origin
        /// stops it. A missing destination can send the operator to the address screen instead.
        /// </summary>
        public bool PedidoZappLivery()
        {
            string MotivoCancelamento = string.Empty;

            if (string.IsNullOrWhiteSpace(Configuracoes.EnderecoOrigem))
            {
                Configuracoes.MostrarMensagem("Cálculo Frete ZappLivery", "Nenhum endereço de origem cadastrado, favor cadastrar um endereço nas configurações de delivery do terminal", Mensagem.TpMensagem.Erro, owner: Window.GetWindow(this));
                return false;
            }

            if (string.IsNullOrWhiteSpace(txtLocalEntrega.Tag.ToString()))
            {
                if (Configuracoes.MostrarMensagem("Cálculo Frete ZappLivery", "Endereço de destino não informado, deseja informar?", Mensagem.TpMensagem.Erro, new[] { "Sim", "Não" }, "Sim", Window.GetWindow(this)) != "Sim")
                {
                    MotivoCancelamento = "Endereço de destino não informado";
                    Configuracoes.MostrarMensagem("Pedido ZapLivery", "Pedido não enviado, Motivo: " + MotivoCancelamento, Mensagem.TpMensagem.Alerta);
                    return false;
                }
                // Returns true without sending. InformacoesClientes_OnFechar reloads the order
                // when the address screen closes.
                this.Visibility = Visibility.Collapsed;
                OnAbrirInformacaoDelivery?.Invoke(IdPedido, SeguirFluxo);
                return true;
            }
            if (!FreteZappLiveryCalculado)
            {
                // If the calculation fails, the control closes as well as showing the reason.
                if (!CalcularFreteZappLivery())
                {
                    MotivoCancelamento = "Cancelado pelo operador";
                    Configuracoes.MostrarMensagem("Pedido ZapLivery", "Pedido não enviado, Motivo: " + MotivoCancelamento, Mensagem.TpMensagem.Alerta);
                    OnFechar?.Invoke(false);
                    return false;
                }
                // Success here only updates the totals and the grid. Sending waits for the next
                // confirm.
                return true;
            }
            Configuracoes.MostrarCarregando("Enviando Pedido", "Aguarde enquanto enviamos o pedido para ZappLivery");
            var Enviado = RealizarPedidoZappLivery(out MotivoCancelamento, out int erro);
            // Cleared whatever the outcome, so another send needs a fresh calculation.
            FreteZappLiveryCalculado = false;
            Configuracoes.OcultarCarregando();
            if (Enviado)
            {
                Configuracoes.MostrarMensagem("Pedido ZapLivery", "Pedido enviado com sucesso, para cancelar ou modificar acesse o portal ZappLivery com suas credenciais", Mensagem.TpMensagem.Sucesso);
                OnFechar?.Invoke(false);
                return true;
            }
            else
            {
                Configuracoes.MostrarMensagem("Pedido ZapLivery", "Pedido não enviado, Motivo: " + MotivoCancelamento, Mensagem.TpMensagem.Alerta);
                OnFechar?.Invoke(false);
                return false;
            }
        }

        /// <summary>
        /// Rebuilds the payment entries from the selected rows and saves them when there are any.
        /// It then reloads the order, builds RequestCriarPedido, sets the delivery item to the
        /// freight value and posts the request. On success it records the delivery with the
        /// external order id. Failures return false with the reason in retTexto. Exceptions are
        /// shown here and also return false.
        /// </summary>
        public bool RealizarPedidoZappLivery(out string retTexto, out int retNumero)
        {
            retTexto = "";
            retNumero = 0;
            try
            {
                var bindingTerminalServer = new System.ServiceModel.BasicHttpBinding();
                bindingTerminalServer.SendTimeout = new TimeSpan(1, 0, 0);
                bindingTerminalServer.ReceiveTimeout = new TimeSpan(1, 0, 0);
                bindingTerminalServer.MaxReceivedMessageSize = 2147483647;
                bindingTerminalServer.MaxBufferSize = Int32.MaxValue;
                var TCSA = new System.ServiceModel.EndpointAddress(Configuracoes.TerminalServer);
                var cln = new wsTerminalServer.TerminalClient(bindingTerminalServer, TCSA);
                cln.ClientCredentials.Windows.AllowedImpersonationLevel = System.Security.Principal.TokenImpersonationLevel.Anonymous;

                // Unlike Registro_Salvar, this starts from an empty string, so the order's free
                // text is replaced. Partial payments also do not reduce a remaining amount here.
                var InfAdicFinal = string.Empty;
                foreach (var obj in GridScrollPagamentos.Children)
                {
                    var btn = obj as Button;
                    if (btn.Name == "btnFPag")
                    {
                        Grid grdCtrls = (Grid)btn.Content;
                        string tpPagamento = ((TextBlock)grdCtrls.Children[0]).Text;
                        decimal vTroco = ((TextBox)grdCtrls.Children[1]).Text.CDecimal(2);

                        if (((TextBlock)grdCtrls.Children[0]).Tag.CInt().CBool())
                        {
                            if (((TextBox)grdCtrls.Children[1]).Tag.CInt() == 2)
                            {
                                InfAdicFinal += "\0" + tpPagamento + " - Adiantamento de " + Configuracoes.RetornaValor(vTroco);
                            }
                            else if (vTroco < TxtValorTotal.Text.Replace("R$ ", "").ToDecimal(2) && vTroco > 0M)
                            {
                                InfAdicFinal += "\0" + tpPagamento + " - Pagamento de " + Configuracoes.RetornaValor(vTroco);
                            }
                            else if (vTroco == 0M)
                            {
                                // An amount of 0 is saved as a bare "Pagamento" with no value.
                                InfAdicFinal += "\0" + tpPagamento + " - Pagamento";
                            }
                            else
                            {
                                InfAdicFinal += "\0" + tpPagamento + " - Troco: " + Configuracoes.RetornaValor(vTroco - TxtValorTotal.Text.Replace("R$ ", "").ToDecimal(2));
                            }
                        }
                    }
                }

                // With no selected row, nothing is saved and retNumero stays 0, so the send
                // continues.
                if (InfAdicFinal.Length > 0)
                {
                    cln.PedidoSalvarTodasInformacoesV2(out retTexto, out retNumero, false,
                                                       Configuracoes.Usuario, this.IdPedido, null, null, null,
                                                       null, null, null,
                                                       null, null, 0,
                                                       null, null, InfAdicFinal, null
                                                       );
                }

                if (retNumero == 1)
                {
                    Configuracoes.MostrarMensagem("Salvar Opções", retTexto, Mensagem.TpMensagem.Alerta, owner: Window.GetWindow(this));
                    return false;
                }

                DataTable pedidoPrincipal = cln.LocalizarPedidoTable(out retTexto, out retNumero, Configuracoes.Usuario, IdPedido);
                var reqCreatePedido = new RequestCriarPedido();
                if (retNumero == 0)
                {
                    var pdPrincipal = pedidoPrincipal.Select().FirstOrDefault();
                    if (pdPrincipal != null)
                    {
                        reqCreatePedido.CelularCliente = pdPrincipal["ped_tel"]?.ToString();
                        // Observation is the order id followed by the additional info as loaded,
                        // not the entries built above.
                        reqCreatePedido.ObsPedido = pdPrincipal["ped_idpedido"]?.ToString() + this.InfAdicFinal;
                        reqCreatePedido.ValorMercadoria = pdPrincipal["ped_vprod"].ToDecimal(4);
                        reqCreatePedido.OrigemEndereco = Configuracoes.EnderecoOrigem;
                        // Same "cep-street" text used for the freight lookup.
                        reqCreatePedido.DestinoEndereco = txtLocalEntrega.Tag.ToString();
                        reqCreatePedido.PartesEnderecoDestino = new PartesEnderecoDestino()
                        {
                            Bairro = pdPrincipal["ped_xBairro"]?.ToString(),
                            CEP = pdPrincipal["ped_cep"]?.ToString(),
                            Cidade = pdPrincipal["ped_xMun"]?.ToString(),
                            Complemento = pdPrincipal["ped_xCpl"]?.ToString(),
                            Logradouro = pdPrincipal["ped_xLgr"]?.ToString(),
                            Numero = pdPrincipal["ped_nro"]?.ToString(),
                            UF = pdPrincipal["ped_uf"]?.ToString()
                        };
                        // May open a prompt when no payment row is selected.
                        reqCreatePedido.TipoPagamentoID = ZappLiveryTipoPagamento();

                        //identifica o item do pedido equivalente ao frete
                        var remiss = cln.PedidoLocalizarItem(out retTexto, out retNumero, Configuracoes.Usuario, IdPedido, Configuracoes.CodigoEntrega);

                        // Price and original price are both VOrig, which is the freight stored by
                        // CalcularFreteZappLivery, with fixed description text.
                        cln.PedidoItensSalvar(out retTexto, out retNumero, Configuracoes.Usuario, remiss, null, this.IdPedido, Configuracoes.Usuario,
                            Configuracoes.CodigoEntrega, "", this.VOrig, this.VOrig, 1, "", "Frete ZappLivery", "Frete ZappLivery", "Frete ZappLivery", "Frete ZappLivery", "", Configuracoes.VariavelSalaoSetor);
                        int ErrorCode = 0;

                        string ErrorMessage = string.Empty;

                        // A null result means the post failed, and ErrorMessage carries the
                        // reason.
                        var result = APIZappLiveryRequester.PostPedido(reqCreatePedido, out ErrorCode, out ErrorMessage);

                        if (result != null)
                        {
                            // The last argument is 1 here and 0 in Registro_Salvar. The external
                            // order id is stored with the delivery.
                            cln.PedidoEntregaInserir(out retTexto, out retNumero, this.IdPedido, result.Pedido.ObjPedidoExterno.PedidoID.ToString(), 0, 1);
                            if (retNumero == 1)
                            {
                                return false;
                            }
                        }
                        else
                        {
                            retTexto = "Error ao enviar Pedido ao ZappLivery, Motivo: " + ErrorMessage;
                            return false;
                        }

                    }
                    else
                    {
                        retTexto = "Pedido não encontrado";
                        return false;
                    }
                }
                else
                {
                    // Order lookup failed; retTexto keeps the server's text.
                    return false;
                }
            }
            catch (Exception ex)
            {
                Configuracoes.MostrarMensagem("Pedido ZapLivery", "Erro ao enviar pedido: " + ex.Message, Mensagem.TpMensagem.Alerta);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Takes the name of the first selected payment row. Only when none is selected does it ask
        /// the operator to choose from three options. The name is matched exactly against three
        /// texts, and any other selected name returns 0 without a prompt.
        /// </summary>
        public TipoPagamentoID ZappLiveryTipoPagamento()
        {
            string v = string.Empty;
            try
            {
                foreach (var obj in GridScrollPagamentos.Children)
                {
                    var btn = obj as Button;
                    if (btn.Name == "btnFPag")
                    {
                        Grid grdCtrls = (Grid)btn.Content;
                        string tpPagamento = ((TextBlock)grdCtrls.Children[0]).Text;
                        decimal vTroco = ((TextBox)grdCtrls.Children[1]).Text.CDecimal(2);

                        if (((TextBlock)grdCtrls.Children[0]).Tag.CInt().CBool())
                        {
                            v = tpPagamento;
                            break;
                        }
                    }
                }
            }
            catch
            {
            }
            // MostrarMensagem returns the text of the button chosen, which the switch below
            // matches.
            if (string.IsNullOrWhiteSpace(v))
                v = Configuracoes.MostrarMensagem("Forma de Pagamento", "Nenhuma forma de pagamento selecionada ou tipo de pagamento não aceito pelo ZappLivery, por favor selecione a forma de pagamento:", Mensagem.TpMensagem.Pergunta, new[] { "Dinheiro", "Cartão de Crédito", "Cartão de Débito" }, "Dinheiro", Window.GetWindow(this));

            switch (v)
            {
                case "Cartão de Crédito":
                    return TipoPagamentoID.CARTAO_DE_CREDITO;

                case "Dinheiro":
                    return TipoPagamentoID.DINHEIRO;

                case "Cartão de Débito":
                    return TipoPagamentoID.CARTAO_DE_DEBITO;

                default:
                    return 0;
            }




        }

        #endregion

        #region Metodos Auxiliares Registro

        /// <summary>
        /// Builds the disabled header row. Its three columns (4 px, star, 130 px) line up with the
        /// payment rows, so the second caption sits above the amount boxes.
        /// </summary>
        private Button RetornaCabecalhoPagamento(string xDesc1, string xDesc2)
        {
            var Registro = new Button
            {
                Focusable = false,
                Tag = GridScrollPagamentos,
                Background = new SolidColorBrush(Colors.Transparent),
                Margin = new Thickness(0, 10, 0, 0),
                Padding = new Thickness(0),
                Template = (ControlTemplate)FindResource("BotaoPadrao"),
                OverridesDefaultStyle = true,
                Height = 30,
                Opacity = 1,
                IsEnabled = false,
                BorderBrush = (Brush)new BrushConverter().ConvertFrom("#00FFFFFF"),
                BorderThickness = new Thickness(2),
                Cursor = Cursors.Hand,
                HorizontalContentAlignment = HorizontalAlignment.Stretch,
                VerticalContentAlignment = VerticalAlignment.Stretch
            };

            var Celula = new Grid
            {
                Margin = new Thickness(-1)
            };

            var txtCtrl1 = new TextBlock
            {
                Text = xDesc1,
                Foreground = FindResource("Secundaria_ForeColor") as Brush,
                TextWrapping = TextWrapping.NoWrap,
                FontSize = 19,
                Margin = new Thickness(20, 0, 10, 0),
                VerticalAlignment = VerticalAlignment.Center,
                TextTrimming = TextTrimming.CharacterEllipsis
            };
            Celula.Children.Add(txtCtrl1);

            // The second caption goes in the 130 px column only when it is not empty.
            if (xDesc2.Length > 0)
            {
                var txtCtrl2 = new TextBlock
                {
                    Text = xDesc2,
                    Foreground = FindResource("Secundaria_ForeColor") as Brush,
                    TextWrapping = TextWrapping.NoWrap,
                    FontSize = 17,
                    Margin = new Thickness(20, 0, 10, 0),
                    VerticalAlignment = VerticalAlignment.Center,
                    TextTrimming = TextTrimming.CharacterEllipsis
                };
                Celula.Children.Add(txtCtrl2);
                Grid.SetRow(txtCtrl2, 0);
                Grid.SetColumn(txtCtrl2, 2);
            }

            var rowdef = new RowDefinition();
            rowdef.Height = new GridLength(1, GridUnitType.Star);
            Celula.RowDefinitions.Add(rowdef);

            var coldef = new ColumnDefinition();
            coldef.Width = new GridLength(4, GridUnitType.Pixel);
            Celula.ColumnDefinitions.Add(coldef);

            coldef = new ColumnDefinition();
            coldef.Width = new GridLength(1, GridUnitType.Star);
            Celula.ColumnDefinitions.Add(coldef);

            coldef = new ColumnDefinition();
            coldef.Width = new GridLength(130, GridUnitType.Pixel);
            Celula.ColumnDefinitions.Add(coldef);

            Grid.SetRow(txtCtrl1, 0);
            Grid.SetColumn(txtCtrl1, 1);
            Registro.Content = Celula;

            return Registro;
        }

        /// <summary>
        /// Builds one row button. The Click handler is chosen from the grid's Name at build time,
        /// so the mode must be renamed before the grid is rebuilt, as the Checked handlers do.
        /// Children must be added in the order TextBlock, TextBox, Image, because every reader uses
        /// those indexes.
        /// </summary>
        private Button RetornaFormaPagamento(string xPagamento, int xTpValor, bool? xSelecionado, decimal xVTroco, Grid xGrid)
        {
            var Registro = new Button();
            Registro.Name = "btnFPag";
            if (xGrid.Name == "GridScrollPagamentosZapp")
            {
                Registro.Click += sfButtonZapp_Click;
            }
            else
            {
                Registro.Click += sfButton_Click;
            }
            Registro.Focusable = false;
            Registro.Tag = xGrid;
            Registro.Background = FindResource("Secundaria_Background") as Brush;
            Registro.Margin = new Thickness(0, 0, 0, 0);
            Registro.Padding = new Thickness(0);
            Registro.Template = (ControlTemplate)FindResource("BotaoPadrao");
            Registro.OverridesDefaultStyle = true;
            Registro.Height = 50;
            Registro.BorderBrush = (Brush)new BrushConverter().ConvertFrom("#00FFFFFF");
            Registro.BorderThickness = new Thickness(2);
            Registro.Cursor = Cursors.Hand;
            Registro.HorizontalContentAlignment = HorizontalAlignment.Stretch;
            Registro.VerticalContentAlignment = VerticalAlignment.Stretch;

            var Celula = new Grid();
            Celula.Margin = new Thickness(-1);

            var txtCtrl1 = new TextBlock
            {
                Text = xPagamento,
                Foreground = FindResource("Secundaria_DestaqueForeColor") as Brush,
                TextWrapping = TextWrapping.NoWrap,
                FontSize = 26,
                Margin = new Thickness(20, 0, 10, 0),
                VerticalAlignment = VerticalAlignment.Center,
                TextTrimming = TextTrimming.CharacterEllipsis
            };
            Celula.Children.Add(txtCtrl1);

            // Copies txtDefEntrega through a XAML round trip so the amount box looks like it.
            // CloneControl returns null if the copy throws.
            var txt = CloneControl(txtDefEntrega);
            txt.Text = xVTroco.ToString("F2");
            txt.Name = "txtVTroco";
            txt.Height = 40;
            txt.FontSize = 28;
            txt.Focusable = false;
            txt.Width = 120;
            txt.Visibility = Visibility.Collapsed;
            txt.Padding = new Thickness(5, 0, 5, 0);
            txt.TextAlignment = TextAlignment.Right;
            txt.VerticalAlignment = VerticalAlignment.Center;
            txt.HorizontalAlignment = HorizontalAlignment.Right;
            txt.Margin = new Thickness(0, 0, 5, 0);
            // Payment type read back on save. Type 2 means an advance.
            txt.Tag = xTpValor;
            Celula.Children.Add(txt);

            //Formas de Recebimentos não selecionadas e que 
            //só produzem efeito quando escolhen o
            //campo txtVTroco e digitam o valor.
            if (xTpValor > 0)
            {
                // The amount box shows only for positive types. Type-0 methods show just a name
                // and a check.
                txt.Visibility = Visibility.Visible;
            }

            var img = new Image()
            {
                Width = 24,
                Height = 24,
                Margin = new Thickness(10, 0, 0, 0),
                Visibility = xSelecionado is null ? Visibility.Collapsed : Visibility.Visible,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Center,
            };
            Celula.Children.Add(img);
            Grid.SetRow(img, 0);
            Grid.SetColumn(img, 0);

            var rowdef = new RowDefinition();
            rowdef.Height = new GridLength(1, GridUnitType.Star);
            Celula.RowDefinitions.Add(rowdef);

            var coldef = new ColumnDefinition();
            coldef.Width = GridLength.Auto;
            Celula.ColumnDefinitions.Add(coldef);

            coldef = new ColumnDefinition();
            coldef.Width = new GridLength(1, GridUnitType.Star);
            Celula.ColumnDefinitions.Add(coldef);

            coldef = new ColumnDefinition();
            coldef.Width = new GridLength(130, GridUnitType.Pixel);
            Celula.ColumnDefinitions.Add(coldef);

            Grid.SetRow(txtCtrl1, 0);
            Grid.SetRow(txt, 0);

            Grid.SetColumn(txtCtrl1, 1);
            Grid.SetColumn(txt, 2);
            Registro.Content = Celula;
            // Null counts as selected, so the fee row's amount box starts enabled.
            Registro_FormatarRegistro(Registro, xSelecionado == null || xSelecionado.Value, xVTroco);

            return Registro;
        }

        /// <summary>
        /// Writes the selected flag to the name TextBlock's Tag, swaps the check image, and enables
        /// or dims the amount box. It also overwrites the amount with xVTroco, so DesmarcarBtns
        /// resets deselected rows to 0.00.
        /// </summary>
        private void Registro_FormatarRegistro(Button xRef, bool xSelecionado, decimal xVTroco)
        {
            var img = (xRef.Content as Grid).Children[2] as Image;
            var txt = (xRef.Content as Grid).Children[1] as TextBox;
            ((xRef.Content as Grid).Children[0] as TextBlock).Tag = xSelecionado;

            //Marcar Errados/Certos
            if (xSelecionado)
            {
                img.Source = new BitmapImage(new Uri("pack://application:,,,/Images/CheckCheio.png"));
            }
            else
            {
                img.Source = new BitmapImage(new Uri("pack://application:,,,/Images/CheckVazio.png"));
            }

            //Cor da Image/Check
            img.Loaded += TelriZo.TerminalClient.Wpf.Code.Configuracoes.Cor_Terminal.ImageSecundaria_Loaded;
            TelriZo.TerminalClient.Wpf.Code.Configuracoes.Cor_Terminal.ImageSecundaria_Loaded(img, null);

            txt.Opacity = 0.7;
            txt.IsEnabled = false;
            if (xSelecionado)
            {
                txt.Opacity = 1.0;
                txt.IsEnabled = true;
            }
            txt.Text = xVTroco.ToString("F2");
        }

        /// <summary>
        /// Deep-copies an element by saving it to XAML text and parsing it back. Any exception
        /// returns default(T).
        /// </summary>
        public static T CloneControl<T>(T from)
        {
            try
            {
                return (T)XamlReader.Load(XmlReader.Create(new StringReader(XamlWriter.Save(from))));
            }
            catch
            {
                return default(T);
            }
        }

        /// <summary>
        /// F1 saves, Escape closes, and Up/Down move the focused row. Return toggles the focused
        /// row using the handler that matches the current mode. Z and D switch mode when the
        /// feature is enabled. Any other key edits the amount of the focused row.
        /// </summary>
        public void ManipulaTeclaForm(KeyEventArgs xEvTecla)
        {
            if (xEvTecla.Key == Key.F1)
            {
                xEvTecla.Handled = true;
                BtnConfirmar_Click(null, null);
                return;
            }
            else if (xEvTecla.Key == Key.Escape)
            {
                xEvTecla.Handled = true;
                BtnSair_Click(null, null);
                return;
            }
            else if (xEvTecla.Key == Key.Up || xEvTecla.Key == Key.Down)
            {
                TelriZo.TerminalClient.Wpf.Code.Configuracoes.Grid_Terminal.ManipulaRegistrosGrid(ScrollPagamentos,
                                                                                                     GridScrollPagamentos,
                                                                                                     xEvTecla.Key, this);
                xEvTecla.Handled = true;
                return;
            }

            // Return has no effect when no row is focused.
            if (xEvTecla.Key == Key.Return)
            {
                //Se Existir Marcacado Algum Registro
                var btn = (GridScrollPagamentos.Tag as Button);
                if (btn != null)
                {
                    //Selecionar o Item
                    if (GridScrollPagamentos.Name == "GridScrollPagamentosZapp")
                    {
                        sfButtonZapp_Click(btn, null);
                    }
                    else
                    {
                        sfButton_Click(btn, null);
                    }

                }
            }
            else
            {
                // Z and D return even when the feature is off, so they never reach amount editing,
                // but they are marked handled only when the feature is on.
                if (xEvTecla.Key == Key.Z)
                {
                    if (Configuracoes.ZappLivery.UtilizaZappLivery)
                    {
                        OpZappLivery.IsChecked = true;
                        xEvTecla.Handled = true;
                    }
                    return;
                }
                if (xEvTecla.Key == Key.D)
                {
                    if (Configuracoes.ZappLivery.UtilizaZappLivery)
                    {
                        OpDelivery.IsChecked = true;
                        xEvTecla.Handled = true;
                    }
                    return;
                }

                //Se Pressionado uma tecla numérica ele deve digitar se for do tipo
                //de Pagamento da Forma de Pagamento.
                var btn = (GridScrollPagamentos.Tag as Button);
                if (btn != null)
                {
                    //Se o Layout for numérico, Inserir o Valor de Troco Digitado e formatar o Registro.
                    try
                    {
                        TextBlock txtCtrl1 = (btn.Content as Grid).Children[0] as TextBlock;
                        TextBox txt = (btn.Content as Grid).Children[1] as TextBox;

                        if (txt.IsEnabled)
                        {
                            // Commas are removed and, once the text is longer than two characters,
                            // the digits are treated as cents. Example: "1250" becomes 12.50 in F2
                            // format.
                            string cStrIn = Configuracoes.RetornaStringControle(txt.Text, xEvTecla, true, false);
                            txt.Text = cStrIn.Replace(",", "");
                            if (txt.Text.Length > 2)
                            {
                                txt.Text = (txt.Text.CDecimal(2) / 100M).ToString("F2");
                            }
                        }


                        // Only edits in the fee row update the total immediately.
                        if (txtCtrl1.Text.ToUpper() == "TAXA DE ENTREGA")
                        {
                            Registro_PreencherTotal(txt.Text.ToDecimal(Configuracoes.CasasValor));
                        }


                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Checks the origin and destination, and treats a Tag equal to "00000000-" as no
        /// destination. It runs the distance lookup with the setting forced, then asks
        /// APIZappLiveryRequester for the freight. Code 400 offers to change the destination. Code
        /// 200 stores the freight in VOrig, sets FreteZappLiveryCalculado, relabels the summary and
        /// rebuilds the grid in Zapp mode. Any other code or exception shows an error and returns
        /// false.
        /// </summary>
        public bool CalcularFreteZappLivery()
        {
            if (string.IsNullOrWhiteSpace(Configuracoes.EnderecoOrigem))
            {
                Configuracoes.MostrarMensagem("Cálculo Frete ZappLivery", "Nenhum endereço de origem cadastrado, favor cadastrar um endereço nas configurações de delivery do terminal", Mensagem.TpMensagem.Erro, owner: Window.GetWindow(this));
                return false;
            }

            if (string.IsNullOrWhiteSpace(txtLocalEntrega.Tag.ToString()) || txtLocalEntrega.Tag.ToString().Equals("00000000-"))
            {
                Configuracoes.MostrarMensagem("Cálculo Frete ZappLivery", "Favor informar o endereço do cliente", Mensagem.TpMensagem.Erro, owner: Window.GetWindow(this));
                return false;
            }
            try
            {
                Registro_CalcularDistancia(true);

                Configuracoes.MostrarCarregando("Calculando Valor do frete", "Aguarde enquanto calculamos o valor do frete via ZappLivery");

                int ErrorCode = 0;
                string ErrorMessage = string.Empty;

                ResponseGetFrete response = APIZappLiveryRequester.GetValorFrete(Configuracoes.EnderecoOrigem, txtLocalEntrega.Tag.ToString(), out ErrorCode, out ErrorMessage);

                if (ErrorCode == 400)
                {
                    Configuracoes.OcultarCarregando();
                    // Any answer other than "Não" opens the address screen and counts as success.
                    if (Configuracoes.MostrarMensagem("Endereço Não Encontrado", "O endereço precisa ser válido para continuar, favor verificar o endereço de origem e o endereço de destino\nDeseja Alterar o endereço de destino?", Mensagem.TpMensagem.Alerta, new[] { "Sim", "Não" }, "Sim", Window.GetWindow(this)) != "Não")
                    {
                        this.Visibility = Visibility.Collapsed;
                        OnAbrirInformacaoDelivery?.Invoke(IdPedido, SeguirFluxo);
                        return true;
                    }
                    return false;
                }

                if (ErrorCode == 200)
                {

                    // ValorFrete is nullable. If it is null, .Value throws and the catch reports
                    // the failure.
                    txtValorKM.Text = "R$ " + response.Frete.ValorFrete?.ToString("F2");
                    VOrig = response.Frete.ValorFrete.Value;
                    FreteZappLiveryCalculado = true;
                    txtValorUltimaEntrega.Visibility = Visibility.Collapsed;
                    titleUltimaEntrega.Visibility = Visibility.Collapsed;
                    calculadoKmZappLivery.Text = "Valor do Frete";
                    txtValorTabelaAndZappLivery.Text = "Calculado via";
                    txtValorPadrao.Text = "ZappLivery";
                    Registro_PreencherTotal(response.Frete.ValorFrete.ToDecimal());
                    // Rebuilds with the freight in the fee row. The grid Name must already be the
                    // Zapp name so the fee row is disabled and the Zapp click handler is attached.
                    Registro_PreencherGrid(GridScrollPagamentos, true, response.Frete.ValorFrete.ToDecimal());
                }
                else
                {
                    Configuracoes.OcultarCarregando();
                    Configuracoes.MostrarMensagem("Pedido ZapLivery", "Erro ao calcular frete, Motivo: " + ErrorMessage, Mensagem.TpMensagem.Alerta);
                    return false;
                }
            }
            catch
            {
                Configuracoes.OcultarCarregando();
                Configuracoes.MostrarMensagem("Pedido ZapLivery", "Erro ao calcular frete, favor tente novamente. Se o erro persistir verifique o login do  ZappLivery", Mensagem.TpMensagem.Alerta);
                return false;
            }
            // Loading panel is hidden on the success path, since the 200 branch does not hide it.
            Configuracoes.OcultarCarregando();
            return true;

        }

        #endregion

        #region Funções

        public OpcaoDelivery()
        {
            InitializeComponent();
            Configuracoes.Cor_Terminal.InicializarCores(this);
        }

        #endregion

        #region Eventos

        /// <summary>
        /// Runs when the address screen closes. It reloads the order to pick up the new address,
        /// then checks OpZappLivery. That raises OpZappLivery_Checked only if the option was not
        /// already checked.
        /// </summary>
        public void InformacoesClientes_OnFechar(bool xCancelou)
        {
            Registro_Preencher();
            OpZappLivery.IsChecked = true;
        }

        private void BtnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            Registro_Salvar();
        }

        private void BtnSair_Click(object sender, RoutedEventArgs e)
        {
            OnFechar?.Invoke(true);
        }

        /// <summary>
        /// Normal mode toggles the clicked row while keeping its amount, so several methods can be
        /// selected at once. The fee row is named differently, so it only gets focus. The focus
        /// marker then moves from the previous Tag row to the clicked one.
        /// </summary>
        private void sfButton_Click(object sender, RoutedEventArgs e)
        {
            if ((sender as Button).Name == "btnFPag")
            {
                Grid grdCtrls = (Grid)((Button)sender).Content;
                string tpPagamento = ((TextBlock)grdCtrls.Children[0]).Text;
                decimal vTroco = ((TextBox)grdCtrls.Children[1]).Text.CDecimal(2);
                bool xSelecionado = ((TextBlock)grdCtrls.Children[0]).Tag.CInt().CBool();
                Registro_FormatarRegistro(sender as Button, !xSelecionado, vTroco);
            }

            if (GridScrollPagamentos.Tag != null)
                Configuracoes.Grid_Terminal.RetiraFocusRegistro(GridScrollPagamentos.Tag as Button);

            GridScrollPagamentos.Tag = sender;
            TelriZo.TerminalClient.Wpf.Code.Configuracoes.Grid_Terminal.AdicionaFocusRegistro(ScrollPagamentos, GridScrollPagamentos, sender as Button, true, this);
        }
        /// <summary>
        /// Zapp mode allows only one selection. Toggling a row clears every other payment row and
        /// resets its amount to 0.
        /// </summary>
        private void sfButtonZapp_Click(object sender, RoutedEventArgs e)
        {
            if ((sender as Button).Name == "btnFPag")
            {
                Grid grdCtrls = (Grid)((Button)sender).Content;
                string tpPagamento = ((TextBlock)grdCtrls.Children[0]).Text;
                decimal vTroco = ((TextBox)grdCtrls.Children[1]).Text.CDecimal(2);
                bool xSelecionado = ((TextBlock)grdCtrls.Children[0]).Tag.CInt().CBool();
                Registro_FormatarRegistro(sender as Button, !xSelecionado, vTroco);

                DesmarcarBtns(tpPagamento);
            }

            if (GridScrollPagamentos.Tag != null)
                Configuracoes.Grid_Terminal.RetiraFocusRegistro(GridScrollPagamentos.Tag as Button);

            GridScrollPagamentos.Tag = sender;
            Configuracoes.Grid_Terminal.AdicionaFocusRegistro(ScrollPagamentos, GridScrollPagamentos, sender as Button, true, this);
        }

        /// <summary>
        /// Rows are matched by their displayed name, so two methods with the same name both keep
        /// their state.
        /// </summary>
        private void DesmarcarBtns(string nameBtn)
        {
            foreach (var obj in GridScrollPagamentos.Children)
            {
                var btn = obj as Button;
                if (btn.Name == "btnFPag")
                {
                    Grid grdCtrls = (Grid)btn.Content;
                    string tpPagamento = ((TextBlock)grdCtrls.Children[0]).Text;

                    if (tpPagamento == nameBtn)
                    {
                        continue;
                    }

                    Registro_FormatarRegistro(btn, false, 0);
                }
            }
        }

        /// <summary>
        /// Ignored until the first load completes. The grid is renamed before the rebuild so rows
        /// get the normal click handler, then the whole screen reloads.
        /// </summary>
        private void OpDelivery_Checked(object sender, RoutedEventArgs e)
        {

            if (OpdeliveryCheck)
            {
                GridScrollPagamentos.Name = "GridScrollPagamentos";
                Registro_PreencherGrid(GridScrollPagamentos);
                Registro_Preencher();
            }
        }

        /// <summary>
        /// Renames the grid, then rebuilds it with a freight of 0 in the fee row until
        /// CalcularFreteZappLivery rebuilds it with the real value.
        /// </summary>
        private void OpZappLivery_Checked(object sender, RoutedEventArgs e)
        {
            GridScrollPagamentos.Name = "GridScrollPagamentosZapp";
            Registro_PreencherGrid(GridScrollPagamentos, true);
            CalcularFreteZappLivery();
        }

        #endregion

    }
}
