/*
 * Builds the Ifood credential from the configured key and the store document, and reports the
 * outcome through IsEnable and MensagemEcommerceConfig. Callers read those properties after
 * Registro_Retorna_Credencial, since a null return alone does not say which check failed.
 */
using System;
using SeltaTix.Estrutura.Models.Enums;
using SeltaTix.Models;
using SeltaTix.Models.Aplicacao;
using SeltaTix.Shared.Util;
using TelriZo.TerminalClient.Wpf.Code.Integracao.Interfaces;
using Zenlenex_Framework.Util;
using Converte = SeltaTix.Shared.Util.Converte;

namespace TelriZo.TerminalClient.Wpf.Code.Integracao.ECommerce.Aplicacoes
{
    public class IfoodV2Configuracao : IEcommerceConfiguracao
    {
        public string MenagemLoja { get; set; }
        public TpStatusLoja StatusLoja { get; set; }
        public bool IsEnable { get; set; }

        public bool UtilizaECommerce { get; set; }
        public string ChaveAcesso { get; set; }

        public string NomeEcommerce => "Ifood";
        /// <summary>
        /// No case in ToPossivelAlterarStatusEmOutrasOpcoes lists 99001012, so orders carrying this
        /// code fall to its default, which returns false.
        /// </summary>
        public int CodigoAplicacao => 99001012;

        public string MensagemEcommerceConfig { get; set; }

        /// <summary>
        /// Checks run in order: first the enabled flag, then ChaveAcesso. Each failure clears
        /// IsEnable, sets the message and returns null.
        /// </summary>
        public Credencial Registro_Retorna_Credencial()
        {
            if (!UtilizaECommerce)
            {
                IsEnable = false;

                MensagemEcommerceConfig = $"A aplicação {NomeEcommerce} esta desabilitada.";

                return null;
            }
            if (Converte.IsNullOrWhiteSpace(ChaveAcesso))
            {
                IsEnable = false;

                MensagemEcommerceConfig = $"Os dados de autenticação 'ChaveAcesso' não estão preenchidos corretamente.";

                return null;
            }

            // IsEnable is set only after both checks pass, but MensagemEcommerceConfig keeps any
            // text left by an earlier failed call.
            IsEnable = true;
            
            var credencial = new Credencial();

            credencial.Credenciais = new Credenciaisdicionario();
            // ChaveAcesso is sent as the store id (TipoCredencialEnum.IdLoja). The store document
            // goes both in the dictionary and in Credencial.Documento, in alphanumeric form.
            credencial.Credenciais[TipoCredencialEnum.IdLoja] = ChaveAcesso;
            credencial.Credenciais[TipoCredencialEnum.Documento] = Configuracoes.ECommerce.DocumentoLoja.ToAlphaNumericString();

            credencial.CodigoAplicacao = CodigoAplicacao;
            credencial.Documento = Configuracoes.ECommerce.DocumentoLoja.ToAlphaNumericString();
            // Conectado comes only from the local checks above, since no service is contacted
            // here.
            credencial.TpSituacao = SituacaoIntegracaoEnum.Conectado;
            return credencial;
        }

        public Uri Registro_Retorna_Imagem()
        {
            // The pack URI loads the logo from the application's own resources, not from the
            // Integracao/Imagens cache that ECommerceHelper fills.
            return new Uri("pack://application:,,,/Images/ifoodlogo.png");
        }
    }
}
