/*
 * Holds the Loja Integrada API key and builds its Credencial. Unlike the other e-commerce
 * configurations, Registro_Retorna_Credencial always returns a credential. It fills the dictionary
 * with ChaveApi and the store document, then sets IsEnable, and when the key is blank also
 * MensagemEcommerceConfig. The returned credential is marked Conectado in both cases, so only
 * IsEnable tells whether the key was usable.
 */
using System;
using Zenlenex_Framework.Util;
using SeltaTix.Estrutura.Models.Enums;
using SeltaTix.Models;
using SeltaTix.Models.Aplicacao;
using SeltaTix.Shared.Util;
using TelriZo.TerminalClient.Wpf.Code.Integracao.ECommerce.Models;
using TelriZo.TerminalClient.Wpf.Code.Integracao.Interfaces;
using Converte = SeltaTix.Shared.Util.Converte;

namespace TelriZo.TerminalClient.Wpf.Code.Integracao.ECommerce.Aplicacoes
{
    public class LojaIntegradaConfiguracao : IEcommerceConfiguracao
    {
        public bool UtilizaECommerce { get; set; }

        public string NomeEcommerce => "Loja Integrada";

        public string ChaveApi { get; set; }

        public string MensagemEcommerceConfig { get; set; }
        public bool IsEnable { get; set; }
        public int CodigoAplicacao => 99001040;

        public string MenagemLoja { get; set; }

        public TpStatusLoja StatusLoja { get; set; }

        public Credencial Registro_Retorna_Credencial()
        {
            
           
                
                var credencial = new Credencial();
                credencial.Credenciais = new Credenciaisdicionario();
                // A blank ChaveApi is stored as is, because the check comes after the dictionary
                // is filled.
                credencial.Credenciais[TipoCredencialEnum.ChaveApi] = ChaveApi;
                credencial.Credenciais[TipoCredencialEnum.Documento] = Configuracoes.ECommerce.DocumentoLoja.ToAlphaNumericString();

                if (Converte.IsNullOrWhiteSpace(ChaveApi))
                {
                    IsEnable = false;

                    MensagemEcommerceConfig = "Chave não foi configurada corretamente";
                }
                else
                {
                    IsEnable = true;
                }


            // This is the same number as CodigoAplicacao. The document is written again here, this
            // time to the Documento property.
            credencial.CodigoAplicacao = 99001040;
            credencial.Documento = Configuracoes.ECommerce.DocumentoLoja.ToAlphaNumericString();
            credencial.TpSituacao = SituacaoIntegracaoEnum.Conectado;

            return credencial;
        }

        public Uri Registro_Retorna_Imagem()
        {
            return new Uri($"pack://application:,,,/Images/Lojaintegrada.png");
        }
    }
}
