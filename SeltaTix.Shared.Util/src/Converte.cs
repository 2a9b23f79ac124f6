using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using SeltaTix.Shared.Util.Exceptions;

namespace SeltaTix.Shared.Util
{
	public static class Converte
	{
		/// <summary>
		/// Veerifica se a lista é nulo ou vázio.
		/// </summary>
		public static bool IsNullOrEmpty<T>(this List<T> value) where T : class
		{
			if (value == null || value.Count == 0) return true;
			else return false;
		}

		/// <summary>
		/// Veerifica se o GUID é nulo ou empty.
		/// </summary>
		public static bool IsNullOrEmpty(this Guid? value)
		{
			if (value != null && value != Guid.Empty) return false;
			else return true;
		}

		/// <summary>
		/// Veerifica se o GUID é nulo ou empty.
		/// </summary>
		public static bool IsNullOrEmpty(this Guid value)
		{
			if (value == Guid.Empty) return true;
			else return false;
		}

		/// <summary>
		/// Veerifica se a data é nula ou mínima.
		/// </summary>
		public static bool IsNullOrEmpty(this DateTime? value)
		{
			if (value != null && value != DateTime.MinValue) return false;
			else return true;
		}

		/// <summary>
		/// Veerifica se a data é mínima.
		/// </summary>
		public static bool IsNullOrEmpty(this DateTime value)
		{
			if (value == DateTime.MinValue) return true;
			else return false;
		}

		/// <summary>
		/// Veerifica se a lista é nulo ou vázio.
		/// </summary>
		public static bool IsNullOrEmpty<T>(this IList<T> value) where T : class
		{
			if (value == null || value.Count == 0) return true;
			else return false;
		}

		public static DateTime ToDateTimeUTCBR(this DateTime value)
		{
			var timeZone = string.Empty;

			timeZone = "E. South America Standard Time";

			value = TimeZoneInfo.ConvertTime(value, TimeZoneInfo.FindSystemTimeZoneById(timeZone));
			return value;
		}

		/// <summary>Display Name em Enum</summary>
		public static string ToDisplayName(this System.Enum enumValue)
		{
			return enumValue.GetType().GetMember(enumValue.ToString()).First().GetCustomAttribute<DisplayAttribute>().GetName();
		}
		/// <summary>Enum Member em Enum</summary>
		public static string ToEnumMember<type>(this type value) where type : System.Enum
		{
			var attribute = typeof(type).GetMember(value.ToString())[0]
				.GetCustomAttributes(false)
				.OfType<EnumMemberAttribute>()
				.FirstOrDefault();

			if (attribute != null) return attribute.Value;
			return null;
		}

		public static string ToPascalCase(this string value)
		{
			var toResult = value.ToLower();
			return new CultureInfo("en-US", false).TextInfo.ToTitleCase(toResult);
		}

		/// <summary>Guid Null Or Whitespace Or Default</summary>
		public static bool IsNullOrWhiteOrDefault(this Guid? value)
		{
			if (value == null) return true;
			if (value.Value == Guid.Empty) return true;
			return false;
		}

		/// <summary>Guid Null</summary>
		public static bool IsNull(this Guid? value)
		{
			if (value == null) return true;
			return false;
		}

		/// <summary> Verifica se o campo esta vazio</summary>
		public static bool IsNullOrWhiteSpace(this string value)
		{
			try { return string.IsNullOrWhiteSpace(value); } catch (Exception) { return true; }
		}

		/// <summary> Coverte  string em criptigrafa em base 64</summary>
		public static string ToEncodeBase64(this string value)
		{
			try { return Convert.ToBase64String(Encoding.UTF8.GetBytes(value)); }
			catch (Exception) { return ""; }
		}

		/// <summary> Coverte  string em criptigrafa em base 64</summary>
		public static string ToDecodeBase64(this string value)
		{
			try
			{
				var valueBytes = Convert.FromBase64String(value);
				return Encoding.UTF8.GetString(valueBytes);
			}
			catch (Exception) { return ""; }
		}

		/// <summary>Serializar Object para o formato Json </summary>
		public static string ToSerializeJson(this object obj)
		{
			return JsonConvert.SerializeObject(obj, Newtonsoft.Json.Formatting.Indented);
		}

		/// <summary>Serializar Object para o formato Json </summary>
		public static string ToSerializeJson<T>(this object obj) where T : class
		{
			JsonSerializerSettings settings = new JsonSerializerSettings
			{
				ContractResolver = new InterfaceContractResolver(typeof(T)),
				Formatting = Newtonsoft.Json.Formatting.Indented
			};

			return JsonConvert.SerializeObject(obj, settings);
		}

		public static Object ToObjectReturnInterface<Interface, Object>(this object obj)
			where Interface : class
			where Object : class
		{
			return obj.ToSerializeJson<Interface>().ToDeserializeJson<Object>();
		}

		/// <summary>Deserializar Json para o formato Object </summary>
		public static T ToDeserializeJson<T>(this string json) where T : class
		{
			return JsonConvert.DeserializeObject<T>(json);
		}

		public class InterfaceContractResolver : DefaultContractResolver
		{
			private readonly Type InterfaceType;
			public InterfaceContractResolver(Type interfaceType)
			{
				this.InterfaceType = interfaceType;
			}
			protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
			{
				return base.CreateProperties(InterfaceType.IsAssignableFrom(type) ? InterfaceType : type, memberSerialization);
			}
		}

		/// <summary> Coverte  string em criptigrafa em base 64</summary>
		public static string ToBase64(this string xValor)
		{
			return CBase64(xValor);
		}

		/// <summary> Coverte  string de base 64  em string normal</summary>
		public static string FromBase64(this string xValor)
		{
			return CStringBase64(xValor);
		}

		/// <summary> Coverte o objeto em string (todos os valores sem tamanho definido)</summary>
		public static string ToString(this object xValor)
		{
			return CString(xValor);
		}

		/// <summary> Inverte a string</summary>
		public static string Reverse(this string xValor)
		{
			return CInverter(xValor);
		}

		/// <summary> Coverte o objeto em string (com tamanho definido)</summary>
		public static string ToString(this object xValor, int xTamanho = 0)
		{
			return CString(xValor, xTamanho);
		}

		/// <summary> Coverte o objeto em string (apenas números)</summary>
		public static string ToNumericString(this string xValor)
		{
			return CStringNumeros(xValor);
		}

		/// <summary> Coverte o objeto em array de byte[]</summary>
		public static byte[] ToByteArray(this string xValor)
		{
			return CByteArray(xValor);
		}

		/// <summary> Coverte o objeto em int</summary>
		public static int ToInt(this XElement xValor)
		{
			return CInt(xValor?.Value);
		}

		/// <summary> Coverte o objeto em int</summary>
		public static int ToInt(this object xValor)
		{
			return CInt(xValor);
		}

		/// <summary> Converte o objeto em inteiro</summary>
		public static int ToInt(this decimal value)
		{
			try
			{
				return decimal.ToInt32(value);
			}
			catch (Exception)
			{
				return 0;
			}

		}



		/// <summary> Coverte o objeto em Enum</summary>
		public static T ToEnum<T>(this int xValor)
		{
			return CEnum<T>(xValor);
		}

		/// <summary> Coverte o objeto em Enum</summary>
		public static T ToEnum<T>(this string xValor)
		{
			return CEnum<T>(xValor);
		}

		/// <summary> Coverte o objeto em int nulávelelo</summary>
		public static int? ToIntNullable(this object xValor)
		{
			return CIntNullable(xValor);
		}

		/// <summary>Coverte o objeto em Guid</summary>
		public static Guid? ToGuid(this object xValor)
		{
			return CGuid(xValor);
		}

		/// <summary>Coverte o objeto em Guid nulável</summary>
		public static Guid ToGuidEmpty(this object xValor)
		{
			return CGuidEmpty(xValor);
		}

		/// <summary> Coverte o objeto em tipo long</summary>
		public static long ToLong(this object xValor)
		{
			return CLong(xValor);
		}

		/// <summary>Verifica se o inteiro está entre os valores informados</summary>
		public static bool Between(this int xValor, int x1, int x2)
		{
			return xValor >= x1 && xValor <= x2;
		}

		/// <summary> Coverte o objeto em decimal</summary>
		public static decimal ToDecimal(this object xValor)
		{
			return CDecimal(xValor, 2);
		}

		/// <summary> Coverte o objeto em decimal</summary>
		public static decimal ToDecimal(this decimal? xValor)
		{
			return CDecimal(xValor, 2);
		}

		/// <summary> Coverte o objeto em decimal com casas decimais</summary>
		public static decimal ToDecimal(this object xValor, int xCasas)
		{
			return CDecimal(xValor, xCasas);
		}

		/// <summary> Coverte o objeto em decimal anulável</summary>
		public static decimal? ToDecimalNullable(this object xValor)
		{
			return CDecimalNullable(xValor, 2);
		}

		/// <summary> Coverte o objeto em decimal anulável com casas decimais</summary>
		public static decimal? ToDecimalNullable(this object xValor, int xCasas)
		{
			return CDecimalNullable(xValor, xCasas);
		}

		/// <summary> Coverte o objeto em decimal</summary>
		public static decimal ToDecimal(this XElement xValor)
		{
			return CDecimal(xValor?.Value.Replace(",", "").Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), 2);
		}

		/// <summary> Coverte o objeto em decimal com casas decimais definida</summary>
		public static decimal ToDecimal(this XElement xValor, int xCasas)
		{
			return CDecimal(xValor?.Value.Replace(",", "").Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), xCasas);
		}

		/// <summary> Coverte o objeto em decimal</summary>
		public static decimal ToDecimal(this XAttribute xValor)
		{
			return CDecimal(xValor?.Value.Replace(",", "").Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), 2);
		}

		/// <summary> Coverte o objeto em decimal com casas definidas</summary>
		public static decimal ToDecimal(this XAttribute xValor, int xCasas)
		{
			return CDecimal(xValor?.Value.Replace(",", "").Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), xCasas);
		}

		/// <summary> Coverte o objeto em um valor boleano</summary>
		public static bool ToBoolean(this object xValor)
		{
			return CBool(xValor);
		}

		/// <summary> Coverte o objeto em data</summary>
		public static DateTime ToDate(this object xValor)
		{
			return CDate(xValor);
		}

		/// <summary> Coverte o objeto em data</summary>
		public static DateTime? ToDateNullable(this object xValor)
		{
			return CDateNullable(xValor);
		}


		/// <summary>Realiza o carregar dos dados da classe Origem na classe Destino, sempre o Destinadário do objeto será a própria classe</summary>
		/// <param name="objetoDestino">  Destino</param>
		/// <param name="objetoOrigem"> Origem </param>
		public static void ToMap<TDestino, TOrigem>(this TDestino objetoDestino, TOrigem objetoOrigem) where TDestino : class where TOrigem : class
		{
			Mapper(objetoDestino, objetoOrigem);
		}

		public static Guid? ToUsuarioId(this ClaimsPrincipal user)
		{
			return TokenUsuarioId(user);
		}

		public static Guid? ToContratoId(this ClaimsPrincipal user)
		{
			return TokenContratoId(user);
		}

		public static string ToUsuarioNome(this ClaimsPrincipal user)
		{
			return TokenUsuarioNome(user);
		}

		public static string ToUsuarioEmail(this ClaimsPrincipal user)
		{
			return TokenUsuarioEmail(user);
		}

		#region Métodos Privados

		private static string CString(object xValor)
		{
			return CString(xValor, 0);
		}

		private static string CString(object xValor, int xTamanho)
		{
			string xRetorno = "";
			try
			{
				if (string.IsNullOrEmpty(xValor?.ToString()))
				{
					return xRetorno;
				}

				if (xTamanho > 0)
				{
					if (xValor.ToString().Length > xTamanho)
					{
						xRetorno = xValor.ToString().Substring(0, xTamanho);
					}
					else
					{
						xRetorno = xValor.ToString();
					}
				}
				else
				{
					xRetorno = xValor.ToString();
				}
			}
			catch
			{
				xRetorno = "";
			}
			return xRetorno.Trim();
		}

		private static Decimal CDecimal(object xValor, int xCasas)
		{
			Decimal xRetorno = 0;

			try
			{
				if (xValor?.ToString() == string.Empty)
				{
					return xRetorno;
				}

				if (xCasas.ToString() == string.Empty)
				{
					xCasas = 0;
				}
				xRetorno = Math.Round(Decimal.Parse(xValor.ToString()), xCasas, MidpointRounding.AwayFromZero);
			}
			catch
			{
				xRetorno = 0;
			}
			return xRetorno;
		}

		private static Decimal? CDecimalNullable(object xValor, int xCasas)
		{
			Decimal? xRetorno = null;

			try
			{
				if (xValor == null || xValor.ToString() == string.Empty)
				{
					return xRetorno;
				}

				if (xCasas.ToString() == string.Empty)
				{
					xCasas = 0;
				}
				xRetorno = Math.Round(Decimal.Parse(xValor.ToString()), xCasas, MidpointRounding.AwayFromZero);
			}
			catch
			{
				xRetorno = null;
			}
			return xRetorno;
		}

		private static int CInt(object xValor)
		{
			int xRetorno = 0;

			try
			{
				if (xValor?.ToString() == string.Empty)
				{
					return xRetorno;
				}
				xRetorno = int.Parse(xValor.ToString());
			}
			catch
			{
				xRetorno = 0;
			}
			return xRetorno;
		}

		private static long CLong(object xValor)
		{
			long xRetorno = 0;

			try
			{
				if (xValor?.ToString() == string.Empty)
				{
					return xRetorno;
				}
				xRetorno = long.Parse(xValor.ToString());
			}
			catch
			{
				xRetorno = 0;
			}
			return xRetorno;
		}

		private static int? CIntNullable(object xValor)
		{
			int? xRetorno = null;

			try
			{
				if (xValor == null || xValor.ToString() == string.Empty)
				{
					return xRetorno;
				}
				xRetorno = int.Parse(xValor.ToString());
			}
			catch
			{
				xRetorno = null;
			}
			return xRetorno;
		}

		private static string CStringNumeros(string xValor)
		{
			string xRetorno;

			try
			{
				xRetorno = string.Empty;
				if (string.IsNullOrEmpty(xValor?.ToString()))
				{
					return xRetorno;
				}

				foreach (char item in xValor)
				{
					if (item == '0' || item == '1' || item == '2' || item == '3' || item == '4' || item == '5' || item == '6' || item == '7' || item == '8' || item == '9' || item == '0')
					{
						xRetorno += item;
					}
				}
			}
			catch
			{
				xRetorno = "";
			}
			return xRetorno;
		}

		private static bool CBool(object xValor)
		{
			bool xRetorno = false;

			try
			{
				xRetorno = bool.Parse(xValor.ToString());
			}
			catch
			{
				xRetorno = false;
			}
			return xRetorno;
		}

		private static bool? CBoolNullable(object xValor)
		{
			bool? xRetorno = null;

			if (xValor == null)
			{
				return xRetorno;
			}

			try
			{
				xRetorno = bool.Parse(xValor.ToString());
			}
			catch
			{
				xRetorno = null;
			}
			return xRetorno;
		}

		private static DateTime CDate(object xValor)
		{
			DateTime xRetorno = new DateTime();

			try
			{
				if (string.IsNullOrEmpty(xValor?.ToString()))
				{
					return xRetorno;
				}
				xRetorno = DateTime.Parse(xValor.ToString());
			}
			catch
			{
				return xRetorno;
			}
			return xRetorno;
		}

		private static DateTime? CDateNullable(object xValor)
		{
			DateTime? xRetorno = null;

			try
			{
				if (xValor == null || string.IsNullOrEmpty(xValor.ToString()))
				{
					return xRetorno;
				}
				xRetorno = DateTime.Parse(xValor.ToString());
			}
			catch
			{
				return xRetorno;
			}
			return xRetorno;
		}

		private static Guid? CGuid(object xValor)
		{
			Guid id;

			try
			{
				if (xValor == null)
				{
					return null;
				}

				id = new Guid(xValor.ToString());

				if (id == Guid.Empty)
				{
					return null;
				}

				return id;
			}
			catch
			{
				return null;
			}
		}

		private static Guid CGuidEmpty(object xValor)
		{
			try
			{
				return xValor == null ? Guid.Empty : new Guid(xValor.ToString());
			}
			catch
			{
				return Guid.Empty;
			}
		}

		private static string CInverter(string xValor)
		{
			char[] charArray = xValor.ToCharArray();
			Array.Reverse(charArray);
			return new string(charArray);
		}

		private static string CBase64(string xValor)
		{
			try
			{
				return System.Convert.ToBase64String(Encoding.UTF8.GetBytes(xValor));
			}
			catch
			{
				return System.String.Empty;
			}
		}

		private static string CStringBase64(string xValorBase64)
		{
			try
			{
				var utf8Decoder = new UTF8Encoding().GetDecoder();
				var todecode_byte = Convert.FromBase64String(xValorBase64);
				var charCount = utf8Decoder.GetCharCount(todecode_byte, 0, todecode_byte.Length);
				var decoded_char = new char[charCount];
				utf8Decoder.GetChars(todecode_byte, 0, todecode_byte.Length, decoded_char, 0);
				var result = new String(decoded_char);

				return result;
			}
			catch
			{
				return System.String.Empty;
			}
		}


		private static byte[] CByteArray(string xValor)
		{
			byte[] xRetorno = new byte[xValor.Length];
			char[] charStr = xValor.ToCharArray();

			for (int i = 0; i < xValor.Length; i++)
			{
				xRetorno[i] = (byte)charStr[i];
			}

			return xRetorno;
		}

		private static T CEnum<T>(int xValor)
		{
			return CEnum<T>(CString(xValor));
		}

		private static T CEnum<T>(string xValor)
		{
			try
			{
				return (T)Enum.Parse(typeof(T), xValor);
			}
			catch
			{
				return default(T);
			}
		}

		private static void Mapper<TDestino, TOrigem>(TDestino objetoDestino, TOrigem objetoOrigem)
			where TDestino : class
			where TOrigem : class
		{
			var propriedades = objetoOrigem.GetType().GetProperties().Where(p => p.CanRead);
			foreach (var propriedade in propriedades)
			{
				var outraPropriedade = objetoDestino.GetType().GetProperty(propriedade.Name, BindingFlags.Public | BindingFlags.Instance);
				if (outraPropriedade != null && outraPropriedade.CanWrite)
				{
					outraPropriedade.SetValue(objetoDestino, propriedade.GetValue(objetoOrigem, null), null);
				}
			}
		}

		private static Guid? TokenUsuarioId(ClaimsPrincipal user)
		{
			try
			{
				return Guid.Parse(user.Claims
									.Where(x => x.Type == "usuarioId")
									.Select(s => s.Value)
									.FirstOrDefault());
			}
			catch
			{
				return null;
			}
		}

		private static Guid? TokenContratoId(ClaimsPrincipal user)
		{
			try
			{
				return Guid.Parse(user.Claims
									.Where(x => x.Type == "contratoId")
									.Select(s => s.Value)
									.FirstOrDefault());
			}
			catch
			{
				return null;
			}
		}

		private static string TokenUsuarioNome(ClaimsPrincipal user)
		{
			try
			{
				return user.Claims
									.Where(x => x.Type == "usuarioNome")
									.Select(s => s.Value)
									.FirstOrDefault();
			}
			catch
			{
				return null;
			}
		}

		private static string TokenUsuarioEmail(ClaimsPrincipal user)
		{
			try
			{
				return user.Claims
								.Where(x => x.Type == "usuarioEmail")
								.Select(s => s.Value)
								.FirstOrDefault();
			}
			catch
			{
				return null;
			}
		}
		#endregion

		public static string CriptografaSenha(this string senhaCripto, string chave)
		{
			try
			{
				TripleDESCryptoServiceProvider tDES = new TripleDESCryptoServiceProvider();
				MD5CryptoServiceProvider MD5 = new MD5CryptoServiceProvider();

				tDES.Key = MD5.ComputeHash(ASCIIEncoding.ASCII.GetBytes(chave));
				tDES.Mode = CipherMode.ECB;

				Byte[] bufferCripto = ASCIIEncoding.ASCII.GetBytes(senhaCripto);
				return Convert.ToBase64String(tDES.CreateEncryptor().TransformFinalBlock(bufferCripto, 0, bufferCripto.Length));

			}
			catch { return null; }
		}
	}
}
