/*
 * Holds the RazaoSocial, Endereco, EmailSite and Telefone strings plus an OpcoesImprimirPDF choice
 * for PDF printing, all settable, with an empty constructor.
 */
namespace TelriZo.TerminalClient.Wpf.Code
{
    internal class ImpressaoPDFConfiguracao
    {
        public string RazaoSocial { get; set; }
        public string Endereco { get; set; }
        public string EmailSite { get; set; }
        public string Telefone { get; set; }
        public OpcoesImprimirPDF OpcaoImpressao { get; set; }

        #region Construtor
        public ImpressaoPDFConfiguracao()
        {

        }
        #endregion

    }

}
