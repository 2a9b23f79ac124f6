/*
 * Defines attached properties that let XAML place extra appearance values on any element: four
 * Brush properties and one CornerRadius. Each property has a static Get and Set pair so XAML can
 * read and write it as ZenlenexControlExtender.Name. No metadata or change callback is registered,
 * so setting a value has no effect by itself. A value only shows up where a style or template
 * reads the property.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace TelriZo.TerminalClient.Wpf.Code
{
    public class ZenlenexControlExtender
    {        
        #region BackgroundHover

        /// <summary>
        /// Registered without metadata, so an element that never sets it reads null.
        /// </summary>
        public static readonly DependencyProperty BackgroundHoverProperty =
            DependencyProperty.RegisterAttached("BackgroundHover", typeof(Brush), typeof(ZenlenexControlExtender));

        public static Brush GetBackgroundHover(DependencyObject obj)
        {
            return (Brush)obj.GetValue(BackgroundHoverProperty);
        }

        public static void SetBackgroundHover(DependencyObject obj, Brush value)
        {
            obj.SetValue(BackgroundHoverProperty, value);
        }

        #endregion

        #region BackgroundDown

        /// <summary>
        /// Same registration pattern as BackgroundHover, so an unset element also reads null here.
        /// </summary>
        public static readonly DependencyProperty BackgroundDownProperty =
            DependencyProperty.RegisterAttached("BackgroundDown", typeof(Brush), typeof(ZenlenexControlExtender));

        public static Brush GetBackgroundDown(DependencyObject obj)
        {
            return (Brush)obj.GetValue(BackgroundDownProperty);
        }

        public static void SetBackgroundDown(DependencyObject obj, Brush value)
        {
            obj.SetValue(BackgroundDownProperty, value);
        }

        #endregion

        #region BackgroundFocus

        /// <summary>
        /// Same pattern again; GetBackgroundFocus casts the stored value straight to Brush.
        /// </summary>
        public static readonly DependencyProperty BackgroundFocusProperty =
            DependencyProperty.RegisterAttached("BackgroundFocus", typeof(Brush), typeof(ZenlenexControlExtender));

        public static Brush GetBackgroundFocus(DependencyObject obj)
        {
            return (Brush)obj.GetValue(BackgroundFocusProperty);
        }

        public static void SetBackgroundFocus(DependencyObject obj, Brush value)
        {
            obj.SetValue(BackgroundFocusProperty, value);
        }

        #endregion
        
        #region BackgroundChecked

        /// <summary>
        /// Same pattern as the other brushes; an unset element reads null.
        /// </summary>
        public static readonly DependencyProperty BackgroundCheckedProperty =
            DependencyProperty.RegisterAttached("BackgroundChecked", typeof(Brush), typeof(ZenlenexControlExtender));

        public static Brush GetBackgroundChecked(DependencyObject obj)
        {
            return (Brush)obj.GetValue(BackgroundCheckedProperty);
        }

        public static void SetBackgroundChecked(DependencyObject obj, Brush value)
        {
            obj.SetValue(BackgroundCheckedProperty, value);
        }

        #endregion
        
        #region BorderRadius

        /// <summary>
        /// CornerRadius is a value type and no default is given, so an unset element reads all four
        /// corners as 0. GetBorderRadius therefore never sees null when it unboxes.
        /// </summary>
        public static readonly DependencyProperty BorderRadiusProperty =
            DependencyProperty.RegisterAttached("BorderRadius", typeof(CornerRadius), typeof(ZenlenexControlExtender));

        public static CornerRadius GetBorderRadius(DependencyObject obj)
        {
            return (CornerRadius)obj.GetValue(BorderRadiusProperty);
        }

        public static void SetBorderRadius(DependencyObject obj, CornerRadius value)
        {
            obj.SetValue(BorderRadiusProperty, value);
        }

        #endregion
    }
}
