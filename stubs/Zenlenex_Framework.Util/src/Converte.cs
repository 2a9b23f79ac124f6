// Stand-in for the maker's framework (Zenlenex_Framework.Util): conversions. Converte holds plain static
// methods (callers import it with "using static"); ConverteExtensions holds the same as extension methods.
// Both hand on to 002 SeltaTix.Shared.Util.Converte, which keeps CInt, CDecimal, ... behind ToInt, ToDecimal, ...
using System;
using System.Linq;
using System.Xml.Linq;
using S = SeltaTix.Shared.Util.Converte;

namespace Zenlenex_Framework.Util
{
	public static class Converte
	{
		public static bool CBool(object xValor) { return S.ToBoolean(xValor); }
		public static DateTime CDate(object xValor) { return S.ToDate(xValor); }
		public static DateTime? CDateNullable(object xValor) { return S.ToDateNullable(xValor); }
		public static decimal CDecimal(object xValor) { return S.ToDecimal(xValor); }
		public static decimal CDecimal(object xValor, int xCasas) { return S.ToDecimal(xValor, xCasas); }
		public static decimal? CDecimalNullable(object xValor, int xCasas) { return S.ToDecimalNullable(xValor, xCasas); }
		public static Guid CGuidEmpty(object xValor) { return S.ToGuidEmpty(xValor); }
		// An enum gives its value (the settings store TipoImportacao and the like as numbers).
		public static int CInt(object xValor) { return xValor is Enum ? Convert.ToInt32(xValor) : S.ToInt(xValor); }
		public static int? CIntNullable(object xValor) { return S.ToIntNullable(xValor); }
		public static string CString(object xValor) { return S.ToString(xValor, 0); }
		public static string CString(object xValor, int xTamanho) { return S.ToString(xValor, xTamanho); }
		public static string CStringNumeros(object xValor) { return S.ToNumericString(CString(xValor)); }

		/// <summary> Apenas letras e números </summary>
		public static string CStringAlfaNumerico(object xValor)
		{
			return new string(CString(xValor).Where(char.IsLetterOrDigit).ToArray());
		}

		/// <summary> Texto como veio, sem cortar espaços; nulo vira vazio </summary>
		public static string ParseString(object xValor)
		{
			return xValor?.ToString() ?? string.Empty;
		}

		public static string ToAlphaNumericString(string xValor) { return CStringAlfaNumerico(xValor); }
		public static string ToNumericString(string xValor) { return CStringNumeros(xValor); }
		public static bool ToBoolean(object xValor) { return CBool(xValor); }
		public static DateTime ToDate(object xValor) { return CDate(xValor); }

		/// <summary> Sem hora, apenas a data </summary>
		public static DateTime ToDate(object xValor, bool xComHora)
		{
			return xComHora ? CDate(xValor) : CDate(xValor).Date;
		}

		public static DateTime? ToDateNullable(object xValor) { return CDateNullable(xValor); }
		public static decimal ToDecimal(object xValor) { return CDecimal(xValor); }
		public static decimal ToDecimal(object xValor, int xCasas) { return CDecimal(xValor, xCasas); }
		public static decimal? ToDecimalNullable(object xValor) { return S.ToDecimalNullable(xValor); }
		public static Guid? ToGuid(object xValor) { return S.ToGuid(xValor); }
		public static int ToInt(object xValor) { return CInt(xValor); }
		public static int? ToIntNullable(object xValor) { return CIntNullable(xValor); }
	}

	public static class ConverteExtensions
	{
		public static bool CBool(this object xValor) { return Converte.CBool(xValor); }
		public static DateTime CDate(this object xValor) { return Converte.CDate(xValor); }
		public static decimal CDecimal(this object xValor) { return Converte.CDecimal(xValor); }
		public static decimal CDecimal(this object xValor, int xCasas) { return Converte.CDecimal(xValor, xCasas); }
		public static decimal? CDecimalNullable(this object xValor, int xCasas) { return Converte.CDecimalNullable(xValor, xCasas); }
		public static int CInt(this object xValor) { return Converte.CInt(xValor); }
		public static string CString(this object xValor) { return Converte.CString(xValor); }
		public static string CStringElement(this XElement xElemento) { return Converte.CString(xElemento?.Value); }
		public static string ParseString(this object xValor) { return Converte.ParseString(xValor); }
		public static string ToAlphaNumericString(this string xValor) { return Converte.ToAlphaNumericString(xValor); }
		public static bool ToBoolean(this object xValor) { return Converte.ToBoolean(xValor); }
		public static DateTime ToDate(this object xValor, bool xComHora) { return Converte.ToDate(xValor, xComHora); }
		public static int ToInt(this object xValor) { return Converte.ToInt(xValor); }
		public static decimal ToDecimal(this object xValor) { return Converte.ToDecimal(xValor); }
		public static decimal ToDecimal(this object xValor, int xCasas) { return Converte.ToDecimal(xValor, xCasas); }
	}
}
