// Resources of Properties/Resources.resx; 3341 and LogoAtualizador290 are blank placeholder images.
namespace TelriZo.Carregando.Properties
{
    using System.Drawing;
    using System.Globalization;
    using System.Resources;

    internal class Resources
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("TelriZo.Carregando.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static Bitmap _3341
        {
            get { return (Bitmap)ResourceManager.GetObject("3341", resourceCulture); }
        }

        internal static Bitmap LogoAtualizador290
        {
            get { return (Bitmap)ResourceManager.GetObject("LogoAtualizador290", resourceCulture); }
        }
    }
}
