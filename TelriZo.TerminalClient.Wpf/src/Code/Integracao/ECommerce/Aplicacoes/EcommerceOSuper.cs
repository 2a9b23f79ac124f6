/*
 * Validates and packages the settings for one delivery platform, named by NomeEcommerce, as a
 * Credencial. After the enabled check, it needs a store id that is neither null nor zero, plus a
 * token and an API domain that are not blank. Any failure clears IsEnable, writes
 * MensagemEcommerceConfig and returns null. Compared with the other configuration classes, its
 * dictionary also holds the local store id from Configuracoes.IdLoja next to the platform's own
 * store id.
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
    public class EcommerceOSuper : IEcommerceConfiguracao
    {
        public bool IsEnable { get; set; }
        public bool UtilizaECommerce { get; set; } = false;
        public string OSuperApiDomain { get; set; }
        public string OSuperIntegrationToken { get; set; }
        /// <summary>
        /// Nullable, so a missing id and a zero id are both rejected by the check in
        /// Registro_Retorna_Credencial.
        /// </summary>
        public int? OSuperLojaId { get; set; }
        public string MensagemEcommerceConfig { get; set; }
        public string NomeEcommerce => "O Super";
        public int CodigoAplicacao => 99001050;
        public string MenagemLoja { get; set; }
        public TpStatusLoja StatusLoja { get; set; }


        /// <summary>
        /// Retorna as credenciais de configuração do O Super
        /// </summary>
        public Credencial Registro_Retorna_Credencial()
        {
            if(UtilizaECommerce == false)
            {
                IsEnable = false;
                MensagemEcommerceConfig = $"A aplicação {NomeEcommerce} esta desabilitada.";
                return null;
            }
            // The four conditions are joined with ||, so one bad field is enough to reject the
            // settings. A store id of 0 counts as missing.
            if(OSuperLojaId == null || OSuperLojaId == 0 || OSuperIntegrationToken.IsNullOrWhiteSpace() || OSuperApiDomain.IsNullOrWhiteSpace())
            {
                IsEnable = false;
                MensagemEcommerceConfig = "Os dados de autenticação 'O Super Loja Id' ou 'O Super Integration Token' ou 'O Super Loja Id'  não estão preenchidos corretamente.";
                return null;
            }
            IsEnable = true;
            // The platform store id is stored as text through ToString and sits next to the local
            // Loja id. The store document is stored both in the dictionary and in Documento.
            return new Credencial
            {
                Credenciais = new Credenciaisdicionario
                {
                    [TipoCredencialEnum.OSuper_Dominio] = OSuperApiDomain,
                    [TipoCredencialEnum.OSuper_Token] = OSuperIntegrationToken,
                    [TipoCredencialEnum.OSuper_ID_Loja] = OSuperLojaId.ToString(),
                    [TipoCredencialEnum.DocumentoLoja] = Configuracoes.ECommerce.DocumentoLoja.ToAlphaNumericString(),
                    [TipoCredencialEnum.Loja] = Configuracoes.IdLoja.ToString(),
                    
                },
                CodigoAplicacao = CodigoAplicacao,
                Documento = Configuracoes.ECommerce.DocumentoLoja.ToAlphaNumericString(),
                TpSituacao = SituacaoIntegracaoEnum.Aberto

            }; 
        }

        /// <summary>
        /// Retorna o uri da logo do O Super.
        /// </summary>
        public Uri Registro_Retorna_Imagem()
        {
            // Points at Images/OSuper.png among the application's resources.
            return new Uri("pack://application:,,,/Images/OSuper.png");

        }
    }
}
