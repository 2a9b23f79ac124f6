/*
 * Lets a touch terminal operator type an order-card ("comanda") number and bind it to an order on
 * the terminal server. Digits come in from the on-screen buttons or the physical keyboard, and
 * Registro_TratarFuncaoTeclado collects them in TxtComanda. TxtComanda.Tag tells the code whether
 * the box shows real digits or the placeholder. Confirming runs Registro_LocalizarComanda, which
 * normalizes the number, queries the server, then creates an order or re-links one. The result
 * goes to the host through onRegistro_ComandaInserida, with 0 meaning the operator backed out.
 */
using static TelriZo.TerminalClient.Wpf.Mensagem;
using TelriZo.TerminalClient.Wpf.Code;
using Zenlenex_Framework.Util;
using Zenlenex_Framework.WPF.Toolkit;
using System;
using System.Data;
using System.ServiceModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TelriZo.TerminalClient.Wpf.Controls
{
    /// <summary>
    /// Interação lógica para ComandaPreVenda.xam
    /// </summary>
    public partial class ComandaPreVenda : UserControl
    {
        /// <summary>
        /// Replaced by a new SoundPlayer over the embedded click sound on every confirm, keypad or
        /// back press; the field only keeps the latest one.
        /// </summary>
        System.Media.SoundPlayer player;

        #region Propriedades

        /// <summary>
        /// Handlers get the order id the host should continue with (0 on cancel or Escape) and
        /// SeguirFluxo passed through unchanged.
        /// </summary>
        public delegate void Registro_ComandaInserida(int xIdPedido, bool xSeguirFluxo);
        public event Registro_ComandaInserida onRegistro_ComandaInserida;
        
        /// <summary>
        /// 0 means no order is open, so a free card number creates a new order; any other value
        /// makes a free card number get linked to this order instead.
        /// </summary>
        public int IdPedido { get; set; }

        /// <summary>
        /// Never read here except to forward it to onRegistro_ComandaInserida.
        /// </summary>
        public bool SeguirFluxo { get; set; }

        /// <summary>
        /// Restores the placeholder state; the empty Tag makes the next key press wipe the
        /// placeholder text before appending.
        /// </summary>
        public void Registro_Limpar()
        {
            TxtComanda.Text = "Informe a Comanda";
            TxtComanda.Padding = new Thickness(0, 0, 80, 0);
            TxtComanda.FontSize = 32;
            TxtComanda.Tag = string.Empty;
            TxtComanda.TextWrapping = TextWrapping.NoWrap;

            TxtPasseComanda.Text = "Vincular Comanda";
            TxtComanda.Focus();
        }

        private void Registro_LocalizarComanda()
        {
            // The loading overlay is shown before validation, so every exit below, including the
            // catch, hides it again.
            Configuracoes.MostrarCarregando("Buscando Comanda", "Localizando as Informações para vincular ao Pedido", null, false, null);

            try
            {
                // The placeholder text counts as no input, because the box holds it whenever
                // nothing has been typed.
                if (TxtComanda.Text.Length == 0 || TxtComanda.Text == "Informe a Comanda")
                {
                    Configuracoes.OcultarCarregando();
                    Configuracoes.MostrarMensagem("Confrimar Comanda", "Informe a Comanda para Prosseguir", TpMensagem.Pergunta, new string[] { "OK" }, "OK", Window.GetWindow(this), true, true);

                    return;
                }

                // A fresh proxy is built for each lookup against Configuracoes.TerminalServer,
                // with one-hour send and receive timeouts and message and buffer limits of
                // int.MaxValue.
                BasicHttpBinding binding = new BasicHttpBinding();
                binding.SendTimeout = new TimeSpan(1, 0, 0);
                binding.ReceiveTimeout = new TimeSpan(1, 0, 0);
                binding.MaxReceivedMessageSize = 2147483647;
                binding.MaxBufferSize = 2147483647;
                EndpointAddress endpoint = new EndpointAddress(Configuracoes.TerminalServer);
                TelriZo.TerminalClient.Wpf.wsTerminalServer.TerminalClient proxyTemp = new TelriZo.TerminalClient.Wpf.wsTerminalServer.TerminalClient(binding, endpoint);

                string _msg = string.Empty;
                int _status = 0;
               
                string comanda = TxtComanda.Text;
                // Adds the prefix when the typed text lacks it, so the strip-and-pad step below
                // gets the same input either way.
                if (comanda.IndexOf(Configuracoes.PrefixoComanda) == -1)
                {
                    comanda = Configuracoes.PrefixoComanda + comanda;
                }

               

                // Rebuilds the number as upper-case prefix plus a three-digit zero-padded integer;
                // if the stripped remainder converts to 7, prefix P gives "P007", while 1234 stays
                // "P1234".
                comanda = Configuracoes.PrefixoComanda.ToUpper() + Converte.CInt(clUtil.RemoverPrefixoComanda(comanda, Configuracoes.PrefixoComanda.ToUpper())).ToString("000").ToUpper();

                // Throughout this method the server reports failure with status 1 and a message in
                // _msg.
                DataTable _dtPedidos = proxyTemp.LocalizarTodosPedidos(out _msg, out _status,  Configuracoes.Usuario, 0, comanda, "", "", 0);

                if (_status == 1)
                {
                    Configuracoes.OcultarCarregando();
                    Configuracoes.MostrarMensagem("Confirmar Comanda", _msg, TpMensagem.Erro, new string[] { "OK" }, "OK", Window.GetWindow(this), true, true);
                    return;
                }
                //Se não possui nenhum pedido com essa comanda cria-se um novo
                if (_dtPedidos == null || _dtPedidos.Rows.Count == 0)
                {
                    if (IdPedido == 0)
                    {
                        // Creates a new order that carries the normalized card number and the
                        // cover-charge setting.
                        int _idPedido = proxyTemp.PedidoSalvarV2(out _msg, out _status, Configuracoes.Usuario, Converte.CString(comanda), Configuracoes.CobrarCouvertGarcon);

                        if (_status == 0)
                        {
                            // The host is told and the method returns only when the save returned
                            // status 0 and a handler is attached; otherwise control falls to the
                            // status check and reset at the end.
                            if (onRegistro_ComandaInserida != null)
                            {
                                onRegistro_ComandaInserida.Invoke(_idPedido, SeguirFluxo);

                                Configuracoes.OcultarCarregando();

                                return;
                            }
                        }
                    }
                    else
                    {
                        //verificar comanda antiga do pedido e pedir confirmação.
                        DataTable _pedido = proxyTemp.LocalizarPedido(out _msg, out _status, Configuracoes.Usuario, IdPedido);

                        // Reads the card number the open order already has, to compare it with the
                        // normalized one.
                        string comandaAnterior = _pedido.Rows[0]["ped_nroComanda"].ToString();
                        if (comandaAnterior != comanda)
                        {
                            // The || short-circuits, so an order with no card number is linked
                            // without a question; otherwise only an explicit "Sim" replaces the
                            // old number, and "Não" is the default.
                            if (comandaAnterior.Length == 0 || Configuracoes.MostrarMensagem("Confirmar Comanda", "O Pedido " + IdPedido + " já possui a Comanda '" + comandaAnterior + "' vinculada. Deseja substituir a pela Comanda '" + comanda + "'?", TpMensagem.Pergunta, new string[] { "Sim", "Não" }, "Não", Window.GetWindow(this), true, true) == "Sim")
                            {
                                int _idPedido = proxyTemp.PedidoSalvarComanda(out _msg, out _status, Configuracoes.Usuario, IdPedido, comanda);

                                if (_status == 0)
                                {
                                    if (onRegistro_ComandaInserida != null)
                                    {
                                        onRegistro_ComandaInserida.Invoke(_idPedido, SeguirFluxo);

                                        Configuracoes.OcultarCarregando();

                                        return;
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // The card is already in use. With no open order, the first matching order's
                    // id goes to the host to load; with an order open, nothing is linked.
                    if (IdPedido == 0)
                    {
                        if (onRegistro_ComandaInserida != null)
                        {
                            onRegistro_ComandaInserida.Invoke(Converte.CInt(_dtPedidos.Rows[0]["ped_idPedido"]), SeguirFluxo);
                        }
                    }
                    else
                    {
                        string _retorno = "Não";

                        // The dialog has no owner window and repeats for as long as the answer is
                        // "Não"; any other answer ends the loop and the box is reset below.
                        while ("Não".Equals(_retorno))
                        {
                            _retorno = Configuracoes.MostrarMensagem("Confirmar Comanda", "A Comanda " + comanda + " já está vinculada ao pedido Comanda, carregue o pedido.\n\nDeseja Continuar?", TpMensagem.Pergunta, new string[] { "Sim", "Não" }, "Não", null, true, true);
                        }
                    }
                }

                // Reached only by paths that did not return early, so a failed save still shows
                // the server message here.
                if (_status == 1)
                {
                    Configuracoes.MostrarMensagem("Confirmar Comanda", _msg, TpMensagem.Erro, new string[] { "OK" }, "OK", Window.GetWindow(this), true, true);
                }

                // Every path that reaches here resets the box, including a successful hand-over of
                // an existing order.
                Registro_Limpar();

                Configuracoes.OcultarCarregando();
            }
            catch (Exception)
            {
                // Any exception, including a communication failure, ends in this one generic
                // message.
                Configuracoes.OcultarCarregando();

                Configuracoes.MostrarMensagem("Confirmar Comanda", "Não foi possível realizar a pesquisa de Comanda", TpMensagem.Erro, new string[] { "OK" }, "OK", Window.GetWindow(this), true, true);
            }
        }
        #endregion
        #region Eventos

        //Construtor da tela
        public ComandaPreVenda()
        {
            InitializeComponent();
            
            // Focusing the box opens the virtual keyboard, and the icons get their colours when
            // loaded.
            TxtComanda.GotFocus +=Configuracoes.onAbrirTecladoVirtual;
            Configuracoes.Cor_Terminal.InicializarCores(this, null);
            this.ImgVoltar.Loaded += Configuracoes.Cor_Terminal.ImageTerciaria_Loaded;
            this.ImgSucesso.Loaded += Configuracoes.Cor_Terminal.ImageTerciaria_Loaded;

            this.ImgBack.Loaded += Configuracoes.Cor_Terminal.ImagePreto_Loaded;
        }

        private void sfButton_Click(object sender, RoutedEventArgs e)
        {
            // Expects the button content to be a Grid whose first two children are TextBlocks, and
            // the first one to have a Tag; otherwise the casts or ToString throw before the lookup
            // runs.
            Grid _sf = (Grid)((Button)sender).Content;
            string _cod = ((TextBlock)_sf.Children[0]).Tag.ToString();
            string _cocaLight = ((TextBlock)_sf.Children[1]).Text.ToString();
            Registro_LocalizarComanda();
        }

        private void BtnCancelarTela_Click(object sender, RoutedEventArgs e)
        {

            if(onRegistro_ComandaInserida!=null)
            {
                // 0 tells the host the operator cancelled without choosing an order.
                onRegistro_ComandaInserida.Invoke(0, SeguirFluxo);
            }
         

        }
        #endregion

        public void Control_KeyDown(object sender, KeyEventArgs e)
        {


            // Enter confirms exactly like the on-screen button, click sound included.
            if (e.Key == Key.Return)
            {

                BtnConfirmar_Click(null, null);
                return;
            }
           else if (e.Key== Key.Escape)
            {
                if (this.onRegistro_ComandaInserida!= null)
                {

                    this.onRegistro_ComandaInserida(0, SeguirFluxo);
                }
                return;
            }
            else if(e.Key == Key.Back)
            {
                  // Backspace edits the box text through the same conversion helper and is marked
                  // handled so the focused box does not delete a second character.
                  this.TxtComanda.Text = Configuracoes.RetornaStringControle(this.TxtComanda.Text, e, false, false);
                  e.Handled = true;
                 return;
            }


            // Turns any other key into its text; an empty result is ignored by the handler and
            // leaves the key unhandled.
            string _valor = Configuracoes.RetornaStringControle("", e, false, false);
                

            Registro_TratarFuncaoTeclado(_valor);
            // The focused box would take the key as well.
            e.Handled = _valor.Length > 0;


           

          
        }

        private void BtnConfirmar_Click(object sender, RoutedEventArgs e)
        {

            // The click sound is read from an embedded resource on every press and plays before
            // the server lookup starts.
            var myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            string resourceName = "TelriZo.TerminalClient.Wpf.Sons.Botao.wav";


            var myStream = myAssembly.GetManifestResourceStream(resourceName);

            player = new System.Media.SoundPlayer(myStream);
            player.Play();

            Registro_LocalizarComanda();
        }

        private void btnCalc_Click(object sender, RoutedEventArgs e)
        {
            var myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            string resourceName = "TelriZo.TerminalClient.Wpf.Sons.Botao.wav";

            var myStream = myAssembly.GetManifestResourceStream(resourceName);

            player = new System.Media.SoundPlayer(myStream);
            player.Play();


            // The keypad button's caption is the key itself, such as "5" or "←".
            string _valor = (sender as Button).Content.ToString();

            Registro_TratarFuncaoTeclado(_valor);
        }

        private void Registro_TratarFuncaoTeclado(string xFuncao)
        {
            // An empty string returns at once, so unmapped keys do not clear the placeholder.
            if (xFuncao.Length == 0)
            {
                return;
            }

            // An empty Tag means the placeholder is showing, so it is erased before the first
            // digit is appended.
            if (string.IsNullOrEmpty(Converte.CString(this.TxtComanda.Tag)))
            {
                this.TxtComanda.Text = "";
            }
            switch (xFuncao.ToUpper())
            {
                case "0":
                    this.TxtComanda.Text += "0";
                    break;
                case "1":
                    this.TxtComanda.Text += "1";
                    break;
                case "2":

                    this.TxtComanda.Text += "2";
                    break;
                case "3":

                    this.TxtComanda.Text += "3";
                    break;
                case "4":
                    this.TxtComanda.Text += "4";
                    break;
                case "5":

                    this.TxtComanda.Text += "5";
                    break;
                case "6":
                    this.TxtComanda.Text += "6";
                    break;
                case "7":

                    this.TxtComanda.Text += "7";
                    break;
                case "8":

                    this.TxtComanda.Text += "8";
                    break;
                case "9":

                    this.TxtComanda.Text += "9";
                    break;
                // "←" removes the last character and does nothing when the text is already empty.
                case "←":
                    if (this.TxtComanda.Text.Length > 0)
                    {
                        this.TxtComanda.Text = this.TxtComanda.Text.Substring(0, this.TxtComanda.Text.Length - 1);
                    }
                    break;
            }

            // If the last digit was deleted, the placeholder comes back with the same look
            // Registro_Limpar gives it.
            if (string.IsNullOrEmpty(TxtComanda.Text))
            {
                TxtComanda.Text = "Informe a Comanda";
                TxtComanda.Padding = new Thickness(0, 0, 80, 0);
                TxtComanda.FontSize = 32;
                TxtComanda.Tag = string.Empty;
                TxtComanda.TextWrapping = TextWrapping.NoWrap;
                return;
            }

            // Tag now mirrors the digits, so the next key appends rather than clears; the larger
            // font and MaxLength of 3 match the three-digit card numbers.
            this.TxtComanda.Tag = TxtComanda.Text;
            this.TxtComanda.Padding = new Thickness(0, 0, 80, 0);
            this.TxtComanda.TextWrapping = TextWrapping.NoWrap;
            this.TxtComanda.FontSize = 80;
            this.TxtComanda.MaxLength = 3;
        }

        private void BtnBack_Click(object sender, RoutedEventArgs e)
        {
            var myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            string resourceName = "TelriZo.TerminalClient.Wpf.Sons.Botao.wav";


            var myStream = myAssembly.GetManifestResourceStream(resourceName);

            player = new System.Media.SoundPlayer(myStream);
            player.Play();

            // The back button sends the same "←" the keypad uses.
            Registro_TratarFuncaoTeclado("←");
        }
    }


}
