/*
 * A WPF user control for finding customers through the terminal server's web service and returning
 * one of them, a request for a new registration, or a cancel. The user types into TxtFiltro and
 * picks a search mode with four radio buttons (document, name, address, phone). Enter either
 * searches or, when nothing new was typed, accepts the highlighted result or starts a new
 * registration. Each result is a Button in GridCliente whose inner TextBlocks carry the customer
 * data in their Tag or Text, and sfButton_Click reads that data back by child index.
 * GridCliente.Tag (the button Enter would accept, or null) and the Digitou flag are the state
 * shared between the key handler, the search and the grid builders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Security.Principal;
using System.ServiceModel;
using TelriZo.TerminalClient.Wpf.wsTerminalServer;
using TelriZo.TerminalClient.Wpf.Code;

namespace TelriZo.TerminalClient.Wpf.Controls
{
    /// <summary>
    /// Interaction logic for LocalizarCliente.xaml
    /// </summary>
    public partial class LocalizarCliente : UserControl
    {
        /// <summary>
        /// InitializeComponent must run first because every later line uses elements from the XAML.
        /// The list starts with only the "new customer" placeholder, and the initial search mode is
        /// phone when delivery is in use and document otherwise.
        /// </summary>
        public LocalizarCliente()
        {
            InitializeComponent();
            TxtFiltro.GotFocus += new RoutedEventHandler(Configuracoes.onAbrirTecladoVirtual);
            Configuracoes.Cor_Terminal.InicializarCores(this);
            ImgBuscar.Loaded += new RoutedEventHandler(Configuracoes.Cor_Terminal.ImageTerciaria_Loaded);
            ImgVoltar.Loaded += new RoutedEventHandler(Configuracoes.Cor_Terminal.ImageTerciaria_Loaded);
            // Adds the placeholder row and leaves GridCliente.Tag null, so an Enter before any
            // search requests a new registration.
            Registro_Limpar();
            if (Configuracoes.UtilizarDelivery)
                RdTelefone.IsChecked = true;
            else
                RdDocumento.IsChecked = true;

        }

        public int IdPedido { get; set; }

        /// <summary>
        /// Passed unchanged as the last argument of every raise of onRegistro_ClienteAlterado.
        /// </summary>
        public bool SeguirFluxo { get; set; }

        #region "Variável Evento"

        /// <summary>
        /// xSelecionou is true only from sfButton_Click, where an existing customer was picked.
        /// xCadastrar is true only from SfButtonNovo_Click, where a new registration is requested.
        /// Both are false from BtnCancelarTela_Click. The address fields and cMun come from the
        /// pipe-separated address string of the result.
        /// </summary>
        public delegate void Registro_ClienteAlterado(bool xSelecionou, bool xCadastrar, string xDoc, string xNome, string xLgr, string xNro, string xCpl,
                                    string xBairro, string xMun, int cMun, string xUf, string xCep, string xTelefone,
                                    string xInfAdicInicial, string xReferencia, string xIe, bool xSeguirFluxo);
        public event Registro_ClienteAlterado onRegistro_ClienteAlterado;

        /// <summary>
        /// Registro_ValidarTeclado raises this with 2 in name, address or document mode and with 3
        /// otherwise.
        /// </summary>
        public delegate void TecladoVirtual(int xTpTeclado);

        public event TecladoVirtual OnTecladoVirtual;

        #endregion "Variáveis"
        #region "Registro"

        /// <summary>
        /// Resets to the initial state: empty filter, no result rows, one placeholder row, and
        /// focus back in the filter box.
        /// </summary>
        public void Registro_Limpar()
        {
            TxtFiltro.Text = string.Empty;
            GridCliente.Children.Clear();
            GridCliente.RowDefinitions.Clear();
            Registro_LimparGrid("Clique aqui ou pressione 'Enter' para cadastrar um novo Cliente");
            TxtFiltro.Focus();
        }

        /// <summary>
        /// Adds one full-width button that shows xMensagem and starts a new registration when
        /// clicked. It does not remove existing children, so callers clear GridCliente first.
        /// Setting Tag to null here is what makes Enter fall through to SfButtonNovo_Click.
        /// </summary>
        public void Registro_LimparGrid(string xMensagem)
        {
            GridCliente.Tag = null;

            RowDefinition rowNewItem = new RowDefinition();
            GridCliente.RowDefinitions.Add(rowNewItem);

            Button BrdSemCad = new Button();
            BrdSemCad.Name = "BrdSemCad";
            BrdSemCad.Background = (Brush)FindResource("Terciaria_Background");
            BrdSemCad.Click += new RoutedEventHandler(SfButtonNovo_Click);
            BrdSemCad.Focusable = false;
            BrdSemCad.Margin = new Thickness(0, 0, 2, 0);
            BrdSemCad.Padding = new Thickness(20);
            BrdSemCad.Tag = this.GridCliente;
            BrdSemCad.Template = (ControlTemplate)this.FindResource("BotaoPadrao");
            BrdSemCad.OverridesDefaultStyle = true;
            BrdSemCad.VerticalContentAlignment = VerticalAlignment.Center;
            BrdSemCad.HorizontalContentAlignment = HorizontalAlignment.Center;
            // "#00FFFFFF" has alpha 00, so the border is fully transparent.
            BrdSemCad.BorderBrush = (Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#00FFFFFF");
            BrdSemCad.Cursor = Cursors.Hand;

            TextBlock Lbl = new TextBlock();
            Lbl.Foreground = (Brush)FindResource("Terciaria_ForeColor");
            Lbl.FontSize = 24;
            Lbl.Inlines.Add(new Bold(new Run(xMensagem)));
            Lbl.TextAlignment = TextAlignment.Center;
            Lbl.HorizontalAlignment = HorizontalAlignment.Center;

            BrdSemCad.Content = Lbl;

            GridCliente.Children.Add(BrdSemCad);

            // The row just added is the last one, which is row 0 after the caller's clear.
            Grid.SetRow(BrdSemCad, GridCliente.RowDefinitions.Count - 1);
            Grid.SetColumn(BrdSemCad, 0);
        }

        #endregion

        #region "Registro_NovoCliente"

        /// <summary>
        /// Raises a new-registration request, pre-filling what the filter already holds. In
        /// document mode, a valid document is passed formatted only when its alphanumeric form has
        /// 11 or 14 characters. An invalid document falls through to the blank request at the end.
        /// In phone mode, a filter with 8 to 11 digits is passed formatted, so "(11) 98765-4321"
        /// (11 digits) is kept while "1234" sends an empty phone. Name and address modes always
        /// send a blank request.
        /// </summary>
        private void SfButtonNovo_Click(object sender, RoutedEventArgs e)
        {
            if (Zenlenex_Framework.Util.Converte.CBool(RdDocumento.IsChecked))
            {
                if (Zenlenex_Framework.Util.Funcoes.ValidaDocumento(TxtFiltro.Text))
                {
                    string xAux = Zenlenex_Framework.Util.Converte.ToAlphaNumericString(TxtFiltro.Text);
                    onRegistro_ClienteAlterado(false, true, (xAux.Length == 11 || xAux.Length == 14) ? Zenlenex_Framework.Util.Funcoes.FormataDocumento(TxtFiltro.Text) : "", "", "", "", "",
                        "", "", 0, "", "", "", "", "", "", SeguirFluxo);
                    return;
                }
            }
            else if (Zenlenex_Framework.Util.Converte.CBool(RdTelefone.IsChecked))
            {
                onRegistro_ClienteAlterado(false, true, "", "", "", "", "",
                        "", "", 0, "", "", (Zenlenex_Framework.Util.Converte.CStringNumeros(TxtFiltro.Text).Length >= 8 && Zenlenex_Framework.Util.Converte.CStringNumeros(TxtFiltro.Text).Length <= 11) ? Configuracoes.FormatarTelefone(Zenlenex_Framework.Util.Converte.CStringNumeros(TxtFiltro.Text)) : "", "", "", "", SeguirFluxo);
                return;
            }

            onRegistro_ClienteAlterado(false, true, "", "", "", "", "",
                    "", "", 0, "", "", "", "", "", "", SeguirFluxo);
        }

        #endregion

        #region "Registro_ValidarTeclado"

        /// <summary>
        /// Any state other than name, address or document mode yields 3. This includes phone mode
        /// and the case where no radio button is checked. Both raises check for a subscriber first.
        /// </summary>
        public void Registro_ValidarTeclado()
        {
            if (RdRazao.IsChecked.GetValueOrDefault() || RdEndereco.IsChecked.GetValueOrDefault() || RdDocumento.IsChecked.GetValueOrDefault())
            {
                if (OnTecladoVirtual != null)
                    OnTecladoVirtual(2);
            }
            else
            {
                if (OnTecladoVirtual != null)
                    OnTecladoVirtual(3);
            }
        }

        #endregion

        #region "RetornaClienteGrid"

        /// <summary>
        /// Builds one result button whose content is a three-row, two-column grid. sfButton_Click
        /// reads Children[0] to [3] by position: the document Tag, the name Text, the address Tag
        /// and the phone Tag. These four must keep that add order, and the optional extra info is
        /// added last so it never shifts them.
        /// </summary>
        private Button RetornaClienteGrid(string xDoc, string xNome, string xMaisInfo, string xLogradouro, string xLogradouroFormatado, string xTelefone)
        {
            Button sfButton = new Button()
            {
                Focusable = false,
                Background = (Brush)FindResource("Terciaria_Background"),
                Margin = new Thickness(0, 0, 4, 4),
                Padding = new Thickness(0),
                Tag = this.GridCliente,
                Template = (ControlTemplate)this.FindResource("BotaoPadrao"),
                OverridesDefaultStyle = true,
                BorderBrush = (Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#00FFFFFF"),
                BorderThickness = new Thickness(0),
                ToolTip = "Clique para Selecionar este Cliente",
                Cursor = Cursors.Hand,
                HorizontalContentAlignment = HorizontalAlignment.Stretch,
                VerticalContentAlignment = VerticalAlignment.Stretch
            };

            sfButton.Click += new RoutedEventHandler(sfButton_Click);

            var contenedor = new Grid();
            contenedor.Margin = new Thickness(-1);
            // The first row is star-sized, so it takes the spare height above the address and
            // phone rows, which size to their content.
            var row0 = new RowDefinition()
            {
                Height = new GridLength(2, GridUnitType.Star),
            };
            contenedor.RowDefinitions.Add(row0);
            var row1 = new RowDefinition()
            {
                Height = GridLength.Auto,
            };
            contenedor.RowDefinitions.Add(row1);
            var row2 = new RowDefinition()
            {
                Height = GridLength.Auto,
            };
            contenedor.RowDefinitions.Add(row2);
            // Column 0 holds the document and is at least 250 wide. Column 1 takes the remaining
            // width for the name, address and phone.
            var column0 = new ColumnDefinition()
            {
                MinWidth = 250,
                Width = GridLength.Auto
            };
            var column1 = new ColumnDefinition()
            {
                Width = new GridLength(1, GridUnitType.Star)
            };
            contenedor.ColumnDefinitions.Add(column0);
            contenedor.ColumnDefinitions.Add(column1);

            // The Tag keeps the raw document, because the Text becomes either a formatted value or
            // "Sem Documento". An empty document therefore comes back as "" on selection.
            TextBlock lblCGCCPF = new TextBlock() { Tag = xDoc.ToString() };
            if (xDoc.Length == 0) lblCGCCPF.Text = "Sem Documento";
            else lblCGCCPF.Text = Zenlenex_Framework.Util.Funcoes.FormataDocumento(xDoc.ToString());
            lblCGCCPF.Foreground = (Brush)FindResource("Terciaria_DestaqueForeColor");
            lblCGCCPF.TextWrapping = TextWrapping.NoWrap;
            lblCGCCPF.FontSize = 21;
            lblCGCCPF.FontWeight = FontWeights.Bold;
            lblCGCCPF.Margin = new Thickness(10, 0, 10, 0);
            lblCGCCPF.VerticalAlignment = VerticalAlignment.Center;
            lblCGCCPF.TextTrimming = TextTrimming.CharacterEllipsis;
            contenedor.Children.Add(lblCGCCPF);

            TextBlock lblNomeCliente = new TextBlock();
            // sfButton_Click reads this Text, not a Tag, so a customer with no name is returned
            // with the name "Consumidor".
            if (xNome.Length == 0) lblNomeCliente.Text = "Consumidor";
            else lblNomeCliente.Text = xNome;
            lblNomeCliente.FontSize = 25;
            lblNomeCliente.Margin = new Thickness(0, 5, 0, 0);
            lblNomeCliente.Foreground = (Brush)FindResource("Terciaria_ForeColor");
            lblNomeCliente.VerticalAlignment = VerticalAlignment.Bottom;
            lblNomeCliente.TextWrapping = TextWrapping.NoWrap;
            lblNomeCliente.TextTrimming = TextTrimming.CharacterEllipsis;
            contenedor.Children.Add(lblNomeCliente);

            TextBlock lblEndereco = new TextBlock();
            // The visible text uses the plain address. The Tag holds the pipe-separated formatted
            // address that sfButton_Click splits into fields.
            lblEndereco.Text = "Endereço: " + (xLogradouro.Length == 0 ? "Não Informado" : xLogradouro);
            lblEndereco.Tag = xLogradouroFormatado;
            lblEndereco.FontSize = 16;
            lblEndereco.Foreground = (Brush)FindResource("Terciaria_ForeColor");
            lblEndereco.Margin = new Thickness(0, 0, 10, 0);
            lblEndereco.VerticalAlignment = VerticalAlignment.Center;
            lblEndereco.TextWrapping = TextWrapping.Wrap;
            contenedor.Children.Add(lblEndereco);

            TextBlock lblTelefone = new TextBlock();
            // The Tag keeps the unformatted phone, which is the value returned on selection.
            lblTelefone.Text = "Telefone: " + (xTelefone.Length == 0 ? "Não Informado" : Configuracoes.FormatarTelefone(xTelefone));
            lblTelefone.Tag = xTelefone;
            lblTelefone.FontSize = 16;
            lblTelefone.Foreground = (Brush)FindResource("Terciaria_ForeColor");
            lblTelefone.VerticalAlignment = VerticalAlignment.Center;
            lblTelefone.Margin = new Thickness(0, 0, 0, 10);
            lblTelefone.TextWrapping = TextWrapping.NoWrap;
            lblTelefone.TextTrimming = TextTrimming.CharacterEllipsis;
            contenedor.Children.Add(lblTelefone);

            // The extra info sits at the top right of column 1 in row 0, sharing that cell with
            // the name. It is added after the phone so the indices 0 to 3 stay fixed.
            if (!string.IsNullOrEmpty(xMaisInfo))
            {
                TextBlock lblMaisInfo = new TextBlock();
                lblMaisInfo.Text = xMaisInfo;
                lblMaisInfo.Foreground = (Brush)FindResource("Terciaria_ForeColor");
                lblMaisInfo.TextWrapping = TextWrapping.NoWrap;
                lblMaisInfo.FontSize = 15;
                lblMaisInfo.Margin = new Thickness(0, 5, 5, 0);
                lblMaisInfo.VerticalAlignment = VerticalAlignment.Top;
                lblMaisInfo.HorizontalAlignment = HorizontalAlignment.Right;
                lblMaisInfo.TextTrimming = TextTrimming.CharacterEllipsis;
                contenedor.Children.Add(lblMaisInfo);

                Grid.SetRow(lblMaisInfo, 0);
                Grid.SetColumn(lblMaisInfo, 1);
            }

            Grid.SetRow(lblCGCCPF, 0);
            Grid.SetRow(lblNomeCliente, 0);
            Grid.SetRow(lblEndereco, 1);
            Grid.SetRow(lblTelefone, 2);

            Grid.SetColumn(lblCGCCPF, 0);
            Grid.SetColumn(lblNomeCliente, 1);
            Grid.SetColumn(lblEndereco, 1);
            Grid.SetColumn(lblTelefone, 1);
            // The document occupies column 0 across all three rows, beside the name, address and
            // phone stack.
            Grid.SetRowSpan(lblCGCCPF, 3);

            sfButton.Content = contenedor;

            return sfButton;
        }

        #endregion

        #region "Registro_LocalizarCliente"

        /// <summary>
        /// Runs a search for the current mode and filter, then fills GridCliente with the results
        /// or with a placeholder message. Each exit path hides the loading indicator: every early
        /// return, the catch block, and the end of Registro_MontarGrid on success.
        /// </summary>
        private void Registro_LocalizarCliente()
        {
            int Codigo = 0;
            string sErro = string.Empty;
            string xTelefone = string.Empty;

            Configuracoes.MostrarCarregando("Buscando Clientes", "Reunindo Informações sobre os Clientes cadastrados na Retaguarda");

            try
            {
                // The grid is cleared before any validation, so every outcome starts from an empty
                // list and GridCliente.Tag is null unless results are built.
                GridCliente.Children.Clear();
                GridCliente.RowDefinitions.Clear();
                GridCliente.Tag = null;

                // The binding is built in code with one-hour send and receive timeouts. The
                // message and buffer limits are set to int.MaxValue, so large result tables are
                // not rejected for size.
                BasicHttpBinding basicHttpBinding = new BasicHttpBinding();
                basicHttpBinding.SendTimeout = new TimeSpan(1, 0, 0);
                basicHttpBinding.ReceiveTimeout = new TimeSpan(1, 0, 0);
                basicHttpBinding.MaxReceivedMessageSize = 2147483647;
                basicHttpBinding.MaxBufferSize = 2147483647;

                EndpointAddress endpointAddress = new EndpointAddress(Configuracoes.TerminalServer);
                wsTerminalServer.TerminalClient TerminalClient = new wsTerminalServer.TerminalClient(basicHttpBinding, endpointAddress);
                TerminalClient.ClientCredentials.Windows.AllowedImpersonationLevel = TokenImpersonationLevel.Anonymous;

                string xDoc = string.Empty,
                        xNome = string.Empty,
                        xEndereco = string.Empty;

                // Only the criterion for the checked mode is filled, and the others stay empty.
                if (TxtFiltro.Text.Length > 0)
                {
                    if (Zenlenex_Framework.Util.Converte.CBool(RdDocumento.IsChecked))
                    {
                        if (!Zenlenex_Framework.Util.Funcoes.ValidaDocumento(TxtFiltro.Text))
                        {
                            Configuracoes.OcultarCarregando();
                            Registro_LimparGrid("Nenhum Registro Encontrado\nPressione 'Enter' para cadastrar um novo Cliente");
                            Configuracoes.MostrarMensagem("Pesquisar Clientes", "O CPF ou CNPJ digitado não é válido.", TelriZo.TerminalClient.Wpf.Mensagem.TpMensagem.Alerta, new string[] { "OK" }, "OK", Window.GetWindow(this));
                            return;
                        }

                        // An accepted document is sent as alphanumerics only.
                        xDoc = Zenlenex_Framework.Util.Converte.ToAlphaNumericString(TxtFiltro.Text);
                    }
                    else if (Zenlenex_Framework.Util.Converte.CBool(RdRazao.IsChecked))
                    {
                        // Every space becomes % and a trailing % is added, so "joao silva" is sent
                        // as "joao%silva%". The address branch below does the same.
                        xNome = TxtFiltro.Text.Replace(" ", "%") + "%";
                    }
                    else if (Zenlenex_Framework.Util.Converte.CBool(RdEndereco.IsChecked))
                    {
                        xEndereco = TxtFiltro.Text.Replace(" ", "%") + "%";
                    }
                    else if (Zenlenex_Framework.Util.Converte.CBool(RdTelefone.IsChecked))
                    {
                        string xTelefone2 = Zenlenex_Framework.Util.Converte.CStringNumeros(TxtFiltro.Text);
                        // The filter is rejected when it has no digits, or when its digit-only
                        // form differs from its alphanumeric form, which happens when it contains
                        // letters. An accepted phone is wrapped in % on both sides.
                        if (xTelefone2.Length == 0 || (Zenlenex_Framework.Util.Converte.ToAlphaNumericString(TxtFiltro.Text) != xTelefone2))
                        {
                            Configuracoes.OcultarCarregando();
                            Registro_LimparGrid("Nenhum Registro Encontrado\nPressione 'Enter' para cadastrar um novo Cliente");
                            Configuracoes.MostrarMensagem("Pesquisar Clientes", "Informe apenas números para pesquisar o telefone.", TelriZo.TerminalClient.Wpf.Mensagem.TpMensagem.Alerta, new string[] { "OK" }, "OK", Window.GetWindow(this));
                            return;
                        }

                        xTelefone = "%" + xTelefone2 + "%";
                    }
                }

                // After a search, Enter accepts the highlighted result instead of searching again,
                // until the user types again.
                Digitou = false;

                // An empty filter in document mode never reaches the service. An empty filter in
                // any other mode passes both checks and queries with all four criteria empty.
                if (TxtFiltro.Text.Length == 0 && Zenlenex_Framework.Util.Converte.CBool(RdDocumento.IsChecked))
                {
                    Configuracoes.OcultarCarregando();
                    Registro_LimparGrid("Nenhum Registro Encontrado\nPressione 'Enter' para cadastrar um novo Cliente");
                    return;
                }
                else if (TxtFiltro.Text.Length > 0 && string.IsNullOrEmpty(xDoc) && string.IsNullOrEmpty(xNome) && string.IsNullOrEmpty(xEndereco) && string.IsNullOrEmpty(xTelefone))
                {
                    Configuracoes.OcultarCarregando();
                    Registro_LimparGrid("Nenhum Registro Encontrado\nPressione 'Enter' para cadastrar um novo Cliente");
                    return;
                }

                System.Data.DataTable TbClientes = new System.Data.DataTable();

                // PesquisaHistorico selects which of the two service operations runs. Both take
                // the same criteria and report through sErro and Codigo.
                if (Configuracoes.PesquisaHistorico)
                    TbClientes = TerminalClient.LocalizarClienteSync(out sErro, out Codigo, Configuracoes.Usuario, xDoc, xNome, xEndereco, xTelefone);
                else
                    TbClientes = TerminalClient.LocalizarCliente(out sErro, out Codigo, Configuracoes.Usuario, xDoc, xNome, xEndereco, xTelefone);

                // A Codigo of 1 is handled as a failed search, and sErro is shown to the user as
                // the error text.
                if (Codigo == 1)
                {
                    Configuracoes.OcultarCarregando();
                    Registro_LimparGrid("Falha ao Realizar a Busca\nPressione 'Enter' para cadastrar um novo Cliente");
                    Configuracoes.MostrarMensagem("Pesquisar Clientes", sErro, Mensagem.TpMensagem.Erro, new string[] { "OK" }, "OK", Window.GetWindow(this));
                    return;
                }

                if (TbClientes == null || TbClientes.Rows.Count == 0)
                {
                    Configuracoes.OcultarCarregando();
                    Registro_LimparGrid("Nenhum Registro Encontrado\nPressione 'Enter' para cadastrar um novo Cliente");
                    return;
                }

                // Registro_MontarGrid reads cli_maisInfo on every row, and a DataRow indexer
                // throws for an unknown column. Adding an empty column lets tables without it
                // still display.
                if (TbClientes.Columns["cli_maisInfo"] == null)
                    TbClientes.Columns.Add("cli_maisInfo", typeof(string));

                Registro_MontarGrid(TbClientes);
            }
            catch (Exception)
            {
                Configuracoes.OcultarCarregando();
                Configuracoes.MostrarMensagem("Pesquisar Clientes", "Não foi possível realizar a Pesquisa de Clientes", TelriZo.TerminalClient.Wpf.Mensagem.TpMensagem.Erro, new string[] { "OK" }, "OK", Window.GetWindow(this));
            }
        }

        #endregion

        #region "Registro_MontarGrids"
        /// <summary>
        /// Adds one row and one result button per DataRow, reading cli_doc, cli_xnome,
        /// cli_maisInfo, cli_endereco, cli_enderecoFormatado and cli_telefone directly. cli_ie is
        /// read only when that column exists.
        /// </summary>
        private void Registro_MontarGrid(System.Data.DataTable xTb)
        {
            int xLinha = 0;
            // The first row's button replaces this placeholder, and the caller only gets here with
            // at least one row.
            Button xBtnSelecionado = new Button();

            foreach (System.Data.DataRow xRow in xTb.Rows)
            {
                RowDefinition rowNewItem = new RowDefinition();
                GridCliente.RowDefinitions.Add(rowNewItem);

                string xLogradouroComComplemento = Zenlenex_Framework.Util.Converte.CString(xRow["cli_enderecoFormatado"]);
                if (xRow.Table.Columns.Contains("cli_ie"))
                {
                    string xIe = Zenlenex_Framework.Util.Converte.CString(xRow["cli_ie"]);
                    if (!string.IsNullOrWhiteSpace(xIe))
                    {
                        // The state registration is appended as one more pipe field.
                        // sfButton_Click reads index 10 as the IE, which matches when the
                        // formatted address has ten fields.
                        xLogradouroComComplemento = xLogradouroComComplemento + "|" + xIe;
                    }
                }
                Button sfItemNovo = RetornaClienteGrid(Zenlenex_Framework.Util.Converte.CString(xRow["cli_doc"]),
                                           Zenlenex_Framework.Util.Converte.CString(xRow["cli_xnome"]),
                                           Zenlenex_Framework.Util.Converte.CString(xRow["cli_maisInfo"]),
                                           Zenlenex_Framework.Util.Converte.CString(xRow["cli_endereco"]),
                                           xLogradouroComComplemento,
                                           Zenlenex_Framework.Util.Converte.CString(xRow["cli_telefone"]));

                if (xLinha == 0)
                    xBtnSelecionado = sfItemNovo;

                GridCliente.Children.Add(sfItemNovo);

                Grid.SetRow(sfItemNovo, GridCliente.RowDefinitions.Count - 1);
                Grid.SetColumn(sfItemNovo, 0);

                xLinha++;
            }

            // The first result becomes the one Enter accepts.
            GridCliente.Tag = xBtnSelecionado;
            Configuracoes.Grid_Terminal.AdicionaFocusRegistro(ScrollClientes, GridCliente, xBtnSelecionado, true, this);
            Configuracoes.OcultarCarregando();
        }

        #endregion

        /// <summary>
        /// Rebuilds the customer from the TextBlocks placed by RetornaClienteGrid. The address Tag
        /// is split on '|': indices 0 to 7 are logradouro, number, complement, bairro,
        /// municipality, municipality code (converted with CInt), UF and CEP, and these eight
        /// fields must be present. Index 8 is the reference, 9 the additional info and 10 the IE,
        /// and each is "" when the split is too short. For example, a ten-field address gives xIe =
        /// "". Control_KeyDown also calls this with GridCliente.Tag as sender.
        /// </summary>
        private void sfButton_Click(object sender, RoutedEventArgs e)
        {
            Grid Container = (Grid)(((Button)sender).Content);

            string xCGCCPF = ((TextBlock)Container.Children[0]).Tag.ToString();
            string xCliente = ((TextBlock)Container.Children[1]).Text.ToString();
            string[] xEndereco = ((TextBlock)Container.Children[2]).Tag.ToString().Split('|');
            string xTelefone = ((TextBlock)Container.Children[3]).Tag.ToString();
            string xInfAdic = xEndereco.Length > 9 ? xEndereco[9] : "";
            string xReferencia = xEndereco.Length > 8 ? xEndereco[8] : "";
            string xIe = xEndereco.Length > 10 ? xEndereco[10] : "";

            onRegistro_ClienteAlterado(true, false, xCGCCPF, xCliente, xEndereco[0], xEndereco[1], xEndereco[2], xEndereco[3], xEndereco[4],
                                       Zenlenex_Framework.Util.Converte.CInt(xEndereco[5]), xEndereco[6], xEndereco[7], xTelefone, xInfAdic, xReferencia, xIe, SeguirFluxo);
        }


        #region "Controles"

        private void BtnBuscar_Click(object sender, RoutedEventArgs e)
        {
            Registro_LocalizarCliente();
        }

        /// <summary>
        /// Both flags false tell the subscriber the screen was left without choosing or
        /// registering. This raise checks for a subscriber first.
        /// </summary>
        private void BtnCancelarTela_Click(object sender, RoutedEventArgs e)
        {
            if (onRegistro_ClienteAlterado != null)
            {
                onRegistro_ClienteAlterado(false, false, "", "", "", "", "",
                        "", "", 0, "", "", "", "", "", "", SeguirFluxo);
            }
        }

        /// <summary>
        /// Decides what Enter does: true runs a search, false accepts a result or requests a new
        /// registration. Keystrokes, arrow mode changes and touch or mouse on the filter set it. A
        /// search clears it, and so does an empty filter.
        /// </summary>
        private bool Digitou = false;

        /// <summary>
        /// Enter searches when Digitou is set. Otherwise it accepts GridCliente.Tag, or requests a
        /// new registration when the Tag is null. Escape clears a non-empty filter and cancels the
        /// screen when the filter is already empty. Up and Down move the highlighted result.
        /// </summary>
        public void Control_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                if (Digitou)
                    { BtnBuscar_Click(null, null); }
                else
                {
                    if (GridCliente.Tag != null)
                        sfButton_Click((Button)GridCliente.Tag, null);
                    else
                        SfButtonNovo_Click(null, null);
                }
            }
            else if (e.Key == Key.Escape)
            {
                if (TxtFiltro.Text.Length > 0)
                    Registro_Limpar();
                else
                    BtnCancelarTela_Click(null, null);
            }
            else if (e.Key == Key.Up || e.Key == Key.Down)
            {
                Configuracoes.Grid_Terminal.ManipulaRegistrosGrid(ScrollClientes, GridCliente, e.Key, this, true);
                e.Handled = true;
            }
            else if (e.Key == Key.Left)
            {
                // Left cycles the modes telefone → endereço → razão → documento → telefone, and
                // Right cycles in the opposite direction. Both then raise the keyboard type for
                // the new mode.
                Digitou = true;

                if (Zenlenex_Framework.Util.Converte.CBool(RdTelefone.IsChecked))
                    RdEndereco.IsChecked = true;
                else if (Zenlenex_Framework.Util.Converte.CBool(RdEndereco.IsChecked))
                    RdRazao.IsChecked = true;
                else if (Zenlenex_Framework.Util.Converte.CBool(RdRazao.IsChecked))
                    RdDocumento.IsChecked = true;
                else if (Zenlenex_Framework.Util.Converte.CBool(RdDocumento.IsChecked))
                    RdTelefone.IsChecked = true;

                Registro_ValidarTeclado();

                e.Handled = true;
            }
            else if (e.Key == Key.Right)
            {
                Digitou = true;
                if (Zenlenex_Framework.Util.Converte.CBool(RdTelefone.IsChecked))
                    RdDocumento.IsChecked = true;
                else if (Zenlenex_Framework.Util.Converte.CBool(RdEndereco.IsChecked))
                    RdTelefone.IsChecked = true;
                else if (Zenlenex_Framework.Util.Converte.CBool(RdRazao.IsChecked))
                    RdEndereco.IsChecked = true;
                else if (Zenlenex_Framework.Util.Converte.CBool(RdDocumento.IsChecked))
                    RdRazao.IsChecked = true;

                Registro_ValidarTeclado();
            }
            else
            {
                // Any other key is applied to the filter text by RetornaStringControle. When the
                // text changes, GridCliente.Tag is dropped so that a result from the previous
                // search is not accepted.
                Digitou = true;

                string xConteudo = TxtFiltro.Text;

                TxtFiltro.Text = Configuracoes.RetornaStringControle(TxtFiltro.Text, e);

                if (xConteudo != TxtFiltro.Text)
                    GridCliente.Tag = null;
                // Taken here, so the focused box does not type it a second time.
                e.Handled = xConteudo != TxtFiltro.Text;
            }

            // Once the filter is empty, Enter goes back to accepting a result or requesting a new
            // registration instead of searching. For example, deleting every character and
            // pressing Enter with no results requests a new registration.
            if (string.IsNullOrEmpty(TxtFiltro.Text))
                Digitou = false;
        }

        /// <summary>
        /// Touching the filter raises the keyboard type for the current mode and arms Enter to
        /// search.
        /// </summary>
        private void TxtFiltro_TouchDown(object sender, TouchEventArgs e)
        {
            Registro_ValidarTeclado();

            Digitou = true;
        }

        /// <summary>
        /// A mouse press takes the same path as touch.
        /// </summary>
        private void TxtFiltro_MouseDown(object sender, MouseButtonEventArgs e)
        {
            TxtFiltro_TouchDown(null, null);
        }

        #endregion
    }
}
