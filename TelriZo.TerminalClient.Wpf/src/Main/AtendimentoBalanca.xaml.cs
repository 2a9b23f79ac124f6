/*
 * Runs a self-service weighing terminal screen that moves a customer through four views: an
 * initial prompt, a scale operation view, a comanda view and a finalization view. Background
 * threads poll the scale, tick two countdowns and repeatedly run a screen-control step. That step
 * reads the shared weight, timer and status values and decides when to switch views, confirm a
 * sale or show a message. Key presses and the exit button run on the UI thread; they append digits
 * to TxtDados or open a comanda. Every view change goes through VisualizacaoTela, which resets
 * both countdowns, and leaving the terminal stops all loops through FinalizarThreads(99).
 */
using Zenlenex_Framework.Util;
using Zenlenex_Framework.WPF.Toolkit;
using TelriZo.TerminalClient.Wpf.Code;
using TelriZo.TerminalClient.Wpf.Code.AtendimentoBalanca.Enums;
using TelriZo.TerminalClient.Wpf.Code.AutoAtendimentoBalanca;
using TelriZo.TerminalClient.Wpf.Code.AutoAtendimentoBalanca.Controllers;
using TelriZo.TerminalClient.Wpf.Code.AutoAtendimentoBalanca.Models;
using TelriZo.TerminalClient.Wpf.Code.AutoAtendimentoBalanca.Services;
using TelriZo.TerminalClient.Wpf.Code.Models.Usuario;
using System;
using System.Media;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace TelriZo.TerminalClient.Wpf.Main
{
    public partial class AtendimentoBalanca : UserControl
    {
        #region regiao de declaração  
        #region VARIAVEIS
        /// <summary>
        /// Created anew on each key press in Control_KeyDown to play the embedded click sound.
        /// </summary>
        private SoundPlayer player;
        /// <summary>
        /// Counts exit requests. Only the call that raises it to 1 opens the password prompt, and
        /// it goes back to 0 once that prompt has been answered or has failed.
        /// </summary>
        private int countClickSair = default(int);
        /// <summary>
        /// Read from configuration when the control is built. When true the terminal works with
        /// comandas typed by the customer; otherwise each weighing becomes a standalone order.
        /// </summary>
        private bool modoOperacaoComanda = Configuracoes.SelecionaOperaComanda;
        /// <summary>
        /// Current view, written by VisualizacaoTela and read by the key handler, the
        /// screen-control loop and the countdown loop to choose what to do.
        /// </summary>
        private EnumTela telaAtiva = EnumTela.Inicial;
        /// <summary>
        /// The thread references and their active flags are static, so they outlive this control. A
        /// new instance only starts a loop whose field is still null. A running loop stops at its
        /// next check once FinalizarThreads clears its flag; the screen-control loop also stops
        /// when its field becomes null.
        /// </summary>
        static Thread ThreadBalanca;
        static bool IsActiveThreadBalanca;
        static Thread ThreadTemporizador;
        static bool IsActiveThreadTemporizador;
        static Thread ThreadControleTela;
        static bool IsActiveThreadControleTela;
        static Thread ThreadComunicaBalanca;
        static bool IsActiveThreadComunicaBalanca;
        /// <summary>
        /// Service whose ComunicarBalanca call is repeated by the scale thread and also run once
        /// when B is pressed on the comanda view.
        /// </summary>
        BalancaService controllerBalanca = new BalancaService();
        /// <summary>
        /// Instance used for product lookups and item inserts. The weight, code, price and seller
        /// it works with live in static members of ProdutoBalanca, which the threads share.
        /// </summary>
        ProdutoBalanca produtoBalanca = new ProdutoBalanca();
        AtendimentoBalancaService controllerAtendimentoBalanca = new AtendimentoBalancaService();
        /// <summary>
        /// Order in progress. It holds the typed comanda, the order id returned by ConfirmaOperacao
        /// or PedidoAvulso, the success flag and the print call, and LimparDados empties it.
        /// </summary>
        PedidoBalanca pedidoBalanca = new PedidoBalanca();
        #region THREAD/TEMPORIZADOR INSTANCIA

        /// <summary>
        /// Taken by the countdown loop around each tick and by no other method here.
        /// </summary>
        private Mutex mutex = new Mutex();

        #endregion
        #endregion VARIAVEIS
        #region PROPRIEDADES
        private Principal FrmPrincipal { get; set; }
        private EnumTela TelaAtiva { get => telaAtiva; set => telaAtiva = value; }
        private bool ModoOperacaoComanda { get => modoOperacaoComanda; set => modoOperacaoComanda = value; }
        private int CountClickSair { get => countClickSair; set => countClickSair = value; }
        /// <summary>
        /// Set true when a scale or comanda view opens and at finalization. The countdown loop sets
        /// it false on each tick that still has time left. ValidaConfirmacao sells nothing while it
        /// is true, which also stops a second insert after finalization.
        /// </summary>
        private bool Processando { get; set; }
        /// <summary>
        /// Set when a comanda item insert fails, so ValidaConfirmacao does not retry the insert on
        /// later passes. LimparDados and the weight-change branches of ResetarTemporizador(0) clear
        /// it.
        /// </summary>
        private bool FalhaGravarItem { get; set; }
        #region THREAAD/TEMPORIZADOR PROPRIEDADES
        /// <summary>
        /// Tells CarregaDadosTela whether to show the running countdown; the views and the
        /// countdown loop turn it on and off.
        /// </summary>
        public bool TimerStart { get; private set; }
        #endregion
        #endregion PROPRIEDADES
        #endregion regiao de declaração

        #region regiao de construtor
        /// <summary>
        /// Keeps the host window, builds the XAML elements and only then starts threads and fills
        /// controls, since InicializacaoPadrao touches named elements created by
        /// InitializeComponent.
        /// </summary>
        public AtendimentoBalanca(Principal principal)
        {
            FrmPrincipal = principal;
            InitializeComponent();
            InicializacaoPadrao();
        }
        #endregion

        #region métodos
        /// <summary>
        /// Starts the scale polling, weight reading, screen-control and countdown loops before the
        /// clock and colours are set, then wires image colour handlers and resets the screen. The
        /// configured initial message is stored after LimparDados has already written the default
        /// text. It therefore appears from the next reset, such as the one
        /// VisualizacaoTela(Inicial) performs when the control loads. Any exception ends the
        /// start-up silently at the step that failed.
        /// </summary>
        private void InicializacaoPadrao()
        {
            try
            {
                IniciarThreadBalanca();
                ThreadRetornarQuantidadeBalanca();
                IniciarThreadControleTelas();
                IniciarTemporizador();
                CarregaRelogioTela();
                Configuracoes.Cor_Terminal.InicializarCores(this);
                Dispatcher.Invoke(() =>
                {
                    loading1.Fill = (SolidColorBrush)FindResource("Primaria_ImageColor");
                    loading2.Fill = (SolidColorBrush)FindResource("Primaria_ImageColor");
                });
                Dispatcher.Invoke(() =>
                {
                    // The handlers recolour each image when it is loaded, so they have to be
                    // attached before the images first appear.
                    ImgBordaTracejada.Loaded += Configuracoes.Cor_Terminal.ImagePrimaria_Loaded;
                    ImgBotaoSair.Loaded += Configuracoes.Cor_Terminal.ImagePrimaria_Loaded;
                    ImgPesoBar.Loaded += Configuracoes.Cor_Terminal.ImagePrimaria_Loaded;
                    ImgInicialErro.Loaded += Configuracoes.Cor_Terminal.ImagePrimaria_Loaded;
                    ImgComandaFinalizacao.Loaded += Configuracoes.Cor_Terminal.ImagePrimaria_Loaded;
                    ImgFinalizacao.Loaded += Configuracoes.Cor_Terminal.ImagePrimaria_Loaded;
                    ImgBalanca.Loaded += Configuracoes.Cor_Terminal.ImagePrimaria_Loaded;
                    txtMensagemInicial.Foreground = Configuracoes.Cor_Terminal.Primaria_ForeColor;
                    TxtMensagemFinalizacao.Foreground = Configuracoes.Cor_Terminal.Primaria_ForeColor;
                });
                LimparDados();
                if (!string.IsNullOrEmpty(Configuracoes.MsgInicialAutoAtendimentoBalanca))
                {
                    if (ModoOperacaoComanda)
                    {
                        MensagensBalanca.MODO_COMANDA = Configuracoes.MsgInicialAutoAtendimentoBalanca;
                    }
                    else
                    {
                        MensagensBalanca.MODO_BALANCA = Configuracoes.MsgInicialAutoAtendimentoBalanca;
                    }
                }
                // Hides the on-screen keyboard of the host window, since input here comes from the
                // physical keys handled in Control_KeyDown.
                FrmPrincipal.Detalhes1.ExibirTeclado(false);
                controllerAtendimentoBalanca.VerificarVendedor();
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Reloads the wait time and default product code from configuration and shows either the
        /// comanda or the scale image to match the mode. LimparDados calls it last, after resetting
        /// the texts.
        /// </summary>
        private void CarregaDados()
        {
            try
            {

                // TempoEspera drives both countdowns. A value of 0 makes the initial view confirm
                // scale-mode sales at once instead of opening the scale view.
                TemporizadorBalanca.TempoEspera = Converte.ToInt(Configuracoes.TempoEspera);
                ProdutoBalanca.CodigoProduto = Configuracoes.CodProdutoBalanca;
                if (!ModoOperacaoComanda)
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        ImgComanda.Visibility = Visibility.Hidden;
                        ImgBalanca.Visibility = Visibility.Visible;
                    });
                }
                else
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        ImgComanda.Visibility = Visibility.Visible;
                        ImgBalanca.Visibility = Visibility.Hidden;

                    });
                }
            }
            catch (Exception ex)
            {

            }
        }

        #region EVENTOS
        /// <summary>
        /// Shows the initial view once the control is loaded, which also clears data and checks
        /// that the configured product exists and has a price.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                VisualizacaoTela(EnumTela.Inicial);
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Keeps the value and weight borders square by copying each width into its height whenever
        /// the control is resized.
        /// </summary>
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                Dispatcher.Invoke(() =>
                {
                    BorderValor.Height = BorderValor.Width;
                    BorderPeso.Height = BorderPeso.Width;
                });
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Plays the embedded click sound for every key before processing it. SoundPlayer.Play does
        /// not wait for the sound to finish, so the key is handled at once. The command passed on
        /// starts as ComandoInvalido; Teclado turns digit keys into commands later.
        /// </summary>
        public void Control_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                Assembly exeAsm = Assembly.GetExecutingAssembly();
                string resName = "TelriZo.TerminalClient.Wpf.Sons.Botao.wav";
                System.IO.Stream wavStream = exeAsm.GetManifestResourceStream(resName);
                player = new SoundPlayer(wavStream);
                player.Play();
                var comando = EnumComando.ComandoInvalido;
                TrataProcessamentoTeclas(e, comando);
            }
            catch (Exception ex)
            {

            }
        }
        private void TrataProcessamentoTeclas(KeyEventArgs e, EnumComando comando)
        {
            try
            {

                if (e.Key == Key.F12)
                {
                    if (TelaAtiva != EnumTela.Inicial)
                    {
                        this.Dispatcher.Invoke(() =>
                        {
                            txtMensagemInicial.Text = MensagensBalanca.RETORNO_SAIR;
                        });
                        return;
                    }
                    else
                    {

                        e.Handled = true;
                        // Option 99 stops every loop before Login is shown, so the static threads
                        // can be created again by the next instance.
                        FinalizarThreads(99);
                        new Login().Show(Window.GetWindow(this));
                    }
                }

                switch (TelaAtiva)
                {
                    case EnumTela.Inicial:
                        Teclado(e);

                        switch (e.Key)
                        {
                            case Key.Return:
                                // The screen-control loop moves to the scale view by itself when
                                // weight is present and a wait time is set. Enter therefore opens
                                // a comanda here only when the reading is zero or negative.
                                if (ProdutoBalanca.QuantidadeProduto == (decimal)0 || RetornoBalanca.Negativa)
                                {
                                    OperaTelaInicial();
                                }

                                System.Console.WriteLine($"INPUT TXTDADOS (Tela Inicial): {TxtDados.Text}");
                                break;

                            case Key.Escape:
                                LimparDados();
                                break;
                            case Key.I:
                                pedidoBalanca.ImprimePedido();
                                break;
                            default:
                                break;
                        }
                        TrataFuncaoTeclado(comando);
                        break;
                    case EnumTela.OperacaoComanda:

                        switch (e.Key)
                        {
                            case Key.Escape:
                                VisualizacaoTela(EnumTela.Inicial);
                                return;
                            case Key.Return:

                                this.Dispatcher.Invoke(() =>
                                {
                                    TxtMensagemClienteComanda1.Text = MensagensBalanca.COMANDA_ENTER_IGUAL_1;
                                    TxtMensagemClienteComanda2.Text = MensagensBalanca.COMANDA_ENTER_IGUAL_2;
                                });
                                System.Console.WriteLine($"INPUT TXTDADOS (Tela Comanda): {TxtDados.Text}");

                                return;
                            case Key.B:
                                // Forces one scale read on the UI thread instead of waiting for
                                // the polling thread. It then refreshes the product data and
                                // reopens the comanda view so its counters restart.
                                controllerBalanca.ComunicarBalanca();
                                if (ProdutoBalanca.QuantidadeProduto > 0)
                                {
                                    CarregaDadosTela((int)TipoCarregaDados.CarregaDadosCompleto);
                                    VisualizacaoTela(EnumTela.OperacaoComanda);
                                }
                                break;
                            default:
                                break;
                        }
                        break;
                    case EnumTela.OperacaoBalanca:
                        Teclado(e);
                        switch (e.Key)
                        {
                            case Key.Return:
                                if (ProdutoBalanca.QuantidadeProduto > 0)
                                {
                                    OperaTelaBalanca();
                                }
                                System.Console.WriteLine($"INPUT TXTDADOS (Tela Balanca): {TxtDados.Text}");
                                break;

                            case Key.Escape:
                                VisualizacaoTela(EnumTela.Inicial);
                                break;
                            default:
                                break;
                        }
                        TrataFuncaoTeclado(comando);
                        break;
                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Confirms the weighed item from the scale view. In comanda mode it normalises the comanda
        /// and confirms it with the server; when an order id comes back with success, it inserts
        /// the item and finalizes. In scale mode it opens a standalone order and inserts the item
        /// into it. Unlike most handlers here, it rethrows failures to TrataProcessamentoTeclas.
        /// </summary>
        private void OperaTelaBalanca()
        {
            try
            {
                if (ModoOperacaoComanda)
                {
                    if (!string.IsNullOrEmpty(TxtDados.Text))
                    {
                        if (TxtDados.Text == MensagensBalanca.COMANDA_VAZIA)
                        {
                            TxtMensagemCliente.Text = MensagensBalanca.RETORNO_COMANDA_VAZIA;
                            return;
                        }
                        else
                        {
                            string comanda = TxtDados.Text;
                            // The comanda number already on screen takes precedence over the typed
                            // text unless it is "000", the value shown when no comanda is loaded.
                            // An open comanda therefore cannot be swapped by typing.
                            if (TxtNumComanda.Text != "000" && TxtNumComanda.Text != comanda)
                            {
                                comanda = TxtNumComanda.Text;
                            }
                            pedidoBalanca.ComandoDados = comanda;
                            Regex letras = new Regex("[[0-9]");
                            // The prefix sits inside a character class, so any single character of
                            // it followed by a digit counts as already prefixed. With a prefix of
                            // C, typed 12 has no match and becomes C12, while C12 is kept as it
                            // is.
                            Regex numeros = new Regex($"[{Configuracoes.PrefixoComanda}][0-9]");

                            if (letras.IsMatch(pedidoBalanca.ComandoDados) || numeros.IsMatch(TxtDados.Text))
                            {

                                string valorComanda = pedidoBalanca.ComandoDados;

                                if (!numeros.IsMatch(pedidoBalanca.ComandoDados))
                                {
                                    valorComanda = $"{Configuracoes.PrefixoComanda}{valorComanda}";
                                }
                                pedidoBalanca.ComandoDados = valorComanda;
                                pedidoBalanca.ComandoDados = pedidoBalanca.ComandoDados;

                                pedidoBalanca.ConfirmaOperacao();

                                // A zero id is treated as failure: the customer sees
                                // RETORNO_COMANDA and the comanda is emptied, which the line after
                                // the if then writes back into TxtDados.
                                if (pedidoBalanca.IdPedido == 0)
                                {

                                    this.Dispatcher.Invoke(() =>
                                    {
                                        TxtMensagemCliente.Text = MensagensBalanca.RETORNO_COMANDA;
                                    });

                                    pedidoBalanca.ComandoDados = string.Empty;
                                }
                                else if (pedidoBalanca.Sucesso)
                                {
                                    produtoBalanca.InserirProdutoBalanca(ProdutoBalanca.CodigoProduto, ProdutoBalanca.QuantidadeProduto, pedidoBalanca.IdPedido, ProdutoBalanca.Vendedor);
                                    VisualizacaoTela(EnumTela.Finalizacao);
                                }
                            }



                        }
                    }
                    // Writes the normalised comanda back so the customer sees the prefixed form,
                    // or the emptied value after a failure.
                    this.Dispatcher.Invoke(() =>
                    {
                        TxtDados.Text = pedidoBalanca.ComandoDados;
                    });
                }
                else
                {
                    // In scale mode a new standalone order is created for each confirmation. Only
                    // a positive id leads to confirming the order, inserting the weighed item and
                    // finalizing.
                    pedidoBalanca.PedidoAvulso();
                    if (pedidoBalanca.IdPedido == 0)
                    {
                        this.Dispatcher.Invoke(() =>
                        {
                            TxtMensagemCliente.Text = MensagensBalanca.RETORNO_PEDIDO_ID;
                        });
                    }
                    else if (pedidoBalanca.IdPedido > 0)
                    {
                        pedidoBalanca.ConfirmaOperacao();
                        produtoBalanca.InserirProdutoBalanca(ProdutoBalanca.CodigoProduto, ProdutoBalanca.QuantidadeProduto, pedidoBalanca.IdPedido, ProdutoBalanca.Vendedor);
                        VisualizacaoTela(EnumTela.Finalizacao);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Opens a comanda from the initial view. A placeholder-only TxtDados shows an error and
        /// raises ProcessandoMensagem, so RetornarMensagens sends its next calls to
        /// TrataRetornoBalanca. Otherwise text with a digit is prefixed if needed and confirmed
        /// with the server. A non-zero id loads the product data and switches to the comanda view.
        /// A zero id returns to the initial view with the server message in upper case.
        /// </summary>
        private void OperaTelaInicial()
        {
            try
            {
                if (ModoOperacaoComanda)
                {
                    if (TxtDados.Text == MensagensBalanca.COMANDA_VAZIA)
                    {

                        this.Dispatcher.Invoke(() =>
                         {
                             txtMensagemInicial.Text = MensagensBalanca.RETORNO_COMANDA_VAZIA;
                         });
                        CarregaDadosTela(102);

                        OperacaoBalanca.ProcessandoMensagem = true;
                    }
                    pedidoBalanca.ComandoDados = TxtDados.Text;
                    // Any digit anywhere in the text makes it a candidate comanda. Text without
                    // digits is left untouched and no server call is made.
                    Regex letras = new Regex("[0-9]");
                    Regex numeros = new Regex($"[{Configuracoes.PrefixoComanda}][0-9]");

                    if (letras.IsMatch(pedidoBalanca.ComandoDados) || numeros.IsMatch(pedidoBalanca.ComandoDados))
                    {
                        string valorComanda = pedidoBalanca.ComandoDados;

                        if (!numeros.IsMatch(pedidoBalanca.ComandoDados))
                        {
                            valorComanda = $"{Configuracoes.PrefixoComanda}{valorComanda}";
                        }

                        pedidoBalanca.ComandoDados = valorComanda;
                        TxtDados.Text = pedidoBalanca.ComandoDados;
                        pedidoBalanca.ConfirmaOperacao();

                        if (pedidoBalanca.IdPedido != 0)
                        {
                            CarregaDadosTela((int)TipoCarregaDados.CarregaDadosCompleto);
                            VisualizacaoTela(EnumTela.OperacaoComanda);
                        }
                        else
                        {
                            VisualizacaoTela(EnumTela.Inicial);

                            OperacaoBalanca.ProcessandoMensagem = true;

                            this.Dispatcher.Invoke(() =>
                            {
                                txtMensagemInicial.Text = $"NÃO FOI POSSIVEL ABRIR A COMANDA VERIFIQUE AS CONFIGURAÇÕES REALIZADAS NO SERVIDOR - {pedidoBalanca.MensagensRetorno}".ToUpper();
                                CarregaDadosTela(102);

                            });
                        }
                    }
                    this.Dispatcher.Invoke(() =>
                    {
                        TxtDados.Text = pedidoBalanca.ComandoDados;
                    });
                }
                else
                {
                    // Outside comanda mode, opening a comanda from the initial view only shows the
                    // mode error and the error image.
                    this.Dispatcher.Invoke(() =>
                    {
                        txtMensagemInicial.Text = MensagensBalanca.RETORNO_MODO_OPERACAO_COMANDA_ERRO;
                        CarregaDadosTela(102);
                    });
                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Turns the pressed key into text through Configuracoes.RetornaStringControle. Each
        /// character is fed to TrataFuncaoTeclado one at a time; non-digit characters map to
        /// ComandoInvalido and are ignored. Focus moves to TxtDados first so the entry box stays
        /// active.
        /// </summary>
        private void Teclado(KeyEventArgs e)
        {
            try
            {
                TxtDados.Focus();
                string ret = Configuracoes.RetornaStringControle("", e, true);
                if (ret.Length > 0)
                {
                    for (int i = 0; ret.Length > i; i++)
                    {
                        var comando = EnumComando.ComandoInvalido;
                        switch (ret.Substring(i, 1))
                        {
                            case "0":
                                comando = EnumComando.btn0;
                                break;
                            case "1":
                                comando = EnumComando.btn1;
                                break;
                            case "2":
                                comando = EnumComando.btn2;
                                break;
                            case "3":
                                comando = EnumComando.btn3;
                                break;
                            case "4":
                                comando = EnumComando.btn4;
                                break;
                            case "5":
                                comando = EnumComando.btn5;
                                break;
                            case "6":
                                comando = EnumComando.btn6;
                                break;
                            case "7":
                                comando = EnumComando.btn7;
                                break;
                            case "8":
                                comando = EnumComando.btn8;
                                break;
                            case "9":
                                comando = EnumComando.btn9;
                                break;
                            default:
                                break;
                        }
                        TrataFuncaoTeclado(comando);
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Appends one digit to TxtDados. When the box has no Tag and still shows the placeholder,
        /// it is emptied first, so typing 5 over the placeholder gives "5" rather than the
        /// placeholder followed by 5. ComandoInvalido returns before the text is touched.
        /// </summary>
        private void TrataFuncaoTeclado(EnumComando funcao)
        {
            try
            {
                if (funcao == EnumComando.ComandoInvalido)
                {
                    return;
                }

                if (string.IsNullOrEmpty(Converte.ParseString(TxtDados.Tag)) && TxtDados.Text == MensagensBalanca.COMANDA_VAZIA)
                {
                    this.Dispatcher.Invoke(() =>
                                {
                                    TxtDados.Text = "";
                                });
                }

                switch (funcao)
                {
                    case EnumComando.btn0:
                        TxtDados.Text += "0";
                        break;
                    case EnumComando.btn1:
                        TxtDados.Text += "1";
                        break;
                    case EnumComando.btn2:
                        TxtDados.Text += "2";
                        break;
                    case EnumComando.btn3:
                        TxtDados.Text += "3";
                        break;
                    case EnumComando.btn4:
                        TxtDados.Text += "4";
                        break;
                    case EnumComando.btn5:
                        TxtDados.Text += "5";
                        break;
                    case EnumComando.btn6:
                        TxtDados.Text += "6";
                        break;
                    case EnumComando.btn7:
                        TxtDados.Text += "7";
                        break;
                    case EnumComando.btn8:
                        TxtDados.Text += "8";
                        break;
                    case EnumComando.btn9:
                        TxtDados.Text += "9";
                        break;
                    default:
                        break;
                }

            }
            catch (Exception ex)
            {

            }

        }
        /// <summary>
        /// Click and touch both go through the same exit routine, where the click counter keeps a
        /// call that arrives while it is above zero from opening another prompt.
        /// </summary>
        private void BtnSair_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SairAutoAtendimentoBalanca(e);
            }
            catch (Exception ex)
            {
            }
        }
        private void BtnSair_TouchUp(object sender, TouchEventArgs e)
        {
            try
            {
                SairAutoAtendimentoBalanca(e);
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Asks for the current user's password; when ValidarSenha accepts it, stops every loop and
        /// shows Login. The counter goes back to 0 after the prompt and also when anything throws,
        /// so the next press can prompt again. The finally block asks to hide the on-screen
        /// keyboard even after a failure.
        /// </summary>
        private void SairAutoAtendimentoBalanca(RoutedEventArgs e)
        {
            try
            {
                Configuracoes configuracoes = new Configuracoes();
                string ret = string.Empty;
                var usuario = Configuracoes.Usuario;

                CountClickSair++;
                if (CountClickSair == 1)
                {
                    MostrarTecladoVirtual(true);
                    ret = Configuracoes.MostrarMensagem("Deseja realmente sair?", "Informe a Senha do usuário atual para sair do Auto Atendimento", Mensagem.TpMensagem.Pergunta, new[] { "OK", "PasswordBox" });
                    if (configuracoes.ValidarSenha(usuario, ret, true, out UsuarioTerminal usuariosaida))
                    {
                        FinalizarThreads(99);
                        e.Handled = true;
                        new Login().Show(Window.GetWindow(this));
                    }
                    CountClickSair = 0;
                }
            }
            catch (Exception ex)
            {
                CountClickSair = 0;
            }
            finally
            {
                MostrarTecladoVirtual(false);
            }
        }
        /// <summary>
        /// Returns to the initial view, which also clears the current entry and order.
        /// </summary>
        private void BtnSairOperacao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                VisualizacaoTela(EnumTela.Inicial);
            }
            catch (Exception ex)
            {
            }
        }
        #region THREADS

        /// <summary>
        /// Starts the scale polling loop only when no thread is recorded and the flag is off. It
        /// also turns on the weight-reading flag, so the loop that ThreadRetornarQuantidadeBalanca
        /// starts next does not exit on its first check. The name is set after Start, which the
        /// Thread API allows as long as no name was assigned before.
        /// </summary>
        private void IniciarThreadBalanca()
        {
            try
            {
                if (ThreadBalanca == null && IsActiveThreadBalanca == false)
                {
                    IsActiveThreadBalanca = true;
                    IsActiveThreadComunicaBalanca = true;
                    ThreadBalanca = new Thread(() =>
                    {
                        Log.SalvarLogDia(MensagensBalanca.PREFIXO_LOG_THREAD, $"HOUVE UMA FALHA NA THREAD LEITURA DA BALANÇA INICIADA!");
                        ComunicarBalancaThread();
                    });
                    ThreadBalanca.Start();
                    ThreadBalanca.Name = "ThreadBalanca";
                }
            }

            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Turns on the screen-control loop and starts its thread if none is recorded. Each pass
        /// runs ControleTelaThread and then sleeps. The loop ends when the flag is cleared, or
        /// after a sleep when the static field has been set to null, which lets FinalizarThreads
        /// stop it while the flag stays true. If a thread is already recorded, only the flag
        /// changes.
        /// </summary>
        private void IniciarThreadControleTelas()
        {
            try
            {

                IsActiveThreadControleTela = true;
                if (ThreadControleTela == null)
                {
                    ThreadControleTela = new Thread(() =>
                    {
                        Log.SalvarLogDia(MensagensBalanca.PREFIXO_LOG_THREAD, $"HOUVE UMA FALHA NA THREAD CONTROLE DE TELAS INICIADA!");
                        while (IsActiveThreadControleTela)
                        {
                            ControleTelaThread();
                            Thread.Sleep(ControllerAtendimentoBalancaThreads.TimeThreadControllerBalanca);
                            Console.WriteLine($"Validando Tela - Tela Atual: {TelaAtiva}");
                            if (ThreadControleTela == null)
                            {
                                return;
                            }
                        }
                    });
                    ThreadControleTela.Start();
                    ThreadControleTela.Name = "ThreadControleTela";
                }
            }
            catch (Exception ex)
            {
                Log.SalvarLogDia(MensagensBalanca.PREFIXO_LOG_THREAD, $"HOUVE UMA FALHA NA THREAD  - CONTROLE DE TELAS. Motivo: {ex.Message}");
            }
        }
        /// <summary>
        /// Starts the countdown loop once. TimerStart is turned on so the first countdown
        /// CarregaDadosTela shows is visible.
        /// </summary>
        private void IniciarTemporizador()
        {
            try
            {
                if (ThreadTemporizador == null && IsActiveThreadTemporizador == false)
                {
                    IsActiveThreadTemporizador = true;
                    TimerStart = true;
                    ThreadTemporizador = new Thread(() =>
                    {
                        Temporizador();
                    });
                    ThreadTemporizador.Start();
                    ThreadTemporizador.Name = "ThreadTemporizador";
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Stops loops by clearing flags and thread fields. It never waits for a thread, so each
        /// loop finishes its current pass and sleep before it notices. Option 99 stops everything
        /// before leaving for Login, and nulling every field lets a later instance start new
        /// threads. The other options stop one loop: the scale reader, the countdown (also
        /// switching off TemporizadorAtivo), or the screen-control loop through its null field.
        /// </summary>
        private void FinalizarThreads(int xOpcao)
        {
            try
            {

                switch (xOpcao)
                {
                    case (int)TipoCarregaDados.CarregaDadosCompleto:
                        IsActiveThreadBalanca = false;
                        ThreadComunicaBalanca = null;
                        ThreadBalanca = null;
                        Log.SalvarLogDia(MensagensBalanca.PREFIXO_LOG_THREAD, $"THREAD FINALIZADO COM SUCESSO -  | BALANÇA!");
                        break;
                    case (int)TipoCarregaDados.CarregaDadosErro:
                        TemporizadorBalanca.TemporizadorAtivo = false;
                        IsActiveThreadTemporizador = false;
                        ThreadTemporizador = null;
                        Log.SalvarLogDia(MensagensBalanca.PREFIXO_LOG_THREAD, $"THREAD FINALIZADO COM SUCESSO -  | TIMER!");

                        break;
                    case (int)TipoCarregaDados.CarregaDadosAguardando:
                        IsActiveThreadControleTela = true;
                        ThreadControleTela = null;
                        Log.SalvarLogDia(MensagensBalanca.PREFIXO_LOG_THREAD, $"THREAD FINALIZADO COM SUCESSO -  | CONTROLE DE TELAS!");

                        break;
                    case 99:
                        IsActiveThreadBalanca = false;
                        IsActiveThreadComunicaBalanca = false;
                        IsActiveThreadControleTela = false;
                        IsActiveThreadTemporizador = false;
                        ThreadControleTela = null;
                        ThreadComunicaBalanca = null;
                        ThreadBalanca = null;
                        ThreadTemporizador = null;
                        Log.SalvarLogDia(MensagensBalanca.PREFIXO_LOG_THREAD, $"THREAD FINALIZADO COM SUCESSO -  | TODAS AS THREADS");
                        break;
                    default:
                        break;
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Copies the latest scale quantity from BalancaService.RetornaQtdeBalanca into
        /// OperacaoBalanca.QuantidadeProdBalanca at a fixed interval while the weight-reading flag
        /// stays on. The loop runs inside Task.Run, on a thread-pool thread rather than the thread
        /// that started it. An exception ends the loop silently and the readings stop updating.
        /// </summary>
        private async Task TaksRetornarQuantidadeBalanca()
        {
            try
            {
                await Task.Run(() =>
               {
                   try
                   {
                       while (IsActiveThreadComunicaBalanca)
                       {
                           OperacaoBalanca.QuantidadeProdBalanca = BalancaService.RetornaQtdeBalanca();
                           Thread.Sleep(ControllerAtendimentoBalancaThreads.TimeThreadControllerComunicacaoBalanca);
                           Console.WriteLine($"Validando Retorno Balança - Ultimo Retorno: {OperacaoBalanca.QuantidadeProdBalanca}");
                       }
                   }
                   catch (Exception ex)
                   {
                   }
               });
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Checks the configured product only while the initial view is active, running the check
        /// off the UI thread.
        /// </summary>
        private async Task ConsultaStatusProduto()
        {
            try
            {
                await Task.Run(async () =>
                {
                    if (TelaAtiva == EnumTela.Inicial)
                    {
                        await VerificaStatusProduto();
                    };
                });
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Looks up the configured product with quantity 0. An empty description or a price of zero
        /// or less shows an alert, opens Login, logs the reason and stops every loop, taking the
        /// terminal out of self-service. The dialog and Login go through Dispatcher.Invoke because
        /// this runs on a pool thread. Although marked async, it contains no await and runs
        /// synchronously.
        /// </summary>
        private async Task VerificaStatusProduto()
        {
            try
            {
                produtoBalanca.ConsultarProdutoBalanca(ProdutoBalanca.CodigoProduto, 0);
                if (string.IsNullOrEmpty(ProdutoBalanca.DescricaoProduto))
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        Configuracoes.MostrarMensagem("ENCONTRAMOS UM PROBLEMA E O USUÁRIO SERÁ DESLOGADO :(", $"Não foi possivel encontrar o produto padrão configurado!\nVerique se o produto de código {ProdutoBalanca.CodigoProduto} se encontra ativo e com o código vinculado!", Mensagem.TpMensagem.Alerta);
                        new Login().Show(Window.GetWindow(this));
                    });

                    Log.SalvarLogDia(MensagensBalanca.PREFIXO_LOG,
                                     $"Verificação Status Produto: Não foi possivel encontrar o produto padrão configurado!\nVerique se o produto de código {ProdutoBalanca.CodigoProduto} se encontra ativo e com o código vinculado!");
                    FinalizarThreads(99);
                }
                else if (Convert.ToDouble(ProdutoBalanca.ValorProduto) <= 0)
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        Configuracoes.MostrarMensagem("ENCONTRAMOS UM PROBLEMA E O USUÁRIO SERÁ DESLOGADO :(", $"Produto {ProdutoBalanca.DescricaoProduto} | Código {ProdutoBalanca.CodigoProduto} sem preço!!\nVerifique o cadastro do produto!", Mensagem.TpMensagem.Alerta);
                        new Login().Show(Window.GetWindow(this));
                    });
                    Log.SalvarLogDia(MensagensBalanca.PREFIXO_LOG, $"Produto {ProdutoBalanca.DescricaoProduto} | Código {ProdutoBalanca.CodigoProduto} sem preço! \n Verifique o cadastro do produto!");
                    FinalizarThreads(99);
                }
            }
            catch (Exception ex)
            {
                Log.SalvarLogDia(MensagensBalanca.PREFIXO_LOG, $"Produto {ProdutoBalanca.DescricaoProduto} | Código {ProdutoBalanca.CodigoProduto} sem preço! \n Verifique o cadastro do produto! | Exception: {ex.Message}");
            }
        }
        /// <summary>
        /// Resets the screen for a new customer. TxtDados gets the placeholder and an empty Tag,
        /// which lets the first digit replace it; weight and totals are blanked and mode messages
        /// set. The countdown texts use the wait time as it stands before CarregaDados reloads it
        /// at the end. The service variables, the current order and the Processando,
        /// FalhaGravarItem and TimerStart flags are also reset.
        /// </summary>
        private void LimparDados()
        {
            try
            {
                Dispatcher.Invoke(() =>
                {
                    TxtDados.Text = MensagensBalanca.COMANDA_VAZIA;
                    TxtDados.Tag = string.Empty;
                    TxtMensagemUsuario.Text = MensagensBalanca.MENSAGEM_INICIAL;
                    txtPesoProduto.Text = string.Empty;
                    txtValorTotalProduto.Text = string.Empty;
                    txtComandaFinalizado.Text = string.Empty;
                    txtPedidoFinalizado.Text = string.Empty;
                    TxtMensagemFinalizacao.Text = $"FINALIZADO COM SUCESSO!";
                    TxtTimer.Text = TemporizadorBalanca.TempoEspera.ToString();
                    TxtTimerComanda.Text = TemporizadorBalanca.TempoEspera.ToString();
                    if (ModoOperacaoComanda)
                    {
                        TxtMensagemCliente.Text = MensagensBalanca.MENSAGEM_CLIENTE_INICIAL_COMANDA;
                        txtMensagemInicial.Text = MensagensBalanca.MODO_COMANDA;
                    }
                    else
                    {
                        TxtMensagemCliente.Text = MensagensBalanca.MENSAGEM_CLIENTE_INICIAL_BALANCA;
                        txtMensagemInicial.Text = MensagensBalanca.MODO_BALANCA;
                    }
                });
                AtendimentoBalancaService.LimparVariaveis();
                pedidoBalanca.Limpar();
                FalhaGravarItem = false;
                Processando = false;
                TimerStart = false;
                CarregaDados();
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Repeats controllerBalanca.ComunicarBalanca until the scale flag is cleared. A failed
        /// read is logged and the loop goes on. The sleep is in finally, so even a failing read
        /// waits the full interval before the next attempt.
        /// </summary>
        private void ComunicarBalancaThread()
        {
            try
            {
                while (IsActiveThreadBalanca == true)
                {
                    try
                    {
                        try
                        {
                            controllerBalanca.ComunicarBalanca();
                        }
                        catch (Exception ex)
                        {
                            Log.SalvarLogDia(MensagensBalanca.PREFIXO_LOG_THREAD, $"HOUVE UMA FALHA NA THREAD BALANÇA - Motivo: {ex.Message}");
                        }

                    }
                    finally
                    {
                        Thread.Sleep(ControllerAtendimentoBalancaThreads.TimeThreadControllerBalanca);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.SalvarLogDia(MensagensBalanca.PREFIXO_LOG_THREAD, $"HOUVE UMA FALHA NA THREAD BALANÇA - Motivo: {ex.Message}");
            }
        }
        /// <summary>
        /// Starts the weight-reading loop if no thread is recorded. The lambda is async, so the new
        /// thread returns at its first await and the polling carries on in the task.
        /// ThreadComunicaBalanca only marks that the loop was started; stopping it depends on
        /// IsActiveThreadComunicaBalanca.
        /// </summary>
        private void ThreadRetornarQuantidadeBalanca()
        {
            try
            {
                if (ThreadComunicaBalanca == null)
                {
                    ThreadComunicaBalanca = new Thread(async () =>
                    {
                        await TaksRetornarQuantidadeBalanca();
                    });
                    ThreadComunicaBalanca.Start();
                    Console.WriteLine($"Nova Thread Iniciada: ThreadComunicaBalanca");
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// One pass of the screen-control loop, run on a background thread. On the initial view, a
        /// positive weight opens the scale view when a wait time is set; in scale mode with a wait
        /// of 0 it confirms the sale at once. On the scale view it refreshes data when the weight
        /// changed and confirms when the countdown is at 0. Finalization waits for the weight to be
        /// removed where needed, then thanks the customer, prints and returns to the initial view.
        /// </summary>
        private void ControleTelaThread()
        {
            try
            {

                switch (TelaAtiva)
                {
                    case EnumTela.Inicial:

                        if (ProdutoBalanca.QuantidadeProduto > 0 && !Processando && TemporizadorBalanca.TempoEspera != 0)
                        {
                            VisualizacaoTela(EnumTela.OperacaoBalanca);
                        }
                        else if (TemporizadorBalanca.TempoEspera == 0 && ModoOperacaoComanda == false && ProdutoBalanca.QuantidadeProduto > 0)
                        {
                            ValidaConfirmacao();
                        }
                        RetornarMensagens();

                        break;
                    case EnumTela.OperacaoBalanca:

                        var pesoProduto = RetornaValorPeso();

                        AtualizaDadosTelaBalanca(pesoProduto);

                        // Counter plus wait equals wait only when the counter is 0. With a wait of
                        // 30, a counter of 0 gives 30 and passes, while a counter of 5 gives 35
                        // and fails. After 3 seconds the test is repeated, because the countdown
                        // thread may have restarted the count after a weight change; only a count
                        // still at 0 confirms.
                        if ((TemporizadorBalanca.TimerContagem + TemporizadorBalanca.TempoEspera) == TemporizadorBalanca.TempoEspera)
                        {
                            Thread.Sleep(3000);
                            if (TemporizadorBalanca.TimerContagem + TemporizadorBalanca.TempoEspera != TemporizadorBalanca.TempoEspera)
                            {
                                return;
                            }

                            ValidaConfirmacao();
                        }
                        RetornarMensagens();
                        break;
                    case EnumTela.OperacaoComanda:
                        RetornarMensagens();
                        break;
                    case EnumTela.Finalizacao:

                        // In comanda mode, or in scale mode with no wait time, the view stays here
                        // asking for the weight to be removed, returning on each pass until the
                        // scale reads nothing. In scale mode with a zero wait, the initial view
                        // would otherwise confirm the leftover weight as a new sale at once.
                        if (ProdutoBalanca.QuantidadeProduto > 0)
                        {
                            if ((!ModoOperacaoComanda && TemporizadorBalanca.TempoEspera == 0) || ModoOperacaoComanda)
                            {
                                this.Dispatcher.Invoke(() =>
                                {
                                    TxtMensagemFinalizacao.Text = MensagensBalanca.MENSAGEM_REMOVER_PESO;
                                });
                                return;
                            }
                        }
                        this.Dispatcher.Invoke(() =>
                        {
                            TxtMensagemFinalizacao.Text = $"AGRADECEMOS A PREFERÊNCIA! VOLTE SEMPRE :)";
                        });
                        // The pauses run on the control thread, so the thank-you, print result and
                        // return messages stay up for about 1, 2 and 1 seconds. The print message
                        // appears only when ImprimePedido returns true.
                        Thread.Sleep(1000);
                        if (pedidoBalanca.ImprimePedido())
                        {
                            this.Dispatcher.Invoke(() =>
                            {
                                TxtMensagemFinalizacao.Text = MensagensBalanca.RETORNO_IMPRESSAO_SUCESSO;
                            });
                            Thread.Sleep(2000);
                        }
                        this.Dispatcher.Invoke(() =>
                        {
                            TxtMensagemFinalizacao.Text = $"ESTAMOS RETORNANDO PARA A TELA INICIAL";
                        });
                        Thread.Sleep(1000);
                        VisualizacaoTela(EnumTela.Inicial);
                        break;
                    default:
                        break;
                }
            }
            catch (ArgumentNullException ex)
            {
                Log.SalvarLogDia(MensagensBalanca.PREFIXO_LOG_THREAD, $"HOUVE UMA FALHA NA THREAD  - CONTROLE DE TELAS. Motivo: {ex.Message}");
            }
            catch (Exception ex)
            {
                Log.SalvarLogDia(MensagensBalanca.PREFIXO_LOG_THREAD, $"HOUVE UMA FALHA NA THREAD  - CONTROLE DE TELAS. Motivo: {ex.Message}");
            }
        }
        /// <summary>
        /// On the comanda view, weight on the scale switches to the scale view. In comanda mode, a
        /// comanda countdown at 0 (the same sum test as elsewhere) waits 1.5 seconds and runs
        /// ValidaConfirmacao. Both cases return true. Otherwise the first comanda hint is restored
        /// and false tells the caller no switch happened, so it can show the unstable-reading
        /// message.
        /// </summary>
        private bool ValidaPesoTelaComanda()
        {
            try
            {
                if (ProdutoBalanca.QuantidadeProduto > 0 && TelaAtiva == EnumTela.OperacaoComanda)
                {
                    VisualizacaoTela(EnumTela.OperacaoBalanca);
                    return true;
                }
                else if ((TemporizadorBalanca.TimerContagemComanda + TemporizadorBalanca.TempoEspera) == TemporizadorBalanca.TempoEspera && ModoOperacaoComanda)
                {
                    Thread.Sleep(1500);
                    ValidaConfirmacao();
                    return true;
                }

                this.Dispatcher.Invoke(() =>
                {
                    TxtMensagemClienteComanda1.Text = MensagensBalanca.COMANDA_INICIAL_1;


                });

                return false;
            }
            catch (Exception)
            {
                return false;
            }

        }
        /// <summary>
        /// Decides what happens when a wait ends. On the comanda view, an expired comanda countdown
        /// moves to the scale view when there is weight, or back to the initial view when not. On
        /// other views, and only while Processando is false, it sells. Scale mode needs the product
        /// weight to equal the last polled reading rounded to 3 decimals and creates a standalone
        /// order. Comanda mode needs an open order with a comanda; anything else returns to the
        /// initial view.
        /// </summary>
        private void ValidaConfirmacao()
        {
            try
            {
                switch (TelaAtiva)
                {
                    case EnumTela.OperacaoComanda:
                        if ((TemporizadorBalanca.TimerContagemComanda + TemporizadorBalanca.TempoEspera) == TemporizadorBalanca.TempoEspera)
                        {
                            if (ProdutoBalanca.QuantidadeProduto > 0)
                            {
                                VisualizacaoTela(EnumTela.OperacaoBalanca);
                            }
                            else
                            {
                                VisualizacaoTela(EnumTela.Inicial);
                            }

                        }
                        break;

                    default:
                        if (!Processando)
                        {
                            var peso = Converte.ToDecimal(OperacaoBalanca.QuantidadeProdBalanca, 3);
                            // Comparing with the polled reading confirms only a weight that has
                            // not changed since the product data was loaded. A product weight of
                            // 1,250 against a new reading of 1,300 falls to the last branch and
                            // returns to the initial view.
                            if (ProdutoBalanca.QuantidadeProduto > 0 && ModoOperacaoComanda == false && ProdutoBalanca.QuantidadeProduto == peso)
                            {
                                pedidoBalanca.PedidoAvulso();
                                // PedidoAvulso sets IdPedido. Zero is treated as failure, and the
                                // view stays where it is with a message.
                                if (pedidoBalanca.IdPedido == 0)
                                {
                                    this.Dispatcher.Invoke(() =>
                                    {
                                        TxtMensagemCliente.Text = $"NÃO FOI POSSIVEL INSERIR O PEDIDO -\nO NÚMERO DO PEDIDO ESTÁ ZERADO.";
                                    });

                                    return;
                                }
                                produtoBalanca.InserirProdutoBalanca(ProdutoBalanca.CodigoProduto, ProdutoBalanca.QuantidadeProduto, pedidoBalanca.IdPedido, ProdutoBalanca.Vendedor);
                                VisualizacaoTela(EnumTela.Finalizacao);
                            }
                            else if (ProdutoBalanca.QuantidadeProduto > 0 && ModoOperacaoComanda && pedidoBalanca.IdPedido > 0 && !string.IsNullOrWhiteSpace(pedidoBalanca.Comanda))
                            {
                                // After a failed insert, the item is not retried on later passes.
                                // The flag stays set until LimparDados or a weight change in
                                // ResetarTemporizador(0) clears it, so the error message stays
                                // visible.
                                if (FalhaGravarItem)
                                {
                                    return;
                                }

                                (bool suc, string msg) retItem = produtoBalanca.InserirProdutoBalanca(ProdutoBalanca.CodigoProduto, ProdutoBalanca.QuantidadeProduto, pedidoBalanca.IdPedido, ProdutoBalanca.Vendedor);
                                if (!retItem.suc)
                                {
                                    FalhaGravarItem = true;
                                    this.Dispatcher.Invoke(() =>
                                    {
                                        TxtMensagemCliente.Text = string.IsNullOrWhiteSpace(retItem.msg) ? MensagensBalanca.RETORNO_PEDIDO_INSERCAO : retItem.msg;
                                    });
                                    return;
                                }
                                FalhaGravarItem = false;
                                VisualizacaoTela(EnumTela.Finalizacao);
                            }
                            else
                            {
                                VisualizacaoTela(EnumTela.Inicial);
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one from the order or item calls, leaves the view as it
                // is and shows a generic insert error.
                this.Dispatcher.Invoke(() =>
                {
                    TxtMensagemCliente.Text = $"NÃO FOI POSSIVEL INSERIR O PEDIDO -\nO PROBLEMAS AO INSERIR UM NOVO PEDIDO.";
                });
            }
        }
        /// <summary>
        /// Reloads the full product data when the weight shown differs from the current product
        /// weight formatted to 3 decimals. A screen showing 0,500 while the product now weighs
        /// 0,750 triggers a reload, while a match does nothing. Without weight nothing happens.
        /// </summary>
        private void AtualizaDadosTelaBalanca(string xValPeso)
        {
            try
            {

                if (ProdutoBalanca.QuantidadeProduto > 0)
                {

                    if (Converte.ToDecimal(ProdutoBalanca.QuantidadeProduto, 3).ToString() != xValPeso)
                    {
                        CarregaDadosTela((int)TipoCarregaDados.CarregaDadosCompleto);
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Reads the weight text through the dispatcher, since the caller runs on the control
        /// thread. A failed read gives null, which never equals a formatted weight and so triggers
        /// a reload.
        /// </summary>
        private string RetornaValorPeso()
        {
            try
            {
                var xValPeso = string.Empty;
                this.Dispatcher.Invoke(() =>
                {
                    xValPeso = txtPesoProduto.Text;
                });
                return xValPeso;
            }
            catch (Exception)
            {
                return null;
            }

        }
        /// <summary>
        /// Routes status messages. A raised ProcessandoMensagem flag always goes to
        /// TrataRetornoBalanca. With no flag and a polled reading of 0, the initial view waits 3
        /// seconds and restores the mode message and the normal image, while other views go to
        /// TrataRetornoBalanca. A non-zero reading without the flag shows nothing here.
        /// </summary>
        private void RetornarMensagens()
        {
            try
            {

                if (OperacaoBalanca.ProcessandoMensagem)
                {
                    TrataRetornoBalanca();
                }
                else if (OperacaoBalanca.QuantidadeProdBalanca == 0)
                {
                    if (TelaAtiva == EnumTela.Inicial)
                    {
                        Thread.Sleep(3000);
                        if (ModoOperacaoComanda)
                        {
                            this.Dispatcher.Invoke(() =>
                            {
                                txtMensagemInicial.Text = MensagensBalanca.MODO_COMANDA;
                            });
                            CarregaDadosTela(101);

                        }
                        else
                        {
                            this.Dispatcher.Invoke(() =>
                            {
                                txtMensagemInicial.Text = MensagensBalanca.MODO_BALANCA;
                            });
                            CarregaDadosTela(101);

                        }
                    }
                    else
                    {
                        TrataRetornoBalanca();
                    }

                }
            }
            catch (Exception)
            {
            }

        }
        /// <summary>
        /// Shows the scale status for the current view from the RetornoBalanca flags. On the
        /// initial view, an empty or negative reading without problems restores the mode message
        /// after 2 seconds. Otherwise overweight, unstable and problem readings are checked in that
        /// order. Overweight or problems also show the error image after 3 or 5 seconds. Each sleep
        /// holds up the loop that called it.
        /// </summary>
        private void TrataRetornoBalanca()
        {
            try
            {
                switch (TelaAtiva)
                {
                    case EnumTela.Inicial:
                        if (ProdutoBalanca.QuantidadeProduto == 0 || RetornoBalanca.Negativa)
                        {
                            if (!RetornoBalanca.Problemas)
                            {
                                Thread.Sleep(2000);
                                if (ModoOperacaoComanda)
                                {
                                    this.Dispatcher.Invoke(() =>
                                    {
                                        txtMensagemInicial.Text = MensagensBalanca.MODO_COMANDA;
                                    });
                                    CarregaDadosTela(101);
                                    break;
                                }
                                else
                                {
                                    this.Dispatcher.Invoke(() =>
                                    {
                                        txtMensagemInicial.Text = MensagensBalanca.MODO_BALANCA;
                                    });
                                    CarregaDadosTela(101);
                                    break;
                                }
                            }
                        }

                        if (RetornoBalanca.Sobrepeso)
                        {
                            Thread.Sleep(3000);
                            this.Dispatcher.Invoke(() =>
                            {
                                txtMensagemInicial.Text = MensagensBalanca.BALANCA_LEITURA_SOBREPESO;
                            });
                            CarregaDadosTela(102);
                        }
                        else if (RetornoBalanca.Instavel)
                        {
                            this.Dispatcher.Invoke(() =>
                            {
                                txtMensagemInicial.Text = MensagensBalanca.BALANCA_LEITURA_INSTAVEL;

                            });
                        }
                        else if (RetornoBalanca.Problemas)
                        {
                            // Problem readings wait 5 seconds before the configuration message and
                            // the error image, the longest pause in this method.
                            Thread.Sleep(5000);
                            this.Dispatcher.Invoke(() =>
                            {
                                txtMensagemInicial.Text = MensagensBalanca.BALANCA_CONFIGURACAO;
                            });
                            CarregaDadosTela(102);
                        }
                        break;
                    case EnumTela.OperacaoBalanca:
                        // With weight on the scale, the customer message is refreshed after 2
                        // seconds. In comanda mode it depends on whether a comanda is open, unless
                        // an insert failure message has to stay. In scale mode the comanda panel
                        // is hidden.
                        if (ProdutoBalanca.QuantidadeProduto > 0)
                        {
                            Thread.Sleep(2000);
                            if (ModoOperacaoComanda)
                            {
                                if (!FalhaGravarItem)
                                {
                                    this.Dispatcher.Invoke(() =>
                                     {
                                         var msgOperacao = string.IsNullOrWhiteSpace(pedidoBalanca.Comanda) ? MensagensBalanca.MENSAGEM_CLIENTE_INICIAL_COMANDA : MensagensBalanca.MENSAGEM_CLIENTE_INICIAL_BALANCA;
                                         if (TxtMensagemCliente.Text != msgOperacao)
                                         { TxtMensagemCliente.Text = msgOperacao; }
                                     });
                                }
                            }
                            else
                            {
                                this.Dispatcher.Invoke(() =>
                                {
                                    ViewComanda.Visibility = Visibility.Hidden;
                                    TxtMensagemCliente.Text = MensagensBalanca.MENSAGEM_CLIENTE_INICIAL_BALANCA;
                                });
                            }
                        }
                        else if (RetornoBalanca.Zerada || ProdutoBalanca.QuantidadeProduto == 0 && !RetornoBalanca.Problemas)
                        {
                            this.Dispatcher.Invoke(() =>
                            {
                                CarregaDadosTela((int)TipoCarregaDados.CarregaDadosErro);
                                // The status is put in front of the box text left by the
                                // CarregaDadosTela call just before it on the same UI call.
                                TxtMensagemCliente.Text = $"SEM PESO SOBRE A BALANÇA\n{TxtMensagemCliente.Text}";

                            });


                        }
                        else if (RetornoBalanca.Sobrepeso)
                        {
                            this.Dispatcher.Invoke(() =>
                            {
                                CarregaDadosTela((int)TipoCarregaDados.CarregaDadosErro);
                                TxtMensagemCliente.Text = $"BALANÇA COM SOBREPESO\nVERIFIQUE O LIMITE DA BALANÇA E TENTE NOVAMENTE\n{TxtMensagemCliente.Text}";
                            });

                        }
                        else if (RetornoBalanca.Instavel)
                        {
                            this.Dispatcher.Invoke(() =>
                            {
                                CarregaDadosTela((int)TipoCarregaDados.CarregaDadosErro);
                                TxtMensagemCliente.Text = $"AGUARDANDO A BALANÇA ESTABILIZAR\n{TxtMensagemCliente.Text}";
                            });

                        }
                        else if (RetornoBalanca.Problemas)
                        {
                            this.Dispatcher.Invoke(() =>
                            {
                                CarregaDadosTela((int)TipoCarregaDados.CarregaDadosErro);
                                TxtMensagemCliente.Text = $"FALHA NA LEITURA DO PESO NA BALANÇA. VERIFIQUE SE A BALANÇA ESTA CONECTADA CORRETAMENTE OU ENTRE EM CONTATO COM O SUPORTE\n{TxtMensagemCliente.Text}";
                            });
                        }
                        break;
                    case EnumTela.OperacaoComanda:
                        // Called first so weight or an expired comanda countdown can leave the
                        // comanda view before any status message is written.
                        ValidaPesoTelaComanda();
                        if (RetornoBalanca.Sobrepeso)
                        {
                            this.Dispatcher.Invoke(() =>
                            {
                                TxtMensagemClienteComanda1.Text = MensagensBalanca.BALANCA_LEITURA_SOBREPESO;
                            });
                        }
                        else if (RetornoBalanca.Instavel)
                        {
                            if (!ValidaPesoTelaComanda())
                            {
                                this.Dispatcher.Invoke(() =>
                                {
                                    TxtMensagemClienteComanda1.Text = MensagensBalanca.BALANCA_LEITURA_INSTAVEL;
                                });
                            }
                        }
                        else if (RetornoBalanca.Problemas)
                        {
                            this.Dispatcher.Invoke(() =>
                            {
                                TxtMensagemClienteComanda1.Text = MensagensBalanca.BALANCA_CONFIGURACAO;
                            });
                        }
                        break;
                    case EnumTela.Finalizacao:
                        break;
                    default:
                        break;

                }
            }
            catch (Exception ex)
            {
                Log.SalvarLogDia(MensagensBalanca.PREFIXO_LOG, $"Falha ao Retornar e Tratar Mensagens - Motivo: {ex.Message}");
            }
        }
        /// <summary>
        /// Countdown loop run on its own thread; each pass takes the mutex and looks at the view.
        /// On the scale view it restarts TimerContagem from the wait time when asked to. It then
        /// refreshes the messages or waiting display and counts down by one while above 0. The
        /// comanda view does the same for TimerContagemComanda, but only while the scale is empty.
        /// With a one-second interval and a wait of 30, a count reaches 0 after about 30 passes.
        /// </summary>
        private void Temporizador()
        {
            var tempo = ControllerAtendimentoBalancaThreads.TimeThreadControllerTemporizador;
            try
            {
                const int v = 0;
                int p = v;
                while (IsActiveThreadTemporizador == true)
                {


                    mutex.WaitOne();

                    switch (TelaAtiva)
                    {
                        case EnumTela.OperacaoBalanca:
                            Console.WriteLine($"IsActiveThreadTemporizador|Tela 10: {p}");
                            // ResetarContador is raised by ResetarTemporizador when weight appears
                            // or disappears. It is consumed here so the count restarts once per
                            // change.
                            if (TemporizadorBalanca.ResetarContador == true)
                            {
                                TemporizadorBalanca.ResetarContador = false;
                                Console.WriteLine($"IsActiveThreadTemporizador|ResetarContador|TemporizadorBalanca.TimerContagem: {TemporizadorBalanca.TimerContagem}");
                                TemporizadorBalanca.TimerContagem = TemporizadorBalanca.TempoEspera;
                            }
                            Console.WriteLine($"IsActiveThreadTemporizador|TemporizadorBalanca.TimerContagem: {TemporizadorBalanca.TimerContagem}");
                            if (ProdutoBalanca.QuantidadeProduto == 0)
                            {
                                RetornarMensagens();
                            }
                            else
                            {
                                CarregaDadosTela((int)TipoCarregaDados.CarregaDadosAguardando);
                            }

                            // Processando is released and TimerStart raised only on a tick with
                            // time left. ValidaConfirmacao can therefore sell, and
                            // CarregaDadosTela show the count, only after the first tick of a new
                            // view.
                            if (TemporizadorBalanca.TimerContagem > 0)
                            {
                                Processando = false;
                                TimerStart = true;
                                TemporizadorBalanca.TimerContagem--;
                            }
                            Thread.Sleep(tempo);
                            break;
                        case EnumTela.OperacaoComanda:

                            // The comanda countdown runs only while the scale is empty; once
                            // weight appears, ValidaPesoTelaComanda moves to the scale view
                            // instead.
                            if (ProdutoBalanca.QuantidadeProduto <= 0)
                            {


                                Console.WriteLine($"IsActiveThreadTemporizador|Tela 11: {p}");
                                if (TemporizadorBalanca.ResetarContador == true)
                                {
                                    TemporizadorBalanca.ResetarContador = false;
                                    Console.WriteLine($"IsActiveThreadTemporizador|ResetarContador|TemporizadorBalanca.TimerContagemComanda: {TemporizadorBalanca.TimerContagemComanda}");
                                    TemporizadorBalanca.TimerContagem = TemporizadorBalanca.TempoEspera;
                                }
                                Console.WriteLine($"IsActiveThreadTemporizador|TemporizadorBalanca.TimerContagemComanda: {TemporizadorBalanca.TimerContagemComanda}");
                                CarregaDadosTela(3);
                                if (TemporizadorBalanca.TimerContagemComanda > 0)
                                {
                                    Processando = false;
                                    TimerStart = true;
                                    TemporizadorBalanca.TimerContagemComanda--;
                                }
                                Thread.Sleep(tempo);
                            }
                            break;
                    }
                    mutex.ReleaseMutex();
                }
            }
            catch (Exception ex)
            {

            }
            finally
            {
                // When the loop ends, both counters are clamped so they are never left below 0.
                if (TemporizadorBalanca.TimerContagemComanda < 0)
                    TemporizadorBalanca.TimerContagemComanda = 0;
                if (TemporizadorBalanca.TimerContagem < 0)
                    TemporizadorBalanca.TimerContagem = 0;
            }
        }
        /// <summary>
        /// Detects weight changes for the countdowns. Option 0, for the scale view, compares the
        /// polled reading with RetornoBalanca.ComValor, the presence it last recorded. When weight
        /// is removed or placed, it hides the timer, shows the processing message, blocks selling
        /// and clears the insert failure. It then pauses 2 seconds, records the new presence and
        /// asks the countdown to restart; with no change it just shows the timer again.
        /// </summary>
        private void ResetarTemporizador(int xTipo)
        {
            try
            {
                switch (xTipo)
                {
                    case 0:
                        if (OperacaoBalanca.QuantidadeProdBalanca <= 0 && RetornoBalanca.ComValor)
                        {
                            this.Dispatcher.Invoke(() =>
                            {
                                TxtTimer.Visibility = Visibility.Hidden;
                                TxtTimer.Text = string.Empty;
                                TxtMensagemCliente.Text = MensagensBalanca.BALANCA_PROCESSAMENTO;
                            });
                            Processando = true;
                            TimerStart = false;
                            FalhaGravarItem = false;
                            Thread.Sleep(2000);
                            RetornoBalanca.ComValor = false;
                            TemporizadorBalanca.ResetarContador = true;

                        }
                        else if (OperacaoBalanca.QuantidadeProdBalanca > 0 && !RetornoBalanca.ComValor)
                        {
                            this.Dispatcher.Invoke(() =>
                            {
                                TxtTimer.Text = string.Empty;
                                TxtTimer.Visibility = Visibility.Hidden;
                                TxtMensagemCliente.Text = MensagensBalanca.BALANCA_PROCESSAMENTO;
                            });
                            Processando = true;
                            TimerStart = false;
                            FalhaGravarItem = false;
                            Thread.Sleep(2000);
                            RetornoBalanca.ComValor = true;
                            TemporizadorBalanca.ResetarContador = true;

                        }
                        else
                        {
                            this.Dispatcher.Invoke(() =>
                            {
                                TxtTimer.Visibility = Visibility.Visible;
                                TxtMensagemCliente.Visibility = Visibility.Visible;
                            });

                        }
                        break;
                    // Option 1, for the comanda view. An unstable, overweight or problem reading
                    // that is not a zero reading restarts the comanda count after 2 seconds, once,
                    // guarded by ResetarContadorComandas. A later clean zero reading clears that
                    // guard and hides the comanda timer text, and any other state shows the
                    // comanda timer.
                    case 1:
                        if (RetornoBalanca.Instavel || RetornoBalanca.Sobrepeso || RetornoBalanca.Problemas)
                        {
                            if (!RetornoBalanca.Zerada && !TemporizadorBalanca.ResetarContadorComandas)
                            {
                                this.Dispatcher.Invoke(() =>
                                {
                                    TxtTimerComanda.Visibility = Visibility.Hidden;
                                });
                                Processando = true;
                                TimerStart = false;

                                Thread.Sleep(2000);
                                TemporizadorBalanca.TimerContagemComanda = TemporizadorBalanca.TempoEspera;
                                RetornoBalanca.Zerada = false;
                                TemporizadorBalanca.ResetarContador = true;
                                TemporizadorBalanca.ResetarContadorComandas = true;
                                break;
                            }
                        }
                        if (!RetornoBalanca.Instavel && !RetornoBalanca.Negativa && !RetornoBalanca.Sobrepeso && !RetornoBalanca.Problemas && RetornoBalanca.Zerada && TemporizadorBalanca.ResetarContadorComandas)
                        {
                            this.Dispatcher.Invoke(() =>
                            {
                                TxtTimerComanda.Text = string.Empty;
                                TxtTimerComanda.Visibility = Visibility.Hidden;
                            });
                            Processando = true;
                            TimerStart = false;
                            RetornoBalanca.Zerada = true;
                            TemporizadorBalanca.ResetarContador = true;
                            TemporizadorBalanca.ResetarContadorComandas = false;
                        }
                        else
                        {
                            this.Dispatcher.Invoke(() =>
                            {
                                TxtTimerComanda.Visibility = Visibility.Visible;
                            });
                        }
                        break;
                    default:
                        break;
                }


            }
            catch (Exception ex)
            {

            }

        }
        /// <summary>
        /// Pads a comanda number with leading zeros to three digits, so 7 becomes 007 and 1234
        /// stays 1234. A null argument lands in the catch and returns null.
        /// </summary>
        private string FormataComanda(string xTexto)
        {
            try
            {
                xTexto = xTexto.PadLeft(3, '0');
                return xTexto;
            }
            catch (Exception)
            {
                return null;
            }

        }
        private void MostrarTecladoVirtual(bool? xExibir)
        {
        }
        /// <summary>
        /// Shows the current time as HH:mm:ss on both the scale and the comanda views.
        /// </summary>
        private void TmrRelogioTelaBalanca_Tick(object sender, EventArgs e)
        {
            try
            {
                this.Dispatcher.Invoke(() =>
                {
                    txtDataHora.Text = $"{DateTime.Now:HH:mm:ss}";
                    txtDataHoraCom.Text = $"{DateTime.Now:HH:mm:ss}";
                });

            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Uses a DispatcherTimer with a one-second interval, whose Tick runs on the UI thread. The
        /// handler is called once directly so the clock is filled before the first tick.
        /// </summary>
        private void CarregaRelogioTela()
        {
            try
            {
                DispatcherTimer tmrRelogioTelaBalanca = new DispatcherTimer();
                tmrRelogioTelaBalanca.Tick += TmrRelogioTelaBalanca_Tick;
                tmrRelogioTelaBalanca.Interval = new TimeSpan(0, 0, 0, 1);
                tmrRelogioTelaBalanca.Start();
                TmrRelogioTelaBalanca_Tick(null, null);
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Fills or toggles parts of the screen by a numeric option; failures are rethrown to the
        /// caller. 0 looks up the product with the current weight and shows description, price,
        /// weight, total and comanda number. 1 shows the cancellation message with zeroed totals,
        /// and 2 and 3 update the scale and comanda countdowns after checking for weight changes.
        /// 50 sets the comanda hints, 99 fills the finalization panel and 100 shows the comanda
        /// image. 101 and 102 switch between the weight bar and the error image.
        /// </summary>
        private void CarregaDadosTela(int xTipo)
        {
            try
            {
                switch (xTipo)
                {
                    case 0:
                        produtoBalanca.ConsultarProdutoBalanca(ProdutoBalanca.CodigoProduto, ProdutoBalanca.QuantidadeProduto);
                        this.Dispatcher.Invoke(() =>
                        {
                            TxtDescricaoProduto.Text = $"{ProdutoBalanca.DescricaoProduto}";
                            TxtValorProduto.Text = $"{ProdutoBalanca.ValorProduto}";
                            txtPesoProduto.Text = $"{Converte.ToDecimal(ProdutoBalanca.QuantidadeProduto, 3).ToString()}";
                            txtValorTotalProduto.Text = $"{Converte.ToDecimal(ProdutoBalanca.ValorTotalProduto, 2).ToString()}";
                            // The comanda is shown without its prefix, padded to three digits.
                            // With the prefix C, comanda C7 appears as 007 and an empty comanda as
                            // 000, the value OperaTelaBalanca treats as no comanda on screen.
                            TxtNumComanda.Text = $"{pedidoBalanca.Comanda.ToString().Replace(Configuracoes.PrefixoComanda, string.Empty).PadLeft(3, '0')}";
                            CarregaDadosTela((int)TipoCarregaDados.CarregaDadosAguardando);
                        });

                        break;
                    case 1:
                        if (TemporizadorBalanca.TimerContagem <= 0)
                        {
                            TemporizadorBalanca.TimerContagem = 0;
                        }
                        CarregaDadosTela((int)TipoCarregaDados.CarregaDadosAguardando);
                        // The cancellation notice takes the number currently shown in TxtTimer, so
                        // it reports the last countdown value displayed.
                        TxtMensagemCliente.Text = $"O ATENDIMENTO SERÁ CANCELADO EM {TxtTimer.Text} SEGUNDOS";
                        txtValorTotalProduto.Text = $"0,00";
                        txtPesoProduto.Text = $"0,000";
                        break;
                    case 2:
                        ResetarTemporizador(0);
                        if (TemporizadorBalanca.TimerContagem <= 0)
                        {
                            TemporizadorBalanca.TimerContagem = 0;
                        }

                        // The countdown is shown only when no restart is pending and a view has
                        // turned TimerStart on. While ResetarTemporizador handles a weight change,
                        // the timer stays hidden.
                        if (TemporizadorBalanca.ResetarContador == false && TimerStart)
                        {
                            TimerStart = true;
                            this.Dispatcher.Invoke(() =>
                            {
                                TxtMensagemCliente.Visibility = Visibility.Visible;
                                TxtTimer.Visibility = Visibility.Visible;
                                TxtTimer.Text = TemporizadorBalanca.TimerContagem.ToString();
                            });

                        }
                        break;
                    case 3:

                        ResetarTemporizador(1);
                        if (TemporizadorBalanca.TimerContagemComanda <= 0)
                        {
                            TemporizadorBalanca.TimerContagemComanda = 0;
                        }
                        if (TemporizadorBalanca.ResetarContador == false && TimerStart)
                        {
                            TimerStart = true;
                            this.Dispatcher.Invoke(() =>
                            {
                                TxtTimerComanda.Visibility = Visibility.Visible;

                                TxtTimerComanda.Text = TemporizadorBalanca.TimerContagemComanda.ToString();
                            });




                        }
                        break;
                    case 50:
                        this.Dispatcher.Invoke(() =>
                        {
                            TxtMensagemClienteComanda1.Text = MensagensBalanca.COMANDA_INICIAL_1;
                            TxtMensagemClienteComanda2.Text = MensagensBalanca.COMANDA_INICIAL_2;
                            CarregaDadosTela(100);
                        });
                        break;
                    case 99:
                        // A comanda sale shows the comanda number on the finalization view; a
                        // standalone order shows its id and puts the placeholder back in TxtDados.
                        if (!string.IsNullOrWhiteSpace(pedidoBalanca.Comanda) && ModoOperacaoComanda)
                        {
                            this.Dispatcher.Invoke(() =>
                            {
                                txtComandaFinalizado.Text = $"{pedidoBalanca.Comanda.Replace(Configuracoes.PrefixoComanda, string.Empty).PadLeft(3, '0')}";
                                GridFinalizacaoComanda.Visibility = Visibility.Visible;
                                GridFinalizacaoPedido.Visibility = Visibility.Hidden;
                            });
                        }
                        else
                        {
                            this.Dispatcher.Invoke(() =>
                            {
                                txtPedidoFinalizado.Text = $"{pedidoBalanca.IdPedido}";
                                GridFinalizacaoComanda.Visibility = Visibility.Hidden;
                                GridFinalizacaoPedido.Visibility = Visibility.Visible;
                                TxtDados.Text = MensagensBalanca.COMANDA_VAZIA;
                            });
                        }

                        break;
                    case 100:
                        if (ModoOperacaoComanda)
                        {
                            this.Dispatcher.Invoke(() =>
                            {
                                imgComandaPedido.Visibility = Visibility.Visible;
                            });
                        }
                        else
                        {
                            this.Dispatcher.Invoke(() =>
                            {
                                imgComandaPedido.Visibility = Visibility.Visible;
                            });
                        }
                        break;
                    case 101:
                        this.Dispatcher.Invoke(() =>
                        {
                            ImgPesoBar.Visibility = Visibility.Visible;
                            ImgInicialErro.Visibility = Visibility.Hidden;
                        });
                        break;
                    case 102:
                        this.Dispatcher.Invoke(() =>
                        {
                            ImgPesoBar.Visibility = Visibility.Hidden;
                            ImgInicialErro.Visibility = Visibility.Visible;
                        });
                        break;

                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        /// <summary>
        /// The one place where the view changes. Both counters restart from the wait time before
        /// the switch, so every view begins with a full countdown. The initial view clears data and
        /// then awaits the product check; because the method is async void, callers do not wait for
        /// that check. The scale and comanda views set Processando so nothing is sold before the
        /// first countdown tick. Finalization fills the result panel, and focus then returns to
        /// TxtDados.
        /// </summary>
        private async void VisualizacaoTela(EnumTela xTpVisu)
        {
            try
            {
                TemporizadorBalanca.TimerContagem = TemporizadorBalanca.TempoEspera;
                TemporizadorBalanca.TimerContagemComanda = TemporizadorBalanca.TempoEspera;
                switch (xTpVisu)
                {
                    case EnumTela.Inicial:
                        TelaAtiva = EnumTela.Inicial;
                        TimerStart = false;
                        this.Dispatcher.Invoke(() =>
                        {
                            CarregaDadosTela(100);
                            GridInicialTerminalBalanca.Visibility = Visibility.Visible;
                            GridOperacaoTerminalBalanca.Visibility = Visibility.Hidden;
                            GridFinalizacaoTerminalBalanca.Visibility = Visibility.Hidden;
                            CarregaDadosTela(101);
                        });
                        LimparDados();
                        await ConsultaStatusProduto();
                        break;
                    case EnumTela.OperacaoBalanca:
                        TelaAtiva = EnumTela.OperacaoBalanca;
                        TimerStart = true;
                        CarregaDadosTela((int)TipoCarregaDados.CarregaDadosCompleto);
                        TemporizadorBalanca.ResetarContador = false;
                        this.Dispatcher.Invoke(() =>
                        {
                            TxtDados.Text = string.Empty;
                            GridInicialTerminalBalanca.Visibility = Visibility.Hidden;
                            GridOperacaoTerminalBalanca.Visibility = Visibility.Visible;
                            GridFinalizacaoTerminalBalanca.Visibility = Visibility.Hidden;
                            GridTerminalBalanca.Visibility = Visibility.Visible;
                            GridComandaTerminalBalanca.Visibility = Visibility.Hidden;
                            // In comanda mode the comanda panel is hidden when no comanda is open.
                            // Otherwise it is shown, including in scale mode, where
                            // TrataRetornoBalanca later hides it.
                            if (string.IsNullOrEmpty(pedidoBalanca.Comanda) && ModoOperacaoComanda)
                            {
                                ViewComanda.Visibility = Visibility.Hidden;
                            }
                            else
                            {
                                ViewComanda.Visibility = Visibility.Visible;
                            }
                        });
                        Processando = true;
                        break;
                    case EnumTela.OperacaoComanda:
                        TelaAtiva = EnumTela.OperacaoComanda;
                        TimerStart = true;
                        TemporizadorBalanca.ResetarContador = false;
                        TemporizadorBalanca.ResetarContadorComandas = false;
                        this.Dispatcher.Invoke(() =>
                        {
                            GridInicialTerminalBalanca.Visibility = Visibility.Hidden;
                            GridOperacaoTerminalBalanca.Visibility = Visibility.Visible;
                            GridFinalizacaoTerminalBalanca.Visibility = Visibility.Hidden;
                            GridTerminalBalanca.Visibility = Visibility.Hidden;
                            GridComandaTerminalBalanca.Visibility = Visibility.Visible;
                            ViewComanda.Visibility = Visibility.Visible;
                        });
                        CarregaDadosTela(50);
                        Processando = true;
                        break;
                    case EnumTela.Finalizacao:
                        // Processando is set before the view flag changes, so a ValidaConfirmacao
                        // pass that sees the new view cannot insert the item again.
                        Processando = true;
                        TelaAtiva = EnumTela.Finalizacao;
                        TimerStart = false;
                        this.Dispatcher.Invoke(() =>
                        {
                            GridInicialTerminalBalanca.Visibility = Visibility.Hidden;
                            GridOperacaoTerminalBalanca.Visibility = Visibility.Hidden;
                            GridFinalizacaoTerminalBalanca.Visibility = Visibility.Visible;
                        });
                        CarregaDadosTela(99);
                        break;
                    default:
                        break;
                }
                this.Dispatcher.Invoke(() =>
                {
                    TxtDados.Focus();
                });

            }
            catch (Exception ex)
            {
                Log.SalvarLogDia(MensagensBalanca.PREFIXO_LOG, $"CONTROLE DE VISUALIZAÇÃO DE TELAS FALHOU. MOTIVO: {ex.Message}");
            }
        }
        #endregion

        #endregion

        #endregion
    }
}
