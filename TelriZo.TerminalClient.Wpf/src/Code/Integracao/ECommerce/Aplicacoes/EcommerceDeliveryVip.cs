/*
 * Holds the Delivery Vip settings and builds its Credencial. Registro_Retorna_Credencial runs two
 * checks in order: the integration must be switched on through UtilizaECommerce, and ChaveAcesso
 * must be non-blank. Either failure sets IsEnable false, leaves a message naming the application
 * in MensagemEcommerceConfig and returns null. Only when both checks pass does it set IsEnable
 * true and return a Conectado credential.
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
 public class EcommerceDeliveryVip : IEcommerceConfiguracao
    {
        public string MenagemLoja { get; set; }
        public TpStatusLoja StatusLoja { get; set; }

        public bool UtilizaECommerce { get; set; }

        public string NomeEcommerce => "Delivery Vip";
        public string MensagemEcommerceConfig { get; set; }
        public bool IsEnable { get; set; }

        public string ChaveAcesso { get; set; }

        public int CodigoAplicacao => 100004;

        public Credencial Registro_Retorna_Credencial()
        {
            // This is checked before the key, so a disabled integration reports the disabled
            // message even when the key is also blank.
            if (!UtilizaECommerce)
            {
                IsEnable = false;

                MensagemEcommerceConfig = $"A aplicação {NomeEcommerce} esta desabilitada.";

                return null;
            }
            if (Converte.IsNullOrWhiteSpace(ChaveAcesso))
            {
                IsEnable = false;

                MensagemEcommerceConfig = $"A chave da aplicação {NomeEcommerce} nao esta configurada.";

                return null;
            }


            IsEnable = true;

            var credencial = new Credencial
            {
                CodigoAplicacao = CodigoAplicacao,
                TpSituacao = SituacaoIntegracaoEnum.Conectado,
                Documento = Configuracoes.ECommerce.DocumentoLoja.ToAlphaNumericString(),
                Credenciais = new Credenciaisdicionario
                {
                    ["ChaveAcesso"] = ChaveAcesso,
                    
                }
            };
            // The store document ends up both in Documento and inside the credential dictionary
            // under TipoCredencialEnum.Documento.
            credencial.Credenciais[TipoCredencialEnum.Documento] = Configuracoes.ECommerce.DocumentoLoja.ToAlphaNumericString();

            return credencial;
        }

        public Uri Registro_Retorna_Imagem()
        {
            return new Uri("pack://application:,,,/Images/deliveryVip.png");
        }
    }
}
