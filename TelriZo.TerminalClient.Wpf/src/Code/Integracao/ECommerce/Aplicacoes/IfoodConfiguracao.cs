/*
 * Validates the restaurant login and password for one delivery platform, named by NomeEcommerce,
 * and returns them as a Credencial through IEcommerceConfiguracao. The checks run in order: first
 * that the platform is enabled, then that both fields are filled. Each failed check clears
 * IsEnable, stores the reason in MensagemEcommerceConfig and returns null. On success the
 * Credencial carries the two values, the normalized store document and the fixed application code.
 * Registro_Retorna_Imagem gives the logo as a pack URI.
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
    public class IfoodConfiguracao : IEcommerceConfiguracao
    {
        public bool IsEnable { get; set; }
        /// <summary>
        /// Defaults to false, so Registro_Retorna_Credencial returns null until this is explicitly
        /// enabled.
        /// </summary>
        public bool UtilizaECommerce { get; set; } = false;
        public string LoginRestaurante { get; set; }
        public string SenhaRestaurante { get; set; }
        public string MensagemEcommerceConfig { get; set; }
        public string MenagemLoja { get; set; }
        public TpStatusLoja StatusLoja { get; set; }
        public string NomeEcommerce => "Ifood";
        public int CodigoAplicacao => 99001010;

        /// <summary>
        /// Retorna as credenciais de configuração do Ifood
        /// </summary>
        public Credencial Registro_Retorna_Credencial()
        {
            if(UtilizaECommerce == false)
            {
                IsEnable = false;
                MensagemEcommerceConfig = $"A aplicação {NomeEcommerce} esta desabilitada.";
                return null;
            }

            // Blank or missing login or password stops registration. On success
            // MensagemEcommerceConfig is not cleared, so an old failure text can remain.
            if (LoginRestaurante.IsNullOrWhiteSpace() ||
                SenhaRestaurante.IsNullOrWhiteSpace() )
            {
                IsEnable = false;
                MensagemEcommerceConfig = "Os dados de autenticação 'LoginRestaurante' ou 'SenhaRestaurante' não estão preenchidos corretamente.";
                return null;
            }
            IsEnable = true;
            // The password and the login go under platform-specific enum keys. The store document
            // is normalized with ToAlphaNumericString and stored both in the dictionary and in
            // Documento.
            return new Credencial
            {
                Credenciais = new Credenciaisdicionario
                {
                    [TipoCredencialEnum.IfoodEnum_SenhaRestaurante] = SenhaRestaurante,
                    [TipoCredencialEnum.IfoodEnum_LoginRestaurante] = LoginRestaurante,
                    [TipoCredencialEnum.DocumentoLoja] = Configuracoes.ECommerce.DocumentoLoja.ToAlphaNumericString(),
                },
                CodigoAplicacao = CodigoAplicacao,
                Documento = Configuracoes.ECommerce.DocumentoLoja.ToAlphaNumericString(),
                TpSituacao = SituacaoIntegracaoEnum.Aberto

            }; 
        }

        /// <summary>
        /// Retorna o uri da logo do IFood.
        /// </summary>
        public Uri Registro_Retorna_Imagem()
        {
            // Points at Images/ifoodlogo.png among the application's resources.
            return new Uri("pack://application:,,,/Images/ifoodlogo.png");

        }
    }
}
