using SeltaTix.Estrutura.Models.Enums;
using SeltaTix.Estrutura.Models.InterfaceModels;
using System;
using System.Collections.Generic;

namespace SeltaTix.Models.Aplicacao
{
    /// <summary>
    /// Aplicação (canal de venda) disponível no portal
    /// </summary>
    public class AplicacaoZenlenex
    {
        public int CodigoAplicacao { get; set; }
        public string DescricaoAplicacao { get; set; }
        public Uri UriImagem { get; set; }
    }

    /// <summary>
    /// Valores da credencial, por nome da chave
    /// </summary>
    public class Credenciaisdicionario : Dictionary<string, string>
    {
        public string this[TipoCredencialEnum key]
        {
            get { return this[key.ToString()]; }
            set { this[key.ToString()] = value; }
        }
    }

    /// <summary>
    /// Credencial de uma aplicação para uma loja
    /// </summary>
    public class Credencial
    {
        public Guid? id { get; set; }
        public int CodigoAplicacao { get; set; }
        public string Documento { get; set; }
        public Credenciaisdicionario Credenciais { get; set; }
        public SituacaoIntegracaoEnum TpSituacao { get; set; }
        public TpStatusLoja StatusLoja { get; set; }
        public string MensagemLoja { get; set; }
        public string UltimoRetorno { get; set; }
        public string UrlRedirectLogin { get; set; }
    }

    /// <summary>
    /// Dados utilizados para iniciar a integração
    /// </summary>
    public class DadosIntegracao
    {
        public string Documento { get; set; }
        public string UrlApi { get; set; }
        public DadosToken DadosAutenticacao { get; set; }
        public bool? Log { get; set; }
    }

    /// <summary>
    /// E-mail e senha do portal utilizados para gerar o token
    /// </summary>
    public class DadosToken
    {
        public string Email { get; set; }
        public string Senha { get; set; }
    }
}

namespace SeltaTix.Models.Aplicacao.Token
{
    public class TokenResponse : ITokenZenlenex
    {
        public string Token { get; set; }
        public DateTime ExpirationDate { get; set; }
        public DateTime CreationDate { get; set; }
        public int TimeLifeMinutes { get; set; }
        public string Type { get; set; }
    }
}
