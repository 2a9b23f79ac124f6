/*
 * A WPF control for finding a delivery order by its number, typed on the keyboard or on-screen
 * keys. The hosting form sends keystrokes to ManipulaTeclaForm. Enter runs the search, Escape
 * raises OnFechar, and other keys become digits. While the prompt text is shown, the text box Tag
 * is empty; otherwise it mirrors the typed digits. A search reloads the static ListFrete from the
 * internal delivery source, plus ZappLivery when enabled. On a match it raises
 * OnRegistroLocalizado with the order's id and delivery status, then OnFechar.
 */
using Zenlenex_Framework.Util;
using Zenlenex_Framework.WPF.Toolkit;
using SeltaTix.Models;
using TelriZo.TerminalClient.Wpf.Code;
using TelriZo.TerminalClient.Wpf.Code.Integracao;
using static TelriZo.TerminalClient.Wpf.Code.Integracao.FreteHelper;
using TelriZo.TerminalClient.Wpf.Code.Integracao.Modelo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Mensagem = TelriZo.TerminalClient.Wpf.Mensagem;

namespace TelriZo.TerminalClient.Wpf.Controls
{
    public partial class LocalizarPedidoDelivery : UserControl
    {
        public delegate void Fechar();
        public delegate void RegistroLocalizado(int id, StatusPedido? status);
        /// <summary>
        /// Static, so every instance shares it; each search reassigns it.
        /// </summary>
        public static List<PedidoFrete> ListFrete = new List<PedidoFrete>();

        public event Fechar OnFechar;
        public event RegistroLocalizado OnRegistroLocalizado;

        public LocalizarPedidoDelivery()
        {
            InitializeComponent();
            TxtNroPedido.GotFocus += Configuracoes.onAbrirTecladoVirtual;
            Configuracoes.Cor_Terminal.InicializarCores(this, null);
        }

        public void Registro_Limpar()
        {
            // An empty Tag marks the prompt state, so the next digit key wipes this prompt text
            // instead of appending to it.
            TxtNroPedido.Text = "Informe o n° do pedido";
            TxtNroPedido.Padding = new Thickness(0, 0, 80, 0);
            TxtNroPedido.FontSize = 25;
            TxtNroPedido.Tag = string.Empty;
            TxtNroPedido.TextWrapping = TextWrapping.NoWrap;
        }

        public void Registro_LocalizarPedido()
        {
            // A number that converts to zero is rejected before either source is queried.
            if (Converte.CInt(TxtNroPedido.Text) == 0)
            {
                Configuracoes.MostrarMensagem("Localizar Pedido", "É necessário digitar o número do pedido.", Mensagem.TpMensagem.Erro, new string[] { "OK" }, "OK", Window.GetWindow(this), true);
                return;
            }

            try
            {
                // Clear empties the previous list object. The next line then points ListFrete at
                // the list returned by the internal source, and ZappLivery orders are appended to
                // that list.
                ListFrete.Clear();
                ListFrete = DeliveryInterno.Registro_buscarPedidos().Item1;                
                if (Configuracoes.ZappLivery.UtilizaZappLivery)
                {
                    // A null ZappLivery list is replaced by an empty one, so AddRange always gets
                    // a list.
                    ListFrete.AddRange(FreteHelper.ZappLivery.Registro_buscarPedidos().Item1 ?? new List<PedidoFrete>());
                }

                // If both sources hold the same id, the first entry wins, which is the internal
                // one.
                PedidoFrete pedido = ListFrete.Where(x => x.IdPedido == TxtNroPedido.Text.ToInt()).FirstOrDefault();
                if (pedido != null)
                {
                    // The located event fires before the close event. Both run inside the try, so
                    // exceptions from their handlers also end in the generic error below.
                    OnRegistroLocalizado?.Invoke(pedido.IdPedido, pedido.StatusEntrega);
                    OnFechar?.Invoke();
                }
                else
                {
                    Configuracoes.MostrarMensagem("Localizar Pedido", "Pedido não localizado.", Mensagem.TpMensagem.Erro, new string[] { "OK" }, "OK", Window.GetWindow(this), true);
                }
            }
            catch (Exception)
            {
                Configuracoes.MostrarMensagem("Localizar Pedido", "Erro ao localizar pedido.", Mensagem.TpMensagem.Erro, new string[] { "OK" }, "OK", Window.GetWindow(this), true);
            }
        }

        public void ManipulaTeclaForm(KeyEventArgs xEvTecla)
        {
            if (xEvTecla.Key == Key.Return)
            {
                // Sender and event args are null here; the click handler does not read them.
                BtnBuscar_Click(null, null);
            }
            else if (xEvTecla.Key == Key.Escape)
            {
                OnFechar?.Invoke();
            }
            else if (xEvTecla.Key == Key.Back)
            {
                // Backspace edits the text through the helper, and the Tag is left as it was.
                TxtNroPedido.Text = Configuracoes.RetornaStringControle(TxtNroPedido.Text, xEvTecla, false);
            }
            else
            {
                // Keys other than Enter, Escape and Backspace are turned into a function string,
                // such as a digit or "←".
                string funcao = Configuracoes.RetornaStringControle(string.Empty, xEvTecla, false);
                Registro_TratarFuncaoTeclado(funcao);
            }
        }

        private void Registro_TratarFuncaoTeclado(string xFuncao)
        {
            // An empty function string, for keys with no mapping, changes nothing.
            if (xFuncao.Length == 0) return;
            // The first key after the prompt clears the prompt text before appending.
            if (string.IsNullOrEmpty(Converte.CString(TxtNroPedido.Tag))) TxtNroPedido.Text = "";
            switch (xFuncao.ToUpper())
            {
                case "0": TxtNroPedido.Text += "0"; break;
                case "1": TxtNroPedido.Text += "1"; break;
                case "2": TxtNroPedido.Text += "2"; break;
                case "3": TxtNroPedido.Text += "3"; break;
                case "4": TxtNroPedido.Text += "4"; break;
                case "5": TxtNroPedido.Text += "5"; break;
                case "6": TxtNroPedido.Text += "6"; break;
                case "7": TxtNroPedido.Text += "7"; break;
                case "8": TxtNroPedido.Text += "8"; break;
                case "9": TxtNroPedido.Text += "9"; break;
                // Removes the last character. For "12" the result is "1", and removing "1" leaves
                // empty text, which restores the prompt below.
                case "←":
                    if (TxtNroPedido.Text.Length > 0)
                        TxtNroPedido.Text = TxtNroPedido.Text.Substring(0, TxtNroPedido.Text.Length - 1);
                    break;
            }

            if (string.IsNullOrEmpty(TxtNroPedido.Text))
            {
                // Same reset as Registro_Limpar.
                TxtNroPedido.Text = "Informe o n° do pedido";
                TxtNroPedido.Padding = new Thickness(0, 0, 80, 0);
                TxtNroPedido.FontSize = 25;
                TxtNroPedido.Tag = string.Empty;
                TxtNroPedido.TextWrapping = TextWrapping.NoWrap;
            }
            else
            {
                TxtNroPedido.Tag = TxtNroPedido.Text;
                TxtNroPedido.Padding = new Thickness(0, 0, 80, 0);
                TxtNroPedido.TextWrapping = TextWrapping.NoWrap;
                TxtNroPedido.FontSize = 45;
                // MaxLength only limits text typed into the box. The appends above set Text
                // directly.
                TxtNroPedido.MaxLength = 3;
            }
        }

        #region Eventos
        private void BtnVoltar_Click(object sender, RoutedEventArgs e)
        {
            // Closes without raising OnRegistroLocalizado.
            OnFechar?.Invoke();
        }

        private void BtnBuscar_Click(object sender, RoutedEventArgs e)
        {
            Registro_LocalizarPedido();
        }
        #endregion
    }
}
