/*
 * A WPF user control that shows one e-commerce order and lets the operator act on it. Show clears
 * the screen, keeps the order in PedidoDados, fills the header fields, builds one button row per
 * item and sub-item in GridPrdutos, and picks which action buttons are visible and enabled from
 * the order's status. The buttons and the F1, F2, F3 and Enter keys never change the order
 * themselves. They raise OnPedidoImportado or OnPedidoAlterouStatus with the stored order and a
 * target status, and the subscriber does the work. Hide clears everything, raises OnFechou and
 * hides the control. Left and Right arrows set three nullable flags that a later Enter press
 * reads.
 */
using static TelriZo.TerminalClient.Wpf.Mensagem;
using SeltaTix.Estrutura.Models.Enums;
using SeltaTix.Estrutura.Models.InterfaceModels;
using SeltaTix.Estrutura.Models.Itens;
using SeltaTix.Shared.Util;
using TelriZo.TerminalClient.Wpf.Code;
using TelriZo.TerminalClient.Wpf.Code.Integracao.ECommerce;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace TelriZo.TerminalClient.Wpf.Controls.Ecommerce
{
    /// <summary>
    /// Interação lógica para PedidoEcommerce.xaml
    /// </summary>
    public partial class PedidoEcommerce : UserControl
    {
        /// <summary>
        /// The order on screen. Show sets it and Registro_LimparTela sets it back to null. Every
        /// button handler reads it without a null check, so they expect Show to have run first.
        /// </summary>
        private IPedidoZenlenex PedidoDados;

        #region Eventos

        /// <summary>
        /// Raised with the shown order when an import is requested. This control performs no import
        /// itself.
        /// </summary>
        public delegate void PedidoDelegate(IPedidoZenlenex pedido);
        public event PedidoDelegate OnPedidoImportado;

        /// <summary>
        /// Raised with the shown order and the status it should move to. Nothing here updates
        /// PedidoDados.TpStatusPedido, so the buttons keep their state until Show is called again
        /// with fresh data.
        /// </summary>
        public delegate void PedidoAlterouStatus(IPedidoZenlenex pedido, StatusPedidoEnum status);
        public event PedidoAlterouStatus OnPedidoAlterouStatus;

        /// <summary>
        /// Raised from Hide after the screen is cleared and before the control becomes hidden.
        /// </summary>
        public delegate void Fechou();
        public event Fechou OnFechou;

        #endregion

        #region Comandos Teclado

        /// <summary>
        /// Flags read by Enter. Each is null after clearing and false after any Left/Right press.
        /// At most one becomes true: the option the last Left/Right highlighted.
        /// </summary>
        private bool? SituacaoComando_Rejeitar = null;
        private bool? SituacaoComando_Importar = null;
        private bool? SituacaoComando_MudarStatus = null;

        #endregion

        /// <summary>
        /// Applies the terminal colour scheme to the control, and hooks the back image's Loaded
        /// event to the shared tertiary-image handler.
        /// </summary>
        public PedidoEcommerce()
        {
            InitializeComponent();
            Configuracoes.Cor_Terminal.InicializarCores(this);
            ImgVoltar.Loaded += Code.Configuracoes.Cor_Terminal.ImageTerciaria_Loaded;
        }

        /// <summary>
        /// Clears first, so OnFechou subscribers see PedidoDados already null and the fields empty.
        /// </summary>
        public void Hide()
        {
            Registro_LimparTela();
            OnFechou?.Invoke();
            this.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Resets every piece of per-order state. RowDefinitions must be cleared along with
        /// Children, because the item builders place each row at RowDefinitions.Count - 1. Leftover
        /// definitions would shift the new rows down. txtStatus is not reset here.
        /// </summary>
        private void Registro_LimparTela()
        {
            this.SituacaoComando_Rejeitar = null;
            this.SituacaoComando_Importar = null;
            this.SituacaoComando_MudarStatus = null;
            this.PedidoDados = null;
            this.txtCodigoPedido.Text = string.Empty;
            this.txtDataPedido.Text = string.Empty;
            this.txtEndCliente.Text = string.Empty;
            this.txtTaxaEntrega.Text = string.Empty;
            this.txtFormaPagamento.Text = string.Empty;
            this.txtIntegracaoEcommerce.Text = string.Empty;
            this.txtNomeCliente.Text = string.Empty;
            this.txtQtdItens.Text = string.Empty;
            this.txtTaxaAdicional.Text = string.Empty;
            this.txtVDesconto.Text = string.Empty;
            this.txtVTot.Text = string.Empty;
            this.TxtStatusPedido.Text = string.Empty;
            this.txtDescontoAplicacao.Text = string.Empty;
            this.GridPrdutos.Children.Clear();
            this.GridPrdutos.RowDefinitions.Clear();
        }

        /// <summary>
        /// Clearing first stops rows from a previous order from piling up. PedidoDados must be set
        /// before Registro_Exibir_Botoes_Status, which reads it to choose the buttons.
        /// </summary>
        public void Show(IPedidoZenlenex pedido)
        {
            Registro_LimparTela();
            this.PedidoDados = pedido;
            this.Registro_PreencherPedido(pedido);
            this.Registro_Exibir_Botoes_Status();
            this.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Makes all three buttons visible and enabled, so Registro_Exibir_Botoes_Status only has
        /// to hide the ones a status does not allow.
        /// </summary>
        private void Registro_Liberar_Botoes()
        {
            this.btnImportar.Visibility = Visibility.Visible;
            this.btnImportar.IsEnabled = true;

            this.btnMudarStatus.Visibility = Visibility.Visible;
            this.btnMudarStatus.IsEnabled = true;

            this.btnRejeitarPedido.Visibility = Visibility.Visible;
            this.btnRejeitarPedido.IsEnabled = true;
        }

        /// <summary>
        /// Moves the order one step along the fixed chain Aberto → Aprovado → Preparo → Despachado
        /// → Entregue → Finalizado. For example, an order in Preparo raises the event with
        /// Despachado. Finalizado and Cancelado return without raising anything. A status not
        /// listed in the switch keeps the initial Aberto.
        /// </summary>
        private void Registro_AlterarStatusPedido()
        {
            var StatusNovo = StatusPedidoEnum.Aberto;

            switch (this.PedidoDados.TpStatusPedido)
            {
                case StatusPedidoEnum.Aberto:
                    {
                        StatusNovo = StatusPedidoEnum.Aprovado;
                        break;
                    }
                case StatusPedidoEnum.Aprovado:
                    {
                        StatusNovo = StatusPedidoEnum.Preparo;
                        break;
                    }
                case StatusPedidoEnum.Preparo:
                    {
                        StatusNovo = StatusPedidoEnum.Despachado;
                        break;
                    }
                case StatusPedidoEnum.Despachado:
                    {
                        StatusNovo = StatusPedidoEnum.Entregue;
                        break;
                    }
                case StatusPedidoEnum.Entregue:
                    {
                        StatusNovo = StatusPedidoEnum.Finalizado;
                        break;
                    }
                case StatusPedidoEnum.Finalizado:
                case StatusPedidoEnum.Cancelado:
                    {
                        return;
                    }
            }
            // Only announces the target status. PedidoDados is left unchanged here.
            OnPedidoAlterouStatus?.Invoke(this.PedidoDados, StatusNovo);
        }

        /// <summary>
        /// Status-to-button table. Aprovado or Preparo: Importar and Rejeitar shown. Finalizado:
        /// only Importar. Cancelado: only Rejeitar. Any other status (Aberto, Despachado,
        /// Entregue): Importar and MudarStatus shown. Hidden buttons are also disabled, because the
        /// keyboard handler tests IsEnabled, not Visibility.
        /// </summary>
        private void Registro_Exibir_Botoes_Status()
        {
            this.Registro_Liberar_Botoes();
            // The caption is written even when the status-change button ends up hidden.
            this.Registro_Exibir_SituacaoAlteracao();

            if (this.PedidoDados.TpStatusPedido == StatusPedidoEnum.Aprovado || this.PedidoDados.TpStatusPedido == StatusPedidoEnum.Preparo)
            {
                this.btnMudarStatus.Visibility = Visibility.Hidden;
                this.btnMudarStatus.IsEnabled = false;
            }
            else if (this.PedidoDados.TpStatusPedido == StatusPedidoEnum.Finalizado)
            {
                this.btnMudarStatus.Visibility = Visibility.Hidden;
                this.btnMudarStatus.IsEnabled = false;

                this.btnRejeitarPedido.Visibility = Visibility.Hidden;
                this.btnRejeitarPedido.IsEnabled = false;
            }
            else if (this.PedidoDados.TpStatusPedido == StatusPedidoEnum.Cancelado)
            {
                this.btnImportar.Visibility = Visibility.Hidden;
                this.btnImportar.IsEnabled = false;

                this.btnMudarStatus.Visibility = Visibility.Hidden;
                this.btnMudarStatus.IsEnabled = false;
            }
            else
            {
                this.btnRejeitarPedido.Visibility = Visibility.Hidden;
                this.btnRejeitarPedido.IsEnabled = false;
            }
        }

        /// <summary>
        /// Sets the caption of the status-change button for the current status. Finalizado,
        /// Cancelado and any unlisted status leave txtStatus unchanged. Because clearing does not
        /// reset it, the text from the previously shown order stays.
        /// </summary>
        private void Registro_Exibir_SituacaoAlteracao()
        {
            switch (this.PedidoDados.TpStatusPedido)
            {
                case StatusPedidoEnum.Aberto:
                    {
                        this.txtStatus.Text = "Confirmar Pedido";
                        break;
                    }
                case StatusPedidoEnum.Aprovado:
                    {
                        this.txtStatus.Text = "Enviar Preparo";
                        break;
                    }
                case StatusPedidoEnum.Preparo:
                    {
                        this.txtStatus.Text = "Alterar para Em Preparo";
                        break;
                    }
                case StatusPedidoEnum.Despachado:
                    {
                        this.txtStatus.Text = "Alterar para Em Entrega";
                        break;
                    }
                case StatusPedidoEnum.Entregue:
                    {
                        this.txtStatus.Text = "Alterar para Finalizado";
                        break;
                    }
                case StatusPedidoEnum.Finalizado:
                case StatusPedidoEnum.Cancelado:
                default:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// Fills the header fields, then the item rows. The whole body sits in an empty catch, so
        /// any failure stops silently and leaves every later field and row empty. For example, a
        /// null DataCriacao throws at .Value, and the address, totals and items are never shown.
        /// </summary>
        private void Registro_PreencherPedido(IPedidoZenlenex pedido)
        {
            try
            {
                // Builds fixed-point format strings from the configured decimal places. With
                // CasasValor = 2 the format is "f2", and 12.5 prints as "12.50".
                string formatoValor = $"f{Code.Configuracoes.CasasValor}";
                string formatoQtde = $"f{Code.Configuracoes.CasasQtde}";

                // Shows CodigoReferecia when CodigoPedido is null, empty or whitespace.
                this.txtCodigoPedido.Text = pedido.CodigoPedido.IsNullOrWhiteSpace() ? pedido.CodigoReferecia : pedido.CodigoPedido;
                this.txtDataPedido.Text = pedido.DataCriacao.Value.ToString("dd/MM/yyyy HH:mm:ss");
                this.txtEndCliente.Text = pedido.EnderecoEntrega.EnderecoCompleto.IsNullOrWhiteSpace() ? "Sem Endereço Informado" : pedido.EnderecoEntrega.EnderecoCompleto;
                this.txtTaxaEntrega.Text = pedido.ValorEntrega.ToString(formatoValor);
                // Only the first payment's type is shown, even when the order has several.
                this.txtFormaPagamento.Text = pedido.Pagamentos.IsNullOrEmpty() ? "Pagamento Não foi Informado" : pedido.Pagamentos.FirstOrDefault().Tipo;
                this.txtIntegracaoEcommerce.Text = ECommerceHelper.ToIntegracaoName(pedido.CodigoAplicacao) + " - Pedido Para " + pedido.TpPedidoDescricao;
                this.txtDescontoAplicacao.Text = "R$ " + pedido.DescontoEcommerce.ToString(formatoValor);
                this.txtNomeCliente.Text = pedido.Cliente.Nome;
                this.txtQtdItens.Text = pedido.QuantidadeItens.ToString(formatoQtde);
                // Service fee and convenience value are shown as one sum. For example, 2 + 1.5
                // shows "3.50" with f2.
                this.txtTaxaAdicional.Text = (pedido.TaxaServico + pedido.ValorConveniencia).ToString(formatoValor);
                this.txtVDesconto.Text = pedido.ValorDesconto.ToString(formatoValor);
                this.txtVTot.Text = pedido.ValorTotal.ToString(formatoValor);
                this.TxtStatusPedido.Text = pedido.TpStatusPedidoDescricao.ToString();

                // Each item's sub-items are added right after it, so they appear as rows directly
                // below their parent. A parent that is unavailable or withdrawn marks all of its
                // sub-items as cancelled too.
                foreach (var item in pedido.Items)
                {
                    this.Registro_Adicionar_Item_Pedido(item);

                    if (item.SubItens != null && item.SubItens.Any())
                    {
                        this.Registro_Adicionar_Sub_Item_Pedido(item.SubItens, itemPaiCancelado: item.Indisponivel || item.Desistencia);
                    }
                }
            }
            catch { }
        }

        #region Botões

        /// <summary>
        /// When CodigoAplicacao equals 99001020 and the status is Aprovado or Preparo, the order is
        /// sent to import. For other applications, those same two statuses make this button request
        /// Despachado instead of importing. Otherwise, when
        /// ECommerceHelper.ToPossivelAlterarStatusEmOutrasOpcoes returns false, the operator must
        /// confirm before the import event is raised.
        /// </summary>
        private void btnImportar_Click(object sender, RoutedEventArgs e)
        {
            if (this.PedidoDados.CodigoAplicacao == 99001020)
            {
                if (this.PedidoDados.TpStatusPedido == StatusPedidoEnum.Aprovado || this.PedidoDados.TpStatusPedido == StatusPedidoEnum.Preparo)
                {
                    OnPedidoImportado?.Invoke(this.PedidoDados);
                    return;
                }
            }
            if (this.PedidoDados.TpStatusPedido == StatusPedidoEnum.Aprovado || this.PedidoDados.TpStatusPedido == StatusPedidoEnum.Preparo)
            {
                this.OnPedidoAlterouStatus?.Invoke(this.PedidoDados, StatusPedidoEnum.Despachado);
                return;
            }
            else if (!ECommerceHelper.ToPossivelAlterarStatusEmOutrasOpcoes(this.PedidoDados))
            {
                string[] Botoes = { "Confirmar Importação", "Cancelar Importação" };
                // The dialog returns the label of the chosen button, and "Cancelar Importação" is
                // the default. Any result other than the first label aborts, including a closed
                // dialog.
                var Confirmar = Configuracoes.MostrarMensagem("Importar Pedido", "Este pedido já pode ter sido importado anteriormente, voce deseja realmente importar o pedido?", TpMensagem.Pergunta, Botoes, Botoes[1]);
                if (!Confirmar.Equals(Botoes[0]))
                {
                    return;
                }
            }
            OnPedidoImportado?.Invoke(this.PedidoDados);
        }

        /// <summary>
        /// Same path as Escape: clear, notify and hide.
        /// </summary>
        private void btnSairTela_Click(object sender, RoutedEventArgs e)
        {
            this.Hide();
        }

        private void btnMudarStatus_Click(object sender, RoutedEventArgs e)
        {
            this.Registro_AlterarStatusPedido();
        }

        /// <summary>
        /// Requests Cancelado straight away, with no confirmation.
        /// </summary>
        private void btnRejeitarPedido_Click(object sender, RoutedEventArgs e)
        {
            this.OnPedidoAlterouStatus?.Invoke(this.PedidoDados, StatusPedidoEnum.Cancelado);
        }

        #endregion


        #region Montar Itens

        /// <summary>
        /// Adds a grid row, then places the built button in it. Count - 1 is the index of the row
        /// just added. The item's Valor is passed as the unit price, and the row multiplies it by
        /// Quantidade for its final value. GridPrdutos.Tag ends up holding the last row built.
        /// </summary>
        private void Registro_Adicionar_Item_Pedido(ItensZenlenex item)
        {
            var row = new RowDefinition();
            this.GridPrdutos.RowDefinitions.Add(row);

            var cancelado = item.Indisponivel || item.Desistencia;

            var itemControl = Registro_Montar_Item_Pedido(item.CodigoBarra,
                                                          item.Descricao,
                                                          item.Quantidade,
                                                          item.Valor,
                                                          item.Observacao,
                                                          false,/*Sub Item*/
                                                          item.CodigoReferencia,
                                                          cancelado);

            this.GridPrdutos.Children.Add(itemControl);
            Grid.SetRow(itemControl, GridPrdutos.RowDefinitions.Count - 1);
            Grid.SetColumn(itemControl, 0);
            this.GridPrdutos.Tag = itemControl;
        }

        /// <summary>
        /// Each sub-item gets its own row, with the same row-index rule as top-level items. A
        /// sub-item is cancelled when its parent is, or when it is itself unavailable or withdrawn.
        /// </summary>
        private void Registro_Adicionar_Sub_Item_Pedido(List<ItensZenlenex> subItens, bool itemPaiCancelado = false)
        {
            foreach (var subItem in subItens)
            {
                var row = new RowDefinition();
                this.GridPrdutos.RowDefinitions.Add(row);

                var cancelado = itemPaiCancelado || subItem.Indisponivel || subItem.Desistencia;

                // For sub-items, ValorTotal is passed in the price slot and then multiplied by
                // Quantidade for the displayed final value.
                var itemControl = Registro_Montar_Item_Pedido(subItem.CodigoBarra,
                                                              subItem.Descricao,
                                                              subItem.Quantidade,
                                                              subItem.ValorTotal,
                                                              subItem.Observacao,
                                                              true,/*Sub Item*/
                                                              subItem.CodigoReferencia,
                                                              cancelado);

                this.GridPrdutos.Children.Add(itemControl);
                Grid.SetRow(itemControl, GridPrdutos.RowDefinitions.Count - 1);
                Grid.SetColumn(itemControl, 0);
                this.GridPrdutos.Tag = itemControl;
            }
        }

        /// <summary>
        /// Builds one row as a borderless, non-focusable button holding a 3-row, 4-equal-column
        /// grid. Row 0 holds the code (columns 0–1) and "quantity x price" (column 2). Row 1 holds
        /// the description (columns 0–1) and the final value (column 3). Row 2 holds the optional
        /// observation. Cancelled rows turn grey, strike through the description and show a
        /// CANCELADO badge in column 3. Sub-items are indented and get a "+" sign.
        /// </summary>
        private Button Registro_Montar_Item_Pedido(string xCodigoBarra, string xDescricaoItem, decimal xQuantidade, decimal xPreco, string xObservacao, bool xESubItem, string xCodigoReferencia, bool xCancelado = false)
        {
            // Not focusable, so clicking a row does not take keyboard focus away from the control
            // that receives the key presses.
            Button ButtonItem = new Button
            {
                Focusable = false
            };

            SolidColorBrush terciaria_Background = (SolidColorBrush)FindResource("Terciaria_Background");

            // Top-level rows use the tertiary background resource as is. Sub-items use a new brush
            // whose colour is brightened through AdicionarBrightness, which sets them apart from
            // their parent.
            SolidColorBrush colorbackground =
                !xESubItem ? (SolidColorBrush)FindResource("Terciaria_Background") :
                             new SolidColorBrush(Configuracoes.Cor_Terminal.AdicionarBrightness(terciaria_Background.Color, 5));

            // A cancelled row always gets the fixed grey background, whether it is an item or a
            // sub-item.
            if (xCancelado)
            {
                colorbackground = new SolidColorBrush(Color.FromRgb(216, 216, 216));
            }

            ButtonItem.Background = colorbackground;
            ButtonItem.Margin = xESubItem ? new Thickness(30, 0, 0, 0) : new Thickness(0, 0, 0, 0);
            ButtonItem.Padding = new Thickness(0);
            ButtonItem.Tag = GridPrdutos;
            ButtonItem.MinHeight = 64;
            ButtonItem.Template = (ControlTemplate)FindResource("BotaoPadrao");
            ButtonItem.OverridesDefaultStyle = true;
            // A fully transparent ARGB brush. The 3-pixel border takes up layout space but stays
            // invisible.
            ButtonItem.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFrom("#00FFFFFF");
            ButtonItem.BorderThickness = new Thickness(3);
            ButtonItem.Cursor = Cursors.Hand;
            ButtonItem.HorizontalContentAlignment = HorizontalAlignment.Stretch;
            ButtonItem.VerticalContentAlignment = VerticalAlignment.Stretch;

            var ConteinerBond = new Grid();
            ConteinerBond.Margin = new Thickness(-1);

            var line = new RowDefinition();
            line.Height = GridLength.Auto;
            ConteinerBond.RowDefinitions.Add(line);

            var line2 = new RowDefinition();
            line2.Height = new GridLength(1, GridUnitType.Star);
            ConteinerBond.RowDefinitions.Add(line2);

            var line3 = new RowDefinition();
            line3.Height = GridLength.Auto;
            ConteinerBond.RowDefinitions.Add(line3);

            var _column = new ColumnDefinition();
            _column.Width = new GridLength(1, GridUnitType.Star);

            var _column2 = new ColumnDefinition();
            _column2.Width = new GridLength(1, GridUnitType.Star);

            var _column3 = new ColumnDefinition();
            _column3.Width = new GridLength(1, GridUnitType.Star);

            var _column4 = new ColumnDefinition();
            _column4.Width = new GridLength(1, GridUnitType.Star);

            ConteinerBond.ColumnDefinitions.Add(_column);
            ConteinerBond.ColumnDefinitions.Add(_column2);
            ConteinerBond.ColumnDefinitions.Add(_column3);
            ConteinerBond.ColumnDefinitions.Add(_column4);

            // Cancelled rows swap the themed foreground resources for fixed greys.
            var foreColor1 = xCancelado ? Brushes.DimGray : (Brush)FindResource("Terciaria_DestaqueForeColor");
            var foreColor2 = xCancelado ? Brushes.Gray : (Brush)FindResource("Terciaria_ForeColor");

            var Signal = new TextBlock();

            // The "+" sign exists only for sub-items. It spans columns 0–1 and rows 0–1, and the
            // code and description get an 80-pixel left margin to sit to its right.
            if (xESubItem)
            {
                const string signalTexto = "+";

                Signal.Inlines.Add(new Bold(new Run(signalTexto)));
                Signal.Foreground = xCancelado ? Brushes.Gray : Brushes.MidnightBlue;
                Signal.TextWrapping = TextWrapping.NoWrap;
                Signal.FontSize = 20;
                Signal.Margin = new Thickness(40, 0, 0, 0);
                Signal.VerticalAlignment = VerticalAlignment.Center;
                Signal.TextTrimming = TextTrimming.CharacterEllipsis;
                ConteinerBond.Children.Add(Signal);
            }

            var textBlockCode = new TextBlock();

            // Prefers the reference code, then the barcode, then the literal "Sem Código". Empty
            // strings count as missing, but whitespace-only codes are shown as they are.
            var codigo =
                (!string.IsNullOrEmpty(xCodigoReferencia) ? xCodigoReferencia :
                (!string.IsNullOrEmpty(xCodigoBarra) ? xCodigoBarra : "Sem Código"));

            textBlockCode.Inlines.Add(new Run("Cód: "));
            textBlockCode.Inlines.Add(new Bold(new Run(codigo)));
            textBlockCode.Foreground = foreColor1;
            textBlockCode.TextWrapping = TextWrapping.NoWrap;
            textBlockCode.FontSize = 16;
            textBlockCode.Margin = !xESubItem ? new Thickness(10, 7, 10, 0) : new Thickness(80, 0, 0, 0);
            textBlockCode.VerticalAlignment = VerticalAlignment.Bottom;
            textBlockCode.TextTrimming = TextTrimming.CharacterEllipsis;
            ConteinerBond.Children.Add(textBlockCode);

            var DescItem = new TextBlock();
            DescItem.Text = xDescricaoItem;
            DescItem.VerticalAlignment = VerticalAlignment.Top;
            DescItem.Margin = !xESubItem ? new Thickness(10, -5, 20, 0) : new Thickness(80, 0, 0, 0);
            DescItem.FontSize = 18;
            DescItem.FontWeight = FontWeights.Bold;
            DescItem.Foreground = foreColor1;
            DescItem.VerticalAlignment = VerticalAlignment.Center;
            DescItem.TextWrapping = TextWrapping.NoWrap;
            DescItem.TextTrimming = TextTrimming.CharacterEllipsis;

            if (xCancelado)
            {
                DescItem.TextDecorations = TextDecorations.Strikethrough;
            }

            ConteinerBond.Children.Add(DescItem);

            var txtPreco = new TextBlock();
            // Quantity uses the default decimal ToString, while the price goes through
            // Configuracoes.RetornaValor.
            txtPreco.Text = xQuantidade.ToString() + " x " + Configuracoes.RetornaValor(xPreco);
            txtPreco.FontSize = 18;
            txtPreco.Margin = !xESubItem ? new Thickness(10, 7, 10, 0) : new Thickness(-5, 7, 10, 0);
            txtPreco.Foreground = xCancelado ? new SolidColorBrush(Color.FromRgb(85, 85, 85)) : foreColor1;
            txtPreco.VerticalAlignment = VerticalAlignment.Bottom;
            txtPreco.TextWrapping = TextWrapping.NoWrap;
            txtPreco.TextTrimming = TextTrimming.CharacterEllipsis;
            txtPreco.TextAlignment = TextAlignment.Left;
            ConteinerBond.Children.Add(txtPreco);

            TextBlock txtVlSoma = null;
            TextBlock vlSoma = null;
            Border cancelMarker = null;

            // A cancelled row shows the badge in column 3 instead of the "Valor Final" label and
            // amount. That is why txtVlSoma and vlSoma stay null on this path.
            if (xCancelado)
            {
                // Marcador de cancelado no lugar do valor final
                cancelMarker = new Border
                {
                    CornerRadius = new CornerRadius(12),
                    Background = new SolidColorBrush(Color.FromRgb(221, 221, 221)),
                    BorderBrush = new SolidColorBrush(Color.FromRgb(153, 153, 153)),
                    BorderThickness = new Thickness(1),
                    Padding = new Thickness(10, 4, 10, 4),
                    Margin = new Thickness(8, 2, 12, 2),
                    HorizontalAlignment = HorizontalAlignment.Right,
                    VerticalAlignment = VerticalAlignment.Center,
                    Child = new TextBlock
                    {
                        Text = "CANCELADO",
                        FontSize = 12,
                        FontWeight = FontWeights.SemiBold,
                        Foreground = new SolidColorBrush(Color.FromRgb(85, 85, 85)),
                        VerticalAlignment = VerticalAlignment.Center,
                        HorizontalAlignment = HorizontalAlignment.Center,
                        TextAlignment = TextAlignment.Center
                    }
                };
                ConteinerBond.Children.Add(cancelMarker);
            }
            else
            {
                txtVlSoma = new TextBlock();
                txtVlSoma.Text = "Valor Final";
                txtVlSoma.FontSize = 12;
                txtVlSoma.Foreground = foreColor2;
                txtVlSoma.Margin = new Thickness(10, -20, 10, 0);
                txtVlSoma.TextWrapping = TextWrapping.NoWrap;
                txtVlSoma.HorizontalAlignment = HorizontalAlignment.Right;
                txtVlSoma.VerticalAlignment = VerticalAlignment.Top;
                txtVlSoma.TextTrimming = TextTrimming.CharacterEllipsis;
                ConteinerBond.Children.Add(txtVlSoma);

                vlSoma = new TextBlock();
                // The final value is quantity times price, for example 3 × 4.50 = 13.50, formatted
                // by Configuracoes.RetornaValor.
                vlSoma.Text = Configuracoes.RetornaValor(xQuantidade * xPreco);
                vlSoma.FontSize = 24;
                vlSoma.Margin = new Thickness(10, -10, 10, 0);
                vlSoma.Foreground = foreColor1;
                vlSoma.VerticalAlignment = VerticalAlignment.Top;
                vlSoma.TextWrapping = TextWrapping.NoWrap;
                vlSoma.TextTrimming = TextTrimming.CharacterEllipsis;
                vlSoma.TextAlignment = TextAlignment.Right;
                vlSoma.FontWeight = FontWeights.Bold;
                ConteinerBond.Children.Add(vlSoma);
            }

            Grid.SetRow(DescItem, 1);
            Grid.SetRow(textBlockCode, 0);
            Grid.SetRow(txtPreco, 0);

            // Both branches give the description, code and price the same columns. Only sub-items
            // also place the "+" sign.
            if (xESubItem)
            {
                Grid.SetColumn(Signal, 0); Grid.SetColumnSpan(Signal, 2); Grid.SetRow(Signal, 0); Grid.SetRowSpan(Signal, 2);
                Grid.SetColumn(DescItem, 0); Grid.SetColumnSpan(DescItem, 2);
                Grid.SetColumn(textBlockCode, 0); Grid.SetColumnSpan(textBlockCode, 2);
                Grid.SetColumn(txtPreco, 2);
            }
            else
            {
                Grid.SetColumn(DescItem, 0); Grid.SetColumnSpan(DescItem, 2);
                Grid.SetColumn(textBlockCode, 0); Grid.SetColumnSpan(textBlockCode, 2);
                Grid.SetColumn(txtPreco, 2);
            }

            // Positions whichever of the two mutually exclusive column-3 elements was created. The
            // null check matches the branch taken above.
            if (cancelMarker != null)
            {
                Grid.SetRow(cancelMarker, 0); Grid.SetRowSpan(cancelMarker, 2); Grid.SetColumn(cancelMarker, 3);
            }
            else
            {
                Grid.SetRow(txtVlSoma, 1);
                Grid.SetRow(vlSoma, 1);
                Grid.SetColumn(txtVlSoma, 3);
                Grid.SetColumn(vlSoma, 3);
            }

            // The observation row is added only when the text is non-empty. Otherwise the
            // Auto-height third row collapses. A ColumnSpan of 5 on a four-column grid is limited
            // by WPF to the last column, so the note covers the full width.
            if (!string.IsNullOrEmpty(xObservacao))
            {
                var txtObservacao = new TextBlock();
                txtObservacao.Inlines.Add(new Run("Obs: "));
                txtObservacao.Inlines.Add(new Run(xObservacao));
                // A new brush built from the resource's colour is used, so setting Opacity below
                // affects only this block and leaves the shared resource unchanged.
                txtObservacao.Background = new SolidColorBrush((((SolidColorBrush)FindResource("Terciaria_DestaqueBackground")).Color));
                txtObservacao.Background.Opacity = 0.3;
                txtObservacao.VerticalAlignment = VerticalAlignment.Bottom;
                txtObservacao.Margin = new Thickness(0);
                txtObservacao.Padding = new Thickness(10, 5, 10, 5);
                txtObservacao.FontSize = 14;
                txtObservacao.Foreground = foreColor1;
                txtObservacao.VerticalAlignment = VerticalAlignment.Center;
                txtObservacao.TextWrapping = TextWrapping.NoWrap;
                txtObservacao.TextTrimming = TextTrimming.CharacterEllipsis;
                ConteinerBond.Children.Add(txtObservacao);
                Grid.SetRow(txtObservacao, 2);
                Grid.SetColumn(txtObservacao, 0);
                Grid.SetColumnSpan(txtObservacao, 5);
            }

            // Background cinza + borda esquerda cinza escura quando cancelado
            ButtonItem.Content = xCancelado
                ? (object)new Border
                {
                    BorderBrush = new SolidColorBrush(Color.FromRgb(117, 117, 117)),
                    BorderThickness = new Thickness(4, 0, 0, 0),
                    Background = colorbackground,
                    Child = ConteinerBond
                }
                : ConteinerBond;

            return ButtonItem;
        }

        #endregion

        #region Comandos Teclado

        /// <summary>
        /// Every key press first resets the three buttons to the normal colour, so a Left/Right
        /// highlight lasts only until the next key. The flags stay set, though, so Enter right
        /// after Left/Right still acts on the highlighted option.
        /// </summary>
        public void UserControl_KeyDown(object sender, KeyEventArgs e)
        {
            // Restabelece as cores
            btnMudarStatus.Foreground = (SolidColorBrush)FindResource("Terciaria_ImageColor");
            btnImportar.Foreground = (SolidColorBrush)FindResource("Terciaria_ImageColor");
            btnRejeitarPedido.Foreground = (SolidColorBrush)FindResource("Terciaria_ImageColor");

            if (e.Key == Key.Escape)
            {
                // Fechar a tela
                this.Hide();
                e.Handled = true;
                return;
            }
            else if (e.Key == Key.F1)
            {
                // Gating on IsEnabled mirrors Registro_Exibir_Botoes_Status, which disables every
                // button it hides. A function key for a hidden button does nothing.
                if (btnImportar.IsEnabled)
                {
                    this.btnImportar_Click(null, null);
                    return;
                }

            }
            else if (e.Key == Key.F2)
            {
                if (btnMudarStatus.IsEnabled)
                {
                    this.btnMudarStatus_Click(null, null);
                    return;
                }

            }
            else if (e.Key == Key.F3)
            {
                if (btnRejeitarPedido.IsEnabled)
                {
                    this.btnRejeitarPedido_Click(null, null);
                    return;
                }
            }
            else if (e.Key == Key.Return)
            {
                // Left/Right leaves at most one flag true, so one Enter fires at most one action.
                // Right after Show all flags are null, and Enter does nothing until an arrow has
                // been pressed.
                if (this.SituacaoComando_Importar != null && (bool)this.SituacaoComando_Importar)
                {
                    this.btnImportar_Click(null, null);
                }
                if (this.SituacaoComando_Rejeitar != null && ((bool)this.SituacaoComando_Rejeitar))
                {
                    this.btnRejeitarPedido_Click(null, null);
                }
                if (this.SituacaoComando_MudarStatus != null && ((bool)this.SituacaoComando_MudarStatus))
                {
                    this.btnMudarStatus_Click(null, null);
                    return;
                }
            }
            else if (e.Key == Key.Up || e.Key == Key.Down)
            {
                // Mudar Registro
                Configuracoes.Grid_Terminal.ManipulaRegistrosGrid(ScrollProdutos, GridPrdutos, e.Key, this);
                // Up/Down is passed to the shared grid helper along with the scroll viewer and the
                // item grid.
                e.Handled = true;
                return;
            }
            else if (e.Key == Key.Left || e.Key == Key.Right)
            {
                // Resets all three flags first, so only the option chosen by this press can be
                // true.
                this.SituacaoComando_Importar = false;
                this.SituacaoComando_MudarStatus = false;
                this.SituacaoComando_Rejeitar = false;

                // Mudar Entre as opções de Importar Pedido 
                if (btnRejeitarPedido.IsEnabled && !btnMudarStatus.IsEnabled && btnImportar.IsEnabled)
                {
                    if (e.Key == Key.Left)
                    {
                        this.btnRejeitarPedido.Foreground = (SolidColorBrush)FindResource("Primaria_DestaqueForeColor");
                        this.SituacaoComando_Rejeitar = true;
                    }

                    if (e.Key == Key.Right)
                    {
                        this.btnImportar.Foreground = (SolidColorBrush)FindResource("Primaria_DestaqueForeColor");
                        this.SituacaoComando_Importar = true;
                    }
                }
                else if (!btnRejeitarPedido.IsEnabled && btnMudarStatus.IsEnabled && btnImportar.IsEnabled)
                {
                    if (e.Key == Key.Left)
                    {
                        this.btnMudarStatus.Foreground = (SolidColorBrush)FindResource("Primaria_DestaqueForeColor");
                        this.SituacaoComando_MudarStatus = true;
                    }

                    if (e.Key == Key.Right)
                    {
                        this.btnImportar.Foreground = (SolidColorBrush)FindResource("Primaria_DestaqueForeColor");
                        this.SituacaoComando_Importar = true;
                    }
                }
                else if (!btnRejeitarPedido.IsEnabled && !btnMudarStatus.IsEnabled && btnImportar.IsEnabled)
                {
                    if (e.Key == Key.Left || e.Key == Key.Right)
                    {
                        this.btnImportar.Foreground = (SolidColorBrush)FindResource("Primaria_DestaqueForeColor");
                        this.SituacaoComando_Importar = true;
                    }
                }
                // Arrow presses are always marked handled, even when no branch matched.
                e.Handled = true;
            }
        }
        #endregion
    }
}
