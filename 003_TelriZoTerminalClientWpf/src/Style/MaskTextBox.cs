using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TelriZo.TerminalClient.Wpf.Style
{
    /// <summary>
    /// TextBox that lets through only the characters of TpEntrada and, on leaving the field, lays
    /// the typed digits out in the pattern of Mascara ('0' stands for a digit). Without a Mascara
    /// it keeps the text as typed, so screens that format the text themselves are left alone.
    /// </summary>
    public class MaskTextBox : TextBox
    {
        public static readonly DependencyProperty MascaraProperty = DependencyProperty.Register("Mascara", typeof(TextBoxMask), typeof(MaskTextBox), new PropertyMetadata(TextBoxMask.Nenhum));
        public static readonly DependencyProperty TpEntradaProperty = DependencyProperty.Register("TpEntrada", typeof(TextTpEntrada), typeof(MaskTextBox), new PropertyMetadata(TextTpEntrada.Todos));
        public static readonly DependencyProperty MascaraPersonalizadaProperty = DependencyProperty.Register("MascaraPersonalizada", typeof(string), typeof(MaskTextBox), new PropertyMetadata(string.Empty));

        public TextBoxMask Mascara
        {
            get { return (TextBoxMask)GetValue(MascaraProperty); }
            set { SetValue(MascaraProperty, value); }
        }

        public TextTpEntrada TpEntrada
        {
            get { return (TextTpEntrada)GetValue(TpEntradaProperty); }
            set { SetValue(TpEntradaProperty, value); }
        }

        /// <summary>
        /// The pattern used with TextBoxMask.Personalizado.
        /// </summary>
        public string MascaraPersonalizada
        {
            get { return (string)GetValue(MascaraPersonalizadaProperty); }
            set { SetValue(MascaraPersonalizadaProperty, value); }
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            if (!e.Text.All(CaracterPermitido))
                e.Handled = true;
            base.OnPreviewTextInput(e);
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            string xPadrao = RetornaPadrao(new string(Text.Where(char.IsDigit).ToArray()).Length);
            if (xPadrao != null)
                Text = AplicarPadrao(Text, xPadrao);
            base.OnLostFocus(e);
        }

        private bool CaracterPermitido(char xCaracter)
        {
            switch (TpEntrada)
            {
                case TextTpEntrada.Numerico: return char.IsDigit(xCaracter);
                case TextTpEntrada.Alfabetico: return char.IsLetter(xCaracter) || xCaracter == ' ';
                case TextTpEntrada.AlfaNumerico: return char.IsLetterOrDigit(xCaracter) || xCaracter == ' ';
                default: return true;
            }
        }

        /// <summary>
        /// CPF/CNPJ and telephone choose their pattern by the number of digits typed.
        /// </summary>
        private string RetornaPadrao(int xDigitos)
        {
            switch (Mascara)
            {
                case TextBoxMask.CEP: return "00000-000";
                case TextBoxMask.CpfCnpj: return xDigitos > 11 ? "00.000.000/0000-00" : "000.000.000-00";
                case TextBoxMask.CNPJ: return "00.000.000/0000-00";
                case TextBoxMask.Data: return "00/00/0000";
                case TextBoxMask.DDMMAA: return "00/00/00";
                case TextBoxMask.MesAno: return "00/0000";
                case TextBoxMask.DataHora: return "00/00/0000 00:00";
                case TextBoxMask.HHMM: return "00:00";
                case TextBoxMask.Telefone: return xDigitos > 10 ? "(00) 00000-0000" : "(00) 0000-0000";
                case TextBoxMask.Numero: return new string('0', xDigitos);
                case TextBoxMask.Personalizado: return MascaraPersonalizada;
                default: return null;
            }
        }

        /// <summary>
        /// Puts the digits of xTexto into the '0' places of xPadrao, stopping when they run out.
        /// For example "01310100" with "00000-000" gives "01310-100".
        /// </summary>
        public static string AplicarPadrao(string xTexto, string xPadrao)
        {
            string xDigitos = new string((xTexto ?? string.Empty).Where(char.IsDigit).ToArray());
            if (xDigitos.Length == 0)
                return string.Empty;

            var xRetorno = new System.Text.StringBuilder();
            int xPos = 0;
            foreach (char xCaracter in xPadrao)
            {
                if (xPos == xDigitos.Length)
                    break;
                xRetorno.Append(xCaracter == '0' ? xDigitos[xPos++] : xCaracter);
            }
            return xRetorno.ToString();
        }
    }
}
