/*
 * Holds the Click Mix e-commerce settings and turns them into a Credencial for the integration
 * layer. Registro_Retorna_Credencial checks that both Usuario and Senha are non-blank. On failure
 * it sets IsEnable false, writes a message to MensagemEcommerceConfig and returns null. Otherwise
 * it sets IsEnable true and returns a credential marked Conectado. Registro_Retorna_Imagem
 * supplies the logo from the application's packed resources.
 */
using System;
using System.Windows.Controls;
using Zenlenex_Framework.Util;
using SeltaTix.Estrutura.Models.Enums;
using SeltaTix.Models;
using SeltaTix.Models.Aplicacao;
using SeltaTix.Shared.Util;
using TelriZo.TerminalClient.Wpf.Code.Integracao.Interfaces;
using Converte = SeltaTix.Shared.Util.Converte;

namespace TelriZo.TerminalClient.Wpf.Code.Integracao.ECommerce.Aplicacoes
{
    public class ECommerceClickMix : IEcommerceConfiguracao
    {
        public bool UtilizaECommerce { get; set; }

        public string NomeEcommerce => "Click Mix";

        public string MensagemEcommerceConfig { get; set; }

        public bool IsEnable { get; set; }

        public int CodigoAplicacao => 99001070;

        public string Usuario { get; set; }
        public string Senha { get; set; }

        public string MenagemLoja { get; set; }
        public TpStatusLoja StatusLoja { get; set; }

        public Credencial Registro_Retorna_Credencial()
        {
            // Whitespace-only values count as missing, so "   " in either field disables the
            // integration. UtilizaECommerce is not consulted here.
            if (Converte.IsNullOrWhiteSpace(Usuario) || Converte.IsNullOrWhiteSpace(Senha))
            {
                IsEnable = false;

                MensagemEcommerceConfig = $"Usuario ou senha não estão configurados Corretamente";

                return null;
            }

            IsEnable = true;



            var credencial = new Credencial();

            credencial.Credenciais = new Credenciaisdicionario();

            credencial.Credenciais[TipoCredencialEnum.CmU] = Usuario;
            credencial.Credenciais[TipoCredencialEnum.CmS] = Senha;
            // This is the same number as CodigoAplicacao, written out as a literal.
            credencial.CodigoAplicacao = 99001070;
            credencial.Documento = Configuracoes.ECommerce.DocumentoLoja.ToAlphaNumericString();
            credencial.TpSituacao = SituacaoIntegracaoEnum.Conectado;

            return credencial;

        }

        public Uri Registro_Retorna_Imagem()
        {
            return new Uri("pack://application:,,,/Images/clickMix.png");
        }
    }
}
