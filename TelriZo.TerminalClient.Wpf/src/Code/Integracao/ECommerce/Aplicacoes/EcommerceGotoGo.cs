/*
 * Holds the GotoGo key and builds its Credencial. When ChaveGo2Go is null, empty or whitespace,
 * Registro_Retorna_Credencial sets IsEnable false, stores an error message and returns null;
 * UtilizaECommerce plays no part in the decision. Otherwise IsEnable becomes true, and the
 * returned Conectado credential holds the key under the string key "ChaveGo2Go", the application
 * code, and the store document taken from the shared settings.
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
    public class EcommerceGotoGo : IEcommerceConfiguracao
    {
        public bool UtilizaECommerce { get; set; }

        public string NomeEcommerce => "GotoGo";

        public string MensagemEcommerceConfig { get; set; }

        public bool IsEnable { get; set; }
        public int CodigoAplicacao => 87900548;
        public string ChaveGo2Go { get; set; }
        public string MenagemLoja { get; set; }
        public TpStatusLoja StatusLoja { get; set; }

        public Credencial Registro_Retorna_Credencial()
        {

            if (Converte.IsNullOrWhiteSpace(ChaveGo2Go))
            {
                IsEnable = false;

                MensagemEcommerceConfig = "A Chave do GotoGo não foi corretamento inserida";

                return null;
            }

            IsEnable = true;

            var credencial = new Credencial
            {
                Credenciais = new Credenciaisdicionario
                {
                    ["ChaveGo2Go"] = ChaveGo2Go
                },
                CodigoAplicacao = CodigoAplicacao,
                Documento = Configuracoes.ECommerce.DocumentoLoja.ToAlphaNumericString(),
                TpSituacao = SituacaoIntegracaoEnum.Conectado
            };

            return credencial;
        }


        /// <summary>
        /// There is no logo for this application, so the packed placeholder image is returned.
        /// </summary>
        public Uri Registro_Retorna_Imagem()
        {
            return new Uri("pack://application:,,,/Images/SemImagem.png");
        }
    }
}
