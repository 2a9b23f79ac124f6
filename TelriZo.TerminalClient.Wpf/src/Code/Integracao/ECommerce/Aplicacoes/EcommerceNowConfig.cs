/*
 * Holds the settings for one delivery platform, named by NomeEcommerce, and produces its
 * Credencial through IEcommerceConfiguracao. Registro_Retorna_Credencial checks first that the
 * platform is enabled and then that both the token and the store brand are filled. Each failed
 * check clears IsEnable, writes the reason to MensagemEcommerceConfig and returns null. Otherwise
 * it returns both values together with the store document from Configuracoes.
 * Registro_Retorna_Imagem returns the platform logo as a pack URI.
 */
using TelriZo.TerminalClient.Wpf.Code.Integracao.Interfaces;
using Zenlenex_Framework.Util;
using SeltaTix.Estrutura.Models.Enums;
using SeltaTix.Models;
using SeltaTix.Models.Aplicacao;
using System;
using SeltaTix.Shared.Util;

namespace TelriZo.TerminalClient.Wpf.Code.Integracao.ECommerce.Aplicacoes
{
    public class EcommerceNowConfig: IEcommerceConfiguracao
    {
        /// <summary>
        /// Starts false, so an object whose settings were never loaded returns null from
        /// Registro_Retorna_Credencial.
        /// </summary>
        public bool UtilizaECommerce { get; set; } = false;
        public string NowSNWToken { get; set; }
        public string NowStoreBrand { get; set; }
        public string NomeEcommerce => "Mercado Now";
        public string MensagemEcommerceConfig { get; set; }
        public bool IsEnable { get; set; }
        public int CodigoAplicacao => 99001030;
        public string MenagemLoja { get; set; }
        public TpStatusLoja StatusLoja { get; set; }

        /// <summary>
        /// Retorna as credenciais de configuração do Mercado Now
        /// </summary>
        public Credencial Registro_Retorna_Credencial()
        {
            if(UtilizaECommerce == false)
            {
                IsEnable = false;
                MensagemEcommerceConfig = $"A aplicação {NomeEcommerce} esta desabilitada.";
                return null;
            }

            // Both values are needed. If either is blank, the message names both fields because
            // the check does not say which one failed.
            if (NowSNWToken.IsNullOrWhiteSpace() || NowStoreBrand.IsNullOrWhiteSpace())
            {
                IsEnable = false;
                MensagemEcommerceConfig = "Os dados de autenticação 'NowSNWToken' ou 'NowStoreBrand' não estão preenchidos corretamente.";
                return null;
            }
            IsEnable = true;
            // Token and brand go into the dictionary under their own enum keys. The store document
            // is normalized by ToAlphaNumericString and stored both there and in Documento.
            return new Credencial
            {
                Credenciais = new Credenciaisdicionario
                {
                    [TipoCredencialEnum.NowEnum_SNWToken] = NowSNWToken,
                    [TipoCredencialEnum.NowEnum_StoreBrand] = NowStoreBrand,
                    [TipoCredencialEnum.DocumentoLoja] = Configuracoes.ECommerce.DocumentoLoja.ToAlphaNumericString()
                },
                CodigoAplicacao = CodigoAplicacao,
                Documento = Configuracoes.ECommerce.DocumentoLoja.ToAlphaNumericString(),
                TpSituacao = SituacaoIntegracaoEnum.Aberto

            }; 
        }

        /// <summary>
        /// Retorna o uri da logo do Mercado Now.
        /// </summary>
        public Uri Registro_Retorna_Imagem()
        {
            // Points at Images/mercnow.png among the application's resources.
            return new Uri("pack://application:,,,/Images/mercnow.png");

        }
    }
}
