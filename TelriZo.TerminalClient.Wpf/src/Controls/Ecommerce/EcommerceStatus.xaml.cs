/*
 * Builds and shows the e-commerce status panel: a top line with a coloured dot, the service
 * message and the last check time, then one button row per configured e-commerce giving its
 * enabled state and, when known, its store state. When the service is active, Show reads the
 * status record from the configuration. When it is inactive, or when anything in Show throws, Show
 * lists the configured e-commerces in red with a fixed or passed message. Every path ends by
 * making the control visible and starting a thread that hides it after 5 s and raises OnFechar.
 * That thread lives in the static ThreadFechamento, which every instance shares and which Hide
 * aborts.
 */
using static TelriZo.TerminalClient.Wpf.Code.Configuracoes;
using TelriZo.TerminalClient.Wpf.Code.Integracao.Interfaces;
using SeltaTix.Estrutura.Models.Enums;
using SeltaTix.Shared.Util;
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Converte = SeltaTix.Shared.Util.Converte;

namespace TelriZo.TerminalClient.Wpf.Controls.Ecommerce
{
    /// <summary>
    /// Interaction logic for EcommerceStatus.xaml
    /// </summary>
    public partial class EcommerceStatus
    {
        /// <summary>
        /// Chooses the dot colour in the private Registro_RetornaCor overload: Executable is green,
        /// Erro red, and Warning or any other value yellow.
        /// </summary>
        private enum StatusBolinhaEnum
        {
            Executable,
            Erro,
            Warning
        }

        public delegate void Fechar();

        public static DateTime Ultimaexecucao;

        /// <summary>
        /// Raised each time the panel closes, either from Hide on the caller's thread or from the
        /// auto-hide callback on the dispatcher thread.
        /// </summary>
        public event Fechar OnFechar;

        /// <summary>
        /// Latest auto-hide thread: set by Registro_Executar_Fechamento, cleared by that thread's
        /// dispatched callback and aborted by Hide; being static, it is shared by all instances.
        /// </summary>
        public static Thread ThreadFechamento;

        public EcommerceStatus()
        {
            InitializeComponent();
            Cor_Terminal.InicializarCores(this);
        }


        /// <summary>
        /// Rebuilds the whole panel on each call. mensagemServico is shown only when ativo is
        /// false; when ativo is true the texts and colours come from the status record, and any
        /// exception in either branch switches to the red network-error view in the catch.
        /// </summary>
        public void Show(string mensagemServico, bool ativo)
        {
            try
            {
                if (ativo)
                {
                    // Item2 of the returned record picks green or red, and Item3 is the message
                    // used when no client-service data exists; lojaServico and
                    // ecommerceConfiguracaos feed the rest.
                    var _status = TelriZo.TerminalClient.Wpf.Code.Configuracoes.ECommerce.Registro_Atualizar_Status_Ecommerce_Configurado();

                    // True when lojaServico, Servicos or ServicoCliente is null, so the panel
                    // shows Item3 with the text Sem Dados instead of a date.
                    if (_status.lojaServico?.Servicos?.ServicoCliente == null)
                    {
                        var cor = Registro_RetornaCor(_status.Item2);

                        statusServico.Background = cor;
                        txtServicoRetorno.Text = _status.Item3;

                        statusServicoData.Background = cor;
                        txtDataUltimaVerificacao.Text = "Sem Dados";
                    }
                    else
                    {
                        var cor = Registro_RetornaCor(_status.Item2);

                        statusServico.Background = cor;
                        txtServicoRetorno.Text = _status.lojaServico.Servicos.ServicoCliente.MensagemServico;

                        statusServicoData.Background = cor;
                        var corData = Registro_RetornaCor(_status.Item2);
                        // Day, month, four-digit year, then a 24-hour time with seconds; the / and
                        // : are replaced by the current culture's separators.
                        txtDataUltimaVerificacao.Text = _status.lojaServico.Servicos.ServicoCliente.DataUltimaExecucaoServico.ToString("dd/MM/yyyy HH:mm:ss");
                    }

                    // Children and row definitions are cleared together so the loop numbers rows
                    // from 0 again; without this, each Show would append below the previous list.
                    if (GridPrdutos != null)
                    {
                        GridPrdutos.Children.Clear();
                        GridPrdutos.RowDefinitions.Clear();
                    }

                    // ativo is true here, so each row's dot follows that configuration's IsEnable.
                    foreach (var eCommerce in _status.ecommerceConfiguracaos)
                    {
                        var Controle = Registro_Montar_Registro(eCommerce, ativo);

                        RowDefinition rowDefinition = new RowDefinition();
                        GridPrdutos.RowDefinitions.Add(rowDefinition);
                        GridPrdutos.Children.Add(Controle);

                        // Count - 1 is the row just added: the third configuration, for example,
                        // lands in row 2.
                        Grid.SetRow(Controle, GridPrdutos.RowDefinitions.Count - 1);
                        Grid.SetColumn(Controle, 0);

                        // Overwritten on each pass, so after the loop Tag holds the last row's
                        // button; with an empty list it keeps its earlier value.
                        GridPrdutos.Tag = Controle;
                    }

                    Visibility = Visibility.Visible;

                    // Each Show starts its own 5 s auto-hide, even if the panel was already
                    // visible.
                    Registro_Executar_Fechamento();
                }
                else
                {
                    if (GridPrdutos != null)
                    {
                        GridPrdutos.Children.Clear();
                        GridPrdutos.RowDefinitions.Clear();
                    }

                    // The bool overload turns false into red, so the inactive view is red
                    // throughout.
                    var cor = Registro_RetornaCor(ativo);

                    statusServico.Background = cor;
                    txtServicoRetorno.Text = mensagemServico;

                    statusServicoData.Background = cor;
                    txtDataUltimaVerificacao.Text = "Sem Dados";

                    // Uses the configured list rather than a fresh status record, and passes false
                    // so every row reads as disabled with a red dot.
                    foreach (var eCommerce in TelriZo.TerminalClient.Wpf.Code.Configuracoes.ECommerce.EcommercesConfigurados)
                    {
                        var Controle = Registro_Montar_Registro(eCommerce, false);

                        RowDefinition rowDefinition = new RowDefinition();
                        GridPrdutos.RowDefinitions.Add(rowDefinition);
                        GridPrdutos.Children.Add(Controle);

                        Grid.SetRow(Controle, GridPrdutos.RowDefinitions.Count - 1);
                        Grid.SetColumn(Controle, 0);

                        GridPrdutos.Tag = Controle;
                    }

                    Visibility = Visibility.Visible;

                    Registro_Executar_Fechamento();
                }
            }
            catch (Exception ex)
            {
                // Reached from any throw in either branch, possibly after some rows were added;
                // clearing again replaces a half-built list with the red one.
                if (GridPrdutos != null)
                {
                    GridPrdutos.Children.Clear();
                    GridPrdutos.RowDefinitions.Clear();
                }

                var cor = Registro_RetornaCor(false);

                statusServico.Background = cor;
                txtServicoRetorno.Text = "Estamos com um problema para se conectar ao serviço, verifique a conexão de rede.";

                statusServicoData.Background = cor;
                txtDataUltimaVerificacao.Text = "Sem Dados";
                
                // Anything thrown inside this catch is not handled and leaves Show to its caller
                // before the control is made visible.
                foreach (var eCommerce in TelriZo.TerminalClient.Wpf.Code.Configuracoes.ECommerce.EcommercesConfigurados)
                {
                    var Controle = Registro_Montar_Registro(eCommerce, false);

                    RowDefinition rowDefinition = new RowDefinition();
                    GridPrdutos.RowDefinitions.Add(rowDefinition);
                    GridPrdutos.Children.Add(Controle);

                    Grid.SetRow(Controle, GridPrdutos.RowDefinitions.Count - 1);
                    Grid.SetColumn(Controle, 0);

                    GridPrdutos.Tag = Controle;
                }

                Visibility = Visibility.Visible;

                Registro_Executar_Fechamento();
            }
        }

        /// <summary>
        /// Raises OnFechar before hiding, then aborts the auto-hide thread held in the static
        /// field, which may belong to another instance. The field is not cleared here.
        /// </summary>
        public void Hide()
        {
            OnFechar?.Invoke();
            Visibility = Visibility.Hidden;

            if (ThreadFechamento != null)
            {
                ThreadFechamento.Abort();
            }
        }

        /// <summary>
        /// Starts a new background thread on every call and overwrites ThreadFechamento. An earlier
        /// thread keeps running and hides the panel 5 s after its own start, so a Show at 0 s and
        /// another at 3 s hide it at 5 s.
        /// </summary>
        private void Registro_Executar_Fechamento()
        {
            ThreadFechamento = new Thread(() =>
            {
                // The wait runs on this worker, not on the UI thread, so the panel stays
                // responsive for the 5 s.
                Thread.Sleep(5000);

                // Visibility is a dependency property of a UI element, so it must be set on the
                // dispatcher thread; BeginInvoke queues the work there without blocking this
                // worker.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    Visibility = Visibility.Hidden;
                    OnFechar?.Invoke();

                    // Runs on the UI thread after the hide and clears whatever thread the field
                    // holds at that moment, which may be a newer one.
                    ThreadFechamento = null;
                }));
            });

            ThreadFechamento.Start();
        }

        /// <summary>
        /// Returns a new brush on every call: green for true, red for false.
        /// </summary>
        public SolidColorBrush Registro_RetornaCor(bool sucesso)
        {
            var cor = sucesso
                ? (Color) ColorConverter.ConvertFromString("Green")
                : (Color) ColorConverter.ConvertFromString("Red");

            return new SolidColorBrush(cor);
        }

        private SolidColorBrush Registro_RetornaCor(StatusBolinhaEnum status)
        {
            switch (status)
            {
                case StatusBolinhaEnum.Executable:
                    return new SolidColorBrush((Color) ColorConverter.ConvertFromString("Green"));
                case StatusBolinhaEnum.Erro:
                    return new SolidColorBrush((Color) ColorConverter.ConvertFromString("Red"));
                default:
                    return new SolidColorBrush((Color) ColorConverter.ConvertFromString("Yellow"));
            }
        }

        /// <summary>
        /// Builds one row as a hover-click button whose Tag carries the configuration. Its grid has
        /// the e-commerce name on top. Below the name is a status grid with a dot and text for the
        /// service and, unless the store status is Desconhecido, a second dot and text for the
        /// store.
        /// </summary>
        private Button Registro_Montar_Registro(IEcommerceConfiguracao eCommerce, bool servicoAtivado)
        {
            Button btn = new Button();
            btn.Focusable = false;
            btn.Tag = eCommerce;
            btn.Padding = new Thickness(0);
            // FindResource throws when the key is missing; when called from Show's try block, that
            // leads to the red error view.
            btn.Template = (ControlTemplate) FindResource("BotaoPadrao");
            btn.OverridesDefaultStyle = true;
            // #00FFFFFF has alpha 00, so the border is fully transparent.
            btn.BorderBrush = (Brush) new BrushConverter().ConvertFrom("#00FFFFFF");
            btn.BorderThickness = new Thickness(0);
            btn.Margin = new Thickness(0, 0, 4, 4);
            btn.Cursor = Cursors.Hand;
            btn.HorizontalContentAlignment = HorizontalAlignment.Stretch;
            btn.VerticalContentAlignment = VerticalAlignment.Stretch;
            // Replaces the margin set above: 15 units on the left and 5 below each row.
            btn.Margin = new Thickness(15, 0, 0, 5);
            // Hover makes Click fire as soon as the pointer enters the button, with no press
            // needed.
            btn.ClickMode = ClickMode.Hover;

            Grid gridBase = new Grid();
            gridBase.Margin = new Thickness(-1);
            // Caps each row at 150 units, however much the text below wraps.
            gridBase.MaxHeight = 150;

            ColumnDefinition gc01 = new ColumnDefinition();
            gc01.Width = new GridLength(1, GridUnitType.Star);
            gridBase.ColumnDefinitions.Add(gc01);

            RowDefinition gr01 = new RowDefinition();
            gr01.Height = new GridLength(1, GridUnitType.Auto);
            gridBase.RowDefinitions.Add(gr01);

            RowDefinition gr02 = new RowDefinition();
            gr02.Height = new GridLength(1, GridUnitType.Auto);
            gridBase.RowDefinitions.Add(gr02);

            TextBlock txtEcommerce = new TextBlock();
            txtEcommerce.Inlines.Add(new Bold(new Run(eCommerce.NomeEcommerce ?? "")));
            txtEcommerce.FontSize = 13;
            txtEcommerce.Foreground = (Brush) FindResource("Terciaria_ImageColor");
            txtEcommerce.Margin = new Thickness(2, 2, 0, 0);
            txtEcommerce.HorizontalAlignment = HorizontalAlignment.Center;
            txtEcommerce.VerticalAlignment = VerticalAlignment.Center;
            txtEcommerce.TextWrapping = TextWrapping.Wrap;
            txtEcommerce.TextTrimming = TextTrimming.CharacterEllipsis;
            gridBase.Children.Add(txtEcommerce);

            #region Grid Status

            Grid gridStatus = new Grid();
            gridStatus.Margin = new Thickness(-1);

            gridStatus.HorizontalAlignment = HorizontalAlignment.Center;
            gridStatus.VerticalAlignment = VerticalAlignment.Center;
            gridStatus.Margin = new Thickness(2, 2, 0, 2);

            ColumnDefinition gsc01 = new ColumnDefinition();
            gsc01.Width = new GridLength(1, GridUnitType.Auto);
            ColumnDefinition gsc02 = new ColumnDefinition();
            gsc02.Width = new GridLength(1, GridUnitType.Star);
            gridStatus.ColumnDefinitions.Add(gsc01);
            gridStatus.ColumnDefinitions.Add(gsc02);

            RowDefinition gsr01 = new RowDefinition();
            gsr01.Height = new GridLength(1, GridUnitType.Star);
            gridStatus.RowDefinitions.Add(gsr01);

            Border borderStatus = new Border();
            // WPF scales a radius far above half the 8 unit size down, so the border draws as a
            // round dot.
            borderStatus.CornerRadius = new CornerRadius(180, 180, 180, 180);
            // When the service is off the expression is false, so the dot is red; when it is on,
            // IsEnable decides, so an active service with IsEnable false still gives red.
            borderStatus.Background = Registro_RetornaCor(servicoAtivado ? eCommerce.IsEnable : servicoAtivado);
            borderStatus.Width = 8;
            borderStatus.Height = 8;
            gridStatus.Children.Add(borderStatus);

            string txtStatusServico = string.Empty;
            // First match wins: the disabled text when the service is off, then the
            // configuration's own non-blank message, then the normal-running text.
            if (!servicoAtivado)
            {
                txtStatusServico = " O Serviço esta desabilitado ou não esta configurado.";
            }
            else if (!Converte.IsNullOrWhiteSpace(eCommerce.MensagemEcommerceConfig))
            {
                txtStatusServico = " " + eCommerce.MensagemEcommerceConfig;
            }
            else
            {
                txtStatusServico = "O Serviço esta funcionando Normalmente";
            }

            TextBlock txtTipoEcommerce = new TextBlock();
            txtTipoEcommerce.Inlines.Add(new Run(txtStatusServico));
            txtTipoEcommerce.FontSize = 11;
            txtTipoEcommerce.Foreground = (Brush) FindResource("Terciaria_ForeColor");
            txtTipoEcommerce.Margin = new Thickness(2, 2, 0, 2);
            txtTipoEcommerce.HorizontalAlignment = HorizontalAlignment.Left;
            txtTipoEcommerce.VerticalAlignment = VerticalAlignment.Center;
            txtTipoEcommerce.TextWrapping = TextWrapping.Wrap;
            txtTipoEcommerce.TextTrimming = TextTrimming.CharacterEllipsis;
            gridStatus.Children.Add(txtTipoEcommerce);

            // The store line is added only for a known store status; a second star row gives it
            // space in the status grid.
            if (eCommerce.StatusLoja != TpStatusLoja.Desconhecido)
            {
                RowDefinition gsr02 = new RowDefinition();
                gsr02.Height = new GridLength(1, GridUnitType.Star);
                gridStatus.RowDefinitions.Add(gsr02);

                Grid gridStatusLoja = new Grid();
                gridStatusLoja.Margin = new Thickness(-1);

                gridStatusLoja.HorizontalAlignment = HorizontalAlignment.Center;
                gridStatusLoja.VerticalAlignment = VerticalAlignment.Center;
                gridStatusLoja.Margin = new Thickness(2, 2, 0, 2);

                RowDefinition grsl01 = new RowDefinition();
                grsl01.Height = new GridLength(1, GridUnitType.Star);
                gridStatusLoja.RowDefinitions.Add(grsl01);

                ColumnDefinition gscl01 = new ColumnDefinition();
                gscl01.Width = new GridLength(1, GridUnitType.Auto);
                ColumnDefinition gscl02 = new ColumnDefinition();
                gscl02.Width = new GridLength(1, GridUnitType.Auto);
                gridStatusLoja.ColumnDefinitions.Add(gscl01);
                gridStatusLoja.ColumnDefinitions.Add(gscl02);

                string txtStatusLoja = string.Empty;
                // Stays null for any status without a case below, which leaves that dot without a
                // background.
                SolidColorBrush colorLojaStatus = null;
                // In each case a non-blank MenagemLoja replaces the default text; Aberta gives a
                // green dot, while Fechada, Paralisada and Erro give red ones.
                switch (eCommerce.StatusLoja)
                {
                    case TpStatusLoja.Desconhecido:
                        if (Converte.IsNullOrWhiteSpace(eCommerce.MenagemLoja))
                        {
                            txtStatusLoja = "Não foi possivel verificar o status da Loja";
                        }
                        else
                        {
                            txtStatusLoja = eCommerce.MenagemLoja;
                        }

                        colorLojaStatus = Registro_RetornaCor(StatusBolinhaEnum.Warning);
                        break;
                    case TpStatusLoja.Aberta:

                        if (Converte.IsNullOrWhiteSpace(eCommerce.MenagemLoja))
                        {
                            txtStatusLoja = "A Loja esta Aberta";
                        }
                        else
                        {
                            txtStatusLoja = eCommerce.MenagemLoja;
                        }

                        colorLojaStatus = Registro_RetornaCor(StatusBolinhaEnum.Executable);
                        break;
                    case TpStatusLoja.Fechada:

                        if (Converte.IsNullOrWhiteSpace(eCommerce.MenagemLoja))
                        {
                            txtStatusLoja = "A Loja esta fechada";
                        }
                        else
                        {
                            txtStatusLoja = eCommerce.MenagemLoja;
                        }

                        colorLojaStatus = Registro_RetornaCor(StatusBolinhaEnum.Erro);
                        break;
                    case TpStatusLoja.Paralisada:

                        if (Converte.IsNullOrWhiteSpace(eCommerce.MenagemLoja))
                        {
                            txtStatusLoja = "A Loja esta Paralisada";
                        }
                        else
                        {
                            txtStatusLoja = eCommerce.MenagemLoja;
                        }

                        colorLojaStatus = Registro_RetornaCor(StatusBolinhaEnum.Erro);
                        break;
                    case TpStatusLoja.Erro:

                        if (Converte.IsNullOrWhiteSpace(eCommerce.MenagemLoja))
                        {
                            txtStatusLoja = "A Loja esta com um erro";
                        }
                        else
                        {
                            txtStatusLoja = eCommerce.MenagemLoja;
                        }

                        colorLojaStatus = Registro_RetornaCor(StatusBolinhaEnum.Erro);
                        break;
                }

                Border borderStatusLoja = new Border();
                borderStatusLoja.CornerRadius = new CornerRadius(180, 180, 180, 180);
                borderStatusLoja.Background = colorLojaStatus;
                borderStatusLoja.Width = 8;
                borderStatusLoja.HorizontalAlignment = HorizontalAlignment.Center;
                borderStatusLoja.VerticalAlignment = VerticalAlignment.Center;
                borderStatusLoja.Height = 8;
                gridStatusLoja.Children.Add(borderStatusLoja);

                TextBlock txtTipoEcommerceStatus = new TextBlock();
                // The store text always carries the Status da Loja prefix, including when it is a
                // custom MenagemLoja.
                txtTipoEcommerceStatus.Inlines.Add(new Run("Status da Loja: " + txtStatusLoja));
                txtTipoEcommerceStatus.FontSize = 11;
                txtTipoEcommerceStatus.Foreground = (Brush) FindResource("Terciaria_ForeColor");
                txtTipoEcommerceStatus.Margin = new Thickness(2, 2, 0, 2);
                txtTipoEcommerceStatus.HorizontalAlignment = HorizontalAlignment.Center;
                txtTipoEcommerceStatus.VerticalAlignment = VerticalAlignment.Center;
                txtTipoEcommerceStatus.TextWrapping = TextWrapping.Wrap;
                txtTipoEcommerceStatus.TextTrimming = TextTrimming.CharacterEllipsis;
                gridStatusLoja.Children.Add(txtTipoEcommerceStatus);

                Grid.SetRow(txtTipoEcommerceStatus, 0);
                Grid.SetColumn(txtTipoEcommerceStatus, 1);

                Grid.SetRow(borderStatusLoja, 0);
                Grid.SetColumn(borderStatusLoja, 0);

                gridStatus.Children.Add(gridStatusLoja);

                // The status grid has only rows 0 and 1, and Grid places an out-of-range row index
                // in its last row, so the store line sits under the service line.
                Grid.SetRow(gridStatusLoja, 2);
                Grid.SetColumn(gridStatusLoja, 0);
                Grid.SetColumnSpan(gridStatusLoja, 2);
            }

            Grid.SetRow(borderStatus, 0);
            Grid.SetColumn(borderStatus, 0);

            Grid.SetRow(txtTipoEcommerce, 0);
            Grid.SetColumn(txtTipoEcommerce, 1);

            gridBase.Children.Add(gridStatus);

            #endregion

            // gridBase has one column, so Grid places column 1 in column 0, the only one.
            Grid.SetRow(txtEcommerce, 0);
            Grid.SetColumn(txtEcommerce, 1);

            // Row 1 puts the status grid below the name, and both rows size to their content.
            Grid.SetRow(gridStatus, 1);
            Grid.SetColumn(gridStatus, 0);

            btn.Content = gridBase;
            return btn;
        }

        private void Border_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
        }
    }
}
