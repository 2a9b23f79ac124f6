/*
 * Looks up a product's price for a terminal and shows it with its photo and any current promotion.
 * On Enter, Registro_Procurar_Produto reads the typed code, or CodigoProduto when the box is
 * empty. It parses a scale barcode or a "quantity*code" entry and asks the terminal web service
 * for the product. It reads a weight from the scale when the product needs one, then shows price,
 * description and photo. It then asks the service for current promotions and widens the layout
 * when a usable one exists. After a successful lookup, a two-minute timer raises OnFechar unless
 * PodeFechar has been reset by typing or clearing.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using TelriZo.TerminalClient.Wpf.Code;
using TelriZo.TerminalClient.Wpf.Code.Models.Produtos;
using TelriZo.TerminalClient.Wpf.ZappLivery.Modelo;
using Zenlenex_Framework.Util;
using TelriZo.TerminalClient.Wpf.wsTerminalServer;

namespace TelriZo.TerminalClient.Wpf.Controls
{
    /// <summary>
    /// Interação lógica para ConsultarPreco.xam
    /// </summary>
    public partial class ConsultarPreco : UserControl
    {
        public ConsultarPreco()
        {
            InitializeComponent();

            // The promotions panel starts hidden and is shown only by
            // Registro_CarregarPromocaoVigente when a promotion with a positive price is found.
            BrdPromocoes.Visibility = Visibility.Collapsed;
        }

        #region Propriedades
        public int IdCadastro { get; set; }
        /// <summary>
        /// Price table id passed to Configuracoes.FormatarCodigoLocalizar for both the product
        /// lookup and the promotion lookup.
        /// </summary>
        public int IdTabPreco { get; set; }
        /// <summary>
        /// Fallback code copied into TxtCodigo when the box is empty at lookup time.
        /// </summary>
        public string CodigoProduto { get; set; } 
        #endregion

        #region Eventos
        public delegate void Fechar();
        /// <summary>
        /// Raised on Escape, by the cancel button, and by the close timer when PodeFechar is still
        /// true.
        /// </summary>
        public event Fechar OnFechar;
        #endregion

        #region Tipos Enum
        /// <summary>
        /// Values are compared with the integer TpPromocao returned by the service. AtacadoValor
        /// and AtacadoPorcento share the description "ATACADO". Any type other than DePor switches
        /// the promotion panel to the wholesale grid.
        /// </summary>
        private enum TipoPromocao
        {
            [System.ComponentModel.Description("DE/POR")]
            DePor = 0,

            [System.ComponentModel.Description("CADAXPAGUEY")]
            CadaXPagueY = 1,

            [System.ComponentModel.Description("ATACADO")]
            AtacadoValor = 2,

            [System.ComponentModel.Description("ATACADO")]
            AtacadoPorcento = 6,

            [System.ComponentModel.Description("LEVEXPAGUEY")]
            LeveXPagueY = 7,

            /// <summary>
            /// De/por (Valor ou Percentual) onde X,Y,Z,W, são quantidades, e as porcentagens/valores vão aumentando progressivamente conforme a quantidade de item
            /// </summary>
            [System.ComponentModel.Description("XYZ=W")]
            DescontoProgressivoXYZW = 20
        } 
        #endregion

        #region Registro


        /// <summary>
        /// Runs the whole lookup: parse input, query the product, optionally weigh, fill the
        /// fields, load photo and promotion, then arm the close timer. Any exception ends in
        /// "Produto não Localizado" with the loading message hidden.
        /// </summary>
        public void Registro_Procurar_Produto()
        {
            try
            {
                // The else binds to the inner if. An empty box with no CodigoProduto returns at
                // once, an empty box with CodigoProduto is filled from it, and a non-empty box is
                // left untouched.
                if (TxtCodigo.Text == String.Empty)
                    if (string.IsNullOrEmpty(CodigoProduto))
                        return;
                    else
                       TxtCodigo.Text = CodigoProduto;

                Configuracoes.MostrarCarregando("Localizando Produto", "Estamos Procurando o Código digitado no Banco de Dados");

                // One-hour send/receive timeouts and int.MaxValue message and buffer sizes let
                // large result tables come back over basic HTTP.
                var basicBinding = new System.ServiceModel.BasicHttpBinding
                {
                    SendTimeout = new TimeSpan(1, 0, 0),
                    ReceiveTimeout = new TimeSpan(1, 0, 0),
                    MaxReceivedMessageSize = 2147483647,
                    MaxBufferSize = 2147483647
                };
                var endereco = new EndpointAddress(Configuracoes.TerminalServer);
                decimal xQuantidade = 1;
                string xCodigoDigitado = TxtCodigo.Text;
                //TRATO PESAVEL QR CODE
                if (TxtCodigo.Text.Length == 13
                    && TxtCodigo.Text.Substring(0, 1).Equals("2")
                    && Configuracoes.TamanhoCodigoBalanca != 13)
                {
                    // A 13-character code starting with "2" is treated as a scale barcode unless
                    // the configured scale code length is 13 itself. It keeps TamanhoCodigoBalanca
                    // characters after the leading "2", round-tripped through ToInt. With length
                    // 4, "2001234567890" yields "0012" before that conversion.
                    xCodigoDigitado = TxtCodigo.Text.Substring(1, Configuracoes.TamanhoCodigoBalanca).ToInt()
                        .ToString();
                }
                else if (TxtCodigo.Text.Contains("*"))
                {
                    // "3*789" gives quantity 3 and code "789". "*789" leaves one entry, so code
                    // "789" with quantity 1. "3*" also leaves one entry, so "3" becomes the code.
                    var mult = TxtCodigo.Text.Split(new[] {"*"}, StringSplitOptions.RemoveEmptyEntries);
                    if (mult.Length > 1)
                    {
                        xQuantidade = mult[0].ToDecimal();
                        xCodigoDigitado = mult[1].ParseString();
                    }
                    else
                    {
                        xCodigoDigitado = mult[0].ParseString();
                    }
                }
                else
                    xCodigoDigitado = TxtCodigo.Text;

                // A parsed zero, as in "0*789", falls back to a quantity of 1.
                if (xQuantidade == 0)
                    xQuantidade = 1;


                var wsMsgErro = string.Empty;
                int wsCodErro = 0;
                // The service returns a table and reports failures through the out parameters. The
                // client asks for anonymous Windows impersonation.
                var tabela = new wsTerminalServer.TerminalClient(basicBinding, endereco)
                {
                    ClientCredentials =
                    {
                        Windows =
                        {
                            AllowedImpersonationLevel =
                                System.Security.Principal.TokenImpersonationLevel.Anonymous
                        }
                    }
                }.LocalizarProduto(out wsMsgErro
                        , out wsCodErro, Configuracoes.Usuario, string.Empty, string.Empty,
                    Configuracoes.FormatarCodigoLocalizar(xCodigoDigitado, IdTabPreco), string.Empty, string.Empty);

                Configuracoes.OcultarCarregando();

                // An error code of 1, a null table or an empty table all count as not found.
                // Registro_Limpar also empties TxtCodigo.
                if (wsCodErro == 1 || tabela == null || tabela.Rows.Count == 0)
                {
                    Registro_Limpar();
                    TxtDescricao.Text = "Produto não Localizado"; 
                }
                else
                {
                    // Only products flagged pro_indBal = 1 are weighed, and only when a scale
                    // model is configured (non-zero).
                    if (tabela.Rows[0]["pro_indBal"].CInt() == 1 && clDispositivos.Balanca.ModeloBalanca != 0)
                    {
                        bool xLeituraBem = true;
                        // Repeats the reading while the operator keeps choosing to retry.
                        // Answering "Não" throws into the catch below, which ends the loop with
                        // quantity 1, as does any exception from the scale itself.
                        while (xLeituraBem)
                        {
                            try
                            {
                                Configuracoes.MostrarCarregando("Lendo Balança", "Aguarde enquanto realizamos a Leitura da Balança. Este procedimento pode demorar até 15 Segundos");

                                xQuantidade = clDispositivos.Balanca.PegarPeso();
                                Configuracoes.OcultarCarregando();

                                // RetNumero 1 or a non-positive weight counts as a failed reading.
                                if (clDispositivos.Balanca.RetNumero == 1 || xQuantidade <= 0)
                                {
                                    if (Configuracoes.MostrarMensagem("Leitura da Balança", "Não foi possível realizar a Leitura da Balança. Deseja tentar mais uma Vez?", Mensagem.TpMensagem.Pergunta) == "Não")
                                        throw new Exception();
                                }
                                else
                                    xLeituraBem = false;

                            }
                            catch
                            {
                                // Falls back to 1, rounded to the configured quantity decimals, so
                                // the price shows as a single unit.
                                xQuantidade = 1.CDecimal(Configuracoes.CasasQtde);
                                xLeituraBem = false;
                            }
                        }
                    }

                    // Default display is the unit price. The block below replaces both fields when
                    // the quantity is not 1.
                    TxtValor.Text = Configuracoes.RetornaValor(tabela.Rows[0]["pro_vUnCom"].CDecimal(Configuracoes.CasasValor));
                    TxtDescricao.Text = tabela.Rows[0]["pro_descProduto"].CString();
                    
                    Registro_CarregarFotoProduto(tabela.Rows[0]["pro_codProduto"].ToString());

                    if (xQuantidade != 1)
                    {
                        // With CasasQtde 3, unit "KG", price 10 and quantity 2.5, this shows 2.5
                        // with three decimals, "KG =" and RetornaValor of 25. The description
                        // gains a second line with the unit price and unit.
                        TxtValor.Text = xQuantidade.ToString("F" + Configuracoes.CasasQtde.ToString()) + " " + tabela.Rows[0]["pro_uCom"].CString() + " = " + Configuracoes.RetornaValor((xQuantidade * tabela.Rows[0]["pro_vUnCom"].CDecimal(Configuracoes.CasasValor)).CDecimal(2),Configuracoes.CasasValor);
                        TxtDescricao.Text = tabela.Rows[0]["pro_descProduto"].CString() + Environment.NewLine + Configuracoes.RetornaValor(tabela.Rows[0]["pro_vUnCom"].CDecimal(Configuracoes.CasasValor)) + " " + tabela.Rows[0]["pro_uCom"].CString();
                    }

                    Registro_CarregarPromocaoVigente(tabela.Rows[0]["pro_idProduto"].CInt(), tabela.Rows[0]["pro_codProduto"].ToString(), tabela.Rows[0]["pro_uCOm"].ToString(), xQuantidade);
                   
                    // Achou makes the next key press clear the screen first, and FecharTimeout
                    // starts the two-minute close countdown.
                    Achou = true;
                    FecharTimeout();
                }
            }
            catch (Exception ex)
            {
                Configuracoes.OcultarCarregando();
                TxtDescricao.Text = "Produto não Localizado"; 
            }
        }

        /// <summary>
        /// Resets to the compact layout, queries current promotions for the product code, and fills
        /// the promotion panel from the first one whose IdProduto matches. Without a match, or with
        /// a non-positive promotion price, the compact layout stays.
        /// </summary>
        private void Registro_CarregarPromocaoVigente(int idProduto, string codProduto, string unidadeComercial, decimal xQuantidade = 1)
        {
            // Resetting first ensures a product without a promotion never keeps the expanded panel
            // from the previous lookup.
            Registro_LayoutPadrao();

            Configuracoes.MostrarCarregando("Localizando Promoções", "Estamos Procurando Promoções do Produto no Banco de Dados");

            var basicBinding = new System.ServiceModel.BasicHttpBinding
            {
                SendTimeout = new TimeSpan(1, 0, 0),
                ReceiveTimeout = new TimeSpan(1, 0, 0),
                MaxReceivedMessageSize = 2147483647,
                MaxBufferSize = 2147483647
            };
            var endereco = new EndpointAddress(Configuracoes.TerminalServer);

            string xCodErro = string.Empty;
            int xMensagem = 0;

            var Client = new wsTerminalServer.TerminalClient(basicBinding, endereco)
            {
                ClientCredentials = { Windows = { AllowedImpersonationLevel = System.Security.Principal.TokenImpersonationLevel.Anonymous } }
            };

            var CodigoFormatarLocalizar = Configuracoes.FormatarCodigoLocalizar(codProduto, IdTabPreco);
            // The formatted code is wrapped in a small XML document, UTF-8 encoded and compressed
            // with Zip.ComprimirArquivo before being sent to retPromocoesVigentes.
            var xmlConsultaSql = "<xml> <pro_codProduto>" + CodigoFormatarLocalizar + "</pro_codProduto> </xml>";

            var vPromocao = Promocoes_Vigentes.ReturnToPromocaoVigente(Client.retPromocoesVigentes(out xCodErro,out xMensagem, Zip.ComprimirArquivo(System.Text.Encoding.UTF8.GetBytes(xmlConsultaSql)))).Where(p => p.IdProduto == idProduto).FirstOrDefault();

            Configuracoes.OcultarCarregando();

            if (vPromocao != null)
            {
                if (vPromocao.VPromocao <= 0)
                    return;

                // For DePor this is the final total: quantity times promotion price.
                decimal xValorTotalPromocao = xQuantidade * vPromocao.VPromocao.CDecimal(Configuracoes.CasasValor);

                // Non-DePor promotions show minimum value and quantity and use the wholesale grid.
                // The total applies only when the quantity reaches QPromocao. With QPromocao 6 and
                // quantity 3 it becomes 0, which selects the "QUANTIDADE INFORMADA MENOR QUE" text
                // below.
                if (vPromocao.TpPromocao != (int)TipoPromocao.DePor)
                {
                    LblValorMinimo.Visibility = Visibility.Visible;
                    TxtValorMinimo.Visibility = Visibility.Visible;
                    LblQuantidade.Visibility = Visibility.Visible;
                    TxtQuantidade.Visibility = Visibility.Visible;

                    GrdAtacado.Visibility = Visibility.Visible;
                    GrdDePor.Visibility = Visibility.Collapsed;

                    if (xQuantidade >= vPromocao.QPromocao)
                        xValorTotalPromocao = xQuantidade * vPromocao.VPromocao;
                    else
                        xValorTotalPromocao = 0;
                }

                xValorTotalPromocao = xValorTotalPromocao.CDecimal(Configuracoes.CasasValor);

                TxtValorOrig.Text = Configuracoes.RetornaValor(vPromocao.ValorVendaProduto);
                TxtValorPromocaoDePor.Text = Configuracoes.RetornaValor(vPromocao.VPromocao);

                TxtDescPromocao.Text = vPromocao.DescPromocao;
                TxtValorPromocao.Text = Configuracoes.RetornaValor(vPromocao.VPromocao);

                // DInicio is read through .Value, while a missing DFinal shows "-".
                TxtDInicial.Text = vPromocao.DInicio.Value.ToString("dd/MM/yyyy");
                TxtDFinal.Text = vPromocao.DFinal?.ToString("dd/MM/yyyy") ?? "-";
                TxtValorMinimo.Text = Configuracoes.RetornaValor(vPromocao.VMinimo.Value);
                TxtQuantidade.Text = vPromocao.QPromocao.ToString("F" + Configuracoes.CasasQtde.ToString());

                // A total of zero or less shows the minimum-quantity message. Otherwise the line
                // shows QPromocao times the promotion price, followed by the computed total.
                TxtValorTotalPromocao.Text = xValorTotalPromocao <= 0 //Menor que a quantidade
                    ? "QUANTIDADE INFORMADA MENOR QUE " + TxtQuantidade.Text + " " + unidadeComercial
                    : $"{TxtQuantidade.Text} {unidadeComercial} X {TxtValorPromocao.Text} = R$ {xValorTotalPromocao}";

                var xDiasSemana = string.Empty;
                // DiasSemana is a bitmask with 1 for Sunday through 64 for Saturday. For 14 the
                // loop builds ".Seg .Ter .Qua ". The replaces then turn it into "Seg - Ter - Qua
                // ".
                if (vPromocao.DiasSemana > 0)
                {
                    if ((vPromocao.DiasSemana & 1) > 0) xDiasSemana += "Dom ";
                    if ((vPromocao.DiasSemana & 2) > 0) xDiasSemana += ".Seg ";
                    if ((vPromocao.DiasSemana & 4) > 0) xDiasSemana += ".Ter ";
                    if ((vPromocao.DiasSemana & 8) > 0) xDiasSemana += ".Qua ";
                    if ((vPromocao.DiasSemana & 16) > 0) xDiasSemana += ".Qui ";
                    if ((vPromocao.DiasSemana & 32) > 0) xDiasSemana += ".Sex ";
                    if ((vPromocao.DiasSemana & 64) > 0) xDiasSemana += ".Sáb";

                    xDiasSemana = xDiasSemana.Replace(" .", " - ").Replace(".","");
                }
                var xHorario = string.Empty;
                // Both hours must be positive, so a range starting at 0 shows no time window.
                // Values are integers such as 830, shown by FormataHora as 08h30.
                if (vPromocao.HInicio > 0 && vPromocao.HFinal > 0)
                {
                    xHorario = " | Das " + FormataHora(vPromocao.HInicio) + " às " + FormataHora(vPromocao.HFinal);
                }

                var xVMinimo = string.Empty;
                // A null VMinimo compares as false, so no minimum-purchase text is added.
                if (vPromocao.VMinimo > 0)
                {
                    xVMinimo = $" | Cupom mínimo de R$ {vPromocao.VMinimo}";
                }

                TxtHorario.Text = xDiasSemana + xHorario + xVMinimo;

                TxtTipoPromoção.Text = "INFORMAÇÕES DA PROMOÇÃO - ";

                // Appends the enum's Description text. Unknown types leave only the prefix.
                switch ((TipoPromocao)vPromocao.TpPromocao)
                {
                    case TipoPromocao.DePor:
                        TxtTipoPromoção.Text += EnunsZappLivery.GetEnumDescriptionAttribute(TipoPromocao.DePor);
                        break;
                    case TipoPromocao.CadaXPagueY:
                        TxtTipoPromoção.Text += EnunsZappLivery.GetEnumDescriptionAttribute(TipoPromocao.CadaXPagueY);
                        break;
                    case TipoPromocao.AtacadoValor:
                        TxtTipoPromoção.Text += EnunsZappLivery.GetEnumDescriptionAttribute(TipoPromocao.AtacadoValor);
                        break;
                    case TipoPromocao.AtacadoPorcento:
                        TxtTipoPromoção.Text += EnunsZappLivery.GetEnumDescriptionAttribute(TipoPromocao.AtacadoPorcento);
                        break;
                    case TipoPromocao.LeveXPagueY:
                        TxtTipoPromoção.Text += EnunsZappLivery.GetEnumDescriptionAttribute(TipoPromocao.LeveXPagueY);
                        break;
                    case TipoPromocao.DescontoProgressivoXYZW:
                        TxtTipoPromoção.Text += EnunsZappLivery.GetEnumDescriptionAttribute(TipoPromocao.DescontoProgressivoXYZW);
                        break;
                    default:
                        break;
                }

                // Expanded layout while a promotion is shown, undone by Registro_LayoutPadrao,
                // which restores 500/600 and the rounded bottom corners.
                VwBox.MaxHeight = 710;
                BrdPrincipal.Height = 700;

                BrdPrincipal.CornerRadius = new CornerRadius(0, 30, 0, 0);
                BrdConteudo.CornerRadius = new CornerRadius(0, 0, 0, 0);


                BrdPromocoes.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Splits an HHMM integer into hours and minutes. It pads to four digits first, so 830
        /// becomes "0830" and returns "08h30". Values above 9999 keep the extra digits on the left,
        /// so 12345 gives "123h45".
        /// </summary>
        private static string FormataHora(int time)
        {
            String separacao = time.ToString("D4");
            //Pegando os valores a esquerda
            //ex: para o time: 2359 sera 23
            String Esquerda = separacao.Substring(0, separacao.Length - 2);

            //Pegando os valores a direita
            //ex: para o time: 2359 sera 59
            String Direita = separacao.Substring(separacao.Length - 2);

            //Juntando tudo
            //ex: FormataHora(2359) retorna 23h59
            return Esquerda + "h" + Direita;

        }

        /// <summary>
        /// Compact layout: promotions panel hidden, DePor grid shown, and minimum value and
        /// quantity fields hidden.
        /// </summary>
        private void Registro_LayoutPadrao()
        {
            VwBox.MaxHeight = 500;
            BrdPrincipal.Height = 600;

            BrdPrincipal.CornerRadius = new CornerRadius(0, 30, 0, 30);
            BrdConteudo.CornerRadius = new CornerRadius(0, 0, 0, 29);

            BrdPromocoes.Visibility = Visibility.Collapsed;

            GrdAtacado.Visibility = Visibility.Collapsed;
            GrdDePor.Visibility = Visibility.Visible;

            LblValorMinimo.Visibility = Visibility.Collapsed;
            TxtValorMinimo.Visibility = Visibility.Collapsed;
            LblQuantidade.Visibility = Visibility.Collapsed;
            TxtQuantidade.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// A null image hides the picture and lets the description span both grid columns.
        /// Registro_Limpar passes an empty code to get this reset.
        /// </summary>
        private void Registro_CarregarFotoProduto(string xCodigo)
        {
            var img = Configuracoes.RetornaFotoProduto(xCodigo);

            if (img == null)
            {
                ImgProduto.Visibility = Visibility.Collapsed;
                Grid.SetColumnSpan(TxtDescricao, 2);
            }
            else
            {
                ImgProduto.Visibility = Visibility.Visible;
                Grid.SetColumnSpan(TxtDescricao, 1);
            }

            ImgProduto.Source = img;
        }

        /// <summary>
        /// Clearing sets PodeFechar to false, so a close timer that is already running will not
        /// raise OnFechar when it ticks.
        /// </summary>
        public void Registro_Limpar()
        {
            PodeFechar = false;

            TxtCodigo.Text = String.Empty;
            TxtValor.Text = String.Empty;
            Registro_CarregarFotoProduto("");

            TxtDescricao.Text = "Digite ou Passe o Produto"; 

            Registro_LayoutPadrao();

            TxtDescPromocao.Text = "-";
            TxtValorPromocao.Text = "-";
            TxtDInicial.Text = "-";
            TxtDFinal.Text = "-";
            TxtQuantidade.Text = "-";
            TxtValorMinimo.Text = "-";
            TxtValorTotalPromocao.Text = "-";
            TxtTipoPromoção.Text = "-";
        }


        #endregion
        
        #region Outros Procedimentos

        /// <summary>
        /// True only between a successful lookup and the next clear or typed key. TimerFechar_Tick
        /// checks it before closing.
        /// </summary>
        public bool PodeFechar;

        /// <summary>
        /// Each call creates its own two-minute DispatcherTimer, which stops itself after its first
        /// tick.
        /// </summary>
        private void FecharTimeout()
        {
            var TimerFechar = new DispatcherTimer();
            TimerFechar.Tick += TimerFechar_Tick;
            TimerFechar.Interval = new TimeSpan(0, 0, 2, 0, 0);

            TimerFechar.Start();

            PodeFechar = true;
        }

        private void TimerFechar_Tick(object sender, EventArgs e)
        {
            if (PodeFechar == true)
                OnFechar?.Invoke();

            ((DispatcherTimer)sender).Stop();
        }

        private bool Achou { get; set; }

        /// <summary>
        /// Every key first clears a previous successful result. Escape raises OnFechar, Enter runs
        /// the lookup, and other keys edit the code box.
        /// </summary>
        public void ManipulaTeclaForm(KeyEventArgs xEvTecla)
        {
            if (Achou)
            {
                Registro_Limpar();
                Achou = false;
            } 
            #region IfTecla

            if (xEvTecla.Key == Key.Escape)
            {
                OnFechar?.Invoke();
            }
            else if (xEvTecla.Key == Key.Return)
            {
                Registro_Procurar_Produto();

            }
            else
            {

                // Other keys edit the code only when the control's Tag holds TxtCodigo. Editing
                // also cancels any pending timed close.
                if (Tag == TxtCodigo)
                {
                    PodeFechar = false;
                    TxtCodigo.Text =
                        Configuracoes
                            .RetornaStringControle(
                                TxtCodigo.Text,
                                xEvTecla,
                                false,
                                false);

                }


            }
            #endregion
        }

        #endregion

        /// <summary>
        /// Builds a synthetic Escape key-down so the cancel button follows the same path as the
        /// keyboard, including clearing a shown result before raising OnFechar.
        /// </summary>
        private void BtnCancelarTela_Click(object sender, RoutedEventArgs e)
        {
            var source = PresentationSource.FromDependencyObject(this);

            KeyEventArgs k = new KeyEventArgs(Keyboard.PrimaryDevice, source, 0, Key.Escape)
            {
                RoutedEvent = Keyboard.KeyDownEvent
            };

            ManipulaTeclaForm(k);
        }
    }
}
