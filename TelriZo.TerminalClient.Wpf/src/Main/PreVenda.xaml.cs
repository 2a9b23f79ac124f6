/*
 * Holds one order at a time and the choices for its next items: order id, customer, seller, price
 * table, and the quantity, value and discount typed for the next product. Each key goes either to
 * the open panel, through TeclaPainel, or to the shortcut switch in Registro_ExecutarAtalho, and
 * anything else builds the product code. An order is created only when something needs it, in
 * Registro_IniciarPedido. When the comanda panel must open it first, the request waits in
 * ProdutoPendente and runs once the order is loaded. Panels report back through events that end in
 * ValidaStatusPDV, which closes the panel, gives the keyboard back and reloads the item list.
 */
using Zenlenex_Framework.Util;
using SeltaTix.Estrutura.Models.InterfaceModels;
using SeltaTix.Estrutura.Models.Itens;
using TelriZo.TerminalClient.Wpf.Code;
using TelriZo.TerminalClient.Wpf.Code.Service;
using TelriZo.TerminalClient.Wpf.Controls;
using TelriZo.TerminalClient.Wpf.Controls.Ecommerce;
using TelriZo.TerminalClient.Wpf.Imp;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TelriZo.TerminalClient.Wpf.Main
{
    /// <summary>
    /// Pre-sale screen (TipoTerminal 2), and the sale host that Terminal (TipoTerminal 0) embeds.
    /// It holds the current order, lists its items and opens each panel by the shortcut that
    /// AjudaComandos lists for Tela = Principal. While a panel is open, keys go to that panel.
    /// </summary>
    public partial class PreVenda : UserControl
    {
        /// <summary>
        /// Price table of the next items (F8); read by ConfirmarProduto.
        /// </summary>
        public int IdTabela { get; set; }
        /// <summary>
        /// Zero means no order yet. It is set only by Registro_InserirPedido, which creates an
        /// order on the server, and by Registro_CarregarPedido, which switches orders.
        /// </summary>
        public int IdPedido { get; private set; }
        /// <summary>
        /// The order that was current before the last switch. For example, with order 15 open, K
        /// loading 20 sets this to 15; F9 then loads 15 and sets it to 20.
        /// </summary>
        private int IdUltimoPedido { get; set; }
        /// <summary>
        /// The item that O opens OpcaoItens for: the item just confirmed, or the focused row of the
        /// list. Registro_CarregarPedido resets it to 0 when the order changes.
        /// </summary>
        private int IdItemAtual { get; set; }
        /// <summary>
        /// Seller of the next items (V); the logged-in user until one is chosen, as in ConfirmarProduto.
        /// </summary>
        private string Vendedor { get; set; } = Configuracoes.Usuario;
        /// <summary>
        /// The customer of the current order. Registro_CarregarPedido clears all three and fills
        /// only the document and name back from the server.
        /// </summary>
        private string ClienteDoc { get; set; } = string.Empty;
        private string ClienteNome { get; set; } = string.Empty;
        /// <summary>
        /// Set only by Registro_SalvarCliente and by F6's new-customer path, so it is empty after
        /// any order is loaded. E and F10 still pass it on to their searches.
        /// </summary>
        private string ClienteTelefone { get; set; } = string.Empty;

        /// <summary>
        /// Values typed for the next product: F4 quantity, P unit value, D discount.
        /// </summary>
        private decimal QtdeDigitada { get; set; }
        /// <summary>
        /// Zero means no value was typed, and it is passed to the save as is. Like the quantity, it
        /// is cleared after each product.
        /// </summary>
        private decimal ValorDigitado { get; set; }
        /// <summary>
        /// Unlike the quantity and value, Escape (Registro_Limpar_Produto(false)) keeps it. Only a
        /// full clear drops it.
        /// </summary>
        private decimal DescontoDigitado { get; set; }
        /// <summary>
        /// When true, DescontoDigitado is a percentage, which Registro_AdicionarProduto turns into
        /// a value before the save.
        /// </summary>
        private bool DescontoPercentual { get; set; }
        /// <summary>
        /// Ctrl: letters go to the product code instead of being shortcuts.
        /// </summary>
        public bool CodigoComLetra { get; private set; }

        /// <summary>
        /// The open panel and where its keys go; null while the sale screen has the keyboard.
        /// </summary>
        public UserControl PainelAtual { get; private set; }
        /// <summary>
        /// May be null while PainelAtual is set (InformacoesClientes opens that way).
        /// Control_KeyDown then drops every key instead of running shortcuts.
        /// </summary>
        private Action<KeyEventArgs> TeclaPainel { get; set; }
        /// <summary>
        /// What was asked for before the order existed; run once the comanda opened it. In detail
        /// mode also what follows the open ConfirmarProduto panel (a list's next items, the grid
        /// they came from); run once it is done.
        /// </summary>
        private Action ProdutoPendente { get; set; }
        /// <summary>
        /// The hosting screen's own shortcuts (Terminal: V and F2), tried before these.
        /// </summary>
        public Func<Key, bool> AtalhoTela { get; set; }

        /// <summary>
        /// Created only in the grade view. There the code panel is hidden, and keys that are not
        /// shortcuts go to the grade.
        /// </summary>
        private Controls.Grade.ModoGradeProdutos ModoGrade;
        /// <summary>
        /// Built once with the screen, only when e-commerce is configured. Q shows this same
        /// instance each time, and its imported orders arrive through
        /// Registro_ImportarPedidoEcommerce.
        /// </summary>
        private PedidosEcommerceAdm xPedidosEcommerce;
        /// <summary>
        /// Built once with the screen, only when delivery is in use. S shows this same instance,
        /// and it starts its thread only with ZappLivery.
        /// </summary>
        private PedidoDelivery xPedidoDelivery;

        /// <summary>
        /// Wires the item list, the optional grade, delivery and e-commerce boards, then shows an
        /// empty order. Each new PreVenda replaces the one ConfirmarProduto.PreVenda points to.
        /// </summary>
        public PreVenda(Principal principal)
        {
            InitializeComponent();
            ConfirmarProduto.PreVenda = this;
            Configuracoes.Cor_Terminal.InicializarCores(this);
            ImgVoltar.Loaded += Configuracoes.Cor_Terminal.ImageTerciaria_Loaded;

            // The first price table in TabelaPrecos: the text before the first ';', then before
            // the first '|'. For example, "3|Varejo;5|Atacado" gives 3.
            IdTabela = Converte.CInt(Configuracoes.TabelaPrecos.Split(';')[0].Split('|')[0]);
            CodigoComLetra = Configuracoes.CodigoLetraAtivo;

            // Only status 3 shows the list's text; any other status clears it. BeginInvoke queues
            // the change on this control's dispatcher, whichever thread raises the event.
            ListarItens.DefineRetorno += (xStatus, xTexto) => Dispatcher.BeginInvoke(new Action(() => TxtRetorno.Text = xStatus == 3 ? xTexto : string.Empty));
            // While the list shows its own sub-panels it takes the keys, and gives them back with
            // DesbloquearComandoTela.
            ListarItens.BloquearComandoTela += () => Registro_TeclasItens(true);
            ListarItens.DesbloquearComandoTela += () => Registro_TeclasItens(false);
            // Closing the list returns to the sale screen and reloads the current order.
            ListarItens.FecharTela += ValidaStatusPDV;

            if (Configuracoes.VisualizacaoTelaPrincipalPreVenda == Configuracoes.EnumVisualizacaoTelaPrincipalPreVenda.Grade)
            {
                // The typed code has no place in the grade view. Enter and digits go to ModoGrade
                // instead.
                PnlCodigo.Visibility = Visibility.Collapsed;
                ModoGrade = new Controls.Grade.ModoGradeProdutos();
                Grid.SetColumn(ModoGrade, 1);
                GridConteudo.Children.Add(ModoGrade);
                // The grade gets the content grid it sits in.
                ModoGrade.Controle = GridConteudo;
                ModoGrade.IdTabPreco = IdTabela;
                // A product picked in the grade is added with quantity 0, so a typed F4 quantity
                // still applies.
                ModoGrade.OnSelecionou += (xIdProduto, xCodigo) => Registro_AdicionarProduto(xIdProduto, xCodigo, 0);
                // The grade hands focus and keys to the item list.
                ModoGrade.OnTrocarFoco += () => Registro_TeclasItens(true);
            }

            // The pieces that run in the background start with the screen.
            if (Configuracoes.UtilizarDelivery)
            {
                xPedidoDelivery = new PedidoDelivery();
                xPedidoDelivery.OnFechar += ValidaStatusPDV;
                if (Configuracoes.ZappLivery.UtilizaZappLivery)
                {
                    // ThreadLigada is set before StartThread; the Unloaded handler clears it again
                    // when the screen leaves.
                    xPedidoDelivery.ThreadLigada = true;
                    xPedidoDelivery.StartThread();
                }
            }

            if (Configuracoes.ECommerce.Registro_ECommerceConfigurado())
            {
                xPedidosEcommerce = new PedidosEcommerceAdm();
                xPedidosEcommerce.OnFechou += ValidaStatusPDV;
                // An imported board order becomes a new order on this screen, and closing the
                // board returns here.
                xPedidosEcommerce.OnPedidoImportado += Registro_ImportarPedidoEcommerce;
                // The board is told whether an IOT receiver connection string is configured.
                xPedidosEcommerce.Registro_Carregar_Dados(!string.IsNullOrEmpty(IOTRecieverConfig.StringConnection));
                // A failed set-up leaves no chime and no detail events for the threads to use.
                if (xPedidosEcommerce.IsEnableService)
                    xPedidosEcommerce.Registro_Inicar_Funcoes();
            }

            // The board's and the delivery board's threads end with the screen (back to Login).
            Unloaded += (s, e) =>
            {
                // Runs when the screen leaves the tree, for example when Login replaces it.
                xPedidosEcommerce?.Registro_Cancelar_Funcoes();
                if (xPedidoDelivery != null)
                    xPedidoDelivery.ThreadLigada = false;
            };

            // With IdPedido still 0, this shows "Novo Pedido" and an empty item list.
            ValidaStatusPDV();
        }

        #region Tela

        /// <summary>
        /// Closes any open panel, gives the keyboard back to the sale screen and shows the
        /// current order again.
        /// </summary>
        public void ValidaStatusPDV()
        {
            // Every panel lives in GridPaineis, so clearing it closes whatever was open, including
            // the shared delivery and e-commerce boards.
            GridPaineis.Children.Clear();
            GridPaineis.Visibility = Visibility.Collapsed;
            PainelAtual = null;
            TeclaPainel = null;
            Registro_AtualizarTela();

            // The list reloads the order from the server each time a panel closes or the order
            // changes.
            if (IdPedido > 0)
                ListarItens.Show(IdPedido, false);
            else
            {
                // With no order the list is emptied by hand, and its focused row is dropped so O
                // and L find none.
                ListarItens.IdPedido = 0;
                ListarItens.FocoGrid = null;
                ListarItens.LimparGrid();
            }
        }

        /// <summary>
        /// Shows the order, customer, seller, table and what was typed for the next product.
        /// </summary>
        private void Registro_AtualizarTela()
        {
            // All the header text is rebuilt from the fields. It is called after every change that
            // shows before a panel closes.
            TxtPedido.Text = IdPedido > 0 ? "Pedido " + IdPedido : "Novo Pedido";
            TxtInformacoes.Text = "Cliente: " + ClienteNome + "   Vendedor: " + Vendedor + "   Tabela: " + IdTabela;
            // The typed code lives in TxtCodigo.Tag, and the Text shows it plus the letter-mode
            // note.
            TxtCodigo.Text = Converte.CString(TxtCodigo.Tag) + (CodigoComLetra ? " (Código com Letra)" : string.Empty);
            // Only the parts typed appear. For example, quantity 2 and a 10% discount show
            // "Quantidade: " with RetornaQuantidade(2), then "Desconto: 10%".
            TxtProximoItem.Text = (QtdeDigitada > 0 ? "Quantidade: " + Configuracoes.RetornaQuantidade(QtdeDigitada) + "   " : string.Empty)
                + (ValorDigitado > 0 ? "Valor: " + Configuracoes.RetornaValor(ValorDigitado) + "   " : string.Empty)
                + (DescontoDigitado > 0 ? "Desconto: " + DescontoDigitado + (DescontoPercentual ? "%" : string.Empty) : string.Empty);
        }

        /// <summary>
        /// Clears what was typed for the next product; limparTudo also drops the discount and
        /// anything waiting for the order to open.
        /// </summary>
        public void Registro_Limpar_Produto(bool limparTudo)
        {
            // The typed code is dropped with the quantity and value, so the next product starts
            // from an empty code.
            TxtCodigo.Tag = string.Empty;
            QtdeDigitada = 0;
            ValorDigitado = 0;
            if (limparTudo)
            {
                DescontoDigitado = 0;
                // Pending work is dropped too. A full clear after a save or F7 must not replay an
                // older request.
                ProdutoPendente = null;
            }
        }

        /// <summary>
        /// Replaces any open panel with xPainel and routes keys to xTecla. A null xTecla makes
        /// Control_KeyDown drop the keys while the panel is open.
        /// </summary>
        public void Registro_AbrirPainel(UserControl xPainel, Action<KeyEventArgs> xTecla)
        {
            GridPaineis.Children.Clear();
            GridPaineis.Children.Add(xPainel);
            GridPaineis.Visibility = Visibility.Visible;
            xPainel.Visibility = Visibility.Visible;
            PainelAtual = xPainel;
            TeclaPainel = xTecla;
        }

        /// <summary>
        /// The item list takes the keys (L, or while it shows its own sub-panels) and gives them
        /// back when it closes.
        /// </summary>
        private void Registro_TeclasItens(bool xAtivar)
        {
            // Unlike Registro_AbrirPainel, GridPaineis is not touched: the list is part of the
            // screen, and only the key routing changes.
            PainelAtual = xAtivar ? ListarItens : null;
            TeclaPainel = xAtivar ? Registro_TeclaItens : (Action<KeyEventArgs>)null;
        }

        /// <summary>
        /// L again, on the focused item with none of the list's sub-panels open, changes its
        /// quantity through ConfirmarProduto; every other key is the list's own.
        /// </summary>
        private void Registro_TeclaItens(KeyEventArgs e)
        {
            // Tag set on the list means one of its sub-panels is open, and a null FocoGrid means
            // no row is focused. In either case L is just another key for the list.
            if (e.Key != Key.L || ListarItens.Tag != null || ListarItens.FocoGrid == null)
            {
                ListarItens.KeyDownExecute(e);
                return;
            }
            // The focused row's Grid carries the item id in its Tag.
            int xIdItem = Converte.CInt(((Grid)ListarItens.FocoGrid.Content).Tag);
            // The items are read from the server again. If the list or the item is not found, no
            // panel opens, but L is still handled.
            var xItem = new clPedidoService().Itens.LocalizarItensPedido(IdPedido).Item1?.Find(x => x.IdItem == xIdItem);
            if (xItem != null)
                Registro_AbrirConfirmar(xItem.IdProduto, xItem.CodProduto, xItem.QCom, xItem.VUnCom, xItem.CodVendedor ?? Vendedor, xIdItem);
            e.Handled = true;
        }

        /// <summary>
        /// A panel that adds product after product opens again after each one: at once, or in
        /// detail mode once the ConfirmarProduto panel is done with it.
        /// </summary>
        public void Registro_VoltarPainel(UserControl xPainel, Action<KeyEventArgs> xTecla)
        {
            // For example, with F2's grade in detail mode, picking a product opens
            // ConfirmarProduto, so the grade's reopening is queued behind it. Once the product is
            // confirmed or cancelled, ProdutoPendente reopens the grade. If any other panel is
            // open, nothing is reopened.
            if (PainelAtual is ConfirmarProduto)
                ProdutoPendente += () => Registro_VoltarPainel(xPainel, xTecla);
            else if (PainelAtual == null)
                Registro_AbrirPainel(xPainel, xTecla);
        }

        /// <summary>
        /// Back to Login, owned by this screen's window. F12 does the same.
        /// </summary>
        private void BtnVoltar_Click(object sender, RoutedEventArgs e)
        {
            Login xLogin = new Login();
            xLogin.Show(Window.GetWindow(this), true);
        }

        private void BtnAjuda_Click(object sender, RoutedEventArgs e)
        {
            // The button does what F11 does: it opens the shortcut help.
            Registro_ExecutarAtalho(Key.F11);
        }

        #endregion

        #region Pedido

        /// <summary>
        /// The order is opened by the comanda panel when ForcarComandaPreVenda is set; xContinuar
        /// then runs once it is open. Otherwise an order without comanda is created here.
        /// </summary>
        private bool Registro_IniciarPedido(Action xContinuar)
        {
            // Returns true only when an order exists at the end of the call. A false return means
            // the caller stops, and xContinuar repeats it later.
            if (IdPedido > 0)
                return true;

            if (Configuracoes.ForcarComandaPreVenda)
            {
                // This replaces, and does not add to, whatever was pending.
                ProdutoPendente = xContinuar;
                Registro_AbrirComanda(true);
                return false;
            }

            // The couvert setting goes to the server with the new order.
            Registro_InserirPedido(Configuracoes.CobrarCouvertGarcon, out int xIdPedido);
            return xIdPedido > 0;
        }

        /// <summary>
        /// Its shape matches ConfirmarProduto's onInserirPedido, so the save path can create the
        /// order through it.
        /// </summary>
        private void Registro_InserirPedido(bool xCobrarCouvert, out int xIdPedido)
        {
            // An order already open is returned as it is, so a second order is never created.
            xIdPedido = IdPedido;
            if (xIdPedido > 0)
                return;

            try
            {
                xIdPedido = ServiceHelper.GetTerminalClient().PedidoSalvarV2(out string xMensagem, out int xStatus, Configuracoes.Usuario, string.Empty, xCobrarCouvert);
                // A non-zero status is a refusal. The id is reset so callers see no order, and
                // IdPedido keeps its 0.
                if (xStatus != 0)
                {
                    xIdPedido = 0;
                    Configuracoes.MostrarMensagem("Novo Pedido", xMensagem, Mensagem.TpMensagem.Erro);
                    return;
                }
                // Only a successful save sets the current order. Callers refresh the screen
                // themselves.
                IdPedido = xIdPedido;
            }
            catch (Exception ex)
            {
                xIdPedido = 0;
                Configuracoes.MostrarMensagem("Novo Pedido", "Não foi possível iniciar o Pedido.\n\nDetalhe: " + ex.Message, Mensagem.TpMensagem.Erro);
            }
        }

        /// <summary>
        /// U: the chosen order is imported into the current one (created first when there is none)
        /// by the server's PedidoImportar, for the seller of the next items; the current order is
        /// then shown again.
        /// </summary>
        private void Registro_ImportarPedido(int xIdPedidoOrigem)
        {
            // If the comanda panel must open the order first, this whole import is queued and
            // repeated once the order is loaded.
            if (!Registro_IniciarPedido(() => Registro_ImportarPedido(xIdPedidoOrigem)))
                return;

            try
            {
                // The source order goes into IdPedido, and the server assigns the moved items to
                // Vendedor.
                ServiceHelper.GetTerminalClient().PedidoImportar(out string xMensagem, out int xStatus, xIdPedidoOrigem, IdPedido, Vendedor);
                if (xStatus != 0)
                    Configuracoes.MostrarMensagem("Importar Pedido", xMensagem, Mensagem.TpMensagem.Erro);
            }
            catch (Exception ex)
            {
                Configuracoes.MostrarMensagem("Importar Pedido", "Não foi possível importar o Pedido.\n\nDetalhe: " + ex.Message, Mensagem.TpMensagem.Erro);
            }
            // Runs after success or failure, so the list shows what the server holds.
            ValidaStatusPDV();
        }

        /// <summary>
        /// Makes xIdPedido the current order and reads its comanda and customer.
        /// </summary>
        private void Registro_CarregarPedido(int xIdPedido)
        {
            // Another order: the one left (if any) is what F9 loads back, and no item of it stays current.
            if (xIdPedido != IdPedido)
            {
                // Loading the same order again keeps the previous order and the current item.
                if (IdPedido > 0)
                    IdUltimoPedido = IdPedido;
                IdItemAtual = 0;
            }
            IdPedido = xIdPedido;
            // The customer is cleared first, so an order without data, or a lookup that fails,
            // shows no stale customer.
            ClienteDoc = ClienteNome = ClienteTelefone = string.Empty;
            if (xIdPedido > 0)
            {
                // Item1 holds the order data and Item3 a message. The message is shown only when
                // there is no data and Item2 is false.
                var xRet = new clPedidoService().BuscarPedidosDados(xIdPedido);
                if (xRet.Item1 != null)
                {
                    ClienteDoc = xRet.Item1.DocCliente;
                    ClienteNome = xRet.Item1.NomeCliente;
                }
                else if (!xRet.Item2)
                    Configuracoes.MostrarMensagem("Carregar Pedido", xRet.Item3, Mensagem.TpMensagem.Alerta);
            }
            // Closing panels here is why the callers that load an order need no refresh of their
            // own.
            ValidaStatusPDV();
        }

        /// <summary>
        /// A product chosen anywhere (code, search, grid, history) goes through ConfirmarProduto:
        /// the panel when TipoInsercaoItem is 1 (detailed), straight to the save otherwise and for
        /// scale labels and # codes, which only the save reads. A quantity of 0 (none given) has
        /// the save weigh a weighed product, and take 1 of any other.
        /// </summary>
        public void Registro_AdicionarProduto(int xIdProduto, string xCodigo, decimal xQtde)
        {
            // With no order yet, this same call, with the same arguments, is queued for when the
            // comanda opens one.
            if (!Registro_IniciarPedido(() => Registro_AdicionarProduto(xIdProduto, xCodigo, xQtde)))
                return;

            // A typed F4 quantity wins over the one passed in. For example, F4 with 3, then a
            // search returning quantity 1, adds 3.
            decimal xQCom = QtdeDigitada > 0 ? QtdeDigitada : xQtde;
            // Detail mode is skipped for codes holding '#' and for scale labels. They are saved at
            // once, because only the save reads them.
            if (Configuracoes.TipoInsercaoItem == 1 && !xCodigo.Contains("#") && !Code.Helper.Util.CodigoBalanca(xCodigo))
            {
                // Products arriving while a ConfirmarProduto panel is open (for example, several
                // from the history) wait their turn. Each runs after the previous one is confirmed
                // or cancelled.
                if (PainelAtual is ConfirmarProduto)
                    ProdutoPendente += () => Registro_AdicionarProduto(xIdProduto, xCodigo, xQtde);
                else
                    Registro_AbrirConfirmar(xIdProduto, xCodigo, xQCom, ValorDigitado, Vendedor);
                return;
            }

            // A discount value is passed on unchanged. A percentage is applied to the typed value
            // or, with none typed, to the product's price in the current table.
            decimal xVDesc = DescontoDigitado;
            if (DescontoPercentual && xVDesc > 0)
            {
                decimal xValor = ValorDigitado;
                if (xValor == 0)
                    xValor = new clProdutoService().BuscarProdutoCodigoSemValidacao(xIdProduto, xCodigo, IdTabela).Item1?.ValorUnitario ?? 0;
                // For example, price 25.00, 10% and CasasValor 2 give 2.50. A product not found
                // gives a price of 0, and so a discount of 0.
                xVDesc = Math.Round(xValor * xVDesc / 100, Configuracoes.CasasValor);
            }

            // The direct save gets the same callbacks as the panel: the confirm handler, the order
            // creator, and the reload of the order.
            ConfirmarProduto.Registro_SalvarItem(IdTabela, 0, IdPedido, xIdProduto, xCodigo, ValorDigitado, xQCom, xVDesc, Vendedor,
                ConfirmarProduto_onConfirmarTela, Registro_InserirPedido, Registro_CarregarPedido, null, false, string.Empty, out int xRetNumero, out string xRetTexto);
            // Everything typed, the discount included, serves one product only.
            Registro_Limpar_Produto(true);
            ValidaStatusPDV();
        }

        /// <summary>
        /// The ConfirmarProduto panel (detail mode, or L's change of the item xIdItem).
        /// </summary>
        private void Registro_AbrirConfirmar(int xIdProduto, string xCodigo, decimal xQtde, decimal xValor, string xVendedor, int xIdItem = 0)
        {
            // Hooked to the same handlers as the direct save, so confirming, creating the order
            // and reloading behave the same way.
            ConfirmarProduto xConfirmar = new ConfirmarProduto();
            xConfirmar.IdPedido = IdPedido;
            xConfirmar.onConfirmarTela += ConfirmarProduto_onConfirmarTela;
            xConfirmar.onInserirPedido += Registro_InserirPedido;
            xConfirmar.OnRecarregarItens += Registro_CarregarPedido;
            // The panel is placed and takes the keys before Registro_Preencher fills it with the
            // product.
            Registro_AbrirPainel(xConfirmar, e => xConfirmar.Control_KeyDown(this, e));
            xConfirmar.Registro_Preencher(xIdProduto, xCodigo, xQtde, xValor, xVendedor, xIdItem);
        }

        private void ConfirmarProduto_onConfirmarTela(bool xCancelou, string xCodigo, string xDescricao, string xUCom, decimal xQtde, decimal xVUnCom, int xIdItem)
        {
            // The pending work is taken and cleared before the refresh. It then runs with no panel
            // open, so Registro_VoltarPainel reopens its panel instead of queuing again.
            Action xProximo = ProdutoPendente;
            ProdutoPendente = null;
            // A cancel keeps the typed quantity, value and discount for another try, but the
            // pending work still runs.
            if (!xCancelou)
            {
                if (xIdItem > 0)
                    IdItemAtual = xIdItem;
                Registro_Limpar_Produto(true);
            }
            ValidaStatusPDV();
            xProximo?.Invoke();
        }

        /// <summary>
        /// The customer is kept before the order exists. If the comanda loads an order,
        /// Registro_CarregarPedido clears these fields, and the repeated call sets them again.
        /// </summary>
        private void Registro_SalvarCliente(string xDoc, string xNome, string xLgr, string xNro, string xCpl, string xBairro, string xMun, int cMun,
            string xUf, string xCep, string xTelefone, string xInfAdic, string xReferencia, string xIe)
        {
            ClienteDoc = xDoc;
            ClienteNome = xNome;
            ClienteTelefone = xTelefone;
            if (!Registro_IniciarPedido(() => Registro_SalvarCliente(xDoc, xNome, xLgr, xNro, xCpl, xBairro, xMun, cMun, xUf, xCep, xTelefone, xInfAdic, xReferencia, xIe)))
                return;

            // Every customer and address field is saved on the order in one call, with the couvert
            // flag and the logged-in user.
            var xRet = new clPedidoService().PedidoSalvarTodasInformacoes(Configuracoes.CobrarCouvertGarcon, Configuracoes.Usuario, IdPedido,
                xDoc, xNome, xTelefone, xLgr, xNro, xCpl, xCep, xBairro, cMun, xMun, xUf, xInfAdic, xReferencia, xIe);
            if (!xRet.Item1)
                Configuracoes.MostrarMensagem("Cliente do Pedido", xRet.Item2, Mensagem.TpMensagem.Erro);
            ValidaStatusPDV();
        }

        /// <summary>
        /// Sends the order to the server's printer and, as ImpressaoPDFOpcaoImpressao says, also
        /// makes its PDF through the report service and opens it.
        /// </summary>
        private void Registro_ImprimirPedido()
        {
            clPedidoService xServico = new clPedidoService();
            // The server-side print runs first, and its message is shown whether it succeeds or
            // not.
            var xRet = xServico.ImprimirPedido(IdPedido);
            Configuracoes.MostrarMensagem("Imprimir Pedido", xRet.alerta, xRet.sucesso ? Mensagem.TpMensagem.Sucesso : Mensagem.TpMensagem.Erro);

            OpcoesImprimirPDF xOpcao = Configuracoes.ImpressaoPDF.OpcaoImpressao;
            // The PDF is made when the setting always asks for it, or when it asks and the answer
            // is "Sim".
            if (xOpcao == OpcoesImprimirPDF.ImprimirEmPDF
                || (xOpcao == OpcoesImprimirPDF.Perguntar && Configuracoes.MostrarMensagem("Imprimir Pedido", "Deseja gerar o PDF do Pedido?", Mensagem.TpMensagem.Pergunta) == "Sim"))
            {
                try
                {
                    // The report is built from the order's XML. A failure shows the server's
                    // message and stops before any file is opened.
                    var xXml = xServico.PedidoXml(IdPedido);
                    if (!xXml.sucesso)
                    {
                        Configuracoes.MostrarMensagem("Imprimir Pedido", xXml.alerta, Mensagem.TpMensagem.Erro);
                        return;
                    }
                    string xLink = RelatorioPedido.GerarRelatorio(xXml.xml);
                    // Process.Start opens the report that GerarRelatorio returned. An empty result
                    // opens nothing.
                    if (!string.IsNullOrEmpty(xLink))
                        System.Diagnostics.Process.Start(xLink);
                }
                catch (Exception ex)
                {
                    Configuracoes.MostrarMensagem("Imprimir Pedido", ex.Message, Mensagem.TpMensagem.Erro);
                }
            }
        }

        /// <summary>
        /// An order imported from the e-commerce board becomes a new order here: its customer and
        /// each available item, saved with the marketplace data.
        /// </summary>
        private void Registro_ImportarPedidoEcommerce(IPedidoZenlenex pedido)
        {
            // Typed values and pending work are dropped, and Registro_CarregarPedido(0) leaves the
            // current order for F9.
            Registro_Limpar_Produto(true);
            Registro_CarregarPedido(0);
            // The new order is created directly, without the comanda panel, even when
            // ForcarComandaPreVenda is set.
            Registro_InserirPedido(Configuracoes.CobrarCouvertGarcon, out int xIdPedido);
            if (xIdPedido == 0)
                return;

            // Only the full address text is kept, as the street, and the store's order code goes
            // into the additional information.
            if (pedido.Cliente != null)
                Registro_SalvarCliente(pedido.Cliente.Documento, pedido.Cliente.Nome, pedido.EnderecoEntrega?.EnderecoCompleto, string.Empty, string.Empty,
                    string.Empty, string.Empty, 0, string.Empty, string.Empty, string.Empty, pedido.CodigoPedido, string.Empty, string.Empty);

            // An order with no item list still gets its empty order and customer.
            foreach (ItensZenlenex xItem in pedido.Items ?? new System.Collections.Generic.List<ItensZenlenex>())
            {
                if (xItem.Indisponivel || xItem.Desistencia)
                    continue;
                // Items without a barcode are saved under the e-commerce generic product code.
                string xCodigo = string.IsNullOrEmpty(xItem.CodigoBarra) ? Configuracoes.ECommerce.CodigoProdutoGenerico : xItem.CodigoBarra;
                // Each item is saved directly, never through the detail panel, with the store's
                // quantity, value and observation, no discount, and the marketplace identifiers.
                ConfirmarProduto.Registro_SalvarItem(IdTabela, 0, IdPedido, 0, xCodigo, xItem.Valor, xItem.Quantidade, 0, Vendedor, ConfirmarProduto_onConfirmarTela, Registro_InserirPedido, Registro_CarregarPedido,
                    xItem.Descricao, true, xItem.Observacao, out int xRetNumero, out string xRetTexto,
                    Configuracoes.ECommerce.DocumentoLoja, pedido.CodigoAplicacao, pedido.DadosIntegracao?.NomeIntegrador, pedido.CodigoReferecia);
            }
            ValidaStatusPDV();
        }

        #endregion

        #region Painéis

        private void Registro_AbrirComanda(bool xSeguirFluxo)
        {
            // The panel gets the current order, so C on an open order works on that order.
            ComandaPreVenda xComanda = new ComandaPreVenda();
            xComanda.IdPedido = IdPedido;
            // True only when the panel opens for Registro_IniciarPedido, so that what was pending
            // runs after the order opens.
            xComanda.SeguirFluxo = xSeguirFluxo;
            xComanda.onRegistro_ComandaInserida += (xIdPedido, xSeguir) =>
            {
                // The pending work is taken before the order loads, so a cancelled comanda (id 0)
                // also drops it.
                Action xContinuar = ProdutoPendente;
                ProdutoPendente = null;
                if (xIdPedido > 0)
                    Registro_CarregarPedido(xIdPedido);
                else
                    ValidaStatusPDV();
                // The waiting action runs only for an order that was actually opened and when the
                // panel says to go on.
                if (xIdPedido > 0 && xSeguir)
                    xContinuar?.Invoke();
            };
            Registro_AbrirPainel(xComanda, e => xComanda.Control_KeyDown(this, e));
            xComanda.Registro_Limpar();
        }

        private void Registro_AbrirInformacoesCliente(OpcaoDelivery xOpcaoDelivery = null)
        {
            // Saving happens here, through Registro_SalvarCliente, not in the form.
            InformacoesClientes xInformacoes = new InformacoesClientes();
            xInformacoes.IdPedido = IdPedido;
            xInformacoes.OnFluxoFinalizado += (xSucesso, xDoc, xNome, xLgr, xNro, xCpl, xBairro, xMun, cMun, xUf, xCep, xTelefone, xInfAdic, xReferencia, xIe, xSeguir) =>
            {
                if (xSucesso)
                    Registro_SalvarCliente(xDoc, xNome, xLgr, xNro, xCpl, xBairro, xMun, cMun, xUf, xCep, xTelefone, xInfAdic, xReferencia, xIe);
                ValidaStatusPDV();
                // Opened from the delivery options: back to them with the new address.
                if (xOpcaoDelivery != null)
                {
                    // After the customer form closes, the same OpcaoDelivery panel is placed back
                    // and told whether the form was cancelled.
                    Registro_AbrirPainel(xOpcaoDelivery, xOpcaoDelivery.ManipulaTeclaForm);
                    xOpcaoDelivery.InformacoesClientes_OnFechar(!xSucesso);
                }
            };
            // No key handler, so Control_KeyDown drops the screen's keys while this form is open.
            Registro_AbrirPainel(xInformacoes, null);
            xInformacoes.Registro_Limpar();
            // The form starts with the current customer's document and telephone.
            xInformacoes.Registro_LocalizarPedido(ClienteDoc, ClienteTelefone);
        }

        /// <summary>
        /// Asks a value for the next product (F4 quantity, P unit value).
        /// </summary>
        private decimal Registro_DigitarValor(string xTitulo, string xMensagem, int xCasas)
        {
            // A question with a text box; the typed text is converted with xCasas decimal places.
            string xValor = Configuracoes.MostrarMensagem(xTitulo, xMensagem, Mensagem.TpMensagem.Pergunta, new string[] { "OK", "TextBox" }, "", Window.GetWindow(this));
            return Converte.CDecimal(xValor, xCasas);
        }

        #endregion

        #region " CONTROLE DE TERMINAL"

        public void Control_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // With a key handler for the open panel, the panel gets every key and no shortcut
                // runs.
                if (TeclaPainel != null)
                {
                    TeclaPainel(e);
                    return;
                }
                // With a panel open but no handler, the key is dropped.
                if (PainelAtual != null)
                    return;

                // Keys pressed with Alt arrive as Key.System, so the real key is read from
                // SystemKey.
                Key xTecla = e.Key == Key.System ? e.SystemKey : e.Key;
                if (Registro_ExecutarAtalho(xTecla))
                {
                    e.Handled = true;
                }
                else if (ModoGrade != null)
                {
                    ModoGrade.ManipulaTeclaForm(e);
                }
                else if (xTecla == Key.Enter)
                {
                    // Enter adds the typed code as a product, with no id and quantity 0. An empty
                    // code does nothing.
                    string xCodigo = Converte.CString(TxtCodigo.Tag);
                    if (xCodigo.Length > 0)
                        Registro_AdicionarProduto(0, xCodigo, 0);
                    e.Handled = true;
                }
                else if (xTecla == Key.Escape)
                {
                    // Escape clears the code, quantity and value, but keeps the discount and
                    // pending work.
                    Registro_Limpar_Produto(false);
                    Registro_AtualizarTela();
                }
                else
                {
                    // Digits always, letters only in "código com letra" mode, build the code.
                    TxtCodigo.Tag = Configuracoes.RetornaStringControle(Converte.CString(TxtCodigo.Tag), e, !CodigoComLetra);
                    Registro_AtualizarTela();
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                // Any error from a panel's key handler or a shortcut is shown, and the screen
                // stays open.
                Configuracoes.MostrarMensagem("Ocorreu um Problema", "Houve um problema durante a execução  \n " + ex.Message, Mensagem.TpMensagem.Erro);
            }
        }

        /// <summary>
        /// The shortcuts of AjudaComandos (Tela = Principal), under the conditions listed there.
        /// Typed letters are shortcuts only while "código com letra" is off; chosen in the help
        /// (xDaAjuda) they always are. Returns false for any other key.
        /// </summary>
        public bool Registro_ExecutarAtalho(Key xTecla, bool xDaAjuda = false)
        {
            bool xLetra = xTecla >= Key.A && xTecla <= Key.Z;
            // In letter mode a typed letter is part of the code, and even the hosting screen's
            // shortcuts do not see it.
            if (xLetra && CodigoComLetra && !xDaAjuda)
                return false;
            // The hosting screen may take a key first. When it returns true, this switch is
            // skipped.
            if (AtalhoTela != null && AtalhoTela(xTecla))
                return true;

            switch (xTecla)
            {
                case Key.F1:
                    // F1 goes on to the item list as a key event made here, with time stamp 0.
                    ListarItens.KeyDownExecute(new KeyEventArgs(Keyboard.PrimaryDevice, PresentationSource.FromVisual(this), 0, Key.F1));
                    return true;

                case Key.F2:
                    Controls.Grade.GradeProdutos xGrade = new Controls.Grade.GradeProdutos();
                    xGrade.IdTabPreco = IdTabela;
                    xGrade.OnSelecionou += (xIdProduto, xCodigo, xMeio, xFinalizar, xQuantidade) =>
                    {
                        Registro_AdicionarProduto(xIdProduto, xCodigo, xQuantidade);
                        // Unless the grade asked to finish, it reopens for the next product, after
                        // ConfirmarProduto in detail mode.
                        if (!xFinalizar)
                            Registro_VoltarPainel(xGrade, xGrade.KeyDownExecute);
                    };
                    xGrade.onRegistro_SairTela += ValidaStatusPDV;
                    Registro_AbrirPainel(xGrade, xGrade.KeyDownExecute);
                    xGrade.Show();
                    return true;

                case Key.F3:
                    LocalizarProduto xLocalizarProduto = new LocalizarProduto();
                    xLocalizarProduto.IdTabela = IdTabela;
                    xLocalizarProduto.onRegistro_AdicionarProduto += (xIdProduto, xCodigo, xQtde) =>
                    {
                        ValidaStatusPDV();
                        // An id and quantity both 0 is how the search reports that it closed
                        // without a product.
                        if (xIdProduto != 0 || xQtde != 0)
                            Registro_AdicionarProduto(xIdProduto, xCodigo, xQtde);
                    };
                    Registro_AbrirPainel(xLocalizarProduto, xLocalizarProduto.KeyDownExecute);
                    return true;

                case Key.F4:
                case Key.P:
                    // The next-product values exist only in direct insertion. Otherwise false lets
                    // Control_KeyDown treat the key as an ordinary key.
                    if (Configuracoes.TipoInsercaoItem != 0)
                        return false;
                    if (xTecla == Key.F4)
                        QtdeDigitada = Registro_DigitarValor("Digitar Quantidade", "Informe a Quantidade do próximo Produto", Configuracoes.CasasQtde);
                    else
                        ValorDigitado = Registro_DigitarValor("Digitar Valor Unitário", "Informe o Valor Unitário do próximo Produto", Configuracoes.CasasValor);
                    Registro_AtualizarTela();
                    return true;

                case Key.F5:
                    ConsultarPreco xConsultarPreco = new ConsultarPreco();
                    xConsultarPreco.IdTabPreco = IdTabela;
                    xConsultarPreco.OnFechar += ValidaStatusPDV;
                    xConsultarPreco.Tag = xConsultarPreco.TxtCodigo;
                    Registro_AbrirPainel(xConsultarPreco, xConsultarPreco.ManipulaTeclaForm);
                    xConsultarPreco.Registro_Limpar();
                    return true;

                case Key.F6:
                    LocalizarCliente xLocalizarCliente = new LocalizarCliente();
                    xLocalizarCliente.IdPedido = IdPedido;
                    xLocalizarCliente.onRegistro_ClienteAlterado += (xSelecionou, xCadastrar, xDoc, xNome, xLgr, xNro, xCpl, xBairro, xMun, cMun, xUf, xCep, xTelefone, xInfAdic, xReferencia, xIe, xSeguir) =>
                    {
                        ValidaStatusPDV();
                        if (xSelecionou)
                            Registro_SalvarCliente(xDoc, xNome, xLgr, xNro, xCpl, xBairro, xMun, cMun, xUf, xCep, xTelefone, xInfAdic, xReferencia, xIe);
                        else if (xCadastrar)
                        {
                            // Set as the form opens: loading the comanda's order before it clears them.
                            Action xCadastro = () => { ClienteDoc = xDoc; ClienteTelefone = xTelefone; Registro_AbrirInformacoesCliente(); };
                            // With an order open, the form opens now. Otherwise it waits for the
                            // comanda, and the document and telephone are set as it opens.
                            if (Registro_IniciarPedido(xCadastro))
                                xCadastro();
                        }
                    };
                    Registro_AbrirPainel(xLocalizarCliente, e => xLocalizarCliente.Control_KeyDown(this, e));
                    xLocalizarCliente.Registro_Limpar();
                    return true;

                case Key.F7:
                    // A new order starts empty: the current one becomes the F9 order, and the next
                    // product creates another.
                    Registro_Limpar_Produto(true);
                    Registro_CarregarPedido(0);
                    return true;

                case Key.F8:
                    OpcaoTabela xOpcaoTabela = new OpcaoTabela();
                    xOpcaoTabela.OnTabSelecionada += (xIdTabPreco) =>
                    {
                        // Zero is a cancel and keeps the current table. The grade view follows the
                        // table in either case.
                        if (xIdTabPreco > 0)
                            IdTabela = xIdTabPreco;
                        if (ModoGrade != null)
                            ModoGrade.IdTabPreco = IdTabela;
                        ValidaStatusPDV();
                    };
                    Registro_AbrirPainel(xOpcaoTabela, xOpcaoTabela.ManipulaTeclaForm);
                    xOpcaoTabela.Registro_Preencher(IdTabela);
                    return true;

                case Key.F9:
                    // F9 is handled even when no previous order exists.
                    if (IdUltimoPedido > 0)
                        Registro_CarregarPedido(IdUltimoPedido);
                    return true;

                case Key.F10:
                    // Without a customer there is no history to show, but F10 is still handled.
                    if (ClienteDoc.Length == 0 && ClienteNome.Length == 0)
                        return true;
                    HistoricoCliente xHistorico = new HistoricoCliente();
                    xHistorico.Carregar(() => { ValidaStatusPDV(); return true; });
                    // Each item chosen in the history goes through Registro_AdicionarProduto, so
                    // detail mode queues them one after another.
                    xHistorico.onRegistro_ItensAdicionados += (xCodigo, xQtde) => Registro_AdicionarProduto(0, xCodigo, xQtde);
                    Registro_AbrirPainel(xHistorico, e => xHistorico.Control_KeyDown(this, e));
                    xHistorico.Mostrar_Tela(ClienteNome, ClienteDoc, ClienteTelefone, IdPedido);
                    return true;

                case Key.F11:
                    AjudaComandos xAjuda = new AjudaComandos();
                    xAjuda.Tela = AjudaComandos.TelaAtual.Principal;
                    xAjuda.OnFechar += ValidaStatusPDV;
                    xAjuda.OnAcaoSelecionada += (xBotao) =>
                    {
                        ValidaStatusPDV();
                        // The chosen button's text is parsed as a Key name. It then runs as a
                        // shortcut with xDaAjuda true, so letters work even in letter mode.
                        Registro_ExecutarAtalho((Key)Enum.Parse(typeof(Key), xBotao), true);
                    };
                    Registro_AbrirPainel(xAjuda, xAjuda.ManipulaTeclaForm);
                    xAjuda.PreencherBotoes();
                    return true;

                case Key.F12:
                    BtnVoltar_Click(null, null);
                    return true;

                case Key.C:
                    // Opened with SeguirFluxo false, so choosing an order only loads it and runs
                    // nothing that is pending.
                    Registro_AbrirComanda(false);
                    return true;

                case Key.D:
                    // Like F4 and P, the discount exists only in direct insertion.
                    if (Configuracoes.TipoInsercaoItem != 0)
                        return false;
                    Controls.Terminal.Desconto xDesconto = new Controls.Terminal.Desconto();
                    // The first callback stores the value and the percentage flag, and the second
                    // closes the panel.
                    xDesconto.Carregar((xValor, xPercentual) =>
                    {
                        DescontoDigitado = xValor;
                        DescontoPercentual = xPercentual;
                        return true;
                    }, () => { ValidaStatusPDV(); return true; });
                    Registro_AbrirPainel(xDesconto, xDesconto.KeyDownExecute);
                    xDesconto.Show();
                    return true;

                case Key.A:
                    if (!Configuracoes.UtilizarDelivery)
                        return false;
                    // With no order, the comanda opens first, and A runs again once the order is
                    // open. The key is handled either way.
                    if (!Registro_IniciarPedido(() => Registro_ExecutarAtalho(Key.A)))
                        return true;
                    OpcaoDelivery xOpcaoDelivery = new OpcaoDelivery();
                    xOpcaoDelivery.IdPedido = IdPedido;
                    xOpcaoDelivery.IdTabela = IdTabela;
                    xOpcaoDelivery.OnFechar += (xCancelou) => ValidaStatusPDV();
                    // The delivery panel's request for customer data opens InformacoesClientes,
                    // which brings this same panel back.
                    xOpcaoDelivery.OnAbrirInformacaoDelivery += (xIdPedido, xSeguir) => Registro_AbrirInformacoesCliente(xOpcaoDelivery);
                    Registro_AbrirPainel(xOpcaoDelivery, xOpcaoDelivery.ManipulaTeclaForm);
                    xOpcaoDelivery.Registro_Preencher();
                    return true;

                case Key.S:
                    if (!Configuracoes.UtilizarDelivery)
                        return false;
                    // The shared board is shown again with its default data.
                    Registro_AbrirPainel(xPedidoDelivery, xPedidoDelivery.ManipulaTeclaForm);
                    xPedidoDelivery.MostrarDadosPadrao();
                    return true;

                case Key.E:
                    // As with A, the customer form opens now if there is an order, or after the
                    // comanda opens one.
                    if (Registro_IniciarPedido(() => Registro_AbrirInformacoesCliente()))
                        Registro_AbrirInformacoesCliente();
                    return true;

                case Key.F:
                case Key.R:
                case Key.I:
                    // Close, reopen and print need an order. Without one the key is still handled.
                    if (IdPedido == 0)
                        return true;
                    if (xTecla == Key.I)
                    {
                        Registro_ImprimirPedido();
                        return true;
                    }
                    // Item1 is the success flag and Item2 the message shown for both outcomes.
                    var xRet = xTecla == Key.F ? new clPedidoService().FecharPedido(IdPedido) : new clPedidoService().ReabrirPedido(IdPedido);
                    Configuracoes.MostrarMensagem(xTecla == Key.F ? "Fechamento Comanda" : "Reabertura Comanda", xRet.Item2, xRet.Item1 ? Mensagem.TpMensagem.Sucesso : Mensagem.TpMensagem.Erro);
                    // A closed comanda is printed only when the close succeeded and
                    // ImpViaFechamentoComanda is set.
                    if (xRet.Item1 && xTecla == Key.F && Configuracoes.ImpViaFechamentoComanda)
                        Registro_ImprimirPedido();
                    ValidaStatusPDV();
                    return true;

                case Key.K:
                case Key.U:
                    LocalizarPedido xLocalizarPedido = new LocalizarPedido();
                    // The same search serves both keys: U imports the chosen order into the
                    // current one, and K switches to it.
                    xLocalizarPedido.ImportarPedido = xTecla == Key.U;
                    xLocalizarPedido.IdPedido = IdPedido;
                    xLocalizarPedido.onRegistro_PedidoLocalizado += (xIdPedido) =>
                    {
                        if (xIdPedido > 0 && xTecla == Key.U)
                            Registro_ImportarPedido(xIdPedido);
                        else if (xIdPedido > 0)
                            Registro_CarregarPedido(xIdPedido);
                        else
                            ValidaStatusPDV();
                    };
                    Registro_AbrirPainel(xLocalizarPedido, e => xLocalizarPedido.Control_KeyDown(this, e));
                    xLocalizarPedido.Registro_Limpar();
                    return true;

                case Key.L:
                    // The item list takes the keys, and a second L on a row changes its quantity.
                    Registro_TeclasItens(true);
                    return true;

                case Key.O:
                    if (!Configuracoes.HabilitarAcompanhamento)
                        return false;
                    // The focused row wins over the last confirmed item. With neither, O does
                    // nothing but is handled.
                    if (ListarItens.FocoGrid != null)
                        IdItemAtual = Converte.CInt(((Grid)ListarItens.FocoGrid.Content).Tag);
                    if (IdItemAtual == 0)
                        return true;
                    OpcaoItens xOpcaoItens = new OpcaoItens();
                    xOpcaoItens.IdItem = IdItemAtual;
                    xOpcaoItens.OnFechar += ValidaStatusPDV;
                    Registro_AbrirPainel(xOpcaoItens, e => xOpcaoItens.Control_KeyDown(this, e));
                    xOpcaoItens.Registro_LocalizarItem();
                    return true;

                case Key.Q:
                    // Without e-commerce configured the key stays free, and in letter mode it is
                    // part of the code.
                    if (xPedidosEcommerce == null)
                        return false;
                    Registro_AbrirPainel(xPedidosEcommerce, e => xPedidosEcommerce.UserControl_KeyDown(this, e));
                    xPedidosEcommerce.Show();
                    return true;

                case Key.V:
                    if (!Configuracoes.PermiteSelVendedor)
                        return false;
                    LocalizarVendedor xLocalizarVendedor = new LocalizarVendedor();
                    xLocalizarVendedor.IdPedido = IdPedido;
                    // The panel's code and user are applied by Registro_SelecionarVendedor.
                    xLocalizarVendedor.onRegistro_VendedorAlterado += (xCodigo, xUsuario, xSeguir) => Registro_SelecionarVendedor(xCodigo, xUsuario);
                    Registro_AbrirPainel(xLocalizarVendedor, xLocalizarVendedor.KeyDownExecute);
                    xLocalizarVendedor.Registro_Limpar();
                    return true;

                case Key.LeftCtrl:
                case Key.RightCtrl:
                    // Ctrl switches letter mode in both directions. Its check in Control_KeyDown
                    // never blocks it, because Ctrl is not a letter.
                    CodigoComLetra = !CodigoComLetra;
                    Registro_AtualizarTela();
                    return true;
            }
            // Every other key returns false, so Control_KeyDown can use it for the grade or the
            // typed code.
            return false;
        }

        /// <summary>
        /// Seller of the next items (V); code 0 is a cancel.
        /// </summary>
        public void Registro_SelecionarVendedor(int xCodigo, string xUsuario)
        {
            // The seller changes only for the items added later; items already saved keep theirs.
            if (xCodigo > 0)
                Vendedor = xUsuario;
            ValidaStatusPDV();
        }

        #endregion
    }
}
