/*
 * Lets the operator enter a discount or surcharge as either a money value or a percentage. Through
 * Carregar, the host supplies two callbacks: one receives the typed number and whether it is a
 * percentage, and the other decides whether the screen may close. Keys arrive through
 * KeyDownExecute, which switches mode, confirms, closes, or rebuilds the typed digits into a
 * fixed-decimal string. The fields are reset to value mode with empty text on construction, on
 * Carregar, on Show and after a successful close.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using TelriZo.TerminalClient.Wpf.Code;
using TelriZo.TerminalClient.Wpf.Code.Models;
using SeltaTix.Shared.Util;

namespace TelriZo.TerminalClient.Wpf.Controls.Terminal
{
    public partial class Desconto : UserControl, IKeyDownService
    {
        /// <summary>
        /// Receives the parsed amount and true when percentage mode is selected.
        /// </summary>
        private Func<decimal, bool, bool> _calculo;
        /// <summary>
        /// Its result decides whether Fechar hides the screen.
        /// </summary>
        private Func<bool> _fechar;
        public Desconto()
        {
            InitializeComponent();
            LimparTela();
        }

        public void Carregar(Func<decimal, bool, bool> calculo, Func<bool> fechar)
        {
            _calculo = calculo;
            _fechar = fechar;
            LimparTela();
        }

        public void Show()
        {
            Visibility = Visibility.Visible;
            LimparTela();
        }

        #region Metodos

        // fechar o form
        private void Fechar()
        {
            // The screen is hidden and reset only when the host callback returns true. Otherwise
            // it stays visible with its input intact.
            if (_fechar.Invoke())
            {
                LimparTela();
                Visibility = Visibility.Hidden;
            }
        }

        private void Calcular()
        {
            // Text such as 123,45 becomes the amount passed on, and the percentage flag comes from
            // the radio state.
            var valor = Converte.ToDecimal(TxtDescAcresc.Text);
            var percentual = Converte.ToBoolean(RdPorcentagem.IsChecked);
            _calculo(valor, percentual);
            // Fechar runs after the callback, so closing after Apply or Return still depends on
            // _fechar.
            Fechar();
        }

        // limpar tela
        private void LimparTela()
        {
            // Value mode is the default after every reset.
            RdValor.IsChecked = true;
            RdPorcentagem.IsChecked = false;
            TxtDescAcresc.Text = string.Empty;
        }
        #endregion Metodos

        public void KeyDownExecute(KeyEventArgs e)
        {
            // se Esc fechar o form
            if (e.Key == Key.Escape)
            {
                Fechar();
                return;
            }

            // se left ou right trocar o status dos rd
            else if (e.Key == Key.Left || 
                     e.Key == Key.Right)
            {
                // Each press switches to the other mode. Marking the event handled keeps the arrow
                // key from being processed further up the routed-event chain.
                if (Converte.ToBoolean(RdPorcentagem.IsChecked))
                    RdValor.IsChecked = true;
                else
                    RdPorcentagem.IsChecked = true;

                e.Handled = true;
                return;
            }

            // se teclou pra confirmar
            // validar os dados e gerar o que acrescentou no pedido
            else if (e.Key == Key.Return)
            {
                Calcular();
                return;
            }

            // digitar o valor
            var texto = TxtDescAcresc.Text.ToString();
            // The helper applies the key to the raw text. A result of 000 means only zeros were
            // typed, so it is cleared.
            texto = Configuracoes.RetornaStringControle(texto, e, true, false);
            if (texto == "000")
                texto = string.Empty;
            TxtDescAcresc.Text = texto;

            // formatar campos em qualquer lugar
            var sTpDescAcresc = TxtDescAcresc.Text.ToString();
            // Commas are stripped so the digits are re-split from scratch on every key, whatever
            // mode was in use before.
            sTpDescAcresc = sTpDescAcresc.Replace(",", "");

            // se o textbox esta com mais de 3 casas
            // inserir a virgula antes das 3 ultimas casas decim
            if (RdPorcentagem.IsChecked.GetValueOrDefault())
            {
                // Percentage mode keeps three decimals: 12345 becomes 12,345, and three digits or
                // fewer are left without a comma.
                if (sTpDescAcresc.Length > 3)
                {
                    sTpDescAcresc = sTpDescAcresc.Replace(",", "");
                    sTpDescAcresc = sTpDescAcresc.Substring(0, sTpDescAcresc.Length - 3) + "," + sTpDescAcresc.Substring(sTpDescAcresc.Length - 3);
                }
            }
            else
            {
                // se for real so podera digitar 2 casas de centavos
                if (sTpDescAcresc.Length > 2)
                {
                    sTpDescAcresc = sTpDescAcresc.Replace(",", "");

                    // Value mode keeps two decimals: 12345 becomes 123,45, and two digits or fewer
                    // stay as typed.
                    sTpDescAcresc = sTpDescAcresc.Substring(0, sTpDescAcresc.Length - 2) + "," + sTpDescAcresc.Substring(sTpDescAcresc.Length - 2);
                }
            }

            TxtDescAcresc.Text = sTpDescAcresc;
        }

        private void BtnAplicar_Click(Object sender, RoutedEventArgs e)
        {
            Calcular();
        }

        private void BtnCancelar_Click(Object sender, RoutedEventArgs e)
        {
            Fechar();
        }
    }
}
