/*
 * Lets an operator view and edit the point-of-sale terminal settings held in the static
 * Configuracoes class, then writes them back and restarts the terminal. The constructor loads
 * every control from Configuracoes through Registro_PreencherConfiguracoes while xCarregandoTela
 * is true, so the Checked and ValueChanged handlers stay inert until loading ends. After that,
 * radio-button handlers call VisualizacaoItens to show or collapse groups of settings, and the
 * colour sliders push changes into Configuracoes live. Saving gathers every control into one
 * CriarArquivoConfiguracao call and then restarts through FrmInicial. The window must be opened
 * through Show(Window, bool?).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Zenlenex_Framework.Util;
using TelriZo.TerminalClient.Wpf.Code;

namespace TelriZo.TerminalClient.Wpf
{
    public partial class TelaConfiguracoes : Window
    {

        #region Propriedades

        /// <summary>
        /// Application code that identifies the iFood v2 credential. The validation flow uses it to
        /// pick that credential out of the store's credential list, and stamps it on a credential
        /// it creates when none matches.
        /// </summary>
        private const int CodigoAplicacaoIfoodV2 = 99001012;

        /// <summary>
        /// True for the whole constructor and cleared just before OpenHomologacao. Every Checked
        /// and ValueChanged handler that tests it returns at once while it is true. As a result,
        /// the values written by Registro_PreencherConfiguracoes neither rebuild the colour scheme
        /// nor toggle panels, and the fill method calls VisualizacaoItens itself instead.
        /// </summary>
        private bool xCarregandoTela = true;

        #endregion

        #region Construtor

        /// <summary>
        /// Order matters here. InitializeComponent must run before any named control is touched,
        /// and the loading flag must be true during the fill so the handlers stay quiet. The flag
        /// is cleared only after the fill, so OpenHomologacao and ValidarTempoImpressao work on the
        /// values just loaded.
        /// </summary>
        public TelaConfiguracoes()
        {
            xCarregandoTela = true;
            InitializeComponent();

            // The loading overlay surrounds only AlterarRenderizacao and is hidden again before
            // the fill. The fill then calls OcultarCarregando itself, on both its success and
            // failure paths.
            Configuracoes.MostrarCarregando("Carregando Configurações", "Aguarde enquanto localizamos as Configurações deste Ponto de Venda");
            Configuracoes.AlterarRenderizacao(this);
            Configuracoes.OcultarCarregando();

            // Colours are applied to the window and separately to Detalhes1. The two image Loaded
            // handlers recolour those images once they load. The slider handlers repeat these same
            // calls after rebuilding Cor_Terminal.
            Configuracoes.Cor_Terminal.InicializarCores(this);
            Configuracoes.Cor_Terminal.InicializarCores(Detalhes1);
            ImgVoltar.Loaded += Configuracoes.Cor_Terminal.ImageTerciaria_Loaded;
            ImgConfirmar.Loaded += Configuracoes.Cor_Terminal.ImageTerciaria_Loaded;

            // Each printer model contributes only the first entry of its Valores, and a model with
            // an empty Valores contributes a null item. The fill selects from this list by
            // SelectedValue, and Registro_Salvar writes SelectedValue back as the third segment of
            // the printer string.
            var xModelos = Impressao.ListaModelos().Select(t => t.Valores.FirstOrDefault()).ToList();
            cmbModImpressora.ItemsSource = xModelos;

            // Detalhes1 starts with its own keyboard shown. Its AbrirTeclado event switches to the
            // complete keyboard through MostrarTecladoVirtual(2).
            Detalhes1.ExibirTeclado(true);
            Detalhes1.AbrirTeclado += Detalhes1_AbrirTeclado;
            Configuracoes.Cor_Terminal.InicializarCores(TecladoCompletoGeral);
            // -1 takes the same branch as 0. The complete keyboard stays collapsed in a
            // zero-height row and, when the virtual keyboard is enabled, Detalhes1's keyboard is
            // shown. Collapsing the complete keyboard later comes back to this same mode through
            // OnRecolherTeclado.
            MostrarTecladoVirtual(-1);
            TecladoCompletoGeral.OnRecolherTeclado += TecladoVirtual_OnRecolherTeclado;

            Registro_PreencherConfiguracoes();

            // The complete keyboard, focus on the server address box and full opacity are applied
            // from one 100 ms tick after the constructor has returned. Running
            // MostrarTecladoVirtual(2) inline would size the keyboard row from ActualHeight, which
            // is still zero before the window is laid out. The tick stops its own timer, so it
            // runs once.
            var xTimer = new DispatcherTimer();
            xTimer.Tick += (s, e) =>
            {
                MostrarTecladoVirtual(2);
                TxtEnderecoServicor.Focus();
                this.Opacity = 1;
                ((DispatcherTimer)s).Stop();
            };
            xTimer.Interval = new TimeSpan(0, 0, 0, 0, 100);
            xTimer.Start();

            // Handlers become live from here on. OpenHomologacao and ValidarTempoImpressao then
            // adjust their panels and the waiting-time combo from the loaded values.
            xCarregandoTela = false;
            OpenHomologacao();
            ValidarTempoImpressao();
        }

        #endregion

        #region Métodos Privados

        /// <summary>
        /// Shows the Zomm, Go2Go and Cardaps grids only when Configuracoes.HomologacaoEcommerce is
        /// true, and collapses them otherwise. Their values are still read and saved by
        /// Registro_Salvar either way.
        /// </summary>
        private void OpenHomologacao()
        {
            if (!Configuracoes.HomologacaoEcommerce)
            {
                grdZomm.Visibility = Visibility.Collapsed;
                grdGo2Go.Visibility = Visibility.Collapsed;
                grdCardaps.Visibility = Visibility.Collapsed;
                return;
            }

            grdZomm.Visibility = Visibility.Visible;
            grdGo2Go.Visibility = Visibility.Visible;
            grdCardaps.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Raised by the complete keyboard when the user collapses it. The -1 mode hides it and
        /// gives Detalhes1 its own keyboard back.
        /// </summary>
        private void TecladoVirtual_OnRecolherTeclado()
        {
            MostrarTecladoVirtual(-1);
        }

        /// <summary>
        /// Detalhes1 asks for the complete keyboard. When the feature is on, this also hides
        /// Detalhes1's own keyboard.
        /// </summary>
        private void Detalhes1_AbrirTeclado()
        {
            MostrarTecladoVirtual(2);
        }

        /// <summary>
        /// Mostar o Teclado Virtual
        /// </summary>
        /// <param name="xTpTeclado">0-Esconder, 1-Reduzido, 2-Completo</param>
        public void MostrarTecladoVirtual(int xTpTeclado)
        {
            // Every call first collapses the complete keyboard and pins its row to zero height.
            // Any mode other than 2, and any call while Configuracoes.TecladoVirtual is false,
            // therefore leaves it hidden.
            BrdTecladoCompletoGeral.Visibility = Visibility.Collapsed;
            SplitterTecladoHorizontal.Visibility = Visibility.Collapsed;
            RowTeclado.MinHeight = 0;
            RowTeclado.MaxHeight = 0;

            if (Configuracoes.TecladoVirtual)
            {
                // Modes 1 and 2 hide Detalhes1's keyboard, while 0 and negative values such as the
                // -1 used by callers show it. Mode 1 therefore hides both keyboards, because only
                // mode 2 reveals the complete one.
                if (xTpTeclado > 0)
                {
                    Detalhes1.ExibirTeclado(false);
                }
                else
                {
                    Detalhes1.ExibirTeclado(true);
                }

                if (xTpTeclado == 2)
                {
                    SplitterTecladoHorizontal.Visibility = Visibility.Visible;
                    BrdTecladoCompletoGeral.Visibility = Visibility.Visible;
                    // The row size comes from the window's current ActualHeight: the minimum is 30
                    // percent of it, and the height and maximum are 410 pixels less. For a
                    // 1080-pixel window that gives MinHeight 324 and a Height and MaxHeight of
                    // 670.
                    RowTeclado.MinHeight = (this.ActualHeight * 30) / 100;
                    RowTeclado.Height = new GridLength(this.ActualHeight - 410, GridUnitType.Pixel);
                    RowTeclado.MaxHeight = this.ActualHeight - 410;
                }

                // The complete keyboard's Registro_Preencher(true) runs on every call while the
                // feature is enabled, hide calls included.
                TecladoCompletoGeral.Registro_Preencher(true);
            }
        }

        /// <summary>
        /// Salva as configurações
        /// </summary>
        private void Registro_Salvar()
        {
            // Any exception inside, including the deliberate one for a missing scale product code,
            // ends the save with nothing written; the loading overlay is hidden and the error shown.
            try
            {
                // Mostrar Aguarde ...
                Configuracoes.MostrarCarregando("Salvando Configurações", "Aguarde enquanto salvamos as Configurações de seu Ponto de Venda");

                var xEnderecoServidor = string.Empty;
                var xCNPJLoja = string.Empty;
                var xIdLoja = 0;
                var xServicoImpressao = string.Empty;
                var xTecladoVirtual = string.Empty;
                var xTpTerminal = string.Empty;
                var xCamImpressora = string.Empty;
                var xVarSalaoSetor = string.Empty;
                var xInicializacao = 0;
                var xCorPrimaria = 0;
                var xCorSecundaria = 0;
                var xCorTercaria = 0;
                decimal xSatPrimaria = 0;
                decimal xSatSecundaria = 0;
                decimal xSatTercaria = 0;
                decimal xBriPrimaria = 0;
                decimal xBriSecundaria = 0;
                decimal xBriTercaria = 0;
                var xCodigoBarra = 0;
                var xLeitorSerial = 0;
                var xPorta = string.Empty;
                var xVelPorta = 0;
                var xStopBitsPorta = 0;
                var xDataBitsPorta = 0;
                var xParidadePorta = 0;
                var xBalanca = 0;
                var xModeloBalanca = string.Empty;
                var xPortaBalanca = string.Empty;
                var xVelPortaBalanca = 0;
                var xStopBitsPortaBalanca = 0;
                var xDataBitsPortaBalanca = 0;
                var xParidadePortaBalanca = 0;
                var xTpViewSetor = 0;
                var xColunaImpressasSetor = 0;
                var xPrefixoLoginCartao = string.Empty;
                var xCodProdBalanca = string.Empty;
                var xNomeUsuarioBalanca = string.Empty;
                var xTempoEspera = 0;
                var xModoOperacao = 0;
                var xUtilizarComanda = true;
                var xTipoLancamentoItemPdv = 0;
                var xUtilSelVendedor = false;
                var xTipoInfImediataItemPdv = 0;
                var xBloqEstoque = false;
                var xImportBalComanda = false;
                var xPermiteSelVendedor = false;
                var xDelivery = false;
                var xPesqPedHistorico = false;
                var xArredondaTaxaEntrega = true;
                var xEnderecoOrigem = string.Empty;
                decimal xValorKM = 0;
                var xTabelaPrecos = string.Empty;
                int xDistanciaMaxima = 5000;
                bool xViewAcompanha = false;
                bool xViewAcompanhaPerso = false;
                var xFormaPag = string.Empty;
                var xProdutoEntrega = string.Empty;
                bool xCobrarCouvert = true;

                // These three are read before the other controls. The pre-sale view flag is the
                // checked state of rdbHabilitarSelecionarVendedor. The main-screen layout is
                // Normal when rdbVisualizacaoPadrao is checked and Grade otherwise. Forcing a
                // comanda follows rdbForcarComandaPreVenda.
                bool xVisualizacaoPreVenda = Converte.ToBoolean(rdbHabilitarSelecionarVendedor.IsChecked);
                Configuracoes.EnumVisualizacaoTelaPrincipalPreVenda xVisualizacaoTelaPrincipalPreVenda = rdbVisualizacaoPadrao.IsChecked.Value ? Configuracoes.EnumVisualizacaoTelaPrincipalPreVenda.Normal : Configuracoes.EnumVisualizacaoTelaPrincipalPreVenda.Grade;
                bool xForcarComandaPreVenda = Converte.ToBoolean(rdbForcarComandaPreVenda.IsChecked);
                var xApiDistancematrix = string.Empty;
                var xUtilizarDistanceMatrix = false;
                var xSetor = string.Empty;
                var xProcessos = string.Empty;
                var xTempoAtt = 0;
                var xTamanhoSetor = 0;

                string xRazaoSocialPDF = string.Empty;
                string xTelefonePDF = string.Empty;
                string xEnderecoPDF = string.Empty;
                string xEmailSitePDF = string.Empty;
                int xOpcaoImpressaoPDF = 0;

                string xLoginZappLivery = string.Empty;
                string xSenhaZappLivery = string.Empty;
                bool xUtilizarZappLivery = false;
                bool xImpressaoViaFechamentoComanda = false;
                string xDDD = string.Empty;

                // Server address, store id and CNPJ are taken as typed. The CNPJ is reduced with
                // ToAlphaNumericString only inside the CriarArquivoConfiguracao call.
                xEnderecoServidor = TxtEnderecoServicor.Text;
                xIdLoja = Converte.CInt(TxtIdLoja.Text);
                xCNPJLoja = TxtCnpjLoja.Text;
                xTecladoVirtual = RbTecladoS.IsChecked.Value ? "1" : "0";
                // The terminal type is kept as a string code: M gives 0, S gives 1, V gives 2, B
                // gives 3, and with none checked it falls back to 2. The same numbers drive the
                // terminal switch in Registro_PreencherConfiguracoes and VisualizacaoItens cases 0
                // to 3.
                xTpTerminal = RbTerminalM.IsChecked.Value ? "0"
                    : RbTerminalS.IsChecked.Value ? "1"
                    : RbTerminalV.IsChecked.Value ? "2"
                    : RbTerminalB.IsChecked.Value ? "3"
                    : "2";

                // Printer settings are packed as path|columns|model, and |copies is appended only
                // for a positive whole copy count. Registro_PreencherConfiguracoes splits the same
                // layout, and a null model gives an empty segment. Example: path LPT1, 48 columns,
                // model Generico and 2 copies are stored as LPT1|48|Generico|2. With copies left
                // at 0 or blank the result is LPT1|48|Generico, which reloads as 1 copy.
                xCamImpressora = TxtCamImpressora.Text + "|" + TxtQtdColunas.Text + "|" + cmbModImpressora.SelectedValue?.ToString();
                int xQtdVias = 0;
                if (int.TryParse(TxtQtdViasImpressao.Text, out xQtdVias) && xQtdVias > 0)
                {
                    xCamImpressora = xCamImpressora + "|" + xQtdVias.ToString();
                }
                xVarSalaoSetor = TxtVarSalaoSetor.Text;

                // When path, columns and model are all blank and no copy count was appended, the
                // trimmed string is just the two separators. Its length is then 2 and it is saved
                // empty instead. Any other character, or an appended count, keeps the string.
                if (xCamImpressora.Trim().Length == 2)
                {
                    xCamImpressora = string.Empty;
                }

                // The startup choice is saved here only as 1 or 0. The registry Run entry itself
                // is changed immediately by the RbInicializarS and RbInicializarN handlers, not by
                // saving.
                xInicializacao = RbInicializarS.IsChecked.Value ? 1 : 0;

                //Cores
                xCorPrimaria = Converte.CInt(sldCorPrimaria.Value);
                // Secondary and tertiary hue, saturation and brightness are all taken from the
                // primary sliders, as the slider handlers also assign all three from them.
                // Saturation and brightness are converted here with 2 decimal places, while the
                // live handlers keep 5.
                xCorSecundaria = Converte.CInt(sldCorPrimaria.Value);
                xCorTercaria = Converte.CInt(sldCorPrimaria.Value);
                xSatPrimaria = Converte.CDecimal(sldSaturationPrimaria.Value, 2);
                xSatSecundaria = Converte.CDecimal(sldSaturationPrimaria.Value, 2);
                xSatTercaria = Converte.CDecimal(sldSaturationPrimaria.Value, 2);
                xBriPrimaria = Converte.CDecimal(sldBrightnessPrimaria.Value, 2);
                xBriSecundaria = Converte.CDecimal(sldBrightnessPrimaria.Value, 2);
                xBriTercaria = Converte.CDecimal(sldBrightnessPrimaria.Value, 2);

                xApiDistancematrix = Converte.CString(txtApiDistancematrix.Text);

                //Leitor Código de barras
                xCodigoBarra = RbCodBarraS.IsChecked.Value ? 1 : 0;
                // The barcode reader and serial reader flags become 1 or 0. The serial port
                // settings below are read whether or not either flag is on.
                xLeitorSerial = RbLeitorSerialS.IsChecked.Value ? 1 : 0;
                xPorta = TxtPorta.Text;
                // The baud rate is the numeric Content of the checked radio, so each radio's
                // caption must be a plain number. With none checked, the 1200 radio's Content is
                // used. Loading checks these radios by the stored number.
                xVelPorta = RbVelPorta1200.IsChecked.Value ? Converte.CInt(RbVelPorta1200.Content)
                    : RbVelPorta1800.IsChecked.Value ? Converte.CInt(RbVelPorta1800.Content)
                    : RbVelPorta2400.IsChecked.Value ? Converte.CInt(RbVelPorta2400.Content)
                    : RbVelPorta4800.IsChecked.Value ? Converte.CInt(RbVelPorta4800.Content)
                    : RbVelPorta7200.IsChecked.Value ? Converte.CInt(RbVelPorta7200.Content)
                    : RbVelPorta9600.IsChecked.Value ? Converte.CInt(RbVelPorta9600.Content)
                    : RbVelPorta14400.IsChecked.Value ? Converte.CInt(RbVelPorta14400.Content)
                    : RbVelPorta19200.IsChecked.Value ? Converte.CInt(RbVelPorta19200.Content)
                    : RbVelPorta38400.IsChecked.Value ? Converte.CInt(RbVelPorta38400.Content)
                    : RbVelPorta57600.IsChecked.Value ? Converte.CInt(RbVelPorta57600.Content)
                    : RbVelPorta115200.IsChecked.Value ? Converte.CInt(RbVelPorta115200.Content)
                    : RbVelPorta128000.IsChecked.Value ? Converte.CInt(RbVelPorta128000.Content)
                    : Converte.CInt(RbVelPorta1200.Content);
                // Stop-bit codes are O = 0, H = 1 and T = 2, with 0 as the default. They mirror
                // the BitsPorta switch used when loading.
                xStopBitsPorta = RbStopBitsO.IsChecked.Value ? 0
                    : RbStopBitsH.IsChecked.Value ? 1
                    : RbStopBitsT.IsChecked.Value ? 2
                    : 0;
                // Data bits come from the captions of the radios for 4 to 8, defaulting to the 4
                // radio's Content.
                xDataBitsPorta = RbDataBits4.IsChecked.Value ? Converte.CInt(RbDataBits4.Content)
                    : RbDataBits5.IsChecked.Value ? Converte.CInt(RbDataBits5.Content)
                    : RbDataBits6.IsChecked.Value ? Converte.CInt(RbDataBits6.Content)
                    : RbDataBits7.IsChecked.Value ? Converte.CInt(RbDataBits7.Content)
                    : RbDataBits8.IsChecked.Value ? Converte.CInt(RbDataBits8.Content)
                    : Converte.CInt(RbDataBits4.Content);
                // Parity codes are E = 0, M = 1, N = 2, O = 3 and S = 4, with 2 when none is
                // checked. Loading uses the same numbers.
                xParidadePorta = RbPariedadePortaE.IsChecked.Value ? 0
                    : RbPariedadePortaM.IsChecked.Value ? 1
                    : RbPariedadePortaN.IsChecked.Value ? 2
                    : RbPariedadePortaO.IsChecked.Value ? 3
                    : RbPariedadePortaS.IsChecked.Value ? 4
                    : 2;

                //Balança
                xBalanca = RbBalancaS.IsChecked.Value ? 1 : 0;
                // The scale model is saved as the checked radio's caption text, defaulting to the
                // RbBalModeloNem caption. Loading matches ModeloBal against literal names such as
                // Nenhuma and Toledo2180. A caption that differs from its case label would
                // therefore reload with no model checked.
                xModeloBalanca = RbBalModeloNem.IsChecked.Value ? RbBalModeloNem.Content.ToString()
                    : RbBalModeloFili.IsChecked.Value ? RbBalModeloFili.Content.ToString()
                    : RbBalModeloTol.IsChecked.Value ? RbBalModeloTol.Content.ToString()
                    : RbBalModeloTol2.IsChecked.Value ? RbBalModeloTol2.Content.ToString()
                    : RbBalModeloUra.IsChecked.Value ? RbBalModeloUra.Content.ToString()
                    : RbBalModeloLuc.IsChecked.Value ? RbBalModeloLuc.Content.ToString()
                    : RbBalModeloMag.IsChecked.Value ? RbBalModeloMag.Content.ToString()
                    : RbBalModeloDigi.IsChecked.Value ? RbBalModeloDigi.Content.ToString()
                    : RbBalModeloMage.IsChecked.Value ? RbBalModeloMage.Content.ToString()
                    : RbBalModeloUraP.IsChecked.Value ? RbBalModeloUraP.Content.ToString()
                    : RbBalModeloNem.Content.ToString();
                xPortaBalanca = TxtBalPortaComu.Text;
                // The scale port settings use the same caption-based values, codes and defaults as
                // the reader port above.
                xVelPortaBalanca = RbBalVeloPorta1200.IsChecked.Value ? Converte.CInt(RbBalVeloPorta1200.Content)
                    : RbBalVeloPorta1800.IsChecked.Value ? Converte.CInt(RbBalVeloPorta1800.Content)
                    : RbBalVeloPorta2400.IsChecked.Value ? Converte.CInt(RbBalVeloPorta2400.Content)
                    : RbBalVeloPorta4800.IsChecked.Value ? Converte.CInt(RbBalVeloPorta4800.Content)
                    : RbBalVeloPorta7200.IsChecked.Value ? Converte.CInt(RbBalVeloPorta7200.Content)
                    : RbBalVeloPorta9600.IsChecked.Value ? Converte.CInt(RbBalVeloPorta9600.Content)
                    : RbBalVeloPorta14400.IsChecked.Value ? Converte.CInt(RbBalVeloPorta14400.Content)
                    : RbBalVeloPorta19200.IsChecked.Value ? Converte.CInt(RbBalVeloPorta19200.Content)
                    : RbBalVeloPorta38400.IsChecked.Value ? Converte.CInt(RbBalVeloPorta38400.Content)
                    : RbBalVeloPorta57600.IsChecked.Value ? Converte.CInt(RbBalVeloPorta57600.Content)
                    : RbBalVeloPorta115200.IsChecked.Value ? Converte.CInt(RbBalVeloPorta115200.Content)
                    : RbBalVeloPorta128000.IsChecked.Value ? Converte.CInt(RbBalVeloPorta128000.Content)
                    : Converte.CInt(RbBalVeloPorta1200.Content);
                xStopBitsPortaBalanca = RbBalStopBitsO.IsChecked.Value ? 0
                    : RbBalStopBitsH.IsChecked.Value ? 1
                    : RbBalStopBitsT.IsChecked.Value ? 2
                    : 0;
                xDataBitsPortaBalanca = RbBalDataBits4.IsChecked.Value ? Converte.CInt(RbBalDataBits4.Content)
                    : RbBalDataBits5.IsChecked.Value ? Converte.CInt(RbBalDataBits5.Content)
                    : RbBalDataBits6.IsChecked.Value ? Converte.CInt(RbBalDataBits6.Content)
                    : RbBalDataBits7.IsChecked.Value ? Converte.CInt(RbBalDataBits7.Content)
                    : RbBalDataBits8.IsChecked.Value ? Converte.CInt(RbBalDataBits8.Content)
                    : Converte.CInt(RbBalDataBits4.Content);
                xParidadePortaBalanca = RbBalPariedadeE.IsChecked.Value ? 0
                    : RbBalPariedadeM.IsChecked.Value ? 1
                    : RbBalPariedadeN.IsChecked.Value ? 2
                    : RbBalPariedadeO.IsChecked.Value ? 3
                    : RbBalPariedadeS.IsChecked.Value ? 4
                    : 2;

                //Setor
                xSetor = TxtSetores.Text;
                // The column size and refresh interval go through Converte.CInt. The text loaded
                // from TamanhoSetor and IntervaloSetor therefore converts straight back.
                xProcessos = TxtProcessoTerminal.Text;
                xTamanhoSetor = Converte.CInt(TxtColunaSetor.Text);
                xTempoAtt = Converte.CInt(TxtIntervaloAtt.Text);

                //Config ProcTerminal
                xPrefixoLoginCartao = TxtLoginCodBarras.Text;
                // The insertion type is inverted from the radio: RbInsProdutoS checked saves 0,
                // anything else saves 1. This matches the load, which checks RbInsProdutoS for 0
                // and RbInsProdutoD for 1.
                xTipoLancamentoItemPdv = !RbInsProdutoS.IsChecked.Value ? 1 : 0;
                // Immediate item info codes are H = 0, C = 1 and S = 2, with 0 as the default.
                // They are the same codes that MostrarMaisInfItem is switched on when loading.
                xTipoInfImediataItemPdv = RbInfProdutoH.IsChecked.Value ? 0
                    : RbInfProdutoC.IsChecked.Value ? 1
                    : RbInfProdutoS.IsChecked.Value ? 2
                    : 0;
                xPermiteSelVendedor = Converte.CBool(RbSelectVendedorS.IsChecked);
                xBloqEstoque = Converte.CBool(RbBloqEstoqueS.IsChecked);
                xDelivery = Converte.CBool(RbDeliveryS.IsChecked);
                xPesqPedHistorico = Converte.CBool(RbPesquisaHisoticoS.IsChecked);
                xUtilizarDistanceMatrix = Converte.ToBoolean(RbUtilizarDistanceMatrixS.IsChecked);
                xArredondaTaxaEntrega = Converte.CBool(RbArredondaEntregaS.IsChecked);
                xEnderecoOrigem = Converte.CString(TxtCepOrigem.Text);
                // The price per km is converted with 2 decimal places, the same precision the fill
                // displays with F2.
                xValorKM = Converte.CDecimal(TxtValorKM.Text, 2);
                xTabelaPrecos = Converte.CString(TxtTabelas.Text);
                xDistanciaMaxima = Converte.CInt(TxtDistanciaMax.Text);
                xViewAcompanhaPerso = Converte.CBool(RbAcompanhamentoPersoS.IsChecked);
                xViewAcompanha = Converte.CBool(RbAcompanhamentoS.IsChecked);
                xFormaPag = Converte.CString(TxtFormaPag.Text);
                xProdutoEntrega = Converte.CString(TxtProdutoEntrega.Text);
                xCobrarCouvert = Converte.CBool(RbCobrarCouvertS.IsChecked);

                // The print type is the Tag of the selected ComboBoxItem. With nothing selected,
                // the cast yields null and reading Tag throws; that exception is swallowed and 0
                // is saved. The fill positions cbbTpImpressao by index from TpImpressao, so a
                // saved value reloads correctly only if each item's Tag equals its index.
                int xTpImpressao = 0;
                try
                {
                    xTpImpressao = Converte.ToInt(((ComboBoxItem)cbbTpImpressao.SelectedItem).Tag);
                }
                catch (Exception)
                {
                }

                bool xAplicarDescontoSeMenor = Converte.CBool(ValidarDescontoIfoodS.IsChecked);

                //Configuração Terminal Balança
                xCodProdBalanca = Converte.CString(TxtCodProdBalanca.Text);
                // A terminal of type Balanca cannot be saved without a scale product code; blank
                // or "0" counts as no code. The alert is shown first. The throw then jumps to the
                // outer catch, which hides the overlay and also shows the generic save error, and
                // nothing is written.
                if (String.IsNullOrEmpty(xCodProdBalanca) || xCodProdBalanca == "0")
                {
                    if (Converte.ToInt(xTpTerminal) == (int)Code.Models.Terminal.TpTerminal.Balanca)
                    {
                        Configuracoes.MostrarMensagem("Configurações do Terminal",
                            "Não é possivel salvar sem informar um código de produto nas configurações do Auto Atendimento Balança."
                            , Mensagem.TpMensagem.Alerta, new[] { "Ok" }, "OK", this, true, true);
                        throw new Exception();
                    }
                }

                xNomeUsuarioBalanca = Converte.CString(TxtNomeUsuario.Text);
                // The waiting time and operating mode are the Tags of the selected items. With no
                // selected item, reading Tag throws into the outer catch and the save is
                // abandoned.
                xTempoEspera = Converte.ToInt(((ComboBoxItem)cmbTpConfigTimerTerminalBalanca.SelectedItem).Tag);
                xModoOperacao = Converte.ToInt(((ComboBoxItem)cmbTpConfigImpAutoBalanca.SelectedItem).Tag);
                xUtilizarComanda = Converte.ToBoolean(rdbUtilizaComanda.IsChecked);
                bool xCodigoLetraAtivo = Converte.ToBoolean(rdbHabilitarCodigoLetra.IsChecked);

                TipoImportacaoProdutoEnum xTipoImportacao;
                // ImportarItemPrinciapl saves ImportarSomenteProduto and ImportarOpcoes saves
                // ImportarSomenteAcompanhamento. Anything else, ImportarItens included, saves
                // ImportarProdutoEAcompanhamento, and loading checks ImportarItens for that last
                // value.
                if (Converte.ToBoolean(ImportarItemPrinciapl.IsChecked))
                {
                    xTipoImportacao = TipoImportacaoProdutoEnum.ImportarSomenteProduto;
                }
                else if (Converte.ToBoolean(ImportarOpcoes.IsChecked))
                {
                    xTipoImportacao = TipoImportacaoProdutoEnum.ImportarSomenteAcompanhamento;
                }
                else
                {
                    xTipoImportacao = TipoImportacaoProdutoEnum.ImportarProdutoEAcompanhamento;
                }

                //Pido
                bool xUtilizarPido = false;
                string xSenhaPido = string.Empty;
                string xUsuarioPido = string.Empty;
                // Pido settings come straight from the password box, the user box and the
                // activation radio.
                xSenhaPido = txtPidoSenha.Password;
                xUsuarioPido = txtPidoUsuario.Text;
                xUtilizarPido = Converte.ToBoolean(PidoAtivar.IsChecked);

                //Ifood
                string xLoginRestaurante = string.Empty;
                string xSenhaRestaurante = string.Empty;
                string xCodProdGenerico = string.Empty;
                bool xUtilizaIfood = false;
                xUtilizaIfood = Converte.ToBoolean(AtivarIfood.IsChecked);
                xLoginRestaurante = Converte.ParseString(TxtLoginRestaurante.Text);
                xCodProdGenerico = Converte.ParseString(TxtCodProdGenericoIfood.Text);
                // The iFood restaurant password passes through
                // EncriptacaoSenha.ToEncriptStringCurrentUser before it is handed to
                // CriarArquivoConfiguracao.
                xSenhaRestaurante = EncriptacaoSenha.ToEncriptStringCurrentUser(TxtSenhaRestaurante.Password);

                //Configuração Ifood v2
                bool xUtilizaIfoodv2 = Converte.ToBoolean(AtivarIfoodV2.IsChecked);
                // The key saved here is whatever txtChaveAcessoIfood shows.
                // btnValidarAcessoIfood_Click overwrites that box with the code the user pastes.
                string xChaveAcessoIfoodV2 = txtChaveAcessoIfood.Text;

                //OSuper
                int? xOSuperLojaId = null;
                bool xUtilizarOSuper = false;
                string xOSuperApiDomain = string.Empty;
                string xOSuperIntegrationToken = string.Empty;
                // The OSuper store id is nullable, and the load shows a null id as an empty box.
                xOSuperLojaId = Converte.ToIntNullable(txtOSuperLojaId.Text);
                xUtilizarOSuper = Converte.ToBoolean(OSuperAtivar.IsChecked);
                xOSuperApiDomain = Converte.ParseString(txtOSuperApiDomain.Text);
                xOSuperIntegrationToken = Converte.ParseString(txtOSuperTokenIntegration.Text);

                //ClickMix
                bool xUtilizarClickMix = false;
                string xUsuarioClickMix = string.Empty;
                string xSenhaClickMix = string.Empty;
                xSenhaClickMix = txtClickMixSenha.Password;
                xUsuarioClickMix = txtClickMixUsuario.Text;
                xUtilizarClickMix = Converte.ToBoolean(ClickMixAtivar.IsChecked);

                bool xUtilizarNuvemShop = Converte.ToBoolean(NuvemShopAtivar.IsChecked);

                //Mercado Now
                bool xUtilizarMercadoNow = false;
                string xNowSNWToken = string.Empty;
                string xNowStoreBrand = string.Empty;
                xNowSNWToken = Converte.ParseString(txtMercNowSNWtoken.Text);
                xNowStoreBrand = Converte.ParseString(txtMercNowStoreBrand.Text);
                xUtilizarMercadoNow = Converte.ToBoolean(MercadoNowAtivar.IsChecked);

                //SiteMercado
                bool xUtilizarSiteMercado = false;
                string xCodigoServicoOnline = string.Empty;
                string xCodigoServicoProprio = string.Empty;
                string xSiteMercadoClientId = string.Empty;
                string xSiteMercadoClientSecret = string.Empty;
                string xDocumentoSiteMercado = string.Empty;
                string xIdLojaSiteMercado = string.Empty;
                xUtilizarSiteMercado = Converte.ToBoolean(SiteMercadoAtivar.IsChecked);
                xCodigoServicoOnline = Converte.ParseString(TxtCodigoServicoOnline.Text);
                xSiteMercadoClientId = Converte.ParseString(TxtSiteMercadoClientId.Text);
                xCodigoServicoProprio = Converte.ParseString(TxtCodigoServicoProprio.Text);
                xSiteMercadoClientSecret = Converte.ParseString(TxtSiteMercadoClientSecret.Text);
                // The SiteMercado document is reduced with ToAlphaNumericString, while the
                // SiteMercado store id is saved as raw text.
                xDocumentoSiteMercado = Converte.ToAlphaNumericString(TxtDocumentoSiteMercado.Text);
                xIdLojaSiteMercado = txtIdLojaSiteMercado.Text;

                //Ecommerce
                string xDocumentoLoja = string.Empty;
                bool xUtilizarEcommerce = false;
                // The e-commerce document is reduced like the CNPJ. The fill shows it formatted
                // through FormataDocumento.
                xDocumentoLoja = Converte.ToAlphaNumericString(txtDocumentoLojaEcommerce.Text);
                xUtilizarEcommerce = Converte.ToBoolean(ativaEcommerce.IsChecked);

                //Loja Integrada
                string xLojaIntegradaChave = string.Empty;
                bool xUtilizarLojaIntegrada = false;
                xLojaIntegradaChave = Converte.ParseString(txtChaveApi.Text);
                xUtilizarLojaIntegrada = Converte.ToBoolean(LojaIntegradaAtivar.IsChecked);

                //DeliveryVip
                string xChaveAcessoDeliverVip = Converte.ParseString(txtChaveDeliveryVip.Text);
                bool xUtilizarDelivervip = Converte.ToBoolean(DeliveryVipAtivar.IsChecked);

                // Registro_Limpar_Token runs when the management e-mail differs, or when the typed
                // password differs from the decrypted stored one. It runs before the configuration
                // is written, so it also takes effect if the save later fails. An unchanged e-mail
                // and password never trigger it.
                if (Configuracoes.Email != txtGestaoEmail.Text || EncriptacaoSenha.ToDecriptCurrentUser(Configuracoes.Senha) != txtGestaoSenha.Password)
                {
                    Configuracoes.ECommerce.Registro_Limpar_Token();
                }

                string xEmail = txtGestaoEmail.Text;
                // The management password is stored encrypted. The fill decrypts it back into
                // txtGestaoSenha.
                string xSenha = EncriptacaoSenha.ToEncriptStringCurrentUser(txtGestaoSenha.Password);

                string xGoToGoChave = string.Empty;
                bool xGoToGoAtivo = false;
                // Go2Go, Cardaps and Zomm are each read in their own try block. If reading throws,
                // an empty key and a false flag are saved for that integration.
                try
                {
                    xGoToGoChave = txtGo2GoChave.Text;
                    xGoToGoAtivo = Converte.ToBoolean(Go2GoAtivar.IsChecked);
                }
                catch
                {
                }

                string xCardapsChave = string.Empty;
                bool xCardapsAtivo = false;
                try
                {
                    xCardapsChave = txtCardapsChave.Text;
                    xCardapsAtivo = Converte.ToBoolean(CardapsAtivar.IsChecked);
                }
                catch
                {
                }

                string xZommChave = string.Empty;
                bool xZommAtivo = false;
                try
                {
                    xZommChave = txtZommChave.Text;
                    xZommAtivo = Converte.ToBoolean(ZommAtivar.IsChecked);
                }
                catch
                {
                }

                xRazaoSocialPDF = Converte.ParseString(TxtRazaoSocialPDF.Text);
                xEnderecoPDF = Converte.ParseString(TxtEnderecoPDF.Text);
                // The PDF phone number goes through FormatarTelefone both here and when the fill
                // loads it.
                xTelefonePDF = Configuracoes.FormatarTelefone(Converte.ParseString(TxtTelefonePDF.Text));
                xEmailSitePDF = Converte.ParseString(TxtEmailSitePDF.Text);

                // NaoImprimirPDF gives 0, ImprimirPDF gives 1 and PerguntarPDF gives 2. If none of
                // them is checked the option stays 0. Loading checks the same radios from
                // OpcaoImpressao.
                if (Converte.ToBoolean(NaoImprimirPDF.IsChecked))
                {
                    xOpcaoImpressaoPDF = 0;
                }
                else if (Converte.ToBoolean(ImprimirPDF.IsChecked))
                {
                    xOpcaoImpressaoPDF = 1;
                }
                else if (Converte.ToBoolean(PerguntarPDF.IsChecked))
                {
                    xOpcaoImpressaoPDF = 2;
                }

                xLoginZappLivery = Converte.ParseString(TxtZappLiveryUsuario.Text);
                // The ZappLivery password is encrypted the same way as the iFood one. The DDD is
                // kept as typed, and TxtDDDAuto_PreviewTextInput limits typed input to digits.
                xSenhaZappLivery = EncriptacaoSenha.ToEncriptStringCurrentUser(TxtZappLiverySenha.Password);
                xUtilizarZappLivery = Converte.ToBoolean(UtilizaZapLivery.IsChecked);
                xImpressaoViaFechamentoComanda = Converte.ToBoolean(ImpViaFechamentoComandaS.IsChecked);
                xDDD = TxtDDDAuto.Text;

                // Every value is passed positionally, so the order must follow the parameter list
                // of CriarArquivoConfiguracao exactly. Neighbouring arguments of the same type,
                // such as the many strings and bools, would still compile if swapped. A false
                // return leaves the window open. An exception goes to the outer catch instead.
                if (!Configuracoes.CriarArquivoConfiguracao(
                    Converte.ToInt(xTpTerminal),
                    Converte.ToAlphaNumericString(xCNPJLoja),
                    xIdLoja,
                    xEnderecoServidor,
                    xServicoImpressao,
                    xCamImpressora,
                    xVarSalaoSetor,
                    xInicializacao,
                    xCorPrimaria,
                    xCorSecundaria,
                    xCorTercaria,
                    xSatPrimaria,
                    xSatSecundaria,
                    xSatTercaria,
                    xBriPrimaria,
                    xBriSecundaria,
                    xBriTercaria,
                    xCodigoLetraAtivo,
                    xTpImpressao,
                    xVisualizacaoPreVenda,
                    xCodigoBarra,
                    xLeitorSerial,
                    xPorta,
                    xVelPorta,
                    xStopBitsPorta,
                    xDataBitsPorta,
                    xParidadePorta,
                    xBalanca,
                    xModeloBalanca,
                    xPortaBalanca,
                    xVelPortaBalanca,
                    xStopBitsPortaBalanca,
                    xDataBitsPortaBalanca,
                    xParidadePortaBalanca,
                    xTpViewSetor,
                    xColunaImpressasSetor,
                    xPrefixoLoginCartao,
                    xCodProdBalanca,
                    xNomeUsuarioBalanca,
                    xTempoEspera,
                    xModoOperacao,
                    xUtilizarComanda,
                    xTipoLancamentoItemPdv,
                    xUtilSelVendedor,
                    xTipoInfImediataItemPdv,
                    xBloqEstoque,
                    xImportBalComanda,
                    xPermiteSelVendedor,
                    xTabelaPrecos,
                    xVisualizacaoTelaPrincipalPreVenda,
                    xForcarComandaPreVenda,
                    xDelivery,
                    xApiDistancematrix,
                    xUtilizarDistanceMatrix,
                    xPesqPedHistorico,
                    xArredondaTaxaEntrega,
                    xEnderecoOrigem,
                    xValorKM,
                    xDistanciaMaxima,
                    xViewAcompanha,
                    xViewAcompanhaPerso,
                    xFormaPag,
                    xProdutoEntrega,
                    xCobrarCouvert,
                    xSetor,
                    xProcessos,
                    xTamanhoSetor,
                    xTempoAtt,
                    Converte.ToBoolean(Converte.ToInt(xTecladoVirtual)),
                    xLoginRestaurante,
                    xSenhaRestaurante,
                    xCodProdGenerico,
                    xUtilizaIfood,
                    xAplicarDescontoSeMenor,
                    xSiteMercadoClientId,
                    xSiteMercadoClientSecret,
                    xUtilizarSiteMercado,
                    xCodigoServicoProprio,
                    xCodigoServicoOnline,
                    xDocumentoSiteMercado,
                    xIdLojaSiteMercado,
                    xNowSNWToken,
                    xNowStoreBrand,
                    xUtilizarMercadoNow,
                    xRazaoSocialPDF,
                    xEmailSitePDF,
                    xTelefonePDF,
                    xEnderecoPDF,
                    xOpcaoImpressaoPDF,
                    xLoginZappLivery,
                    xSenhaZappLivery,
                    xUtilizarZappLivery,
                    xImpressaoViaFechamentoComanda,
                    xDDD,
                    xDocumentoLoja,
                    xUtilizarEcommerce,
                    xEmail,
                    xSenha,
                    xLojaIntegradaChave,
                    xUtilizarLojaIntegrada,
                    xOSuperLojaId,
                    xUtilizarOSuper,
                    xOSuperApiDomain,
                    xOSuperIntegrationToken,
                    xSenhaPido,
                    xUsuarioPido,
                    xUtilizarPido,
                    xSenhaClickMix,
                    xUsuarioClickMix,
                    xUtilizarClickMix,
                    xUtilizarNuvemShop,
                    xChaveAcessoDeliverVip,
                    xUtilizarDelivervip,
                    xUtilizaIfoodv2,
                    xChaveAcessoIfoodV2,
                    xTipoImportacao,
                    xGoToGoAtivo,
                    xGoToGoChave,
                    xCardapsAtivo,
                    xCardapsChave,
                    xZommAtivo,
                    xZommChave
                    ))
                {
                    // On a false return the overlay is hidden, the error is shown and the window
                    // stays open with the edited values.
                    Configuracoes.OcultarCarregando();
                    Configuracoes.MostrarMensagem("Salvar Configurações",
                            "Houve um erro ao Salvar as Configurações"
                            , Mensagem.TpMensagem.Erro, new[] { "Ok" }, "OK", this, true, true);
                    return;
                }

                // On success the overlay is hidden first. FrmInicial.Reiniciar and ReinicializaPDV
                // then restart so the new settings are picked up. The same two calls end
                // BtnVoltar_Click when the user discards changes.
                Configuracoes.OcultarCarregando();
                Configuracoes.FrmInicial.Reiniciar(this);

                //Reinicializar o PDV para acatar as mudanças
                Configuracoes.FrmInicial.ReinicializaPDV();
            }
            catch (Exception)
            {
                Configuracoes.OcultarCarregando();
                Configuracoes.MostrarMensagem("Salvar Configurações",
                        "Houve um erro ao Salvar as Configurações"
                        , Mensagem.TpMensagem.Erro, new[] { "Ok" }, "OK", this, true, true);
            }
        }

        /// <summary>
        /// Método auxiliar para mostrar/esconder itens relacionados ao tipo de terminal
        /// </summary>
        /// <param name="xTpVisu">0-PVenda, 1-PVendaSetor, 2-Pedido Eletronico, 3-Pedido Balança, 400-Sem comanda, 401-Utilizar Comanda, 501-Visual Cod Barras, 502-Invisual Cod Barras, 601-Visual Balança, 602-Invisual Balança, 701-Visual Ecommerce, 702-Invisual Ecommerce, 801-Visual Zapp Livery, 802-Invisual Zapp Livery, 901-Visual Impressão PDF, 902-Invisual Impressão PDF, 911-Visual Delivery, 912-Invisual Delivery</param>
        private void VisualizacaoItens(int xTpVisu)
        {
            // Codes 0 to 3 set the whole layout for a terminal type, and each of them sets the
            // same eight panels. The other codes touch one panel or one control each, so they can
            // be combined after a layout call. A value with no case changes nothing.
            switch (xTpVisu)
            {
                case 0:
                    {
                        //PVenda
                        GridConfigPreVenda.Visibility = Visibility.Collapsed;
                        GridConfigVisuSetor.Visibility = Visibility.Collapsed;
                        GridEcommerce.Visibility = Visibility.Collapsed;
                        GridZaapDelivery.Visibility = Visibility.Collapsed;
                        GridImprimirPdf.Visibility = Visibility.Collapsed;
                        GridDevlivery.Visibility = Visibility.Collapsed;
                        GridConfigVenda.Visibility = Visibility.Visible;
                        GridConfigTerminalBalanca.Visibility = Visibility.Collapsed;

                        break;
                    }
                case 1:
                    {
                        //PVenda Setor
                        GridConfigVisuSetor.Visibility = Visibility.Visible;
                        GridConfigPreVenda.Visibility = Visibility.Collapsed;
                        GridEcommerce.Visibility = Visibility.Collapsed;
                        GridZaapDelivery.Visibility = Visibility.Collapsed;
                        GridImprimirPdf.Visibility = Visibility.Collapsed;
                        GridDevlivery.Visibility = Visibility.Collapsed;
                        GridConfigVenda.Visibility = Visibility.Collapsed;
                        GridConfigTerminalBalanca.Visibility = Visibility.Collapsed;
                        break;
                    }
                // Among the terminal types, only the electronic-order type shows the pre-sale,
                // e-commerce, ZappLivery, PDF and delivery panels.
                case 2:
                    {
                        //Pedido Eletronico
                        GridConfigPreVenda.Visibility = Visibility.Visible;
                        GridConfigVisuSetor.Visibility = Visibility.Collapsed;
                        GridEcommerce.Visibility = Visibility.Visible;
                        GridZaapDelivery.Visibility = Visibility.Visible;
                        GridImprimirPdf.Visibility = Visibility.Visible;
                        GridDevlivery.Visibility = Visibility.Visible;
                        GridConfigVenda.Visibility = Visibility.Visible;
                        GridConfigTerminalBalanca.Visibility = Visibility.Collapsed;
                        break;
                    }
                case 3:
                    {
                        //Pedido Balança
                        GridConfigPreVenda.Visibility = Visibility.Collapsed;
                        GridConfigVenda.Visibility = Visibility.Collapsed;
                        // Besides setting the layout, the scale terminal forces seller selection
                        // off by checking rdbDesabilitarSelecionarVendedor. Switching to another
                        // terminal type later does not restore the previous choice.
                        rdbDesabilitarSelecionarVendedor.IsChecked = true;
                        GridConfigVisuSetor.Visibility = Visibility.Collapsed;
                        GridEcommerce.Visibility = Visibility.Collapsed;
                        GridZaapDelivery.Visibility = Visibility.Collapsed;
                        GridImprimirPdf.Visibility = Visibility.Collapsed;
                        GridDevlivery.Visibility = Visibility.Collapsed;
                        GridConfigTerminalBalanca.Visibility = Visibility.Visible;
                        break;
                    }
                // Without a comanda, the operating-mode combo is locked at index 1. With one, it
                // is unlocked and reset to index 0. Both cases overwrite whatever mode the user or
                // the load had selected.
                case 400:
                    {
                        //Sem comanda na balança
                        cmbTpConfigImpAutoBalanca.IsEnabled = false;
                        cmbTpConfigImpAutoBalanca.SelectedIndex = 1;
                        break;
                    }
                case 401:
                    {
                        //Utilizar comanda na balança
                        cmbTpConfigImpAutoBalanca.IsEnabled = true;
                        cmbTpConfigImpAutoBalanca.SelectedIndex = 0;
                        break;
                    }
                case 501:
                    {
                        //Visualizar Codigo de Barras
                        GridConfigLeitor.Visibility = Visibility.Visible;
                        break;
                    }
                case 502:
                    {
                        //Invisualizar Codigo de Barras
                        GridConfigLeitor.Visibility = Visibility.Collapsed;
                        break;
                    }
                case 601:
                    {
                        //Visualizar Balança
                        GridConfigBalanca.Visibility = Visibility.Visible;
                        break;
                    }
                case 602:
                    {
                        //Invisualizar Balança
                        GridConfigBalanca.Visibility = Visibility.Collapsed;
                        break;
                    }
                // Each remaining pair of codes toggles a single inner panel, and the second code
                // of a pair collapses the same panel the first one shows.
                case 701:
                    {
                        //Ecommerce Ativo
                        grdEcommerce.Visibility = Visibility.Visible;
                        break;
                    }
                case 702:
                    {
                        //Ecommerce Inativo
                        grdEcommerce.Visibility = Visibility.Collapsed;
                        break;
                    }
                case 801:
                    {
                        //Zapp Delivery Ativo
                        grdZapLivery.Visibility = Visibility.Visible;
                        break;
                    }
                case 802:
                    {
                        //Zapp Delivery Inativo
                        grdZapLivery.Visibility = Visibility.Collapsed;
                        break;
                    }
                case 901:
                    {
                        //Impressao PDF
                        grdPdf.Visibility = Visibility.Visible;
                        break;
                    }
                case 902:
                    {
                        //Impressao PDF
                        grdPdf.Visibility = Visibility.Collapsed;
                        break;
                    }
                case 911:
                    {
                        grdDeliveryConfig.Visibility = Visibility.Visible;
                        break;
                    }
                case 912:
                    {
                        grdDeliveryConfig.Visibility = Visibility.Collapsed;
                        break;
                    }
            }
        }

        /// <summary>
        /// While comandas are in use, the first waiting-time option is disabled, a selection on it
        /// moves to index 1, and a tooltip explains why. Without a comanda the option is re-enabled
        /// with the tooltip cleared. If neither radio is checked, the item keeps its current
        /// enabled state. Any exception, such as an empty item list or an item that is not a
        /// ComboBoxItem, is swallowed.
        /// </summary>
        private void ValidarTempoImpressao()
        {
            try
            {
                var xItem = (ComboBoxItem)cmbTpConfigTimerTerminalBalanca.Items[0];
                xItem.ToolTip = string.Empty;
                if (rdbUtilizaComanda.IsChecked == true)
                {
                    xItem.IsEnabled = false;
                    if (cmbTpConfigTimerTerminalBalanca.SelectedIndex == 0)
                    {
                        cmbTpConfigTimerTerminalBalanca.SelectedIndex = 1;
                    }
                    xItem.ToolTip = "Não é possivel definir como instantâneo utilizando comandas.";
                }
                else if (rdbSemComanda.IsChecked == true)
                {
                    xItem.IsEnabled = true;
                }
            }
            catch (Exception)
            {

            }

        }

        #endregion

        #region Eventos Formulario

        /// <summary>
        /// Hides Window.Show with a version that always throws, steering callers to Show(Window,
        /// bool?). Because it hides rather than overrides, a call through a Window-typed reference
        /// still reaches Window.Show and skips the setup in the other overload.
        /// </summary>
        public new void Show()
        {
            throw (new Exception("Utilize o Metodo Show"));
        }

        /// <summary>
        /// Clears the current user, makes this the application's main window, lets Detalhes1 fill
        /// its data, then shows and activates the window and applies Configuracoes.StatusTela. A
        /// worker thread waits 50 ms and posts the rest back with BeginInvoke: hiding FrmInicial
        /// and closing or hiding the calling window. This window is therefore already showing when
        /// the previous one disappears.
        /// </summary>
        public void Show(Window xWindow = null, bool? xClose = null)
        {
            Configuracoes.Usuario = String.Empty;

            Application.Current.MainWindow = this;
            Detalhes1.PreencheDados();
            this.UpdateLayout();

            Application.Current.MainWindow = this;
            base.Show();
            Activate();
            WindowState = Configuracoes.StatusTela;
            this.Focus();

            // Hide the Parent Form
            var TimerFecha = new System.Threading.Thread(
                delegate ()
                {
                    System.Threading.Thread.Sleep(50);
                    this.Dispatcher.BeginInvoke(new Action(delegate ()
                    {
                        //Esconder formulario parente principal
                        Configuracoes.FrmInicial.Hide();

                        // Fecha a Janela Anterior
                        if (xWindow != null && Converte.CBool(xClose))
                        {
                            xWindow.Close();
                        }

                        if (xWindow != null && !Converte.CBool(xClose))
                        {
                            xWindow.Hide();
                        }
                    }));
                }
            );
            TimerFecha.Start();
        }

        #endregion

        #region Eventos Controles


        /// <summary>
        /// Copies every setting from Configuracoes into the controls and wires the text boxes'
        /// GotFocus to Configuracoes.onAbrirTecladoVirtual. It runs while xCarregandoTela is true,
        /// so setting IsChecked does not fire the panel handlers, and each section calls
        /// VisualizacaoItens directly instead. An exception outside the inner try blocks jumps to
        /// the catch, which leaves every later control unfilled and hides the overlay.
        /// </summary>
        private void Registro_PreencherConfiguracoes()
        {
            try
            {
                //1-Visualização
                TxtEnderecoServicor.GotFocus += Configuracoes.onAbrirTecladoVirtual;
                TxtEnderecoServicor.Text = Configuracoes.TerminalServerIp;
                TxtIdLoja.GotFocus += Configuracoes.onAbrirTecladoVirtual;
                TxtIdLoja.Text = Configuracoes.IdLoja.ToString();
                RbTecladoS.IsChecked = Configuracoes.TecladoVirtual;
                RbTecladoN.IsChecked = !Configuracoes.TecladoVirtual;

                //Configuração Pré-Venda
                switch (Configuracoes.TipoTerminal)
                {
                    case 0:
                        RbTerminalM.IsChecked = true;
                        VisualizacaoItens(0);
                        break;
                    case 1:
                        RbTerminalS.IsChecked = true;
                        VisualizacaoItens(1);
                        break;
                    case 2:
                        RbTerminalV.IsChecked = true;
                        VisualizacaoItens(2);
                        break;
                    case 3:
                        RbTerminalB.IsChecked = true;
                        VisualizacaoItens(3);
                        break;
                }

                rdbDesabilitarSelecionarVendedor.IsChecked = !Configuracoes.SelecionarVendedor;
                rdbHabilitarSelecionarVendedor.IsChecked = Configuracoes.SelecionarVendedor;

                //Configuração Terminal Balança
                TxtCodProdBalanca.Text = Configuracoes.CodProdutoBalanca;
                TxtNomeUsuario.Text = Configuracoes.NomeUsuario;

                // The stored waiting time maps to a combo index by subtracting 4, while 0 stays at
                // index 0. For example, 5 selects index 1 and 6 selects index 2. Registro_Salvar
                // stores the Tag of the selected item, not the index.
                if (Configuracoes.TempoEspera != 0)
                {
                    cmbTpConfigTimerTerminalBalanca.SelectedIndex = Configuracoes.TempoEspera - 4;
                }
                else
                {
                    cmbTpConfigTimerTerminalBalanca.SelectedIndex = Configuracoes.TempoEspera;
                }
                // This index is overridden right after when the terminal works without a comanda,
                // because VisualizacaoItens(400) forces index 1 and disables the combo.
                cmbTpConfigImpAutoBalanca.SelectedIndex = Configuracoes.ModoOperacaoAutoAtendimento;


                rdbSemComanda.IsChecked = !Configuracoes.SelecionaOperaComanda;
                rdbUtilizaComanda.IsChecked = Configuracoes.SelecionaOperaComanda;

                //Não forçar comanda driblando a visualização.
                if (rdbSemComanda.IsChecked == true)
                {
                    VisualizacaoItens(400);
                }
                else
                {
                    cmbTpConfigImpAutoBalanca.IsEnabled = true;
                }


                //Configuração Pedido Eletronico
                //2-Impressão
                var xConfgImpress = Configuracoes.CaminhoImpressora.Split(new[] { "|" }, StringSplitOptions.None);
                var xCaminhoImp = string.Empty;
                var xQtdColunaImp = 57;
                var xQtdVias = 1;
                var xModeloImpressao = "Generico";


                if (xConfgImpress.Length > 0) xCaminhoImp = xConfgImpress[0].ToString();
                if (xConfgImpress.Length > 1) xQtdColunaImp = Converte.CInt(xConfgImpress[1]);
                if (xConfgImpress.Length > 2) xModeloImpressao = xConfgImpress[2].ToString();
                // A copy segment whose conversion throws falls back to 1.
                if (xConfgImpress.Length > 3)
                {
                    try
                    {
                        xQtdVias = Converte.ToInt(xConfgImpress[3]);
                    }
                    catch
                    {
                        xQtdVias = 1;
                    }

                }
                // The print-type combo is positioned by index from TpImpressao, whereas saving
                // reads the selected item's Tag.
                cbbTpImpressao.SelectedIndex = Converte.ToInt(Configuracoes.TpImpressao);

                TxtCamImpressora.GotFocus += Configuracoes.onAbrirTecladoVirtual;
                TxtCamImpressora.Text = xCaminhoImp.ToString();
                TxtQtdViasImpressao.Text = xQtdVias.ToString();

                TxtCnpjLoja.GotFocus += Configuracoes.onAbrirTecladoVirtual;
                // Documents are shown formatted by FormataDocumento and reduced back with
                // ToAlphaNumericString on save.
                TxtCnpjLoja.Text = Funcoes.FormataDocumento(Configuracoes.CnpjLoja.ToString());
                txtDocumentoLojaEcommerce.GotFocus += Configuracoes.onAbrirTecladoVirtual;
                TxtDocumentoSiteMercado.GotFocus += Configuracoes.onAbrirTecladoVirtual;


                TxtVarSalaoSetor.GotFocus += Configuracoes.onAbrirTecladoVirtual;
                TxtVarSalaoSetor.Text = Funcoes.FormataDocumento(Configuracoes.VariavelSalaoSetor.ToString());

                TxtQtdColunas.GotFocus += Configuracoes.onAbrirTecladoVirtual;
                TxtQtdColunas.Text = xQtdColunaImp.ToString();

                // If the saved model is not among the loaded model values, nothing is selected,
                // and the next save writes an empty model segment.
                cmbModImpressora.SelectedValue = xModeloImpressao;


                if (Configuracoes.Inicializacao == 1)
                {
                    RbInicializarS.IsChecked = true;
                }
                else
                {
                    RbInicializarN.IsChecked = true;
                }

                //4-Leitor Código de barras
                if (Configuracoes.VisuLeitorCod == 1)
                {
                    RbCodBarraS.IsChecked = true;
                    VisualizacaoItens(501);
                }
                else
                {
                    RbCodBarraN.IsChecked = true;
                    VisualizacaoItens(502);
                }

                //5-Leitor serial
                if (Configuracoes.LeitorSerial == 1)
                {
                    RbLeitorSerialS.IsChecked = true;
                }
                else
                {
                    RbLeitorSerialN.IsChecked = true;
                }

                TxtPorta.GotFocus += Configuracoes.onAbrirTecladoVirtual;
                TxtPorta.Text = Configuracoes.Porta;

                // Each serial switch checks one radio per known value. An unknown stored value
                // leaves the group unset, and Registro_Salvar then falls back to its defaults:
                // parity 2, stop bits 0, data bits from the 4 radio, and the 1200 radio's baud
                // rate.
                switch (Configuracoes.Paridade)
                {
                    case 0:
                        RbPariedadePortaE.IsChecked = true;
                        break;
                    case 1:
                        RbPariedadePortaM.IsChecked = true;
                        break;
                    case 2:
                        RbPariedadePortaN.IsChecked = true;
                        break;
                    case 3:
                        RbPariedadePortaO.IsChecked = true;
                        break;
                    case 4:
                        RbPariedadePortaS.IsChecked = true;
                        break;
                }

                switch (Configuracoes.BitsPorta)
                {
                    case 0:
                        RbStopBitsO.IsChecked = true;
                        break;
                    case 1:
                        RbStopBitsH.IsChecked = true;
                        break;
                    case 2:
                        RbStopBitsT.IsChecked = true;
                        break;
                }

                switch (Configuracoes.DataBits)
                {
                    case 4:
                        RbDataBits4.IsChecked = true;
                        break;
                    case 5:
                        RbDataBits5.IsChecked = true;
                        break;
                    case 6:
                        RbDataBits6.IsChecked = true;
                        break;
                    case 7:
                        RbDataBits7.IsChecked = true;
                        break;
                    case 8:
                        RbDataBits8.IsChecked = true;
                        break;
                }

                switch (Configuracoes.VelPorta)
                {
                    case 1200:
                        RbVelPorta1200.IsChecked = true;
                        break;
                    case 1800:
                        RbVelPorta1800.IsChecked = true;
                        break;
                    case 2400:
                        RbVelPorta2400.IsChecked = true;
                        break;
                    case 4800:
                        RbVelPorta4800.IsChecked = true;
                        break;
                    case 7200:
                        RbVelPorta7200.IsChecked = true;
                        break;
                    case 9600:
                        RbVelPorta9600.IsChecked = true;
                        break;
                    case 14400:
                        RbVelPorta14400.IsChecked = true;
                        break;
                    case 19200:
                        RbVelPorta19200.IsChecked = true;
                        break;
                    case 38400:
                        RbVelPorta38400.IsChecked = true;
                        break;
                    case 57600:
                        RbVelPorta57600.IsChecked = true;
                        break;
                    case 115200:
                        RbVelPorta115200.IsChecked = true;
                        break;
                    case 128000:
                        RbVelPorta128000.IsChecked = true;
                        break;
                }

                //6-Balanca
                if (Configuracoes.VisuBalanca == 1)
                {
                    RbBalancaS.IsChecked = true;
                    VisualizacaoItens(601);
                }
                else
                {
                    RbBalancaN.IsChecked = true;
                    VisualizacaoItens(602);
                }

                // The scale model is matched by name. A null or unknown name leaves all model
                // radios unchecked, which saves as the RbBalModeloNem caption.
                if (Configuracoes.ModeloBal != null)
                    switch (Configuracoes.ModeloBal)
                    {
                        case "Nenhuma":
                            RbBalModeloNem.IsChecked = true;
                            break;
                        case "Filizola":
                            RbBalModeloFili.IsChecked = true;
                            break;
                        case "Toledo":
                            RbBalModeloTol.IsChecked = true;
                            break;
                        case "Toledo2180":
                            RbBalModeloTol2.IsChecked = true;
                            break;
                        case "Urano":
                            RbBalModeloUra.IsChecked = true;
                            break;
                        case "LucasTec":
                            RbBalModeloLuc.IsChecked = true;
                            break;
                        case "Magna":
                            RbBalModeloMag.IsChecked = true;
                            break;
                        case "Digitron":
                            RbBalModeloDigi.IsChecked = true;
                            break;
                        case "Magellan":
                            RbBalModeloMage.IsChecked = true;
                            break;
                        case "UranoPOP":
                            RbBalModeloUraP.IsChecked = true;
                            break;
                    }

                TxtBalPortaComu.GotFocus += Configuracoes.onAbrirTecladoVirtual;
                TxtBalPortaComu.Text = Configuracoes.PortaBal;

                // The scale port radios follow the same one-radio-per-known-value rule as the
                // reader port above.
                switch (Configuracoes.VelPortaBal)
                {
                    case 1200:
                        RbBalVeloPorta1200.IsChecked = true;
                        break;
                    case 1800:
                        RbBalVeloPorta1800.IsChecked = true;
                        break;
                    case 2400:
                        RbBalVeloPorta2400.IsChecked = true;
                        break;
                    case 4800:
                        RbBalVeloPorta4800.IsChecked = true;
                        break;
                    case 7200:
                        RbBalVeloPorta7200.IsChecked = true;
                        break;
                    case 9600:
                        RbBalVeloPorta9600.IsChecked = true;
                        break;
                    case 14400:
                        RbBalVeloPorta14400.IsChecked = true;
                        break;
                    case 19200:
                        RbBalVeloPorta19200.IsChecked = true;
                        break;
                    case 38400:
                        RbBalVeloPorta38400.IsChecked = true;
                        break;
                    case 57600:
                        RbBalVeloPorta57600.IsChecked = true;
                        break;
                    case 115200:
                        RbBalVeloPorta115200.IsChecked = true;
                        break;
                    case 128000:
                        RbBalVeloPorta128000.IsChecked = true;
                        break;
                }

                switch (Configuracoes.BitsPortaBal)
                {
                    case 0:
                        RbBalStopBitsO.IsChecked = true;
                        break;
                    case 1:
                        RbBalStopBitsH.IsChecked = true;
                        break;
                    case 2:
                        RbBalStopBitsT.IsChecked = true;
                        break;
                }

                switch (Configuracoes.DataBitsBal)
                {
                    case 4:
                        RbBalDataBits4.IsChecked = true;
                        break;
                    case 5:
                        RbBalDataBits5.IsChecked = true;
                        break;
                    case 6:
                        RbBalDataBits6.IsChecked = true;
                        break;
                    case 7:
                        RbBalDataBits7.IsChecked = true;
                        break;
                    case 8:
                        RbBalDataBits8.IsChecked = true;
                        break;
                }

                switch (Configuracoes.ParidadeBal)
                {
                    case 0:
                        RbBalPariedadeE.IsChecked = true;
                        break;
                    case 1:
                        RbBalPariedadeM.IsChecked = true;
                        break;
                    case 2:
                        RbBalPariedadeN.IsChecked = true;
                        break;
                    case 3:
                        RbBalPariedadeO.IsChecked = true;
                        break;
                    case 4:
                        RbBalPariedadeS.IsChecked = true;
                        break;
                }

                //8-Config ProcTerminal
                TxtLoginCodBarras.GotFocus += Configuracoes.onAbrirTecladoVirtual;
                TxtLoginCodBarras.Text = Configuracoes.PrefixoLoginCartao.ToString();

                // Only 0 and 1 check a radio. Any other TipoInsercaoItem leaves both radios
                // unchecked, which saves as 1.
                RbInsProdutoS.IsChecked = Configuracoes.TipoInsercaoItem == 0;
                RbInsProdutoD.IsChecked = Configuracoes.TipoInsercaoItem == 1;

                switch (Configuracoes.MostrarMaisInfItem)
                {
                    case 0:
                        RbInfProdutoH.IsChecked = true;
                        break;
                    case 1:
                        RbInfProdutoC.IsChecked = true;
                        break;
                    case 2:
                        RbInfProdutoS.IsChecked = true;
                        break;
                }

                RbSelectVendedorS.IsChecked = Configuracoes.PermiteSelVendedor;
                RbSelectVendedorN.IsChecked = !Configuracoes.PermiteSelVendedor;

                RbBloqEstoqueS.IsChecked = Configuracoes.BloquearEstoque;
                RbBloqEstoqueN.IsChecked = !Configuracoes.BloquearEstoque;

                RbDeliveryS.IsChecked = Configuracoes.UtilizarDelivery;
                RbDeliveryN.IsChecked = !Configuracoes.UtilizarDelivery;

                txtApiDistancematrix.Text = Configuracoes.ApiDistancematrix;


                // The delivery settings panel follows UtilizarDelivery, using codes 911 and 912.
                if (Configuracoes.UtilizarDelivery)
                {
                    VisualizacaoItens(911);
                }
                else
                {
                    VisualizacaoItens(912);
                }

                RbPesquisaHisoticoS.IsChecked = Configuracoes.PesquisaHistorico;
                RbPesquisaHisoticoN.IsChecked = !Configuracoes.PesquisaHistorico;

                RbPesquisaHisoticoN.IsChecked = !Configuracoes.PesquisaHistorico;
                RbArredondaEntregaS.IsChecked = Configuracoes.ArredondaTaxaEntrega;
                RbArredondaEntregaN.IsChecked = !Configuracoes.ArredondaTaxaEntrega;
                TxtCepOrigem.Text = Configuracoes.EnderecoOrigem;
                TxtDistanciaMax.Text = Configuracoes.DistanciaMaxima.ToString();
                RbUtilizarDistanceMatrixS.IsChecked = Configuracoes.UtilizarDistanceMatrix;
                RbUtilizarDistanceMatrixN.IsChecked = !Configuracoes.UtilizarDistanceMatrix;
                // The price per km is shown with two decimals through F2, in the current culture's
                // format, matching the two places used when saving.
                TxtValorKM.Text = Configuracoes.ValorKM.ToString("F2");
                TxtTabelas.Text = Configuracoes.TabelaPrecos;
                TxtFormaPag.GotFocus += Configuracoes.onAbrirTecladoVirtual;
                TxtFormaPag.Text = Configuracoes.FormaPagamento;
                TxtProdutoEntrega.GotFocus += Configuracoes.onAbrirTecladoVirtual;
                TxtProdutoEntrega.Text = Configuracoes.CodigoEntrega;

                RbAcompanhamentoS.IsChecked = Configuracoes.HabilitarAcompanhamento;
                RbAcompanhamentoN.IsChecked = !Configuracoes.HabilitarAcompanhamento;
                RbAcompanhamentoPersoS.IsChecked = Configuracoes.HabilitarAcompanhamentoPersonalizado;
                RbAcompanhamentoPersoN.IsChecked = !Configuracoes.HabilitarAcompanhamentoPersonalizado;

                RbCobrarCouvertS.IsChecked = Configuracoes.CobrarCouvertGarcon;
                RbCobrarCouvertN.IsChecked = !Configuracoes.CobrarCouvertGarcon;

                TxtSetores.GotFocus += Configuracoes.onAbrirTecladoVirtual;
                TxtSetores.Text = Configuracoes.Setores;
                rdbHabilitarCodigoLetra.IsChecked = Configuracoes.CodigoLetraAtivo;
                rdbDesabilitarCodigoLetra.IsChecked = !Configuracoes.CodigoLetraAtivo;

                // Grade selects the grid view. Any other value falls back to the standard view,
                // which saves as Normal.
                if (Configuracoes.VisualizacaoTelaPrincipalPreVenda == Configuracoes.EnumVisualizacaoTelaPrincipalPreVenda.Grade)
                {
                    rdbVisualizacaoGrade.IsChecked = true;
                    rdbVisualizacaoPadrao.IsChecked = false;
                }
                else
                {
                    rdbVisualizacaoGrade.IsChecked = false;
                    rdbVisualizacaoPadrao.IsChecked = true;
                }
                rdbForcarComandaPreVenda.IsChecked = Configuracoes.ForcarComandaPreVenda;
                rdbNaoForcarComandaPreVenda.IsChecked = !Configuracoes.ForcarComandaPreVenda;
                TxtProcessoTerminal.GotFocus += Configuracoes.onAbrirTecladoVirtual;
                TxtProcessoTerminal.Text = Configuracoes.Processos;
                TxtColunaSetor.GotFocus += Configuracoes.onAbrirTecladoVirtual;
                TxtColunaSetor.Text = Configuracoes.TamanhoSetor.ToString();
                TxtIntervaloAtt.GotFocus += Configuracoes.onAbrirTecladoVirtual;
                TxtIntervaloAtt.Text = Configuracoes.IntervaloSetor.ToString();

                //Cores
                sldCorPrimaria.Value = (double)Converte.CDecimal(Configuracoes.Hue_Primaria.ToString(), 2);
                txtCor.Text = ((double)Converte.CDecimal(Configuracoes.Hue_Primaria.ToString(), 2)).ToString();
                txtCor.GotFocus += Configuracoes.onAbrirTecladoVirtual;

                sldSaturationPrimaria.Value = (double)Converte.CDecimal(Configuracoes.Saturation_Primaria.ToString(), 2);
                txtSaturacao.Text = ((double)Converte.CDecimal(Configuracoes.Saturation_Primaria.ToString(), 2)).ToString();
                txtSaturacao.GotFocus += Configuracoes.onAbrirTecladoVirtual;


                sldBrightnessPrimaria.Value = (double)Converte.CDecimal(Configuracoes.Brightness_Primaria.ToString(), 2);
                txtBrilho.Text = ((double)Converte.CDecimal(Configuracoes.Brightness_Primaria.ToString(), 2)).ToString();
                txtBrilho.GotFocus += Configuracoes.onAbrirTecladoVirtual;

                //Ifood
                TxtLoginRestaurante.Text = Configuracoes.ECommerce.Ifood.LoginRestaurante;
                TxtSenhaRestaurante.Password = Configuracoes.ECommerce.Ifood.SenhaRestaurante;
                TxtCodProdGenericoIfood.Text = Configuracoes.ECommerce.CodigoProdutoGenerico;
                AtivarIfood.IsChecked = Configuracoes.ECommerce.Ifood.UtilizaECommerce;
                // Each integration pairs an activate radio with a deactivate radio. The deactivate
                // radio is set to the negation of the activate one, so exactly one of them is
                // checked.
                DesativarIfood.IsChecked = !AtivarIfood.IsChecked;

                //Configuração Ifood V2
                AtivarIfoodV2.IsChecked = Configuracoes.ECommerce.IfoodV2.UtilizaECommerce;
                DesativarIfoodV2.IsChecked = !AtivarIfoodV2.IsChecked;
                txtChaveAcessoIfood.Text = Configuracoes.ECommerce.IfoodV2.ChaveAcesso;

                //SiteMercado
                TxtSiteMercadoClientId.Text = Configuracoes.ECommerce.SiteMercado.ClientId;
                TxtSiteMercadoClientSecret.Text = Configuracoes.ECommerce.SiteMercado.ClientSecret;
                SiteMercadoAtivar.IsChecked = Configuracoes.ECommerce.SiteMercado.UtilizaECommerce;
                SiteMercadoDesativar.IsChecked = !SiteMercadoAtivar.IsChecked;
                TxtDocumentoSiteMercado.Text = Configuracoes.ECommerce.SiteMercado.DocumentoLoja;
                txtIdLojaSiteMercado.Text = Configuracoes.ECommerce.SiteMercado.IdLoja;

                //DV
                if (Configuracoes.ECommerce.EcommerceAtivo)
                {
                    ativaEcommerce.IsChecked = true;
                    VisualizacaoItens(701);
                }
                else
                {
                    desativaEcommerce.IsChecked = true;
                    VisualizacaoItens(702);
                }

                try
                {
                    // Any exception while formatting the stored document leaves the box as it was,
                    // and the fill continues.
                    txtDocumentoLojaEcommerce.Text = Funcoes.FormataDocumento(Configuracoes.ECommerce.DocumentoLoja.ToString());
                }
                catch
                {

                }

                //Mercado Now
                txtMercNowSNWtoken.Text = Configuracoes.ECommerce.MercadoNow.NowSNWToken;
                txtMercNowStoreBrand.Text = Configuracoes.ECommerce.MercadoNow.NowStoreBrand;
                MercadoNowAtivar.IsChecked = Configuracoes.ECommerce.MercadoNow.UtilizaECommerce;
                MercadoNowDesativar.IsChecked = !MercadoNowAtivar.IsChecked;

                //Loja Integrada
                txtChaveApi.Text = Configuracoes.ECommerce.LojaIntegrada.ChaveApi;
                LojaIntegradaAtivar.IsChecked = Configuracoes.ECommerce.LojaIntegrada.UtilizaECommerce;
                LojaIntegradaDesativar.IsChecked = !LojaIntegradaAtivar.IsChecked;

                //OSuper
                txtOSuperApiDomain.Text = Configuracoes.ECommerce.OSuper.OSuperApiDomain;
                // A null OSuper store id is shown as an empty box; the save turns that back into
                // null.
                txtOSuperLojaId.Text = Configuracoes.ECommerce.OSuper.OSuperLojaId == null ? "" : Configuracoes.ECommerce.OSuper.OSuperLojaId.ToString();
                txtOSuperTokenIntegration.Text = Configuracoes.ECommerce.OSuper.OSuperIntegrationToken;
                OSuperAtivar.IsChecked = Configuracoes.ECommerce.OSuper.UtilizaECommerce;
                OSuperDesativar.IsChecked = !OSuperAtivar.IsChecked;


                //Pido
                try
                {
                    PidoAtivar.IsChecked = Configuracoes.ECommerce.Pido.UtilizaECommerce;
                    PidoDesativar.IsChecked = !PidoAtivar.IsChecked;
                    txtPidoSenha.Password = Configuracoes.ECommerce.Pido.Senha;
                    txtPidoUsuario.Text = Configuracoes.ECommerce.Pido.Usuario;

                }
                catch
                {

                }

                try
                {
                    Go2GoAtivar.IsChecked = Configuracoes.ECommerce.GotoGo.UtilizaECommerce;
                    Go2GoDesativar.IsChecked = !Go2GoAtivar.IsChecked;
                    txtGo2GoChave.Text = Configuracoes.ECommerce.GotoGo.ChaveGo2Go;
                }
                catch
                {

                }

                try
                {
                    txtCardapsChave.Text = Configuracoes.ECommerce.Cardaps.ChaveCardaps;
                    CardapsAtivar.IsChecked = Configuracoes.ECommerce.Cardaps.UtilizaECommerce;
                    CardapsDesativar.IsChecked = !CardapsAtivar.IsChecked;
                }
                catch
                {
                }

                try
                {
                    txtZommChave.Text = Configuracoes.ECommerce.Zomm.ChaveZomm;
                    ZommAtivar.IsChecked = Configuracoes.ECommerce.Zomm.UtilizaECommerce;
                    ZommDesativar.IsChecked = !ZommAtivar.IsChecked;
                }
                catch
                {

                }

                //ClickMix
                txtClickMixSenha.Password = Configuracoes.ECommerce.ClickMix.Senha;
                txtClickMixUsuario.Text = Configuracoes.ECommerce.ClickMix.Usuario;
                ClickMixAtivar.IsChecked = Configuracoes.ECommerce.ClickMix.UtilizaECommerce;
                ClickMixDesativar.IsChecked = !ClickMixAtivar.IsChecked;

                //DeliveryVip
                try
                {
                    txtChaveDeliveryVip.Text = Configuracoes.ECommerce.DeliveryVip.ChaveAcesso;
                    DeliveryVipAtivar.IsChecked = Configuracoes.ECommerce.DeliveryVip.UtilizaECommerce;
                    DeliveryVipDesativar.IsChecked = !DeliveryVipAtivar.IsChecked;
                }
                catch
                {

                }

                ValidarDescontoIfoodS.IsChecked = Configuracoes.ECommerce.AplicarDescontoSeMenor;
                ValidarDescontoIfoodN.IsChecked = !ValidarDescontoIfoodS.IsChecked;
                TxtCodigoServicoOnline.Text = Configuracoes.ECommerce.CodigoServicoOnline;
                TxtCodigoServicoProprio.Text = Configuracoes.ECommerce.CodigoServicoProprio;

                // ImportarItens is the radio for the combined option. Registro_Salvar reaches that
                // option through its else branch.
                switch (Configuracoes.TipoImportacao)
                {
                    case TipoImportacaoProdutoEnum.ImportarProdutoEAcompanhamento:
                        ImportarItens.IsChecked = true;
                        break;
                    case TipoImportacaoProdutoEnum.ImportarSomenteAcompanhamento:
                        ImportarOpcoes.IsChecked = true;
                        break;
                    case TipoImportacaoProdutoEnum.ImportarSomenteProduto:
                        ImportarItemPrinciapl.IsChecked = true;
                        break;
                }

                NuvemShopAtivar.IsChecked = Configuracoes.ECommerce.NuvemShop.UtilizaECommerce;
                NuvemShopDesativar.IsChecked = !NuvemShopAtivar.IsChecked;

                //Imprssão PDF
                TxtRazaoSocialPDF.Text = Configuracoes.ImpressaoPDF.RazaoSocial;
                TxtEnderecoPDF.Text = Configuracoes.ImpressaoPDF.Endereco;
                TxtTelefonePDF.Text = Configuracoes.FormatarTelefone(Configuracoes.ImpressaoPDF.Telefone);
                TxtEmailSitePDF.Text = Configuracoes.ImpressaoPDF.EmailSite;
                switch (Converte.ToInt(Configuracoes.ImpressaoPDF.OpcaoImpressao))
                {
                    case 0:
                        NaoImprimirPDF.IsChecked = true;
                        break;
                    case 1:
                        ImprimirPDF.IsChecked = true;
                        break;
                    case 2:
                        PerguntarPDF.IsChecked = true;
                        break;
                }

                // The PDF panel is shown for the ImprimirEmPDF and Perguntar options and collapsed
                // for any other value.
                if (Converte.ToInt(Configuracoes.ImpressaoPDF.OpcaoImpressao) == (int)OpcoesImprimirPDF.ImprimirEmPDF || Converte.ToInt(Configuracoes.ImpressaoPDF.OpcaoImpressao) == (int)OpcoesImprimirPDF.Perguntar)
                {
                    VisualizacaoItens(901);
                }
                else
                {
                    VisualizacaoItens(902);
                }

                //Zapp Livery
                TxtZappLiveryUsuario.Text = Configuracoes.ZappLivery.Usuario;
                TxtZappLiverySenha.Password = Configuracoes.ZappLivery.Senha;
                NaoUtilizaZapLivery.IsChecked = !Configuracoes.ZappLivery.UtilizaZappLivery;
                UtilizaZapLivery.IsChecked = Configuracoes.ZappLivery.UtilizaZappLivery;


                // The ZappLivery panel follows UtilizaZappLivery, using codes 801 and 802.
                if (Configuracoes.ZappLivery.UtilizaZappLivery)
                {
                    VisualizacaoItens(801);
                }
                else
                {
                    VisualizacaoItens(802);
                }

                ImpViaFechamentoComandaS.IsChecked = Configuracoes.ImpViaFechamentoComanda;
                ImpViaFechamentoComandaN.IsChecked = !Configuracoes.ImpViaFechamentoComanda;

                TxtDDDAuto.Text = Configuracoes.DDDPadrao;
                txtGestaoEmail.Text = Configuracoes.Email;
                // Decrypted with ToDecriptCurrentUser so Registro_Salvar can compare it with the
                // typed password before encrypting again.
                txtGestaoSenha.Password = EncriptacaoSenha.ToDecriptCurrentUser(Configuracoes.Senha);

                // Both the normal end and the catch hide the overlay.
                Configuracoes.OcultarCarregando();
            }
            catch (Exception)
            {
                Configuracoes.OcultarCarregando();
            }
        }

        #endregion

        #region Eventos de Janela
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// A left-button press that reaches this handler drags the window. DragMove throws when the
        /// button is no longer down, and that exception is swallowed.
        /// </summary>
        private void Form_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e.ChangedButton == MouseButton.Left)
                    this.DragMove();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Alt+F4 arrives as Key.System with SystemKey F4, and marking it handled keeps the window
        /// from being closed from the keyboard. F12 acts as Back and F1 as Save, passing the key
        /// event along as the routed arguments.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // Bloquear teclas Alt+F4
            if (e.Key == Key.System && e.SystemKey == Key.F4)
            {
                e.Handled = true;
            }
            else if (e.Key == Key.F12) //F12
            {
                BtnVoltar_Click(sender, e);
            }
            else if (e.Key == Key.F1) //F1
            {
                BtnSalvar_Click(sender, e);
            }
        }

        #endregion

        #region Ações dos Botões

        /// <summary>
        /// Back asks for confirmation with Não as the default, and only Sim restarts through
        /// FrmInicial. Colour changes were already written into Configuracoes by the slider
        /// handlers, and startup registry changes were already applied. This path does not revert
        /// either of them.
        /// </summary>
        private void BtnVoltar_Click(object sender, RoutedEventArgs e)
        {
            if (Configuracoes.MostrarMensagem("Configurações do Terminal",
                        "Deseja cancelar as Modificações Realizadas?"
                        , Mensagem.TpMensagem.Pergunta, new[] { "Sim", "Não" }, "Não", this, true, true) == "Sim")
            {
                Configuracoes.OcultarCarregando();
                Configuracoes.FrmInicial.Reiniciar(this);
                //Reinicializar o PDV para acatar as mudanças
                Configuracoes.FrmInicial.ReinicializaPDV();
            }
        }

        private void BtnSalvar_Click(object sender, RoutedEventArgs e)
        {
            Registro_Salvar();
        }

        /// <summary>
        /// Resets hue to 210 and saturation and brightness to 0. Assigning the sliders fires their
        /// ValueChanged handlers, which apply the scheme at once. A slider already at its target
        /// value raises no change.
        /// </summary>
        private void BtnRestaurarCor_Click(object sender, RoutedEventArgs e)
        {
            sldCorPrimaria.Value = 210;
            sldSaturationPrimaria.Value = 0;
            sldBrightnessPrimaria.Value = 0;
        }

        /// <summary>
        /// Live preview: the hue is written into all three hue properties of Configuracoes, and a
        /// new CorPadrao is built from all nine stored values. The window, Detalhes1 and both
        /// images are then recoloured. The change lives in Configuracoes immediately, before any
        /// save.
        /// </summary>
        private void sldCorPrimaria_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (xCarregandoTela)
                return;
            Configuracoes.Hue_Primaria = Converte.CInt(sldCorPrimaria.Value);
            Configuracoes.Hue_Secundaria = Converte.CInt(sldCorPrimaria.Value);
            Configuracoes.Hue_Terciaria = Converte.CInt(sldCorPrimaria.Value);

            Configuracoes.Cor_Terminal = new Zenlenex_Framework.WPF.Toolkit.clCores.CorPadrao(
                Configuracoes.Hue_Primaria,
                Configuracoes.Hue_Secundaria,
                Configuracoes.Hue_Terciaria,
                Configuracoes.Saturation_Primaria,
                Configuracoes.Saturation_Secundaria,
                Configuracoes.Saturation_Terciaria
                , Configuracoes.Brightness_Primaria
                , Configuracoes.Brightness_Secundaria
                , Configuracoes.Brightness_Terciaria);

            Configuracoes.Cor_Terminal.InicializarCores(Detalhes1);
            Configuracoes.Cor_Terminal.InicializarCores(this);

            txtCor.Text = Converte.CInt(sldCorPrimaria.Value).ToString();

            // The images are recoloured by calling ImageTerciaria_Loaded directly, because their
            // Loaded events have already fired. Detalhes1 is filled again afterwards.
            Configuracoes.Cor_Terminal.ImageTerciaria_Loaded(ImgVoltar, null);
            Configuracoes.Cor_Terminal.ImageTerciaria_Loaded(ImgConfirmar, null);
            Detalhes1.PreencheDados();
        }


        /// <summary>
        /// Same flow as the hue handler, but saturation is kept to 5 decimal places here, while
        /// Registro_Salvar converts the slider with 2.
        /// </summary>
        private void sldSaturacaoPrimaria_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (xCarregandoTela)
                return;
            Configuracoes.Saturation_Primaria = Converte.CDecimal(sldSaturationPrimaria.Value, 5);
            Configuracoes.Saturation_Secundaria = Converte.CDecimal(sldSaturationPrimaria.Value, 5);
            Configuracoes.Saturation_Terciaria = Converte.CDecimal(sldSaturationPrimaria.Value, 5);

            Configuracoes.Cor_Terminal = new Zenlenex_Framework.WPF.Toolkit.clCores.CorPadrao(
                Configuracoes.Hue_Primaria,
                Configuracoes.Hue_Secundaria,
                Configuracoes.Hue_Terciaria,
                Configuracoes.Saturation_Primaria,
                Configuracoes.Saturation_Secundaria,
                Configuracoes.Saturation_Terciaria
                , Configuracoes.Brightness_Primaria
                , Configuracoes.Brightness_Secundaria
                , Configuracoes.Brightness_Terciaria);

            Configuracoes.Cor_Terminal.InicializarCores(Detalhes1);
            Configuracoes.Cor_Terminal.InicializarCores(this);

            txtSaturacao.Text = Converte.CDecimal(sldSaturationPrimaria.Value, 5).ToString();
            Configuracoes.Cor_Terminal.ImageTerciaria_Loaded(ImgVoltar, null);
            Configuracoes.Cor_Terminal.ImageTerciaria_Loaded(ImgConfirmar, null);
            Detalhes1.PreencheDados();
        }

        /// <summary>
        /// The brightness version of the handler above, also kept to 5 decimal places.
        /// </summary>
        private void sldBrilhoPrimaria_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (xCarregandoTela)
                return;
            Configuracoes.Brightness_Primaria = Converte.CDecimal(sldBrightnessPrimaria.Value, 5);
            Configuracoes.Brightness_Secundaria = Converte.CDecimal(sldBrightnessPrimaria.Value, 5);
            Configuracoes.Brightness_Terciaria = Converte.CDecimal(sldBrightnessPrimaria.Value, 5);

            Configuracoes.Cor_Terminal = new Zenlenex_Framework.WPF.Toolkit.clCores.CorPadrao(
                Configuracoes.Hue_Primaria,
                Configuracoes.Hue_Secundaria,
                Configuracoes.Hue_Terciaria,
                Configuracoes.Saturation_Primaria,
                Configuracoes.Saturation_Secundaria,
                Configuracoes.Saturation_Terciaria
                , Configuracoes.Brightness_Primaria
                , Configuracoes.Brightness_Secundaria
                , Configuracoes.Brightness_Terciaria);

            Configuracoes.Cor_Terminal.InicializarCores(Detalhes1);
            Configuracoes.Cor_Terminal.InicializarCores(this);
            txtBrilho.Text = Converte.CDecimal(sldBrightnessPrimaria.Value, 5).ToString();
            Configuracoes.Cor_Terminal.ImageTerciaria_Loaded(ImgVoltar, null);
            Configuracoes.Cor_Terminal.ImageTerciaria_Loaded(ImgConfirmar, null);
            Detalhes1.PreencheDados();
        }

        /// <summary>
        /// Each terminal-type radio applies the matching layout, 0 to 3, once loading has finished.
        /// </summary>
        private void RbTerminalM_Checked(object sender, RoutedEventArgs e)
        {
            if (xCarregandoTela)
                return;
            VisualizacaoItens(0);
        }

        private void RbTerminalS_Checked(object sender, RoutedEventArgs e)
        {
            if (xCarregandoTela)
                return;
            VisualizacaoItens(1);
        }

        private void RbTerminalV_Checked(object sender, RoutedEventArgs e)
        {
            if (xCarregandoTela)
                return;
            VisualizacaoItens(2);
        }

        private void RbTerminalB_Checked(object sender, RoutedEventArgs e)
        {
            if (xCarregandoTela)
                return;
            VisualizacaoItens(3);
        }

        /// <summary>
        /// The barcode and scale radios toggle their settings panels with codes 501/502 and
        /// 601/602.
        /// </summary>
        private void RbCodBarraS_Checked(object sender, RoutedEventArgs e)
        {
            if (xCarregandoTela)
                return;
            VisualizacaoItens(501);
        }

        private void RbCodBarraN_Checked(object sender, RoutedEventArgs e)
        {
            if (xCarregandoTela)
                return;
            VisualizacaoItens(502);
        }

        private void RbBalancaS_Checked(object sender, RoutedEventArgs e)
        {
            if (xCarregandoTela)
                return;
            VisualizacaoItens(601);
        }

        private void RbBalancaN_Checked(object sender, RoutedEventArgs e)
        {
            if (xCarregandoTela)
                return;
            VisualizacaoItens(602);
        }


        /// <summary>
        /// Takes effect at once, not on save. When TelriZo.TerminalClient.Wpf.exe exists in
        /// Funcoes.CurrentDirectory, its quoted path is written to the current user's Run key under
        /// the name Terminal Client, but only if no such value exists yet. If the executable is not
        /// found, a message is shown and nothing else happens. Any registry error, including a null
        /// from OpenSubKey, is swallowed.
        /// </summary>
        private void RbInicializarS_Checked(object sender, RoutedEventArgs e)
        {
            if (xCarregandoTela)
                return;
            try
            {
                if (!System.IO.File.Exists(Funcoes.CurrentDirectory + "TelriZo.TerminalClient.Wpf.exe"))
                {
                    Configuracoes.MostrarMensagem("Terminal Client"
                     , "O Arquivo não foi Localizado para realizar a Instalação"
                     , Mensagem.TpMensagem.Sucesso, new[] { "Ok" }, "OK", this, true, true);
                    return;
                }

                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true)
                    .GetValue("Terminal Client") == null)
                {
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true)
                    .SetValue("Terminal Client", "\"" + Funcoes.CurrentDirectory + "TelriZo.TerminalClient.Wpf.exe\"");
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The counterpart of RbInicializarS_Checked: after the same executable check, it removes
        /// the Terminal Client Run value if present. Removal is by name, whatever path the value
        /// holds.
        /// </summary>
        private void RbInicializarN_Checked(object sender, RoutedEventArgs e)
        {
            if (xCarregandoTela)
                return;
            try
            {
                if (!System.IO.File.Exists(Funcoes.CurrentDirectory + "TelriZo.TerminalClient.Wpf.exe"))
                {
                    Configuracoes.MostrarMensagem("Terminal Client"
                     , "O Arquivo não foi Localizado para realizar a Instalação"
                     , Mensagem.TpMensagem.Sucesso, new[] { "Ok" }, "OK", this, true, true);
                    return;
                }

                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true)
                    .GetValue("Terminal Client") != null)
                {
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true)
                    .DeleteValue("Terminal Client");
                }
            }
            catch
            {
            }
        }

        #endregion

        #region Ações dos Controles
        /// <summary>
        /// Touch scrolling of ScrollConfiguracoes is off only while the printer model list is open,
        /// and comes back on when the list closes.
        /// </summary>
        private void cmbModImpressora_DropDownOpened(object sender, System.EventArgs e)
        {
            TouchScrolling.SetIsEnabled(ScrollConfiguracoes, false);
        }

        private void cmbModImpressora_DropDownClosed(object sender, System.EventArgs e)
        {
            TouchScrolling.SetIsEnabled(ScrollConfiguracoes, true);
        }

        /// <summary>
        /// Applies the typed colour by pushing the converted text into the sliders, whose
        /// ValueChanged handlers then apply it. Saturation and brightness are limited to two
        /// decimals through an F2 string before becoming doubles again.
        /// </summary>
        private void BtnAplicarCor_Click(object sender, RoutedEventArgs e)
        {
            sldCorPrimaria.Value = Converte.CInt(txtCor.Text);
            sldSaturationPrimaria.Value = Convert.ToDouble(Converte.CDecimal(txtSaturacao.Text, 2).ToString("F2"));
            sldBrightnessPrimaria.Value = Convert.ToDouble(Converte.CDecimal(txtBrilho.Text, 2).ToString("F2"));
        }

        /// <summary>
        /// Rejects any typed text that contains a non-digit, because the [^0-9]+ pattern matches
        /// such text and Handled stops it from reaching the box.
        /// </summary>
        private void TxtDDDAuto_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }

        /// <summary>
        /// The e-commerce radios toggle grdEcommerce once loading has finished.
        /// </summary>
        private void ativaEcommerce_Checked(object sender, RoutedEventArgs e)
        {
            if (xCarregandoTela)
                return;
            VisualizacaoItens(701);
        }

        private void desativaEcommerce_Checked(object sender, RoutedEventArgs e)
        {
            if (xCarregandoTela)
                return;
            VisualizacaoItens(702);
        }

        /// <summary>
        /// The ZappLivery radios toggle grdZapLivery once loading has finished.
        /// </summary>
        private void UtilizaZapLivery_Checked(object sender, RoutedEventArgs e)
        {
            if (xCarregandoTela)
                return;
            VisualizacaoItens(801);
        }

        private void NaoUtilizaZapLivery_Checked(object sender, RoutedEventArgs e)
        {
            if (xCarregandoTela)
                return;
            VisualizacaoItens(802);
        }

        /// <summary>
        /// Not printing collapses the PDF panel, and printing shows it.
        /// </summary>
        private void NaoImprimirPDF_Checked(object sender, RoutedEventArgs e)
        {
            if (xCarregandoTela)
                return;
            VisualizacaoItens(902);
        }

        private void ImprimirPDF_Checked(object sender, RoutedEventArgs e)
        {
            if (xCarregandoTela)
                return;
            VisualizacaoItens(901);
        }

        /// <summary>
        /// The delivery radios toggle grdDeliveryConfig.
        /// </summary>
        private void RbDeliveryS_Checked(object sender, RoutedEventArgs e)
        {
            if (xCarregandoTela)
                return;
            VisualizacaoItens(911);
        }

        private void RbDeliveryN_Checked(object sender, RoutedEventArgs e)
        {
            if (xCarregandoTela)
                return;
            VisualizacaoItens(912);
        }

        /// <summary>
        /// The worker thread only posts the whole flow back with BeginInvoke, so every step,
        /// dialogs and service calls included, runs on the UI thread. The flow confirms, checks the
        /// management e-mail, password and store document, then finds or creates the store and the
        /// iFood v2 credential. It then validates the credential and either finishes when already
        /// authorised or asks for the authorisation code.
        /// </summary>
        private void btnValidarAcessoIfood_Click(object sender, RoutedEventArgs e)
        {
            var xThread = new System.Threading.Thread(delegate ()
            {
                this.Dispatcher.BeginInvoke(new Action(delegate ()
                {
                    try
                    {
                        Configuracoes.MostrarCarregando("Validação de Acesso Ifood",
                            "Iniciando validação da Integração do Ifood", this);

                        var xOpcoes = new string[] { "Continuar", "Cancelar" };
                        var xOpcaoSelecionada = Configuracoes.MostrarMensagem("Autenticação Ifood",
                            $"Você deseja inicar o processo de Autorização do ifood, iremos redirecionar para iniciar a autenticação?", Mensagem.TpMensagem.Pergunta,
                            xOpcoes, xOpcoes[1]);

                        // Anything other than Continuar, including closing the dialog, cancels.
                        // The finally block still hides the overlay.
                        if (xOpcaoSelecionada != xOpcoes[0])
                        {
                            Configuracoes.MostrarMensagem("Autenticação Ifood",
                                $"A operação foi cancelada", Mensagem.TpMensagem.Alerta);
                            return;
                        }

                        // These checks throw with a readable message, which the catch shows after
                        // "Motivo:".
                        if (string.IsNullOrWhiteSpace(txtGestaoEmail.Text))
                        {
                            throw new Exception("O Email do gestão não foi informado ou esta invalido.");
                        }

                        if (string.IsNullOrWhiteSpace(txtGestaoSenha.Password))
                        {
                            throw new Exception("A senha do gestão não foi informado ou esta invalido.");
                        }

                        if (string.IsNullOrWhiteSpace(txtDocumentoLojaEcommerce.Text) ||
                            !Funcoes.ValidaDocumento(Converte.ToAlphaNumericString(txtDocumentoLojaEcommerce.Text))
                            )
                        {
                            throw new Exception("O documento da loja do gestão não foi informado ou esta invalido.");
                        }

                        Configuracoes.MostrarCarregando("Validação de Acesso Ifood",
                            $"Verificando dados de Loja", this);
                        // The integration is built from the values typed on screen rather than the
                        // saved configuration, so validation can run before saving.
                        var xIntegracao = new Code.Integracao.EcommerceConfiguracao();

                        var xDadosLoja = new SeltaTix.Models.Loja.DadosLoja(
                            new SeltaTix.Models.Aplicacao.DadosIntegracao
                            {
                                Documento = Converte.ToAlphaNumericString(txtDocumentoLojaEcommerce.Text),
                                DadosAutenticacao = new SeltaTix.Models.Aplicacao.DadosToken
                                {
                                    Email = txtGestaoEmail.Text,
                                    Senha = txtGestaoSenha.Password
                                },
                                Log = Configuracoes.LogAtivo
                            },
                            new List<SeltaTix.Models.Aplicacao.Credencial>());

                        var xIntegracaoEcommerce = xIntegracao.IniciarIntegracaoEcommerce(xDadosLoja);
                        xIntegracao.IniciarFuncaoToken(xIntegracaoEcommerce, false);

                        //Buscar Loja
                        SeltaTix.Models.interfaces.ILoja xLoja = null;
                        // A lookup that throws is treated like a store that does not exist: one is
                        // built with Registro_Retorna_Configuracao_Loja and saved.
                        try
                        {
                            xLoja = xIntegracaoEcommerce.LojaService.Registro_BuscarLoja(xDadosLoja.DadosIntegracao.Documento, null);
                        }
                        catch
                        {
                        }

                        if (xLoja == null)
                        {
                            var xConfiguracaoLoja = Configuracoes.ECommerce.Registro_Retorna_Configuracao_Loja(xDadosLoja);
                            xLoja = xIntegracaoEcommerce.LojaService.Registro_SalvarAtualizarLoja(xConfiguracaoLoja, null);
                        }

                        //Buscar Credenciais
                        var xAutenticacaoIfood = xLoja.Credenciais.FirstOrDefault(x => x.CodigoAplicacao == CodigoAplicacaoIfoodV2);

                        // Only the credential whose CodigoAplicacao equals CodigoAplicacaoIfoodV2
                        // is used. When none exists, one is created with the key currently in
                        // txtChaveAcessoIfood and saved, and the returned object replaces the
                        // local one so its id is set.
                        if (xAutenticacaoIfood == null)
                        {
                            xAutenticacaoIfood = new SeltaTix.Models.Aplicacao.Credencial
                            {
                                CodigoAplicacao = CodigoAplicacaoIfoodV2,
                                Documento = Converte.ToAlphaNumericString(txtDocumentoLojaEcommerce.Text),
                                Credenciais = new SeltaTix.Models.Aplicacao.Credenciaisdicionario()
                            };
                            xAutenticacaoIfood.Credenciais[SeltaTix.Models.TipoCredencialEnum.ReateEntregaIfood] = txtChaveAcessoIfood.Text.ToString();

                            xAutenticacaoIfood = xIntegracaoEcommerce.CredencialService.SalvarCredencial(xLoja.Id.Value, xAutenticacaoIfood);
                        }

                        // The validation result decides the path. NaoAutorizado opens
                        // UrlRedirectLogin with Process.Start, Autorizado reports success and
                        // stops, and any other state goes straight to asking for the code.
                        xAutenticacaoIfood = xIntegracaoEcommerce.CredencialService.ValidarCredencial(xLoja.Id.Value, xAutenticacaoIfood.id.Value);


                        if (xAutenticacaoIfood.TpSituacao == SeltaTix.Models.SituacaoIntegracaoEnum.NaoAutorizado)
                        {
                            System.Diagnostics.Process.Start(xAutenticacaoIfood.UrlRedirectLogin.ToString());
                        }
                        else if (xAutenticacaoIfood.TpSituacao == SeltaTix.Models.SituacaoIntegracaoEnum.Autorizado)
                        {
                            Configuracoes.MostrarMensagem("Autenticação Ifood",
                              $"A loja esta habilitada para utilizar o Ifood", Mensagem.TpMensagem.Sucesso);
                            return;
                        }

                        Configuracoes.MostrarCarregando("Validação de Acesso Ifood",
                            $"Infromar codigo de autorização do Ifood", this);
                        // The options are Validar Codigo Ifood, Cancelar and TextBox. A return
                        // equal to Cancelar, TextBox or ESC cancels, and any other returned string
                        // is taken as the authorisation code.
                        xOpcoes = new string[] { "Validar Codigo Ifood", "Cancelar", "TextBox" };
                        xOpcaoSelecionada = Configuracoes.MostrarMensagem("Autenticação Ifood",
                            $"Voce deve copiar o codigo de Autorização do aplicativo no portal do ifood e colar aqui",
                            Mensagem.TpMensagem.Pergunta,
                            xOpcoes, "", null, true, false);

                        if (xOpcaoSelecionada != xOpcoes[0] && xOpcaoSelecionada != xOpcoes[1])
                        {
                            if (xOpcaoSelecionada == xOpcoes[2] || xOpcaoSelecionada == "ESC")
                            {
                                Configuracoes.MostrarMensagem("Autenticação Ifood",
                                $"A operação foi cancelada", Mensagem.TpMensagem.Alerta);
                                return;
                            }
                        }

                        if (xOpcaoSelecionada == xOpcoes[1])
                        {
                            Configuracoes.MostrarMensagem("Autenticação Ifood",
                                $"A operação foi cancelada, chave inspirada", Mensagem.TpMensagem.Alerta);
                            return;
                        }

                        Configuracoes.MostrarCarregando("Validação de Acesso Ifood",
                            $"Estamos validando todos os dados infromados", this);
                        // The code goes into txtChaveAcessoIfood, so a later save stores it as the
                        // iFood v2 key. It also goes into the credential, which is updated with
                        // errors ignored and validated again before the success message.
                        txtChaveAcessoIfood.Text = xOpcaoSelecionada;

                        xAutenticacaoIfood.Credenciais[SeltaTix.Models.TipoCredencialEnum.ReateEntregaIfood] = txtChaveAcessoIfood.Text.ToString();

                        try
                        {
                            xAutenticacaoIfood = xIntegracaoEcommerce.CredencialService.AtualizarCredencial(xLoja.Id.Value, xAutenticacaoIfood.id.Value, xAutenticacaoIfood);
                        }
                        catch
                        {
                        }

                        xAutenticacaoIfood = xIntegracaoEcommerce.CredencialService.ValidarCredencial(xLoja.Id.Value, xAutenticacaoIfood.id.Value);

                        Configuracoes.MostrarMensagem("Autenticação Ifood",
                              $"O Ifood foi autorizado para utilização junto ao Zenlenex Pedidos", Mensagem.TpMensagem.Sucesso);
                    }
                    catch (Exception xEx)
                    {
                        Configuracoes.MostrarMensagem("Validar Acesso Ifood"
                            , "Ocorreu um problema para validar o acesso Motivo: " + xEx.Message
                            , Mensagem.TpMensagem.Erro);
                    }
                    finally
                    {
                        // Runs on every exit, the early returns included.
                        Configuracoes.OcultarCarregando();
                    }
                }));
            });
            xThread.Start();
        }

        /// <summary>
        /// The comanda radios lock or unlock the mode combo and then recheck the first waiting-time
        /// option.
        /// </summary>
        private void rdbUtilizaComanda_Checked(object sender, RoutedEventArgs e)
        {
            if (xCarregandoTela)
                return;
            VisualizacaoItens(401);
            ValidarTempoImpressao();
        }

        private void rdbSemComanda_Checked(object sender, RoutedEventArgs e)
        {
            if (xCarregandoTela)
                return;
            VisualizacaoItens(400);
            ValidarTempoImpressao();
        }

        /// <summary>
        /// Not gated by xCarregandoTela: it rechecks the waiting-time option whenever the radio's
        /// enabled state changes.
        /// </summary>
        private void rdbUtilizaComanda_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ValidarTempoImpressao();
        }

        #endregion

    }

}
