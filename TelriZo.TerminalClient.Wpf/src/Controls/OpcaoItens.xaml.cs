/*
 * A WPF control that lists the options of one item, fetched from the terminal web service for
 * IdItem, as a column of buttons inside GridScrollOpcoes. GridScrollOpcoes.Tag holds the currently
 * selected button, and the keyboard handler and click handlers read it. Activating a row with code
 * 0 saves its description as a new option, while any other code cancels that option; a free-text
 * option can also be saved from TxtValor. After each successful save or cancel, the list is
 * reloaded from the service, and IndexAnterior carries the previous selection across so the
 * pointer lands near where it was.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Zenlenex_Framework.Util;
using TelriZo.TerminalClient.Wpf.Code;
using TelriZo.TerminalClient.Wpf.wsTerminalServer;

namespace TelriZo.TerminalClient.Wpf.Controls
{
    /// <summary>
    /// Interação lógica para OpcaoItens.xam
    /// </summary>
    public partial class OpcaoItens : UserControl
    {
        /// <summary>
        /// Set when the user has typed into TxtValor through the keyboard handler and cleared by
        /// arrow navigation or by accepting the text, so Enter and Space know whether to act on the
        /// typed text or on the selected row.
        /// </summary>
        bool Digitou = false;
        /// <summary>
        /// Child index of the button to reselect after the next reload; it is passed to
        /// Registro_LocalizarItem, where 0 or an out-of-range value falls back to the first row.
        /// </summary>
        int IndexAnterior = 0;

        /// <summary>
        /// Raised from BtnCancelarTela_Click, whether by the cancel button or by Escape, so the
        /// host can close the control; nothing happens if no handler is attached.
        /// </summary>
        public delegate void onFechar();
        public event onFechar OnFechar;

        /// <summary>
        /// The item whose options are listed and to which free-text options are saved; it must be
        /// set before Registro_LocalizarItem is called.
        /// </summary>
        public int IdItem { get; set; }

        #region Registros

        /// <summary>
        /// Método usado para limpar o sfDataGrid apresentando uma mensagem na primeira linha

        /// </summary>
        /// <param name="xMensagem"></param>
        public void Registro_LimparGrid(String xMensagem)
        {
            //LIMPA A LINHA SELECIONADA DA TAG
            this.GridScrollOpcoes.Tag = null;

            //Limpa as linhas e adiciona a apenas uma
            this.GridScrollOpcoes.RowDefinitions.Clear();
            // A single row means the Up/Down handling in Control_KeyDown treats the grid as
            // holding no more than one record and does nothing.
            RowDefinition primeiralin = new RowDefinition();
            this.GridScrollOpcoes.RowDefinitions.Add(primeiralin);


            //Configura o Botão com todas suas configurações
            Button Botao = new Button();
            // This placeholder gets no Click handler, and the grid Tag is null, so Enter and Space
            // have nothing to activate while the message is shown.
            Botao.Name = "BrdSemCad";

            //Declaração
            Botao.Background = (Brush)FindResource("Terciaria_Background");//Terciaria_Background
            Botao.Focusable = false;
            Botao.Margin = new Thickness(0, 0, 0, 0);
            Botao.Padding = new Thickness(0);
            // Every row button points back at the grid through its Tag, the same way the option
            // buttons from RetornaItemGrid do.
            Botao.Tag = GridScrollOpcoes;
            Botao.Template = (ControlTemplate)FindResource("BotaoPadrao");
            Botao.OverridesDefaultStyle = true;
            Botao.Height = 48;
            Botao.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
            Botao.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
            Botao.BorderBrush = (Brush)(new BrushConverter().ConvertFrom("#00FFFFFF"));
            Botao.BorderThickness = new Thickness(3);
            Botao.Cursor = System.Windows.Input.Cursors.Hand;

            //CONFIGURA O TEXTO DO BOTÃO
            TextBlock Texto = new TextBlock();
            Texto.Foreground = (Brush)FindResource("Terciaria_ForeColor"); ;
            Texto.FontSize = 18;
            Texto.Text = xMensagem;
            Texto.TextAlignment = TextAlignment.Center;
            Texto.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;


            Botao.Content = Texto;


            //Adiciona o botão na última linha da grid
            this.GridScrollOpcoes.Children.Add(Botao);
            // With the rows cleared and one added, Count - 1 is 0, so the message always sits in
            // the first row.
            Grid.SetRow(Botao, GridScrollOpcoes.RowDefinitions.Count - 1);
            Grid.SetColumn(Botao, 0);
        }

        /// <summary>
        /// Retorna um botão pré definido que quando selecionado muda a imagem do ponteiro bem como adiciona na linha seleciona da grid
        /// </summary>
        /// <param name="xCodigo"></param>
        /// <param name="xDescricao"></param>
        /// <returns></returns>
        private Button RetornaItemGrid(int xCodigo, String xDescricao)
        {
            //Configura o Botão com todas suas configurações
            Button Botao = new Button();
            // All option buttons share SfButton_Click, which recovers the code and description
            // from the button's own content rather than from a captured variable.
            Botao.Click += SfButton_Click;
            Botao.Focusable = false;
            Botao.Tag = GridScrollOpcoes;
            Botao.Background = (Brush)FindResource("Terciaria_Background");
            Botao.Margin = new Thickness(0, 0, 0, 0);
            Botao.Padding = new Thickness(0);
            Botao.Template = (ControlTemplate)FindResource("BotaoPadrao");
            Botao.OverridesDefaultStyle = true;
            Botao.MinHeight = 48;
            Botao.BorderBrush = (Brush)(new BrushConverter().ConvertFrom("#00FFFFFF"));
            Botao.BorderThickness = new Thickness(2);
            Botao.Cursor = System.Windows.Input.Cursors.Hand;
            Botao.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Stretch;
            Botao.VerticalContentAlignment = System.Windows.VerticalAlignment.Stretch;

            //Configura a linha pois esse botão terá duas colunas uma com a imagem a esquerda e uma descrição a direita
            Grid Linha = new Grid();
            Linha.Margin = new Thickness(-1);

            //Linha externa (Coluna unica)
            RowDefinition PrimeiraLinha = new RowDefinition();
            PrimeiraLinha.Height = new GridLength(1, GridUnitType.Star);
            Linha.RowDefinitions.Add(PrimeiraLinha);

            //Coluna interna----------------------------
            ColumnDefinition PrimeiraColuna = new ColumnDefinition();
            PrimeiraColuna.Width = GridLength.Auto;
            Linha.ColumnDefinitions.Add(PrimeiraColuna);

            ColumnDefinition SegundaColuna = new ColumnDefinition();
            SegundaColuna.Width = new GridLength(1, GridUnitType.Star);
            Linha.ColumnDefinitions.Add(SegundaColuna);

            //Conteúdo
            TextBlock Texto = new TextBlock(); //Linha
            Texto.Text = xDescricao;
            // The option code travels on the TextBlock's Tag; SfButton_Click reads it back with
            // Converte.CInt to decide between save and cancel.
            Texto.Tag = xCodigo;
            Texto.FontSize = 18;
            Texto.Margin = new Thickness(20, 5, 0, 5);
            Texto.Foreground = (Brush)FindResource("Terciaria_ForeColor");
            Texto.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            Texto.TextWrapping = TextWrapping.Wrap;
            // The TextBlock is added before the image so it is Children[0] of the inner grid,
            // which SfButton_Click relies on; the visual order comes from the column assignments
            // below, not from this order.
            Linha.Children.Add(Texto);

            Image img = new Image(); //Linha
            // Code 0 shows the empty check and any other code shows the filled one, matching
            // Registro_Botao, where 0 means save and non-zero means cancel.
            if (xCodigo == 0)
            {
                img.Source = new BitmapImage(new Uri("pack://application:,,,/Images/CheckVazio.png"));
            }
            else
            {
                img.Source = new BitmapImage(new Uri("pack://application:,,,/Images/CheckCheio.png"));
            }

            img.Width = 20;
            img.Height = 20;
            img.Loaded += Configuracoes.Cor_Terminal.ImageTerciaria_Loaded;
            img.Margin = new Thickness(15, 5, 0, 5);
            img.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            img.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            img.Stretch = Stretch.Uniform;
            Linha.Children.Add(img);
            //Declaração das Colunas
            Grid.SetRow(img, 0);
            Grid.SetRow(Texto, 0);
            Grid.SetColumn(img, 0);
            Grid.SetColumn(Texto, 1);
            Botao.Content = Linha;
            //-------------------------------------
            return Botao;
        }

        /// <summary>
        /// Rebuilds the whole list from the service and then selects the button at xIndexAnterior.
        /// For example, with 5 buttons, an index of 3 selects the fourth one, while 0 or 6 selects
        /// the first.
        /// </summary>
        public void Registro_LocalizarItem(int xIndexAnterior = 0)
        {
            // Any typed free text is discarded on every reload, including the reload after a
            // successful accept.
            this.TxtValor.Text = String.Empty;

            //RESETA OS DADOS DO GRID TANTO O TAG COMO OS DADOS NAS LINHAS
            GridScrollOpcoes.Tag = null;
            GridScrollOpcoes.RowDefinitions.Clear();
            // Children must be cleared along with the rows; otherwise old buttons would stay in
            // the grid and shift the child indices used for reselection.
            GridScrollOpcoes.Children.Clear();

            //Mostra a tela de carregamento
            Configuracoes.MostrarCarregando("Buscando Acompanhamentos", "Reunindo Informações sobre os Acompanhamentos cadastrados");

            // Every exit path below hides the loading screen before returning, so a new exit added
            // here must do the same.
            try
            {
                //Cria a conexão e a URL
                System.ServiceModel.BasicHttpBinding binding = new System.ServiceModel.BasicHttpBinding();
                // One-hour send and receive timeouts and maximum message sizes let large or slow
                // result sets arrive without the binding's default limits cutting them off.
                binding.SendTimeout = new TimeSpan(1, 0, 0);
                binding.ReceiveTimeout = new TimeSpan(1, 0, 0);
                binding.MaxReceivedMessageSize = Int32.MaxValue;
                binding.MaxBufferSize = Int32.MaxValue;

                System.ServiceModel.EndpointAddress endpoint = new System.ServiceModel.EndpointAddress(Configuracoes.TerminalServer);

                //Configura o Client
                wsTerminalServer.TerminalClient client = new wsTerminalServer.TerminalClient(binding, endpoint);
                client.ClientCredentials.Windows.AllowedImpersonationLevel = System.Security.Principal.TokenImpersonationLevel.Anonymous;

                //Faz a busca na base de dados               
                string MensagemErro = "";
                Int32 ErroNum = 0;
                // The service reports failure through the out parameters rather than by throwing;
                // ErroNum set to 1 marks an error described by MensagemErro.
                System.Data.DataTable Dt = client.LocalizarOpcoes(out MensagemErro, out ErroNum, Configuracoes.Usuario, this.IdItem);

                //VERIFICA SE CASO SEJA RETORNADO UM ERRO
                if (ErroNum == 1)
                {
                    Configuracoes.OcultarCarregando();
                    Configuracoes.MostrarMensagem("Pesquisar Acompanhamentos", MensagemErro, Mensagem.TpMensagem.Erro, new[] { "OK" }, "OK", Window.GetWindow(this), true);
                    this.Registro_LimparGrid("Nenhum Acompanhamento foi Localizado");
                    return;
                }

                //Verifica caso não retorne nenhum resultado
                if (Dt == null || Dt.Rows.Count == 0)
                {
                    Configuracoes.OcultarCarregando();
                    this.Registro_LimparGrid("Nenhum Acompanhamento foi Localizado");
                    return;
                }

                //Vars internas
                int Seq = 0;
                Button ButtonAtual = new Button();

                foreach (System.Data.DataRow Row in Dt.Rows)
                {
                    // Rows with an empty description are skipped, so child indices in the grid
                    // count only the displayed options, not the rows of the DataTable.
                    if (Zenlenex_Framework.Util.Converte.CString(Row["descOpcao"]).Length > 0)
                    {
                        //Adiciona a Linha
                        RowDefinition linha = new RowDefinition();
                        GridScrollOpcoes.RowDefinitions.Add(linha);

                        //Adiciona as colunas
                        Button b = RetornaItemGrid(Zenlenex_Framework.Util.Converte.CInt(Row["idOpcao"]), Zenlenex_Framework.Util.Converte.CString(Row["descOpcao"]));

                        //Caso seja o primeiro registro adiciona a branco por padrão
                        if (Seq == 0)
                        {
                            ButtonAtual = b;
                        }

                        GridScrollOpcoes.Children.Add(b);
                        Grid.SetRow(b, GridScrollOpcoes.RowDefinitions.Count - 1);
                        Grid.SetColumn(b, 0);
                        Seq++;
                    }
                }


                //Seleciona por padrão o primeiro registro ou o registro anterior passando por parametro
                if (xIndexAnterior == 0 || GridScrollOpcoes.Children.Count - 1 < xIndexAnterior)
                {
                    GridScrollOpcoes.Tag = ButtonAtual;
                }
                else
                {
                    GridScrollOpcoes.Tag = GridScrollOpcoes.Children[xIndexAnterior];
                    ButtonAtual = (Button)GridScrollOpcoes.Children[xIndexAnterior];
                }

                // Hands the scroll viewer, the grid and the chosen button to Grid_Terminal so the
                // selection is registered for this control.
                Configuracoes.Grid_Terminal.AdicionaFocusRegistro(this.ScrollOpcoes, this.GridScrollOpcoes, ButtonAtual, true, this);


                Configuracoes.OcultarCarregando();
            }
            catch (Exception erro)
            {
                Configuracoes.OcultarCarregando();
                Configuracoes.MostrarMensagem("Pesquisar Produtos", "Não foi possível realizar a Pesquisa de Acompanhamento. Detalhes: " + erro.Message, Mensagem.TpMensagem.Erro, new[] { "OK" }, "OK", Window.GetWindow(this), true);
            }
        }

        /// <summary>
        /// Faz a manutenção do registro
        /// </summary>
        /// <param name="xIdOpcao"></param>
        /// <param name="xDescItem"></param>
        private void Registro_Botao(int xIdOpcao, String xDescItem)
        {
            //Cria a conexão e a URL
            System.ServiceModel.BasicHttpBinding binding = new System.ServiceModel.BasicHttpBinding();
            binding.SendTimeout = new TimeSpan(1, 0, 0);
            binding.ReceiveTimeout = new TimeSpan(1, 0, 0);
            binding.MaxReceivedMessageSize = Int32.MaxValue;
            binding.MaxBufferSize = Int32.MaxValue;

            System.ServiceModel.EndpointAddress endpoint = new System.ServiceModel.EndpointAddress(Configuracoes.TerminalServer);

            //Configura o Client
            try
            {
            wsTerminalServer.TerminalClient client = new wsTerminalServer.TerminalClient(binding, endpoint);
            client.ClientCredentials.Windows.AllowedImpersonationLevel = System.Security.Principal.TokenImpersonationLevel.Anonymous;


            //Grava o Registro
            if (xIdOpcao == 0)
            {
                String MensagemErro = "";
                Int32 ErroNum = 0;
                client.PedidoItensOpcoesSalvar(out MensagemErro, out ErroNum, Configuracoes.Usuario, this.IdItem, xDescItem);

                //CASO SEJA RETORNADO UM ERRO NO BD, EXIBE O ERRO PARA O USUÁRIO
                if (ErroNum == 1)
                {
                    Configuracoes.MostrarMensagem("Seleção de Opção", "Ocorreu um erro ao gravar a opção: " + MensagemErro, Mensagem.TpMensagem.Erro, new[] { "Ok" }, "Ok");
                    return;
                }
            }
            else
            {
                String MensagemErro = "";
                Int32 ErroNum = 0;
                // Cancelling needs only the option code; the description is not sent.
                client.PedidoItensOpcoesCancelar(out MensagemErro, out ErroNum, Configuracoes.Usuario, xIdOpcao);

                //CASO SEJA RETORNADO UM ERRO NO BD, EXIBE O ERRO PARA O USUÁRIO
                if (ErroNum == 1)
                {
                    Configuracoes.MostrarMensagem("Seleção de Opção", "Ocorreu um erro ao excluir a opção: " + MensagemErro, Mensagem.TpMensagem.Erro, new[] { "Ok" }, "Ok");
                    return;
                }
            }


            }
            catch (Exception erro)
            {
                Configuracoes.MostrarMensagem("Seleção de Opção", "Não foi possível gravar a opção. Detalhes: " + erro.Message, Mensagem.TpMensagem.Erro, new[] { "Ok" }, "Ok");
                return;
            }

            //Recarrega os registros e coloca o ponteiro do grid na posição anterior
            Registro_LocalizarItem(this.IndexAnterior);
        }
        #endregion
        public OpcaoItens()
        {
            InitializeComponent();

            Configuracoes.Cor_Terminal.InicializarCores(this);

            ImgVoltar.Loaded += Configuracoes.Cor_Terminal.ImageTerciaria_Loaded;
            ImgBuscar.Loaded += Configuracoes.Cor_Terminal.ImageTerciaria_Loaded;

            // With custom options disabled, the free-text controls are hidden, and Control_KeyDown
            // also stops writing keystrokes into TxtValor.
            if (Configuracoes.HabilitarAcompanhamentoPersonalizado == false)
            {
                this.BrdAcompanhamento.Visibility = Visibility.Collapsed;
                this.LblAcompanhamento.Visibility = Visibility.Collapsed;
                this.TxtValor.Visibility = Visibility.Collapsed;
                this.BtnAceitar.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Remembers the selected child index plus one before saving. For example, a selection at
        /// index 2 passes 3, so after the reload the button one row below is selected if it exists,
        /// and otherwise the first.
        /// </summary>
        private void BtnAceitar_Click(object sender, RoutedEventArgs e)
        {
            this.IndexAnterior = 0;
            if (GridScrollOpcoes.Tag != null)
            {
                // IndexOf returns -1 if the Tag button is no longer among the children, which the
                // + 1 turns into 0, the first-row fallback.
                this.IndexAnterior = GridScrollOpcoes.Children.IndexOf((Button)GridScrollOpcoes.Tag) + 1;
            }

            this.Registro_Botao(0, this.TxtValor.Text);
        }

        /// <summary>
        /// Also called directly by Control_KeyDown with the selected button as sender and null
        /// event args, which this handler never reads.
        /// </summary>
        private void SfButton_Click(object sender, RoutedEventArgs e)
        {
            Grid Item = (Grid)((Button)sender).Content;
            int Codigo = Converte.CInt(((TextBlock)Item.Children[0]).Tag);
            String Desc = ((TextBlock)Item.Children[0]).Text.ToString();

            this.IndexAnterior = 0;
            if (GridScrollOpcoes.Tag != null)
            {
                // Unlike the accept path, the same index is kept, so the pointer returns to the
                // row that was just toggled.
                this.IndexAnterior = GridScrollOpcoes.Children.IndexOf((Button)GridScrollOpcoes.Tag);
            }

            this.Registro_Botao(Codigo, Desc);
        }

        private void BtnCancelarTela_Click(object sender, RoutedEventArgs e)
        {
            if (this.OnFechar != null)
                this.OnFechar();
        }


        /// <summary>
        /// Public so the hosting window can route its key events here; it marks every key as
        /// handled, and typed characters reach TxtValor only through RetornaStringControle, not
        /// through normal text input.
        /// </summary>
        public void Control_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            e.Handled = true;
            switch (e.Key)
            {
                case Key.Return:
                    // Enter accepts the typed text only if the feature is enabled, something was
                    // typed since the last navigation, and the text is not blank; otherwise it
                    // toggles the selected row.
                    if (Digitou && Configuracoes.HabilitarAcompanhamentoPersonalizado && !String.IsNullOrWhiteSpace(this.TxtValor.Text))
                    {
                        // Digitou is cleared after the accept so a following Enter acts on the
                        // grid selection.
                        this.BtnAceitar_Click(null, null);
                        Digitou = false;
                    }
                    else
                    {
                        if (GridScrollOpcoes.Tag != null)
                        {
                            this.SfButton_Click(GridScrollOpcoes.Tag, null);
                        }
                    }
                    break;
                case Key.Escape:
                    this.BtnCancelarTela_Click(null, null);
                    break;
                case Key.Space:

                    // Space toggles the selected row unless free text is being typed, and in both
                    // cases it is still appended to TxtValor when the feature is enabled.
                    if (GridScrollOpcoes.Tag != null)
                    {
                        if (Digitou && Configuracoes.HabilitarAcompanhamentoPersonalizado && !String.IsNullOrWhiteSpace(this.TxtValor.Text))
                        {
                            // Faz nada Caso este campo foi selecionado e esteja preenchido o comando digitado
                        }
                        else
                        {
                            this.SfButton_Click(GridScrollOpcoes.Tag, null);
                        }
                    }

                    //O ESPAÇO TAMBÉM É REPASSADO PARA O CAMPO DE ACOMPANHAMENTO PERSONALIZADO
                    if (Configuracoes.HabilitarAcompanhamentoPersonalizado)
                    {
                        this.TxtValor.Text = Configuracoes.RetornaStringControle(this.TxtValor.Text, e, false);
                        Digitou = true;
                    }
                    break;
                case Key.Up:
                case Key.Down:
                    //Mais de uma linha significa que existe mais de um registro na tabela
                    if (GridScrollOpcoes.RowDefinitions.Count > 1)
                    {
                        // Arrow keys move the selection through Grid_Terminal and clear Digitou,
                        // so after navigating, Enter and Space act on the row instead of the typed
                        // text.
                        Configuracoes.Grid_Terminal.ManipulaRegistrosGrid(this.ScrollOpcoes, this.GridScrollOpcoes, e.Key, this, true);
                        Digitou = false;
                    }
                    break;
                default:
                    //CASO ESTEJA DESABILITADO SAI DIRETO DO METODO, OU CABE APENAS INFORMAR STRING VALIDA PARA PREENCHIMENTO
                    if (Configuracoes.HabilitarAcompanhamentoPersonalizado)
                    {
                        this.TxtValor.Text = Configuracoes.RetornaStringControle(this.TxtValor.Text, e, false);
                        Digitou = true;
                    }
                    break;
            }
        }
       
     
        private void TxtValor_MouseDown(object sender, MouseButtonEventArgs e)
        {
           
        }

        private void TxtValor_TouchDown(object sender, System.Windows.Input.TouchEventArgs e)
        {
          
        }        
    }
}
