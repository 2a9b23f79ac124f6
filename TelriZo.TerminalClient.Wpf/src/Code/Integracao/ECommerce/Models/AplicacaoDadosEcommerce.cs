/*
 * One entry of dadosEcommerce.json, written by GerarDados and read back by ToIntegracaoName.
 */
using System;

namespace TelriZo.TerminalClient.Wpf.Code.Integracao.ECommerce.Models
{
    public class AplicacaoDadosEcommerce
    {
        public string Descricacao { get; set; }
        
        public int CodigoAplicacao { get; set; }

        public Uri UriImagem { get; set; }

    }
}
