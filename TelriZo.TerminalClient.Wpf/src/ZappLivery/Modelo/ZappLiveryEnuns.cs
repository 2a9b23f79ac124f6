/*
 * Helpers for ZappLivery enums and payment types: an extension method reads an enum value's
 * Description attribute, and a fixed string lists the payment types.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace TelriZo.TerminalClient.Wpf.ZappLivery.Modelo
{
    public static class EnunsZappLivery
    {
        public static string GetEnumDescriptionAttribute<T>(this T value) where T : struct
        {
            Type type = typeof(T);
            if (!type.IsEnum) { throw new InvalidOperationException("The type parameter T must be an enum type."); }

            // Undefined values, including combined flags not declared as members, throw
            // InvalidEnumArgumentException before the field lookup.
            if (!Enum.IsDefined(type, value))
                throw new InvalidEnumArgumentException("value", Convert.ToInt32(value), type);

            return type.GetField(value.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), true).Cast<DescriptionAttribute>().SingleOrDefault().Description;
        }
    }

    /// <summary>
    /// Tipos de pagamentos disponíveis no Zapp
    /// </summary>
    public struct TiposPagamentosZapp
    {
        private static string tiposPagamento = "Dinheiro|1;Cartão de Crédito|0;Cartão de Débito|0";

        /// <summary>
        /// Splitting on ";" gives three "name|number" entries such as "Dinheiro|1"; splitting each
        /// entry on "|" is left to callers.
        /// </summary>
        public static string[] GetPagamentosZapp() => tiposPagamento.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
    }


}
