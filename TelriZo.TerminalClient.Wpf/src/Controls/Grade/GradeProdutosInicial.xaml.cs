/*
 * Drives a WPF product browser with two panels built in code: a left strip of category or
 * subcategory buttons and a right grid of product cards. A background thread started by the
 * constructor loads favorites, categories and subcategories through clProdutoService.
 * Registro_LocalizarEsquerda then runs on the UI thread: it builds the left buttons, calls
 * Registro_LocalizarDetalhe to fill the cards and calls Registro_RedimensionarTela to lay both
 * out. The selection lives in CategoriaSel, SubcategoriaSel and TpVisualizacaoEsq, and click and
 * key handlers change those fields and rerun Registro_LocalizarEsquerda. GridGrade.Tag records
 * which panel owns keyboard focus and each panel's Tag records its focused button, which
 * ManipulaTeclaForm reads for arrow, Tab, Return and Escape keys. A 100 ms timer redoes the layout
 * two seconds after the last width change, and the host hears OnSelecionou when a product is
 * picked and OnTrocarFoco when focus should leave the grid.
 */
using Zenlenex_AccessControl.Code;
using Zenlenex_Framework.WPF.Toolkit;
using TelriZo.TerminalClient.Wpf.Code;
using TelriZo.TerminalClient.Wpf.Style;
using TelriZo.TerminalClient.Wpf.Code.Models;
using TelriZo.TerminalClient.Wpf.Code.Models.Produtos;
using TelriZo.TerminalClient.Wpf.Code.Service;
using SeltaTix.Shared.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using static SeltaTix.Shared.Util.Funcoes;

namespace TelriZo.TerminalClient.Wpf.Controls.Grade
{
    /// <summary>
    /// Lógica interna para GradeProdutosInicial.xaml
    /// </summary>
    public partial class GradeProdutosInicial : UserControl {
   
        #region Variáveis

        /// <summary>
        /// Controle que deverá ser usado para Separar
        /// a Grade de Produtos. Obs: Deve ser inserido
        /// na Rotina ControlColocar
        /// </summary>
        public Grid Controle { get; set; } = new Grid();

        /// <summary>
        /// Maps each category description to a hue offset for the coloured side stripe on left
        /// buttons and product cards. Registro_PreencherTabelas fills it in steps of 35, and it is
        /// read with the indexer, so a description missing from the map throws KeyNotFoundException
        /// while buttons or cards are drawn.
        /// </summary>
        private Dictionary<string, int> dicCategoriaCor = new Dictionary<string, int>();

        // Controle Auxiliares
        private List<CategoriasTerminal> tbCategorias;
        /// <summary>
        /// Subcategory rows, matched by DescricaoCategoria in Registro_LocalizarEsquerda to list
        /// the children of the selected category. Registro_PreencherFavoritos adds a Favoritos
        /// entry so the favorites category has a child of its own.
        /// </summary>
        private List<SubCategoriaTerminal> tbSubcategorias;
        /// <summary>
        /// Products filtered locally by Registro_LocalizarDetalhe before service results are
        /// appended. Registro_PreencherTabelas points it at the same list object as tbFavoritos.
        /// </summary>
        private List<ProdutoDadosTerminal> tbProdutos;
        /// <summary>
        /// Sentinel description for the favorites category and subcategory. It is compared by plain
        /// equality throughout, and Registro_RetornaDetalheImg turns it into the visible label
        /// Favoritos.
        /// </summary>
        private const string descFavoritos = "\0[Favoritos]";
        /// <summary>
        /// Currently selected category description. It starts on the favorites sentinel, and an
        /// empty value means Registro_LocalizarDetalhe applies no category filter.
        /// </summary>
        private string CategoriaSel = "\0[Favoritos]";
        /// <summary>
        /// Currently selected subcategory description. Empty means every product of the category is
        /// shown; a non-empty value switches the card title to that subcategory's visible name.
        /// </summary>
        private string SubcategoriaSel = string.Empty;
        /// <summary>
        /// Favorite products as last read from clProdutoService.Favoritos. Its CodigoProduto values
        /// decide which heart image each card shows and which way BtnFavoritar_Click toggles.
        /// </summary>
        private List<ProdutoDadosTerminal> tbFavoritos;
        /// <summary>
        /// Sentinel for the back entry inserted at the top of a subcategory list. Clicking it
        /// returns to the favorites view through BtnCancelarCategoria_Click.
        /// </summary>
        private const string descVoltar = "\0[Voltar]";
        /// <summary>
        /// When true, the panel backgrounds become transparent and WidthControle falls back to the
        /// full screen width. Escape at the top level may also be passed on to the host.
        /// </summary>
        public bool Container { get; set; }

        public bool Inicializado = false;
        /// <summary>
        /// Width threshold in pixels. Above it the panels sit side by side and below it they stack.
        /// Registro_OrganizarGrid also uses it as the card width when no product photos are shown.
        /// </summary>
        private const int widthMin = 200;
        const int widthMinItens = 1000;

        /// <summary>
        /// Set by Registro_LocalizarDetalhe when at least one product photo was found.
        /// Registro_OrganizarGrid then sizes columns for 150-pixel cards instead of widthMin.
        /// </summary>
        public bool MostrandoImagens = false;
        public XElement DadosProc;

        /// <summary>
        /// Scratch references reassigned by every RetornaGridReg_Produtos call. Each returned
        /// button keeps its own children, so these fields only point at the card built most
        /// recently.
        /// </summary>
        Button sfButton;
        Grid grdProd;
        TextBlock txtIdProd, txtCodProd, txtCod, txtDesc, txtVUn, txtUnidade, txtDescLocal;

        /// <summary>
        /// Which list the left panel shows: 0 for categories, 1 for the subcategories of
        /// CategoriaSel. Registro_LocalizarEsquerda compares the old and new values to decide
        /// whether to reuse buttons and restore the scroll offset.
        /// </summary>
        private int TpVisualizacaoEsq;

        /// <summary>
        /// Time of the last width change, read by Xt_Tick. Starting one day in the past makes the
        /// first tick redo the layout at once.
        /// </summary>
        DateTime xUltimaAlteracao = DateTime.Now.AddDays(-1);

        #endregion Variáveis

        #region Classes Setup

        /// <summary>
        /// Raised by sfButtonProd_Click with the id and code read from the hidden text blocks of
        /// the chosen card.
        /// </summary>
        public delegate void Selecionou(int xIdProduto, string xCodigo);
        public event Selecionou OnSelecionou;

        #endregion Classes Setup

        #region Carregamento

        /// <summary>
        /// Retorna em DataTable os Produtos Favoritos
        /// da Grade de Produtos.
        /// </summary>
        /// <returns>
        /// Tabela em DataTable com os Favoritos.
        /// </returns>
        private DataTable GetFavoritos()
        {
            // Reads ProdFavoritos.xml from the application directory and returns its first table.
            // When the file is absent, it writes and returns a one-column table holding a single
            // codProduto row. When reading or writing throws, it returns that same one-row table
            // without touching the file.
            DataTable retorno;

            try {
                if (File.Exists(Path.Combine(Funcoes.CurrentDirectory, "ProdFavoritos.xml"))) {
                    var ds = new DataSet("ds");

                    ds.ReadXml(Path.Combine(Funcoes.CurrentDirectory, "ProdFavoritos.xml"));
                    retorno = ds.Tables[0];
                } else {
                    var dt = new DataTable("tbProdutos");

                    dt.Columns.Add("codProduto");
                    dt.Rows.Add(new[] { "DEFAULT_ZENLENEX" });
                    dt.WriteXml(Path.Combine(Funcoes.CurrentDirectory, "ProdFavoritos.xml"));
                    
                    retorno = dt;
                }
            }
            catch { 
                var dt = new DataTable("tbProdutos");
                
                dt.Columns.Add("codProduto");
                dt.Rows.Add(new[] { "DEFAULT_ZENLENEX" });

                retorno = dt;
            }

            return retorno;
        }
        
        /// <summary>
        /// Adiciona um produto à lista de Favoritos.
        /// </summary>
        /// <param name="xCodigo"></param>
        private void AdicionarProduto(string xCodigo) {
            // Stores the code as a favorite for IdTabPreco, reloads tbFavoritos from the service's
            // static list, and makes sure the favorites category rows still exist. Any exception
            // is swallowed here.
            try {
                clProdutoService serv = new clProdutoService();

                serv.AdicionarFavorito(xCodigo, this.IdTabPreco);

                tbFavoritos = clProdutoService.Favoritos;
                Registro_PreencherFavoritos();
            }
            catch { }
        }
        
        /// <summary>
        /// Remove um produto à lista de Favoritos.
        /// </summary>
        /// <param name="xCodigo"></param>
        private void RemoverProduto(string xCodigo)
        {
            // Mirror of AdicionarProduto: it removes the favorite, rereads
            // clProdutoService.Favoritos and reapplies the favorites entries. Exceptions are
            // swallowed.
            try {
                clProdutoService serv = new clProdutoService();

                serv.RemoverFavorito(xCodigo, this.IdTabPreco);

                tbFavoritos = clProdutoService.Favoritos;
                Registro_PreencherFavoritos();
            }
            catch { }
        }

        /// <summary>
        /// Refreshes tbFavoritos from the service, but redraws the cards and layout only when the
        /// favorites view is on screen. Cards of other categories are left as they are.
        /// </summary>
        public void RecarregarFavoritosNaTela() {

            tbFavoritos = clProdutoService.Favoritos;

            if (this.CategoriaSel == descFavoritos)
            {
                Registro_LocalizarDetalhe();
                this.Registro_RedimensionarTela();
            }

        }

        /// <summary>
        /// Passed to clProdutoService whenever favorites are loaded, added or removed.
        /// </summary>
        public int IdTabPreco { get; set; }

        #endregion Carregamento
        #region Layouts

        /// <summary>
        /// Executa as modificações na tela,
        /// fazendo que ela seja alterada de acordo
        /// com o layout selecionado.
        /// </summary>
        public void Registro_RedimensionarTela() {
            Log.SalvarLog("GradeRed", DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - Inicio");

            // UpdateLayout runs first so that Controle.ActualWidth, read through WidthControle,
            // reflects the current size before a placement is chosen.
            this.UpdateLayout();
          
            // Wide mode puts the left and detail panels in columns 0 and 1, each spanning both
            // rows. Narrow mode stacks them in rows 0 and 1, each spanning both columns. For
            // example, WidthControle 900 gives side by side and 180 gives stacked.
            if (WidthControle > widthMin)
            {
                Grid.SetRowSpan(GridEsquerda, 2);
                Grid.SetRowSpan(GridDetalhe, 2);
                Grid.SetRow(GridEsquerda, 0);
                Grid.SetRow(GridDetalhe, 0);
                Grid.SetColumn(GridEsquerda, 0);
                Grid.SetColumn(GridDetalhe, 1);
                Grid.SetColumnSpan(GridEsquerda, 1);
                Grid.SetColumnSpan(GridDetalhe, 1);
            } else {
                Grid.SetRowSpan(GridEsquerda, 1);
                Grid.SetRowSpan(GridDetalhe, 1);
                Grid.SetRow(GridEsquerda, 0);
                Grid.SetRow(GridDetalhe, 1);
                Grid.SetColumn(GridEsquerda, 0);
                Grid.SetColumn(GridDetalhe, 0);
                Grid.SetColumnSpan(GridEsquerda, 2);
                Grid.SetColumnSpan(GridDetalhe, 2);
            }
      
            Log.SalvarLog("GradeRed", DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - 1");

            // In container mode, both outer borders and their inner Border children are made
            // transparent. The cast requires each panel's Child to be a Border.
            if (this.Container) {
                this.GridEsquerda.Background = new SolidColorBrush(Colors.Transparent);
                ((Border)this.GridEsquerda.Child).Background = new SolidColorBrush(Colors.Transparent);

                this.GridDetalhe.Background = new SolidColorBrush(Colors.Transparent);
                ((Border)this.GridDetalhe.Child).Background = new SolidColorBrush(Colors.Transparent);
            }
          
            Log.SalvarLog("GradeRed", DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - 2");
            // GridEsquerda.Tag caches the last mode as 0 (wide) or 1 (narrow), so the rebuild
            // below runs only when the mode flips. Registro_LocalizarEsquerda and the constructor
            // store 9, which matches neither value, to force one rebuild.
            if (Converte.ToInt(WidthControle < widthMin) != Converte.ToInt(GridEsquerda.Tag)) {
                GridEsquerda.Tag = Converte.ToInt(WidthControle < widthMin);
                // Narrow mode turns the category list into a horizontal strip scrolled sideways
                // and hides the detail title. It rounds the strip's top-right corner and the
                // detail panel's bottom-right corner, with inner borders at 19 against the outer
                // 20.
                if (WidthControle < widthMin) {
                    ScrollEsquerda.HorizontalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Hidden;
                    ScrollEsquerda.VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Disabled;
                    BrdTituloDetalhe.Visibility = Visibility.Collapsed;

                    GridEsquerda.CornerRadius = new CornerRadius(0, 20, 0, 0);
                    ((Border)this.GridEsquerda.Child).CornerRadius = new CornerRadius(0, 19, 0, 0);
                    GridEsquerda.Margin = new Thickness(0, 0, 0, 10);

                    GridDetalhe.CornerRadius = new CornerRadius(0, 0, 20, 0);
                    ((Border)this.GridDetalhe.Child).CornerRadius = new CornerRadius(0, 0, 19, 0);
                    GridDetalhe.Margin = new Thickness(0, 0, 0, 20);
                } else {
                    BrdTituloDetalhe.Visibility = Visibility.Visible;
                    ScrollEsquerda.HorizontalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Disabled;
                    ScrollEsquerda.VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Hidden;

                    GridEsquerda.CornerRadius = new CornerRadius(0, 0, 0, 20);
                    ((Border)this.GridEsquerda.Child).CornerRadius = new CornerRadius(0, 0, 0, 19);
                    GridEsquerda.Margin = new Thickness(0, 0, 0, 20);

                    GridDetalhe.CornerRadius = new CornerRadius(0, 20, 0, 0);
                    ((Border)this.GridDetalhe.Child).CornerRadius = new CornerRadius(0, 19, 0, 0);
                    GridDetalhe.Margin = new Thickness(2, 0, 0, 20);
                }

                // Definitions are rebuilt from scratch. In wide mode each button gets its own row
                // in column 0; in narrow mode each gets its own fixed 150-pixel column in row 0.
                // With 6 buttons that is either 6 rows or 6 columns totalling 900 px.
                this.GridScrollEsquerda.RowDefinitions.Clear();
                this.GridScrollEsquerda.ColumnDefinitions.Clear();

                Log.SalvarLog("GradeRed", DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - 3");

                foreach (UIElement item in this.GridScrollEsquerda.Children) {
                    if (WidthControle > widthMin) {
                        RowDefinition NewRow = new RowDefinition();

                        this.GridScrollEsquerda.RowDefinitions.Add(NewRow);
                        Grid.SetRow(item, GridScrollEsquerda.RowDefinitions.Count - 1);
                        Grid.SetColumn(item, 0);
                    } else {
                        ColumnDefinition NewCol = new ColumnDefinition();

                        NewCol.Width = new GridLength(150, GridUnitType.Pixel);

                        this.GridScrollEsquerda.ColumnDefinitions.Add(NewCol);
                        Grid.SetColumn(item, GridScrollEsquerda.ColumnDefinitions.Count - 1);
                        Grid.SetRow(item, 0);
                    }
                }
           
                Log.SalvarLog("GradeRed", DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - 4");
              
                // A final star column lets wide-mode buttons stretch to the panel width. In narrow
                // mode one added row holds the whole strip.
                if (WidthControle > widthMin) {
                    ColumnDefinition NewCol = new ColumnDefinition();

                    NewCol.Width = new GridLength(1, GridUnitType.Star);

                    this.GridScrollEsquerda.ColumnDefinitions.Add(NewCol);
                } else {
                    RowDefinition NewRow = new RowDefinition();

                    this.GridScrollEsquerda.RowDefinitions.Add(NewRow);
                }

                Log.SalvarLog("GradeRed", DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - 5");
            }

            Log.SalvarLog("GradeRed", DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - 6");
            // The card grid is recalculated on every call, not only when the mode flips.
            this.Registro_OrganizarGrid();
        }

        #endregion Layouts

        #region Registro

        /// <summary>
        /// Disparado quando o foco deve sair da grade
        /// de produtos para outro controle.
        /// </summary>
        public event TrocarFoco OnTrocarFoco;
        /// <summary>
        /// Handlers move focus to a control outside this grid. When nobody subscribes, Tab and
        /// arrow keys cycle focus between the two panels instead.
        /// </summary>
        public delegate void TrocarFoco();

        /// <summary>
        /// Coloca o foco no último registro de detalhe
        /// selecionado pela grade.
        /// </summary>
        public void Registro_AdicionarFoco() {
            // Nothing is focused when the panel is empty or shows only the BrdSemCad placeholder.
            // Otherwise, when no focused button is remembered, the first child becomes the focused
            // button.
            if (GridGrade.Tag == GridScrollRegDetalhe)
            {
                if (GridScrollRegDetalhe.Children.Count == 0)
                {
                    return;
                }

                if ((GridScrollRegDetalhe.Children[0] as Button).Name == "BrdSemCad")
                {
                    return;
                }

                if (!(GridScrollRegDetalhe.Tag is Button))
                {
                    GridScrollRegDetalhe.Tag = GridScrollRegDetalhe.Children[0] as Button;
                }

                Configuracoes.Grid_Terminal.AdicionaFocusRegistro(ScrollRegDetalhe, GridScrollRegDetalhe, GridScrollRegDetalhe.Tag as Button, true, this);
            }
            else if (GridGrade.Tag == GridScrollEsquerda)
            {
                if (GridScrollEsquerda.Children.Count == 0)
                {
                    return;
                }

                if ((GridScrollEsquerda.Children[0] as Button).Name == "BrdSemCad")
                {
                    return;
                }

                if (!(GridScrollEsquerda.Tag is Button))
                {
                    GridScrollEsquerda.Tag = GridScrollEsquerda.Children[0] as Button;
                }

                Configuracoes.Grid_Terminal.AdicionaFocusRegistro(ScrollEsquerda, GridScrollEsquerda, GridScrollEsquerda.Tag as Button, true, this);
            }

        }

        /// <summary>
        /// Retira o foco de todos os registros, inclusive,
        /// "desclicando" os que estavam clicados.
        /// </summary>
        public void Registro_RetirarFoco() {

            // Clears the visual focus from both panels' remembered buttons. It does not change
            // GridGrade.Tag, so callers set that first and then call Registro_AdicionarFoco.
            Configuracoes.Grid_Terminal.RetiraFocusRegistro((Button)GridScrollRegDetalhe.Tag);
            Configuracoes.Grid_Terminal.RetiraFocusRegistro((Button)GridScrollEsquerda.Tag);

        }

    
        /// <summary>
        /// Only points GridGrade.Tag back at the left panel. No visual focus is applied until
        /// Registro_AdicionarFoco runs.
        /// </summary>
        public void Registro_ResetarFocoTela()
        {
            GridGrade.Tag = GridScrollEsquerda;
        }

        /// <summary>
        /// Localiza os registros da grade esquerda.
        /// </summary>
        public bool Registro_LocalizarEsquerda() {
            // Loads the tables synchronously when categories have not arrived from the background
            // load yet, or when loading left the list empty.
            if (tbCategorias == null || tbCategorias.Count == 0) {
                this.Registro_PreencherTabelas();
            }

            bool retorno = false;
            // DisableProcessing suspends the dispatcher for the whole rebuild, so layout and
            // rendering wait until the using block ends. The saved scroll offset and the previous
            // view level in tipoBanco are compared after the buttons are rebuilt.
            using (var disable = this.Dispatcher.DisableProcessing()) {
                try {
                    double xScrolledPos = this.ScrollEsquerda.VerticalOffset;
                    int tipoBanco = TpVisualizacaoEsq;

                    Log.SalvarLog("GradeEsq", DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - 1");
                    this.TxtImgCategoria.Visibility = Visibility.Collapsed;
                    this.TxtTituloCategoria.Visibility = Visibility.Visible;
                    this.TxtTituloCategoria.Text = "Categorias";

                    Log.SalvarLog("GradeEsq", DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - 4");

                    // With no category data, both panels get a placeholder message and the layout
                    // is redone. The method then returns true without touching the selection.
                    if (this.tbCategorias == null) {
                        this.Registro_LimparGridEsquerda("Localizando...");
                        this.Registro_LimparGridDireita("Aguarde o Carregamento dos Produtos");
                        this.Registro_RedimensionarTela();

                        return true;
                    } else if (this.tbCategorias.Count == 0) {
                        this.Registro_LimparGridEsquerda("Não Localizado");
                        this.Registro_LimparGridDireita("Nenhum Produto Localizado");
                        this.Registro_RedimensionarTela();

                        return true;
                    }

                    Log.SalvarLog("GradeEsq", DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - 5");

                    // A single category is selected automatically by its ToString() value.
                    if (tbCategorias.Count == 1) {
                        CategoriaSel = tbCategorias[0].ToString();
                    }

                    // Decides which level to show. Exactly one subcategory under the selected
                    // category means that subcategory is chosen and the category list stays
                    // visible (level 0). This is the Favoritos case, whose only child is the
                    // Favoritos subcategory. Two or more subcategories, or none, switch to level 1
                    // with the category's glyph and name as the title.
                    var tbSubCat = new List<string>();
                    TpVisualizacaoEsq = 0;
                    if (CategoriaSel.Length > 0) {
                        Log.SalvarLog("GradeEsq", DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - 6");

                        // Subcategories are matched by exact, case-sensitive category description.
                        tbSubCat = tbSubcategorias.Where(x => x.DescricaoCategoria == CategoriaSel).Select(x => x.DescricaoSubCategoria).ToList();

                        Log.SalvarLog("GradeEsq", DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - 7");

                        if (tbSubCat.Count == 1) {
                            SubcategoriaSel = tbSubCat[0].ToString();
                            retorno = true;

                            this.TxtTituloCategoria.Text = "Categorias";
                            this.TxtTituloCategoria.Visibility = Visibility.Visible;

                            tbSubCat = this.tbCategorias.Select(x => x.DescricaoCategoria).ToList();
                        } else {
                            TpVisualizacaoEsq = 1;
                            string xDescCat, xImgCat;
                            this.Registro_RetornaDetalheImg(CategoriaSel, out xDescCat, out xImgCat);

                            this.TxtTituloCategoria.Text = xDescCat;
                            this.TxtImgCategoria.Text = xImgCat;

                            this.TxtImgCategoria.FontFamily = new FontFamily(Configuracoes.FonteCategoria);

                            // Every level-1 list except the one under Favoritos gets a Voltar
                            // entry.
                            if (CategoriaSel != descFavoritos) {
                                tbSubCat.Insert(0, descVoltar);
                            }

                            if (xImgCat.Length > 0) {
                                this.TxtImgCategoria.Visibility = Visibility.Visible;
                            }

                            if (xDescCat.Length > 0) {
                                this.TxtTituloCategoria.Visibility = Visibility.Visible;
                            }
                        }
                    } else {
                        this.TxtTituloCategoria.Text = "Categorias";
                        this.TxtTituloCategoria.Visibility = Visibility.Visible;

                        tbSubCat = this.tbCategorias.Select(x => x.DescricaoCategoria).ToList();
                    }

                    Log.SalvarLog("GradeEsq", DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - 8");

                    // Favoritos sorts first; other entries order by visible name, which is the
                    // text after the first '|' if there is one, else the whole string. So
                    // "Z|Bebidas" sorts as Bebidas, ahead of "Carnes".
                    tbSubCat = tbSubCat.OrderBy(x => x.Contains("[Favoritos]") ? -1 : 0)
                                       .ThenBy(x => x.Split('|').Length > 1 ? x.Split('|')[1] : x.Split('|')[0])
                                       .ToList();

                    SolidColorBrush xBackground = (SolidColorBrush)this.FindResource("Primaria_Background");
                    // The hover brush is the primary background darkened by 0.6. RetornaEsquerda
                    // uses it as the selected border and as the text colour of the left buttons.
                    SolidColorBrush xBackgroundHover = new SolidColorBrush(Configuracoes.Cor_Terminal.AdicionarBrightness(xBackground.Color, -0.6M));
                    SolidColorBrush xBorderSel = new SolidColorBrush(Colors.Transparent);
                    // Name that should be highlighted: the category at level 0, the subcategory at
                    // level 1.
                    string xFocusNovo = TpVisualizacaoEsq == 0 ? (CategoriaSel) : (SubcategoriaSel);

                    // Buttons are reused when the level did not change and the panel already holds
                    // the same number of entries. Only the highlight is redrawn then, so the
                    // existing button objects and scroll position are kept.
                    bool jaTaPopulado = (tipoBanco == TpVisualizacaoEsq)
                                        && (GridScrollEsquerda.Children.Count == tbSubCat.Count)
                                        && (GridScrollEsquerda.Children.Count > 0);

                    Button xFocoNovo = null;

                    if (jaTaPopulado) {
                        // NÃO RECRIAR! Só atualizar seleção visual e manter filhos.
                        Log.SalvarLog("GradeEsq", DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - 9 skip rebuild");
                        xFocoNovo = AtualizarSelecaoEsquerda(GridScrollEsquerda, xFocusNovo, xBackground, xBackgroundHover);
                    } else {
                        // RECRIA NORMAL
                        this.GridScrollEsquerda.Children.Clear();
                        // These controls are only passed into RetornaEsquerda, which assigns fresh
                        // instances to its parameters, so every button gets its own children.
                        Button sfButtonCat = new Button();
                        Grid grdCli = new Grid();
                        TextBlock txtRegistro = new TextBlock();
                        Viewbox xVDescReg = new Viewbox();
                        Viewbox xVImgReg = new Viewbox();
                        Image imgReg = new Image();
                        TextBlock txtDescReg = new TextBlock();
                        TextBlock txtImgReg = new TextBlock();

                        Log.SalvarLog("GradeEsq", DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - 9");

                        foreach (string item in tbSubCat) {
                            // Marks the entry as selected when it matches CategoriaSel at level 0
                            // or SubcategoriaSel at level 1. The last matching button becomes the
                            // focus target.
                            var xSel = (TpVisualizacaoEsq == 0 && CategoriaSel == item.ToString()) || (TpVisualizacaoEsq == 1 && SubcategoriaSel == item.ToString());

                            // At level 0 each category uses its own hue offset. At level 1 all
                            // subcategory buttons, Voltar included, share the hue of CategoriaSel.
                            // A description missing from dicCategoriaCor throws, which the catch
                            // below reports as a failed category search.
                            var btn = RetornaEsquerda(
                                sfButtonCat, grdCli, txtRegistro,
                                xVDescReg, xVImgReg, imgReg,
                                txtDescReg, txtImgReg,
                                xBackground, xBackgroundHover, xBorderSel,
                                item.ToString(),
                                dicCategoriaCor[TpVisualizacaoEsq == 0 ? item.ToString() : CategoriaSel],
                                xSel);

                            if (xSel)
                                xFocoNovo = btn;

                            this.GridScrollEsquerda.Children.Add(btn);
                        }
                    }

                    Log.SalvarLog("GradeEsq", DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - 10");

                    if (this.GridScrollEsquerda.Children.Count > 0) {
                        // Se por algum motivo não achou seleção, cai no primeiro
                        if (xFocoNovo == null)
                            xFocoNovo = this.GridScrollEsquerda.Children[0] as Button;

                        // 1) Remove foco visual do item antigo (se existir)
                        var itemAntigo = this.GridScrollEsquerda.Tag as Button;
                        if (itemAntigo != null && !ReferenceEquals(itemAntigo, xFocoNovo)) {
                            Configuracoes.Grid_Terminal.RetiraFocusRegistro(itemAntigo);
                        }

                        // 2) Atualiza referência SEM limpar borda do novo
                        this.GridScrollEsquerda.Tag = xFocoNovo;

                        // 3) Aplica foco visual no novo (somente se o foco estiver nesse grid)
                        if (ReferenceEquals(this.GridGrade.Tag, this.GridScrollEsquerda)) {
                            Configuracoes.Grid_Terminal.AdicionaFocusRegistro(
                                this.ScrollEsquerda,
                                this.GridScrollEsquerda,
                                xFocoNovo,
                                true,
                                this
                            );
                        }
                    }

                    Log.SalvarLog("GradeEsq", DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - 11");

                    this.TxtTituloProduto.Text = "Todos os Produtos";

                    // The card title prefers the subcategory's visible name, then a generic
                    // category text, and falls back to all products when nothing is selected.
                    if (SubcategoriaSel.Length > 0) {
                        string xDescCat, xImgCat;
                        this.Registro_RetornaDetalheImg(SubcategoriaSel, out xDescCat, out xImgCat);
                        this.TxtTituloProduto.Text = xDescCat;
                    } else if (CategoriaSel.Length > 0) {
                        this.TxtTituloProduto.Text = "Produtos da Categoria";
                    }

                    // Forces Registro_RedimensionarTela to rebuild the left panel's row and column
                    // definitions for the new buttons, since 9 never equals the cached mode 0 or
                    // 1.
                    this.GridEsquerda.Tag = 9;
                    // Cards are filled before the layout pass, so Registro_OrganizarGrid, which
                    // runs at the end of Registro_RedimensionarTela, counts the new children.
                    this.Registro_LocalizarDetalhe();
                    this.Registro_RedimensionarTela();

                    // When the level is unchanged, the previous vertical offset is restored. When
                    // the level changed, the remembered focused button is scrolled into view
                    // instead.
                    if (tipoBanco == TpVisualizacaoEsq) {
                        this.ScrollEsquerda.ScrollToVerticalOffset(xScrolledPos);
                    } else {
                        if (this.GridScrollEsquerda.Tag != null)
                            if (this.GridScrollEsquerda.Tag.GetType() == typeof(Button))
                                Configuracoes.Grid_Terminal.CorrigeFocoScroll(this.ScrollEsquerda, this.GridScrollEsquerda, (Button)this.GridScrollEsquerda.Tag);
                    }

                    Log.SalvarLog("GradeEsq", DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - 12");
                } catch (Exception erro) {
                    // Errors become a message box. The finally block hides the loading overlay
                    // that Registro_LocalizarDetalhe shows.
                    Configuracoes.MostrarMensagem("Pesquisar Categorias", "Não foi possível realizar a Pesquisa de Categorias. Detalhe:" + erro.Message);
                } finally {
                    Configuracoes.OcultarCarregando();
                }
            }

            // Returns true only on the early placeholder exits or when a single subcategory was
            // auto-selected. ManipulaTeclaForm uses this result to decide whether Escape goes on
            // to the host.
            return retorno;
        }

        /// <summary>
        /// Retorna informações do detalhe selecionado,
        /// caso não seja algum padrão.
        /// </summary>
        /// <param name="xDescReg"></param>
        /// <param name="xDescReal"></param>
        /// <param name="xImg"></param>
        private void Registro_RetornaDetalheImg(string xDescReg, out string xDescReal, out string xImg) {
            // Splits a stored description into visible text and an icon glyph. The sentinels map
            // to Favoritos and Voltar with no glyph. A description containing '|' reads as
            // glyph|text, so "Q|Frutas" gives glyph Q and text Frutas. A single-character
            // description is a glyph only, and any other string is plain text with no glyph.
            if (xDescReg == descFavoritos) {
                xDescReal = "Favoritos";
                xImg = string.Empty;
                return;
            } else if (xDescReg == descVoltar) {
                xDescReal = "Voltar";
                xImg = string.Empty;
                return;
            }

            xDescReal = string.Empty;
            xImg = string.Empty;

            if (xDescReg.Contains("|") || xDescReg.Length == 1) {
                string[] xDados = xDescReg.Split(new string[] { "|" }, StringSplitOptions.None);

                xImg = xDados[0];

                if (xDados.Length > 1) {
                    xDescReal = xDados[1];
                }
            } else {
                xDescReal = xDescReg;
            }
        }

        /// <summary>
        /// Atualiza as tabelas de Produtos,
        /// Subcategorias e Categorias.
        /// </summary>
        private void Registro_PreencherTabelas() {
            // The lists are replaced before loading, so a failed call leaves them empty rather
            // than holding an earlier load. The next Registro_LocalizarEsquerda then retries.
            this.tbCategorias = new List<CategoriasTerminal>();
            this.tbSubcategorias = new List<SubCategoriaTerminal>();

            try {
                var serv = new clProdutoService();
                // tbProdutos starts as the same list object as tbFavoritos;
                // Registro_LocalizarDetalhe filters it before merging service results.
                serv.CarregarFavoritos(this.IdTabPreco);

                this.tbFavoritos = clProdutoService.Favoritos;
                this.tbProdutos = this.tbFavoritos;

                var retCat = serv.BuscarCategorias();
                
                // Item3 is the success flag and Item2 the error text of each service result. On
                // failure the message is shown and loading stops, so the favorites entries and
                // colour map are not set up.
                if (!retCat.Item3) {
                    Configuracoes.MostrarMensagem("Carregar Categorias", "Ocorreu um problema ao tentar carregar a categoria. Detalhes " + retCat.Item2);
                    return;
                } else {
                    this.tbCategorias = retCat.Item1;
                }
                
                var retSubCat = serv.BuscarSubCategorias();

                if (!retSubCat.Item3) {
                    Configuracoes.MostrarMensagem("Carregar SubCategorias", "Ocorreu um problema ao tentar carregar as SubCategorias. Detalhes " + retSubCat.Item2);
                    return;
                } else {
                    this.tbSubcategorias = retSubCat.Item1;
                }

                // Favorites entries are added before the colour map is built, so the sentinel
                // category also gets a hue offset.
                this.Registro_PreencherFavoritos();

                // Hue offsets go up by 35 in order of visible name, so categories shown as
                // Bebidas, Carnes and Doces get 0, 35 and 70. Two categories with the same
                // description make Add throw, which the catch logs, leaving the map partly filled.
                dicCategoriaCor = new Dictionary<string, int>();
                int itemCor = 0;
                foreach (CategoriasTerminal item in this.tbCategorias.OrderBy(x=>(x.DescricaoCategoria.Split('|').Length > 1 ? x.DescricaoCategoria.Split('|')[1] : x.DescricaoCategoria.Split('|')[0]))) {
                    dicCategoriaCor.Add(item.DescricaoCategoria, itemCor);

                    itemCor += 35;
                }

            } catch (Exception erro) {
                // Load errors only go to the day log; callers see empty or partial lists.
                Log.SalvarLogDia("ExibicaoGrade", "Erro ao buscar os produtos. Motivo: " + erro.Message);
            }
        }

        /// <summary>
        /// Restyles the existing left buttons instead of rebuilding them. Each button's hidden
        /// first TextBlock holds the raw description written by RetornaEsquerda. A match gets the
        /// selected border and bold text, while the others get the background border and normal
        /// weight. Returns the matching button, or null when none matches.
        /// </summary>
        Button AtualizarSelecaoEsquerda(Grid xGrid, string xSel, SolidColorBrush xBackground, SolidColorBrush xBorderSel)
        {
            Button xNovo = null;

            foreach (Button b in xGrid.Children) {
                var grid = b.Content as Grid;
                if (grid == null || grid.Children.Count == 0) continue;

                // garante que o primeiro TextBlock é o Tag (descReg) oculto
                var firstTb = grid.Children[0] as TextBlock;
                // A button whose first child is not a TextBlock is never marked selected.
                bool isSel = firstTb != null && firstTb.Text == xSel;

                b.BorderBrush = isSel ? xBorderSel : xBackground;

                grid.Background = new SolidColorBrush(Colors.Transparent);

                if (isSel) xNovo = b;

                // aplica Bold no viewbox do registro (evita depender de x:Name/FindVisualChild)
                foreach (var child in grid.Children) {
                    // Every Viewbox holding a TextBlock is bolded or reset, which covers both the
                    // name text and the glyph text.
                    if (child is Viewbox vb && vb.Child is TextBlock tb) {
                        tb.FontWeight = isSel ? FontWeights.Bold : FontWeights.Normal;
                    }
                }
            }

            return xNovo;
        }

        /// <summary>
        /// Atualiza a tabela de Favoritos.
        /// </summary>
        private void Registro_PreencherFavoritos() {
            // Makes sure the favorites sentinel exists once as a category and once as a
            // subcategory of itself. The Exists checks mean repeated calls from AdicionarProduto
            // and RemoverProduto add nothing.
            if (this.tbFavoritos == null) {
                this.tbFavoritos = new List<ProdutoDadosTerminal>();
            }

            if (!this.tbCategorias.Exists(x => x.DescricaoCategoria == (descFavoritos))) {
                var nc = new CategoriasTerminal(descFavoritos);
                this.tbCategorias.Add(nc);
            }

            if (!this.tbSubcategorias.Exists(x => x.DescricaoCategoria == (descFavoritos) && x.DescricaoSubCategoria == (descFavoritos))) {
                var nc = new SubCategoriaTerminal(descFavoritos, descFavoritos);
                this.tbSubcategorias.Add(nc);
            }

        }

        #endregion Registro
        #region Telas

        /// <summary>
        /// Organiza a grade de detalhe de acordo com o número
        /// de cards possíveis de serem exibidos em uma mesma
        /// linha. Será ajustada uma barra de rolagem
        /// </summary>
        private void Registro_OrganizarGrid() {
            // The column count is how many cards of the chosen width fit across the detail panel,
            // with a minimum of one. For example, a 650 px panel gives 3 columns without photos
            // (650/200) and 4 with photos (650/150).
            int widthRegistro = this.MostrandoImagens ? 150 : widthMin;
            Log.SalvarLog("GradeOrg", DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - 1");
            double qtdePossivelCol = GridScrollRegDetalhe.ActualWidth / widthRegistro;

            GridScrollRegDetalhe.ColumnDefinitions.Clear();
            GridScrollRegDetalhe.RowDefinitions.Clear();

            int qtdeCol = Converte.ToInt(Math.Floor(qtdePossivelCol));
            qtdeCol = (qtdeCol <= 0) ? 1 : qtdeCol;

            Log.SalvarLog("GradeOrg", DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - 2");
            for (int i = 0; i < qtdeCol; i++) {
                ColumnDefinition col = new ColumnDefinition();

                col.Width = new GridLength(1, GridUnitType.Star);

                GridScrollRegDetalhe.ColumnDefinitions.Add(col);
            }

            Log.SalvarLog("GradeOrg", DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - 3");
            // Rows are the card count divided by the columns, rounded up, with a minimum of one.
            // For example, 7 cards in 3 columns give 7/3 = 2 rows plus 1 for the remainder, so 3
            // rows.
            int qtdReg = GridScrollRegDetalhe.Children.Count;

            var qtdeRow = Converte.ToInt(Math.Floor(Converte.ToDecimal(qtdReg / qtdeCol, 0)));

            if (qtdReg % qtdeCol > 0) {
                qtdeRow++;
            }

            qtdeRow = (qtdeRow <= 0) ? 1 : qtdeRow;

            Log.SalvarLog("GradeOrg", DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - 4");
            for (int i = 0; i < qtdeRow; i++) {
                RowDefinition row = new RowDefinition();

                row.Height = GridLength.Auto;

                GridScrollRegDetalhe.RowDefinitions.Add(row);
            }

            Log.SalvarLog("GradeOrg", DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - 5");
            int col_ = 0, row_ = 0;
            // Cards fill the grid row by row in child order. The cast means every child of the
            // detail grid must be a Control, which the card and placeholder buttons are.
            foreach (Control grd in GridScrollRegDetalhe.Children) {
                if (col_ >= qtdeCol) {
                    col_ = 0;
                    row_++;
                }

                Grid.SetColumn(grd, col_);
                Grid.SetRow(grd, row_);

                col_++;
            }

            Log.SalvarLog("GradeOrg", DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - 6");
        }

        /// <summary>
        /// Carrega o estoque do produto em cada loja
        /// dentro da grade de estoque do registro.
        /// Caso a grade já esteja preenchida, ela é fechada.
        /// </summary>
        /// <param name="xIdProduto"></param>
        /// <param name="codigoProduto"></param>
        /// <param name="xGridControle"></param>
        public void Registro_CarregarEstoque(int xIdProduto, string codigoProduto, Grid xGridControle) {
            // Toggles the stock list of one product. The stock Grid is expected at index 6 of the
            // passed grid; if it already has children they are cleared and nothing is fetched.
            Configuracoes.MostrarCarregando("Carregando Estoque", "Localizando a Quantidade em Estoque na Retaguarda Online");

            try {
                Grid xGridEstoque = (Grid)xGridControle.Children[6];

                if (xGridEstoque.Children.Count > 0) {
                    xGridEstoque.Children.Clear();
                    xGridEstoque.Margin = new Thickness(0);
                    return;
                }

                var serv = new clProdutoService();
                var retEstoque = serv.Estoque.BuscarProdutoEstoque(codigoProduto);

                xGridEstoque.Children.Clear();
                xGridEstoque.Margin = new Thickness(0, 0, 0, 0);

                // A failed call or an empty result shows a placeholder message inside the stock
                // grid instead of rows.
                if (!retEstoque.Item3 || Converte.IsNullOrEmpty(retEstoque.Item1)) {
                    this.Registro_LimparGridEstoque(xGridEstoque, "Estoque do Produto não Encontrado");
                    return;
                }

                int iLinha = 0;
                foreach (ProdutoEstoqueTerminal item in retEstoque.Item1) {
                    RowDefinition linhaEstoque = new RowDefinition();
                    xGridEstoque.RowDefinitions.Add(linhaEstoque);

                    Grid grdLoja = new Grid();
                    SolidColorBrush xFundo = (SolidColorBrush)this.FindResource("Terciaria_Background");

                    // Row shading alternates, starting from the tertiary background desaturated by
                    // 10, then darkened by 0.25 on even rows and by 0.3 on odd rows.
                    if (iLinha % 2 == 0) {
                        xFundo = new SolidColorBrush(Configuracoes.Cor_Terminal.AdicionarBrightness(Configuracoes.Cor_Terminal.AdicionarSaturation(xFundo.Color, -10M), -0.25M));
                    } else {
                        xFundo = new SolidColorBrush(Configuracoes.Cor_Terminal.AdicionarBrightness(Configuracoes.Cor_Terminal.AdicionarSaturation(xFundo.Color, -10M), -0.3M));
                    }

                    grdLoja.Background = xFundo;

                    RowDefinition grdLinha = new RowDefinition();
                    grdLinha.Height = GridLength.Auto;
                    grdLoja.RowDefinitions.Add(grdLinha);

                    ColumnDefinition grdColLoja = new ColumnDefinition();
                    grdColLoja.Width = new GridLength(1, GridUnitType.Star);
                    grdLoja.ColumnDefinitions.Add(grdColLoja);

                    ColumnDefinition grdColQtde = new ColumnDefinition();
                    grdColQtde.Width = GridLength.Auto;
                    grdLoja.ColumnDefinitions.Add(grdColQtde);

                    Label lblLoja = new Label();
                    lblLoja.FontSize = 17;
                    lblLoja.FontWeight = FontWeights.Bold;
                    lblLoja.Content = string.Format("{0} - {1}", item.IdLoja, item.RazaoSocial);
                    lblLoja.Foreground = new SolidColorBrush(Color.FromArgb(230, 255, 255, 255));

                    TextBlock txtQtde = new TextBlock();
                    txtQtde.FontSize = 17;
                    txtQtde.Inlines.Add(new Run("Qtde: "));

                    // The balance is rounded to 4 decimals and then printed with CasasQtde
                    // decimals. For example, 3.14159 becomes 3.1416, which shows as 3.14 when
                    // CasasQtde is 2.
                    decimal xSaldo = Converte.ToDecimal(item.SaldoEstoque, 4);
                    txtQtde.Inlines.Add(new Bold(new Run(xSaldo.ToString("F" + Configuracoes.CasasQtde.ToString()))));
                    txtQtde.Foreground = new SolidColorBrush(Color.FromArgb(230, 255, 255, 255));
                    txtQtde.VerticalAlignment = VerticalAlignment.Center;
                    txtQtde.Margin = new Thickness(0, 0, 10, 0);

                    grdLoja.Children.Add(lblLoja);
                    grdLoja.Children.Add(txtQtde);

                    Grid.SetRow(lblLoja, 0);
                    Grid.SetRow(txtQtde, 0);
                    Grid.SetColumn(lblLoja, 0);
                    Grid.SetColumn(txtQtde, 1);

                    xGridEstoque.Children.Add(grdLoja);

                    Grid.SetRow(grdLoja, xGridEstoque.RowDefinitions.Count - 1);
                    Grid.SetColumn(grdLoja, 0);

                    iLinha++;
                }
            } catch {
                // On any error the stock grid is emptied and given an error message. The inner try
                // keeps a second failure, such as the cast of child 6 failing again, from
                // escaping.
                try {
                    ((Grid)xGridControle.Children[6]).Children.Clear();
                    this.Registro_LimparGridEstoque((Grid)xGridControle.Children[6], "Não foi possível realizar a Consulta do Estoque");
                } catch { }
            } finally {
                Configuracoes.OcultarCarregando();
            }
        }

        /// <summary>
        /// Exibe uma mensagem na grade de estoque
        /// quando não há registros a mostrar.
        /// </summary>
        /// <param name="xGrid"></param>
        /// <param name="xMensagem"></param>
        private void Registro_LimparGridEstoque(Grid xGrid, string xMensagem) {
            // Clears the grid's Tag and appends one row holding a non-focusable BrdSemCad message
            // button; earlier rows and children are not removed here.
            xGrid.Tag = null;

            RowDefinition NewRow = new RowDefinition();
            xGrid.RowDefinitions.Add(NewRow);

            SolidColorBrush xFundo = (SolidColorBrush)this.FindResource("Primaria_Background");
            xFundo = new SolidColorBrush(Configuracoes.Cor_Terminal.AdicionarBrightness(Configuracoes.Cor_Terminal.AdicionarSaturation(xFundo.Color, -10M), -0.25M));

            Button btnSemCad = new Button();
            btnSemCad.Name = "BrdSemCad";
            btnSemCad.Background = xFundo;
            btnSemCad.Focusable = false;
            btnSemCad.Margin = new Thickness(1, 0, 1, 0);
            btnSemCad.Padding = new Thickness(10);
            btnSemCad.Tag = xGrid;
            btnSemCad.Template = (ControlTemplate)this.FindResource("BotaoPadrao");
            btnSemCad.OverridesDefaultStyle = true;
            btnSemCad.VerticalContentAlignment = VerticalAlignment.Center;
            btnSemCad.HorizontalContentAlignment = HorizontalAlignment.Center;

            TextBlock txtMensagem = new TextBlock();
            txtMensagem.Foreground = (Brush)this.FindResource("Primaria_ForeColor");
            txtMensagem.FontSize = 18;
            txtMensagem.Text = xMensagem;
            txtMensagem.TextAlignment = TextAlignment.Center;
            txtMensagem.HorizontalAlignment = HorizontalAlignment.Center;

            btnSemCad.Content = txtMensagem;

            xGrid.Children.Add(btnSemCad);

            Grid.SetRow(btnSemCad, xGrid.RowDefinitions.Count - 1);
            Grid.SetColumn(btnSemCad, 0);
        }

        /// <summary>
        /// Limpa a grade esquerda exibindo uma mensagem.
        /// </summary>
        /// <param name="xMensagem"></param>
        private void Registro_LimparGridEsquerda(string xMensagem) {
            // Replaces the left buttons with one BrdSemCad message button and clears the
            // remembered focus. Registro_AdicionarFoco checks for that name and does not focus the
            // placeholder.
            this.GridScrollEsquerda.Children.Clear();
            this.GridScrollEsquerda.Tag = null;

            RowDefinition NewRow = new RowDefinition();
            this.GridScrollEsquerda.RowDefinitions.Add(NewRow);

            Button btnSemCad = new Button();
            btnSemCad.Name = "BrdSemCad";
            btnSemCad.Background = (Brush)this.FindResource("Primaria_Background");
            btnSemCad.Focusable = false;
            btnSemCad.Margin = new Thickness(0, 0, 0, 0);
            btnSemCad.Padding = new Thickness(0);
            btnSemCad.Tag = this.GridScrollEsquerda;
            btnSemCad.Template = (ControlTemplate)this.FindResource("BotaoPadrao");
            btnSemCad.OverridesDefaultStyle = true;
            btnSemCad.Height = 48;
            btnSemCad.VerticalContentAlignment = VerticalAlignment.Center;
            btnSemCad.HorizontalContentAlignment = HorizontalAlignment.Center;
            btnSemCad.BorderBrush = (Brush)new BrushConverter().ConvertFrom("#00FFFFFF");
            btnSemCad.BorderThickness = new Thickness(3);
            btnSemCad.Cursor = Cursors.Hand;

            TextBlock txtMensagem = new TextBlock();
            txtMensagem.Foreground = (Brush)this.FindResource("Primaria_ForeColor");
            txtMensagem.FontSize = 20;
            txtMensagem.Text = xMensagem;
            txtMensagem.TextAlignment = TextAlignment.Center;
            txtMensagem.HorizontalAlignment = HorizontalAlignment.Center;

            btnSemCad.Content = txtMensagem;

            this.GridScrollEsquerda.Children.Add(btnSemCad);

            Grid.SetRow(btnSemCad, this.GridScrollEsquerda.RowDefinitions.Count - 1);
            Grid.SetColumn(btnSemCad, 0);
        }

        /// <summary>
        /// Limpa a grade de produtos exibindo uma mensagem.
        /// </summary>
        /// <param name="xMensagem"></param>
        private void Registro_LimparGridDireita(string xMensagem) {
            // Same placeholder scheme for the detail panel. The added row is replaced when
            // Registro_OrganizarGrid clears and rebuilds the definitions.
            this.GridScrollRegDetalhe.Children.Clear();
            this.GridScrollRegDetalhe.Tag = null;

            RowDefinition NewRow = new RowDefinition();
            this.GridScrollRegDetalhe.RowDefinitions.Add(NewRow);

            Button btnSemCad = new Button();
            btnSemCad.Name = "BrdSemCad";
            btnSemCad.Background = (Brush)this.FindResource("Primaria_Background");
            btnSemCad.Focusable = false;
            btnSemCad.Margin = new Thickness(0, 0, 0, 0);
            btnSemCad.Padding = new Thickness(0);
            btnSemCad.Tag = this.GridScrollRegDetalhe;
            btnSemCad.Template = (ControlTemplate)this.FindResource("BotaoPadrao");
            btnSemCad.OverridesDefaultStyle = true;
            btnSemCad.Height = 48;
            btnSemCad.VerticalContentAlignment = VerticalAlignment.Center;
            btnSemCad.HorizontalContentAlignment = HorizontalAlignment.Center;
            btnSemCad.BorderBrush = (Brush)new BrushConverter().ConvertFrom("#00FFFFFF");
            btnSemCad.BorderThickness = new Thickness(3);
            btnSemCad.Cursor = Cursors.Hand;

            TextBlock txtMensagem = new TextBlock();
            txtMensagem.Foreground = (Brush)this.FindResource("Primaria_ForeColor");
            txtMensagem.FontSize = 20;
            txtMensagem.Text = xMensagem;
            txtMensagem.TextAlignment = TextAlignment.Center;
            txtMensagem.HorizontalAlignment = HorizontalAlignment.Center;

            btnSemCad.Content = txtMensagem;

            this.GridScrollRegDetalhe.Children.Add(btnSemCad);

            Grid.SetRow(btnSemCad, this.GridScrollRegDetalhe.RowDefinitions.Count - 1);
            Grid.SetColumn(btnSemCad, 0);
        }
        #endregion Telas

        #region Other
        public double WidthControle {
            get {
                // Before Controle has been measured its ActualWidth is 0, so the width is
                // estimated from the screen: the full width in container mode, otherwise 500 less
                // (for example, 1366 becomes 866).
                if (Controle.ActualWidth == 0) {
                    if (this.Container == true) {
                        return Configuracoes.WidthTela;
                    } else {
                        return Configuracoes.WidthTela - 500;
                    }
                } else {
                    return Controle.ActualWidth;
                }
            }
        }

        /// <summary>
        /// Retorna o preenchimento de um determinado
        /// registro da grade esquerda.
        /// </summary>
        /// <returns></returns>
        private Button RetornaEsquerda(Button sfButtonCat, Grid grdCli, TextBlock txtRegistro, Viewbox xVDescReg, Viewbox xVImgReg, Image imgReg, TextBlock txtDescReg, TextBlock txtImgReg, SolidColorBrush xBackground, SolidColorBrush xBorderSel, SolidColorBrush xBorderNormal, string xDescRegistro, int xHue,bool xSel) {

            // The control arguments are overwritten with new instances here, so callers can pass
            // the same objects for every entry.
            sfButtonCat = new Button();
            sfButtonCat.Click += SfButtonCat_Click;
            sfButtonCat.Focusable = false;
            ZenlenexControlExtender.SetBorderRadius(sfButtonCat, new CornerRadius(3));
            // Tag points at the owning panel, as it does on the card and placeholder buttons.
            sfButtonCat.Tag = GridScrollEsquerda;
            sfButtonCat.Background = xBackground;
            sfButtonCat.Background = new SolidColorBrush(Colors.White);
            sfButtonCat.Margin = new Thickness(2);
            sfButtonCat.Padding = new Thickness(0);
            sfButtonCat.Template = (ControlTemplate)this.FindResource("BotaoPadrao");

            sfButtonCat.OverridesDefaultStyle = true;
            sfButtonCat.Height = 70;

            // Selected entries get the xBorderSel border and others get a border in the background
            // colour. AtualizarSelecaoEsquerda applies the same rule when buttons are reused.
            if (xSel)
            {
                sfButtonCat.BorderBrush = xBorderSel;
            } else
            {
                sfButtonCat.BorderBrush = xBackground;
            }
           
            sfButtonCat.BorderThickness = new Thickness(3);
            sfButtonCat.Cursor = System.Windows.Input.Cursors.Hand;
            sfButtonCat.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Stretch;
            sfButtonCat.VerticalContentAlignment = System.Windows.VerticalAlignment.Stretch;
            grdCli = new Grid();
            grdCli.Margin = new Thickness(-1);
            RowDefinition grdRow1 = new RowDefinition();

            grdRow1.Height = new GridLength(1, System.Windows.GridUnitType.Star);

            grdCli.RowDefinitions.Add(grdRow1);

            ColumnDefinition grdCol1 = new ColumnDefinition();

            grdCol1.Width = GridLength.Auto;

            grdCli.ColumnDefinitions.Add(grdCol1);

            ColumnDefinition grdCol2 = new ColumnDefinition();

            grdCol2.Width = new GridLength(1, System.Windows.GridUnitType.Star);

            grdCli.ColumnDefinitions.Add(grdCol2);

            // Hidden first child carrying the raw description, with the view level in its Tag.
            // SfButtonCat_Click and AtualizarSelecaoEsquerda read Children[0], so it must stay the
            // first child added.
            txtRegistro = new TextBlock();
            txtRegistro.Tag = this.TpVisualizacaoEsq;

            txtRegistro.Text = xDescRegistro;
            txtRegistro.Visibility = Visibility.Hidden;
         
            grdCli.Children.Add(txtRegistro);

            bool xImgFav = xDescRegistro == descFavoritos;
            bool xImgVoltar = xDescRegistro == descVoltar;
            string xImg = string.Empty, xSDescReg = string.Empty;

            this.Registro_RetornaDetalheImg(xDescRegistro, out xSDescReg, out xImg);

            xVDescReg = new Viewbox();
            xVImgReg = new Viewbox();
            if (xSDescReg.Length > 0) {
                try {
                    xVDescReg.MaxHeight = 35;
                    xVDescReg.Margin = new Thickness(10, 0, 10, 0);

                    txtDescReg = new TextBlock();
                    txtDescReg.Text = xSDescReg;
                    txtDescReg.Foreground = xBorderSel;
                    txtDescReg.TextWrapping = TextWrapping.NoWrap;

                    txtDescReg.FontSize = 28;
                    if (xSel)
                    {
                        txtDescReg.FontWeight = FontWeights.Bold;
                    }
                    // Text over 16 characters with no glyph wraps at 200 px inside a taller 50 px
                    // box instead of shrinking to one line.
                    if (xSDescReg.Length > 16 && xImg.Length == 0) {
                        xVDescReg.MaxHeight = 50;
                        txtDescReg.Width = 200;
                        txtDescReg.TextWrapping = TextWrapping.WrapWithOverflow;
                    }

                    txtDescReg.VerticalAlignment = VerticalAlignment.Center;
                    txtDescReg.TextAlignment = System.Windows.TextAlignment.Center;
                    txtDescReg.TextTrimming = System.Windows.TextTrimming.CharacterEllipsis;

                    xVDescReg.Child = txtDescReg;
                    grdCli.Children.Add(xVDescReg);
                } catch { }
            }

            if (xImg.Length > 0) {
                try {
                    xVImgReg.Margin = new Thickness(10, 5, 10, 5);

                    txtImgReg = new TextBlock();
                    txtImgReg.Text = xImg;
                    txtImgReg.Foreground = xBorderSel;
                    txtImgReg.TextWrapping = TextWrapping.NoWrap;

                    txtImgReg.FontSize = 50;

                    txtImgReg.VerticalAlignment = VerticalAlignment.Center;
                    txtImgReg.TextAlignment = System.Windows.TextAlignment.Center;
                    txtImgReg.TextTrimming = System.Windows.TextTrimming.CharacterEllipsis;
                    // The glyph is drawn as text, in the category font at level 0 and in the
                    // subcategory font at level 1.
                    txtImgReg.FontFamily = new FontFamily(this.TpVisualizacaoEsq == 0 ? Configuracoes.FonteCategoria : Configuracoes.FonteSubcategoria);

                    xVImgReg.Child = txtImgReg;

                    grdCli.Children.Add(xVImgReg);
                } catch { }
            }

            // Favoritos and Voltar get a bundled 40 px image in the icon box instead of a glyph,
            // and ImagePreto_Loaded runs when it loads.
            if (xImgFav || xImgVoltar) {
                try {
                    xVImgReg.Margin = new Thickness(10, 5, 10, 5);

                    imgReg = new Image();
                    imgReg.Source = xImgFav ? new BitmapImage(new System.Uri("pack://application:,,,/Images/Favorito.png")) : new BitmapImage(new System.Uri("pack://application:,,,/Images/Voltar.png"));
                    imgReg.Height = 40;
                    imgReg.Width = 40;
                    imgReg.Loaded += Configuracoes.Cor_Terminal.ImagePreto_Loaded;
                    imgReg.VerticalAlignment = VerticalAlignment.Center;

                    xVImgReg.Child = imgReg;

                    grdCli.Children.Add(xVImgReg);
                } catch { }
            }

            // When both icon and text are present, a second auto-height row is added. The icon
            // takes row 0 and the text moves to row 1, capped at 15 px high. Text-only entries
            // keep a single row.
            if ((xSDescReg.Length > 0 && xImg.Length > 0) || xImgFav || xImgVoltar) {
                RowDefinition grdRow2 = new RowDefinition();

                grdRow2.Height = GridLength.Auto;
                grdCli.RowDefinitions.Add(grdRow2);

                Grid.SetRow(xVImgReg, 0);
                Grid.SetRow(xVDescReg, 1);

                xVDescReg.MaxHeight = 15;
                xVDescReg.Margin = new Thickness(10, 0, 10, 5);
                xVDescReg.VerticalAlignment = VerticalAlignment.Top;
            }

            Grid.SetColumn(xVDescReg, 1);
            Grid.SetColumn(xVImgReg, 1);

            // Five-pixel side stripe in column 0, coloured as the tertiary background shifted by
            // xHue, spanning up to three rows.
            Border brdSide = new Border();
            brdSide.Background = new SolidColorBrush(Configuracoes.Cor_Terminal.AdicionarHue(((SolidColorBrush)this.FindResource("Terciaria_Background")).Color, xHue));
            brdSide.Margin = new Thickness(2);
            brdSide.Width = 5;
            brdSide.CornerRadius = new CornerRadius(2);

            Grid.SetRowSpan(brdSide, 3);

            grdCli.Children.Add(brdSide);

            sfButtonCat.Content = grdCli;

            return sfButtonCat;
        }

        /// <summary>
        /// Retorna o ControlTemplate de um produto
        /// selecionado na grade direita.
        /// </summary>
        /// <param name="xCodProduto"></param>
        /// <param name="xDescProduto"></param>
        /// <param name="xUCom"></param>
        /// <param name="xVUnCom"></param>
        /// <param name="xDescLocal"></param>
        /// <param name="xDescCategoria"></param>
        /// <param name="xFavorito"></param>
        /// <returns></returns>
        private Button RetornaGridReg_Produtos(int xIdProduto, string xCodProduto, string xDescProduto, string xUCom, decimal xVUnCom, string xDescLocal, string xDescCategoria, BitmapImage xFavorito, BitmapImage xImagem) {

            // Builds one product card. Children[0] and Children[1] of the content grid are hidden
            // text blocks holding the id and code, and sfButtonProd_Click reads them by position,
            // so they must stay first.
            sfButton = new Button();
            // The '-' is stripped because a WPF element name cannot contain it; a negative id such
            // as -12 gives BrdProd12.
            sfButton.Name = "BrdProd" + xIdProduto.ToString().Replace("-", "");
            sfButton.Focusable = false;
            ZenlenexControlExtender.SetBorderRadius(sfButton, new CornerRadius(3));

            sfButton.Background = this.FindResource("Primaria_Background") as SolidColorBrush;
            sfButton.Background = new SolidColorBrush(Colors.White);
            sfButton.Margin = new Thickness(2);
            sfButton.Padding = new Thickness(0, 0, 0, 0);
            sfButton.Tag = GridScrollRegDetalhe;
            sfButton.Template = (ControlTemplate)this.FindResource("BotaoPadrao");

            sfButton.OverridesDefaultStyle = true;
            sfButton.BorderBrush = Brushes.Transparent;
            sfButton.BorderThickness = new Thickness(3);
            sfButton.BorderBrush = this.FindResource("Primaria_Background") as SolidColorBrush;
   
            sfButton.ToolTip = "Clique para Selecionar este Produto";

            sfButton.Cursor = Cursors.Hand;
            sfButton.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Stretch;
            sfButton.VerticalContentAlignment = System.Windows.VerticalAlignment.Stretch;
            sfButton.Click += sfButtonProd_Click;

            grdProd = new Grid();
            grdProd.Margin = new Thickness(-1);
            grdProd.ShowGridLines = false;
          
            txtIdProd = new TextBlock();
            txtIdProd.Text = xIdProduto.ToString();
            txtIdProd.Visibility = Visibility.Hidden;
            grdProd.Children.Add(txtIdProd);

            txtCodProd = new TextBlock();
            txtCodProd.Text = xCodProduto.ToString();
            txtCodProd.Visibility = Visibility.Hidden;
            grdProd.Children.Add(txtCodProd);

            Grid grdCod = new Grid();
            grdCod.Margin = new Thickness(0, 0, 0, 5);
            grdCod.ShowGridLines = false;
            grdCod.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            grdCod.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            grdProd.Children.Add(grdCod);

            txtCod = new TextBlock();
            txtCod.Inlines.Add("COD: ");
            txtCod.Inlines.Add(new Bold(new Run(xCodProduto.ToString())));
            txtCod.Tag = xCodProduto.ToString();

            // Cards with a photo use 9 and 11 point text and a 5 px top margin; cards without a
            // photo use 11 and 13 point text with a 20 px top margin.
            txtCod.FontSize = xImagem != null ? 9 : 11;
            txtCod.Name = "TxtCod";
            txtCod.Foreground = (SolidColorBrush)this.FindResource("Primaria_ForeColor");
            txtCod.Margin = new Thickness(10, xImagem == null ? 20 : 5, 0, 0);
            txtCod.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            txtCod.TextWrapping = TextWrapping.NoWrap;
            txtCod.TextAlignment = System.Windows.TextAlignment.Center;
            txtCod.TextTrimming = System.Windows.TextTrimming.CharacterEllipsis;

            grdCod.Children.Add(txtCod);

            txtDesc = new TextBlock();
            txtDesc.Text = xDescProduto.ToString();

            txtDesc.FontSize = xImagem != null ? 11 : 13;
            txtDesc.Foreground = (SolidColorBrush)this.FindResource("Primaria_ForeColor");
            txtDesc.Margin = new Thickness(10, 0, 0, 0);
            txtDesc.TextWrapping = TextWrapping.Wrap;
            txtDesc.FontWeight = FontWeights.Bold;
            txtDesc.TextAlignment = System.Windows.TextAlignment.Center;
            grdCod.Children.Add(txtDesc);

            txtVUn = new TextBlock();
            txtVUn.Text = Configuracoes.RetornaValor(xVUnCom);
            txtVUn.TextWrapping = TextWrapping.NoWrap;

            txtVUn.FontSize = 18;
            txtVUn.FontWeight = FontWeights.Bold;
            txtVUn.Foreground = (SolidColorBrush)this.FindResource("Primaria_ForeColor");
            txtVUn.Margin = new Thickness(0, 0, 0, 5);
            txtVUn.TextWrapping = TextWrapping.NoWrap;
            txtVUn.TextTrimming = System.Windows.TextTrimming.CharacterEllipsis;
            txtVUn.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            txtVUn.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            grdProd.Children.Add(txtVUn);

            txtUnidade = new TextBlock();
            txtUnidade.Text = xUCom.ToString();
            txtUnidade.FontSize = 9;
            txtUnidade.Margin = new Thickness(2, 0, 5, 8);
            txtUnidade.Foreground = (SolidColorBrush)this.FindResource("Primaria_ForeColor");
            txtUnidade.TextWrapping = TextWrapping.NoWrap;
            txtUnidade.TextTrimming = System.Windows.TextTrimming.CharacterEllipsis;
            txtUnidade.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            txtUnidade.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            grdProd.Children.Add(txtUnidade);

            // Row sizing depends on the photo. With a photo, row 0 takes the free space and row 1
            // (code and description) sizes to its content. Without one, row 0 collapses and row 1
            // stretches with a 40 px minimum. Row 2 holds the price and unit.
            RowDefinition grdLinhaImg = new RowDefinition();
            grdLinhaImg.Height = xImagem == null ? GridLength.Auto : new GridLength(1, GridUnitType.Star);
            grdProd.RowDefinitions.Add(grdLinhaImg);
            RowDefinition grdLinha1 = new RowDefinition();

            grdLinha1.Height = xImagem != null ? GridLength.Auto : new GridLength(1, GridUnitType.Star);
            grdLinha1.MinHeight = 40;
            grdProd.RowDefinitions.Add(grdLinha1);

            RowDefinition grdLinha2 = new RowDefinition();

            grdLinha2.Height = GridLength.Auto;
            grdProd.RowDefinitions.Add(grdLinha2);

            RowDefinition grdLinha21 = new RowDefinition();

            grdLinha21.Height = GridLength.Auto;
            grdCod.RowDefinitions.Add(grdLinha21);

            RowDefinition grdLinha22 = new RowDefinition();

            grdLinha22.Height = GridLength.Auto;
            grdCod.RowDefinitions.Add(grdLinha22);

            RowDefinition grdLinha23 = new RowDefinition();

            grdLinha23.Height = GridLength.Auto;
            grdCod.RowDefinitions.Add(grdLinha23);

            ColumnDefinition grdCol3 = new ColumnDefinition();

            grdCol3.Width = new GridLength(1, GridUnitType.Star);
            grdCod.ColumnDefinitions.Add(grdCol3);

            // The location line goes in the third row of the code grid only when location text
            // exists; an empty string adds nothing.
            if (xDescLocal.Length > 0) {
                txtDescLocal = new TextBlock();
                txtDescLocal.Text = "Localização: " + xDescLocal.ToString();

                txtDescLocal.FontSize = 9;
                txtDescLocal.FontStyle = FontStyles.Italic;
                txtDescLocal.Foreground = (SolidColorBrush)this.FindResource("Primaria_DestaqueForeColor");
                txtDescLocal.Margin = new Thickness(5, 0, 5, 0);
                txtDescLocal.TextWrapping = TextWrapping.Wrap;

                txtDescLocal.HorizontalAlignment = HorizontalAlignment.Center;
                txtDescLocal.VerticalAlignment = VerticalAlignment.Top;

                grdCod.Children.Add(txtDescLocal);

                Grid.SetRow(txtDescLocal, 2);
                Grid.SetColumn(txtDescLocal, 0);
            }

            // The heart button overlays the card's top-right area above other children (z-index
            // 9). It carries the product code in Tag for BtnFavoritar_Click.
            if (xFavorito != null) {
                Button btnFavorito = new Button();
                btnFavorito.Template = (ControlTemplate)this.FindResource("BotaoPadrao");
                btnFavorito.Background = new SolidColorBrush(Colors.Transparent);
                btnFavorito.Margin = new Thickness(3);
                btnFavorito.BorderThickness = new Thickness(0);
                btnFavorito.Click += BtnFavoritar_Click;
                btnFavorito.Width = 24;
                btnFavorito.Focusable = false;
                btnFavorito.Tag = xCodProduto;

                btnFavorito.Height = 24;

                btnFavorito.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                btnFavorito.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                btnFavorito.ToolTip = "Adicionar/Remover produto dos Favoritos";
                grdProd.Children.Add(btnFavorito);

                Image imgFavorito = new Image();
                imgFavorito.Loaded += Configuracoes.Cor_Terminal.ImagePrimaria_Loaded;
                imgFavorito.Source = xFavorito;

                btnFavorito.Content = imgFavorito;

                Panel.SetZIndex(btnFavorito, 9);

                Grid.SetColumn(btnFavorito, 0);
                Grid.SetRow(btnFavorito, 0);
                Grid.SetRowSpan(btnFavorito, 2);
                Grid.SetColumnSpan(btnFavorito, 3);
            }

            // The photo sits in row 0, across columns 1 and 2, inside a white rounded border.
            if (xImagem != null) {
                Border grdImagem = new Border();
                grdImagem.CornerRadius = new CornerRadius(3, 3, 0, 0);
                grdImagem.Margin = new Thickness(2);
                grdImagem.Background = new SolidColorBrush(Colors.White);
                grdImagem.HorizontalAlignment = HorizontalAlignment.Stretch;
                grdImagem.VerticalAlignment = VerticalAlignment.Stretch;

                Image imgImagem = new Image();
                imgImagem.Margin = new Thickness(5);
                imgImagem.VerticalAlignment = VerticalAlignment.Center;
                imgImagem.Width = 80;
                imgImagem.Height = 80;
                imgImagem.Margin = new Thickness(5);
                imgImagem.HorizontalAlignment = HorizontalAlignment.Center;
                imgImagem.Source = xImagem;

                grdProd.Children.Add(grdImagem);
                grdImagem.Child = imgImagem;

                Grid.SetColumn(grdImagem, 1);
                Grid.SetRow(grdImagem, 0);
                Grid.SetColumnSpan(grdImagem, 2);
            }

            // Column 0 sizes to the side stripe, column 1 takes the free width for price and text,
            // and column 2 sizes to the unit label.
            ColumnDefinition grdCol1 = new ColumnDefinition();

            grdCol1.Width = GridLength.Auto;

            ColumnDefinition grdCol2 = new ColumnDefinition();

            grdCol2.Width = new GridLength(1, GridUnitType.Star);

            ColumnDefinition grdCol4 = new ColumnDefinition();

            grdCol4.Width = GridLength.Auto;

            grdProd.ColumnDefinitions.Add(grdCol1);
            grdProd.ColumnDefinitions.Add(grdCol2);
            grdProd.ColumnDefinitions.Add(grdCol4);

            Border brdSide = new Border();
            // The stripe colour comes from the product's category. A category missing from
            // dicCategoriaCor throws, and Registro_LocalizarDetalhe's catch then stops filling the
            // cards.
            brdSide.Background = new SolidColorBrush(Configuracoes.Cor_Terminal.AdicionarHue(((SolidColorBrush)this.FindResource("Terciaria_Background")).Color, dicCategoriaCor[xDescCategoria]));
            brdSide.Margin = new Thickness(2);
            brdSide.Width = 5;
            brdSide.CornerRadius = new CornerRadius(2);

            Grid.SetRowSpan(brdSide, 3);

            grdProd.Children.Add(brdSide);

            Grid.SetRow(txtCod, 0);
            Grid.SetRow(txtDesc, 1);

            Grid.SetColumn(txtCod, 1);
            Grid.SetColumn(txtDesc, 1);

            Grid.SetRow(txtVUn, 2);
            Grid.SetRow(txtUnidade, 2);

            Grid.SetRow(grdCod, 1);
            Grid.SetColumn(grdCod, 1);
            Grid.SetColumnSpan(grdCod, 2);

            Grid.SetColumn(txtUnidade, 2);
            Grid.SetColumn(txtVUn, 1);

            sfButton.Content = grdProd;

            return sfButton;
        }

        /// <summary>
        /// Toggles the product in the favorites by checking tbFavoritos, then swaps the heart image
        /// and calls the colouring handler directly because the image has already loaded. Handled
        /// stops the click from bubbling on to the card and selecting the product.
        /// </summary>
        private void BtnFavoritar_Click(object sender, RoutedEventArgs e) {
            var xBtn = sender as Button;

            string xcod = xBtn.Tag.ToString();

            if (xcod.Length > 0) {
                if (tbFavoritos.Exists(x => x.CodigoProduto == xcod)) {
                    this.RemoverProduto(xcod);

                    BitmapImage xImg = new BitmapImage(new System.Uri("pack://application:,,,/Images/Coracao_Vazio.png"));
                    ((Image)xBtn.Content).Source = xImg;

                    Configuracoes.Cor_Terminal.ImagePrimaria_Loaded((Image)xBtn.Content, null);
                } else {
                    this.AdicionarProduto(xcod);

                    BitmapImage xImg = new BitmapImage(new System.Uri("pack://application:,,,/Images/Coracao_Cheio.png"));
                    ((Image)xBtn.Content).Source = xImg;

                    Configuracoes.Cor_Terminal.ImagePrimaria_Loaded((Image)xBtn.Content, null);
                }
            }

            e.Handled = true;
        }

        /// <summary>
        /// Mostra os detalhes do produto lá no banco de dados,
        /// caso os parâmetros necessários estejam corretos
        /// para a busca do mesmo.
        /// </summary>
        private void Registro_LocalizarDetalhe() {

            // Resets the display cap to 100 on every call.
            Configuracoes.TopRegistros = 100;
            Configuracoes.MostrarCarregando("Buscando Produtos", "Reunindo Informações sobre os Produtos cadastrados na Retaguarda");

            try {
                string qLogSes = "Grade";
                
                Log.SalvarLog(qLogSes, DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - Inicio");
                string qLog = "Grade";
                Log.SalvarLog(qLog, DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - Localizar");

                var serv = new clProdutoService();
                var xListaReg = new List<ProdutoDadosTerminal>();

                // The favorites view shows tbFavoritos sorted by visible category name, then
                // product name, without calling the service.
                if (CategoriaSel == descFavoritos) {
                    xListaReg = this.tbFavoritos.OrderBy(r=>(r.DescricaoCategoria.Split('|').Length > 1 ? r.DescricaoCategoria.Split('|')[1] : r.DescricaoCategoria.Split('|')[0])).ThenBy(r=> r.DescricaoProduto).ToList();
                } else {
                    // Other views first filter the local list case-insensitively; an empty
                    // CategoriaSel or SubcategoriaSel compares the row with itself and so matches
                    // every row. Service results for the same selection are then appended,
                    // skipping any IdProduto already present, so local rows come first.
                    xListaReg = this.tbProdutos.Where(r => r.DescricaoCategoria.ToUpper() == (String.IsNullOrEmpty(this.CategoriaSel) ? r.DescricaoCategoria.ToUpper() : this.CategoriaSel.ToUpper()) && r.DescricaoSubCategoria.ToUpper() == (String.IsNullOrEmpty(this.SubcategoriaSel) ? r.DescricaoSubCategoria.ToUpper() : this.SubcategoriaSel.ToUpper())).OrderBy(r => (r.DescricaoCategoria.Split('|').Length > 1 ? r.DescricaoCategoria.Split('|')[1] : r.DescricaoCategoria.Split('|')[0])).ThenBy(r => r.DescricaoProduto).ToList();

                    var xRetPdv = serv.BuscarProdutos(CategoriaSel, SubcategoriaSel);

                    var xListaPdv = xRetPdv.Item1;

                    // If nothing matched locally, the service list is used as returned.
                    if (Converte.IsNullOrEmpty(xListaReg))
                    {
                        xListaReg = xListaPdv;
                    }
                    else {
                        var ids = xListaReg.Select(x=>x.IdProduto).ToList();
                        xListaPdv = xListaPdv.Where(x => !ids.Contains(x.IdProduto)).ToList();

                        if (!Converte.IsNullOrEmpty(xListaPdv)) {
                            xListaReg.AddRange(xListaPdv);
                        }
                    }

                }

                string qLog1 = "Grade";
                Log.SalvarLog(qLog1, DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - Retorno");

                if (Converte.IsNullOrEmpty(xListaReg)) {
                    this.Registro_LimparGridDireita("N/A");
                    this.Registro_OrganizarGrid();

                    return;
                }

                // Shows how many cards are on screen: 250 matches read "(100/250 Exibidos)" and 37
                // matches read "(37 Exibidos)".
                this.TxtTituloProdutoExibido.Text = "";
                if (xListaReg.Count > Configuracoes.TopRegistros) {
                    this.TxtTituloProdutoExibido.Text = "(" + Configuracoes.TopRegistros + "/" + xListaReg.Count + " Exibidos)";
                }

                if (xListaReg.Count <= Configuracoes.TopRegistros) {
                    this.TxtTituloProdutoExibido.Text = "(" + xListaReg.Count + " Exibidos)";
                }

                xListaReg = xListaReg.Take(Configuracoes.TopRegistros).ToList();

                string qLog2 = "Grade";
                Log.SalvarLog(qLog2, DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - 1");
                int iReg = 0;
                Button firstReg = null;

                string qLog3 = "Grade";
                Log.SalvarLog(qLog3, DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - 2");
                // Old cards are removed before the new ones are built. If anything below throws,
                // the swallowed exception leaves only the cards added so far.
                this.GridScrollRegDetalhe.Children.RemoveRange(0, this.GridScrollRegDetalhe.Children.Count);

                string qLog4 = "Grade";
                Log.SalvarLog(qLog4, DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - Preencher");
                
                Dictionary<string, BitmapImage> imagens = new Dictionary<string, BitmapImage>();

                // Photos are looked up first so MostrandoImagens is known before any card is
                // built. If two rows share a CodigoProduto and both have a photo, Add throws and
                // the panel is left without cards.
                foreach (ProdutoDadosTerminal row in xListaReg) {
                    BitmapImage xImage = Configuracoes.RetornaFotoProduto(row.CodigoProduto);

                    if (xImage != null) {
                        imagens.Add(row.CodigoProduto, xImage);
                    }
                }

                BitmapImage SemImagem = new BitmapImage(new System.Uri("pack://application:,,,/Images/SemImagem.png"));
                BitmapImage Coracao_Cheio = new BitmapImage(new System.Uri("pack://application:,,,/Images/Coracao_Cheio.png"));
                BitmapImage Coracao_Vazio = new BitmapImage(new System.Uri("pack://application:,,,/Images/Coracao_Vazio.png"));

                this.MostrandoImagens = imagens.Count > 0;

                foreach (var xRow in xListaReg) {
                    // Once any photo exists, products without one get the SemImagem placeholder so
                    // every card uses the photo layout.
                    if (!imagens.ContainsKey(xRow.CodigoProduto) && this.MostrandoImagens) {
                        imagens.Add(xRow.CodigoProduto, SemImagem);
                    }

                    // The heart is full when the code is in tbFavoritos. The price is converted
                    // with CasasValor decimals, and a photo is passed only in photo mode.
                    var xBut = RetornaGridReg_Produtos(xRow.IdProduto, xRow.CodigoProduto, xRow.DescricaoProduto, xRow.UnidadeComercial, Converte.ToDecimal(xRow.ValorUnitario, Configuracoes.CasasValor), xRow.DescricaoLocal, xRow.DescricaoCategoria, tbFavoritos.Exists(x => x.CodigoProduto == xRow.CodigoProduto ) ? Coracao_Cheio : Coracao_Vazio, this.MostrandoImagens ? imagens[xRow.CodigoProduto] : null);

                    if (iReg == 0) {
                        firstReg = xBut;
                    }

                    GridScrollRegDetalhe.Children.Add(xBut);
                    iReg++;
                }

                string qLog5 = "Grade";
                Log.SalvarLog(qLog5, DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - Foreach Fim");

                // The first card becomes the remembered focus of the detail panel; it gets visual
                // focus only when that panel owns the keyboard.
                GridScrollRegDetalhe.Tag = firstReg;
                string qLog6 = "Grade";
                Log.SalvarLog(qLog6, DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - AddFoco");
                if (GridGrade.Tag == GridScrollRegDetalhe) {
                    Configuracoes.Grid_Terminal.AdicionaFocusRegistro(ScrollRegDetalhe, GridScrollRegDetalhe, firstReg, true, this);
                }

                string qLog7 = "Grade";
                Log.SalvarLog(qLog7, DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - Fim");
                Log.SalvarLog("Grade", "");

            } catch (Exception) {
            } finally {
                Configuracoes.OcultarCarregando();
            }
        }

        /// <summary>
        /// Only stamps the time of a width change; Xt_Tick redoes the layout once resizing has
        /// paused.
        /// </summary>
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e) {
            if (e.WidthChanged) {
                this.xUltimaAlteracao = DateTime.Now;
            }
        }

        public GradeProdutosInicial() {
            InitializeComponent();
      
            Configuracoes.Cor_Terminal.InicializarCores(this);
            // Keyboard focus starts in the left panel, and Tag 9 forces the first layout pass to
            // rebuild the left panel's definitions.
            this.Registro_ResetarFocoTela();

            this.GridEsquerda.Tag = 9;

            // A 100 ms timer runs Xt_Tick for the life of the control, and the direct call
            // performs the first layout at once.
            System.Windows.Threading.DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer();

            timer.Tick += Xt_Tick;
            timer.Interval = new TimeSpan(0, 0, 0, 0, 100);
            timer.IsEnabled = true;
            Xt_Tick(null, null);

            // Tables are loaded off the UI thread. Building the buttons touches WPF controls, so
            // Registro_LocalizarEsquerda is marshalled back with Dispatcher.Invoke, which blocks
            // the worker until it finishes.
            Thread InitializeThread = new Thread(() => {
                this.Registro_PreencherTabelas();
                this.Dispatcher.Invoke(() => {
                    this.Registro_LocalizarEsquerda();
                });
            });
            InitializeThread.Start();
        }
        
        private void Xt_Tick(object sender, EventArgs e)
        {
            // Debounce: after a width change at time t, ticks before t+2 s do nothing and the
            // first later tick redoes the layout. Moving the stamp a day ahead then stops further
            // redraws until the next change.
            if (this.xUltimaAlteracao.AddSeconds(2) < DateTime.Now)
            {
                this.Registro_RedimensionarTela();
                this.xUltimaAlteracao = DateTime.Now.AddDays(1);
            }
        }

        /// <summary>
        /// Função que realiza a manipulação dos registros com o
        /// teclado físico ou virtual.
        /// </summary>
        /// <param name="xEvTecla"></param>
        public void ManipulaTeclaForm(KeyEventArgs xEvTecla) {

            // GridGrade.Tag decides which panel an arrow acts on. In the left panel, an arrow
            // across the strip's direction (Left/Right when wide, Up/Down when narrow) moves focus
            // to the cards. Left additionally hands focus to the host when someone subscribes.
            if (xEvTecla.Key == Key.Up || xEvTecla.Key == Key.Down || xEvTecla.Key == Key.Right || xEvTecla.Key == Key.Left) {
                if (this.GridGrade.Tag == this.GridScrollEsquerda) {
                    if ( (WidthControle > widthMin && (xEvTecla.Key == Key.Right || xEvTecla.Key == Key.Left)) ||
                        (WidthControle < widthMin && (xEvTecla.Key == Key.Up || xEvTecla.Key == Key.Down)) ) {
                        this.GridGrade.Tag = this.GridScrollRegDetalhe;

                        this.Registro_RetirarFoco();
                        if (xEvTecla.Key == Key.Left && OnTrocarFoco != null) {
                            OnTrocarFoco();
                        } else {
                            this.Registro_AdicionarFoco();
                        }
                    } else {
                        // Arrows along the strip move between category buttons.
                        Configuracoes.Grid_Terminal.ManipulaRegistrosGrid(this.ScrollEsquerda, this.GridScrollEsquerda, xEvTecla.Key, this, true);
                    }
                }
                else
                {
                    // In wide mode with several card columns, Left and Right move between cards.
                    // With one column, the next test reads as (one column and Left) or no
                    // subscriber. So Left, or any horizontal arrow when nobody subscribes, returns
                    // focus to the left panel, while Right with a subscriber hands focus to the
                    // host.
                    if(WidthControle > widthMin && (xEvTecla.Key == Key.Right || xEvTecla.Key == Key.Left)) {
                        if (this.GridScrollRegDetalhe.ColumnDefinitions.Count > 1) {
                            Configuracoes.Grid_Terminal.ManipulaRegistrosGrid(this.ScrollRegDetalhe, this.GridScrollRegDetalhe, xEvTecla.Key, this, true);
                        } else if(this.GridScrollRegDetalhe.ColumnDefinitions.Count == 1 && xEvTecla.Key == Key.Left
                               || OnTrocarFoco == null) {
                            this.GridGrade.Tag = this.GridScrollEsquerda;

                            this.Registro_RetirarFoco();
                            this.Registro_AdicionarFoco();
                        } else {
                            OnTrocarFoco?.Invoke();
                        }
                    } else if(WidthControle < widthMin && (xEvTecla.Key == Key.Right || xEvTecla.Key == Key.Left) && OnTrocarFoco != null) {
                        OnTrocarFoco?.Invoke();
                    } else {
                        Configuracoes.Grid_Terminal.ManipulaRegistrosGrid(this.ScrollRegDetalhe, this.GridScrollRegDetalhe, xEvTecla.Key, this, true);
                    }
                }

                xEvTecla.Handled = true;
            } else if (xEvTecla.Key == Key.Return) {
                
                // Return activates the remembered button of the focused panel by calling its click
                // handler directly with null event arguments.
                if (this.GridGrade.Tag == this.GridScrollEsquerda) {
                    if (this.GridScrollEsquerda.Tag is Button)
                        SfButtonCat_Click(this.GridScrollEsquerda.Tag, null);
                } else {
                    if (this.GridScrollRegDetalhe.Tag is Button)
                        sfButtonProd_Click(this.GridScrollRegDetalhe.Tag, null);
                }

                xEvTecla.Handled = true;
            } else if (xEvTecla.Key == Key.Tab) {
                // Tab cycles from the left panel to the cards, then to the host, or back to the
                // left panel when no host subscribes. The key is not marked handled.
                if (this.GridGrade.Tag == this.GridScrollEsquerda) {
                    this.GridGrade.Tag = this.GridScrollRegDetalhe;

                    this.Registro_RetirarFoco();
                    this.Registro_AdicionarFoco();
                } else if (this.GridGrade.Tag == this.GridScrollRegDetalhe) {
                    if (OnTrocarFoco != null) {
                        OnTrocarFoco();
                    } else {
                        this.GridGrade.Tag = this.GridScrollEsquerda;

                        this.Registro_RetirarFoco();
                        this.Registro_AdicionarFoco();
                    }
                }
            } else if(xEvTecla.Key == Key.Escape) {
                 // Escape from the cards returns focus to the left panel. From the left panel it
                 // resets the view to Favoritos and rebuilds it. When that rebuild returns true in
                 // container mode, Handled is set back to false so the host also sees Escape.
                 if (this.GridGrade.Tag == this.GridScrollRegDetalhe) {
                    this.GridGrade.Tag = this.GridScrollEsquerda;

                    this.Registro_RetirarFoco();
                    this.Registro_AdicionarFoco();
                    
                    xEvTecla.Handled = true;
                } else {
                    // Both branches reach the same state; clearing SubcategoriaSel matters only
                    // when a subcategory was chosen. With both selections empty, nothing is reset
                    // here.
                    if (SubcategoriaSel.Length > 0) {
                        SubcategoriaSel = "";

                        CategoriaSel = descFavoritos;
                        xEvTecla.Handled = true;
                    } else if (CategoriaSel.Length > 0) {
                        CategoriaSel = descFavoritos;
                        xEvTecla.Handled = true;
                    }

                    if(Registro_LocalizarEsquerda() && this.Container) {
                        SubcategoriaSel = "";

                        CategoriaSel = descFavoritos;
                        xEvTecla.Handled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Returns to the favorites view: the subcategory is cleared and the category set to the
        /// sentinel before the rebuild.
        /// </summary>
        private void BtnCancelarCategoria_Click(object sender, RoutedEventArgs e) {
            SubcategoriaSel = "";

            CategoriaSel = descFavoritos;

            this.Registro_LocalizarEsquerda();
        }
        
        private void BtnEstoque_Click(object sender, RoutedEventArgs e) {
            // Expects the stock button to sit directly in a grid whose first two children are the
            // id and code text blocks, laid out like a product card grid. Handled keeps the click
            // from reaching the enclosing card.
            Grid xGrid = (Grid)((Button)sender).Parent;
            int xIdProd = Converte.ToInt(((TextBlock)xGrid.Children[0]).Text.ToString());

            string xCodProd = ((TextBlock)xGrid.Children[1]).Text.ToString().ToString();

            this.Registro_CarregarEstoque(xIdProd, xCodProd, xGrid);

            e.Handled = true;
        }

        /// <summary>
        /// Clears only the subcategory, so the rebuild shows every product of the current category.
        /// </summary>
        private void BtnCancelarSubcategoria_Click(object sender, RoutedEventArgs e) {
            SubcategoriaSel = "";

            this.Registro_LocalizarEsquerda();
        }

        private void sfButtonProd_Click(object sender, RoutedEventArgs e) {
            // Reads the id and code from the first two hidden text blocks of the card and passes
            // them to the host. The event args are not read, which is why the Return key path can
            // pass null.
            int xIdProd = Converte.ToInt(((TextBlock)((Grid)((Button)sender).Content).Children[0]).Text);
            string xCodProduto = ((TextBlock)((Grid)((Button)sender).Content).Children[1]).Text;

            OnSelecionou?.Invoke(xIdProd, xCodProduto); 
        }

        private void SfButtonCat_Click(object sender, RoutedEventArgs e) {
            // At level 0, clicking the selected category again does nothing, and another category
            // becomes selected with the subcategory cleared. At level 1, clicking the selected
            // subcategory deselects it, and another one becomes selected. Voltar returns to
            // favorites.
            string xcatReg = ((TextBlock)((Grid)((Button)sender).Content).Children[0]).Text.ToString();

            if (xcatReg == descVoltar) {
                this.BtnCancelarCategoria_Click(null, null);
                return;
            }

            if (TpVisualizacaoEsq == 0) {
                if (xcatReg == CategoriaSel) {
                    return;
                }

                CategoriaSel = xcatReg;
                SubcategoriaSel = string.Empty;
            } else {
                if (xcatReg == SubcategoriaSel) {
                    SubcategoriaSel = string.Empty;
                } else {
                    SubcategoriaSel = xcatReg;
                }
            }

            this.Registro_LocalizarEsquerda();
        }

        #endregion Other
    }
}
