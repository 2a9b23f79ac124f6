/*
 * Recolors a bitmap into one solid color while keeping each pixel's alpha. MontaImagem converts
 * the source to Bgra32 and passes it to BmsEngine.Init. It then copies the pixels out, overwrites
 * the blue, green and red bytes of every pixel and builds a new bitmap from the changed buffer.
 * BmsEngine holds the source and its size, stride and format in static fields. Init must therefore
 * run before GetRgbData or CloneBms, and each Init replaces what earlier calls saw.
 */
using System.Windows.Media.Imaging;

namespace TelriZo.TerminalClient.Wpf.Code
{
    //classe que faz a transformação do tom de uma imagem
    class clImagem
    {
        public static class BmsEngine
        {
            static BitmapSource parentBms;

            public static int dataLength;
            static int stride;
            static int pixelWidth;
            static int pixelHeight;
            static double dpiX;
            static double dpiY;
            static System.Windows.Media.PixelFormat format;

            public static void Init(BitmapSource imageBms)
            {
                parentBms = imageBms;

                // Bytes per row are the width times the bytes per pixel, rounded up. For Bgra32
                // that is (32+7)/8 = 4, so a 100-pixel-wide image has stride 400, and at 50 pixels
                // high dataLength is 20000.
                stride = (int)imageBms.PixelWidth * ((imageBms.Format.BitsPerPixel + 7) / 8);
                dataLength = stride * (int)imageBms.PixelHeight;

                pixelWidth = (int)imageBms.PixelWidth;
                pixelHeight = (int)imageBms.PixelHeight;
                dpiX = imageBms.DpiX;
                dpiY = imageBms.DpiY;
                format = imageBms.Format;
            }

            public static BitmapSource CloneBms(byte[] newRgbData)
            {
                return BitmapSource.Create(pixelWidth, pixelHeight, dpiX, dpiY, format, null, newRgbData, stride);
            }

            public static byte[] GetRgbData()
            {
                var rgbData = new byte[dataLength];
                parentBms.CopyPixels(rgbData, stride, 0);
                return rgbData;
            }
        }

        /// <summary>
        /// Byte offsets inside one Bgra32 pixel, whose memory order is blue, green, red, then
        /// alpha.
        /// </summary>
        public enum RGB
        {
            Red = 2,
            Green = 1,
            Blue = 0
        }


        public static BitmapSource MontaImagem(BitmapSource ImgSource, int xRed, int xGreen, int xBlue)
        {
            // Converting to Bgra32 guarantees 4 bytes per pixel, which the loop's step of 4 relies
            // on.
            BmsEngine.Init(new FormatConvertedBitmap(ImgSource, System.Windows.Media.PixelFormats.Bgra32, null, 0));

            var ImagemColorida = BmsEngine.GetRgbData();

            // Offset 3, the alpha byte, is never written, so transparent areas stay transparent
            // and visible pixels all take the given color.
            for (var i = 0; i < BmsEngine.dataLength; i += 4)
            {
                // In an unchecked context, the cast to byte keeps only the low 8 bits, so 256
                // becomes 0 and 300 becomes 44.
                ImagemColorida[i + (int)RGB.Red] = (byte)xRed;
                ImagemColorida[i + (int)RGB.Green] = (byte)xGreen;
                ImagemColorida[i + (int)RGB.Blue] = (byte)xBlue;
            }

            return BmsEngine.CloneBms(ImagemColorida);
        }
    }
}
