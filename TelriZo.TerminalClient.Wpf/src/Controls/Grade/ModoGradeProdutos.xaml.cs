/*
 * Builds a touch- and keyboard-driven product picker. A left panel lists categories, or the
 * subcategories of the chosen category, and a right panel shows product tiles filtered by that
 * choice. The constructor loads categories, subcategories and favorites through clProdutoService
 * on a worker thread, then calls Registro_LocalizarCategorias on the UI thread. That method builds
 * the left panel, fills the tiles through Registro_LocalizarDetalhe and lays both out through
 * Registro_RedimensionarTela. CategoriaSel, SubcategoriaSel and TpVisualizacaoEsq decide what is
 * shown. GridGrade.Tag records which panel has keyboard focus, and each scroll grid's Tag holds
 * its highlighted button.
 */
using Zenlenex_Framework.WPF.Toolkit;
using SeltaTix.Shared.Util;
using TelriZo.TerminalClient.Wpf.Code;
using TelriZo.TerminalClient.Wpf.Style;
using TelriZo.TerminalClient.Wpf.Code.Models;
using TelriZo.TerminalClient.Wpf.Code.Models.Produtos;
using TelriZo.TerminalClient.Wpf.Code.Service;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Xml.Linq;

namespace TelriZo.TerminalClient.Wpf.Controls.Grade
{
    /// <summary>
    /// Interação lógica para ModoGradeProdutos.xaml
    /// </summary>
    public partial class ModoGradeProdutos : UserControl
    {
        #region [ DELEGATES ]

        /// <summary>
        /// Signature of OnSelecionou. The id is parsed from the tile's hidden first TextBlock and
        /// the code is taken from its hidden second TextBlock.
        /// </summary>
        public delegate void Selecionou(int xIdProduto, string xCodigo);
        /// <summary>
        /// Signature of OnTrocarFoco. ManipulaTeclaForm raises it when navigation leaves this
        /// control, such as Left at the edge or Tab from the products, so a host can move focus
        /// elsewhere.
        /// </summary>
        public delegate void TrocarFoco();

        #endregion

        #region [ CONSTANTES ]

        /// <summary>
        /// Name of the pseudo-category for favorites. It is the default selection, and
        /// Registro_PreencherFavoritos adds it to both category tables. The category sort in
        /// Registro_LocalizarCategorias matches its "[Favoritos]" substring to pin it first.
        /// </summary>
        const string descFavoritos = "\0[Favoritos]";
        /// <summary>
        /// Pseudo-entry placed in the subcategory list of any category other than Favorites.
        /// SfButtonCat_Click treats a click on it as "go back to Favorites".
        /// </summary>
        const string descVoltar = "\0[Voltar]";
        /// <summary>
        /// Width threshold in pixels. Above it the category list stands as a vertical column beside
        /// the products, and below it the list becomes a horizontal strip. It is also the product
        /// tile width when no photos are shown.
        /// </summary>
        const int widthMin = 200;
        const int widthMinItens = 1000;

        #endregion

        #region [ VARIÁVEIS ]

        /// <summary>
        /// Category rows from the service plus the Favorites pseudo-category. An empty list makes
        /// Registro_LocalizarCategorias reload the tables synchronously.
        /// </summary>
        List<CategoriasTerminal> tbCategorias;
        /// <summary>
        /// Subcategory rows. Each row carries its parent DescricaoCategoria, which is how
        /// Registro_LocalizarCategorias counts the subcategories of a category.
        /// </summary>
        List<SubCategoriaTerminal> tbSubcategorias;
        /// <summary>
        /// Registro_PreencherTabelas points this at the favorites list, so the local filter in
        /// Registro_LocalizarDetalhe runs over favorites before the service results are merged in.
        /// </summary>
        List<ProdutoDadosTerminal> tbProdutos;
        /// <summary>
        /// Mirror of the static clProdutoService.Favoritos, refreshed after every add or remove.
        /// Tiles and the heart icons test membership by CodigoProduto.
        /// </summary>
        List<ProdutoDadosTerminal> tbFavoritos;
        /// <summary>
        /// Maps each category description to a hue offset. Offsets step by 35 in sorted order: the
        /// first category gets 0, the second 35, the third 70. Category buttons and product tiles
        /// look descriptions up by exact key, so every category that is shown needs an entry.
        /// </summary>
        Dictionary<string, int> dicCategoriaCor = new Dictionary<string, int>();
        /// <summary>
        /// Starts on Favorites. On first display, Favorites has only its own pseudo-subcategory, so
        /// that subcategory is auto-selected and the left panel shows the full category list with
        /// Favorites marked.
        /// </summary>
        string CategoriaSel = descFavoritos;
        /// <summary>
        /// Empty means no subcategory filter. Registro_LocalizarDetalhe then matches every
        /// subcategory of the selected category.
        /// </summary>
        string SubcategoriaSel = string.Empty;

        public XElement DadosProc;
        public bool Inicializado;
        /// <summary>
        /// Set by Registro_LocalizarDetalhe when at least one listed product has a photo.
        /// Registro_OrganizarGrid then narrows tiles to 150 px.
        /// </summary>
        public bool MostrandoImagens;
        /// <summary>
        /// Debounce clock for resizing. Starting a day in the past makes the first tick lay out at
        /// once. After each layout Xt_Tick pushes it a day ahead, so nothing repeats until a width
        /// change resets it to now.
        /// </summary>
        DateTime xUltimaAlteracao = DateTime.Now.AddDays(-1);
        /// <summary>
        /// 0 when the left panel lists categories, 1 when it lists the subcategories of
        /// CategoriaSel. It decides how SfButtonCat_Click reads a click and which font glyphs use.
        /// </summary>
        int TpVisualizacaoEsq;

        #endregion

        #region [ CONTROLES DE FOCO ]

        /// <summary>
        /// Scratch references that RetornaGridReg_Produtos reassigns for each tile it builds. After
        /// a fill they point only at the parts of the last tile.
        /// </summary>
        Button sfButton;
        Grid grdProd;
        TextBlock txtIdProd;
        TextBlock txtCodProd;
        TextBlock txtCod;
        TextBlock txtDesc;
        TextBlock txtVUn;
        TextBlock txtUnidade;
        TextBlock txtDescLocal;

        #endregion

        #region [ PROPRIEDADES ]

        /// <summary>
        /// Element whose ActualWidth drives WidthControle. It defaults to an empty Grid, which
        /// reports zero width until a host assigns a laid-out element.
        /// </summary>
        public Grid Controle { get; set; } = new Grid();

        /// <summary>
        /// Price table id sent with every favorites load, add and remove.
        /// </summary>
        public int IdTabPreco { get; set; }

        /// <summary>
        /// When true, WidthControle falls back to the full screen width, panel backgrounds become
        /// transparent, and Escape on the top level is left unhandled for the host.
        /// </summary>
        public bool Container { get; set; }

        #endregion

        #region [ EVENTOS ]

        public event Selecionou OnSelecionou;
        public event TrocarFoco OnTrocarFoco;

        #endregion

        #region [ FAVORITOS ]

        /// <summary>
        /// Reads ProdFavoritos.xml from the current directory into a DataSet and returns its first
        /// table. If the file is absent it builds a single-column table with one placeholder code,
        /// writes it to that path so later calls read the file, and returns it. Any exception,
        /// including a file with no tables, returns the same placeholder table without writing.
        /// </summary>
        DataTable GetFavoritos()
        {
            try
            {
                if (System.IO.File.Exists(System.IO.Path.Combine(Funcoes.CurrentDirectory, "ProdFavoritos.xml")))
                {
                    DataSet ds = new DataSet("ds");
                    ds.ReadXml(System.IO.Path.Combine(Funcoes.CurrentDirectory, "ProdFavoritos.xml"));
                    return ds.Tables[0];
                }
                else
                {
                    DataTable dtFavoritoN = new DataTable("tbProdutos");
                    dtFavoritoN.Columns.Add("codProduto");
                    dtFavoritoN.Rows.Add(new[] { "DEFAULT_ZENLENEX" });
                    dtFavoritoN.WriteXml(System.IO.Path.Combine(Funcoes.CurrentDirectory, "ProdFavoritos.xml"));
                    return dtFavoritoN;
                }
            }
            catch
            {
                DataTable dtFavoritoN = new DataTable("tbProdutos");
                dtFavoritoN.Columns.Add("codProduto");
                dtFavoritoN.Rows.Add(new[] { "DEFAULT_ZENLENEX" });
                return dtFavoritoN;
            }
        }

        /// <summary>
        /// Persists the favorite through the service, then copies the service's static list back
        /// into tbFavoritos and re-ensures the Favorites pseudo-entries. Exceptions are swallowed,
        /// so tbFavoritos keeps its previous content if the service fails.
        /// </summary>
        void AdicionarProduto(string xCodigo)
        {
            try
            {
                clProdutoService prodService = new clProdutoService();
                prodService.AdicionarFavorito(xCodigo, IdTabPreco);
                tbFavoritos = clProdutoService.Favoritos;

                Registro_PreencherFavoritos();
            }
            catch { }
        }

        /// <summary>
        /// Mirror of AdicionarProduto for removal. The same refresh order applies and failures are
        /// silently ignored.
        /// </summary>
        void RemoverProduto(string xCodigo)
        {
            try
            {
                clProdutoService prodService = new clProdutoService();
                prodService.RemoverFavorito(xCodigo, IdTabPreco);
                tbFavoritos = clProdutoService.Favoritos;

                Registro_PreencherFavoritos();
            }
            catch { }
        }

        /// <summary>
        /// Lets a host refresh after favorites change elsewhere. Tiles are rebuilt only while
        /// Favorites is the current category; other views pick up the new list the next time they
        /// load.
        /// </summary>
        public void RecarregarFavoritosNaTela()
        {
            tbFavoritos = clProdutoService.Favoritos;
            if (CategoriaSel == descFavoritos)
            {
                Registro_LocalizarDetalhe();
                Registro_RedimensionarTela();
            }
        }

        #endregion

        #region [ FUNÇÕES ]

        /// <summary>
        /// Before the first layout ActualWidth is 0, so an estimate from the configured screen
        /// width is used. In a container that is the whole width; otherwise it is 500 less, for
        /// example 1920 gives 1420. Callers compare the result with widthMin to choose the layout.
        /// </summary>
        public double WidthControle
        {
            get
            {
                if (Controle.ActualWidth == 0)
                {
                    if (Container)
                    {
                        return Configuracoes.WidthTela;
                    }
                    return Configuracoes.WidthTela - 500;
                }
                else
                {
                    return Controle.ActualWidth;
                }
            }
        }

        #region [ TTECLA - REGISTROS ]

        /// <summary>
        /// Re-highlights the remembered button of whichever panel GridGrade.Tag marks as active,
        /// falling back to its first child. It does nothing when the panel is empty or shows a
        /// "BrdSemCad" message placeholder, which is not meant to take focus.
        /// </summary>
        public void Registro_AdicionarFoco()
        {
            if (GridGrade.Tag == GridScrollRegDetalhe)
            {
                if (GridScrollRegDetalhe.Children.Count == 0) return;
                if (((Button)GridScrollRegDetalhe.Children[0]).Name == "BrdSemCad") return;
                if (!(GridScrollRegDetalhe.Tag is Button))
                {
                    GridScrollRegDetalhe.Tag = ((Button)GridScrollRegDetalhe.Children[0]);
                }
                Configuracoes.Grid_Terminal.AdicionaFocusRegistro(ScrollRegDetalhe, GridScrollRegDetalhe, ((Button)GridScrollRegDetalhe.Tag), true, this);
            }
            else if (GridGrade.Tag == GridScrollCategorias)
            {
                if (GridScrollCategorias.Children.Count == 0) return;
                if (((Button)GridScrollCategorias.Children[0]).Name == "BrdSemCad") return;
                if (!(GridScrollCategorias.Tag is Button))
                {
                    GridScrollCategorias.Tag = ((Button)GridScrollCategorias.Children[0]);
                }
                Configuracoes.Grid_Terminal.AdicionaFocusRegistro(ScrollCategorias, GridScrollCategorias, ((Button)GridScrollCategorias.Tag), true, this);
            }
        }

        /// <summary>
        /// Clears the highlight on both panels' remembered buttons. Callers switch GridGrade.Tag
        /// first and then call Registro_AdicionarFoco, so only the newly active panel ends up
        /// highlighted.
        /// </summary>
        public void Registro_RetirarFoco()
        {
            Configuracoes.Grid_Terminal.RetiraFocusRegistro((Button)GridScrollRegDetalhe.Tag);
            Configuracoes.Grid_Terminal.RetiraFocusRegistro((Button)GridScrollCategorias.Tag);
        }

        /// <summary>
        /// Makes the category panel the keyboard target. It runs at construction and when the
        /// screen is reset.
        /// </summary>
        public void Registro_ResetarFocoTela()
        {
            GridGrade.Tag = GridScrollCategorias;
        }

        /// <summary>
        /// Rebuilds the left panel from CategoriaSel and SubcategoriaSel, then refreshes the
        /// titles, the product tiles and the layout. It returns true when a category with a single
        /// subcategory had that subcategory auto-selected, or when a placeholder message was shown.
        /// ManipulaTeclaForm uses that result to decide whether Escape bubbles to the host.
        /// </summary>
        public bool Registro_LocalizarCategorias()
        {
            // Loads the tables synchronously on this thread when the worker-thread load has not
            // produced categories yet.
            if (tbCategorias == null || tbCategorias.Count == 0)
            {
                Registro_PreencherTabelas();
            }

            bool retornoSel = false;
            // Suspends dispatcher processing while many controls are created and moved, so no
            // layout or render pass runs mid-rebuild. It resumes when the using block ends.
            using (this.Dispatcher.DisableProcessing())
            {
                try
                {
                    // Keeps the current scroll offset and view mode so the list can be put back
                    // where it was if the mode does not change.
                    double xScrollCat = ScrollCategorias.VerticalOffset;
                    int oldTp = TpVisualizacaoEsq;

                    // Timestamped step markers under "GradeEsq". The numbers only tag progress
                    // through this method for timing in the log.
                    Log.SalvarLog("GradeEsq", DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - 1");
                    TxtImgCategoria.Visibility = Visibility.Collapsed;
                    TxtTituloCategoria.Visibility = Visibility.Visible;
                    TxtTituloCategoria.Text = "Categorias";
                    Log.SalvarLog("GradeEsq", DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - 4");
                    if (tbCategorias == null)
                    {
                        Registro_LimparGridCategorias("Localizando...");
                        Registro_LimparGridDireita("Aguarde o Carregamento dos Produtos");
                        Registro_RedimensionarTela();
                        return true;
                    }
                    else if (tbCategorias.Count == 0)
                    {
                        Registro_LimparGridCategorias("Não Localizado");
                        Registro_LimparGridDireita("Nenhum Produto Localizado");
                        Registro_RedimensionarTela();
                        return true;
                    }
                    Log.SalvarLog("GradeEsq", DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - 5");
                    // With only one category there is nothing to choose from, so that category is
                    // selected through the item's ToString() result.
                    if (tbCategorias.Count == 1)
                    {
                        CategoriaSel = tbCategorias[0].ToString();
                    }

                    List<string> tbReg = new List<string>();
                    TpVisualizacaoEsq = 0;

                    // A non-empty selection means the category's own subcategories are looked up
                    // to decide which list the left panel shows.
                    if (CategoriaSel.Length > 0)
                    {
                        Log.SalvarLog("GradeEsq", DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - 6");
                        tbReg = tbSubcategorias.Where(x => x.DescricaoCategoria == CategoriaSel).Select(x => x.DescricaoSubCategoria).ToList();
                        Log.SalvarLog("GradeEsq", DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - 7");
                        // Exactly one subcategory: it is selected, the view stays on the category
                        // list and the method reports true. This is how Favorites, whose only
                        // subcategory is itself, shows as a marked category rather than a one-item
                        // sub-list.
                        if (tbReg.Count == 1)
                        {
                            SubcategoriaSel = tbReg[0].ToString();
                            retornoSel = true;
                            TxtTituloCategoria.Text = "Categorias";
                            TxtTituloCategoria.Visibility = Visibility.Visible;
                            tbReg = tbCategorias.Select(x => x.DescricaoCategoria).ToList();
                        }
                        else
                        {
                            // Several or no subcategories: the panel switches to the sub-list. The
                            // header shows the category's text and glyph, and the Voltar entry is
                            // added for any category except Favorites.
                            TpVisualizacaoEsq = 1;
                            Registro_RetornaDetalheImg(CategoriaSel, out string xDescReg, out string xImgReg);
                            TxtTituloCategoria.Text = xDescReg;
                            TxtImgCategoria.Text = xImgReg;
                            TxtImgCategoria.FontFamily = new System.Windows.Media.FontFamily(Configuracoes.FonteCategoria);
                            if (CategoriaSel != descFavoritos)
                            {
                                tbReg.Insert(0, descVoltar);
                            }
                            // Header parts stay collapsed when the description has no glyph or no
                            // text, for example "Carnes" shows only text.
                            if (xImgReg.Length > 0) TxtImgCategoria.Visibility = Visibility.Visible;
                            if (xDescReg.Length > 0) TxtTituloCategoria.Visibility = Visibility.Visible;
                        }
                    }
                    else
                    {
                        TxtTituloCategoria.Text = "Categorias";
                        TxtTituloCategoria.Visibility = Visibility.Visible;
                        tbReg = tbCategorias.Select(x => x.DescricaoCategoria).ToList();
                    }

                    Log.SalvarLog("GradeEsq", DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - 8");
                    // Favorites sorts first. The rest sort by the text after the first '|' when
                    // there is one, otherwise by the whole string, so "X|Bebidas" sorts as
                    // "Bebidas". The Voltar entry inserted above is ordered with the others by its
                    // own text, not kept at index 0.
                    tbReg = tbReg.OrderBy(x => x.Contains("[Favoritos]") ? -1 : 0)
                         .ThenBy(x => x.Split(new char[] { '|' }).Length > 1 ? x.Split(new char[] { '|' })[1] : x.Split(new char[] { '|' })[0])
                         .ToList();

                    // The selected border is derived from the primary background through
                    // AdicionarBrightness with -0.6. Unselected buttons use the background brush
                    // itself as their border.
                    SolidColorBrush xBackground = (SolidColorBrush)this.FindResource("Primaria_Background");
                    SolidColorBrush xBorderSel = new SolidColorBrush(Configuracoes.Cor_Terminal.AdicionarBrightness(xBackground.Color, (decimal)-0.6));
                    SolidColorBrush xBorderNormal = new SolidColorBrush(Colors.Transparent);

                    // Raw description that should look selected: the category in mode 0, the
                    // subcategory in mode 1.
                    string xSelecionado = TpVisualizacaoEsq == 0 ? CategoriaSel : SubcategoriaSel;
                    // If the mode and the entry count match the buttons already present, only the
                    // selection styling is updated instead of recreating every button.
                    bool canReuseCategorias = oldTp == TpVisualizacaoEsq
                                           && GridScrollCategorias.Children.Count == tbReg.Count
                                           && GridScrollCategorias.Children.Count > 0;
                    Button xCtrlSel = null;
                    if (canReuseCategorias)
                    {
                        Log.SalvarLog("GradeEsq", DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - 9 skip rebuild");
                        xCtrlSel = AtualizarSelecaoEsquerda(GridScrollCategorias, xSelecionado, xBackground, xBorderSel);
                    }
                    else
                    {
                    GridScrollCategorias.Children.Clear();
                    Button sfButtonCat = new Button();
                    Grid grdCat = new Grid();
                    TextBlock txtReg = new TextBlock();
                    Image imgReg = new Image();
                    Viewbox VDescReg = new Viewbox();
                    Viewbox VImgReg = new Viewbox();
                    TextBlock txtDescReg = new TextBlock();
                    TextBlock txtImgReg = new TextBlock();
                    Log.SalvarLog("GradeEsq", DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - 9");
                    foreach (string xDescRegistro in tbReg)
                    {
                        // An entry is selected when it matches the selection of the current mode,
                        // compared on the raw description including any glyph prefix.
                        bool xSel = (TpVisualizacaoEsq == 0 && CategoriaSel == xDescRegistro.ToString())
                                 || (TpVisualizacaoEsq == 1 && SubcategoriaSel == xDescRegistro.ToString());
                        // In mode 0 each category gets its own hue. In mode 1 every subcategory
                        // takes the hue of the selected category, matching the strip on that
                        // category's product tiles.
                        Button btn = RetornaCategorias(sfButtonCat, grdCat, txtReg, VDescReg, VImgReg, imgReg,
                                                       txtDescReg, txtImgReg, xBackground, xBorderSel, xBorderNormal,
                                                       xDescRegistro.ToString(),
                                                       TpVisualizacaoEsq == 0 ? dicCategoriaCor[xDescRegistro.ToString()] : dicCategoriaCor[CategoriaSel],
                                                       xSel);
                        if (xSel) xCtrlSel = btn;
                        GridScrollCategorias.Children.Add(btn);
                    }
                    }
                    Log.SalvarLog("GradeEsq", DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - 10");
                    // Remembers the selected button, or the first when none matched, and drops the
                    // highlight from a previously remembered one. The new highlight is applied
                    // only if the category panel currently has keyboard focus.
                    if (GridScrollCategorias.Children.Count > 0)
                    {
                        if (xCtrlSel == null)
                        {
                            xCtrlSel = (Button)GridScrollCategorias.Children[0];
                        }
                        Button oldItemCat = GridScrollCategorias.Tag as Button;
                        if (oldItemCat != null && oldItemCat != xCtrlSel)
                        {
                            Configuracoes.Grid_Terminal.RetiraFocusRegistro(oldItemCat);
                        }
                        GridScrollCategorias.Tag = ((Button)xCtrlSel);
                        if (GridGrade.Tag == GridScrollCategorias)
                        {
                            Configuracoes.Grid_Terminal.AdicionaFocusRegistro(ScrollCategorias, GridScrollCategorias, xCtrlSel, true, this);
                        }
                    }
                    Log.SalvarLog("GradeEsq", DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - 11");
                    TxtTituloProduto.Text = "Todos os Produtos";
                    if (SubcategoriaSel.Length > 0)
                    {
                        Registro_RetornaDetalheImg(SubcategoriaSel, out string xDescReg, out string xImgReg);
                        TxtTituloProduto.Text = xDescReg;
                    }
                    else if (CategoriaSel.Length > 0)
                    {
                        TxtTituloProduto.Text = "Produtos da Categoria";
                    }

                    // Registro_RedimensionarTela compares this tag with the integer it derives
                    // from a width comparison. A 9 never matches that value, so the orientation
                    // block reruns and the rebuilt buttons get their rows or columns.
                    GridCategorias.Tag = 9;
                    Registro_LocalizarDetalhe();
                    Registro_RedimensionarTela();

                    // Same mode keeps the old scroll position. After a mode change, the remembered
                    // button is scrolled into view instead.
                    if (oldTp == TpVisualizacaoEsq)
                    {
                        ScrollCategorias.ScrollToVerticalOffset(xScrollCat);
                    }
                    else if (GridScrollCategorias.Tag != null && GridScrollCategorias.Tag.GetType() == typeof(Button))
                    {
                        Configuracoes.Grid_Terminal.CorrigeFocoScroll(ScrollCategorias, GridScrollCategorias, (Button)GridScrollCategorias.Tag);
                    }
                    Log.SalvarLog("GradeEsq", DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - 12");
                }
                catch (Exception ex)
                {
                    // Failures are reported to the user. The finally block always hides the
                    // loading overlay, including on the early placeholder returns.
                    Configuracoes.MostrarMensagem("Pesquisar Categorias", @"Não foi possível realizar a Pesquisa de Categorias. Detalhe:" + ex.Message, Mensagem.TpMensagem.Erro);
                }
                finally
                {
                    Configuracoes.OcultarCarregando();
                }
            }
            return retornoSel;
        }

        /// <summary>
        /// Splits a description into display text and glyph. Favorites and Voltar map to fixed text
        /// with no glyph. "A|Bebidas" gives glyph "A" and text "Bebidas". A single character such
        /// as "B" is a glyph with empty text, and anything else, like "Carnes", is text only. With
        /// extra pipes, "A|B|C" gives text "B" and the rest is dropped.
        /// </summary>
        void Registro_RetornaDetalheImg(string xDescReg, out string xDescReal, out string xImg)
        {
            if (xDescReg == descFavoritos)
            {
                xDescReal = @"Favoritos";
                xImg = string.Empty;
                return;
            }
            if (xDescReg == descVoltar)
            {
                xDescReal = @"Voltar";
                xImg = string.Empty;
                return;
            }
            xDescReal = string.Empty;
            xImg = string.Empty;

            // A one-character description goes down the split path too. With no '|' the split
            // yields one element, so only the glyph is set.
            if (xDescReg.Contains("|") || xDescReg.Length == 1)
            {
                string[] xArray = xDescReg.Split(new string[] { "|" }, StringSplitOptions.None);
                xImg = xArray[0];
                if (xArray.Length > 1)
                {
                    xDescReal = xArray[1];
                }
            }
            else
            {
                xDescReal = xDescReg;
            }
        }

        /// <summary>
        /// Loads all lookup data. It runs on the worker thread at construction or synchronously
        /// from Registro_LocalizarCategorias. The lists are replaced with empty ones first so they
        /// are never null afterwards, even when loading fails.
        /// </summary>
        void Registro_PreencherTabelas()
        {
            tbCategorias = new List<CategoriasTerminal>();
            tbSubcategorias = new List<SubCategoriaTerminal>();
            try
            {
                var prodService = new clProdutoService();
                // Fills the service's static favorites list for this price table. It is read back
                // on the next line.
                prodService.CarregarFavoritos(IdTabPreco);
                tbFavoritos = clProdutoService.Favoritos;

                // Both fields now reference the same list object.
                tbProdutos = tbFavoritos;

                // The service returns a tuple: Item1 the rows, Item2 an error text, Item3 success.
                // On failure the method stops before the Favorites entries and the color map are
                // built.
                var itemCategoria = prodService.BuscarCategorias("");
                if (itemCategoria.Item3)
                {
                    tbCategorias = itemCategoria.Item1;
                }
                else
                {
                    Configuracoes.MostrarMensagem("Carregar Categorias", @"Ocorreu um problema ao tentar carregar a categoria. Detalhes " + itemCategoria.Item2, Mensagem.TpMensagem.Erro);
                    return;
                }

                var itemSubcategoria = prodService.BuscarSubCategorias("", "");
                if (itemSubcategoria.Item3)
                {
                    tbSubcategorias = itemSubcategoria.Item1;
                }
                else
                {
                    Configuracoes.MostrarMensagem("Carregar SubCategorias", @"Ocorreu um problema ao tentar carregar as SubCategorias. Detalhes " + itemSubcategoria.Item2, Mensagem.TpMensagem.Erro);
                    return;
                }
                // Must run before the color map so the Favorites pseudo-category also receives a
                // hue.
                Registro_PreencherFavoritos();

                // Hues are assigned in the same text order used for display. Three categories
                // "Bebidas", "Carnes", "Doces" get 0, 35 and 70. A repeated description would make
                // Add throw, which the catch below only logs, leaving the map partly filled.
                dicCategoriaCor = new Dictionary<string, int>();
                int i = 0;
                foreach (CategoriasTerminal item in tbCategorias.OrderBy(x => x.DescricaoCategoria.Split(new char[] { '|' }).Length > 1 ? x.DescricaoCategoria.Split(new char[] { '|' })[1] : x.DescricaoCategoria.Split(new char[] { '|' })[0]))
                {
                    dicCategoriaCor.Add(item.DescricaoCategoria, i);
                    i += 35;
                }
            }
            catch (Exception ex)
            {
                // Any other failure is only written to the daily log. The lists keep whatever was
                // assigned before the exception.
                Log.SalvarLogDia("ExibicaoGrade", "Erro ao buscar os produtos. Motivo: " + ex.Message);
            }
        }

        // Atualiza apenas as cores de borda e o peso da fonte da grade lateral existente,
        // retornando o botão atualmente selecionado. Evita recriar os controles Button→Grid→TextBlock
        // quando apenas a seleção mudou.
        Button AtualizarSelecaoEsquerda(Grid xGrid, string xSel, SolidColorBrush xBackground, SolidColorBrush xBorderSel)
        {
            Button xCtrl = null;
            foreach (Button item in xGrid.Children)
            {
                Grid xGridInner = item.Content as Grid;
                if (xGridInner == null || xGridInner.Children.Count == 0) continue;
                TextBlock txt = xGridInner.Children[0] as TextBlock;
                // The hidden first child of each button's inner grid holds the raw description, as
                // built by RetornaCategorias. If nothing matches, null is returned and the caller
                // falls back to the first button.
                bool selecionado = txt != null && txt.Text == xSel;
                item.BorderBrush = selecionado ? xBorderSel : xBackground;
                xGridInner.Background = new SolidColorBrush(Colors.Transparent);
                if (selecionado) xCtrl = item;
                foreach (var child in xGridInner.Children)
                {
                    Viewbox vb = child as Viewbox;
                    TextBlock tb = vb == null ? null : vb.Child as TextBlock;
                    if (tb != null)
                    {
                        tb.FontWeight = selecionado ? FontWeights.Bold : FontWeights.Normal;
                    }
                }
            }
            return xCtrl;
        }

        /// <summary>
        /// Idempotently adds the Favorites pseudo-category and its matching pseudo-subcategory, so
        /// Registro_LocalizarCategorias always finds exactly one subcategory for it. A null
        /// favorites list becomes empty so later Exists calls do not fail.
        /// </summary>
        void Registro_PreencherFavoritos()
        {
            if (tbFavoritos == null)
            {
                tbFavoritos = new List<ProdutoDadosTerminal>();
            }

            if (!tbCategorias.Exists(x => x.DescricaoCategoria == descFavoritos))
            {
                var item = new CategoriasTerminal(descFavoritos);
                tbCategorias.Add(item);
            }

            if (!tbSubcategorias.Exists(x => x.DescricaoCategoria == descFavoritos && x.DescricaoSubCategoria == descFavoritos))
            {
                var item = new SubCategoriaTerminal(descFavoritos, descFavoritos);
                tbSubcategorias.Add(item);
            }
        }

        /// <summary>
        /// Lays the product tiles out row by row in as many equal star columns as fit the panel
        /// width. For example, 830 px with 200 px tiles gives floor(4.15) = 4 columns. Ten tiles
        /// then give 10 / 4 = 2 full rows plus one for the remainder of 2, so 3 auto-height rows.
        /// </summary>
        void Registro_OrganizarGrid()
        {
            int xWidth = MostrandoImagens ? 150 : widthMin;

            Log.SalvarLog("GradeOrg", DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - 1");
            double xQtdeCol = GridScrollRegDetalhe.ActualWidth / xWidth;

            GridScrollRegDetalhe.ColumnDefinitions.Clear();
            GridScrollRegDetalhe.RowDefinitions.Clear();
            Int32 xColumns = Converte.ToInt(Math.Floor(xQtdeCol));
            // Before layout the width can be 0, which would give zero columns and a division by
            // zero below, so at least one column is kept.
            if (xColumns <= 0) xColumns = 1;
            Log.SalvarLog("GradeOrg", DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - 2");
            for (int i = 0; i < xColumns; i++)
            {
                ColumnDefinition xCol = new ColumnDefinition();
                xCol.Width = new GridLength(1, GridUnitType.Star);
                GridScrollRegDetalhe.ColumnDefinitions.Add(xCol);
            }
            Log.SalvarLog("GradeOrg", DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - 3");

            int itens = GridScrollRegDetalhe.Children.Count;
            // Integer division already truncates. The remainder check adds the last partial row.
            Int32 xRows = Converte.ToInt(Math.Floor(Converte.ToDecimal(itens / xColumns, 0)));
            if (itens % xColumns > (double)0) xRows++;
            if (xRows <= 0) xRows = 1;
            Log.SalvarLog("GradeOrg", DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - 4");
            for (int i = 0; i < xRows; i++)
            {
                RowDefinition xRow = new RowDefinition();
                xRow.Height = GridLength.Auto;
                GridScrollRegDetalhe.RowDefinitions.Add(xRow);
            }
            Log.SalvarLog("GradeOrg", DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - 5");
            int Col = 0;
            int Row = 0;
            // Fills left to right, wrapping to the next row after xColumns tiles.
            foreach (Control item in GridScrollRegDetalhe.Children)
            {
                if (Col >= xColumns)
                {
                    Col = 0;
                    Row++;
                }
                Grid.SetColumn(item, Col);
                Grid.SetRow(item, Row);
                Col++;
            }
            Log.SalvarLog("GradeOrg", DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - 6");
        }

        /// <summary>
        /// Toggles a per-store stock list inside a tile. The panel is found by position as child 6
        /// of xGridControle and must be a Grid. If it already holds rows, a second click clears it
        /// and returns. Otherwise it queries stock by product code and adds one shaded row per
        /// store.
        /// </summary>
        public void Registro_CarregarEstoque(int xIdProduto, string codigoProduto, Grid xGridControle)
        {
            Configuracoes.MostrarCarregando("Carregando Estoque", "Localizando a Quantidade em Estoque na Retaguarda Online");

            try
            {
                // Non-empty means the list is open, so this call closes it. The finally block
                // still hides the overlay shown above.
                if (((Grid)xGridControle.Children[6]).Children.Count > 0)
                {
                    ((Grid)xGridControle.Children[6]).Children.Clear();
                    ((Grid)xGridControle.Children[6]).Margin = new Thickness(0);
                    return;
                }

                clProdutoService xProdutoService = new clProdutoService();
                var retorno = xProdutoService.Estoque.BuscarProdutoEstoque(codigoProduto);

                ((Grid)xGridControle.Children[6]).Children.Clear();
                ((Grid)xGridControle.Children[6]).Margin = new Thickness(0, 0, 0, 0);

                // A failed query or an empty result shows a single message row instead of store
                // rows.
                if (!retorno.Item3 || Converte.IsNullOrEmpty<ProdutoEstoqueTerminal>(retorno.Item1))
                {
                    Registro_LimparGridEstoque((Grid)xGridControle.Children[6], "Estoque do Produto não Encontrado");
                    return;
                }

                int i = 0;
                foreach (var item in retorno.Item1)
                {
                    RowDefinition xRow = new RowDefinition();
                    ((Grid)xGridControle.Children[6]).RowDefinitions.Add(xRow);

                    Grid xGrdRow = new Grid();
                    SolidColorBrush xBorderColor = (SolidColorBrush)this.FindResource("Terciaria_Background");
                    // Alternating shades: both start from the tertiary background with saturation
                    // -10, then even rows get brightness -0.25 and odd rows -0.3.
                    if (i % 2 == 0)
                    {
                        xBorderColor = new SolidColorBrush(Configuracoes.Cor_Terminal.AdicionarBrightness(Configuracoes.Cor_Terminal.AdicionarSaturation(xBorderColor.Color, (decimal)-10), (decimal)-0.25));
                    }
                    else
                    {
                        xBorderColor = new SolidColorBrush(Configuracoes.Cor_Terminal.AdicionarBrightness(Configuracoes.Cor_Terminal.AdicionarSaturation(xBorderColor.Color, (decimal)-10), (decimal)-0.3));
                    }

                    xGrdRow.Background = xBorderColor;

                    RowDefinition row1 = new RowDefinition();
                    row1.Height = GridLength.Auto;
                    xGrdRow.RowDefinitions.Add(row1);

                    ColumnDefinition xColumn = new ColumnDefinition();
                    xColumn.Width = new GridLength(1, GridUnitType.Star);
                    xGrdRow.ColumnDefinitions.Add(xColumn);

                    ColumnDefinition xColumnQtde = new ColumnDefinition();
                    xColumnQtde.Width = GridLength.Auto;
                    xGrdRow.ColumnDefinitions.Add(xColumnQtde);

                    Label lblDados = new Label();
                    lblDados.FontSize = 17;
                    lblDados.FontWeight = FontWeights.Bold;
                    lblDados.Content = $"{item.IdLoja} - {item.RazaoSocial}";
                    lblDados.Foreground = new SolidColorBrush(Color.FromArgb(230, 255, 255, 255));

                    TextBlock txtEstoque = new TextBlock();
                    txtEstoque.FontSize = 17;
                    txtEstoque.Inlines.Add("Qtde: ");
                    // The balance is rounded to 4 places and then formatted with the configured
                    // quantity decimals. With 2 decimals, 12.34567 becomes 12.3457 and then
                    // "12.35".
                    var xQtde = Converte.ToDecimal(item.SaldoEstoque, 4);
                    txtEstoque.Inlines.Add(new Bold(new Run(xQtde.ToString("F" + Configuracoes.CasasQtde.ToString()))));
                    txtEstoque.Foreground = new SolidColorBrush(Color.FromArgb(230, 255, 255, 255));
                    txtEstoque.VerticalAlignment = VerticalAlignment.Center;
                    txtEstoque.Margin = new Thickness(0, 0, 10, 0);

                    xGrdRow.Children.Add(lblDados);
                    xGrdRow.Children.Add(txtEstoque);

                    Grid.SetRow(lblDados, 0);
                    Grid.SetRow(txtEstoque, 0);
                    Grid.SetColumn(lblDados, 0);
                    Grid.SetColumn(txtEstoque, 1);

                    ((Grid)xGridControle.Children[6]).Children.Add(xGrdRow);
                    // Each store row goes into the row definition just added, so rows stack in
                    // query order.
                    Grid.SetRow(xGrdRow, ((Grid)xGridControle.Children[6]).RowDefinitions.Count - 1);
                    Grid.SetColumn(xGrdRow, 0);

                    i++;
                }
            }
            catch
            {
                // On any failure it tries to replace partial rows with an error message. If the
                // panel itself is unusable, that attempt's exception is swallowed too.
                try
                {
                    ((Grid)xGridControle.Children[6]).Children.Clear();
                    Registro_LimparGridEstoque((Grid)xGridControle.Children[6], "Não foi possível realizar a Consulta do Estoque");
                }
                catch { }
            }
            finally
            {
                Configuracoes.OcultarCarregando();
            }
        }

        /// <summary>
        /// Adds a non-focusable message button in a new last row of the given grid. The tag link
        /// back to the grid lets it be told apart from real entries.
        /// </summary>
        void Registro_LimparGridEstoque(Grid xGrid, string xMensagem)
        {
            xGrid.Tag = null;
            RowDefinition xRow = new RowDefinition();
            xGrid.RowDefinitions.Add(xRow);

            SolidColorBrush xBorderColor = (SolidColorBrush)this.FindResource("Primaria_Background");
            xBorderColor = new SolidColorBrush(Configuracoes.Cor_Terminal.AdicionarBrightness(Configuracoes.Cor_Terminal.AdicionarSaturation(xBorderColor.Color, (decimal)-10), (decimal)-0.25));

            var xCtrl = new Button();
            xCtrl.Name = @"BrdSemCad";
            xCtrl.Background = xBorderColor;
            xCtrl.Focusable = false;
            xCtrl.Margin = new Thickness(1, 0, 1, 0);
            xCtrl.Padding = new Thickness(10);
            xCtrl.Tag = xGrid;
            xCtrl.Template = (ControlTemplate)this.FindResource("BotaoPadrao");
            xCtrl.OverridesDefaultStyle = true;
            xCtrl.VerticalContentAlignment = VerticalAlignment.Center;
            xCtrl.HorizontalContentAlignment = HorizontalAlignment.Center;

            TextBlock txtDesc = new TextBlock();
            txtDesc.Foreground = (SolidColorBrush)this.FindResource("Primaria_ForeColor");
            txtDesc.FontSize = 18;
            txtDesc.Text = xMensagem;
            txtDesc.TextAlignment = TextAlignment.Center;
            txtDesc.HorizontalAlignment = HorizontalAlignment.Center;
            xCtrl.Content = txtDesc;

            xGrid.Children.Add(xCtrl);
            Grid.SetRow(xCtrl, xGrid.RowDefinitions.Count - 1);
            Grid.SetColumn(xCtrl, 0);
        }

        /// <summary>
        /// Replaces the category buttons with one message button named "BrdSemCad".
        /// Registro_AdicionarFoco checks that name and skips focus. Existing row definitions are
        /// kept, so the message goes into a newly appended last row.
        /// </summary>
        void Registro_LimparGridCategorias(string xMensagem)
        {
            GridScrollCategorias.Children.Clear();
            GridScrollCategorias.Tag = null;

            RowDefinition xRow = new RowDefinition();
            GridScrollCategorias.RowDefinitions.Add(xRow);

            var xCtrl = new Button();
            xCtrl.Name = @"BrdSemCad";
            xCtrl.Background = (SolidColorBrush)this.FindResource("Primaria_Background");
            xCtrl.Focusable = false;
            xCtrl.Margin = new Thickness(0, 0, 0, 0);
            xCtrl.Padding = new Thickness(0);
            xCtrl.Tag = GridScrollCategorias;
            xCtrl.Template = (ControlTemplate)this.FindResource("BotaoPadrao");
            xCtrl.OverridesDefaultStyle = true;
            xCtrl.Height = 48;
            xCtrl.VerticalContentAlignment = VerticalAlignment.Center;
            xCtrl.HorizontalContentAlignment = HorizontalAlignment.Center;
            xCtrl.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFrom("#00FFFFFF");
            xCtrl.BorderThickness = new Thickness(3);
            xCtrl.Cursor = Cursors.Hand;

            TextBlock txtDesc = new TextBlock();
            txtDesc.Foreground = (SolidColorBrush)this.FindResource("Primaria_ForeColor");
            txtDesc.FontSize = 20;
            txtDesc.Text = xMensagem;
            txtDesc.TextAlignment = TextAlignment.Center;
            txtDesc.HorizontalAlignment = HorizontalAlignment.Center;
            xCtrl.Content = txtDesc;

            GridScrollCategorias.Children.Add(xCtrl);
            Grid.SetRow(xCtrl, GridScrollCategorias.RowDefinitions.Count - 1);
            Grid.SetColumn(xCtrl, 0);
        }

        /// <summary>
        /// Same as Registro_LimparGridCategorias for the product panel. The cleared Tag means no
        /// tile is remembered for Enter or focus.
        /// </summary>
        void Registro_LimparGridDireita(string xMensagem)
        {
            GridScrollRegDetalhe.Children.Clear();
            GridScrollRegDetalhe.Tag = null;

            RowDefinition xRow = new RowDefinition();
            GridScrollRegDetalhe.RowDefinitions.Add(xRow);

            var xCtrl = new Button();
            xCtrl.Name = @"BrdSemCad";
            xCtrl.Background = (SolidColorBrush)this.FindResource("Primaria_Background");
            xCtrl.Focusable = false;
            xCtrl.Margin = new Thickness(0, 0, 0, 0);
            xCtrl.Padding = new Thickness(0);
            xCtrl.Tag = GridScrollRegDetalhe;
            xCtrl.Template = (ControlTemplate)this.FindResource("BotaoPadrao");
            xCtrl.OverridesDefaultStyle = true;
            xCtrl.Height = 48;
            xCtrl.VerticalContentAlignment = VerticalAlignment.Center;
            xCtrl.HorizontalContentAlignment = HorizontalAlignment.Center;
            xCtrl.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFrom("#00FFFFFF");
            xCtrl.BorderThickness = new Thickness(3);
            xCtrl.Cursor = Cursors.Hand;

            TextBlock txtDesc = new TextBlock();
            txtDesc.Foreground = (SolidColorBrush)this.FindResource("Primaria_ForeColor");
            txtDesc.FontSize = 20;
            txtDesc.Text = xMensagem;
            txtDesc.TextAlignment = TextAlignment.Center;
            txtDesc.HorizontalAlignment = HorizontalAlignment.Center;
            xCtrl.Content = txtDesc;

            GridScrollRegDetalhe.Children.Add(xCtrl);
            Grid.SetRow(xCtrl, GridScrollRegDetalhe.RowDefinitions.Count - 1);
            Grid.SetColumn(xCtrl, 0);
        }

        /// <summary>
        /// Places the two panels for the current width and rebuilds the category list orientation
        /// when it flips, then re-tiles the products. UpdateLayout runs first so ActualWidth
        /// reflects the latest size before it is compared.
        /// </summary>
        public void Registro_RedimensionarTela()
        {
            Log.SalvarLog("GradeRed", DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - Inicio");
            this.UpdateLayout();

            // Wide: both panels span rows 1–2, product details in column 0 and categories in
            // column 1. Otherwise categories sit in row 1 across both columns with details in row
            // 0 above them.
            if (WidthControle > widthMin)
            {
                Grid.SetRow(GridDetalhe, 1);
                Grid.SetRowSpan(GridDetalhe, 2);
                Grid.SetColumn(GridDetalhe, 0);
                Grid.SetColumnSpan(GridDetalhe, 1);

                Grid.SetRow(GridCategorias, 1);
                Grid.SetRowSpan(GridCategorias, 2);
                Grid.SetColumn(GridCategorias, 1);
                Grid.SetColumnSpan(GridCategorias, 1);
            }
            else
            {
                Grid.SetRow(GridCategorias, 1);
                Grid.SetRowSpan(GridCategorias, 1);
                Grid.SetColumn(GridCategorias, 0);
                Grid.SetColumnSpan(GridCategorias, 2);

                Grid.SetRow(GridDetalhe, 0);
                Grid.SetRowSpan(GridDetalhe, 1);
                Grid.SetColumn(GridDetalhe, 0);
                Grid.SetColumnSpan(GridDetalhe, 2);
            }

            Log.SalvarLog("GradeRed", DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - 1");
            // Embedded mode removes the panel backgrounds so the host's background shows through.
            // The casts assume each panel's child is a Border.
            if (Container)
            {
                GridGradeProdutosTop.Background = new SolidColorBrush(Colors.Transparent);
                GridCategorias.Background = new SolidColorBrush(Colors.Transparent);
                ((Border)GridCategorias.Child).Background = new SolidColorBrush(Colors.Transparent);
                GridDetalhe.Background = new SolidColorBrush(Colors.Transparent);
                ((Border)GridDetalhe.Child).Background = new SolidColorBrush(Colors.Transparent);
            }

            Log.SalvarLog("GradeRed", DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - 2");
            // GridCategorias.Tag caches the last orientation as the integer Converte.ToInt makes
            // of "narrower than widthMin". The corner, scrollbar and reflow work below runs only
            // when that changes, or when the tag was set to 9 to force it.
            if (Converte.ToInt(WidthControle < widthMin) != Converte.ToInt(GridCategorias.Tag))
            {
                GridCategorias.Tag = Converte.ToInt(WidthControle < widthMin);
                // Narrow: categories scroll horizontally as a strip, the detail title is hidden
                // and the corners are rounded to suit the stacked placement.
                if (WidthControle < widthMin)
                {
                    ScrollCategorias.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
                    ScrollCategorias.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;

                    BrdTituloDetalhe.Visibility = Visibility.Collapsed;

                    GridCategorias.CornerRadius = new CornerRadius(0, 0, 20, 0);
                    ((Border)GridCategorias.Child).CornerRadius = new CornerRadius(0, 0, 19, 0);
                    GridCategorias.Margin = new Thickness(0, 0, 0, 20);

                    GridDetalhe.CornerRadius = new CornerRadius(0, 20, 0, 0);
                    ((Border)GridDetalhe.Child).CornerRadius = new CornerRadius(0, 19, 0, 0);
                    GridDetalhe.Margin = new Thickness(0, 0, 0, 10);
                }
                else
                {
                    BrdTituloDetalhe.Visibility = Visibility.Visible;
                    ScrollCategorias.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
                    ScrollCategorias.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
                    GridCategorias.CornerRadius = new CornerRadius(0, 0, 0, 20);
                    ((Border)GridCategorias.Child).CornerRadius = new CornerRadius(0, 0, 0, 0);
                    GridCategorias.Margin = new Thickness(2, 0, 0, 20);
                    GridDetalhe.CornerRadius = new CornerRadius(0, 20, 0, 0);
                    ((Border)GridDetalhe.Child).CornerRadius = new CornerRadius(0, 0, 0, 19);
                    GridDetalhe.Margin = new Thickness(0, 0, 0, 20);
                }

                // Re-places existing category buttons. Wide gives one row per button in a single
                // star column; narrow gives one 150 px column per button in a single row.
                GridScrollCategorias.RowDefinitions.Clear();
                GridScrollCategorias.ColumnDefinitions.Clear();
                Log.SalvarLog("GradeRed", DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - 3");
                foreach (UIElement item in GridScrollCategorias.Children)
                {
                    if (WidthControle > widthMin)
                    {
                        RowDefinition xRowCat = new RowDefinition();
                        GridScrollCategorias.RowDefinitions.Add(xRowCat);
                        Grid.SetRow(item, GridScrollCategorias.RowDefinitions.Count - 1);
                        Grid.SetColumn(item, 0);
                    }
                    else
                    {
                        ColumnDefinition xColCat = new ColumnDefinition();
                        xColCat.Width = new GridLength(150, GridUnitType.Pixel);
                        GridScrollCategorias.ColumnDefinitions.Add(xColCat);
                        Grid.SetColumn(item, GridScrollCategorias.ColumnDefinitions.Count - 1);
                        Grid.SetRow(item, 0);
                    }
                }
                Log.SalvarLog("GradeRed", DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - 4");
                if (WidthControle > widthMin)
                {
                    ColumnDefinition xColCat = new ColumnDefinition();
                    xColCat.Width = new GridLength(1, GridUnitType.Star);
                    GridScrollCategorias.ColumnDefinitions.Add(xColCat);
                }
                else
                {
                    RowDefinition xRowCat = new RowDefinition();
                    GridScrollCategorias.RowDefinitions.Add(xRowCat);
                }
                Log.SalvarLog("GradeRed", DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - 5");
            }
            Log.SalvarLog("GradeRed", DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - 6");
            // Product tiles are re-tiled on every call, since the detail panel width can change
            // without an orientation flip.
            Registro_OrganizarGrid();
        }

        /// <summary>
        /// Fills the product panel for the current selection, capped at TopRegistros = 100 tiles.
        /// Favorites shows the favorites list sorted by category text, then product description.
        /// Other selections filter the local list, then merge in service results. It shows a
        /// loading overlay while working and hides it in the finally block.
        /// </summary>
        void Registro_LocalizarDetalhe()
        {
            Configuracoes.TopRegistros = 100;
            Configuracoes.MostrarCarregando("Buscando Produtos", "Reunindo Informações sobre os Produtos cadastrados na Retaguarda");
            try
            {
                string xIdentificacao = "Grade";
                Log.SalvarLog(xIdentificacao, DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - Inicio");

                Log.SalvarLog(xIdentificacao, DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - Localizar");
                clProdutoService xProduto = new clProdutoService();
                var xRetorno = new List<ProdutoDadosTerminal>();
                if (CategoriaSel == descFavoritos)
                {
                    xRetorno = tbFavoritos
                             .OrderBy(r => r.DescricaoCategoria.Split(new char[] { '|' }).Length > 1 ? r.DescricaoCategoria.Split(new char[] { '|' })[1] : r.DescricaoCategoria.Split(new char[] { '|' })[0])
                             .ThenBy(r => r.DescricaoProduto).ToList();
                }
                else
                {
                    // Case-insensitive match on category and subcategory. An empty selection
                    // compares each field with itself, so it matches everything.
                    xRetorno = tbProdutos
                                 .Where(r => r.DescricaoCategoria.ToUpper() == (string.IsNullOrEmpty(CategoriaSel) ? r.DescricaoCategoria.ToUpper() : CategoriaSel.ToUpper())
                                         && r.DescricaoSubCategoria.ToUpper() == (string.IsNullOrEmpty(SubcategoriaSel) ? r.DescricaoSubCategoria.ToUpper() : SubcategoriaSel.ToUpper()))
                                 .OrderBy(r => r.DescricaoCategoria.Split(new char[] { '|' }).Length > 1 ? r.DescricaoCategoria.Split(new char[] { '|' })[1] : r.DescricaoCategoria.Split(new char[] { '|' })[0])
                                 .ThenBy(r => r.DescricaoProduto).ToList();

                    // Asks the service for the same category and subcategory. Only products whose
                    // IdProduto is not already in the local result are appended, so the merged
                    // list has local matches first and is not re-sorted.
                    List<ProdutoDadosTerminal> tbProdFavoritos = xProduto.BuscarProdutos(CategoriaSel, SubcategoriaSel, "", 0, "", "").Item1;
                    if (Converte.IsNullOrEmpty(xRetorno))
                    {
                        xRetorno = tbProdFavoritos;
                    }
                    else
                    {
                        var idsRetorno = xRetorno.Select(x => x.IdProduto).ToList();
                        tbProdFavoritos = tbProdFavoritos.Where(x => !idsRetorno.Contains(x.IdProduto)).ToList();
                        if (!Converte.IsNullOrEmpty(tbProdFavoritos))
                        {
                            xRetorno.AddRange(tbProdFavoritos);
                        }
                    }
                }

                Log.SalvarLog(xIdentificacao, DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - Retorno");
                // No products at all shows an "N/A" message tile and re-tiles so the message gets
                // a valid row and column.
                if (Converte.IsNullOrEmpty(xRetorno))
                {
                    Registro_LimparGridDireita("N/A");
                    Registro_OrganizarGrid();
                    return;
                }

                TxtTituloProdutoExibido.Text = @"";
                // Header count: 250 matches shows "(100/250 Exibidos)", 37 shows "(37 Exibidos)".
                // Only the first 100 are kept.
                if (xRetorno.Count > Configuracoes.TopRegistros)
                {
                    TxtTituloProdutoExibido.Text = "(" + Configuracoes.TopRegistros + @"/" + xRetorno.Count + @" Exibidos)";
                }

                if (xRetorno.Count <= Configuracoes.TopRegistros)
                {
                    TxtTituloProdutoExibido.Text = "(" + xRetorno.Count + @" Exibidos)";
                }
                xRetorno = xRetorno.Take(Configuracoes.TopRegistros).ToList();


                Log.SalvarLog(xIdentificacao, DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - 1");
                int i = 0;
                Button xSel = null;
                Log.SalvarLog(xIdentificacao, DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - 2");
                GridScrollRegDetalhe.Children.RemoveRange(0, GridScrollRegDetalhe.Children.Count);

                Log.SalvarLog(xIdentificacao, DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - Preencher");
                Dictionary<string, BitmapImage> dicImg = new Dictionary<string, BitmapImage>();
                // Collects photos by product code. A code that appears twice would make Add throw,
                // and the catch below then leaves the previous tiles in place.
                foreach (ProdutoDadosTerminal prod in xRetorno)
                {
                    var imagemProduto = Configuracoes.RetornaFotoProduto(prod.CodigoProduto);
                    if (imagemProduto != null)
                        dicImg.Add(prod.CodigoProduto, imagemProduto);
                }
                BitmapImage xSemImagem = new BitmapImage(new Uri(@"pack://application:,,,/Images/SemImagem.png"));
                BitmapImage xImgFavoritoCheio = new BitmapImage(new Uri(@"pack://application:,,,/Images/Coracao_Cheio.png"));
                BitmapImage xImgFavoritoVazio = new BitmapImage(new Uri(@"pack://application:,,,/Images/Coracao_Vazio.png"));

                // If any listed product has a photo, every tile reserves an image area and
                // products without one get the placeholder. If none do, no tile shows an image.
                MostrandoImagens = dicImg.Count > 0;
                foreach (ProdutoDadosTerminal item in xRetorno)
                {
                    if (!dicImg.ContainsKey(item.CodigoProduto) && MostrandoImagens)
                        dicImg.Add(item.CodigoProduto, xSemImagem);

                    // The heart is filled when the product code is in the favorites list. The
                    // strip hue comes from dicCategoriaCor by the product's category, so a missing
                    // key aborts the whole fill through the catch.
                    Button btn = RetornaGridReg_Produtos(item.IdProduto, item.CodigoProduto, item.DescricaoProduto, item.UnidadeComercial, Converte.ToDecimal(item.ValorUnitario, Configuracoes.CasasValor), item.DescricaoLocal, item.DescricaoCategoria,
                                                        tbFavoritos.Exists(x => x.CodigoProduto == item.CodigoProduto) ? xImgFavoritoCheio : xImgFavoritoVazio,
                                                        MostrandoImagens ? dicImg[item.CodigoProduto] : null);
                    if (i == 0) xSel = btn;
                    GridScrollRegDetalhe.Children.Add(btn);
                    i++;
                }
                Log.SalvarLog(xIdentificacao, DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - Foreach Fim");
                // The first tile becomes the remembered one for Enter and keyboard focus. The
                // highlight is drawn only if the product panel is the active one.
                GridScrollRegDetalhe.Tag = xSel;
                Log.SalvarLog(xIdentificacao, DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - AddFoco");
                if (GridGrade.Tag == GridScrollRegDetalhe)
                {
                    Configuracoes.Grid_Terminal.AdicionaFocusRegistro(ScrollRegDetalhe, GridScrollRegDetalhe, xSel, true, this);
                }
                Log.SalvarLog(xIdentificacao, DateTime.Now.ToString("ddMMyyyy HHmmss fff") + " - Fim");
                Log.SalvarLog(xIdentificacao, @"");
            }
            catch (Exception)
            {
                // Any failure ends the fill silently. The finally block still hides the overlay.
                return;
            }
            finally
            {
                Configuracoes.OcultarCarregando();
            }
        }

        /// <summary>
        /// Builds one left-panel button. Each control parameter is reassigned to a new instance
        /// here, so every button gets its own controls. Its inner grid starts with a hidden
        /// TextBlock holding the raw description and the view mode in its Tag. SfButtonCat_Click
        /// and AtualizarSelecaoEsquerda read it by index 0, so it must stay the first child. Column
        /// 0 holds the color strip and column 1 the text and glyph.
        /// </summary>
        Button RetornaCategorias(Button sfButtonCat, Grid grdCli, TextBlock txtRegistro,
                                 Viewbox xVDescReg, Viewbox xVImgReg, Image imgReg,
                                 TextBlock txtDescReg, TextBlock txtImgReg,
                                 SolidColorBrush xBackground, SolidColorBrush xBorderSel, SolidColorBrush xBorderNormal,
                                 string xDescRegistro, int xHue, bool xSel)
        {
            //https://stackoverflow.com/questions/7781088/how-to-convert-unicode-character-to-image-or-image-source
            sfButtonCat = new Button();
            // Clicks go to SfButtonCat_Click, which reads the description from the hidden first
            // child.
            sfButtonCat.Click += SfButtonCat_Click;

            sfButtonCat.Focusable = false;
            ZenlenexControlExtender.SetBorderRadius(sfButtonCat, new CornerRadius(3));
            sfButtonCat.Tag = GridScrollCategorias;
            sfButtonCat.Background = xBackground;
            // Background ends up white. The selected or normal border brush set next is what marks
            // the selection.
            sfButtonCat.Background = new SolidColorBrush(Colors.White);
            sfButtonCat.Margin = new Thickness(2);
            sfButtonCat.Padding = new Thickness(0);
            sfButtonCat.Template = (ControlTemplate)this.FindResource("BotaoPadrao");
            sfButtonCat.OverridesDefaultStyle = true;
            sfButtonCat.Height = 70;
            if (xSel)
            {
                sfButtonCat.BorderBrush = xBorderSel;
            }
            else
            {
                sfButtonCat.BorderBrush = xBackground;
            }
            sfButtonCat.BorderThickness = new Thickness(3);
            sfButtonCat.Cursor = Cursors.Hand;
            sfButtonCat.HorizontalContentAlignment = HorizontalAlignment.Stretch;
            sfButtonCat.VerticalContentAlignment = VerticalAlignment.Stretch;

            grdCli = new Grid();
            grdCli.Margin = new Thickness(-1);
            RowDefinition xCatRow = new RowDefinition();
            xCatRow.Height = new GridLength(1, GridUnitType.Star);
            grdCli.RowDefinitions.Add(xCatRow);

            ColumnDefinition xCatCol1 = new ColumnDefinition();
            xCatCol1.Width = GridLength.Auto;
            grdCli.ColumnDefinitions.Add(xCatCol1);

            ColumnDefinition xCatCol2 = new ColumnDefinition();
            xCatCol2.Width = new GridLength(1, GridUnitType.Star);
            grdCli.ColumnDefinitions.Add(xCatCol2);

            txtRegistro = new TextBlock();
            txtRegistro.Tag = TpVisualizacaoEsq;
            txtRegistro.Text = xDescRegistro;
            txtRegistro.Visibility = Visibility.Collapsed;
            grdCli.Children.Add(txtRegistro);

            bool xisFavorito = xDescRegistro == descFavoritos;
            bool xisVoltar = xDescRegistro == descVoltar;
            string xDescImg = string.Empty;
            string xDescNorm = string.Empty;

            Registro_RetornaDetalheImg(xDescRegistro, out xDescNorm, out xDescImg);

            xVDescReg = new Viewbox();
            xVImgReg = new Viewbox();

            // Description text in a Viewbox so it shrinks to fit. A non-glyph name over 16
            // characters, such as "Produtos de Limpeza", wraps inside a 200 px block with a taller
            // height cap.
            if (xDescNorm.Length > 0)
            {
                try
                {
                    xVDescReg.MaxHeight = 35;
                    xVDescReg.Margin = new Thickness(10, 0, 10, 0);

                    txtDescReg = new TextBlock();
                    txtDescReg.Text = xDescNorm;
                    txtDescReg.Foreground = xBorderSel;
                    txtDescReg.TextWrapping = TextWrapping.NoWrap;
                    txtDescReg.FontSize = 28;
                    if (xSel) txtDescReg.FontWeight = FontWeights.Bold;
                    if (xDescNorm.Length > 16 && xDescImg.Length == 0)
                    {
                        xVDescReg.MaxHeight = 50;
                        txtDescReg.Width = 200;
                        txtDescReg.TextWrapping = TextWrapping.WrapWithOverflow;
                    }
                    txtDescReg.VerticalAlignment = VerticalAlignment.Center;
                    txtDescReg.TextAlignment = TextAlignment.Center;
                    txtDescReg.TextTrimming = TextTrimming.CharacterEllipsis;
                    xVDescReg.Child = txtDescReg;
                    grdCli.Children.Add(xVDescReg);
                }
                catch { }
            }

            // The glyph part is drawn as large text in the configured category or subcategory
            // font, depending on the current view mode.
            if (xDescImg.Length > 0)
            {
                try
                {
                    xVImgReg.Margin = new Thickness(10, 5, 10, 5);

                    txtImgReg = new TextBlock();
                    txtImgReg.Text = xDescImg;
                    txtImgReg.Foreground = xBorderSel;
                    txtImgReg.TextWrapping = TextWrapping.NoWrap;
                    txtImgReg.FontSize = 50;
                    txtImgReg.VerticalAlignment = VerticalAlignment.Center;
                    txtImgReg.TextAlignment = TextAlignment.Center;
                    txtImgReg.TextTrimming = TextTrimming.CharacterEllipsis;
                    txtImgReg.FontFamily = new System.Windows.Media.FontFamily(TpVisualizacaoEsq == 0 ? Configuracoes.FonteCategoria : Configuracoes.FonteSubcategoria);
                    xVImgReg.Child = txtImgReg;
                    grdCli.Children.Add(xVImgReg);
                }
                catch { }
            }

            // Favorites and Voltar reuse the glyph Viewbox for a bitmap icon. It is recolored by
            // the Loaded handler once it appears.
            if (xisFavorito || xisVoltar)
            {
                try
                {
                    xVImgReg.Margin = new Thickness(10, 5, 10, 5);
                    imgReg = new Image();
                    imgReg.Source = xisFavorito ? new BitmapImage(new Uri(@"pack://application:,,,/Images/Favorito.png")) :
                                                  new BitmapImage(new Uri(@"pack://application:,,,/Images/Voltar.png"));
                    imgReg.Height = 40;
                    imgReg.Width = 40;
                    imgReg.Loaded += Configuracoes.Cor_Terminal.ImagePreto_Loaded;
                    imgReg.VerticalAlignment = VerticalAlignment.Center;
                    xVImgReg.Child = imgReg;
                    grdCli.Children.Add(xVImgReg);
                }
                catch { }
            }

            // When both a glyph or icon and text exist, a second auto row is added. The glyph goes
            // in row 0 and the text in row 1, capped at 15 px high. Precedence groups the first
            // two conditions before the ORs.
            if (xDescNorm.Length > 0 && xDescImg.Length > 0 || xisFavorito || xisVoltar)
            {
                RowDefinition xRowDesc = new RowDefinition();
                xRowDesc.Height = GridLength.Auto;
                grdCli.RowDefinitions.Add(xRowDesc);

                Grid.SetRow(xVImgReg, 0);
                Grid.SetRow(xVDescReg, 1);

                xVDescReg.MaxHeight = 15;
                xVDescReg.Margin = new Thickness(10, 0, 10, 5);
                xVDescReg.VerticalAlignment = VerticalAlignment.Top;
            }

            Grid.SetColumn(xVDescReg, 1);
            Grid.SetColumn(xVImgReg, 1);

            //Marcação Cor
            Border _Border = new Border();
            // Color strip: the tertiary background with its hue shifted by the offset from
            // dicCategoriaCor, for example 35 for the second category.
            _Border.Background = new SolidColorBrush(Configuracoes.Cor_Terminal.AdicionarHue(((SolidColorBrush)this.FindResource("Terciaria_Background")).Color, xHue));
            _Border.Margin = new Thickness(2);
            _Border.Width = 5;
            _Border.CornerRadius = new CornerRadius(2);
            Grid.SetRowSpan(_Border, 3);
            grdCli.Children.Add(_Border);

            sfButtonCat.Content = grdCli;
            return sfButtonCat;
        }

        /// <summary>
        /// Builds one product tile. Its grid has columns auto, star and auto, with the color strip
        /// in column 0. It has three rows: image, description and price/unit. Children 0 and 1 are
        /// hidden TextBlocks with the id and code, which sfButtonProd_Click and BtnEstoque_Click
        /// read by index, so their order must not change.
        /// </summary>
        Button RetornaGridReg_Produtos(int xIdProduto, string xCodProduto, string xDescProduto, string xUCom, decimal xVUnCom, string xDescLocal, string xDescCategoria, BitmapImage xFavorito, BitmapImage xImagem)
        {
            sfButton = new Button();
            // WPF element names must be valid identifiers, so the minus sign of a negative id is
            // removed, giving "BrdProd5" for -5.
            sfButton.Name = @"BrdProd" + xIdProduto.ToString().Replace("-", "");
            sfButton.Focusable = false;
            ZenlenexControlExtender.SetBorderRadius(sfButton, new CornerRadius(3));
            sfButton.Background = (SolidColorBrush)(this.FindResource("Primaria_Background") as SolidColorBrush);
            sfButton.Background = new SolidColorBrush(Colors.White);
            sfButton.Margin = new Thickness(2);
            sfButton.Padding = new Thickness(0, 0, 0, 0);
            sfButton.Tag = GridScrollRegDetalhe;
            sfButton.Template = (ControlTemplate)this.FindResource("BotaoPadrao");
            sfButton.OverridesDefaultStyle = true;
            sfButton.BorderBrush = Brushes.Transparent;
            sfButton.BorderThickness = new Thickness(3);
            sfButton.BorderBrush = (SolidColorBrush)(this.FindResource("Primaria_Background") as SolidColorBrush);

            sfButton.ToolTip = @"Clique para Selecionar este Produto";
            sfButton.Cursor = Cursors.Hand;
            sfButton.HorizontalContentAlignment = HorizontalAlignment.Stretch;
            sfButton.VerticalContentAlignment = VerticalAlignment.Stretch;
            // Clicking the tile raises OnSelecionou through sfButtonProd_Click.
            sfButton.Click += sfButtonProd_Click;

            grdProd = new Grid();
            grdProd.Margin = new Thickness(-1);
            grdProd.ShowGridLines = false;
            txtIdProd = new TextBlock();

            txtIdProd.Text = xIdProduto.ToString();
            txtIdProd.Visibility = Visibility.Collapsed;
            grdProd.Children.Add(txtIdProd);

            txtCodProd = new TextBlock();
            txtCodProd.Text = xCodProduto.ToString();
            txtCodProd.Visibility = Visibility.Collapsed;
            grdProd.Children.Add(txtCodProd);

            Grid grdDesc = new Grid();
            grdDesc.Margin = new Thickness(0, 0, 0, 5);
            grdDesc.ShowGridLines = false;
            grdDesc.VerticalAlignment = VerticalAlignment.Center;
            grdDesc.HorizontalAlignment = HorizontalAlignment.Stretch;
            grdProd.Children.Add(grdDesc);

            txtCod = new TextBlock();
            txtCod.Inlines.Add("COD: ");
            txtCod.Inlines.Add(new Bold(new Run(xCodProduto.ToString())));
            txtCod.Tag = xCodProduto.ToString();
            // Tiles with a photo use smaller text and a tighter top margin to leave room for the
            // 80×80 image.
            txtCod.FontSize = xImagem != null ? 9 : 11;
            txtCod.Name = "TxtCod";
            txtCod.Foreground = (SolidColorBrush)(this.FindResource("Primaria_ForeColor") as SolidColorBrush);
            txtCod.Margin = new Thickness(10, xImagem == null ? 20 : 5, 0, 0);
            txtCod.VerticalAlignment = VerticalAlignment.Bottom;
            txtCod.TextWrapping = TextWrapping.NoWrap;
            txtCod.TextAlignment = TextAlignment.Center;
            txtCod.TextTrimming = TextTrimming.CharacterEllipsis;
            grdDesc.Children.Add(txtCod);

            txtDesc = new TextBlock();
            txtDesc.Text = xDescProduto.ToString();
            txtDesc.FontSize = xImagem != null ? 11 : 13;
            txtDesc.Foreground = (SolidColorBrush)(this.FindResource("Primaria_ForeColor") as SolidColorBrush);
            txtDesc.Margin = new Thickness(10, 0, 0, 0);
            txtDesc.TextWrapping = TextWrapping.Wrap;
            txtDesc.FontWeight = FontWeights.Bold;
            txtDesc.TextAlignment = TextAlignment.Center;
            grdDesc.Children.Add(txtDesc);

            txtVUn = new TextBlock();
            txtVUn.Text = Configuracoes.RetornaValor(xVUnCom);
            txtVUn.TextWrapping = TextWrapping.NoWrap;
            txtVUn.FontSize = 18;
            txtVUn.FontWeight = FontWeights.Bold;
            txtVUn.Foreground = (SolidColorBrush)(this.FindResource("Primaria_ForeColor") as SolidColorBrush);
            txtVUn.Margin = new Thickness(0, 0, 0, 5);
            txtVUn.TextWrapping = TextWrapping.NoWrap;
            txtVUn.TextTrimming = TextTrimming.CharacterEllipsis;
            txtVUn.HorizontalAlignment = HorizontalAlignment.Right;
            txtVUn.VerticalAlignment = VerticalAlignment.Center;
            grdProd.Children.Add(txtVUn);

            txtUnidade = new TextBlock();
            txtUnidade.Text = xUCom.ToString();
            txtUnidade.FontSize = 9;
            txtUnidade.Margin = new Thickness(2, 0, 5, 8);
            txtUnidade.Foreground = (SolidColorBrush)(this.FindResource("Primaria_ForeColor") as SolidColorBrush);
            txtUnidade.TextWrapping = TextWrapping.NoWrap;
            txtUnidade.TextTrimming = TextTrimming.CharacterEllipsis;
            txtUnidade.HorizontalAlignment = HorizontalAlignment.Left;
            txtUnidade.VerticalAlignment = VerticalAlignment.Bottom;
            grdProd.Children.Add(txtUnidade);

            RowDefinition rowProdRep = new RowDefinition();
            // With a photo, row 0 (image) stretches and row 1 (text) sizes to content. Without one
            // the roles swap, and the text row keeps at least 40 px.
            rowProdRep.Height = xImagem == null ? GridLength.Auto : new GridLength(1, GridUnitType.Star);
            grdProd.RowDefinitions.Add(rowProdRep);

            RowDefinition rowProduto = new RowDefinition();
            rowProduto.Height = xImagem != null ? GridLength.Auto : new GridLength(1, GridUnitType.Star);
            rowProduto.MinHeight = 40;
            grdProd.RowDefinitions.Add(rowProduto);

            RowDefinition rowDetalhe = new RowDefinition();
            rowDetalhe.Height = GridLength.Auto;
            grdProd.RowDefinitions.Add(rowDetalhe);

            RowDefinition rowDesc1 = new RowDefinition();
            rowDesc1.Height = GridLength.Auto;
            grdDesc.RowDefinitions.Add(rowDesc1);

            RowDefinition rowDesc2 = new RowDefinition();
            rowDesc2.Height = GridLength.Auto;
            grdDesc.RowDefinitions.Add(rowDesc2);

            RowDefinition rowDesc3 = new RowDefinition();
            rowDesc3.Height = GridLength.Auto;
            grdDesc.RowDefinitions.Add(rowDesc3);

            ColumnDefinition colDesc = new ColumnDefinition();
            colDesc.Width = new GridLength(1, GridUnitType.Star);
            grdDesc.ColumnDefinitions.Add(colDesc);

            // The storage location line appears only when the product has one, in the third row of
            // the description grid.
            if (xDescLocal.Length > 0)
            {
                txtDescLocal = new TextBlock();
                txtDescLocal.Text = @"Localização: " + xDescLocal.ToString();
                txtDescLocal.FontSize = 9;
                txtDescLocal.FontStyle = FontStyles.Italic;
                txtDescLocal.Foreground = (SolidColorBrush)(this.FindResource("Primaria_DestaqueForeColor") as SolidColorBrush);
                txtDescLocal.Margin = new Thickness(5, 0, 5, 0);
                txtDescLocal.TextWrapping = TextWrapping.Wrap;
                txtDescLocal.HorizontalAlignment = HorizontalAlignment.Center;
                txtDescLocal.VerticalAlignment = VerticalAlignment.Top;
                grdDesc.Children.Add(txtDescLocal);
                Grid.SetRow(txtDescLocal, 2);
                Grid.SetColumn(txtDescLocal, 0);
            }

            // The heart button carries the product code in its Tag. It sits top-right above the
            // image through a higher z-index, and its handler marks the click handled so the tile
            // itself is not selected.
            if (xFavorito != null)
            {
                Button btnFavoritar = new Button();
                btnFavoritar.Template = (ControlTemplate)this.FindResource("BotaoPadrao");
                btnFavoritar.Background = new SolidColorBrush(Colors.Transparent);
                btnFavoritar.Margin = new Thickness(3);
                btnFavoritar.BorderThickness = new Thickness(0);
                btnFavoritar.Click += BtnFavoritar_Click;
                btnFavoritar.Width = 24;
                btnFavoritar.Focusable = false;
                btnFavoritar.Tag = xCodProduto;
                btnFavoritar.Height = 24;
                btnFavoritar.VerticalAlignment = VerticalAlignment.Top;
                btnFavoritar.HorizontalAlignment = HorizontalAlignment.Right;
                btnFavoritar.ToolTip = "Adicionar/Remover produto dos Favoritos";
                grdProd.Children.Add(btnFavoritar);

                Image imgFavorito = new Image();
                imgFavorito.Loaded += Configuracoes.Cor_Terminal.ImagePrimaria_Loaded;
                imgFavorito.Source = xFavorito;
                btnFavoritar.Content = imgFavorito;
                Panel.SetZIndex(btnFavoritar, 9);

                Grid.SetColumn(btnFavoritar, 0);
                Grid.SetRow(btnFavoritar, 0);
                Grid.SetRowSpan(btnFavoritar, 2);
                Grid.SetColumnSpan(btnFavoritar, 3);
            }

            // Photo in a white rounded frame spanning the star and right columns of the top row.
            if (xImagem != null)
            {
                Border xBorder = new Border();
                xBorder.CornerRadius = new CornerRadius(3, 3, 0, 0);
                xBorder.Margin = new Thickness(2);
                xBorder.Background = new SolidColorBrush(Colors.White);
                xBorder.HorizontalAlignment = HorizontalAlignment.Stretch;
                xBorder.VerticalAlignment = VerticalAlignment.Stretch;

                Image imgProduto = new Image();
                imgProduto.Margin = new Thickness(5);
                imgProduto.VerticalAlignment = VerticalAlignment.Center;
                imgProduto.Width = 80;
                imgProduto.Height = 80;
                imgProduto.Margin = new Thickness(5);
                imgProduto.HorizontalAlignment = HorizontalAlignment.Center;
                imgProduto.Source = xImagem;

                grdProd.Children.Add(xBorder);
                xBorder.Child = imgProduto;
                Grid.SetColumn(xBorder, 1);
                Grid.SetRow(xBorder, 0);
                Grid.SetColumnSpan(xBorder, 2);
            }

            ColumnDefinition colProdRep1 = new ColumnDefinition();
            colProdRep1.Width = GridLength.Auto;

            ColumnDefinition colProdRep2 = new ColumnDefinition();
            colProdRep2.Width = new GridLength(1, GridUnitType.Star);

            ColumnDefinition colProdRep3 = new ColumnDefinition();
            colProdRep3.Width = GridLength.Auto;

            grdProd.ColumnDefinitions.Add(colProdRep1);
            grdProd.ColumnDefinitions.Add(colProdRep2);
            grdProd.ColumnDefinitions.Add(colProdRep3);

            Border _Border = new Border();
            // Same hue scheme as the category buttons, so tiles match their category's strip. The
            // product's category must be a key in dicCategoriaCor.
            _Border.Background = new SolidColorBrush(Configuracoes.Cor_Terminal.AdicionarHue(((SolidColorBrush)this.FindResource("Terciaria_Background")).Color, dicCategoriaCor[xDescCategoria]));
            _Border.Margin = new Thickness(2);
            _Border.Width = 5;
            _Border.CornerRadius = new CornerRadius(2);
            Grid.SetRowSpan(_Border, 3);
            grdProd.Children.Add(_Border);

            Grid.SetRow(txtCod, 0);
            Grid.SetRow(txtDesc, 1);
            Grid.SetColumn(txtCod, 1);
            Grid.SetColumn(txtDesc, 1);

            // Price sits right-aligned in the middle column and the unit in the right column, both
            // on the bottom row. The description block spans the middle and right columns of row
            // 1.
            Grid.SetRow(txtVUn, 2);
            Grid.SetRow(txtUnidade, 2);
            Grid.SetRow(grdDesc, 1);
            Grid.SetColumn(grdDesc, 1);
            Grid.SetColumnSpan(grdDesc, 2);
            Grid.SetColumn(txtUnidade, 2);
            Grid.SetColumn(txtVUn, 1);

            sfButton.Content = grdProd;

            return sfButton;
        }

        /// <summary>
        /// Toggles the product's favorite state based on current membership and swaps the heart at
        /// once. The tile list is not rebuilt; in the Favorites view the change appears on the next
        /// reload. Marking the event handled stops the Click from bubbling to the enclosing product
        /// button.
        /// </summary>
        void BtnFavoritar_Click(object sender, RoutedEventArgs e)
        {
            Button xBtnFav = sender as Button;
            string xcod = xBtnFav.Tag.ToString();
            if (xcod.Length > 0)
            {
                if (tbFavoritos.Exists(x => x.CodigoProduto == xcod))
                {
                    RemoverProduto(xcod);
                    BitmapImage xImgFavoritoVazio = new BitmapImage(new Uri(@"pack://application:,,,/Images/Coracao_Vazio.png"));
                    ((Image)xBtnFav.Content).Source = xImgFavoritoVazio;
                    // The image is already loaded, so its Loaded handler will not fire again and
                    // is called directly to recolor the new bitmap.
                    Configuracoes.Cor_Terminal.ImagePrimaria_Loaded((Image)xBtnFav.Content, null);
                }
                else
                {
                    AdicionarProduto(xcod);
                    BitmapImage xImgFavoritoCheio = new BitmapImage(new Uri(@"pack://application:,,,/Images/Coracao_Cheio.png"));
                    ((Image)xBtnFav.Content).Source = xImgFavoritoCheio;
                    Configuracoes.Cor_Terminal.ImagePrimaria_Loaded((Image)xBtnFav.Content, null);
                }
            }
            e.Handled = true;
        }
        #endregion

        #endregion

        #region [ CONSTRUTOR ]

        /// <summary>
        /// Initializes colors, makes categories the keyboard target and sets the orientation tag to
        /// 9 so the first layout builds it. It starts a 100 ms timer for debounced resizing and
        /// runs one tick at once. Data then loads on a worker thread, and the left panel is built
        /// back on the UI thread through Dispatcher.Invoke.
        /// </summary>
        public ModoGradeProdutos()
        {
            InitializeComponent();
            Configuracoes.Cor_Terminal.InicializarCores(this);

            Registro_ResetarFocoTela();
            GridCategorias.Tag = 9;
            DispatcherTimer xt = new DispatcherTimer();
            xt.Tick += Xt_Tick;
            xt.Interval = new TimeSpan(0, 0, 0, 0, 100);
            xt.IsEnabled = true;
            // xUltimaAlteracao starts a day in the past, so this call lays out immediately and
            // then pushes the clock ahead.
            Xt_Tick(null, null);

            Thread th = new Thread(() =>
            {
                Registro_PreencherTabelas();
                this.Dispatcher.Invoke(() =>
                {
                    Registro_LocalizarCategorias();
                });
            });
            th.Start();
        }

        #endregion

        #region [ CONTROLES DE EVENTO ]

        void Xt_Tick(object sender, EventArgs e)
        {
            // Lays out once, two seconds after the last width change. Changes at 0 s, 0.5 s and 1
            // s lead to one layout on the first tick after 3 s. Moving the clock a day ahead stops
            // further layouts until the next change.
            if (xUltimaAlteracao.AddSeconds(2) < DateTime.Now)
            {
                Registro_RedimensionarTela();
                xUltimaAlteracao = DateTime.Now.AddDays(1);
            }
        }

        /// <summary>
        /// Height-only changes are ignored because only width affects columns and orientation.
        /// </summary>
        void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Restarts the two-second wait, so continuous resizing postpones layout until it
            // settles.
            if (e.WidthChanged)
            {
                xUltimaAlteracao = DateTime.Now;
            }
        }

        #region [ CONTROLES - BOTÕES E ENTERPRESS ]

        #region [ TECLA ]

        /// <summary>
        /// Keyboard entry point called by the host. Arrows move within the active panel or cross to
        /// the other panel or the host. Enter activates the remembered button, Tab cycles panels
        /// and then the host, and Escape returns to categories and then to Favorites.
        /// </summary>
        public void ManipulaTeclaForm(KeyEventArgs xEvTecla)
        {
            if (xEvTecla.Key == Key.Up || xEvTecla.Key == Key.Down || xEvTecla.Key == Key.Left || xEvTecla.Key == Key.Right)
            {
                if (GridGrade.Tag == GridScrollCategorias)
                {
                    // The arrow that points from the categories toward the products crosses
                    // panels: Left/Right when the list is a vertical column, Up/Down when it is a
                    // horizontal strip. Left with a host handler gives focus to the host instead.
                    if (WidthControle > widthMin && (xEvTecla.Key == Key.Left || xEvTecla.Key == Key.Right) ||
                        WidthControle < widthMin && (xEvTecla.Key == Key.Up || xEvTecla.Key == Key.Down))
                    {
                        GridGrade.Tag = GridScrollRegDetalhe;
                        Registro_RetirarFoco();
                        if (xEvTecla.Key == Key.Left && OnTrocarFoco != null)
                        {
                            OnTrocarFoco();
                        }
                        else {
                            Registro_AdicionarFoco();
                        }
                    }
                    else
                    {
                        Configuracoes.Grid_Terminal.ManipulaRegistrosGrid(ScrollCategorias, GridScrollCategorias, xEvTecla.Key, this, true);
                    }
                    xEvTecla.Handled = true;
                }
                else
                {
                    if (WidthControle > widthMin)
                    {
                        if (xEvTecla.Key == Key.Left || xEvTecla.Key == Key.Right)
                        {
                            // With several tile columns, Left/Right move between tiles. With one
                            // column, Left returns to categories, and Right leaves to the host if
                            // it handles OnTrocarFoco.
                            if (GridScrollRegDetalhe.ColumnDefinitions.Count > 1)
                            {
                                Configuracoes.Grid_Terminal.ManipulaRegistrosGrid(ScrollRegDetalhe, GridScrollRegDetalhe, xEvTecla.Key, this, true);
                            }
                            else if ((GridScrollRegDetalhe.ColumnDefinitions.Count == 1 && xEvTecla.Key == Key.Left) || OnTrocarFoco == null)
                            {
                                GridGrade.Tag = GridScrollCategorias;
                                Registro_RetirarFoco();
                                Registro_AdicionarFoco();
                            }
                            else
                            {
                                OnTrocarFoco?.Invoke();
                            }
                            xEvTecla.Handled = true;
                            return;
                        }
                    }

                    // In the narrow layout, Left/Right leave to the host when it listens.
                    // Otherwise they fall through to normal tile navigation.
                    if (WidthControle < widthMin)
                    {
                        if (xEvTecla.Key == Key.Left || xEvTecla.Key == Key.Right)
                        {
                            if (OnTrocarFoco != null)
                            {
                                OnTrocarFoco?.Invoke();
                                xEvTecla.Handled = true;
                                return;
                            }
                        }
                    }
                    Configuracoes.Grid_Terminal.ManipulaRegistrosGrid(ScrollRegDetalhe, GridScrollRegDetalhe, xEvTecla.Key, this, true);
                }
                xEvTecla.Handled = true;
            }
            else if (xEvTecla.Key == Key.Return)
            {
                if (GridGrade.Tag == GridScrollCategorias)
                {
                    // Enter replays the remembered button's click with null event args. Both click
                    // handlers ignore their args.
                    if (GridScrollCategorias.Tag is Button)
                    {
                        SfButtonCat_Click(GridScrollCategorias.Tag, null);
                    }
                }
                else if (GridScrollRegDetalhe.Tag is Button)
                {
                    sfButtonProd_Click(GridScrollRegDetalhe.Tag, null);
                }
                xEvTecla.Handled = true;
            }
            else if (xEvTecla.Key == Key.Tab)
            {
                if (GridGrade.Tag == GridScrollCategorias)
                {
                    GridGrade.Tag = GridScrollRegDetalhe;
                    Registro_RetirarFoco();
                    Registro_AdicionarFoco();
                }
                else if (GridGrade.Tag == GridScrollRegDetalhe)
                {
                    if (OnTrocarFoco != null)
                    {
                        OnTrocarFoco?.Invoke();
                    }
                    else
                    {
                        GridGrade.Tag = GridScrollCategorias;
                        Registro_RetirarFoco();
                        Registro_AdicionarFoco();
                    }
                }
            }
            else if (xEvTecla.Key == Key.Escape)
            {
                // First Escape from the products only returns focus to the categories.
                if (GridGrade.Tag == GridScrollRegDetalhe)
                {
                    GridGrade.Tag = GridScrollCategorias;
                    Registro_RetirarFoco();
                    Registro_AdicionarFoco();
                    xEvTecla.Handled = true;
                    return;
                }

                // Otherwise the selection resets to Favorites. If the rebuild reports an
                // auto-selected single subcategory (Favorites always does) and this is embedded,
                // Escape is left unhandled so the host can react. The selection is set back to
                // Favorites in that case as well.
                if (SubcategoriaSel.Length > 0)
                {
                    SubcategoriaSel = string.Empty;
                    CategoriaSel = descFavoritos;
                    xEvTecla.Handled = true;
                }
                else if (CategoriaSel.Length > 0)
                {
                    CategoriaSel = descFavoritos;
                    xEvTecla.Handled = true;
                }

                if (Registro_LocalizarCategorias() && Container)
                {
                    SubcategoriaSel = string.Empty;
                    CategoriaSel = descFavoritos;
                    xEvTecla.Handled = false;
                }
            }
        }
        #endregion

        /// <summary>
        /// Returns the left panel to Favorites. The Voltar entry uses the same path.
        /// </summary>
        void BtnCancelarCategoria_Click(object sender, RoutedEventArgs e)
        {
            SubcategoriaSel = string.Empty;
            CategoriaSel = descFavoritos;
            Registro_LocalizarCategorias();
        }

        /// <summary>
        /// Expects the sender inside a grid laid out like a product tile, with the id at child 0,
        /// the code at child 1, and a stock Grid at child 6.
        /// </summary>
        void BtnEstoque_Click(object sender, RoutedEventArgs e)
        {
            Button xBtn = (Button)sender;
            Grid xGrd = (Grid)xBtn.Parent;
            int xCod = Converte.ToInt(((TextBlock)xGrd.Children[0]).Text.ToString());
            string xProduto = ((TextBlock)xGrd.Children[1]).Text.ToString().ToString();
            Registro_CarregarEstoque(xCod, xProduto, xGrd);
            e.Handled = true;
        }

        /// <summary>
        /// Clears only the subcategory. If the category has exactly one subcategory, the rebuild
        /// selects it again at once.
        /// </summary>
        void BtnCancelarSubcategoria_Click(object sender, RoutedEventArgs e)
        {
            SubcategoriaSel = string.Empty;
            Registro_LocalizarCategorias();
        }

        /// <summary>
        /// Reads the id and code from the tile's hidden first two children. An id that does not
        /// parse is passed as whatever Converte.ToInt returns.
        /// </summary>
        void sfButtonProd_Click(object sender, RoutedEventArgs e)
        {
            int xCod = Converte.ToInt(((TextBlock)((Grid)((Button)sender).Content).Children[0]).Text);
            string xProduto = ((TextBlock)((Grid)((Button)sender).Content).Children[1]).Text;
            OnSelecionou?.Invoke(xCod, xProduto);
        }

        /// <summary>
        /// In category mode, clicking the already selected category does nothing, and another
        /// category selects it with the subcategory cleared. In subcategory mode, clicking the
        /// selected subcategory deselects it so the whole category shows. For example, choosing
        /// "Bebidas" with subcategories "Cervejas" and "Sucos" lists Voltar, Cervejas and Sucos and
        /// shows every Bebidas product until one is picked.
        /// </summary>
        void SfButtonCat_Click(object sender, RoutedEventArgs e)
        {
            string xDescReg = ((TextBlock)((Grid)((Button)sender).Content).Children[0]).Text.ToString();
            if (xDescReg == descVoltar)
            {
                BtnCancelarCategoria_Click(null, null);
                return;
            }
            if (TpVisualizacaoEsq == 0)
            {
                if (xDescReg == CategoriaSel)
                {
                    return;
                }
                CategoriaSel = xDescReg;
                SubcategoriaSel = string.Empty;
            }
            else
            {
                if (xDescReg == SubcategoriaSel)
                {
                    SubcategoriaSel = string.Empty;
                }
                else
                {
                    SubcategoriaSel = xDescReg;
                }
            }
            Registro_LocalizarCategorias();
        }
        #endregion
        #endregion
    }
}
