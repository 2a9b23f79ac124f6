using System;
using System.Linq;

namespace TelriZo.TerminalClient.Wpf.Code.Helper
{
    public static class Util
    {
        public static bool IsNullOrWhiteSpaces(this string value)
        {
            return string.IsNullOrWhiteSpace(value);
        }

        /// <summary>
        /// Retorna a mensagem da exceção junto com a mensagem da InnerException
        /// </summary>
        public static string GetMessageException(this Exception value)
        {
            string mensagem = value.Message;

            if (value.InnerException != null)
                mensagem = mensagem + ", InnerException: " + value.InnerException.Message;

            return mensagem;
        }

        /// <summary>
        /// Verifica se o código é de balança (inicia com 2 e possui 13 dígitos)
        /// </summary>
        public static bool CodigoBalanca(this string value)
        {
            string codigo = value.Replace("#", "");

            // The empty check must come before First(), which throws on an empty sequence.
            if (codigo.Length == 0 || codigo.First() != '2')
                return false;

            if (codigo.Length != 13)
                return false;

            return true;
        }
    }
}
