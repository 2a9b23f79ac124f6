// Stand-in for the maker's framework (Zenlenex_Framework.Util): text alignment for printed lines and the
// list of printer models offered in the settings.
using System.Collections.Generic;

namespace Zenlenex_Framework.Util
{
	public static class Alinhamento
	{
		/// <summary> Texto à esquerda, completado à direita até o tamanho (cortado se maior) </summary>
		public static string AlinhaEsquerda(string xTexto, string xPreenchimento, int xTamanho)
		{
			return Ajusta(xTexto, xPreenchimento, xTamanho, false);
		}

		/// <summary> Texto à direita, completado à esquerda até o tamanho (cortado se maior) </summary>
		public static string AlinhaDireita(string xTexto, string xPreenchimento, int xTamanho)
		{
			return Ajusta(xTexto, xPreenchimento, xTamanho, true);
		}

		private static string Ajusta(string xTexto, string xPreenchimento, int xTamanho, bool xDireita)
		{
			xTexto = xTexto ?? "";
			if (xTamanho <= 0) return "";
			if (xTexto.Length >= xTamanho) return xTexto.Substring(0, xTamanho);

			char xCaracter = string.IsNullOrEmpty(xPreenchimento) ? ' ' : xPreenchimento[0];
			return xDireita ? xTexto.PadLeft(xTamanho, xCaracter) : xTexto.PadRight(xTamanho, xCaracter);
		}
	}

	/// <summary> Modelo de impressora: o primeiro valor é o nome mostrado e gravado </summary>
	public class ModeloImpressora
	{
		public List<string> Valores { get; set; } = new List<string>();
	}

	public static class Impressao
	{
		public static List<ModeloImpressora> ListaModelos()
		{
			return new List<ModeloImpressora>
			{
				new ModeloImpressora { Valores = { "ESCPOS", "ESC/POS" } },
				new ModeloImpressora { Valores = { "TEXTO", "Texto" } }
			};
		}
	}
}
