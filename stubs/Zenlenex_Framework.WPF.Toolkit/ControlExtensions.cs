// Stand-in for the maker's toolkit (namespace Zenlenex_Framework.Util): extension setters for the attached
// properties of 003's own TelriZo.TerminalClient.Wpf.Style.ZenlenexControlExtender. This library cannot
// reference 003, so the owner type is found by name among the loaded assemblies and its registered
// DependencyProperty read from the static "<Name>Property" field.
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Media;

namespace Zenlenex_Framework.Util
{
    public static class ControlExtensions
    {
        const string TipoExtender = "TelriZo.TerminalClient.Wpf.Style.ZenlenexControlExtender";

        public static void SetBackgroundHover(this DependencyObject obj, Brush value) { Definir(obj, "BackgroundHover", value); }
        public static void SetBackgroundDown(this DependencyObject obj, Brush value) { Definir(obj, "BackgroundDown", value); }
        public static void SetBackgroundFocus(this DependencyObject obj, Brush value) { Definir(obj, "BackgroundFocus", value); }
        public static void SetBackgroundChecked(this DependencyObject obj, Brush value) { Definir(obj, "BackgroundChecked", value); }
        public static void SetBorderRadius(this DependencyObject obj, CornerRadius value) { Definir(obj, "BorderRadius", value); }

        static void Definir(DependencyObject obj, string propriedade, object valor)
        {
            Type xDono = AppDomain.CurrentDomain.GetAssemblies().Select(x => x.GetType(TipoExtender, false)).FirstOrDefault(x => x != null);
            FieldInfo xCampo = xDono?.GetField(propriedade + "Property", BindingFlags.Public | BindingFlags.Static);
            if (xCampo == null)
                throw new InvalidOperationException(TipoExtender + "." + propriedade + "Property não encontrada");
            obj.SetValue((DependencyProperty)xCampo.GetValue(null), valor);
        }
    }
}
