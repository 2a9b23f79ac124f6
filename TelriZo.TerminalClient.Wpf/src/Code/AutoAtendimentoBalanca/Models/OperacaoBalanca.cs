/*
 * Holds static scale state shared across the whole process: the weighed quantity, a
 * quantity-control string, and a flag that marks a scale message as being processed. Limpar sets
 * the quantity to a non-null zero and empties the string, but it leaves ProcessandoMensagem
 * unchanged.
 */
namespace TelriZo.TerminalClient.Wpf.Code.AutoAtendimentoBalanca.Models
{
    public class OperacaoBalanca
    {
        private static decimal? _QCom = 0;
        public static decimal? QuantidadeProdBalanca { get => _QCom; set => _QCom = value; }

        private static string controleQtdBalanca = string.Empty;
        public static string ControleQtdBalanca { get => controleQtdBalanca; set => controleQtdBalanca = value; }


        private static bool processandoMensagem = false;
        public static bool ProcessandoMensagem { get => processandoMensagem; set => processandoMensagem = value; }

        public static void Limpar()
        {
            decimal xQcom = 0;
            QuantidadeProdBalanca = xQcom;
            ControleQtdBalanca = string.Empty;
        }
    }
}
