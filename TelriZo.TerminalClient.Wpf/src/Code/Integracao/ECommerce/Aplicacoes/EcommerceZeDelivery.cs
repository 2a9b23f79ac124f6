/*
 * Produces the Credencial for a platform that is only switched on or off: when enabled, it returns
 * just the application code and the Aberto situation. It sets neither credentials nor document.
 * When disabled, it clears IsEnable, writes MensagemEcommerceConfig and returns null.
 */
using TelriZo.TerminalClient.Wpf.Code.Integracao.Interfaces;
using Zenlenex_Framework.Util;
using SeltaTix.Estrutura.Models.Enums;
using SeltaTix.Models;
using SeltaTix.Models.Aplicacao;
using System;

namespace TelriZo.TerminalClient.Wpf.Code.Integracao.ECommerce.Aplicacoes
{
    public class EcommerceZeDelivery: IEcommerceConfiguracao
    {
        public string MenagemLoja { get; set; }
        public TpStatusLoja StatusLoja { get; set; }
        public bool UtilizaECommerce { get; set; } = false;
        public string MensagemEcommerceConfig { get; set; }
        public string NomeEcommerce => "Zé Delivery";
        public bool IsEnable { get; set; }
        /// <summary>
        /// Fixed code copied into Credencial.CodigoAplicacao.
        /// </summary>
        public int CodigoAplicacao => 100001;

        /// <summary>
        /// Retorna as credenciais de configuração do Zé Delivery
        /// </summary>
        public Credencial Registro_Retorna_Credencial()
        {
            if(UtilizaECommerce == false)
            {
                IsEnable = false;
                MensagemEcommerceConfig = $"A aplicação {NomeEcommerce} esta desabilitada.";
                return null;
            }
            IsEnable = true;
            // Credenciais and Documento are not set, so they keep whatever defaults Credencial
            // gives them.
            return new Credencial
            {                
                CodigoAplicacao = CodigoAplicacao,
                TpSituacao = SituacaoIntegracaoEnum.Aberto
            };  
        }

        /// <summary>
        /// Retorna o uri da logo do ZeDelivery.
        /// </summary>
        public Uri Registro_Retorna_Imagem()
        {
            // Points at Images/zedelivery.png among the application's resources.
            return new Uri("pack://application:,,,/Images/zedelivery.png");

        }
    }
}
