/*
 * Shows a list of entregador records for one delivery order and saves the one the user picks
 * through EntregadorDados.SalvarEntregador. RegistroPreencher loads the list, PreencherGrid builds
 * one button per entregador with RetornaPedidoGrid, then looks up the order on the terminal server
 * so the entregador already on it starts highlighted. The user picks by clicking a button or by
 * keys passed into ManipulaTeclaForm. A save with result code 0, or a cancel, sets
 * xSelecionouEntregaddor and raises OnFechar so the owner can close the control. xIdPedidoDelivery
 * must be set before loading, since both the order lookup and every save use it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using TelriZo.TerminalClient.Wpf.Code;
using TelriZo.TerminalClient.Wpf.wsTerminalServer;
using System.Windows.Controls;
using System.Windows.Input;
using System.Media;
using System.Linq;
using TelriZo.TerminalClient.Wpf.Code.Integracao.Modelo;
using Newtonsoft.Json;


namespace TelriZo.TerminalClient.Wpf.Controls
{
    /// <summary>
    /// Interaction logic for SelecionarEntregador.xaml
    /// </summary>
    public partial class SelecionarEntregador : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// SOAP client for the terminal server; PreencherGrid uses it to read the order's current
        /// entregador.
        /// </summary>
        wsTerminalServer.TerminalClient Term
        { get; set; }

        /// <summary>
        /// Static, so every instance of this control shares the same list; GetEntregadores replaces
        /// it on each load.
        /// </summary>
        public static List<EntregadorDados> ListaEntregador = new List<Code.Integracao.Modelo.EntregadorDados>();
        /// <summary>
        /// Raised after a successful save or a cancel; the owner reads xSelecionouEntregaddor
        /// afterwards to tell the two apart.
        /// </summary>
        public delegate void Fechar();
        public event Fechar OnFechar;

        /// <summary>
        /// Order whose entregador is shown and saved; it is used unchanged by the lookup in
        /// PreencherGrid and by both save paths.
        /// </summary>
        public int xIdPedidoDelivery { get; set; }

        /// <summary>
        /// True after a save returned code 0, including the "continue without entregador" save;
        /// false after a cancel.
        /// </summary>
        public bool xSelecionouEntregaddor { get; set; }

        public SelecionarEntregador()
        {
            InitializeComponent();
            Code.Configuracoes.Cor_Terminal.InicializarCores(this);
            // Send and receive timeouts are each one minute, and message and buffer limits are
            // raised to int.MaxValue so a large reply is not cut off by the binding's default size
            // limit.
            var basic = new System.ServiceModel.BasicHttpBinding();
            basic.SendTimeout = TimeSpan.FromHours(0) + TimeSpan.FromMinutes(1);
            basic.ReceiveTimeout = TimeSpan.FromHours(0) + TimeSpan.FromMinutes(1);
            basic.MaxReceivedMessageSize = int.MaxValue;
            basic.MaxBufferSize = int.MaxValue;
            var endpoint = new System.ServiceModel.EndpointAddress(Configuracoes.TerminalServer);
            Term = new wsTerminalServer.TerminalClient(basic, endpoint);

        }

        public void GetEntregadores()
        {

            try
            {
                EntregadorDados entregador = new EntregadorDados();
                // Clear empties the list object held before the call, and the next line then
                // replaces the field with the list that ReturnEntregador returns.
                ListaEntregador.Clear();
                ListaEntregador = entregador.ReturnEntregador();
                // Any exception thrown while loading or filling the grid is caught here, and the
                // grid is left as it was.
                PreencherGrid(gridEntregadores, ListaEntregador);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Public entry point for loading the screen; it only delegates to GetEntregadores.
        /// </summary>
        public void RegistroPreencher()
        {
            GetEntregadores();
        }

        public void PreencherGrid(System.Windows.Controls.Grid xGrid, List<EntregadorDados> xListEntregador)
        {
            int vContXCursor = 0;
            // Sorting by name fixes the row order, so the first button built (vContXCursor 0) is
            // the alphabetically first entregador, e.g. "Ana" before "Bruno".
            xListEntregador = xListEntregador.OrderBy(x => x.NomeEntregador).ToList();
            Button RegisSelecionado = new Button();
            // An empty list skips the rebuild and the order lookup and shows the placeholder
            // message instead.
            if (xListEntregador.Count > 0)
            {
                xGrid.Children.Clear();
                xGrid.RowDefinitions.Clear();

                foreach (var item in xListEntregador)
                {
                    System.Windows.Controls.RowDefinition rd = new System.Windows.Controls.RowDefinition();
                    xGrid.RowDefinitions.Add(rd);

                    var aRetorno = RetornaPedidoGrid(item, xGrid);
                    // The first button drops the 5-unit top margin RetornaPedidoGrid gives every
                    // button, so the list starts flush, and is kept as the default selection.
                    if (vContXCursor == 0)
                    {
                        aRetorno.Margin = new System.Windows.Thickness(0, 0, 0, 0);
                        RegisSelecionado = aRetorno;
                    }
                    xGrid.Children.Add(aRetorno);
                    System.Windows.Controls.Grid.SetRow(aRetorno, xGrid.RowDefinitions.Count - 1);
                    System.Windows.Controls.Grid.SetColumn(aRetorno, 0);
                    vContXCursor++;
                }

                #region Seleciona o entregador do pedido selecionado
                string vMensagem = string.Empty;
                int vCodigo = 0;
                // Reads the order by xIdPedidoDelivery; the next line takes column
                // ped_CodEntregador from the first returned row, so the lookup must return at
                // least one row.
                System.Data.DataTable DtPedido = Term.LocalizarPedidoTable(out vMensagem, out vCodigo, Code.Configuracoes.Usuario, xIdPedidoDelivery);
                string vCodEntregador = DtPedido.Rows[0]["ped_CodEntregador"].ToString();

                // When the order already has an entregador, the button whose code matches gets the
                // selection and focus and every other button has its focus removed; e.g. code "7"
                // highlights the button whose code TextBlock has Tag "7".
                if (!string.IsNullOrEmpty(vCodEntregador))
                {
                    foreach (var regGrid in gridEntregadores.Children)
                    {
                        Button vItemGrid = regGrid as Button;
                        // Relies on the layout from RetornaPedidoGrid: the button content is a
                        // Grid whose Children[0] is the code TextBlock, with the id string in its
                        // Tag.
                        string vCodItem = ((((vItemGrid.Content as Grid).Children[0]) as TextBlock).Tag as string).ToString();

                        if (vCodItem == vCodEntregador)
                        {
                            gridEntregadores.Tag = vItemGrid;
                            // gridEntregadores.Tag holds the selected button; ManipulaTeclaForm
                            // reads it when Return is pressed.
                            Configuracoes.Grid_Terminal.AdicionaFocusRegistro(ScrollEntregadores, gridEntregadores, vItemGrid, true, this);
                        }
                        else
                        {
                            Configuracoes.Grid_Terminal.RetiraFocusRegistro(vItemGrid);
                        }
                    }
                }
                else
                {
                    // No entregador on the order yet, so the alphabetically first button becomes
                    // the selection.
                    xGrid.Tag = RegisSelecionado;
                    Configuracoes.Grid_Terminal.AdicionaFocusRegistro(ScrollEntregadores, gridEntregadores, RegisSelecionado, true, this);
                }
                #endregion

            }
            else
            {
                // Also sets the grid's Tag to null, so Return in ManipulaTeclaForm does nothing
                // while the placeholder is shown.
                Registro_LimparGrid(xGrid, "Nenhum Entregador Encontrado");
            }
        }

        private System.Windows.Controls.Button RetornaPedidoGrid(EntregadorDados xEntregador, System.Windows.Controls.Grid xGrid)
        {

            // Focusable is false so keyboard focus never lands on a row button; selection is
            // tracked through the grid's Tag and the Grid_Terminal focus helpers instead. The
            // border uses a zero-alpha color.
            System.Windows.Controls.Button btnEntregador = new System.Windows.Controls.Button()
            {
                Background = (System.Windows.Media.Brush)FindResource("Terciaria_Background"),
                Focusable = false,
                Tag = xGrid,
                Padding = new System.Windows.Thickness(0, 0, 0, 0),
                Template = (System.Windows.Controls.ControlTemplate)FindResource("BotaoPadrao"),
                OverridesDefaultStyle = true,
                BorderBrush = (System.Windows.Media.Brush)(new System.Windows.Media.BrushConverter().ConvertFrom("#00FFFFFF")),
                BorderThickness = new Thickness(0, 0, 0, 0),
                Margin = new System.Windows.Thickness(0, 5, 0, 0),
                Cursor = System.Windows.Input.Cursors.Hand,
                Height = 70,
                HorizontalContentAlignment = HorizontalAlignment.Stretch,
                VerticalContentAlignment = VerticalAlignment.Stretch,
                ToolTip = "Clique para Selecionar este Entregador"
            };

            // Every row button shares this handler, which reads the id back out of the button's
            // content.
            btnEntregador.Click += sfButton_Click;

            System.Windows.Controls.Grid vGrid = new Grid();
            vGrid.Margin = new System.Windows.Thickness(0);

            System.Windows.Controls.RowDefinition row1 = new System.Windows.Controls.RowDefinition();
            row1.Height = new System.Windows.GridLength(1, System.Windows.GridUnitType.Star);
            vGrid.RowDefinitions.Add(row1);

            System.Windows.Controls.RowDefinition row2 = new System.Windows.Controls.RowDefinition();
            row2.Height = new System.Windows.GridLength(1, System.Windows.GridUnitType.Star);
            vGrid.RowDefinitions.Add(row2);



            System.Windows.Controls.ColumnDefinition colum1 = new System.Windows.Controls.ColumnDefinition();
            // MinWidth and MaxWidth both 100 pin the code column to 100 units, so the star Width
            // set below cannot change its size; the second column takes the remaining width.
            colum1.MinWidth = 100;
            colum1.MaxWidth = 100;

            System.Windows.Controls.ColumnDefinition colum2 = new System.Windows.Controls.ColumnDefinition();

            colum1.Width = new System.Windows.GridLength(1, System.Windows.GridUnitType.Star);


            vGrid.ColumnDefinitions.Add(colum1);
            vGrid.ColumnDefinitions.Add(colum2);

            // Must stay the first child added: PreencherGrid and sfButton_Click read Children[0]
            // as this TextBlock and take the id from its Tag.
            System.Windows.Controls.TextBlock txtCodigo = new System.Windows.Controls.TextBlock();
            txtCodigo.Tag = xEntregador.IdEntregador.ToString();
            txtCodigo.Text = xEntregador.IdEntregador.ToString();
            txtCodigo.Foreground = (System.Windows.Media.Brush)FindResource("Terciaria_ForeColor");
            txtCodigo.TextAlignment = System.Windows.TextAlignment.Left;
            txtCodigo.VerticalAlignment = VerticalAlignment.Center;
            txtCodigo.Margin = new System.Windows.Thickness(15, 10, 5, 10);
            txtCodigo.FontSize = 26;
            txtCodigo.FontWeight = System.Windows.FontWeights.Bold;
            vGrid.Children.Add(txtCodigo);

            System.Windows.Controls.TextBlock txtNome = new System.Windows.Controls.TextBlock();
            txtNome.Text = xEntregador.NomeEntregador;
            txtNome.FontSize = 25;
            txtNome.Name = "TxtNome";
            txtNome.Foreground = (System.Windows.Media.Brush)FindResource("Terciaria_ForeColor");
            txtNome.Margin = new System.Windows.Thickness(5, 5, 10, -2);
            txtNome.TextWrapping = TextWrapping.NoWrap;
            // The name sits at the bottom of the top row and the document at the top of the bottom
            // row, with small negative margins, so the two lines meet in the middle of the 70-unit
            // button.
            txtNome.VerticalAlignment = VerticalAlignment.Bottom;
            txtNome.TextTrimming = TextTrimming.CharacterEllipsis;
            vGrid.Children.Add(txtNome);



            System.Windows.Controls.TextBlock txtDoc = new System.Windows.Controls.TextBlock();
            txtDoc.Text = xEntregador.DocEntregador;
            txtDoc.FontSize = 21;
            txtDoc.Foreground = (System.Windows.Media.Brush)FindResource("Terciaria_ForeColor");
            txtDoc.Margin = new System.Windows.Thickness(5, -2, 0, 10);
            txtDoc.TextWrapping = TextWrapping.NoWrap;
            txtDoc.TextTrimming = TextTrimming.CharacterEllipsis;
            txtDoc.VerticalAlignment = VerticalAlignment.Top;
            vGrid.Children.Add(txtDoc);

            // The code spans both rows in column 0; name and document stack in column 1.
            System.Windows.Controls.Grid.SetRow(txtCodigo, 0);
            System.Windows.Controls.Grid.SetRowSpan(txtCodigo, 2);
            System.Windows.Controls.Grid.SetRow(txtNome, 0);
            System.Windows.Controls.Grid.SetRow(txtDoc, 1);

            System.Windows.Controls.Grid.SetColumn(txtCodigo, 0);
            System.Windows.Controls.Grid.SetColumn(txtNome, 1);
            System.Windows.Controls.Grid.SetColumn(txtDoc, 1);

            btnEntregador.Content = vGrid;

            return btnEntregador;
        }


        public void ManipulaTeclaForm(System.Windows.Input.KeyEventArgs xEvTecla)
        {
            // Escape and Up/Down are marked Handled; F2 and Return are not.
            if (xEvTecla.Key == Key.Escape)
            {
                xEvTecla.Handled = true;
                BtnCancelarTela_Click(null, null);
            }
            else if (xEvTecla.Key == Key.Up || xEvTecla.Key == Key.Down)
            {
                // Moves the selection up or down through the buttons inside ScrollEntregadores.
                Configuracoes.Grid_Terminal.ManipulaRegistrosGrid(ScrollEntregadores, gridEntregadores, xEvTecla.Key, this, true, 0);
                xEvTecla.Handled = true;
            }
            else if (xEvTecla.Key == Key.F2)
            {
                // F2 runs the same confirmation as the Continuar button, saving an empty
                // entregador if the user accepts.
                BtnContinuar_Click(null, null);
            }
            else if (xEvTecla.Key == Key.Return && gridEntregadores.Tag != null)
            {
                // The selected button is handed to the click handler as the sender; the null event
                // args are not read there.
                var regSelecionado = (gridEntregadores.Tag as Button);
                sfButton_Click(regSelecionado, null);
            }
        }

        public void Registro_LimparGrid(System.Windows.Controls.Grid xGrid, string xMensagem)
        {
            System.Windows.Controls.RowDefinition rd = new System.Windows.Controls.RowDefinition();



            xGrid.Children.Clear();
            xGrid.RowDefinitions.Clear();
            // Clearing Tag drops any previous selection so stale buttons are not reused.
            xGrid.Tag = null;
            xGrid.RowDefinitions.Add(rd);

            // Placeholder row with no Click handler, so clicking it does nothing.
            Button PlcNenhumRegis = new Button()
            {
                Name = "BrdSemCad",
                Background = (System.Windows.Media.Brush)FindResource("Terciaria_Background"),
                Focusable = false,
                Margin = new System.Windows.Thickness(0, 0, 2, 0),
                Padding = new System.Windows.Thickness(20, 20, 20, 20),
                Tag = xGrid,
                Template = (System.Windows.Controls.ControlTemplate)FindResource("BotaoPadrao"),
                OverridesDefaultStyle = true,
                VerticalContentAlignment = VerticalAlignment.Center,
                HorizontalContentAlignment = HorizontalAlignment.Center,
                BorderBrush = (System.Windows.Media.Brush)(new System.Windows.Media.BrushConverter().ConvertFrom("#00FFFFFF")),
                Cursor = System.Windows.Input.Cursors.Hand,
            };

            TextBlock txtSemCad = new TextBlock();
            txtSemCad.Foreground = (System.Windows.Media.Brush)FindResource("Terciaria_ForeColor");
            txtSemCad.FontSize = 24;
            txtSemCad.Text = xMensagem;
            txtSemCad.TextAlignment = TextAlignment.Center;
            txtSemCad.HorizontalAlignment = HorizontalAlignment.Center;

            PlcNenhumRegis.Content = txtSemCad;

            xGrid.Children.Add(PlcNenhumRegis);
            System.Windows.Controls.Grid.SetRow(PlcNenhumRegis, xGrid.RowDefinitions.Count - 1);
            System.Windows.Controls.Grid.SetColumn(PlcNenhumRegis, 0);
        }

        private void BtnCancelarTela_Click(object sender, RoutedEventArgs e)
        {
            // Marks the screen as closed without a save; Escape reaches this with null arguments.
            xSelecionouEntregaddor = false;
            OnFechar?.Invoke();
        }

        private void sfButton_Click(object sender, RoutedEventArgs e)
        {
            string vMensagem = string.Empty;
            int vCodigo = 0;

            // Recovers the entregador id from the Tag of the code TextBlock, Children[0] of the
            // button's content grid.
            var ID_Entregador = ((((sender as Button).Content as Grid).Children[0]) as TextBlock).Tag.ToString();

            var ID_Usuario = Code.Configuracoes.Usuario;
            var vIdPedido = xIdPedidoDelivery;

            EntregadorDados entregador = new EntregadorDados();
            entregador.SalvarEntregador(ID_Usuario, vIdPedido, ID_Entregador, out vMensagem, out vCodigo);

            // Code 0 saves and closes; code 1 shows an error and keeps the screen open; any other
            // code does nothing.
            if (vCodigo == 0)
            {
                xSelecionouEntregaddor = true;
                OnFechar?.Invoke();
            }
            else if (vCodigo == 1)
            {
                // The button the user picks is not used; the screen stays open for another try.
                var result = Configuracoes.MostrarMensagem("Selecionar Entregador", "Erro ao confirmar entregador!", Mensagem.TpMensagem.Erro, new string[] { "OK" }, "OK");
                return;
            }
        }

        private void BtnContinuar_Click(object sender, RoutedEventArgs e)
        {
            string vMensagem = string.Empty;
            int vCodigo = 0;
            // Returns the label of the button chosen, which decides the branch below.
            var nmResult = Configuracoes.MostrarMensagem("Selecionar Entregador", $"Deseja continuar sem selecionar o entregador? Selecione uma Opção Abaixo", Mensagem.TpMensagem.Pergunta, new string[] { "Cancelar", "Continuar" }, "Continuar");

            if (nmResult.Equals("Continuar"))
            {
                EntregadorDados entregador = new EntregadorDados();
                // An empty id string is saved as the order's entregador.
                entregador.SalvarEntregador(Code.Configuracoes.Usuario, xIdPedidoDelivery, "", out vMensagem, out vCodigo);

                if (vCodigo == 0)
                {
                    // Set to true here as well, so the flag means the order was saved, not that an
                    // entregador was chosen.
                    xSelecionouEntregaddor = true;
                    OnFechar?.Invoke();
                }
                else if (vCodigo == 1)
                {
                    var result = Configuracoes.MostrarMensagem("Selecionar Entregador", "Erro ao confirmar entregador!", Mensagem.TpMensagem.Erro, new string[] { "OK" }, "OK");
                    return;
                }
            }
            else if (nmResult.Equals("Cancelar"))
            {
                // Cancelar keeps the screen open with its current selection.
                UpdateLayout();
            }
        }
    }
}
