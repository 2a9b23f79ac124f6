/*
 * Edits the quantity of one product and passes it on with a finalize flag. Registro_Preencher
 * clears the fields and keeps the id and code in control Tags. It then loads the product through
 * clProdutoService and shows its description, price, quantity 1, image and total. The quantity
 * changes through step buttons, the +/- keys, the half-and-half buttons, or typed keys that build
 * text in TxtQuantidade.Tag. Saving raises OnSelecionou and then OnFecharModal. In half-and-half
 * mode (ProdutoMeio) the finalize flag is always sent as false.
 */
using System.Windows.Controls;
using TelriZo.TerminalClient.Wpf.Code.Models;
using TelriZo.TerminalClient.Wpf.Code.Service;
using SeltaTix.Shared.Util;
using TelriZo.TerminalClient.Wpf.Code;
using System.Windows.Media.Imaging;

namespace TelriZo.TerminalClient.Wpf.Controls.Grade
{
    /// <summary>
    /// Interaction logic for GradeProdutosDetalhado.xaml
    /// </summary>
    public partial class GradeProdutosDetalhado : UserControl
    {
        public delegate void Fechar();
        /// <summary>
        /// Raised only by BtnVoltar_Click. GradeProdutos subscribes to OnFecharModal, not to this
        /// event.
        /// </summary>
        public event Fechar OnFechar;

        public delegate void FecharModal();
        public event FecharModal OnFecharModal;

        public delegate void Selecionou(int xIdProduto, string xCodigo, bool meioAMeio, bool Finalizar = true, decimal Quantidade = 1);
        public event Selecionou OnSelecionou;

        public bool Inicializado = false;
        /// <summary>
        /// Set by BtnMaisMeioMeio_Click. Cleared on load, by BtnMenosMeioMeio_Click and by
        /// BtnZerar_Click. While true, Registro_SalvarItem ignores its Finalizar argument.
        /// </summary>
        public bool ProdutoMeio = false;

        /// <summary>
        /// Registro_Localizar
        /// </summary>
        public void Registro_Localizar()
        {
        }

        /// <summary>
        /// The order of checks matters. Escape closes even when the key is already handled. Return
        /// saves only when unhandled, and F1 saves and finalizes. Add and Subtract step by one. Any
        /// other key except Return goes to decimal text entry.
        /// </summary>
        public void ManipulaTeclaForm(System.Windows.Input.KeyEventArgs xEvTecla)
        {
            if (xEvTecla.Key == System.Windows.Input.Key.Escape)
            {
                this.BrdEditaProduto.Visibility = System.Windows.Visibility.Collapsed;
                OnFecharModal?.Invoke();
            }
            else if (xEvTecla.Handled == false && xEvTecla.Key == System.Windows.Input.Key.Return)
            {
                Registro_SalvarItem(false);
            }

            else if (xEvTecla.Key == System.Windows.Input.Key.F1)
            {
                Registro_SalvarItem(true);
            }
            else if (xEvTecla.Key == System.Windows.Input.Key.Add)
            {
                Registro_CalcularValores(1);
            }
            else if (xEvTecla.Key == System.Windows.Input.Key.Subtract)
            {
                Registro_CalcularValores(-1);
            }
            else if (xEvTecla.Key != System.Windows.Input.Key.Return)
            {
                // The helper takes the text built so far (kept in Tag) and the key, and returns a
                // pair. Item1 is stored back in Tag for the next key and Item2 is displayed.
                // Unlike the step paths, this path leaves txtValorTotal as it was.
                var nomeRangeTag = Code.Configuracoes.RetornaTagTextoControleDecimal(
                        this.TxtQuantidade.Tag.ToString(), xEvTecla, Code.Configuracoes.CasasValor);
                var nomeRange = nomeRangeTag.Item1;
                var ret = nomeRangeTag.Item2;
                this.TxtQuantidade.Text = ret;
                this.TxtQuantidade.Tag = nomeRange;
            }
        }

        /// <summary>
        /// Registro_Preencher
        /// </summary>
        /// <param name="xIdProduto"></param>
        /// <param name="xCodigo"></param>
        public void Registro_Preencher(int xIdProduto, string xCodigo, bool Finalizar = true, decimal Quantidade = 1)
        {
            // Clearing runs first, so a new product never reuses the previous id, code or typed
            // quantity.
            this.Tag = this.BrdEditaProduto;
            this.Registro_LimparDados();
            this.txtIdProduto.Tag = Converte.ToInt(xIdProduto);
            this.txtCodProduto.Tag = xCodigo.ToString();
            // If the lookup reports erro == 1, the method returns early. The border below is still
            // shown, with the old description and price and an empty quantity.
            Registro_EditarProduto(xIdProduto, xCodigo);
            this.BrdEditaProduto.Visibility = System.Windows.Visibility.Visible;
            this.BrdEditaProduto.Tag = false;
        }

        private void Registro_SalvarItem(bool Finalizar)
        {
            // Reads the id and code that Registro_Preencher stored in the Tags.
            var IdProduto = Converte.ToInt(this.txtIdProduto.Tag);
            var Codigo = this.txtCodProduto.Tag.ToString();
            
            // Parsed with CasasValor decimals. After Zerar the value sent is 0, and in
            // half-and-half mode it is 0.5.
            decimal quantidade = Converte.ToDecimal(this.TxtQuantidade.Text, Code.Configuracoes.CasasValor);
            if (ProdutoMeio)
            {
                // Half-and-half items are always sent with Finalizar false, even from F1 or
                // BtnFinalizar.
                OnSelecionou?.Invoke(IdProduto, Codigo, ProdutoMeio, false, quantidade);
            }
            else
            {
                OnSelecionou?.Invoke(IdProduto, Codigo, ProdutoMeio, Finalizar, quantidade);
            }            
            // Raised after OnSelecionou, so the parent still has this editor as its Tag while
            // handling the selection. Unlike Escape and Cancel, BrdEditaProduto is not collapsed
            // here.
            OnFecharModal?.Invoke();
        }

        /// <summary>
        /// Registro_LimparDados
        /// </summary>
        private void Registro_LimparDados()
        {
            // Emptying TxtQuantidade.Tag restarts the typed-digit buffer that ManipulaTeclaForm
            // builds on.
            this.TxtQuantidade.Text = "";
            this.TxtQuantidade.Tag = "";

            this.txtIdProduto.Tag = "";
            this.txtCodProduto.Tag = "";
        }


        public GradeProdutosDetalhado()
        {
            InitializeComponent();
            Code.Configuracoes.Cor_Terminal.InicializarCores(this);
            // Stays hidden until Registro_Preencher shows it.
            this.BrdEditaProduto.Visibility = System.Windows.Visibility.Collapsed;

            this.Tag = null;
        }

        private void BtnVoltar_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Does not hide BrdEditaProduto or raise OnFecharModal.
            this.OnFechar?.Invoke();
        }

        private void UserControl_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            
        }

        private void BtnCancelar_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Hides the editing border and raises OnFecharModal, so the parent's key routing is
            // reset.
            this.BrdEditaProduto.Visibility = System.Windows.Visibility.Collapsed;
            OnFecharModal?.Invoke();
        }

        private void BtnAplicar_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Same as Return in ManipulaTeclaForm: the item is added without finalizing.
            Registro_SalvarItem(false);
        }

        private void BtnFinalizar_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Same as F1: the item is saved with Finalizar true unless ProdutoMeio is set.
            Registro_SalvarItem(true);
        }

        /// <summary>
        /// Registro_EditarProduto
        /// </summary>
        /// <param name="codigo"></param>
        private void Registro_EditarProduto(int idProduto, string codigo)
        {
            clProdutoService clProdutoService = new clProdutoService();
            // The price table comes from Code.Configuracoes.TabelaPrecos, not from the parent's
            // IdTabPreco.
            ProdutoDadosTerminal ProdutoBuscado = clProdutoService.BuscarProdutoCodigo(idProduto, codigo, Converte.ToInt(Code.Configuracoes.TabelaPrecos), out string mensagem, out int erro);

            // Only erro == 1 stops here. Any other value goes on to use ProdutoBuscado.
            if (erro == 1)
            {
                return;
            }
            this.ProdutoMeio = false;
            this.TxtDescricaoProduto.Text = ProdutoBuscado.DescricaoProduto;
            this.txtValorInicial.Text = Code.Configuracoes.RetornaValor(ProdutoBuscado.ValorUnitario, Code.Configuracoes.CasasValor);
            // The raw decimal is kept in Tag so totals multiply the unit price, not the formatted
            // text.
            this.txtValorInicial.Tag = ProdutoBuscado.ValorUnitario;
            int v = 1;
            // TxtQuantidade.Tag stays empty from Registro_LimparDados, so typing starts a new
            // number instead of appending to 1.
            this.TxtQuantidade.Text = Configuracoes.RetornaQuantidade(v);
            ExibirBotes(false);
            Registro_LocalizarImagem(codigo); 
            Registro_CalcularValorTotal();
        }

        /// <summary>
        /// Registro_LocalizarImagem
        /// </summary>
        /// <param name="xCodProduto"></param>
        private void Registro_LocalizarImagem(string xCodProduto)
        {
            // A null result collapses GrdImage, so no picture from the previous product remains.
            BitmapImage imagem = Code.Configuracoes.RetornaFotoProduto(xCodProduto.ToString());

            if (imagem != null)
            {
                this.GrdImage.Visibility = System.Windows.Visibility.Visible;
                this.imgProduto.Margin = new System.Windows.Thickness(10,0,10,0);
                this.imgProduto.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                this.imgProduto.Width = 170;
                this.imgProduto.Height = 170;
                this.imgProduto.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                
                this.imgProduto.Source = imagem;
                // Forces an immediate layout pass so the new size and visibility apply at once.
                this.UpdateLayout();
            }
            else
            {
                this.GrdImage.Visibility = System.Windows.Visibility.Collapsed;
                this.UpdateLayout();
            }
           
        }

        /// <summary>
        /// Registro_CalcularValores
        /// </summary>
        /// <param name="Valor"></param>
        private void Registro_CalcularValores(decimal Valor)
        {
            // Parsed without CasasValor, unlike the other reads. Results at or below zero become
            // 1: 3 − 5 = −2 gives 1, and 0.5 − 1 gives 1. The +/- keys still reach here in
            // half-and-half mode, so 0.5 + 1 = 1.5 with ProdutoMeio still true.
            decimal qtd = Converte.ToDecimal(this.TxtQuantidade.Text);
            qtd += Valor;
            if (qtd <= 0)
            {
                qtd = 1;
            }
            this.TxtQuantidade.Text = Configuracoes.RetornaQuantidade(qtd);
            Registro_CalcularValorTotal();
        }

        /// <summary>
        /// Registro_CalcularValorTotal
        /// </summary>
        private void Registro_CalcularValorTotal()
        {
            // Total is the unit price from txtValorInicial.Tag times the quantity text, for
            // example 12.50 × 3 = 37.50.
            decimal qtd = Converte.ToDecimal(this.TxtQuantidade.Text, Code.Configuracoes.CasasValor);

            decimal totalItem = Converte.ToDecimal(this.txtValorInicial.Tag, Code.Configuracoes.CasasValor) * qtd;

            this.txtValorTotal.Text = Code.Configuracoes.RetornaValor(totalItem);
        }

        /// <summary>
        /// ExibirBotes
        /// </summary>
        /// <param name="meio"></param>
        private void ExibirBotes(bool meio)
        {
            // In half-and-half mode only the two MeioMeio buttons are enabled. In normal mode
            // everything is enabled except BtnMenosMeioMeio, so half-and-half can only be entered,
            // not left.
            if (meio)
            {
                this.BtnMenos1.IsEnabled = false;
                this.BtnMenos5.IsEnabled = false;
                this.BtnMais1.IsEnabled = false;
                this.BtnMais5.IsEnabled = false;
                this.BtnZerar.IsEnabled = false;
                this.BtnMaisMeioMeio.IsEnabled = true;
                this.BtnMenosMeioMeio.IsEnabled = true;
            }
            else
            {
                this.BtnMenos1.IsEnabled = true;
                this.BtnMenos5.IsEnabled = true;
                this.BtnMais1.IsEnabled = true;
                this.BtnMais5.IsEnabled = true;
                this.BtnZerar.IsEnabled = true;

                this.BtnMaisMeioMeio.IsEnabled = true;
                this.BtnMenosMeioMeio.IsEnabled = false;
            }
        }

        private void BtnMenos5_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Registro_CalcularValores(-5);
        }

        private void BtnMenos1_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Registro_CalcularValores(-1);
        }

        private void BtnMais1_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Registro_CalcularValores(1);
        }

        private void BtnMais5_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Registro_CalcularValores(5);
        }

        private void BtnMenosMeioMeio_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Leaving half-and-half sets the quantity to 0, not 1. The user must step it up before
            // saving a nonzero amount.
            this.ProdutoMeio = false;
            ExibirBotes(false);
            this.TxtQuantidade.Text = Configuracoes.RetornaQuantidade(0);
            Registro_CalcularValorTotal();
        }

        private void BtnZerar_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // ExibirBotes is not called, so the buttons keep their normal-mode state, the only
            // state in which Zerar is enabled.
            this.ProdutoMeio = false;
            this.TxtQuantidade.Text = Configuracoes.RetornaQuantidade(0);
            Registro_CalcularValorTotal();
        }

        private void BtnMaisMeioMeio_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Fixes the quantity at 0.5, so the total is half the unit price, for example 20.00
            // gives 10.00.
            this.ProdutoMeio = true;
            ExibirBotes(true);
            this.TxtQuantidade.Text = Configuracoes.RetornaQuantidade(0.5m);
            Registro_CalcularValorTotal();
        }
    }
}
