/*
 * Contract for an e-commerce integration's settings: a store message and status, enable flags, a
 * name and an application code, plus methods that return its credential and an image URI.
 */
using SeltaTix.Estrutura.Models.Enums;
using SeltaTix.Models.Aplicacao;
using System;

namespace TelriZo.TerminalClient.Wpf.Code.Integracao.Interfaces
{
    public interface IEcommerceConfiguracao
    {
        string MenagemLoja { get; set; }
        TpStatusLoja StatusLoja { get; set; }
        bool UtilizaECommerce { get; set; }
        string NomeEcommerce { get; }
        string MensagemEcommerceConfig { get; set; }

        bool IsEnable { get; set; }

        int CodigoAplicacao { get; }

        Credencial Registro_Retorna_Credencial();
        
        Uri Registro_Retorna_Imagem();
    }
}
