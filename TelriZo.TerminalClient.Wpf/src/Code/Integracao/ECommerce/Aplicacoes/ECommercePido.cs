/*
 * Holds one delivery platform's settings and turns them into a Credencial for the integration
 * layer through IEcommerceConfiguracao. Registro_Retorna_Credencial checks in order that the
 * platform is enabled and then that user and password are filled. Each failed check sets IsEnable
 * to false, writes the reason to MensagemEcommerceConfig and returns null. Registro_Retorna_Imagem
 * supplies the platform logo as a WPF pack URI.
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
    public class ECommercePido: IEcommerceConfiguracao
    {
        public string Usuario { get; set; }

        public string Senha { get; set; }
        public bool UtilizaECommerce { get; set; }
        public string MensagemEcommerceConfig { get; set; }
        public string NomeEcommerce => "Pido";
        public bool IsEnable { get; set; }
        /// <summary>
        /// Fixed code copied into Credencial.CodigoAplicacao.
        /// </summary>
        public int CodigoAplicacao => 99001060;
        public string MenagemLoja { get; set; }
        public TpStatusLoja StatusLoja { get; set; }

        /// <summary>
        /// Retorna as credenciais de configuração do Pido
        /// </summary>
        public Credencial Registro_Retorna_Credencial()
        {
            if(UtilizaECommerce == false)
            {
                IsEnable = false;
                MensagemEcommerceConfig = $"A aplicação {NomeEcommerce} esta desabilitada.";
                return null;
            }

            // A blank user or password disables the integration. On success IsEnable becomes true,
            // but MensagemEcommerceConfig keeps any earlier failure text.
            if (Usuario.IsNullOrWhiteSpace() ||
                Senha.IsNullOrWhiteSpace() )
            {
                IsEnable = false;
                MensagemEcommerceConfig = $"Os dados de autenticação 'Usuario' ou 'Senha' da aplicação Pido estão invalidas.";
                return null;
            }
            IsEnable = true;
            // The store document from Configuracoes goes through ToAlphaNumericString and is
            // stored both in the dictionary and in Documento. Every credential starts with
            // situation Aberto.
            return new Credencial
            {
                Credenciais = new Credenciaisdicionario
                {
                    [TipoCredencialEnum.PidoEnum_Senha] = Senha,
                    [TipoCredencialEnum.PidoEnum_Usuario] = Usuario,
                    [TipoCredencialEnum.DocumentoLoja] = Configuracoes.ECommerce.DocumentoLoja.ToAlphaNumericString(),
                },
                CodigoAplicacao = CodigoAplicacao,
                Documento = Configuracoes.ECommerce.DocumentoLoja.ToAlphaNumericString(),
                TpSituacao = SituacaoIntegracaoEnum.Aberto
            };  
        }

        /// <summary>
        /// Retorna o uri da logo do Pido.
        /// </summary>
        public Uri Registro_Retorna_Imagem()
        {
            // Points at Images/pido.png among the application's resources; building the Uri does
            // not load the image.
            return new Uri("pack://application:,,,/Images/pido.png");

        }
    }
}
