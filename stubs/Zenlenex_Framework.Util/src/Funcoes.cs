// Stand-in for the maker's framework (Zenlenex_Framework.Util): result base class, folder, documents,
// log and the web service password. Hands on to 002 SeltaTix.Shared.Util where it does the same work.
using System.Linq;

namespace Zenlenex_Framework.Util
{
	/// <summary> RetNumero (0 = ok, 1 = erro) e RetTexto, como em SeltaTix.Shared.Util </summary>
	public class Propriedades : SeltaTix.Shared.Util.Propriedades
	{
	}

	/// <summary> SalvarLog, SalvarLogDia e HabilitarLog de SeltaTix.Shared.Util.Log </summary>
	public class Log : SeltaTix.Shared.Util.Log
	{
	}

	/// <summary> CurrentDirectory de SeltaTix.Shared.Util.Funcoes, mais CPF/CNPJ </summary>
	public class Funcoes : SeltaTix.Shared.Util.Funcoes
	{
		/// <summary> Formata CPF (11 dígitos) ou CNPJ (14 dígitos); outro texto volta como veio </summary>
		public static string FormataDocumento(string xDocumento)
		{
			string xNumeros = Converte.CStringNumeros(xDocumento);

			if (xNumeros.Length == 11)
				return long.Parse(xNumeros).ToString(@"000\.000\.000\-00");
			if (xNumeros.Length == 14)
				return long.Parse(xNumeros).ToString(@"00\.000\.000\/0000\-00");

			return xDocumento;
		}

		/// <summary> Confere os dígitos verificadores do CPF ou do CNPJ </summary>
		public static bool ValidaDocumento(string xDocumento)
		{
			string xNumeros = Converte.CStringNumeros(xDocumento);

			if (xNumeros.Distinct().Count() < 2)
				return false;

			if (xNumeros.Length == 11)
				return DigitosConferem(xNumeros, new[] { 10, 9, 8, 7, 6, 5, 4, 3, 2 });
			if (xNumeros.Length == 14)
				return DigitosConferem(xNumeros, new[] { 5, 4, 3, 2, 9, 8, 7, 6, 5, 4, 3, 2 });

			return false;
		}

		// Cada dígito é 11 menos o resto (por 11) da soma ponderada; o segundo usa o primeiro e os pesos com um a mais na frente.
		private static bool DigitosConferem(string xNumeros, int[] xPesos)
		{
			int xTamanho = xPesos.Length;
			for (int xDigito = 0; xDigito < 2; xDigito++)
			{
				int xSoma = 0;
				for (int i = 0; i < xPesos.Length; i++)
					xSoma += (xNumeros[i] - '0') * xPesos[i];

				int xResto = xSoma % 11;
				if (xNumeros[xTamanho + xDigito] - '0' != (xResto < 2 ? 0 : 11 - xResto))
					return false;

				xPesos = new[] { xPesos[0] + 1 }.Concat(xPesos).ToArray();
			}
			return true;
		}
	}

	/// <summary> Senha enviada no cabeçalho Authorization dos serviços </summary>
	public static class clPropriedades
	{
		/// <summary> A senha do fabricante não está no repositório: fica o marcador, no estilo do código </summary>
		public static string Registro_SenhaWS()
		{
			return "<SENHA_WS>";
		}
	}
}
