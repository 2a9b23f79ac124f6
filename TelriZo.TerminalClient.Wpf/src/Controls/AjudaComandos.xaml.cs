/*
 * Builds and drives a keyboard help panel that lists the main screen's shortcut keys as clickable
 * buttons and reports the chosen shortcut to its host. PreencherBotoes asks RetornaFuncoes for a
 * table of shortcut, title and note rows. It turns each row into a button through
 * RetornaFuncaoGrid and stacks the buttons one per row in GridScrollFuncoes. GridScrollFuncoes.Tag
 * holds the selected button: it is set to the first button after filling and read when Enter is
 * pressed. Key presses reach ManipulaTeclaForm, which raises OnAcaoSelecionada with a shortcut
 * name or OnFechar to close; button and cancel clicks raise the same events.
 */
namespace TelriZo.TerminalClient.Wpf.Controls
{
    using System;
    using System.Data;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Threading;
    using TelriZo.TerminalClient.Wpf.Code;

    /// <summary>
    /// Interaction logic for AjudaComandos.xaml
    /// </summary>
    public partial class AjudaComandos : UserControl
    {

        public AjudaComandos()
        {
            InitializeComponent();
            // Runs after InitializeComponent so the elements declared in XAML already exist when
            // the terminal colours are applied to this control.
            Configuracoes.Cor_Terminal.InicializarCores(this);
        }

        /// <summary>
        /// Chooses which set of rows RetornaFuncoes builds. Principal is the first enum member, so
        /// an unset property already selects it.
        /// </summary>
        public TelaAtual Tela { get; set; }
        public enum TelaAtual
        {
            Principal
        }

        #region Eventos

        public delegate void Fechar();
        /// <summary>
        /// Raised when the panel should close: on Escape, on the cancel button, and when
        /// PreencherBotoes cannot build the list. Nothing in this class hides the control; the
        /// subscriber decides what closing means.
        /// </summary>
        public event Fechar OnFechar;

        public delegate void Acao(string xBotao);
        /// <summary>
        /// Raised with the shortcut name of the chosen function, such as "F5", "K" or "LeftCtrl".
        /// Clicks, Enter and direct key presses all end here. The "Ctrl" label is translated to
        /// "LeftCtrl" so every path uses the same name for the Ctrl shortcut.
        /// </summary>
        public event Acao OnAcaoSelecionada;

        #endregion

        #region Metodos

        /// <summary>
        /// Rebuilds the list from scratch. It must be called again whenever Tela or the
        /// configuration values read by RetornaFuncoes change, because the rows are only computed
        /// here. Clearing rows, children and Tag first keeps repeated calls from stacking duplicate
        /// buttons or leaving Tag pointing at a removed button.
        /// </summary>
        public void PreencherBotoes()
        {
            GridScrollFuncoes.RowDefinitions.Clear();
            GridScrollFuncoes.Children.Clear();
            GridScrollFuncoes.Tag = null;
            DataTable xTbFuncoes = RetornaFuncoes();
            if (xTbFuncoes == null)
            {
                // A null table means RetornaFuncoes caught an exception. The host is told to close
                // before the alert is shown.
                OnFechar?.Invoke();
                Configuracoes.MostrarMensagem("Localizar Funções", "Não foi possível Localizar as Funções para a Tela Atual", TelriZo.TerminalClient.Wpf.Mensagem.TpMensagem.Alerta, new string[] { "OK" });
                return;
            }

            foreach (DataRow xRegistro in xTbFuncoes.Rows)
            {
                // A new RowDefinition defaults to one star of height, so the rows share the grid
                // height equally. Each button goes into the row just added; for example, the fifth
                // record lands in row index 4.
                RowDefinition xRow = new RowDefinition();
                GridScrollFuncoes.RowDefinitions.Add(xRow);

                Button xBtn = RetornaFuncaoGrid(xRegistro["atalho"].ToString(), xRegistro["funcao"].ToString(), xRegistro["observacao"].ToString());
                GridScrollFuncoes.Children.Add(xBtn);
                Grid.SetRow(xBtn, GridScrollFuncoes.RowDefinitions.Count - 1);
                Grid.SetColumn(xBtn, 0);

            }
            // Tag marks the selected button for Enter and for the Up/Down helper, and after a
            // rebuild the selection starts at the first button. An empty table builds no buttons,
            // leaves Tag null and skips the focus timer below.
            if (GridScrollFuncoes.Children.Count > 0)
            {
                GridScrollFuncoes.Tag = GridScrollFuncoes.Children[0];
            }

            //Verifica se Existe Algum Registro
            if (GridScrollFuncoes.Tag != null)
            {
                //Recria o Focus do Registro Principal
                DispatcherTimer xTimerTela = new DispatcherTimer();
                // The timer defers the focus call to a later dispatcher pass. DispatcherTimer
                // ticks at a lower priority than layout, so the buttons just added are laid out
                // first. The handler stops the timer on its first tick, so focus is applied once
                // per fill.
                xTimerTela.Tick += new EventHandler((s, ev) =>
                {
                    // Passes the scroll viewer, grid and selected button to the shared
                    // Grid_Terminal helper, the same helper that handles Up/Down navigation in
                    // ManipulaTeclaForm.
                    Configuracoes.Grid_Terminal.AdicionaFocusRegistro(ScrollFuncoes, GridScrollFuncoes, (Button)GridScrollFuncoes.Tag, true, this);
                    GridScrollFuncoes.Tag = (Button)GridScrollFuncoes.Tag;
                    ((DispatcherTimer)s).Stop();
                });
                // A one-millisecond interval makes the tick fire as soon as the dispatcher reaches
                // it rather than after a visible delay.
                xTimerTela.Interval = new TimeSpan(0, 0, 0, 0, 1);
                xTimerTela.Start();
            }
        }
        /// <summary>
        /// Builds one list entry: a button whose content is a two-by-two grid. The shortcut sits in
        /// an 80-pixel first column spanning both rows; the star-sized second column holds the
        /// title on top and the note below. FindResource throws when a named brush or template is
        /// not found. That exception is not caught here and escapes to the caller of
        /// PreencherBotoes.
        /// </summary>
        private Button RetornaFuncaoGrid(string Acao, string Descricao, string Obs)
        {
            // Focusable is false, so selection is tracked through GridScrollFuncoes.Tag and the
            // Up/Down keys rather than through WPF keyboard focus. Name is built from the
            // shortcut: "F1" gives "ButtonF1" and "Ctrl" gives "ButtonCtrl". WPF rejects names
            // that are not valid identifiers, so a shortcut containing spaces or symbols would
            // throw here.
            Button xBtnFuncao = new Button()
            {
                Name = "Button" + Acao,
                Focusable = false,
                Tag = GridScrollFuncoes,
                Background = (Brush)FindResource("Terciaria_Background"),
                Margin = new Thickness(0, 0, 5, 5),
                Padding = new Thickness(0),
                Template = (ControlTemplate)FindResource("BotaoPadrao"),
                OverridesDefaultStyle = true,
                BorderThickness = new Thickness(0),
                ToolTip = "Clique para Executar esta Função",
                Cursor = Cursors.Hand,
                HorizontalContentAlignment = HorizontalAlignment.Stretch,
                VerticalContentAlignment = VerticalAlignment.Stretch
            };
            xBtnFuncao.Click += btnFuncao_Click;

            Grid xGridBtn = new Grid();
            // The -1 margin lets the content grid extend one pixel past the button's inner edge on
            // every side.
            xGridBtn.Margin = new Thickness(-1);
            RowDefinition xRow1 = new RowDefinition();
            xRow1.Height = new GridLength(1, GridUnitType.Star);
            xGridBtn.RowDefinitions.Add(xRow1);
            RowDefinition xRow2 = new RowDefinition();
            xRow2.Height = new GridLength(1, GridUnitType.Star);
            xGridBtn.RowDefinitions.Add(xRow2);
            // The fixed 80-pixel first column keeps the shortcut labels of all buttons aligned,
            // while the star column takes the remaining width.
            ColumnDefinition xCol1 = new ColumnDefinition();
            xCol1.Width = new GridLength(80, GridUnitType.Pixel);
            xGridBtn.ColumnDefinitions.Add(xCol1);
            ColumnDefinition xCol2 = new ColumnDefinition();
            xCol2.Width = new GridLength(1, GridUnitType.Star);
            xGridBtn.ColumnDefinitions.Add(xCol2);

            // The shortcut TextBlock must stay the first child added to the grid, because the
            // click and Enter handlers read Children[0] to recover the shortcut name.
            TextBlock xTxtAcao = new TextBlock();
            xTxtAcao.Text = Acao;
            xTxtAcao.FontWeight = FontWeights.Bold;
            xTxtAcao.FontSize = 28;
            xTxtAcao.Name = "TxtAcao";
            xTxtAcao.Foreground = (Brush)FindResource("Terciaria_DestaqueForeColor");
            xTxtAcao.Margin = new Thickness(5, 15, 0, 15);
            // At 28 points a label wider than the 80-pixel column is cut with an ellipsis instead
            // of wrapping.
            xTxtAcao.TextWrapping = TextWrapping.NoWrap;
            xTxtAcao.TextTrimming = TextTrimming.CharacterEllipsis;
            xTxtAcao.VerticalAlignment = VerticalAlignment.Center;
            xTxtAcao.HorizontalAlignment = HorizontalAlignment.Center;
            xGridBtn.Children.Add(xTxtAcao);

            TextBlock xTxtDescricao = new TextBlock();
            xTxtDescricao.FontWeight = FontWeights.Bold;
            xTxtDescricao.Text = Descricao;
            xTxtDescricao.FontSize = 21;
            xTxtDescricao.Name = "TxtDescricao";
            xTxtDescricao.Foreground = (Brush)FindResource("Terciaria_ForeColor");
            xTxtDescricao.Margin = new Thickness(10, 5, 5, 0);
            // The title is bottom-aligned in the first row and the note is top-aligned in the
            // second, so the two texts meet at the row boundary. The title is trimmed to one line,
            // while the note below may wrap over several.
            xTxtDescricao.VerticalAlignment = VerticalAlignment.Bottom;
            xTxtDescricao.TextWrapping = TextWrapping.NoWrap;
            xTxtDescricao.TextTrimming = TextTrimming.CharacterEllipsis;
            xGridBtn.Children.Add(xTxtDescricao);

            TextBlock xTxtObs = new TextBlock();
            xTxtObs.Text = Obs;
            xTxtObs.FontSize = 15;
            xTxtObs.Name = "TxtObs";
            xTxtObs.VerticalAlignment = VerticalAlignment.Top;
            xTxtObs.Foreground = (Brush)FindResource("Terciaria_ForeColor");
            xTxtObs.Margin = new Thickness(10, 0, 5, 5);
            xTxtObs.TextWrapping = TextWrapping.Wrap;
            xGridBtn.Children.Add(xTxtObs);

            // Rows and columns are assigned after the children are added. That still works,
            // because Grid reads these attached properties during layout.
            Grid.SetRow(xTxtAcao, 0);
            Grid.SetRowSpan(xTxtAcao, 2);
            Grid.SetRow(xTxtDescricao, 0);
            Grid.SetRow(xTxtObs, 1);

            Grid.SetColumn(xTxtAcao, 0);
            Grid.SetColumn(xTxtDescricao, 1);
            Grid.SetColumn(xTxtObs, 1);

            xBtnFuncao.Content = xGridBtn;
            return xBtnFuncao;
        }

        /// <summary>
        /// Recovers the shortcut from the clicked button's first content child rather than from its
        /// Name. Nothing happens when no one is subscribed.
        /// </summary>
        private void btnFuncao_Click(object sender, RoutedEventArgs e)
        {
            if (OnAcaoSelecionada != null)
            {
                string xAtalho = ((TextBlock)((Grid)((Button)sender).Content).Children[0]).Text;
                // Maps the displayed label "Ctrl" to "LeftCtrl", the name ManipulaTeclaForm sends
                // when either Ctrl key is pressed.
                if (xAtalho == "Ctrl")
                {
                    xAtalho = "LeftCtrl";
                }
                OnAcaoSelecionada.Invoke(xAtalho);
            }
        }

        /// <summary>
        /// Returns the list rows, in display order, as a table of three string columns; any
        /// exception yields null, which PreencherBotoes treats as failure. Five conditions add
        /// optional rows. With TipoInsercaoItem other than 0 and the four flag checks false, the
        /// main screen gets 11 function-key rows, 9 letter rows and the Ctrl row, 21 in all. With
        /// TipoInsercaoItem 0 and all four checks true, F4, P, A, S, O, Q and V are added, for 28.
        /// </summary>
        private DataTable RetornaFuncoes()
        {
            try
            {
                DataTable xTbFuncoes = new DataTable("tb_funcoes");
                xTbFuncoes.Columns.Add("atalho");
                xTbFuncoes.Columns.Add("funcao");
                xTbFuncoes.Columns.Add("observacao");
                DataRow xNovoRegAjuda = xTbFuncoes.NewRow();

                // Only Principal produces rows; any other Tela value returns an empty table that
                // has just the three columns.
                if (Tela == TelaAtual.Principal)
                {
                    /*
                     * MENU PRINCIPAL
                     */
                    #region Func. Teclas Function

                    xNovoRegAjuda = xTbFuncoes.NewRow();
                    xNovoRegAjuda["atalho"] = "F1";
                    xNovoRegAjuda["funcao"] = "Confirmar Itens";
                    xNovoRegAjuda["observacao"] = "Confirma os Itens Pendentes do Pedido Selecionado";
                    xTbFuncoes.Rows.Add(xNovoRegAjuda);

                    xNovoRegAjuda = xTbFuncoes.NewRow();
                    xNovoRegAjuda["atalho"] = "F2";
                    xNovoRegAjuda["funcao"] = "Grade de Produtos";
                    xNovoRegAjuda["observacao"] = "Exibe a Tela para Busca pela Grade de Produtos";
                    xTbFuncoes.Rows.Add(xNovoRegAjuda);

                    xNovoRegAjuda = xTbFuncoes.NewRow();
                    xNovoRegAjuda["atalho"] = "F3";
                    xNovoRegAjuda["funcao"] = "Buscar Produto";
                    xNovoRegAjuda["observacao"] = "Exibe a Tela para Busca Detalhada de Produto";
                    xTbFuncoes.Rows.Add(xNovoRegAjuda);

                    // The F4 row, like the P row further down, appears only when TipoInsercaoItem
                    // is 0.
                    if (Configuracoes.TipoInsercaoItem == 0)
                    {
                        xNovoRegAjuda = xTbFuncoes.NewRow();
                        xNovoRegAjuda["atalho"] = "F4";
                        xNovoRegAjuda["funcao"] = "Digitar Quantidade";
                        xNovoRegAjuda["observacao"] = "Permite o Usuário digitar a Quantidade do próximo Produto";
                        xTbFuncoes.Rows.Add(xNovoRegAjuda);
                    }

                    xNovoRegAjuda = xTbFuncoes.NewRow();
                    xNovoRegAjuda["atalho"] = "F5";
                    xNovoRegAjuda["funcao"] = "Consultar Preço";
                    xNovoRegAjuda["observacao"] = "Exibi a Tela para Consulta de Preço(Não adiciona a Comanda)";
                    xTbFuncoes.Rows.Add(xNovoRegAjuda);

                    xNovoRegAjuda = xTbFuncoes.NewRow();
                    xNovoRegAjuda["atalho"] = "F6";
                    xNovoRegAjuda["funcao"] = "Selecionar Cliente";
                    xNovoRegAjuda["observacao"] = "Exibe a Tela de Seleção de Cliente do Cupom";
                    xTbFuncoes.Rows.Add(xNovoRegAjuda);

                    xNovoRegAjuda = xTbFuncoes.NewRow();
                    xNovoRegAjuda["atalho"] = "F7";
                    xNovoRegAjuda["funcao"] = "Novo Pedido";
                    xNovoRegAjuda["observacao"] = "Inicia um Novo Pedido";
                    xTbFuncoes.Rows.Add(xNovoRegAjuda);

                    xNovoRegAjuda = xTbFuncoes.NewRow();
                    xNovoRegAjuda["atalho"] = "F8";
                    xNovoRegAjuda["funcao"] = "Tebela de Preço";
                    xNovoRegAjuda["observacao"] = "Selecionar Tabela de Preço";
                    xTbFuncoes.Rows.Add(xNovoRegAjuda);

                    xNovoRegAjuda = xTbFuncoes.NewRow();
                    xNovoRegAjuda["atalho"] = "F9";
                    xNovoRegAjuda["funcao"] = "Carregar Ultimo Pedido";
                    xNovoRegAjuda["observacao"] = "Carrega o Ultimo Pedido Digitado";
                    xTbFuncoes.Rows.Add(xNovoRegAjuda);

                    xNovoRegAjuda = xTbFuncoes.NewRow();
                    xNovoRegAjuda["atalho"] = "F10";
                    xNovoRegAjuda["funcao"] = "Historico do Cliente";
                    xNovoRegAjuda["observacao"] = "Exibe a Tela de Historico de Cliente (Só Disponivel com Cliente Selecionado)";
                    xTbFuncoes.Rows.Add(xNovoRegAjuda);

                    xNovoRegAjuda = xTbFuncoes.NewRow();
                    xNovoRegAjuda["atalho"] = "F11";
                    xNovoRegAjuda["funcao"] = "Exibir Tela de Ajuda";
                    xNovoRegAjuda["observacao"] = "Exibe a Tela de Ajuda de Comandos do Sistema";
                    xTbFuncoes.Rows.Add(xNovoRegAjuda);

                    xNovoRegAjuda = xTbFuncoes.NewRow();
                    xNovoRegAjuda["atalho"] = "F12";
                    xNovoRegAjuda["funcao"] = "Voltar para a Tela de Login";
                    xNovoRegAjuda["observacao"] = "Finaliza a Sessão atual e disponibiliza uma nova Sessão";
                    xTbFuncoes.Rows.Add(xNovoRegAjuda);

                    #endregion

                    #region Func. Teclas de Letra
                    xNovoRegAjuda = xTbFuncoes.NewRow();
                    xNovoRegAjuda["atalho"] = "C";
                    xNovoRegAjuda["funcao"] = "Vincular Comanda ao Pedido";
                    xNovoRegAjuda["observacao"] = "Exibe a Tela para vincular Comanda no Pedido Atual ou iniciar um Novo Pedido";
                    xTbFuncoes.Rows.Add(xNovoRegAjuda);

                    xNovoRegAjuda = xTbFuncoes.NewRow();
                    xNovoRegAjuda["atalho"] = "D";
                    xNovoRegAjuda["funcao"] = "Desconto Pedido";
                    xNovoRegAjuda["observacao"] = "Exibe a Tela de Desconto";
                    xTbFuncoes.Rows.Add(xNovoRegAjuda);

                    // The A and S rows appear together, and only while UtilizarDelivery is true.
                    if (Configuracoes.UtilizarDelivery)
                    {
                        xNovoRegAjuda = xTbFuncoes.NewRow();
                        xNovoRegAjuda["atalho"] = "A";
                        xNovoRegAjuda["funcao"] = "Opções de Delivery";
                        xNovoRegAjuda["observacao"] = "Exibe a Tela de Opções de Delivery";
                        xTbFuncoes.Rows.Add(xNovoRegAjuda);

                        xNovoRegAjuda = xTbFuncoes.NewRow();
                        xNovoRegAjuda["atalho"] = "S";
                        xNovoRegAjuda["funcao"] = "Pedido Delivery";
                        xNovoRegAjuda["observacao"] = "Exibe a Tela de Pedido Delivery";
                        xTbFuncoes.Rows.Add(xNovoRegAjuda);
                    }

                    xNovoRegAjuda = xTbFuncoes.NewRow();
                    xNovoRegAjuda["atalho"] = "E";
                    xNovoRegAjuda["funcao"] = "Editar Informações de Cliente";
                    xNovoRegAjuda["observacao"] = "Exibe a Tela de Edição de Informações de Cliente do Cupom";
                    xTbFuncoes.Rows.Add(xNovoRegAjuda);

                    xNovoRegAjuda = xTbFuncoes.NewRow();
                    xNovoRegAjuda["atalho"] = "F";
                    xNovoRegAjuda["funcao"] = "Fechamento Comanda";
                    xNovoRegAjuda["observacao"] = "Confirma o Fechamento da Comanda Atual";
                    xTbFuncoes.Rows.Add(xNovoRegAjuda);

                    xNovoRegAjuda = xTbFuncoes.NewRow();
                    xNovoRegAjuda["atalho"] = "I";
                    xNovoRegAjuda["funcao"] = "Imprimir Pedido";
                    xNovoRegAjuda["observacao"] = "Envia o Pedido de Impressão do Pedido Atual";
                    xTbFuncoes.Rows.Add(xNovoRegAjuda);

                    xNovoRegAjuda = xTbFuncoes.NewRow();
                    xNovoRegAjuda["atalho"] = "K";
                    xNovoRegAjuda["funcao"] = "Localizar Pedido";
                    xNovoRegAjuda["observacao"] = "Exibe a Tela para Localizar Pedidos";
                    xTbFuncoes.Rows.Add(xNovoRegAjuda);

                    xNovoRegAjuda = xTbFuncoes.NewRow();
                    xNovoRegAjuda["atalho"] = "L";
                    xNovoRegAjuda["funcao"] = "Alterar Quantidade";
                    xNovoRegAjuda["observacao"] = "Exibe a Tela para Alterar Quantidade de um Item Lançado";
                    xTbFuncoes.Rows.Add(xNovoRegAjuda);

                    if (Configuracoes.HabilitarAcompanhamento)
                    {
                        xNovoRegAjuda = xTbFuncoes.NewRow();
                        xNovoRegAjuda["atalho"] = "O";
                        xNovoRegAjuda["funcao"] = "Opção do Item";
                        xNovoRegAjuda["observacao"] = "Exibe a Tela de Acompanhamento do Item";
                        xTbFuncoes.Rows.Add(xNovoRegAjuda);
                    }

                    if (Configuracoes.TipoInsercaoItem == 0)
                    {
                        xNovoRegAjuda = xTbFuncoes.NewRow();
                        xNovoRegAjuda["atalho"] = "P";
                        xNovoRegAjuda["funcao"] = "Digitar Valor Unitário";
                        xNovoRegAjuda["observacao"] = "Permite o Usuário digitar o Valor Unitário do próximo Produto";
                        xTbFuncoes.Rows.Add(xNovoRegAjuda);
                    }

                    // The Q row depends on Registro_ECommerceConfigurado returning true at the
                    // moment the list is built.
                    if (Configuracoes.ECommerce.Registro_ECommerceConfigurado())
                    {
                        xNovoRegAjuda = xTbFuncoes.NewRow();
                        xNovoRegAjuda["atalho"] = "Q";
                        xNovoRegAjuda["funcao"] = "Localizar Pedido IFood";
                        xNovoRegAjuda["observacao"] = "Exibe a Tela para Localizar Pedidos do IFood";
                        xTbFuncoes.Rows.Add(xNovoRegAjuda);
                    }

                    xNovoRegAjuda = xTbFuncoes.NewRow();
                    xNovoRegAjuda["atalho"] = "R";
                    xNovoRegAjuda["funcao"] = "Reabertura Comanda";
                    xNovoRegAjuda["observacao"] = "Confirma a Reabertura da Comanda Atual";
                    xTbFuncoes.Rows.Add(xNovoRegAjuda);

                    xNovoRegAjuda = xTbFuncoes.NewRow();
                    xNovoRegAjuda["atalho"] = "U";
                    xNovoRegAjuda["funcao"] = "Importar Comanda";
                    xNovoRegAjuda["observacao"] = "Faz importação de uma comanda ou pedido";
                    xTbFuncoes.Rows.Add(xNovoRegAjuda);

                    if (Configuracoes.PermiteSelVendedor)
                    {
                        xNovoRegAjuda = xTbFuncoes.NewRow();
                        xNovoRegAjuda["atalho"] = "V";
                        xNovoRegAjuda["funcao"] = "Selecionar Vendedor";
                        xNovoRegAjuda["observacao"] = "Exibe a Tela para a Seleção do Vendedor do Próximo Item (Não altera o Vendedor dos Itens Anteriores)";
                        xTbFuncoes.Rows.Add(xNovoRegAjuda);
                    }

                    xNovoRegAjuda = xTbFuncoes.NewRow();
                    xNovoRegAjuda["atalho"] = "Ctrl";
                    xNovoRegAjuda["funcao"] = "Ativar ou Desativar Código com Letra";
                    xNovoRegAjuda["observacao"] = "Permite ao Usuário Digitar um Código de Produto que possuia outros caracteres não Numéricos";
                    xTbFuncoes.Rows.Add(xNovoRegAjuda);
                    #endregion
                }
                return xTbFuncoes;
            }
            catch (Exception)
            {
                return null;
            }

        }

        /// <summary>
        /// Translates a key press into an event. Escape closes; Up and Down move the selection
        /// through the shared grid helper; Enter fires the selected button's shortcut. Function,
        /// letter and Ctrl keys fire their own names directly, even when nothing is selected. The
        /// forwarded keys are fixed here and do not follow the rows RetornaFuncoes built: B, G, M,
        /// N, T, X and Z are forwarded too, and optional shortcuts are forwarded whether or not
        /// their row is shown.
        /// </summary>
        public void ManipulaTeclaForm(KeyEventArgs xEvTecla)
        {
            if (xEvTecla.Key == Key.Escape)
            {
                OnFechar?.Invoke();
            }
            else if (xEvTecla.Key == Key.Up)
            {
                // The helper receives the key itself, so Up and Down share one call and differ
                // only in the Key value passed.
                Configuracoes.Grid_Terminal.ManipulaRegistrosGrid(ScrollFuncoes, GridScrollFuncoes, xEvTecla.Key, this);
                xEvTecla.Handled = true;
            }
            else if (xEvTecla.Key == Key.Down)
            {
                Configuracoes.Grid_Terminal.ManipulaRegistrosGrid(ScrollFuncoes, GridScrollFuncoes, xEvTecla.Key, this);
                xEvTecla.Handled = true;
            }
            else if (xEvTecla.Key == Key.Return)
            {
                // Enter needs a selected button. With an empty list Tag is null, and the key is
                // only marked handled.
                if (GridScrollFuncoes.Tag != null && OnAcaoSelecionada != null)
                {
                    string xAtalho = ((TextBlock)((Grid)((Button)GridScrollFuncoes.Tag).Content).Children[0]).Text;
                    if (xAtalho == "Ctrl")
                    {
                        xAtalho = "LeftCtrl";
                    }
                    OnAcaoSelecionada.Invoke(xAtalho);
                }
            }
            else if (xEvTecla.Key == Key.F1)
            {
                OnAcaoSelecionada?.Invoke("F1");
            }
            else if (xEvTecla.Key == Key.F2)
            {
                OnAcaoSelecionada?.Invoke("F2");
            }
            else if (xEvTecla.Key == Key.F3)
            {
                OnAcaoSelecionada?.Invoke("F3");
            }
            else if (xEvTecla.Key == Key.F4)
            {
                OnAcaoSelecionada?.Invoke("F4");
            }
            else if (xEvTecla.Key == Key.F5)
            {
                OnAcaoSelecionada?.Invoke("F5");
            }
            else if (xEvTecla.Key == Key.F6)
            {
                OnAcaoSelecionada?.Invoke("F6");
            }
            else if (xEvTecla.Key == Key.F7)
            {
                OnAcaoSelecionada?.Invoke("F7");
            }
            else if (xEvTecla.Key == Key.F8)
            {
                OnAcaoSelecionada?.Invoke("F8");
            }
            else if (xEvTecla.Key == Key.F9)
            {
                OnAcaoSelecionada?.Invoke("F9");
            }
            else if ((xEvTecla.SystemKey == Key.F10) || (xEvTecla.Key == Key.F10))
            {
                // WPF reports F10 as a system key, with Key set to System and the real key in
                // SystemKey, so the condition above checks both properties.
                OnAcaoSelecionada?.Invoke("F10");
            }
            else if (xEvTecla.Key == Key.F12)
            {
                // There is no F11 branch; F11 falls through to the final line and is only marked
                // handled.
                OnAcaoSelecionada?.Invoke("F12");
            }
            else if (xEvTecla.Key == Key.A)
            {
                OnAcaoSelecionada?.Invoke("A");
            }
            else if (xEvTecla.Key == Key.B)
            {
                OnAcaoSelecionada?.Invoke("B");
            }
            else if (xEvTecla.Key == Key.C)
            {
                OnAcaoSelecionada?.Invoke("C");
            }
            else if (xEvTecla.Key == Key.D)
            {
                OnAcaoSelecionada?.Invoke("D");
            }
            else if (xEvTecla.Key == Key.E)
            {
                OnAcaoSelecionada?.Invoke("E");
            }
            else if (xEvTecla.Key == Key.G)
            {
                OnAcaoSelecionada?.Invoke("G");
            }
            else if (xEvTecla.Key == Key.I)
            {
                OnAcaoSelecionada?.Invoke("I");
            }
            else if (xEvTecla.Key == Key.M)
            {
                OnAcaoSelecionada?.Invoke("M");
            }
            else if (xEvTecla.Key == Key.N)
            {
                OnAcaoSelecionada?.Invoke("N");
            }
            else if (xEvTecla.Key == Key.O)
            {
                OnAcaoSelecionada?.Invoke("O");
            }
            else if (xEvTecla.Key == Key.P)
            {
                OnAcaoSelecionada?.Invoke("P");
            }
            else if (xEvTecla.Key == Key.S)
            {
                OnAcaoSelecionada?.Invoke("S");
            }
            else if (xEvTecla.Key == Key.V)
            {
                OnAcaoSelecionada?.Invoke("V");
            }
            else if (xEvTecla.Key == Key.F)
            {
                OnAcaoSelecionada?.Invoke("F");
            }
            else if (xEvTecla.Key == Key.R)
            {
                OnAcaoSelecionada?.Invoke("R");
            }
            else if (xEvTecla.Key == Key.K)
            {
                OnAcaoSelecionada?.Invoke("K");
            }
            else if (xEvTecla.Key == Key.L)
            {
                OnAcaoSelecionada?.Invoke("L");
            }
            else if (xEvTecla.Key == Key.X)
            {
                OnAcaoSelecionada?.Invoke("X");
            }
            else if (xEvTecla.Key == Key.Z)
            {
                OnAcaoSelecionada?.Invoke("Z");
            }
            else if (xEvTecla.Key == Key.LeftCtrl || xEvTecla.Key == Key.RightCtrl)
            {
                // Left and right Ctrl are both reported as "LeftCtrl", the same name the Ctrl
                // button sends.
                OnAcaoSelecionada?.Invoke("LeftCtrl");
            }
            else if (xEvTecla.Key == Key.T)
            {
                OnAcaoSelecionada?.Invoke("T");
            }
            else if (xEvTecla.Key == Key.Q)
            {
                OnAcaoSelecionada?.Invoke("Q");
            }
            else if (xEvTecla.Key == Key.U)
            {
                OnAcaoSelecionada?.Invoke("U");
            }

            // Every key is marked handled, including keys no branch matched. Handlers further
            // along the route that do not ask for handled events will not see it.
            xEvTecla.Handled = true;
        }

        /// <summary>
        /// Forwards this control's KeyDown to ManipulaTeclaForm. Since both are public, keys can
        /// reach the panel either from its own KeyDown or from a caller forwarding its own events.
        /// </summary>
        public void UserControl_KeyDown(object sender, KeyEventArgs e)
        {
            ManipulaTeclaForm(e);
        }

        #endregion

        #region Eventos Controles

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        private void BtnCancelar_Click(object sender, RoutedEventArgs e)
        {
            // Closing through the cancel button follows the same path as Escape: OnFechar is
            // raised only if someone subscribed.
            if (OnFechar != null)
            {
                OnFechar.Invoke();
            }
        }

        #endregion
    }
}
