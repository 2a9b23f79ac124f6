// Stand-in for the maker's WPF toolkit: keyboard navigation over a Grid of Buttons. The selected Button is kept in
// the Grid's Tag (003 reads it there), shown by a border in the scheme's highlight colour and scrolled into view.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Zenlenex_Framework.WPF.Toolkit
{
    public class clGrid
    {
        readonly clCores xCores;

        /// <summary>The border a Button had before it was highlighted, put back by RetiraFocusRegistro.</summary>
        static readonly ConditionalWeakTable<Button, object[]> BordasOriginais = new ConditionalWeakTable<Button, object[]>();

        public clGrid(clCores cores)
        {
            xCores = cores;
        }

        /// <summary>
        /// Selects registro in grid: the previous selection loses its highlight, registro gets it (when foco) and is
        /// scrolled into view. dono, the screen holding the grid, is not needed here.
        /// </summary>
        public void AdicionaFocusRegistro(ScrollViewer scroll, Grid grid, Button registro, bool foco, FrameworkElement dono)
        {
            if (registro == null)
                return;
            Button xAnterior = grid?.Tag as Button;
            if (xAnterior != null && !ReferenceEquals(xAnterior, registro))
                RetiraFocusRegistro(xAnterior);
            if (grid != null)
                grid.Tag = registro;
            if (foco)
            {
                object[] xBorda;
                if (!BordasOriginais.TryGetValue(registro, out xBorda))
                    BordasOriginais.Add(registro, new[] { registro.ReadLocalValue(Control.BorderBrushProperty), registro.ReadLocalValue(Control.BorderThicknessProperty) });
                registro.BorderBrush = new SolidColorBrush(xCores.Cor(2, "DestaqueForeColor"));
                registro.BorderThickness = new Thickness(3);
            }
            CorrigeFocoScroll(scroll, grid, registro);
        }

        /// <summary>Takes the highlight off registro, giving back the border it had.</summary>
        public void RetiraFocusRegistro(Button registro)
        {
            object[] xBorda;
            if (registro == null || !BordasOriginais.TryGetValue(registro, out xBorda))
                return;
            Restaurar(registro, Control.BorderBrushProperty, xBorda[0]);
            Restaurar(registro, Control.BorderThicknessProperty, xBorda[1]);
            BordasOriginais.Remove(registro);
        }

        static void Restaurar(DependencyObject obj, DependencyProperty propriedade, object valor)
        {
            if (valor == DependencyProperty.UnsetValue)
                obj.ClearValue(propriedade);
            else
                obj.SetValue(propriedade, valor);
        }

        /// <summary>Scrolls scroll so that registro is wholly visible.</summary>
        public void CorrigeFocoScroll(ScrollViewer scroll, Grid grid, Button registro)
        {
            if (scroll == null || registro == null || !registro.IsDescendantOf(scroll))
            {
                registro?.BringIntoView();
                return;
            }
            Point xPos = registro.TranslatePoint(new Point(0, 0), scroll);
            if (xPos.Y < 0)
                scroll.ScrollToVerticalOffset(scroll.VerticalOffset + xPos.Y);
            else if (xPos.Y + registro.ActualHeight > scroll.ViewportHeight)
                scroll.ScrollToVerticalOffset(scroll.VerticalOffset + xPos.Y + registro.ActualHeight - scroll.ViewportHeight);
            if (xPos.X < 0)
                scroll.ScrollToHorizontalOffset(scroll.HorizontalOffset + xPos.X);
            else if (xPos.X + registro.ActualWidth > scroll.ViewportWidth)
                scroll.ScrollToHorizontalOffset(scroll.HorizontalOffset + xPos.X + registro.ActualWidth - scroll.ViewportWidth);
        }

        /// <summary>
        /// Moves the selection of grid by an arrow key: Up/Down to the nearest row above/below (closest column),
        /// Left/Right to the previous/next Button. Positions come from Grid.Row/Grid.Column, or, when colunas is
        /// given, from the children's order laid out in that many columns. circular wraps around at the ends.
        /// With nothing selected the first Button is selected.
        /// </summary>
        public void ManipulaRegistrosGrid(ScrollViewer scroll, Grid grid, Key tecla, FrameworkElement dono, bool circular = false, int colunas = 0)
        {
            if (grid == null || !(tecla == Key.Up || tecla == Key.Down || tecla == Key.Left || tecla == Key.Right))
                return;
            List<Button> xBotoes = grid.Children.OfType<Button>().Where(x => x.Visibility == Visibility.Visible).ToList();
            if (xBotoes.Count == 0)
                return;
            Func<Button, int, Tuple<int, int>> xPosicao = (b, i) => colunas > 0 ? Tuple.Create(i / colunas, i % colunas) : Tuple.Create(Grid.GetRow(b), Grid.GetColumn(b));
            List<Tuple<Button, int, int>> xRegs = xBotoes.Select((b, i) => { var p = xPosicao(b, i); return Tuple.Create(b, p.Item1, p.Item2); }).ToList();
            // Buttons not laid out in distinct cells are walked in the children's order, one a row.
            if (xRegs.Select(x => Tuple.Create(x.Item2, x.Item3)).Distinct().Count() < xRegs.Count)
                xRegs = xBotoes.Select((b, i) => Tuple.Create(b, i, 0)).ToList();
            xRegs = xRegs.OrderBy(x => x.Item2).ThenBy(x => x.Item3).ToList();

            int xAtual = xRegs.FindIndex(x => ReferenceEquals(x.Item1, grid.Tag));
            Button xNovo = null;
            if (xAtual < 0)
                xNovo = xRegs[0].Item1;
            else if (tecla == Key.Left || tecla == Key.Right)
            {
                int xIndice = xAtual + (tecla == Key.Right ? 1 : -1);
                if (circular)
                    xIndice = (xIndice + xRegs.Count) % xRegs.Count;
                if (xIndice >= 0 && xIndice < xRegs.Count)
                    xNovo = xRegs[xIndice].Item1;
            }
            else
            {
                int xLinha = xRegs[xAtual].Item2, xColuna = xRegs[xAtual].Item3;
                bool xDescer = tecla == Key.Down;
                var xLinhas = xRegs.Select(x => x.Item2).Where(l => xDescer ? l > xLinha : l < xLinha).ToList();
                if (xLinhas.Count == 0 && circular)
                    xLinhas = xRegs.Select(x => x.Item2).ToList();
                if (xLinhas.Count > 0)
                {
                    // The row next to the current one, or, wrapping round, the row at the other end.
                    int xDestino = xDescer ? xLinhas.Min() : xLinhas.Max();
                    xNovo = xRegs.Where(x => x.Item2 == xDestino).OrderBy(x => Math.Abs(x.Item3 - xColuna)).First().Item1;
                }
            }
            if (xNovo != null)
                AdicionaFocusRegistro(scroll, grid, xNovo, true, dono);
        }

        /// <summary>
        /// Moves foco through the Buttons of several grids taken as one list, in the grids' order: Up/Left to the
        /// previous, Down/Right to the next; circular wraps around. With nothing selected the first Button is selected.
        /// </summary>
        public void ManipulaRegistrosGrid(ref Button foco, Grid[] grids, Key tecla, FrameworkElement dono, bool circular = false)
        {
            if (!(tecla == Key.Up || tecla == Key.Down || tecla == Key.Left || tecla == Key.Right))
                return;
            List<Button> xBotoes = grids.SelectMany(g => g.Children.OfType<Button>().Where(x => x.Visibility == Visibility.Visible)
                                                             .OrderBy(Grid.GetRow).ThenBy(Grid.GetColumn)).ToList();
            if (xBotoes.Count == 0)
                return;
            Button xAnterior = foco;
            int xIndice = xBotoes.IndexOf(foco);
            if (xIndice < 0)
                xIndice = 0;
            else
            {
                xIndice += tecla == Key.Down || tecla == Key.Right ? 1 : -1;
                if (circular)
                    xIndice = (xIndice + xBotoes.Count) % xBotoes.Count;
                if (xIndice < 0 || xIndice >= xBotoes.Count)
                    return;
            }
            foco = xBotoes[xIndice];
            RetiraFocusRegistro(xAnterior);
            Grid xGrid = (Grid)foco.Parent;
            AdicionaFocusRegistro(xGrid.Parent as ScrollViewer, xGrid, foco, true, dono);
        }
    }
}
