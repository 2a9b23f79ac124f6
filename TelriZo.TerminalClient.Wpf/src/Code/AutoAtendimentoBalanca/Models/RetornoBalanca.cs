/*
 * Static flags describing the last scale reading, shared across the process; the struct has no
 * instance state. TratarRetornoBalanca clears them and then sets at most one flag for each
 * reading.
 */
namespace TelriZo.TerminalClient.Wpf.Code.AutoAtendimentoBalanca.Models
{
    public struct RetornoBalanca
    {
        private static bool balancaComValor = false;
        private static bool balancaInstavel = false;
        private static bool balancaZerada = false;
        private static bool balancaProblemas = false;
        private static bool balancaNegativa = false;
        private static bool balancaSobrepeso = false;

        public static bool ComValor { get => balancaComValor; set => balancaComValor = value; }
        public static bool Instavel { get => balancaInstavel; set => balancaInstavel = value; }
        public static bool Zerada { get => balancaZerada; set => balancaZerada = value; }
        public static bool Problemas { get => balancaProblemas; set => balancaProblemas = value; }
        public static bool Negativa { get => balancaNegativa; set => balancaNegativa = value; }
        public static bool Sobrepeso { get => balancaSobrepeso; set => balancaSobrepeso = value; }

        /// <summary>
        /// ComValor is not reset here, so it keeps whatever value it was last given across
        /// readings.
        /// </summary>
        public static void Limpar()
        {
            Zerada = false;
            Instavel = false;
            Problemas = false;
            Negativa = false;
            Sobrepeso = false;
        }
    }
}
