using System;
using System.Collections.Generic;

namespace TelriZo.TerminalClient.Wpf.Code
{
    public static class clUtil
    {
        /// <summary>
        /// Remove o prefixo do código de barras da comanda.
        /// </summary>
        /// <param name="xcomanda">String que contém o código de barras da comanda</param>
        /// <param name="prefixo">Prefixo que deve continuar</param>
        /// <returns></returns>
        public static string RemoverPrefixoComanda(this string xcomanda, string prefixo)
        {

            // A blank or whitespace prefix falls back to "0999".
            if (string.IsNullOrEmpty(prefixo) || string.IsNullOrWhiteSpace(prefixo) == true)
                prefixo = "0999";

            // Removed only at the start, e.g. "09991234" with the default prefix becomes "1234"; a
            // null xcomanda throws.
            if (xcomanda.IndexOf(prefixo) == 0)
            {
                xcomanda = xcomanda.Remove(0, prefixo.Length );
            }

            return xcomanda;
        }
    }
}
