// Stand-in for the maker's toolkit (namespace Zenlenex_Framework.Util): attached behaviour that lets a ScrollViewer
// be panned by dragging, with a finger (the ScrollViewer's own PanningMode) or with the mouse (handled here).
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Zenlenex_Framework.Util
{
    public static class TouchScrolling
    {
        /// <summary>A press moves this many pixels before it counts as a drag rather than a click.</summary>
        const double Limiar = 10;

        class Arraste
        {
            public Point Inicio;
            public double OffsetVertical, OffsetHorizontal;
            public bool Pressionado, Movendo;
        }

        static readonly ConditionalWeakTable<ScrollViewer, Arraste> Arrastes = new ConditionalWeakTable<ScrollViewer, Arraste>();

        public static readonly DependencyProperty IsEnabledProperty =
            DependencyProperty.RegisterAttached("IsEnabled", typeof(bool), typeof(TouchScrolling), new PropertyMetadata(false, IsEnabledChanged));

        public static void SetIsEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(IsEnabledProperty, value);
        }

        static void IsEnabledChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            ScrollViewer xScroll = obj as ScrollViewer;
            if (xScroll == null)
                return;
            xScroll.PreviewMouseLeftButtonDown -= Scroll_MouseDown;
            xScroll.PreviewMouseMove -= Scroll_MouseMove;
            xScroll.PreviewMouseLeftButtonUp -= Scroll_MouseUp;
            if ((bool)e.NewValue)
            {
                xScroll.PanningMode = PanningMode.Both;
                xScroll.PreviewMouseLeftButtonDown += Scroll_MouseDown;
                xScroll.PreviewMouseMove += Scroll_MouseMove;
                xScroll.PreviewMouseLeftButtonUp += Scroll_MouseUp;
            }
            else
            {
                xScroll.PanningMode = PanningMode.None;
                Arrastes.Remove(xScroll);
            }
        }

        static void Scroll_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Touch is panned by PanningMode; only a real mouse is handled here.
            if (e.StylusDevice != null)
                return;
            ScrollViewer xScroll = (ScrollViewer)sender;
            Arraste xArraste = Arrastes.GetOrCreateValue(xScroll);
            xArraste.Inicio = e.GetPosition(xScroll);
            xArraste.OffsetVertical = xScroll.VerticalOffset;
            xArraste.OffsetHorizontal = xScroll.HorizontalOffset;
            xArraste.Pressionado = true;
            xArraste.Movendo = false;
        }

        static void Scroll_MouseMove(object sender, MouseEventArgs e)
        {
            ScrollViewer xScroll = (ScrollViewer)sender;
            Arraste xArraste;
            if (!Arrastes.TryGetValue(xScroll, out xArraste) || !xArraste.Pressionado || e.LeftButton != MouseButtonState.Pressed)
                return;
            Vector xDesloc = e.GetPosition(xScroll) - xArraste.Inicio;
            if (!xArraste.Movendo && xDesloc.Length > Limiar)
            {
                xArraste.Movendo = true;
                xScroll.CaptureMouse();
            }
            if (xArraste.Movendo)
            {
                xScroll.ScrollToVerticalOffset(xArraste.OffsetVertical - xDesloc.Y);
                xScroll.ScrollToHorizontalOffset(xArraste.OffsetHorizontal - xDesloc.X);
                e.Handled = true;
            }
        }

        static void Scroll_MouseUp(object sender, MouseButtonEventArgs e)
        {
            ScrollViewer xScroll = (ScrollViewer)sender;
            Arraste xArraste;
            if (!Arrastes.TryGetValue(xScroll, out xArraste))
                return;
            xArraste.Pressionado = false;
            if (xArraste.Movendo)
            {
                // A drag is not a click on the button it started on.
                xArraste.Movendo = false;
                xScroll.ReleaseMouseCapture();
                e.Handled = true;
            }
        }
    }
}
