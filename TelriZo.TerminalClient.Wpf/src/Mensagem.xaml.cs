/*
 * A reusable message window that shows a title, text and optional icon, plus buttons and text or
 * password inputs built at run time from the Botoes strings. Registro_IniciarForm resets all
 * per-message state, builds the controls, and starts at opacity 0; a 50 ms timer then opens the
 * virtual keyboard, sets focus and fades the window in. A button click, Enter or Escape in an
 * input, or Escape on the window sets Retorno and calls Registro_Fechar. Registro_Fechar clears
 * the content and hides the window rather than closing it, so the same instance can be initialized
 * again. Retorno holds the typed text, a button's Tag, or "COMMAND_EXIT".
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Zenlenex_Framework.Util;
using TelriZo.TerminalClient.Wpf.Code;
using TelriZo.TerminalClient.Wpf.Controls;
using Color = System.Windows.Media.Color;
using ColorConverter = System.Windows.Media.ColorConverter;
using Control = System.Windows.Controls.Control;

namespace TelriZo.TerminalClient.Wpf
{
    /// <summary>
    /// Interaction logic for Mensagem.xaml
    /// </summary>
    public partial class Mensagem : Window
    {
        /// <summary>
        /// Result the caller reads once the window hides: the typed text, the clicked button's Tag,
        /// or "COMMAND_EXIT". Each initialization resets it to empty.
        /// </summary>
        public string Retorno { get; set; }

        /// <summary>
        /// These hold the active inputs and the default button for the current message.
        /// Registro_IniciarForm nulls them first, so controls from a previous message are never
        /// reused.
        /// </summary>
        private PasswordBox TxtPwPadrao = null;
        private TextBox TxtPadrao = null;
        private Button BtnPadrao = null;

        /// <summary>
        /// Maps the type to a pack URI image inside this assembly's Images folder. Vazio and any
        /// unlisted value return null, so no icon is loaded.
        /// </summary>
        public ImageSource RetornaImagem(TpMensagem Tipo)
        {
            switch (Tipo)
            {
                case TpMensagem.Pergunta:
                    return (ImageSource)new ImageSourceConverter().ConvertFrom(new Uri("pack://application:,,,/TelriZo.TerminalClient.Wpf;Component/Images/Pergunta.png"));
                case TpMensagem.Erro:
                    return (ImageSource)new ImageSourceConverter().ConvertFrom(new Uri("pack://application:,,,/TelriZo.TerminalClient.Wpf;Component/Images/Erro.png"));
                case TpMensagem.Alerta:
                    return (ImageSource)new ImageSourceConverter().ConvertFrom(new Uri("pack://application:,,,/TelriZo.TerminalClient.Wpf;Component/Images/Alerta.png"));
                case TpMensagem.Sucesso:
                    return (ImageSource)new ImageSourceConverter().ConvertFrom(new Uri("pack://application:,,,/TelriZo.TerminalClient.Wpf;Component/Images/Sucesso.png"));
                default:
                    return null;
            }
        }

        /// <summary>
        /// Always collapses the keyboard row first. Only when Configuracoes.TecladoVirtual is on
        /// and xExibir is non-null is the keyboard refreshed through Registro_Preencher(false), and
        /// only true makes it visible. A null argument just collapses the row.
        /// </summary>
        private void MostrarTecladoVirtual(bool? xExibir)
        {
            BrdTecladoCompletoGeral.Visibility = Visibility.Collapsed;
            SplitterTecladoHorizontal.Visibility = Visibility.Collapsed;

            // Zeroing both limits collapses the row even if its Height was set by an earlier call.
            RowTeclado.MinHeight = 0;
            RowTeclado.MaxHeight = 0;

            if (Configuracoes.TecladoVirtual && xExibir != null)
            {
                if ((bool)xExibir)
                {
                    SplitterTecladoHorizontal.Visibility = Visibility.Visible;

                    BrdTecladoCompletoGeral.Visibility = Visibility.Visible;
                    // Example: a 1000x800 window gives MinHeight 240 (30% of 800), MaxHeight 410
                    // (800 - 390), and Height CInt(200*1000/600) + 20 = 333 + 20 = 353 px. These
                    // values depend on the measured window size, which is why the true call is
                    // made only from the deferred tick.
                    RowTeclado.MinHeight = ((this.ActualHeight * 30) / 100);
                    RowTeclado.MaxHeight = (this.ActualHeight - 390);
                    var x = Zenlenex_Framework.Util.Converte.CInt((200 * this.ActualWidth) / 600) + 20;
                    RowTeclado.Height = new GridLength(x, GridUnitType.Pixel);
                }
                TecladoCompletoGeral.Registro_Preencher(false);
            }
        }

        public Mensagem(string Titulo, string Mensagem, TpMensagem Tipo, string[] Botoes, string Default, object TagForm, bool PossuiBackground)
        {
            // AlterarRenderizacao is applied before InitializeComponent. The constructor then
            // fills the window with topMost set to true.
            Configuracoes.AlterarRenderizacao(this);

            InitializeComponent();

            Registro_IniciarForm(Titulo, Mensagem, Tipo, Botoes, Default, TagForm, PossuiBackground, true);
        }

        /// <summary>
        /// Set after the terminal colors are first applied to the window and keyboard, so that work
        /// runs once per instance.
        /// </summary>
        private bool CorInicializada;

        /// <summary>
        /// Clears the content and drops opacity to 0 at once, then hides after a 50 ms one-shot
        /// timer.
        /// </summary>
        public void Registro_Fechar()
        {
            Registro_Limpar();

            this.Opacity = 0;

            DispatcherTimer timer = new DispatcherTimer();
            // The tick stops its own timer, so Hide runs exactly once.
            timer.Tick += (s, e) =>
            {
                ((DispatcherTimer)s).Stop();
                this.Hide();
            };
            timer.Interval = new TimeSpan(0, 0, 0, 0, 50);
            timer.Start();
        }

        /// <summary>
        /// Removes the generated buttons and inputs and blanks the texts. Row and column
        /// definitions stay until Registro_IniciarForm rebuilds them.
        /// </summary>
        public void Registro_Limpar()
        {
            GridBotoes.Children.Clear();
            GridTextBox.Children.Clear();
            ImgMensagem.Visibility = Visibility.Collapsed;
            TxtTitulo.Text = string.Empty;
            TxtMensagem.Text = string.Empty;
        }

        /// <summary>
        /// Entries other than "TextBox", "TextBoxInfo" and "PasswordBox" each become a button in a
        /// new column, so buttons appear left to right in array order. Default is used both to pick
        /// the default button and as the starting value of every input.
        /// </summary>
        public void Registro_IniciarForm(string Titulo, string Mensagem, TpMensagem Tipo, string[] Botoes, string Default, object TagForm, bool PossuiBackground, bool topMost = true)
        {
            Registro_Limpar();

            if (!CorInicializada)
            {
                Configuracoes.Cor_Terminal.InicializarCores(this);
                Configuracoes.Cor_Terminal.InicializarCores(TecladoCompletoGeral);
                CorInicializada = true;
            }

            TxtPwPadrao = null;
            TxtPadrao = null;
            BtnPadrao = null;

            Retorno = string.Empty;

            // A null TagForm leaves the Tag from the previous message in place.
            if (TagForm != null)
            {
                this.Tag = TagForm;
            }


            TxtTitulo.Text = Titulo;
            TxtMensagem.Text = Mensagem;
            ImgMensagem.Source = RetornaImagem(Tipo);

            // Vazio zeroes the width and margin so the text takes the icon's space. Other types
            // restore auto width (NaN).
            if (Tipo == TpMensagem.Vazio)
            {
                ImgMensagem.Width = 0;
                ImgMensagem.Margin = new Thickness(0);
                ImgMensagem.Visibility = Visibility.Collapsed;
            }
            else
            {
                ImgMensagem.Width = double.NaN;
                ImgMensagem.Margin = new Thickness(0, 20, 20, 20);
                ImgMensagem.Visibility = Visibility.Visible;
                Configuracoes.Cor_Terminal.ImagePrimaria_Loaded(ImgMensagem, null);


            }

            // Each call starts with one row and no columns. The loop adds a column for each
            // button.
            GridBotoes.ColumnDefinitions.Clear();
            GridBotoes.RowDefinitions.Clear();
            GridBotoes.RowDefinitions.Add(new RowDefinition());

            GridTextBox.ColumnDefinitions.Clear();
            GridTextBox.RowDefinitions.Clear();
            GridTextBox.RowDefinitions.Add(new RowDefinition());
            var xPossuiTextBox = false;

            foreach (var item in Botoes)
            {
                if (item != "TextBox" && item != "TextBoxInfo" && item != "PasswordBox")
                {
                    GridBotoes.ColumnDefinitions.Add(new ColumnDefinition());

                    var btn = new Button();
                    // "COMMAND_EXIT-Cancel" shows "Cancel" but tags the button "COMMAND_EXIT".
                    // btn_Click returns that tag even when a text box exists.
                    if (item.Contains("COMMAND_EXIT-"))
                    {
                        btn.Content = item.Replace("COMMAND_EXIT-", "");
                        btn.Tag = "COMMAND_EXIT";
                    }
                    else
                    {
                        btn.Content = item;
                        btn.Tag = item;
                    }

                    btn.Width = double.NaN;
                    btn.FontSize = 15;

                    btn.Padding = new Thickness(10);
                    btn.Visibility = Visibility.Visible;

                    //Alinhamento
                    btn.HorizontalAlignment = HorizontalAlignment.Right;
                    btn.Margin = new Thickness(10, 0, 0, 0);
                    btn.MinWidth = 100;

                    btn.Template = this.FindResource("BotaoPadrao") as ControlTemplate;
                    btn.Background = this.FindResource("Terciaria_DestaqueBackground") as Brush;
                    btn.BorderBrush = this.FindResource("Terciaria_DestaqueBackground") as Brush;
                    btn.BorderThickness = new Thickness(0);
                    btn.Foreground = this.FindResource("Terciaria_ImageColor") as Brush;
                    btn.SetBackgroundFocus(this.FindResource("Terciaria_Background") as Brush);
                    btn.SetBackgroundHover(this.FindResource("Terciaria_BackHover") as Brush);
                    btn.SetBackgroundDown(this.FindResource("Terciaria_BackDown") as Brush);
                    btn.Click += new RoutedEventHandler(btn_Click);

                    // The comparison uses the raw entry, so a prefixed exit button is the default
                    // only if Default carries the same prefix.
                    if (item == Default)
                        BtnPadrao = btn;

                    // Count - 1 places the button in the column just added.
                    Grid.SetColumn(btn, GridBotoes.ColumnDefinitions.Count - 1);
                    Grid.SetRow(btn, 0);
                    GridBotoes.Children.Add(btn);
                }
                else if (item == "PasswordBox")
                {
                    xPossuiTextBox = true;
                    // At most one column is ever added, so several inputs share the same cell.
                    if (GridTextBox.ColumnDefinitions.Count == 0)
                    {
                        GridTextBox.ColumnDefinitions.Add(new ColumnDefinition());
                    }

                    var txtpw = new PasswordBox();

                    txtpw.Background = this.FindResource("Primaria_Control_Background") as Brush;
                    txtpw.BorderBrush = this.FindResource("Primaria_Control_BorderColor") as Brush;
                    txtpw.BorderThickness = (Thickness)this.FindResource("Primaria_Control_BorderSize");
                    txtpw.FontSize = 23;
                    txtpw.Padding = new Thickness(8);
                    txtpw.Foreground = this.FindResource("Primaria_Control_ForeColor") as Brush;
                    txtpw.Height = 48;

                    txtpw.Visibility = Visibility.Visible;
                    txtpw.Margin = new Thickness(0, 5, 0, 0);
                    txtpw.SetBackgroundFocus(this.FindResource("Primaria_Control_Focus") as Brush);
                    txtpw.SetBackgroundHover(this.FindResource("Primaria_Control_Hover") as Brush);

                    txtpw.SetBorderRadius((CornerRadius)this.FindResource("Primaria_Control_CornerRadius"));

                    txtpw.Template = this.FindResource("TxtPadrao") as ControlTemplate;

                    txtpw.VerticalAlignment = VerticalAlignment.Top;

                    if (item != "TextBoxInfo")
                    {
                        // The last PasswordBox becomes TxtPwPadrao and receives Enter/Escape
                        // handling.
                        TxtPwPadrao = txtpw;
                        txtpw.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(this.txtpw_PreviewKeyDown);
                    }

                    txtpw.Password = Default;

                    Grid.SetColumn(txtpw, GridTextBox.ColumnDefinitions.Count - 1);
                    Grid.SetRow(txtpw, 0);
                    GridTextBox.Children.Add(txtpw);

                    // A password input takes focus here, because the deferred tick only focuses
                    // TxtPadrao or the default button.
                    txtpw.Focus();
                }
                else
                {
                    xPossuiTextBox = true;
                    if (GridTextBox.ColumnDefinitions.Count == 0)
                    {
                        GridTextBox.ColumnDefinitions.Add(new ColumnDefinition());
                    }

                    var txt = new TextBox();

                    txt.Background = this.FindResource("Primaria_Control_Background") as Brush;
                    txt.BorderBrush = this.FindResource("Primaria_Control_BorderColor") as Brush;
                    txt.BorderThickness = (Thickness)this.FindResource("Primaria_Control_BorderSize");
                    txt.FontSize = 23;
                    txt.Padding = new Thickness(8);
                    txt.Foreground = this.FindResource("Primaria_Control_ForeColor") as Brush;
                    txt.Height = 48;

                    txt.Visibility = Visibility.Visible;
                    txt.Margin = new Thickness(0, 5, 0, 0);
                    txt.SetBackgroundFocus(this.FindResource("Primaria_Control_Focus") as Brush);
                    txt.SetBackgroundHover(this.FindResource("Primaria_Control_Hover") as Brush);

                    txt.SetBorderRadius((CornerRadius)this.FindResource("Primaria_Control_CornerRadius"));

                    txt.Template = this.FindResource("TxtPadrao") as ControlTemplate;

                    txt.VerticalAlignment = VerticalAlignment.Top;

                    // "TextBoxInfo" inputs show Default but get no key handler and never become
                    // TxtPadrao. For "TextBox" entries, the last one becomes TxtPadrao.
                    if (item != "TextBoxInfo")
                    {
                        TxtPadrao = txt;
                        txt.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(this.txt_PreviewKeyDown);
                    }

                    txt.Text = Default;

                    Grid.SetColumn(txt, GridTextBox.ColumnDefinitions.Count - 1);
                    Grid.SetRow(txt, 0);
                    GridTextBox.Children.Add(txt);
                }
            }

            // Collapses the keyboard during setup. The timer reopens it when an input exists.
            MostrarTecladoVirtual(null);

            if (xPossuiTextBox)
                GridTextBox.Visibility = Visibility.Visible;

            // The dimmed background appears only when both flags are true, and then Topmost is
            // left unchanged. Otherwise Topmost takes the topMost value.
            if (PossuiBackground && topMost)
            {
                BrdBackground.Visibility = Visibility.Visible;
            }
            else
            {
                this.Topmost = topMost;

                BrdBackground.Visibility = Visibility.Collapsed;
            }
            this.Opacity = 0;

            DispatcherTimer timer = new DispatcherTimer();
            // Runs once, 50 ms after setup. Without inputs it focuses the default button; with
            // inputs it shows the keyboard and focuses TxtPadrao if one exists.
            timer.Tick += (s, e) =>
            {
                if (xPossuiTextBox)
                    MostrarTecladoVirtual(true);

                if (!xPossuiTextBox && BtnPadrao != null)
                    BtnPadrao.Focus();
                else
                {
                    if (TxtPadrao != null)
                        TxtPadrao.Focus();
                }

                this.Opacity = 1;
                // Text containing any '\n' gets MaxWidth 1800; single-line text gets 1100.
                if (TxtMensagem.Text.Split('\n').Length > 1)
                {
                    TxtMensagem.MaxWidth = 1800;
                }
                else
                {
                    TxtMensagem.MaxWidth = 1100;
                }
                ((DispatcherTimer)s).Stop();
            };
            timer.Interval = new TimeSpan(0, 0, 0, 0, 50);
            timer.Start();
        }

        /// <summary>
        /// Enter returns the text and Escape returns COMMAND_EXIT, both closing the window. Handled
        /// stops the key from also reaching window_KeyDown, so Escape is not processed twice.
        /// </summary>
        private void txt_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                e.Handled = true;
                Retorno = (((TextBox)sender).Text).ToString();
                Registro_Fechar();

            }
            else if (e.Key == Key.Escape)
            {
                e.Handled = true;
                Retorno = "COMMAND_EXIT";
                Registro_Fechar();
            }

        }
        private void txtpw_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                e.Handled = true;
                Retorno = (((PasswordBox)sender).Password);
                Registro_Fechar();

            }
            else if (e.Key == Key.Escape)
            {
                e.Handled = true;
                Retorno = "COMMAND_EXIT";
                Registro_Fechar();
            }

        }

        /// <summary>
        /// When a text box exists, any button not tagged COMMAND_EXIT returns the typed text
        /// instead of its own tag. TxtPwPadrao is not read here, so a password is returned only
        /// through Enter.
        /// </summary>
        protected void btn_Click(object sender, EventArgs e)
        {
            if (TxtPadrao != null && Converte.CString((sender as Button).Tag) != "COMMAND_EXIT")
                Retorno = (TxtPadrao.Text).ToString();
            else
                Retorno = ((Button)sender).Tag.ToString();

            Registro_Fechar();
        }

        /// <summary>
        /// Escape anywhere in the window cancels with COMMAND_EXIT, unless an input's preview
        /// handler has already handled it.
        /// </summary>
        private void window_KeyDown(object sender, KeyEventArgs e)
        {
            if (this.Visibility == Visibility.Visible)
            {
                if (e.Key != Key.Left && e.Key != Key.Right && e.Key != Key.Tab)
                {
                    if (TxtMensagem == null)
                    {
                        e.Handled = true;
                        return;
                    }
                }
            }

            if (e.Key == Key.Escape)
            {
                e.Handled = true;
                Retorno = "COMMAND_EXIT";
                Registro_Fechar();
            }
        }
    }
}
