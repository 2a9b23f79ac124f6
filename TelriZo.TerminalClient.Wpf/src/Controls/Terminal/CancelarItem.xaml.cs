/*
 * Lets the operator cancel all or part of an order item. The host fills the fields with
 * Inicializar, and the operator then changes the partial quantity with the step buttons or with
 * keys routed to KeyDownExecute. Confirming checks the quantities first and only then raises
 * ConfirmarCancelamento with the item id and quantity. Closing is reported through FecharTela, and
 * Finalizar clears every field before raising it. Quantities are always formatted with
 * Configuracoes.CasasQtde decimal places, and failures in the public entry points are caught and
 * then shown, logged, or both.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using TelriZo.TerminalClient.Wpf.Code;
using TelriZo.TerminalClient.Wpf.Code.Models;
using System.Windows.Input;

namespace TelriZo.TerminalClient.Wpf.Controls.Terminal
{
    public partial class CancelarItem : UserControl, IKeyDownService
    {
        /// <summary>
        /// Raised when the screen should close: by the cancel button, by the Escape key, or at the
        /// end of Finalizar.
        /// </summary>
        public event OnFecharTela FecharTela;

        /// <summary>
        /// Raised with the item id and the partial quantity only after Registro_TratarConfirmar's
        /// checks pass. Raising it neither clears nor closes the control.
        /// </summary>
        public event OnConfirmarCancelamento ConfirmarCancelamento;

        public CancelarItem()
        {
            InitializeComponent();
            // Runs after InitializeComponent so the named elements exist when the terminal colours
            // are applied.
            Configuracoes.Cor_Terminal.InicializarCores(this);
        }

        public void Inicializar(int xIdItem, String xDescProduto, decimal xQuantidade)
        {
            try
            {
                TxtIdItem.Text = xIdItem.ToString();
                TxtDescricaoProduto.Text = xDescProduto;
                // Current and partial both start at the full quantity, so confirming without
                // changes cancels the whole item. With CasasQtde set to 3, a quantity of 2 is
                // shown as 2.000, using the culture's decimal separator.
                TxtQuantidadeAtual.Text = xQuantidade.ToString("F" + Configuracoes.CasasQtde);
                TxtQuantidadeParcial.Text = xQuantidade.ToString("F" + Configuracoes.CasasQtde);
            }
            catch (Exception erro) 
            { 
                Configuracoes.MostrarMensagem("Cancelar item", "Não é possivel inicializar a sua solicitação. Motivo: " + erro.Message + ".", Mensagem.TpMensagem.Erro);
                SeltaTix.Shared.Util.Log.SalvarLogDia("CancelamentoItem", "Erro ao inicializar o control de cancelamento. Motivo: " + erro.Message);
            }
        }

        public void Finalizar()
        {
            try
            {
                // The fields are cleared before FecharTela fires so a reused control never shows
                // the previous item.
                Registro_Limpar();
                Registro_Fechar();
            }
            catch (Exception erro) 
            {
                Configuracoes.MostrarMensagem("Cancelar item", "Não é possivel finalizar a sua solicitação. Motivo: " + erro.Message + ".", Mensagem.TpMensagem.Erro);
                SeltaTix.Shared.Util.Log.SalvarLogDia("CancelamentoItem", "Erro ao finalizar o control de cancelamento. Motivo: " + erro.Message);
            }
        }

        // tratar entrada do usuario no formulario
        private void Registro_TratarEntradaUsuario(KeyEventArgs xEvTecla)
        {
            // The helper applies the key press to the current text and returns a pair. Both parts
            // are written back, so the box keeps the edited decimal text and its matching tag.
            var sInformacao = Configuracoes.RetornaTagTextoControleDecimal(TxtQuantidadeParcial.Text.ToString(),
                xEvTecla,
                Configuracoes.CasasQtde);

            var tag = sInformacao.Item1;
            var txt = sInformacao.Item2;

            TxtQuantidadeParcial.Text = txt;
            TxtQuantidadeParcial.Tag = tag;
        }

        private void UserControl_SizeChanged(Object sender, SizeChangedEventArgs e)
        {

        }

        private void Registro_TratarQuantidade(decimal xValor)
        {
            var quantidade = SeltaTix.Shared.Util.Converte.ToDecimal(TxtQuantidadeParcial.Text);
            quantidade += xValor;

            // The quantity never goes below one. For example, with 2 shown, pressing minus five
            // gives -3, which is reset to 1.
            if (quantidade <= 0)
                quantidade = 1;

            TxtQuantidadeParcial.Text = quantidade.ToString(string.Format("F{0}", Configuracoes.CasasQtde));
        }

        private void Registro_TratarConfirmar()
        {
            try
            {
                var idItem = SeltaTix.Shared.Util.Converte.ToInt(TxtIdItem.Text);
                // Both quantities are parsed with the same number of decimal places so the
                // comparison below is like for like.
                var quantidade1 = SeltaTix.Shared.Util.Converte.ToDecimal(TxtQuantidadeParcial.Text, Configuracoes.CasasQtde);
                var quantidade2 = SeltaTix.Shared.Util.Converte.ToDecimal(TxtQuantidadeAtual.Text, Configuracoes.CasasQtde);
                string produto = TxtDescricaoProduto.Text.ToString();

                // A partial quantity above the current one is rejected, for example 5 against 3.
                if (quantidade1 > quantidade2)
                    throw new Exception("Quantidade parcial maior que a atual.");

                // Items whose description contains ½ can only be cancelled in full, so any partial
                // quantity is refused.
                if (produto.Contains("½"))
                    if(quantidade1 != quantidade2)
                        throw new Exception("Itens meio a meio só serão cancelados por completo.");

                Registro_Confirmar(idItem, quantidade1);
            }
            catch (Exception erro)
            {
                // Every validation failure ends here. The event is not raised and the screen stays
                // open for correction.
                Configuracoes.MostrarMensagem("Cancelar item", "Não é possivel cancelar o item. Motivo: " + erro.Message, Mensagem.TpMensagem.Erro);
            }
        }

        private void Registro_Confirmar(int xIdItem, decimal xQuantidade)
        {
            ConfirmarCancelamento?.Invoke(xIdItem, xQuantidade);
        }

        private void Registro_Limpar()
        {
            TxtIdItem.Text = string.Empty;
            TxtQuantidadeAtual.Text = string.Empty;
            TxtQuantidadeParcial.Text = string.Empty;
            TxtDescricaoProduto.Text = string.Empty;
        }

        private void Registro_Fechar()
        {
            FecharTela?.Invoke();
        }

        private void BtnMenosCinco_Click(Object sender, RoutedEventArgs e)
        {
            Registro_TratarQuantidade(-5);
        }

        private void BtnMenosUm_Click(Object sender, RoutedEventArgs e)
        {
            Registro_TratarQuantidade(-1);
        }

        private void BtnMaisUm_Click(Object sender, RoutedEventArgs e)
        {
            Registro_TratarQuantidade(1);
        }

        private void BtnMaisCinco_Click(Object sender, RoutedEventArgs e)
        {
            Registro_TratarQuantidade(5);
        }

        private void BtnCancelar_Click(Object sender, RoutedEventArgs e)
        {
            Registro_Fechar();
        }

        private void BtnConfirmar_Click(Object sender, RoutedEventArgs e)
        {
            Registro_TratarConfirmar();
        }

        public void KeyDownExecute(KeyEventArgs e)
        {
            try
            {
                // Return and F1 both confirm, and the keypad plus and minus keys step by one. Any
                // other key goes to decimal entry. Exceptions here are only logged and never
                // shown.
                if (e.Key == Key.Escape)
                    Registro_Fechar();
                else if (e.Key == Key.Return)
                    Registro_TratarConfirmar();
                else if (e.Key == Key.F1)
                    Registro_TratarConfirmar();
                else if (e.Key == Key.Add)
                    Registro_TratarQuantidade(1);
                else if (e.Key == Key.Subtract)
                    Registro_TratarQuantidade(-1);
                else if (e.Key != Key.Return)
                    Registro_TratarEntradaUsuario(e);
            }
            catch (Exception erro)
            {
                SeltaTix.Shared.Util.Log.SalvarLogDia("CancelamentoItem", "ManipulaTeclaForm. Motivo: " + erro.Message);
            }
        }

        public delegate void OnFecharTela();

        public delegate void OnConfirmarCancelamento(int xIdItem, decimal xQuantidade);
    }
}
