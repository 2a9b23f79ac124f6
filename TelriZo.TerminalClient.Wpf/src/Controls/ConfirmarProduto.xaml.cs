/*
 * Shows a product-confirmation panel where a terminal user checks and edits the quantity, unit
 * price, total, discount and margin of an item before it is saved to an order. Registro_Preencher
 * loads the product from the back office and fills the fields. Control_KeyDown builds each number
 * from the digits kept in the active TextBox's Tag, and Registro_Calcular then brings the other
 * fields into line with it. The control's own Tag holds the TextBox being edited, and the key
 * handler, the click handlers and Registro_CorrigirFocus all share it. Accepting calls the static
 * Registro_SalvarItem, which resolves the code, checks minimum price, discount, surcharge, scale
 * weight and stock, then saves and reports through callbacks. An F2 area-calculation panel
 * multiplies height, length and quantity and writes the area and value back into the main fields.
 */
using Zenlenex_Framework.Util;
using SeltaTix.Estrutura.Models;
using Zenlenex_PDV.Dispositivos.LerPeso;
using TelriZo.TerminalClient.Wpf.Code;
using TelriZo.TerminalClient.Wpf.Code.Helper;
using TelriZo.TerminalClient.Wpf.Code.Models;
using TelriZo.TerminalClient.Wpf.Code.Service;
using TelriZo.TerminalClient.Wpf.Main;
using System;
using System.Linq;
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using wsPedido = TelriZo.TerminalClient.Wpf.wsTerminalServer;

namespace TelriZo.TerminalClient.Wpf.Controls
{
    /// <summary>
    /// Interaction logic for ConfirmarProduto.xaml
    /// </summary>
    public partial class ConfirmarProduto : UserControl
    {
        /// <summary>
        /// Static, so it is shared by every instance and by the static Registro_SalvarItem; its
        /// IdTabela is read when loading and saving a product, and the scale-cancel path calls its
        /// methods, so it must be assigned before either runs.
        /// </summary>
        public static Main.PreVenda PreVenda { get; set; }

        /// <summary>
        /// Raised with xCancelou true on cancel and abort paths; after a normal save it carries the
        /// catalog code, description, unit, final quantity, unit price and item id, and after a
        /// server-side save it is raised with false only.
        /// </summary>
        public delegate void TelaConfirmada(bool xCancelou, string xCodigo = "", string xDescricao = "", string xUCom = "", decimal xQtde = 0, decimal xVUnCom = 0, int xIdItem = 0);
        /// <summary>
        /// Raised directly by BtnCancelar_Click and handed to Registro_SalvarItem as its
        /// confirmation callback by BtnAceitar_Click.
        /// </summary>
        public event TelaConfirmada onConfirmarTela;

        /// <summary>
        /// Receives the order id; Registro_SalvarItem invokes it only after a successful
        /// server-side save, and only when a confirmation callback is also present.
        /// </summary>
        public delegate void RecarregarItens(int idPedido);
        public event RecarregarItens OnRecarregarItens;

        /// <summary>
        /// The handler receives whether to charge the waiter couvert and returns the new order id
        /// through the out parameter; it is asked for only while the order id is still 0.
        /// </summary>
        public delegate void InserirPedido(bool xCobrarCouvert, out int xIdPedido);
        public event InserirPedido onInserirPedido;

        /// <summary>
        /// Sent to Registro_SalvarItem as the order id; 0 there makes it ask onInserirPedido to
        /// create the order, and the id that comes back stays inside that call rather than being
        /// stored here.
        /// </summary>
        public int IdPedido { get; set; }

        public ConfirmarProduto()
        {
            // Builds the XAML elements, which must exist before the colour setup and event hookups
            // below touch them.
            InitializeComponent();

            // Applies the terminal's colour scheme to this control's resources, which
            // Registro_CorrigirFocus later reads by key.
            Code.Configuracoes.Cor_Terminal.InicializarCores(this);
            // Each image recolours itself when loaded: the lock icons take the black variant and
            // the back image the tertiary one.
            ImgCadeado.Loaded += Code.Configuracoes.Cor_Terminal.ImagePreto_Loaded;
            ImgVoltar.Loaded += Code.Configuracoes.Cor_Terminal.ImageTerciaria_Loaded;
            ImgCadeadoMetragem.Loaded += Code.Configuracoes.Cor_Terminal.ImagePreto_Loaded;
            ImgCadeadoTotMetragem.Loaded += Code.Configuracoes.Cor_Terminal.ImagePreto_Loaded;
            ImgCadeadoTotMetragemValor.Loaded += Code.Configuracoes.Cor_Terminal.ImagePreto_Loaded;

            // The control's Tag marks which TextBox receives typed keys and is highlighted; every
            // handler casts it to TextBox, so it has to hold one of the editable boxes, starting
            // with quantity.
            this.Tag = TxtQtde;
        }

        /// <summary>
        /// Asks the terminal server for the stock of a product code and returns the qSaldo of the
        /// first row for the configured store, rounded to four places. Any exception or a missing
        /// row falls through to one alert and a null result, so callers must treat null as "stock
        /// unknown".
        /// </summary>
        public static decimal? Registro_LocalizarEstoque(string xCodigo)
        {
            try
            {
                // A new binding and client are built on every call; nothing is cached between
                // lookups.
                System.ServiceModel.BasicHttpBinding WsBind = new System.ServiceModel.BasicHttpBinding();
                // Five-second send and receive timeouts make an unreachable server fail the lookup
                // in about that time instead of the binding's one-minute default.
                WsBind.SendTimeout = new TimeSpan(0, 0, 5);
                WsBind.ReceiveTimeout = new TimeSpan(0, 0, 5);
                // Raises the message and buffer limits to int.MaxValue so a large stock table is
                // not rejected by the default 65536-byte limit.
                WsBind.MaxReceivedMessageSize = 2147483647;
                WsBind.MaxBufferSize = 2147483647;

                // The endpoint address comes from the configured TerminalServer URL.
                var endPoint = new System.ServiceModel.EndpointAddress(Code.Configuracoes.TerminalServer);
                var client = new wsTerminalServer.TerminalClient(WsBind, endPoint);
                // Windows credentials are offered at Anonymous impersonation level.
                client.ClientCredentials.Windows.AllowedImpersonationLevel = System.Security.Principal.TokenImpersonationLevel.Anonymous;

                string xMensagemRetorno = string.Empty;
                int xRetNumero = 0;

                // The server's return message and number are not looked at; the outcome is judged
                // only from the returned table.
                var dtsaldo = client.LocalizarProdutoEstoque(out xMensagemRetorno, out xRetNumero, Code.Configuracoes.Usuario, xCodigo);

                if (dtsaldo != null || dtsaldo.Rows.Count == 0)
                {
                    // IdLoja 0 takes every row; otherwise a DataTable filter keeps the rows of the
                    // configured store, e.g. IdLoja 3 builds the expression idLoja = '3'.
                    var dtregistro = Code.Configuracoes.IdLoja == 0 ? dtsaldo.Select() : dtsaldo.Select("idLoja = '" + Code.Configuracoes.IdLoja + "'");
                    // Only the first matching row counts, so a store with several rows reports the
                    // saldo of whichever comes first.
                    if (dtregistro.Length > 0)
                        return Converte.CDecimal(dtregistro[0]["qSaldo"], 4);
                }
            }
            catch (Exception ex)
            { }

            // Reached both after an exception and when no row matched, so the user sees the same
            // alert in either case.
            Code.Configuracoes.MostrarMensagem("Consulta de Estoque", "Não foi possível realizar a Consulta de Estoque", Mensagem.TpMensagem.Alerta, new string[] { "Ok" }, "Ok");

            return null;
        }

        /// <summary>
        /// Resets every field to a blank insertion state. Emptying the Tags matters because the key
        /// handler treats each Tag as the digit string typed so far, so the next key starts a fresh
        /// entry.
        /// </summary>
        private void Registro_Limpar()
        {
            // Header goes back to the insert wording; Registro_Preencher switches it when an
            // existing item is being changed.
            TxtCabecalho.Text = "Confirmar Inserção";
            TxtCodigoProduto.Text = "";
            // A product-id Tag of "0" means no product is loaded; BtnAceitar_Click converts this
            // Tag to the id it saves.
            TxtCodigoProduto.Tag = "0";
            TxtDescAcresc.Tag = "";
            TxtDescAcresc.Text = Code.Configuracoes.RetornaQuantidade(0) + "%";
            TxtDescricao.Text = "";
            TxtDescricao.Tag = "";

            TxtItemPedido.Text = "0";
            TxtMargem.Text = Code.Configuracoes.RetornaQuantidade(0) + "%";
            TxtMargem.Tag = "";
            TxtQtde.Tag = "";
            // Quantity starts at one formatted with CasasQtde decimals, e.g. three decimals show
            // one followed by three zeros.
            TxtQtde.Text = 1.ToString("F" + Code.Configuracoes.CasasQtde);
            TxtVCompra.Tag = "";
            TxtVCompra.Text = Code.Configuracoes.RetornaValor(0);
            TxtVOriginal.Tag = "";
            TxtVOriginal.Text = Code.Configuracoes.RetornaValor(0);
            TxtVProd.Tag = "";
            TxtVProd.Text = Code.Configuracoes.RetornaValor(0);
            TxtVUnCom.Tag = "";
            TxtVUnCom.Text = Code.Configuracoes.RetornaValor(0);
            TxtVendedor.Text = Code.Configuracoes.Usuario;
            // The vendor field shows the logged-in user by default; Registro_Preencher replaces it
            // only when a vendor name is passed.
            TxtVendedor.Tag = null;
        }

        /// <summary>
        /// Repaints the fields to show which one is active; keyboard focus is not moved. Every
        /// field of the visible panel (area modal or main form) gets its theme brush and 0.8
        /// opacity, then the TextBox held in this.Tag is painted white with a light border at full
        /// opacity.
        /// </summary>
        private void Registro_CorrigirFocus()
        {
            // The area modal is checked first, so while it is open only its six fields are reset
            // and the main form keeps its last colours.
            if (modalMetragem.Visibility == Visibility.Visible)
            {
                // Height and total area use the Terciaria brushes while the other modal fields use
                // Secundaria, so the two groups are drawn differently when inactive.
                TxtAlturaMetragem.BorderBrush = (Brush)Resources["Terciaria_Control_BorderColor"];
                TxtComprimentoMetragem.BorderBrush = (Brush)Resources["Secundaria_Control_BorderColor"];
                TxtMetragemTotal.BorderBrush = (Brush)Resources["Terciaria_Control_BorderColor"];
                txtValorMetragem.BorderBrush = (Brush)Resources["Secundaria_Control_BorderColor"];
                TxtQuantidadeMetragem.BorderBrush = (Brush)Resources["Secundaria_Control_BorderColor"];
                TxtVTotalMetragem.BorderBrush = (Brush)Resources["Secundaria_Control_BorderColor"];

                TxtAlturaMetragem.Background = (Brush)Resources["Terciaria_Control_Background"];
                TxtComprimentoMetragem.Background = (Brush)Resources["Secundaria_Control_Background"];
                TxtMetragemTotal.Background = (Brush)Resources["Terciaria_Control_Background"];
                txtValorMetragem.Background = (Brush)Resources["Secundaria_Control_Background"];
                TxtQuantidadeMetragem.Background = (Brush)Resources["Secundaria_Control_Background"];
                TxtVTotalMetragem.Background = (Brush)Resources["Secundaria_Control_Background"];

                TxtAlturaMetragem.Opacity = 0.8;
                TxtComprimentoMetragem.Opacity = 0.8;
                TxtMetragemTotal.Opacity = 0.8;
                txtValorMetragem.Opacity = 0.8;
                TxtVTotalMetragem.Opacity = 0.8;
                TxtQuantidadeMetragem.Opacity = 0.8;
            }
            else
            {
                // Margin and purchase value take the Terciaria brushes and the editable value
                // fields take Secundaria, matching the modal's split.
                TxtMargem.BorderBrush = (Brush)Resources["Terciaria_Control_BorderColor"];
                TxtQtde.BorderBrush = (Brush)Resources["Secundaria_Control_BorderColor"];
                TxtVCompra.BorderBrush = (Brush)Resources["Terciaria_Control_BorderColor"];
                TxtVProd.BorderBrush = (Brush)Resources["Secundaria_Control_BorderColor"];
                TxtVUnCom.BorderBrush = (Brush)Resources["Secundaria_Control_BorderColor"];
                TxtDescAcresc.BorderBrush = (Brush)Resources["Secundaria_Control_BorderColor"];
                TxtDescricao.Background = (Brush)Resources["Secundaria_Control_BorderColor"];

                TxtMargem.Background = (Brush)Resources["Terciaria_Control_Background"];
                TxtQtde.Background = (Brush)Resources["Secundaria_Control_Background"];
                TxtVCompra.Background = (Brush)Resources["Terciaria_Control_Background"];
                TxtVProd.Background = (Brush)Resources["Secundaria_Control_Background"];
                TxtVUnCom.Background = (Brush)Resources["Secundaria_Control_Background"];
                TxtDescAcresc.Background = (Brush)Resources["Secundaria_Control_Background"];
                TxtDescricao.Background = (Brush)Resources["Secundaria_Control_Background"];

                // The description field is left out of the opacity reset, so its opacity stays at
                // whatever it was last set to.
                TxtMargem.Opacity = 0.8;
                TxtQtde.Opacity = 0.8;
                TxtVCompra.Opacity = 0.8;
                TxtVProd.Opacity = 0.8;
                TxtVUnCom.Opacity = 0.8;
                TxtDescAcresc.Opacity = 0.8;
            }

            ((TextBox)this.Tag).Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
            ((TextBox)this.Tag).BorderBrush = new SolidColorBrush(Color.FromArgb(50, 0, 0, 0));
            ((TextBox)this.Tag).Opacity = 1;
        }

        /// <summary>
        /// Recomputes the linked price fields from whichever field is active in this.Tag. Every
        /// value is read back from its text with "R$ " and "%" stripped and rounded to CasasValor
        /// or CasasQtde; the active field is taken as the source, and every other field is
        /// rewritten. Any parse or arithmetic exception is swallowed, leaving the fields as they
        /// were.
        /// </summary>
        private void Registro_Calcular()
        {
            try
            {
                decimal xDesc = decimal.Round(Converte.ToDecimal(TxtDescAcresc.Text.Replace("%", "")), decimals: Code.Configuracoes.CasasQtde);
                decimal xVOrig = decimal.Round(Converte.ToDecimal(TxtVOriginal.Text.Replace("R$ ", "")), decimals: Code.Configuracoes.CasasValor);
                decimal xVUnCom = decimal.Round(Converte.ToDecimal(TxtVUnCom.Text.Replace("R$ ", "")), decimals: Code.Configuracoes.CasasValor);

                // Quantity is read from the displayed text, not from its Tag, so it carries the
                // decimal separator already inserted by the key handler.
                decimal xQtde = decimal.Round(Converte.ToDecimal(TxtQtde.Text), decimals: Code.Configuracoes.CasasQtde);
                decimal xVProd = decimal.Round(Converte.ToDecimal(TxtVProd.Text.Replace("R$ ", "")), decimals: Code.Configuracoes.CasasValor);
                decimal xVCompra = decimal.Round(Converte.ToDecimal(TxtVCompra.Text.Replace("R$ ", "")), decimals: Code.Configuracoes.CasasValor);
                decimal xMargem = decimal.Round(Converte.ToDecimal(TxtMargem.Text.Replace("%", "")), decimals: Code.Configuracoes.CasasQtde);

                // A zero or negative quantity counts as one, so the division by quantity below
                // cannot divide by zero.
                if (xQtde <= 0) xQtde = 1;

                // Total edited: unit price is total divided by quantity, e.g. total 30.00 over
                // quantity 3 gives 10.00; discount and margin are then derived against original
                // price and purchase value when those are above zero.
                if (this.Tag == (object)TxtVProd)
                {
                    xVUnCom = decimal.Round((xVProd / xQtde), decimals: Code.Configuracoes.CasasValor);
                    if (xVOrig > 0)
                        xDesc = xVUnCom * 100 / xVOrig - 100;
                    if (xVCompra > 0)
                        xMargem = xVUnCom * 100 / xVCompra - 100;
                }

                // Margin edited: unit price is purchase value plus margin percent of it, e.g.
                // purchase 8.00 with margin 25 gives 10.00; with any other active field the margin
                // is instead derived from the unit price when purchase is above zero.
                if (this.Tag == (object)TxtMargem)
                {
                    xVUnCom = decimal.Round(xVCompra + ((xVCompra * xMargem) / 100), decimals: Code.Configuracoes.CasasValor);
                    if (xVOrig > 0)
                        xDesc = xVUnCom * 100 / xVOrig - 100;
                }
                else if (xVCompra > 0)
                    xMargem = xVUnCom * 100 / xVCompra - 100;

                // Discount edited: unit price is original minus discount percent of it, e.g.
                // original 12.50 with 20 gives 10.00. Otherwise discount is 100 minus unit as a
                // percent of original, e.g. 10.00 over 12.50 gives 20, and is clamped at 0 when
                // the unit price exceeds the original.
                if (this.Tag == (object)TxtDescAcresc)
                {
                    xVUnCom = decimal.Round(xVOrig - ((xVOrig * xDesc) / 100), decimals: Code.Configuracoes.CasasValor);
                    if (xVCompra > 0)
                        xMargem = xVUnCom * 100 / xVCompra - 100;
                }
                else if (xVOrig > 0)
                {
                    xDesc = 100 - (xVUnCom * 100 / xVOrig);
                    if (xDesc < 0) xDesc = 0;
                }


                // The total is always rebuilt from the final unit price times quantity; it is
                // rounded only when displayed.
                xVProd = xVUnCom * xQtde;

                // Each field other than the active one is rewritten and its Tag cleared, so the
                // user's half-typed value is never overwritten and the next key on a rewritten
                // field starts a new entry.
                if (this.Tag != (object)TxtDescAcresc)
                {
                    TxtDescAcresc.Tag = "";
                    TxtDescAcresc.Text = decimal.Round(xDesc, decimals: Code.Configuracoes.CasasQtde).ToString("F" + Code.Configuracoes.CasasQtde) + "%";
                }

                if (this.Tag != (object)TxtMargem)
                {
                    TxtMargem.Tag = "";
                    TxtMargem.Text = decimal.Round(xMargem, decimals: Code.Configuracoes.CasasQtde).ToString("F" + Code.Configuracoes.CasasQtde) + "%";
                }

                if (this.Tag != (object)TxtVProd)
                {
                    TxtVProd.Tag = "";
                    // The total is always shown with two decimals via F2, whereas the unit price
                    // uses CasasValor decimals.
                    TxtVProd.Text = "R$ " + decimal.Round(xVProd, decimals: Code.Configuracoes.CasasValor).ToString("F2");
                }

                if (this.Tag != (object)TxtVUnCom)
                {
                    TxtVUnCom.Tag = "";
                    TxtVUnCom.Text = "R$ " + decimal.Round(xVUnCom, decimals: Code.Configuracoes.CasasValor).ToString("F" + Code.Configuracoes.CasasValor);
                }
                if (this.Tag != (object)TxtQtde)
                {
                    TxtQtde.Tag = "";
                    TxtQtde.Text = decimal.Round(xQtde, decimals: Code.Configuracoes.CasasQtde).ToString("F" + Code.Configuracoes.CasasQtde);
                }
            }
            catch { }
        }

        /// <summary>
        /// Loads a product into the panel for insertion or, when xIdItem is above zero, for
        /// changing an existing item. It hides the area modal, clears the fields, fetches the
        /// product for PreVenda's price table, fills the fields, lets the passed quantity and value
        /// override the defaults, recalculates, sets the extra-information visibility and makes
        /// quantity the active field.
        /// </summary>
        public void Registro_Preencher(int xIdProduto, string xCodigoProduto, decimal xQtde, decimal xValor = 0, string xVendedor = "", int xIdItem = 0)
        {
            modalMetragem.Visibility = Visibility.Hidden;

            // The loading overlay is hidden on every exit path below, including the failure return
            // and the catch.
            Code.Configuracoes.MostrarCarregando("Localizando Produto", "Buscando as informações do Produto na Retaguarda", null);

            try
            {
                Registro_Limpar();

                string xMensagemRetorno = string.Empty;
                int xRetNumero = 0;

                // Lookup uses both the product id and the code together with the PreVenda price
                // table.
                var xDados = new clProdutoService().BuscarProdutoCodigo(xIdProduto, xCodigoProduto, PreVenda.IdTabela, out xMensagemRetorno, out xRetNumero);

                // A return number of 1 means the lookup failed; the overlay is hidden first so the
                // alert is not covered, and the fields stay cleared.
                if (xRetNumero == 1)
                {
                    Code.Configuracoes.OcultarCarregando();
                    Code.Configuracoes.MostrarMensagem("Localizar Produto", xMensagemRetorno, Mensagem.TpMensagem.Alerta, new string[] { "OK" }, "OK", Window.GetWindow(this));
                    return;
                }

                TxtCodigoProduto.Text = xDados.CodigoProduto;

                // Any exception while converting the id is ignored, leaving the Tag at "0" from
                // Registro_Limpar.
                try { TxtCodigoProduto.Tag = xDados.IdProduto.ToString(); } catch { }

                TxtDescricao.Text = xDados.DescricaoProduto.ToString();
                // The Tag keeps the unmodified description; Registro_Finalizar_Metragem builds the
                // area description from it and restores it on an empty calculation.
                TxtDescricao.Tag = xDados.DescricaoProduto.ToString();
                TxtVCompra.Text = Code.Configuracoes.RetornaValor(xDados.ValorDeCusto);

                if (xVendedor.Length > 0)
                    TxtVendedor.Text = xVendedor;
                TxtVOriginal.Text = Code.Configuracoes.RetornaValor(xDados.ValorUnitario);
                // The commercial unit is stored only in this Tag; the area modal appends it to the
                // unit value it displays.
                TxtUnidade.Tag = xDados.UnidadeComercial;
                TxtItemPedido.Text = xIdItem.ToString();

                if (xIdItem > 0)
                    TxtCabecalho.Text = "Confirmação Alteração";

                // A quantity of zero or less keeps the default of one set by Registro_Limpar.
                if (xQtde > 0)
                {
                    TxtQtde.Text = xQtde.ToString(string.Format("F{0}", Code.Configuracoes.CasasQtde));
                }

                // A positive passed value wins; otherwise the catalog unit price is shown with two
                // decimals.
                if (xValor > 0)
                    TxtVUnCom.Text = Code.Configuracoes.RetornaValor(xValor);
                else
                    TxtVUnCom.Text = Code.Configuracoes.RetornaValor(xDados.ValorUnitario, 2);

                // Runs while this.Tag still points at the field left active by earlier use;
                // this.Tag is set back to quantity only after this call.
                Registro_Calcular();

                // MostrarMaisInfItem 0 hides the info button and both grids; 1 shows the button
                // and GridContInf with GridAdic collapsed; 2 shows all three. Any other value
                // leaves their visibility unchanged.
                if (Code.Configuracoes.MostrarMaisInfItem == 0)
                {
                    BtnInformacoes.Visibility = Visibility.Collapsed;
                    GridAdic.Visibility = Visibility.Collapsed;
                    GridContInf.Visibility = Visibility.Collapsed;
                }
                else if (Code.Configuracoes.MostrarMaisInfItem == 1)
                {
                    BtnInformacoes.Visibility = Visibility.Visible;
                    GridContInf.Visibility = Visibility.Visible;
                    GridAdic.Visibility = Visibility.Collapsed;
                }
                else if (Code.Configuracoes.MostrarMaisInfItem == 2)
                {
                    BtnInformacoes.Visibility = Visibility.Visible;
                    GridAdic.Visibility = Visibility.Visible;
                    GridContInf.Visibility = Visibility.Visible;
                }

                Code.Configuracoes.OcultarCarregando();

                // Quantity becomes the field that receives the next keystrokes, and the repaint
                // shows it highlighted.
                this.Tag = TxtQtde;

                Registro_CorrigirFocus();
            }
            catch (Exception ex)
            {
                // Any exception during loading hides the overlay and shows an error, leaving the
                // fields partly filled.
                Code.Configuracoes.OcultarCarregando();
                Code.Configuracoes.MostrarMensagem("Pesquisar Categorias", "Não foi possível realizar a Pesquisa de Categorias", Mensagem.TpMensagem.Erro, new string[] { "OK" }, "OK", Window.GetWindow(this));
            }
        }

        /// <summary>
        /// Saves one item to an order and returns its id, or 0 when the save is abandoned. A # code
        /// with more than one # gains the ## prefix, e.g. #12#3 becomes ##12#3. The order is
        /// created through xInserirPedido when its id is 0. Price, permission, weight and stock
        /// checks can each abort with 0, and the outcome reaches the screen through
        /// xTelaConfirmada. Being static, it is also usable without a panel; pass null callbacks to
        /// skip those steps.
        /// </summary>
        public static int Registro_SalvarItem(int xIdTabPreco, int xIdItem, int xIdPedido, int xIdProduto,
            string xCodigo, decimal xVUnCom, decimal xQCom, decimal xVDesc, string xVendedor,
            TelaConfirmada xTelaConfirmada, InserirPedido xInserirPedido, RecarregarItens xRecarregarPedido,
            string xProdutoDescricao, bool xIsImportando, string xInfAdic, out int xRetNumero, out string xRetTexto,
            string xMarketCnpj = null, int? xMarketTp = null, string xMarketLoja = null, string xMarketReferenciaId = null)
        {
            // The loading overlay opens here and every exit path hides it before a message or
            // callback.
            Code.Configuracoes.MostrarCarregando("Localizando Produto", "Reunindo Informações sobre o Produto Informado", null, false);

            try
            {
                // Código alternativo iniciado por # com mais de um # passa a usar o prefixo ##
                if (xCodigo.IndexOf("#") == 0 && xCodigo.Count(c => c == '#') > 1 && !xCodigo.Contains("##"))
                    xCodigo = "##" + xCodigo.Substring(1);

                clProdutoService helper = new clProdutoService();
                xRetNumero = 0;
                // The out values start as success; the service calls below overwrite them.
                xRetTexto = "Produto Salvo";

                //Localiza Produto normal
                ProdutoDadosTerminal dadosProduto = null;

                // Lets a scale-format code take at most two passes: the first sends it to the
                // server-side save, and if that fails the second looks it up as an ordinary
                // product code.
                bool jaLocalizouBalanca = false;

                while (true)
                {
                    // Código sem # e que não seja de balança (ou já tentado como balança) é localizado diretamente
                    if (!xCodigo.Contains("#") && (!Util.CodigoBalanca(xCodigo) || jaLocalizouBalanca))
                    {
                        // Direct lookup without validation; a return number of 1 means the code
                        // was not found.
                        dadosProduto = helper.BuscarProdutoCodigoSemValidacao(xIdProduto, xCodigo.Replace("#", ""), PreVenda.IdTabela, out xRetTexto, out xRetNumero);
                        if (xRetNumero == 1)
                        {
                            // The question repeats until the user answers Sim, so acknowledgement
                            // is the only way out; the caller is then told the item was cancelled.
                            do
                            {
                                Code.Configuracoes.OcultarCarregando();
                            }
                            while (Code.Configuracoes.MostrarMensagem("Localizar Produto", xRetTexto + "\nDeseja Continuar?",
                                      Mensagem.TpMensagem.Alerta, new string[] { "Sim", "Não" }, "Não") != "Sim");
                            xTelaConfirmada?.Invoke(true);
                            return 0;
                        }
                    }

                    // A found product leaves the loop and continues to the checks and the normal
                    // save below.
                    if (dadosProduto != null)
                        break;

                    //Verifica se o pedido já foi criado
                    if (xIdPedido == 0 && xInserirPedido != null)
                        xInserirPedido(Code.Configuracoes.CobrarCouvertGarcon, out xIdPedido);


                    bool retorno = false;
                    string retornoInsercao = string.Empty;

                    // Codes with # and scale codes on their first pass are handed to the server,
                    // which saves the item and reports success through the boolean out value.
                    int xIdItemSalvo = helper.SalvarItemTrataDados(xCodigo, xIdPedido, xVendedor, out retornoInsercao, out retorno);

                    if (retorno)
                    {
                        // With a confirmation callback the order list is reloaded and the caller's
                        // own xIdItem is returned; without one, the id produced by the server is
                        // returned.
                        if (xTelaConfirmada != null)
                        {
                            Code.Configuracoes.OcultarCarregando();
                            xRecarregarPedido?.Invoke(xIdPedido);
                            xTelaConfirmada(false);
                            return xIdItem;
                        }
                        else
                            return xIdItemSalvo;
                    }

                    // Anything other than a scale code on its first pass leaves the loop, with
                    // dadosProduto still null unless the lookup found it.
                    if (jaLocalizouBalanca || !Util.CodigoBalanca(xCodigo))
                        break;

                    jaLocalizouBalanca = true;
                }

                // Neither the lookup nor the server-side save produced an item, so the user
                // acknowledges and the caller is told the item was cancelled.
                if (dadosProduto == null)
                {

                    do
                    {
                        Code.Configuracoes.OcultarCarregando();
                    }
                    while (Code.Configuracoes.MostrarMensagem("Localizar Produto", "O Código \"" + xCodigo + "\" não foi Localizado. Deseja Continuar?",
                              Mensagem.TpMensagem.Alerta, new string[] { "Sim", "Não" }, "Não") != "Sim");
                    xTelaConfirmada?.Invoke(true);
                    return 0;

                }
                else
                {
                    // The order may still be missing when the code was found directly, so it is
                    // created here before saving.
                    if (xIdPedido == 0 && xInserirPedido != null)
                        xInserirPedido(Configuracoes.CobrarCouvertGarcon, out xIdPedido);

                    // If no order could be created and a callback exists, the item is cancelled
                    // instead of being saved without an order.
                    if (xIdPedido == 0 && xTelaConfirmada != null)
                    {
                        xTelaConfirmada(true);
                        return 0;
                    }

                    decimal xMinimo = dadosProduto.ValorMinimoDeVenda;
                    decimal xVCompra = dadosProduto.ValorDeCusto;
                    decimal xVOriginalItem = dadosProduto.ValorUnitario;


                    // A unit price of 0 means none was typed, so the catalog price is used.
                    if (xVUnCom == 0)
                        xVUnCom = dadosProduto.ValorUnitario;

                    // When importing, the given price becomes the reference, so the discount and
                    // surcharge checks compare the price with itself.
                    if (xIsImportando)
                        xVOriginalItem = xVUnCom;

                    // The minimum-price block applies only when no marketplace type is given; once
                    // acknowledged it returns 0 without raising the cancel callback.
                    if (xVUnCom < xMinimo && xMarketTp == null)
                    {
                        do
                        {
                            Code.Configuracoes.OcultarCarregando();
                        }
                        while (Code.Configuracoes.MostrarMensagem("Localizar Produto", string.Format("O valor do produto foi informado abaixo do Mínimo Possível. \n Valor unitario:{0} \n Valor minimo :{1} \n MarketTp :{2} \nDeseja Continuar?", xVUnCom, xMinimo, xMarketTp ?? 999),
                                   Mensagem.TpMensagem.Alerta, new string[] { "Sim", "Não" }, "Não") != "Sim");
                        return 0;
                    }

                    // PermTpDescItem picks the discount rule. Each loop opens a permission dialog
                    // that can supply a larger limit until the price fits; closing the dialog
                    // without a value aborts with 0.
                    decimal xPermDesc = Code.Configuracoes.PermDescMaximo;
                    switch (Code.Configuracoes.PermTpDescItem)
                    {
                        case 2:
                            // Mode 2 requires the unit price to reach cost plus the permitted
                            // percent, e.g. cost 10.00 with 20 needs at least 12.00.
                            while (xVCompra + ((xVCompra * xPermDesc) / 100) > xVUnCom)
                            {
                                Permissao FrmPerm = new Permissao("usu_permDescMaximo", "O Valor do Produto é menor do que a Permissão atual");
                                FrmPerm.ShowDialog();
                                if (FrmPerm.Retorno == null)
                                    return 0;
                                // The dialog's result replaces the limit, parsed with ten
                                // decimals, and the loop tests the price again.
                                xPermDesc = Converte.CDecimal(FrmPerm.Retorno, 10);
                            }
                            break;
                        case 1:
                            // Mode 1 expresses the same bound as a profit over cost: unit price
                            // minus cost must be at least the permitted percent of cost.
                            while (xVUnCom - xVCompra < (xVCompra * xPermDesc) / 100)
                            {
                                Permissao FrmPerm = new Permissao("usu_permDescMaximo", "O Valor do Produto é menor do que a Permissão atual");
                                FrmPerm.ShowDialog();
                                if (FrmPerm.Retorno == null)
                                    return 0;
                                xPermDesc = Converte.CDecimal(FrmPerm.Retorno, 10);
                            }
                            break;
                        case 0:
                            // Mode 0 measures discount from the original price, e.g. original
                            // 50.00 with 10 allows down to 45.00.
                            while (xVOriginalItem - ((xVOriginalItem * xPermDesc) / 100) > xVUnCom)
                            {
                                Permissao FrmPerm = new Permissao(
                                    "usu_permDescMaximo",
                                    string.Format(
                                        "O Valor do Produto é menor do que a Permissão atual \n Valor original: {0}\n Valor maximo Permitido {1}\n Valor Unitario:{2}",
                                        xVOriginalItem, xPermDesc, xVUnCom
                                    ));

                                FrmPerm.ShowDialog();
                                if (FrmPerm.Retorno == null)
                                    return 0;
                                xPermDesc = Converte.CDecimal(FrmPerm.Retorno, 10);
                            }
                            break;
                        default:
                            // An unknown mode cannot be checked, so the item is cancelled with an
                            // error.
                            Code.Configuracoes.MostrarMensagem("Desconto do Item", "Não foi Possível encontrar a Modalidade de desconto do Item. A Venda não poderá ser concluída", Mensagem.TpMensagem.Erro, new string[] { "OK" }, "OK");
                            xTelaConfirmada?.Invoke(true);
                            return 0;
                    }

                    bool xPermAcresc = Code.Configuracoes.PermAcrescItem;
                    // A price above the original counts as a surcharge; without the permission a
                    // dialog must return a value that converts to true, and closing it aborts with
                    // 0.
                    while (xVOriginalItem < xVUnCom && !xPermAcresc)
                    {
                        Permissao FrmPerm = new Permissao("usu_permAcrescItem", "Não é possível realizar o Acréscimo de Valores neste Usuário");
                        FrmPerm.ShowDialog();
                        if (FrmPerm.Retorno == null)
                            return 0;
                        xPermAcresc = Converte.CBool(Converte.CInt(FrmPerm.Retorno));
                    }


                    // Verifica se existe balança 
                    if (clDispositivos.Balanca.ModeloBalanca != clLerPeso.TpModeloBal.Nenhuma && xQCom == 0 && dadosProduto.TpBalanca == Code.Models.TerminalEnuns.TipoBalanca.Balanca)
                    {
                        //Solicita a leitura do Peso baseado na Balança
                        bool lNovamente = true;
                        // Weighing runs only when a scale model is configured, no quantity was
                        // given and the product is marked as a scale item; it repeats until a
                        // positive weight or a user decision.
                        while (lNovamente)
                        {
                            try
                            {
                                // The overlay tells the user the scale read may take up to fifteen
                                // seconds.
                                Code.Configuracoes.MostrarCarregando("Lendo Balança", "Aguarde enquanto realizamos a Leitura da Balança. Este procedimento pode demorar até 15 Segundos", null);

                                //Realiza leitura da balança
                                xQCom = Code.clDispositivos.Balanca.PegarPeso();

                                // Hidden before the result is checked so the retry questions are
                                // not covered.
                                Code.Configuracoes.OcultarCarregando();

                                //Verifica resposta do peso
                                if (Code.clDispositivos.Balanca.RetNumero == 1 || xQCom <= 0)
                                {
                                    //Aguarda Resposta do Usuário
                                    if (Code.Configuracoes.MostrarMensagem("Leitura da Balança", "Não foi possível realizar a Leitura da Balança. Deseja tentar mais uma Vez?",
                                                     Mensagem.TpMensagem.Pergunta, new string[] { "Sim", "Não" }, "Sim") == "Não")
                                    {
                                        // Refusing to retry leads to this question: Sim clears the
                                        // product from PreVenda, revalidates the PDV and returns 0
                                        // without raising the callback; Não saves one unit.
                                        if (Code.Configuracoes.MostrarMensagem("Leitura da Balança", "Deseja Cancelar este Item?",
                                                         Mensagem.TpMensagem.Pergunta, new string[] { "Sim", "Não" }, "Sim") == "Sim")
                                        {
                                            //Limpa Produto da tela
                                            PreVenda.Registro_Limpar_Produto(true);

                                            //Habilita PDV
                                            PreVenda.ValidaStatusPDV();

                                            return 0;
                                        }
                                        else
                                        {
                                            // Declining to cancel after a failed read saves a
                                            // quantity of one.
                                            xQCom = 1;
                                            lNovamente = false;
                                        }
                                    }
                                }
                                else
                                    lNovamente = false;
                            }
                            catch
                            {
                                // An exception during the read also falls back to one unit and
                                // stops retrying.
                                xQCom = 1;
                                lNovamente = false;
                            }
                        }
                    }

                    // No quantity given and none weighed: one unit.
                    if (xQCom == 0)
                        xQCom = 1;

                    //Verifica bloqueio de estoque
                    if (Code.Configuracoes.BloquearEstoque)
                    {
                        // Checked only when stock blocking is on. A null result makes the lifted
                        // comparison false, so the stock prompts are skipped when stock is
                        // unknown.
                        decimal? xEstoque = Registro_LocalizarEstoque(dadosProduto.CodigoProduto);
                        if (xEstoque < xQCom)
                        {
                            //Verifica permissão caso não possua em estoque
                            if (!Code.Configuracoes.PermCancCupom)
                            {
                                // Without the permission, the dialog repeats until it returns a
                                // value that converts to true; closing it without a value aborts
                                // with 0.
                                while (true)
                                {
                                    Permissao FrmPerm = new Permissao("usu_permCancCupom", "A Quantidade em estoque é menor do que a quantidade Selecionada. Em Estoque: " + Converte.CDecimal(xEstoque, 4).ToString("F4"));

                                    FrmPerm.ShowDialog();

                                    if (FrmPerm.Retorno == null)
                                        return 0;
                                    else if (Converte.CBool(Converte.CInt(FrmPerm.Retorno)))
                                        break;
                                }
                            }

                            // Even with permission the user must confirm saving into negative
                            // stock; refusing cancels the item.
                            if (Code.Configuracoes.MostrarMensagem("Quantidade Negativa",
                                "Deseja realmente confirmar a baixa em estoque negativo? Em Estoque: " + Converte.CDecimal(xEstoque, 4).ToString("F4"), Mensagem.TpMensagem.Pergunta, new string[] { "Sim", "Não" }, "Não") != "Sim")
                            {
                                xTelaConfirmada?.Invoke(true);
                                return 0;
                            }
                        }
                    }

                    //Caso desconto calcula valor do item com desconto
                    if (xVDesc > 0)
                    {
                        // xVDesc is a per-unit amount: the pre-discount price becomes the original
                        // and the amount is subtracted, e.g. 20.00 with 2.00 becomes original
                        // 20.00 and unit 18.00.
                        xVOriginalItem = xVUnCom;
                        xVUnCom -= xVDesc;
                    }

                    // A null description falls back to the catalog description; an empty string is
                    // kept as given.
                    if (xProdutoDescricao == null)
                        xProdutoDescricao = dadosProduto.DescricaoProduto;

                    Code.Configuracoes.MostrarCarregando("Salvar Produto", "Salvando as informações do Produto selecionado no Pedido", null);

                    // A zero product id is sent as null, and xIdItem 0 asks for a new item; the
                    // returned id replaces xIdItem.
                    xIdItem = helper.SalvarProdutoMarket(out xRetTexto, out xRetNumero,
                            Configuracoes.Usuario,
                            xIdItem,
                            xIdProduto != 0 ? (int?)xIdProduto : null,
                            xIdPedido,
                            xVendedor, // Nickname
                            xCodigo, // Código
                            dadosProduto.UnidadeComercial,
                            xVOriginalItem,
                            xVUnCom,
                            xQCom,
                            xInfAdic,
                            xProdutoDescricao,
                            dadosProduto.DescricaoCategoria,
                            dadosProduto.DescricaoSubCategoria,
                            dadosProduto.DescricaoSetor,
                            dadosProduto.DescricaoLocal,
                            xMarketCnpj,
                            xMarketTp,
                            xMarketLoja,
                            xMarketReferenciaId,
                            Code.Configuracoes.VariavelSalaoSetor
                        );

                    // A failure number or a zero id shows the service text until acknowledged and
                    // returns that id without raising the confirmation callback.
                    if (xRetNumero == 1 || xIdItem == 0)
                    {

                        do
                        {
                            Code.Configuracoes.OcultarCarregando();
                        }
                        while (Code.Configuracoes.MostrarMensagem("Localizar Produto", xRetTexto + "\nDeseja Continuar?",
                                      Mensagem.TpMensagem.Alerta, new string[] { "Sim", "Não" }, "Não") != "Sim");
                        return xIdItem;
                    }
                    else
                    {
                        // With a callback the caller gets the catalog code, description and unit
                        // together with the final quantity, price and new item id.
                        if (xTelaConfirmada != null)
                        {
                            Code.Configuracoes.OcultarCarregando();
                            xTelaConfirmada(false, dadosProduto.CodigoProduto, dadosProduto.DescricaoProduto, dadosProduto.UnidadeComercial, xQCom, xVUnCom, xIdItem);
                            return xIdItem;
                        }
                        else
                        {
                            // Without a callback the service's return text is shown and must be
                            // acknowledged before the new id is returned.
                            Code.Configuracoes.OcultarCarregando();

                            do
                            {
                                Code.Configuracoes.OcultarCarregando();
                            }
                            while (Code.Configuracoes.MostrarMensagem("Localizar Produto", xRetTexto + "\nDeseja Continuar?",
                                      Mensagem.TpMensagem.Alerta, new string[] { "Sim", "Não" }, "Não") != "Sim");
                            return xIdItem;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception reports failure through the out values, repeats an error until Sim
                // is chosen and returns 0 without raising the callback.
                xRetNumero = 1;
                xRetTexto = "Não foi possível realizar a Inserção do Produto. Detalhe: " + ex.Message;

                Code.Configuracoes.OcultarCarregando();

                while (Code.Configuracoes.MostrarMensagem("Adicionar Produto", "Não foi possível realizar a Inserção do Produto. Deseja Continuar? ",
                          Mensagem.TpMensagem.Erro, new string[] { "Sim", "Não" }, "Não") != "Sim")
                {
                }
                return 0;
            }
        }

        /// <summary>
        /// Raises the confirmation event as cancelled when anything subscribes.
        /// </summary>
        private void BtnCancelar_Click(object sender, RoutedEventArgs e)
        {
            if (onConfirmarTela != null)
                onConfirmarTela(true);
        }

        /// <summary>
        /// Handles all keyboard input for the panel. Up and Down are swallowed; Left, Right, Return
        /// and Tab move the active field; F2 opens the area modal; F1 accepts; Ctrl toggles extra
        /// information; Escape cancels. Any other key edits the active field's digit string and
        /// then runs Registro_Calcular before the key is marked handled.
        /// </summary>
        public void Control_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Up)
            {
                e.Handled = true;
                return;
            }

            if (e.Key == Key.Down)
            {
                e.Handled = true;
                return;
            }

            // Left walks backwards: quantity, then margin when GridAdic is visible or total
            // otherwise, then total, unit price, discount and back to quantity. No branch matches
            // the description or the modal fields, so Left does nothing there.
            if (e.Key == Key.Left)
            {
                e.Handled = true;

                if ((TextBox)this.Tag == TxtMargem)
                {
                    this.Tag = TxtVProd;
                    Registro_CorrigirFocus();
                }
                else if ((TextBox)this.Tag == TxtVProd)
                {
                    this.Tag = TxtVUnCom;
                    Registro_CorrigirFocus();
                }
                else if ((TextBox)this.Tag == TxtVUnCom)
                {
                    this.Tag = TxtDescAcresc;
                    Registro_CorrigirFocus();
                }
                else if ((TextBox)this.Tag == TxtDescAcresc)
                {
                    this.Tag = TxtQtde;
                    Registro_CorrigirFocus();
                }
                else if (this.GridAdic.Visibility == Visibility.Visible && (TextBox)this.Tag == TxtQtde)
                {
                    this.Tag = TxtMargem;
                    Registro_CorrigirFocus();
                }
                else if (this.GridAdic.Visibility == Visibility.Collapsed && (TextBox)this.Tag == TxtQtde)
                {
                    this.Tag = TxtVProd;
                    Registro_CorrigirFocus();
                }
                return;
            }

            // F2 opens the area modal with the current unit price; when the modal is already open,
            // the key continues on to the editing code below.
            if (e.Key == Key.F2)
            {
                if (modalMetragem.Visibility != Visibility.Visible)
                {
                    this.Registro_Preencher_Metragem(Converte.ToDecimal(TxtVUnCom.Text.Replace("R$", "")));
                    return;
                }
            }

            // Forward order on the main form is quantity, discount, unit price, total, then margin
            // when GridAdic is visible or description otherwise, and both return to quantity.
            if (e.Key == Key.Right || e.Key == Key.Return || e.Key == Key.Tab)
            {
                e.Handled = true;

                if (modalMetragem.Visibility != Visibility.Visible)
                {
                    if ((TextBox)this.Tag == TxtQtde)
                    {
                        this.Tag = TxtDescAcresc;
                        Registro_CorrigirFocus();
                    }
                    else if ((TextBox)this.Tag == TxtDescAcresc)
                    {
                        this.Tag = TxtVUnCom;
                        Registro_CorrigirFocus();
                    }
                    else if ((TextBox)this.Tag == TxtVUnCom)
                    {
                        this.Tag = TxtVProd;
                        Registro_CorrigirFocus();
                    }
                    else if ((TextBox)this.Tag == TxtDescricao)
                    {
                        this.Tag = TxtQtde;
                        Registro_CorrigirFocus();
                    }
                    else if (this.GridAdic.Visibility == Visibility.Visible && (TextBox)this.Tag == TxtVProd)
                    {
                        this.Tag = TxtMargem;
                        Registro_CorrigirFocus();
                    }
                    else if (this.GridAdic.Visibility == Visibility.Collapsed && (TextBox)this.Tag == TxtVProd)
                    {
                        this.Tag = TxtDescricao;
                        Registro_CorrigirFocus();
                    }
                    else if ((TextBox)this.Tag == TxtMargem)
                    {
                        this.Tag = TxtQtde;
                        Registro_CorrigirFocus();
                    }
                }
                else
                {
                    // In the modal the order is height, length, quantity; any other active field,
                    // including one from the main form, jumps to height.
                    if ((TextBox)this.Tag == TxtAlturaMetragem)
                    {
                        this.Tag = TxtComprimentoMetragem; Registro_CorrigirFocus();
                    }
                    else if ((TextBox)this.Tag == TxtComprimentoMetragem)
                    {
                        this.Tag = TxtQuantidadeMetragem; Registro_CorrigirFocus();
                    }
                    else
                    {
                        this.Tag = TxtAlturaMetragem; Registro_CorrigirFocus();
                    }
                }

                return;
            }

            // F1 confirms the area calculation while the modal is open; otherwise it saves the
            // item as the accept button does.
            if (e.Key == Key.F1)
            {
                if (modalMetragem.Visibility == Visibility.Visible)
                {
                    this.Registro_Finalizar_Metragem();
                    e.Handled = true;
                    return;
                }

                BtnAceitar_Click(null, null);
                e.Handled = true;
                return;
            }

            // Ctrl toggles extra information without marking the key handled and without
            // recalculating.
            if (e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl)
            {
                BtnInformacoes_Click(null, null);
                return;
            }

            // Escape closes the modal without applying it, or otherwise cancels the whole panel.
            if (e.Key == Key.Escape)
            {
                if (modalMetragem.Visibility == Visibility.Visible)
                {
                    Registro_Cancelar_Metragem();
                    e.Handled = true;
                    return;
                }

                BtnCancelar_Click(null, null);
                e.Handled = true;
                return;
            }

            // Modal fields keep their raw digits in Tag; the key is applied to that string and,
            // when it changed, the text is rebuilt and the area and value are recomputed.
            if (this.modalMetragem.Visibility == Visibility.Visible)
            {
                if ((TextBox)this.Tag == TxtAlturaMetragem)
                {
                    // The field's Tag must not be null here; Registro_Limpar_Metragem sets it to
                    // an empty string.
                    string xText = TxtAlturaMetragem.Tag.ToString();
                    xText = Code.Configuracoes.RetornaStringControle(xText, e, true);
                    if (TxtAlturaMetragem.Tag.ToString() != xText)
                    {
                        // A string of only zeros, as zero formatted with CasasQtde places minus
                        // its comma, is treated as no input.
                        if (xText == Converte.CDecimal(0, 10).ToString("F" + Code.Configuracoes.CasasQtde).Replace(",", ""))
                            xText = string.Empty;

                        TxtAlturaMetragem.Tag = xText;

                        var xAux = xText.ToString();
                        // A comma is inserted CasasQtde digits from the right, e.g. with two
                        // places the digits 125 show as 1,25; strings no longer than that are
                        // shown without a separator.
                        if (xText.Length > Code.Configuracoes.CasasQtde)
                        {
                            if (Code.Configuracoes.CasasQtde > 0)
                                xAux = xAux.Substring(0, (xAux.Length - Code.Configuracoes.CasasQtde)) + "," + xAux.Substring(xAux.Length - Code.Configuracoes.CasasQtde);
                            else
                                xAux = xAux.Substring(0, (xAux.Length - Code.Configuracoes.CasasQtde));
                        }

                        // Display text is what the metragem calculation parses, so it must carry
                        // the inserted comma.
                        TxtAlturaMetragem.Text = xAux;

                        Registro_Executa_CalculoMetragem();
                    }
                }

                // Length follows the same digit-string rules as height.
                if ((TextBox)this.Tag == TxtComprimentoMetragem)
                {
                    string xText = TxtComprimentoMetragem.Tag.ToString();
                    xText = Code.Configuracoes.RetornaStringControle(xText, e, true);
                    if (TxtComprimentoMetragem.Tag.ToString() != xText)
                    {
                        if (xText == Converte.CDecimal(0, 10).ToString("F" + Code.Configuracoes.CasasQtde).Replace(",", ""))
                            xText = string.Empty;

                        TxtComprimentoMetragem.Tag = xText;

                        var xAux = xText.ToString();
                        if (xText.Length > Code.Configuracoes.CasasQtde)
                        {
                            if (Code.Configuracoes.CasasQtde > 0)
                                xAux = xAux.Substring(0, (xAux.Length - Code.Configuracoes.CasasQtde)) + "," + xAux.Substring(xAux.Length - Code.Configuracoes.CasasQtde);
                            else
                                xAux = xAux.Substring(0, (xAux.Length - Code.Configuracoes.CasasQtde));
                        }

                        TxtComprimentoMetragem.Text = xAux;

                        Registro_Executa_CalculoMetragem();
                    }
                }

                // The modal quantity also uses CasasQtde places, so with two places typing 3 shows
                // 3 and typing 300 shows 3,00.
                if ((TextBox)this.Tag == TxtQuantidadeMetragem)
                {
                    string xText = TxtQuantidadeMetragem.Tag.ToString();
                    xText = Code.Configuracoes.RetornaStringControle(xText, e, true);
                    if (TxtQuantidadeMetragem.Tag.ToString() != xText)
                    {
                        if (xText == Converte.CDecimal(0, 10).ToString("F" + Code.Configuracoes.CasasQtde).Replace(",", ""))
                            xText = string.Empty;

                        TxtQuantidadeMetragem.Tag = xText;

                        var xAux = xText.ToString();
                        if (xText.Length > Code.Configuracoes.CasasQtde)
                        {
                            if (Code.Configuracoes.CasasQtde > 0)
                                xAux = xAux.Substring(0, (xAux.Length - Code.Configuracoes.CasasQtde)) + "," + xAux.Substring(xAux.Length - Code.Configuracoes.CasasQtde);
                            else
                                xAux = xAux.Substring(0, (xAux.Length - Code.Configuracoes.CasasQtde));
                        }

                        TxtQuantidadeMetragem.Text = xAux;

                        Registro_Executa_CalculoMetragem();
                    }
                }
            }
            else
            {
                // Discount follows the same digit-string rules, with a percent sign appended for
                // display.
                if ((TextBox)this.Tag == TxtDescAcresc)
                {
                    string xText = TxtDescAcresc.Tag.ToString();
                    xText = Code.Configuracoes.RetornaStringControle(xText, e, true);
                    if (TxtDescAcresc.Tag.ToString() != xText)
                    {
                        if (xText == Converte.CDecimal(0, 10).ToString("F" + Code.Configuracoes.CasasQtde).Replace(",", ""))
                            xText = string.Empty;

                        TxtDescAcresc.Tag = xText;
                        var xAux = xText.ToString();
                        if (xText.Length > Code.Configuracoes.CasasQtde)
                        {
                            if (Code.Configuracoes.CasasQtde > 0)
                                xAux = xAux.Substring(0, (xAux.Length - Code.Configuracoes.CasasQtde)) + "," + xAux.Substring(xAux.Length - Code.Configuracoes.CasasQtde);
                            else
                                xAux = xAux.Substring(0, (xAux.Length - Code.Configuracoes.CasasQtde));
                        }
                        TxtDescAcresc.Text = xAux + "%";
                    }
                }

                // Unit price uses CasasValor places instead of CasasQtde and is prefixed with R$.
                if ((TextBox)this.Tag == TxtVUnCom)
                {
                    string xText = TxtVUnCom.Tag.ToString();
                    xText = Code.Configuracoes.RetornaStringControle(xText, e, true);
                    if (TxtVUnCom.Tag.ToString() != xText)
                    {
                        if (xText == Converte.CDecimal(0, 10).ToString("F" + Code.Configuracoes.CasasValor).Replace(",", ""))
                            xText = string.Empty;

                        TxtVUnCom.Tag = xText;
                        var xAux = xText.ToString();
                        if (xText.Length > Code.Configuracoes.CasasValor)
                        {
                            if (Code.Configuracoes.CasasValor > 0)
                                xAux = xAux.Substring(0, (xAux.Length - Code.Configuracoes.CasasValor)) + "," + xAux.Substring(xAux.Length - Code.Configuracoes.CasasValor);
                            else
                                xAux = xAux.Substring(0, (xAux.Length - Code.Configuracoes.CasasValor));
                        }
                        TxtVUnCom.Text = "R$ " + xAux;
                    }
                }
                else if ((TextBox)this.Tag == TxtQtde)
                {
                    // Quantity uses a helper that returns the new raw digit string and its
                    // formatted text as a pair, stored in Tag and Text respectively.
                    var xParsedVal = Configuracoes.RetornaTagTextoControleDecimal(TxtQtde.Tag?.ToString() ?? "", e, Configuracoes.CasasQtde);
                    TxtQtde.Text = xParsedVal.Item2;
                    TxtQtde.Tag = xParsedVal.Item1;
                }
                else if ((TextBox)this.Tag == TxtVProd)
                {
                    // The total always uses two decimals, matching how Registro_Calcular displays
                    // it.
                    string xText = TxtVProd.Tag.ToString();
                    xText = Code.Configuracoes.RetornaStringControle(xText, e, true);
                    if (TxtVProd.Tag.ToString() != xText)
                    {
                        if (xText == Converte.CDecimal(0, 10).ToString("F2").Replace(",", ""))
                            xText = string.Empty;

                        TxtVProd.Tag = xText;
                        var xAux = xText.ToString();
                        if (xText.Length > 2)
                        {
                            xAux = xAux.Substring(0, (xAux.Length - 2)) + "," + xAux.Substring(xAux.Length - 2);
                        }
                        TxtVProd.Text = "R$ " + xAux;
                    }
                }
                else if ((TextBox)this.Tag == TxtMargem)
                {
                    string xText = TxtMargem.Tag.ToString();
                    // The margin call passes an extra flag to the string helper; a value that
                    // parses as a negative integer is cleared.
                    xText = Code.Configuracoes.RetornaStringControle(xText, e, true, true);
                    if (TxtMargem.Tag.ToString() != xText)
                    {
                        if (xText == Converte.CDecimal(0, 10).ToString("F" + Code.Configuracoes.CasasQtde).Replace(",", ""))
                            xText = string.Empty;

                        if (Converte.CInt(xText) < 0)
                            xText = "";

                        TxtMargem.Tag = xText;
                        var xAux = xText.ToString();
                        if (xText.Length > Code.Configuracoes.CasasQtde)
                        {
                            if (Code.Configuracoes.CasasQtde > 0)
                                xAux = xAux.Substring(0, (xAux.Length - Code.Configuracoes.CasasQtde)) + "," + xAux.Substring(xAux.Length - Code.Configuracoes.CasasQtde);
                            else
                                xAux = xAux.Substring(0, (xAux.Length - Code.Configuracoes.CasasQtde));
                        }
                        TxtMargem.Text = xAux + "%";
                    }
                }
                else if ((TextBox)this.Tag == TxtDescricao)
                {
                    // Description is free text edited directly on its Text; the Tag is overwritten
                    // too, so the area description is later built from the edited text.
                    string xAux = "";
                    xAux = TxtDescricao.Text;
                    xAux = Code.Configuracoes.RetornaStringControle(xAux, e, false, true);
                    if (TxtDescricao.Text != xAux)
                    {
                        TxtDescricao.Tag = xAux;
                        TxtDescricao.Text = xAux;
                    }
                }
            }
            // Recalculation runs after any editing key, also while the modal is open, where it
            // only re-derives the main fields from their current text.
            Registro_Calcular();

            e.Handled = true;
        }

        /// <summary>
        /// Toggles the additional grid, only when the configuration allows extra information.
        /// </summary>
        private void BtnInformacoes_Click(object sender, RoutedEventArgs e)
        {
            if (Code.Configuracoes.MostrarMaisInfItem > 0)
            {
                if (GridAdic.Visibility == Visibility.Collapsed)
                {
                    GridAdic.Visibility = Visibility.Visible;
                }
                else
                {
                    GridAdic.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Sends the current screen values to Registro_SalvarItem: item id from the item field,
        /// product id from the code Tag, unit price with R$ and spaces stripped, quantity, no
        /// per-unit discount, no import and the three events as callbacks. The returned id is
        /// ignored; the result reaches the owner through onConfirmarTela.
        /// </summary>
        private void BtnAceitar_Click(object sender, RoutedEventArgs e)
        {
            int xRetNumero = 0;
            string xRetTexto = string.Empty;

            Registro_SalvarItem(PreVenda.IdTabela,
           Converte.CInt(TxtItemPedido.Text), IdPedido,
           Converte.CInt(TxtCodigoProduto.Tag),
           TxtCodigoProduto.Text,
           Converte.CDecimal(TxtVUnCom.Text.Replace("R$", "").Replace(" ", ""), 10),
           Converte.CDecimal(TxtQtde.Text, 10),
           0, TxtVendedor.Text, onConfirmarTela, onInserirPedido,
           OnRecarregarItens, TxtDescricao.Text, false, "", out xRetNumero, out xRetTexto);
        }

        /// <summary>
        /// Touch and mouse on a field make it the active one and repaint; the same pattern repeats
        /// for each editable field below.
        /// </summary>
        private void TxtQtde_TouchDown(object sender, TouchEventArgs e)
        {
            this.Tag = TxtQtde;
            Registro_CorrigirFocus();
        }

        private void TxtQtde_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.Tag = TxtQtde;
            Registro_CorrigirFocus();
        }

        private void TxtDescAcresc_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.Tag = TxtDescAcresc;
            Registro_CorrigirFocus();
        }

        private void TxtDescAcresc_TouchDown(object sender, TouchEventArgs e)
        {
            this.Tag = TxtDescAcresc;
            Registro_CorrigirFocus();
        }

        private void TxtVUnCom_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.Tag = TxtVUnCom;
            Registro_CorrigirFocus();
        }

        private void TxtVUnCom_TouchDown(object sender, TouchEventArgs e)
        {
            this.Tag = TxtVUnCom;
            Registro_CorrigirFocus();
        }

        private void TxtVProd_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.Tag = TxtVProd;
            Registro_CorrigirFocus();
        }

        private void TxtVProd_TouchDown(object sender, TouchEventArgs e)
        {
            this.Tag = TxtVProd;
            Registro_CorrigirFocus();
        }

        private void TxtMargem_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.Tag = TxtMargem;
            Registro_CorrigirFocus();
        }

        private void TxtMargem_TouchDown(object sender, TouchEventArgs e)
        {
            this.Tag = TxtMargem;
            Registro_CorrigirFocus();
        }

        /// <summary>
        /// Making the description active lets the key handler edit it as free text instead of a
        /// number.
        /// </summary>
        private void TxtDescricao_TouchDown(object sender, TouchEventArgs e)
        {
            this.Tag = TxtDescricao;
            Registro_CorrigirFocus();
        }

        private void TxtDescricao_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.Tag = TxtDescricao;
            Registro_CorrigirFocus();
        }

        #region Métodos Calcular Metragem

        /// <summary>
        /// Empties text and Tags of every modal field; the Tags must be empty strings rather than
        /// null because the key handler calls ToString on them.
        /// </summary>
        private void Registro_Limpar_Metragem()
        {
            TxtAlturaMetragem.Text = "";
            TxtComprimentoMetragem.Text = "";
            TxtMetragemTotal.Text = "";
            txtValorMetragem.Text = "";
            TxtVTotalMetragem.Text = "";
            TxtQuantidadeMetragem.Text = "";

            TxtAlturaMetragem.Tag = "";
            TxtComprimentoMetragem.Tag = "";
            TxtMetragemTotal.Tag = "";
            txtValorMetragem.Tag = "";
            TxtVTotalMetragem.Tag = "";
            TxtQuantidadeMetragem.Tag = "";
        }

        /// <summary>
        /// Opens the modal for a unit price: the value is kept in the value field's Tag for the
        /// calculation and shown with the product unit. this.Tag is left as it was, so typed digits
        /// reach no modal field until one is clicked or Right, Return or Tab moves to height.
        /// </summary>
        private void Registro_Preencher_Metragem(decimal xValor)
        {
            Registro_Limpar_Metragem();

            txtValorMetragem.Text = Converte.ToDecimal(xValor, Configuracoes.CasasValor).ToString() + " " + TxtUnidade.Tag.ToString();
            txtValorMetragem.Tag = Converte.ToDecimal(xValor, Configuracoes.CasasValor).ToString();
            // Shows a quantity of one while its Tag stays empty, so the first typed digit replaces
            // it.
            TxtQuantidadeMetragem.Text = "1";

            modalMetragem.Visibility = Visibility.Visible;
        }

        private void Registro_Cancelar_Metragem()
        {
            // Hiding the modal makes the key handler and Registro_CorrigirFocus work on the main
            // form again.
            modalMetragem.Visibility = Visibility.Hidden;

            Registro_Limpar_Metragem();
        }

        /// <summary>
        /// Applies the area calculation. If height or length is zero the original description is
        /// restored and nothing else changes; otherwise the description gets quantity and
        /// dimensions appended, the quantity field gets the total area and the total field gets the
        /// computed value, and the modal is closed.
        /// </summary>
        private void Registro_Finalizar_Metragem()
        {
            var casasDec = Configuracoes.CasasQtde;
            var casasValor = Configuracoes.CasasValor;

            decimal Quantidade = Converte.ToDecimal(TxtQuantidadeMetragem.Text, casasDec);
            decimal ValorTotal = Converte.ToDecimal(TxtVTotalMetragem.Text, casasValor);
            decimal MetragemTotal = Converte.ToDecimal(TxtMetragemTotal.Text, casasDec);
            decimal Altura = Converte.ToDecimal(TxtAlturaMetragem.Text, casasDec);
            decimal Comprimento = Converte.ToDecimal(TxtComprimentoMetragem.Text, casasDec);

            if (Altura == 0 || Comprimento == 0)
            {
                // Restores from the stored original so repeated calculations never append
                // dimensions twice.
                if (TxtDescricao.Tag != null)
                    TxtDescricao.Text = TxtDescricao.Tag.ToString();
            }
            else
            {
                //Guarda a Descrição original caso ainda não esteja guardada
                if (String.IsNullOrEmpty(Converte.ParseString(TxtDescricao.Tag)))
                    TxtDescricao.Tag = TxtDescricao.Text;

                //Adiciona mais Informações na Descrição
                string DescProduto = TxtDescricao.Tag.ToString();
                // Description "Item" with quantity 2, height 1.5 and length 2 becomes "Item 2 x
                // (1.5x2)", numbers formatted in the current culture.
                string Descricao = string.Format("{0} {1} x ({2}x{3})", DescProduto, Quantidade, Altura, Comprimento);

                TxtDescricao.Text = Descricao;
                // The area goes in as the quantity and the value as the total without re-running
                // Registro_Calcular, and the Tags of those fields are not reset here.
                TxtQtde.Text = MetragemTotal.ToString() + "";
                TxtVProd.Text = "R$ " + ValorTotal.ToString();
            }

            // Closing also clears every modal field, so the next F2 starts empty.
            Registro_Cancelar_Metragem();
        }

        /// <summary>
        /// Area is height times length times quantity; a quantity left out defaults to one.
        /// </summary>
        private decimal Registro_Calcular_Metragem(decimal xAltura, decimal xComprimento, decimal xQuantidade = 1)
        {
            return xAltura * xComprimento * xQuantidade;
        }

        /// <summary>
        /// Recomputes total area and total value on each modal edit: a zero or blank quantity
        /// counts as one, e.g. 1.50 by 2.00 by 3 gives 9.00, and with a stored unit value of 12.00
        /// the total is 108.00, each rounded to its configured places.
        /// </summary>
        private void Registro_Executa_CalculoMetragem()
        {
            int Decimal = Configuracoes.CasasQtde;

            decimal MetragemTotal = Registro_Calcular_Metragem(
                Converte.ToDecimal(TxtAlturaMetragem.Text, Decimal),
                Converte.ToDecimal(TxtComprimentoMetragem.Text, Decimal),
                Converte.ToDecimal(TxtQuantidadeMetragem.Text, Decimal) == 0 ? 1 : Converte.ToDecimal(TxtQuantidadeMetragem.Text, Decimal));

            TxtMetragemTotal.Text = Converte.ToDecimal(MetragemTotal, Decimal).ToString();

            // The unit value comes from the Tag set when the modal opened, not from the displayed
            // text that carries the unit suffix.
            decimal xVOriginal = Converte.ToDecimal(txtValorMetragem.Tag, Configuracoes.CasasValor);

            TxtVTotalMetragem.Text = Converte.ToDecimal(xVOriginal * MetragemTotal, Configuracoes.CasasValor).ToString();
        }

        /// <summary>
        /// Cancelling discards the calculation without touching the main fields.
        /// </summary>
        private void BtnCancelarCalMetragem_Click(object sender, RoutedEventArgs e)
        {
            Registro_Cancelar_Metragem();
        }

        private void BtnAceitarCalMetragem_Click(object sender, RoutedEventArgs e)
        {
            // Same as F1 while the modal is open.
            Registro_Finalizar_Metragem();
        }

        /// <summary>
        /// Touch and mouse on a modal field make it the active one; the length and quantity
        /// handlers below do the same.
        /// </summary>
        private void TxtAlturaMetragem_TouchDown(object sender, TouchEventArgs e)
        {
            this.Tag = TxtAlturaMetragem;
            Registro_CorrigirFocus();
        }

        private void TxtAlturaMetragem_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.Tag = TxtAlturaMetragem;
            Registro_CorrigirFocus();
        }

        private void TxtComprimentoMetragem_TouchDown(object sender, TouchEventArgs e)
        {
            this.Tag = TxtComprimentoMetragem;
            Registro_CorrigirFocus();
        }

        private void TxtComprimentoMetragem_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.Tag = TxtComprimentoMetragem;
            Registro_CorrigirFocus();
        }

        private void TxtQuantidadeMetragem_TouchDown(object sender, TouchEventArgs e)
        {
            this.Tag = TxtQuantidadeMetragem;
            Registro_CorrigirFocus();
        }

        private void TxtQuantidadeMetragem_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.Tag = TxtQuantidadeMetragem;
            Registro_CorrigirFocus();
        }

        #endregion

    }
}
