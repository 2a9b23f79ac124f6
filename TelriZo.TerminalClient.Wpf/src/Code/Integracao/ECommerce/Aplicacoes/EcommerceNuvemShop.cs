/*
 * Builds the Credencial for a platform that needs no per-platform secrets: once enabled, it sends
 * only the store document, the application code and the Aberto situation, with an empty credential
 * dictionary. Unlike the other configuration classes, a disabled platform returns null without
 * touching IsEnable or MensagemEcommerceConfig.
 */
using TelriZo.TerminalClient.Wpf.Code.Integracao.Interfaces;
using Zenlenex_Framework.Util;
using SeltaTix.Estrutura.Models.Enums;
using SeltaTix.Models;
using SeltaTix.Models.Aplicacao;
using System;

namespace TelriZo.TerminalClient.Wpf.Code.Integracao.ECommerce.Aplicacoes
{
    public class EcommerceNuvemShop : IEcommerceConfiguracao
    {
        public bool IsEnable { get; set; }
        public int CodigoAplicacao => 99001080;
        public bool UtilizaECommerce { get; set; } = false;
        public string NomeEcommerce => "Nuvem Shop";
        public string MensagemEcommerceConfig { get; set; }
        public string MenagemLoja { get; set; }
        public TpStatusLoja StatusLoja { get; set; }

        /// <summary>
        /// Retorna as credenciais de configuração do Nuvem Shop
        /// </summary>
        public Credencial Registro_Retorna_Credencial()
        {
            // Returning early leaves IsEnable as it was, so a true value set by an earlier call
            // stays true after the platform is disabled.
            if (UtilizaECommerce == false)
            {
                return null;
            }

            // The dictionary is created empty rather than left unset, so consumers get a
            // dictionary with no keys.
            var credencial = new Credencial
            {
                Documento = Configuracoes.ECommerce.DocumentoLoja.ToAlphaNumericString(),
                TpSituacao = SituacaoIntegracaoEnum.Aberto,
                CodigoAplicacao = this.CodigoAplicacao,
                Credenciais = new Credenciaisdicionario(),
            };
           
            IsEnable = true;
            return credencial;
        }

        /// <summary>
        /// Retorna o uri da logo do Nuvem Shop.
        /// </summary>
        public Uri Registro_Retorna_Imagem()
        {
            // Points at Images/nuvemShop.png among the application's resources.
            return new Uri("pack://application:,,,/Images/nuvemShop.png");
        }
    }
}
