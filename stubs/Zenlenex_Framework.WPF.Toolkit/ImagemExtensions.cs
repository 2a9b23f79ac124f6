// Stand-in for the maker's toolkit (namespace Zenlenex_Framework.Util): a System.Drawing image as PNG bytes, as
// 003's report (Imp/RelatorioPedido.cs) stores its logos in the report's data set.
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Zenlenex_Framework.Util
{
    public static class ImagemExtensions
    {
        public static byte[] ToByteArray(this Image imagem)
        {
            using (MemoryStream xStream = new MemoryStream())
            {
                imagem.Save(xStream, ImageFormat.Png);
                return xStream.ToArray();
            }
        }
    }
}
