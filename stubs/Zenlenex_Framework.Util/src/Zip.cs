// Stand-in for the maker's framework (Zenlenex_Framework.Util): compression of byte arrays (gzip).
using System.IO;
using System.IO.Compression;

namespace Zenlenex_Framework.Util
{
	public static class Zip
	{
		public static byte[] ComprimirArquivo(byte[] xDados)
		{
			using (MemoryStream xSaida = new MemoryStream())
			{
				using (GZipStream xZip = new GZipStream(xSaida, CompressionMode.Compress))
				{
					xZip.Write(xDados, 0, xDados.Length);
				}
				return xSaida.ToArray();
			}
		}

		public static byte[] DescomprimirArquivo(byte[] xDados)
		{
			using (GZipStream xZip = new GZipStream(new MemoryStream(xDados), CompressionMode.Decompress))
			using (MemoryStream xSaida = new MemoryStream())
			{
				xZip.CopyTo(xSaida);
				return xSaida.ToArray();
			}
		}
	}
}
