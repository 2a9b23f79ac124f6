/*
 * Shows the configured price tables as a vertical list of buttons and reports the chosen table's
 * id to the host through OnTabSelecionada. Registro_Preencher stores the id to preselect and
 * rebuilds the list from Configuracoes.TabelaPrecos, a ";"-separated string whose entries are
 * "id|description". Each entry becomes a button from RetornaTabela, and the grid's Tag holds the
 * button that Enter activates. The host forwards keys to ManipulaTeclaForm: arrows go to the
 * shared grid helper, Enter clicks the Tag button and Escape reports 0. When nothing is listed, a
 * single message button is shown and Tag is cleared.
 */
using TelriZo.TerminalClient.Wpf.Code;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Zenlenex_Framework.Util;
using Zenlenex_Framework.WPF.Toolkit;

namespace TelriZo.TerminalClient.Wpf.Controls
{
    /// <summary>
    /// Interaction logic for OpcaoTabela.xaml
    /// </summary>
    public partial class OpcaoTabela : UserControl
    {

        /// <summary>
        /// Receives the selected table id; Escape sends 0.
        /// </summary>
        public delegate void TabSelecionada(int xIdTabPreco);
        public event TabSelecionada OnTabSelecionada;

        /// <summary>
        /// Id to preselect, set by Registro_Preencher; 0 until then.
        /// </summary>
        int IdTabela = 0;

        /// <summary>
        /// Clears Tag first so Enter has no target, then places a 48-pixel message button in a
        /// newly added last row. The button is not clickable and only carries the text.
        /// </summary>
        public void Registro_LimparGrid(string xMensagem)
        {
            GridScrollTabelas.Tag = null;

            RowDefinition RD = new RowDefinition();
            GridScrollTabelas.RowDefinitions.Add(RD);

            Button Btn = new Button();
            Btn.Name = "BrdSemCad";
            Btn.Background = (Brush)this.FindResource("Terciaria_Background");
            Btn.Focusable = false;
            Btn.Margin = new Thickness(0);
            Btn.Padding = new Thickness(0);
            Btn.Tag = GridScrollTabelas;
            Btn.Template = (ControlTemplate)this.FindResource("BotaoPadrao");
            Btn.OverridesDefaultStyle = true;
            Btn.Height = 48;
            Btn.VerticalContentAlignment = VerticalAlignment.Center;
            Btn.HorizontalContentAlignment = HorizontalAlignment.Center;
            Btn.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFrom("#00FFFFFF");
            Btn.BorderThickness = new Thickness(3);
            Btn.Cursor = Cursors.Hand;


            TextBlock Txt = new TextBlock();
            Txt.Foreground = (Brush)this.FindResource("Terciaria_ForeColor");
            Txt.FontSize = 20;
            Txt.Text = xMensagem;
            Txt.TextAlignment = TextAlignment.Center;
            Txt.HorizontalAlignment = HorizontalAlignment.Center;

            Btn.Content = Txt;

            GridScrollTabelas.Children.Add(Btn);

            Grid.SetRow(Btn, GridScrollTabelas.RowDefinitions.Count - 1);
            Grid.SetColumn(Btn, 0);
        }

        /// <summary>
        /// The id must be stored before the rebuild, because the loop compares each entry against
        /// it to choose the focused button.
        /// </summary>
        public void Registro_Preencher(int xIdTabela)
        {
            IdTabela = xIdTabela;
            Registro_PreencherGrid();
        }

        public void Registro_PreencherGrid()
        {

            try
            {

                // Only the children are removed here; row definitions added by earlier calls are
                // kept.
                GridScrollTabelas.Children.Clear();
                
                Button BtnFocus = null;
                if (Configuracoes.TabelaPrecos.Length > 0)
                {
                    RowDefinition RD = new RowDefinition();
                    GridScrollTabelas.RowDefinitions.Add(RD);

                    // Empty pieces are dropped, so "1|Varejo;;2|Atacado" yields two entries. If
                    // every piece is empty, no button is added and the message below appears.
                    foreach (string TabelaPreco in Configuracoes.TabelaPrecos.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        // Each entry needs at least two fields. An entry without "|" makes index 1
                        // throw, and the catch block reports the error.
                        string[] CamposTabPreco = TabelaPreco.Split(new string[] { "|" }, StringSplitOptions.None);

                        RowDefinition NovaLinha = new RowDefinition();
                        GridScrollTabelas.RowDefinitions.Add(NovaLinha);

                        Button BrdProduto = RetornaTabela(Converte.ParseString(CamposTabPreco[1]), Converte.ToInt(CamposTabPreco[0]));
                        
                        // The first button is the default focus. A later match on IdTabela
                        // replaces it: with entries 1 and 2 and IdTabela 2, the second button
                        // wins. If nothing matches, the first one stays.
                        if (BtnFocus == null)
                        {
                            BtnFocus = BrdProduto;
                        }

                        if (Converte.ToInt(CamposTabPreco[0]) == IdTabela)
                        {
                            BtnFocus = BrdProduto;
                        }

                        GridScrollTabelas.Children.Add(BrdProduto);

                        // Each button goes into the row just added, so buttons stack in the order
                        // of the configuration string.
                        Grid.SetRow(BrdProduto, GridScrollTabelas.RowDefinitions.Count - 1);
                        Grid.SetColumn(BrdProduto, 0);
                    }
                }

                if (GridScrollTabelas.Children.Count == 0)
                {
                    Registro_LimparGrid("Tabela de Preço não Configurada");
                }

                if (BtnFocus != null)
                {
                    // Tag is what ManipulaTeclaForm clicks on Enter.
                    this.GridScrollTabelas.Tag = BtnFocus;

                    Configuracoes.Grid_Terminal.AdicionaFocusRegistro(ScrollTabelas, this.GridScrollTabelas, BtnFocus, true, this);
                }
            }
            catch (Exception Ex)
            {
                // Any failure while building, including malformed entries, is reported as an alert
                // with a single OK button instead of being rethrown.
                Configuracoes.MostrarMensagem("Consulta Pedido", "Erro na consulta do Pedido: " + Ex.Message, Mensagem.TpMensagem.Alerta, new string[] { "OK" }, "OK");
            }

        }

        /// <summary>
        /// Builds one list button. The id is kept in the label's Tag, and sfButton_Click reads it
        /// back from the inner grid's first child.
        /// </summary>
        private Button RetornaTabela(string xDescricao, int xId)
        {
            Button Btn = new Button();
            Btn.Name = "btnFPag";
            Btn.Click += sfButton_Click;
            // Not focusable, so the current choice is tracked through the grid's Tag rather than
            // WPF keyboard focus.
            Btn.Focusable = false;
            Btn.Tag = GridScrollTabelas;
            Btn.Background = (Brush)this.FindResource("Secundaria_Background");
            Btn.Margin = new Thickness(0);
            Btn.Padding = new Thickness(0);
            Btn.Template = (ControlTemplate)this.FindResource("BotaoPadrao");
            Btn.OverridesDefaultStyle = true;
            Btn.Height = 50;
            Btn.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFrom("#00FFFFFF");
            Btn.BorderThickness = new Thickness(2);
            Btn.Cursor = Cursors.Hand;
            Btn.HorizontalContentAlignment = HorizontalAlignment.Stretch;
            Btn.VerticalContentAlignment = VerticalAlignment.Stretch;


            // Three columns: auto, star and a fixed 130 pixels. The label sits in the star column,
            // so long descriptions are cut with an ellipsis before the fixed column.
            Grid GridInterno = new Grid();
            GridInterno.Margin = new Thickness(-1);

            TextBlock LabelGrid = new TextBlock();
            LabelGrid.Tag = xId;
            LabelGrid.Inlines.Add(new Bold( new Run(string.Format("[{0}]", xId))));
            LabelGrid.Inlines.Add(new Run( " " + xDescricao));
            LabelGrid.Foreground = (Brush)this.FindResource("Secundaria_DestaqueForeColor");
            LabelGrid.TextWrapping = TextWrapping.NoWrap;
            LabelGrid.FontSize = 26;
            LabelGrid.Margin = new Thickness(20,0,10,0);
            LabelGrid.VerticalAlignment = VerticalAlignment.Center;
            LabelGrid.TextTrimming = TextTrimming.CharacterEllipsis;

            // The label must stay the first child, because sfButton_Click casts Children[0] to
            // TextBlock.
            GridInterno.Children.Add(LabelGrid);

            RowDefinition RD0 = new RowDefinition();
            RD0.Height = new GridLength(1, GridUnitType.Star);
            GridInterno.RowDefinitions.Add(RD0);

            ColumnDefinition CD0 = new ColumnDefinition();
            CD0.Width = GridLength.Auto;
            GridInterno.ColumnDefinitions.Add(CD0);
            ColumnDefinition CD1 = new ColumnDefinition();
            CD1.Width = new GridLength(1, GridUnitType.Star);
            GridInterno.ColumnDefinitions.Add(CD1);
            ColumnDefinition CD2 = new ColumnDefinition();
            CD2.Width = new GridLength(130, GridUnitType.Pixel);
            GridInterno.ColumnDefinitions.Add(CD2);

            Grid.SetRow(LabelGrid, 0);
            Grid.SetColumn(LabelGrid, 1);

            Btn.Content = GridInterno;

            return Btn;
        }

        /// <summary>
        /// Called by the host with its key events.
        /// </summary>
        public void ManipulaTeclaForm(KeyEventArgs xEvTecla)
        {
            if (xEvTecla.Key == Key.Escape)
            {
                xEvTecla.Handled = true;

                // Handled is set before the exit event is raised.
                BtnSair_Click(null, null);
                return;
            }

            if (xEvTecla.Key == Key.Up || xEvTecla.Key == Key.Down)
            {
                // Arrow handling is delegated to the shared grid helper, with the scroll viewer
                // and grid of this control.
                Configuracoes.Grid_Terminal.ManipulaRegistrosGrid(ScrollTabelas, GridScrollTabelas,
                            xEvTecla.Key, this, true);

                xEvTecla.Handled = true;
                return;
            }
            if (xEvTecla.Key == Key.Return)
            {
                // After Registro_LimparGrid, Tag is null and Enter does nothing. Unlike the other
                // keys, this branch leaves Handled unset.
                Button sfButton = GridScrollTabelas.Tag as Button;

                if (sfButton != null)
                {
                    sfButton_Click(sfButton, null);
                }

                return;
            }
        }

        public OpcaoTabela()
        {
            InitializeComponent();

            // Runs after InitializeComponent so the elements defined in XAML exist when colours
            // are applied.
            Configuracoes.Cor_Terminal.InicializarCores(this);
        }

        private void BtnSair_Click(object sender, RoutedEventArgs e)
        {
            OnTabSelecionada?.Invoke(0);
        }

        private void sfButton_Click(object sender, RoutedEventArgs e)
        {
            // The sender must be a button from RetornaTabela, since its content is cast to Grid
            // and the first child to TextBlock.
            TextBlock Label = (TextBlock)((Grid)((Button)sender).Content).Children[0];
            // This local variable shadows the field, so a click does not change the stored
            // preselection.
            int IdTabela = Converte.ToInt(Label.Tag);

            OnTabSelecionada(IdTabela);
        }
    }
}
