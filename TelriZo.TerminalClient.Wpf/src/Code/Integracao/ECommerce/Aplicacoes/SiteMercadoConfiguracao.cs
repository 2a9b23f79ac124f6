/*
 * Validates a client id and secret for one platform, named by NomeEcommerce, and returns them as a
 * Credencial. The class can carry its own store document and store id. Registro_Retorna_Credencial
 * checks first that the platform is enabled and then that both client values are filled. Each
 * failure clears IsEnable, sets MensagemEcommerceConfig and returns null. Unlike the other
 * configuration classes, the document put in the dictionary comes from this class's own
 * DocumentoLoja when that is filled.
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
    public class SiteMercadoConfiguracao : IEcommerceConfiguracao
    {
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
        /// <summary>
        /// Passed through as is, with no check, so a null or blank id reaches the dictionary
        /// unchanged.
        /// </summary>
        public string IdLoja { get; set; }
        /// <summary>
        /// Overrides the Configuracoes store document only inside the credential dictionary.
        /// Credencial.Documento always uses the value from Configuracoes.
        /// </summary>
        public string DocumentoLoja { get; set; }
        public bool UtilizaECommerce { get; set; } = false;
        public string MensagemEcommerceConfig { get; set; }
        public string NomeEcommerce => "Site Mercado";
        public bool IsEnable { get; set; }
        public int CodigoAplicacao => 99001020;
        public string MenagemLoja { get; set; }
        public TpStatusLoja StatusLoja { get; set; }
        /// <summary>
        /// Retorna as credenciais de configuração do SiteMercado
        /// </summary>
        public Credencial Registro_Retorna_Credencial()
        {
            if(UtilizaECommerce == false)
            {
                IsEnable = false;
                MensagemEcommerceConfig = $"A aplicação {NomeEcommerce} esta desabilitada.";
                return null;
            }

            // Only ClientId and ClientSecret are required. IdLoja and DocumentoLoja may be empty
            // here.
            if (ClientId.IsNullOrWhiteSpace() ||
                ClientSecret.IsNullOrWhiteSpace())
            {
                IsEnable = false;
                MensagemEcommerceConfig = "Os dados de autenticação 'ClientId' ou 'ClientSecret' não estão preenchidos corretamente.";
                return null;
            }
            IsEnable = true;
            // The dictionary document uses DocumentoLoja when it has text, otherwise the document
            // from Configuracoes, each normalized by ToAlphaNumericString. So with DocumentoLoja
            // set, the dictionary and Documento can hold different documents.
            return new Credencial
            {
                Credenciais = new Credenciaisdicionario
                {
                    [TipoCredencialEnum.SiteMercadoEnum_ClientId] = ClientId,
                    [TipoCredencialEnum.SiteMercadoEnum_ClientSecret] = ClientSecret,
                    [TipoCredencialEnum.DocumentoLoja] = DocumentoLoja.IsNullOrWhiteSpace() ? Configuracoes.ECommerce.DocumentoLoja.ToAlphaNumericString() :
                                                                                              DocumentoLoja.ToAlphaNumericString(),
                    [TipoCredencialEnum.SiteMercadoEnum_IdLoja] = IdLoja
                },
                CodigoAplicacao = CodigoAplicacao,
                Documento = Configuracoes.ECommerce.DocumentoLoja.ToAlphaNumericString(),
                TpSituacao = SituacaoIntegracaoEnum.Aberto

            }; 
        }

        /// <summary>
        /// Retorna o uri da logo do SiteMercado.
        /// </summary>
        public Uri Registro_Retorna_Imagem()
        {
            // Points at Images/sitemercadologo.png among the application's resources.
            return new Uri("pack://application:,,,/Images/sitemercadologo.png");

        }
    }
}
