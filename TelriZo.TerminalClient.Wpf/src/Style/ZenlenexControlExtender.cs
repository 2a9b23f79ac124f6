/*
 * Declares six attached dependency properties that let XAML put extra visual values on any
 * element: four hover, pressed, focus and checked background brushes, a corner radius and an image
 * source. Each property is a static registration plus a Get/Set pair that reads or writes it
 * through GetValue and SetValue on the target object. This class only stores the values and adds
 * no behavior of its own. Because no PropertyMetadata is supplied, an unset brush or image reads
 * back as null and an unset corner radius reads back as all zeros.
 */
using System.Windows;
using System.Windows.Media;

namespace TelriZo.TerminalClient.Wpf.Style
{
    /// <summary>
    /// Never instantiated for its values, since every member is static and acts on the
    /// DependencyObject passed in.
    /// </summary>
    public class ZenlenexControlExtender
    {
        /// <summary>
        /// The owner type is this class and not a control, so the property can be attached to any
        /// element type.
        /// </summary>
        public static readonly DependencyProperty BackgroundHoverProperty = DependencyProperty.RegisterAttached("BackgroundHover", typeof(Brush), typeof(ZenlenexControlExtender));
        /// <summary>
        /// The static Get/Set pair named after the property is what lets XAML use the attached
        /// syntax, for example ZenlenexControlExtender.BackgroundHover.
        /// </summary>
        public static Brush GetBackgroundHover(DependencyObject obj)
        {
            // The cast is safe for values set through SetBackgroundHover, because registration
            // restricts the value to Brush, and an unset value comes back as null.
            return (Brush)obj.GetValue(BackgroundHoverProperty);
        }
        public static void SetBackgroundHover(DependencyObject obj, Brush value)
        {
            obj.SetValue(BackgroundHoverProperty, value);
        }


        public static readonly DependencyProperty BackgroundDownProperty = DependencyProperty.RegisterAttached("BackgroundDown", typeof(Brush), typeof(ZenlenexControlExtender));
        public static Brush GetBackgroundDown(DependencyObject obj)
        {
            return (Brush)obj.GetValue(BackgroundDownProperty);
        }
        public static void SetBackgroundDown(DependencyObject obj, Brush value)
        {
            obj.SetValue(BackgroundDownProperty, value);
        }

        public static readonly DependencyProperty BackgroundFocusProperty = DependencyProperty.RegisterAttached("BackgroundFocus", typeof(Brush), typeof(ZenlenexControlExtender));
        public static Brush GetBackgroundFocus(DependencyObject obj)
        {
            return (Brush)obj.GetValue(BackgroundFocusProperty);
        }
        public static void SetBackgroundFocus(DependencyObject obj, Brush value)
        {
            obj.SetValue(BackgroundFocusProperty, value);
        }


        public static readonly DependencyProperty BackgroundCheckedProperty = DependencyProperty.RegisterAttached("BackgroundChecked", typeof(Brush), typeof(ZenlenexControlExtender));
        public static Brush GetBackgroundChecked(DependencyObject obj)
        {
            return (Brush)obj.GetValue(BackgroundCheckedProperty);
        }
        public static void SetBackgroundChecked(DependencyObject obj, Brush value)
        {
            obj.SetValue(BackgroundCheckedProperty, value);
        }


        /// <summary>
        /// CornerRadius is a struct, so an unset value reads back as the default with every corner
        /// at zero, not null.
        /// </summary>
        public static readonly DependencyProperty BorderRadiusProperty = DependencyProperty.RegisterAttached("BorderRadius", typeof(CornerRadius), typeof(ZenlenexControlExtender));
        public static CornerRadius GetBorderRadius(DependencyObject obj)
        {
            // The unboxing cast cannot meet null here, because the property's default is a
            // CornerRadius value.
            return (CornerRadius)obj.GetValue(BorderRadiusProperty);
        }
        public static void SetBorderRadius(DependencyObject obj, CornerRadius value)
        {
            obj.SetValue(BorderRadiusProperty, value);
        }

        /// <summary>
        /// Registered with typeof(ImageSource), so any ImageSource subclass, such as a bitmap or
        /// drawing image, is accepted.
        /// </summary>
        public static readonly DependencyProperty ImageSourceProperty = DependencyProperty.RegisterAttached("ImageSource", typeof(ImageSource), typeof(ZenlenexControlExtender));
        public static ImageSource GetImageSource(DependencyObject obj)
        {
            return (ImageSource)obj.GetValue(ImageSourceProperty);
        }
        public static void SetImageSource(DependencyObject obj, ImageSource value)
        {
            obj.SetValue(ImageSourceProperty, value);
        }
    }
}
