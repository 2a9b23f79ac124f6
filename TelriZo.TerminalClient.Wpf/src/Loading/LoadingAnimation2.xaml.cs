using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TelriZo.TerminalClient.Wpf.Loading
{
    /// <summary>
    /// Spinner shown while the scale screen waits; Fill is the colour of its dots.
    /// </summary>
    public partial class LoadingAnimation2 : UserControl
    {
        public static readonly DependencyProperty FillProperty = DependencyProperty.Register("Fill", typeof(SolidColorBrush), typeof(LoadingAnimation2), new PropertyMetadata(Brushes.Gray));

        public SolidColorBrush Fill
        {
            get { return (SolidColorBrush)GetValue(FillProperty); }
            set { SetValue(FillProperty, value); }
        }

        public LoadingAnimation2()
        {
            InitializeComponent();
        }
    }
}
