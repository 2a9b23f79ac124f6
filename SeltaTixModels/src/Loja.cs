/*
 * Shop and contract models. Contrato keeps shops through ILoja, while ContratoZenlenex lists the
 * concrete LojaClienteZenlenex, which a JSON deserializer can build because it cannot create an
 * interface. DadosLoja pairs the integration data with the shop's credentials.
 */
using SeltaTix.Models.Aplicacao;
using SeltaTix.Models.interfaces;
using SeltaTix.Models.Loja;
using SeltaTix.Models.Servico;
using System;
using System.Collections.Generic;

namespace SeltaTix.Models.Contrato
{
    public class Contrato : IContrato<ILoja>
    {
        public Contrato()
        {
            // Starts empty so shops can be added at once. ContratoZenlenex has no constructor, so
            // its Lojas stays null until set.
            Lojas = new List<ILoja>();
        }

        public List<ILoja> Lojas { get; set; }
    }

    /// <summary>
    /// Resposta das rotas de loja
    /// </summary>
    public class ContratoZenlenex
    {
        public List<LojaClienteZenlenex> Lojas { get; set; }
    }
}

namespace SeltaTix.Models.Loja
{
    public class DadosLoja
    {
        /// <summary>
        /// Keeps the references as passed, with no null check, so later changes to the list show
        /// here.
        /// </summary>
        public DadosLoja(DadosIntegracao dadosIntegracao, List<Credencial> credenciais)
        {
            DadosIntegracao = dadosIntegracao;
            Credenciais = credenciais;
        }

        public DadosIntegracao DadosIntegracao { get; set; }
        public List<Credencial> Credenciais { get; set; }
    }

    public class LojaClienteZenlenex : ILoja
    {
        public Guid? Id { get; set; }
        public string Documento { get; set; }
        public string RazaoSocial { get; set; }
        public List<Guid> TerminaisVinculado { get; set; }
        public DateTime? DInsert { get; set; }
        public DateTime? DUpdate { get; set; }
        public ServicosLoja Servicos { get; set; }
        public List<Credencial> Credenciais { get; set; }
    }

    public class LojaProcessamento : ILojaProcessamento
    {
        public Guid? LojaId { get; set; }
        public bool Ativo { get; set; }
        public DateTime? DataInicio { get; set; }
        public DateTime DataExpiracao { get; set; }
    }
}

namespace SeltaTix.Models.Servico
{
    public class ServicosLoja
    {
        public ServicoCliente ServicoCliente { get; set; }
    }

    public class ServicoCliente
    {
        public string MensagemServico { get; set; }
        /// <summary>
        /// Not nullable, so a service that never ran reads DateTime.MinValue.
        /// </summary>
        public DateTime DataUltimaExecucaoServico { get; set; }
    }
}
