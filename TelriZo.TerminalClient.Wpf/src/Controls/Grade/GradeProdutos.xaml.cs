/*
 * Shows a product grid and a detail editor as two children and routes selections and keys between
 * them. A pick in GradeProdutosInicial1 fills and shows GradeProdutoDetalhado. That editor's
 * selection is forwarded unchanged through OnSelecionou. Tag records which child is active, and
 * KeyDownExecute sends each key to that child. Closing the editor's modal makes the grid active
 * again. Escape on the grid, or the back button, raises onRegistro_SairTela and then clears
 * DadosProc.
 */
using System.Windows.Controls;
using System.Xml.Linq;
using SeltaTix.Shared.Util;
using System.Windows;
using SeltaTix.Code;

namespace TelriZo.TerminalClient.Wpf.Controls.Grade
{
    /// <summary>
    /// Interaction logic for GradeProdutos.xaml
    /// </summary>
    public partial class GradeProdutos : UserControl, Code.Models.IKeyDownService
    {
        /// <summary>
        /// The parameters match GradeProdutosDetalhado.Selecionou, so
        /// GradeProdutoDetalhado_OnSelecionou can pass every value straight through.
        /// </summary>
        public delegate void Selecionou(int xIdProduto, string xCodigo, bool meio, bool Finalizar, decimal Quantidade);
        public delegate void Registro_SairTela();

        public event Selecionou OnSelecionou;
        public event Registro_SairTela onRegistro_SairTela;
        public bool Inicializado = false;
        /// <summary>
        /// Has no storage of its own: it reads and writes the value held by GradeProdutosInicial1.
        /// </summary>
        public int IdTabPreco
        {
            get { return GradeProdutosInicial1.IdTabPreco; }
            set { GradeProdutosInicial1.IdTabPreco = value; }
        }

        /// <summary>
        /// Registro_Localizar
        /// </summary>
        public void Registro_Localizar()
        {
            this.GradeProdutosInicial1.Registro_LocalizarEsquerda();
            // Assigns the reference after the left-side search. A later reassignment of
            // this.DadosProc, such as the null set on exit, is not seen by the child.
            this.GradeProdutosInicial1.DadosProc = this.DadosProc;
        }

        /// <summary>
        /// With GradeInicial false nothing changes, not even Tag, so key routing stays where it
        /// was.
        /// </summary>
        public void Show(bool GradeInicial = true)
        {
            if(GradeInicial)
            {
                this.GradeProdutosInicial1.Visibility = System.Windows.Visibility.Visible;
                this.GradeProdutosInicial1.RecarregarFavoritosNaTela();
                this.Tag = GradeProdutosInicial1;
            }
        }

        public XElement DadosProc;

        // incluir itens na tela
        private void GradeProdutosInicial1_OnSelecionou(int xIdProduto, string xCodigo)
        {
            // Fills the editor before showing it. Setting Tag to the editor sends the next keys to
            // its ManipulaTeclaForm. The grid is not collapsed here.
            this.GradeProdutoDetalhado.Registro_Preencher(xIdProduto, xCodigo);
            this.GradeProdutoDetalhado.Visibility = System.Windows.Visibility.Visible;
            this.Tag = GradeProdutoDetalhado;
        } 

        /// <summary>
        /// Registro_ExibirDetalhado
        /// </summary>
        private void Registro_ExibirDetalhado()
        {
        }

        public GradeProdutos()
        {
            InitializeComponent();
            Code.Configuracoes.Cor_Terminal.InicializarCores(this);
            this.GradeProdutosInicial1.Container = true;

            this.ImgVoltar.Loaded += Code.Configuracoes.Cor_Terminal.ImageTerciaria_Loaded;
            this.GradeProdutosInicial1.OnSelecionou += GradeProdutosInicial1_OnSelecionou;
            this.GradeProdutosInicial1.DadosProc = this.DadosProc;
            this.GradeProdutosInicial1.Controle = this.GridItens;
            this.GradeProdutoDetalhado.OnFecharModal += GradeProdutoDetalhado_OnFecharModal;
            this.GradeProdutoDetalhado.OnSelecionou += GradeProdutoDetalhado_OnSelecionou;
            
        }

        /// <summary>
        /// The defaults only apply to direct calls, since the editor always passes all five values.
        /// </summary>
        private void GradeProdutoDetalhado_OnSelecionou(int xIdProduto, string xCodigo, bool meio, bool Finalizar = true, decimal Quantidade = 1)
        {
            OnSelecionou?.Invoke(xIdProduto, xCodigo, meio, Finalizar, Quantidade);
        }

        private void GradeProdutoDetalhado_OnFecharModal()
        {
            this.GradeProdutosInicial1.Visibility = System.Windows.Visibility.Visible;
            this.GradeProdutoDetalhado.Visibility = System.Windows.Visibility.Collapsed;
            // Restores Tag so Escape once more reaches the exit branch in KeyDownExecute.
            this.Tag = GradeProdutosInicial1;
        }

        private void BtnVoltar_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.onRegistro_SairTela?.Invoke();
            // Cleared after the event, so handlers of onRegistro_SairTela still see the current
            // DadosProc.
            this.DadosProc = null;

        }

        private void UserControl_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
           
        }

        /// <summary>
        /// If Tag is neither child, for example before Show has run, the key is ignored.
        /// </summary>
        public void KeyDownExecute(System.Windows.Input.KeyEventArgs e)
        {
            if (this.Tag == this.GradeProdutosInicial1)
            {
                // The grid gets the first chance at the key. Escape only closes this screen when
                // the grid left e.Handled false.
                this.GradeProdutosInicial1.ManipulaTeclaForm(e);
                // Tela Inicial
                if (e.Handled == false)
                {
                    // Fechar Tela atual
                    if (e.Key == System.Windows.Input.Key.Escape)
                    {
                        this.onRegistro_SairTela?.Invoke();
                        this.DadosProc = null;
                    }
                } 
                
            } 
            else if (this.Tag == this.GradeProdutoDetalhado)
            {
                this.GradeProdutoDetalhado.ManipulaTeclaForm(e);
            }
        }
    }
}
