// Stand-in for the maker's framework (Zenlenex_Framework.Util): encryption with the key set in Chave,
// handed on to 002 SeltaTix.Shared.Util.Converte.CriptografaSenha (TripleDES, base64), and an MD5 hash.
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Zenlenex_Framework.Util
{
	public static class Criptografia
	{
		/// <summary> Chave usada por Criptografar </summary>
		public static string Chave { get; set; }

		/// <summary> Texto criptografado com a Chave, em base 64; nulo se não puder </summary>
		public static string Criptografar(string xTexto)
		{
			return SeltaTix.Shared.Util.Converte.CriptografaSenha(xTexto, Chave);
		}

		public static class Md5Service
		{
			/// <summary> MD5 do texto UTF-8, em hexadecimal minúsculo </summary>
			public static string HashMD5(string xTexto)
			{
				using (MD5 xMd5 = MD5.Create())
				{
					return string.Concat(xMd5.ComputeHash(Encoding.UTF8.GetBytes(xTexto ?? "")).Select(b => b.ToString("x2")));
				}
			}
		}
	}
}
