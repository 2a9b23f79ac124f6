/*
 * Enums of the integration models, in two namespaces. No member has an explicit value, so each
 * one's number is its position from 0, and reordering or inserting members changes the number of
 * every member after it.
 */
namespace SeltaTix.Models
{
    /// <summary>
    /// Situação da credencial de uma aplicação junto ao portal
    /// </summary>
    public enum SituacaoIntegracaoEnum
    {
        Invalido,
        Desabilitado,
        Ativo,
        Falha,
        Aberto,
        Conectado,
        NaoAutorizado,
        Autorizado
    }

    /// <summary>
    /// Chaves do dicionário de credenciais
    /// </summary>
    public enum TipoCredencialEnum
    {
        /// <summary>
        /// Credenciaisdicionario turns these members into text keys with ToString, so the member
        /// name is the stored key, and renaming one stops finding values saved under the old name.
        /// </summary>
        SiteMercadoEnum_ClientId,
        SiteMercadoEnum_ClientSecret,
        DocumentoLoja,
        SiteMercadoEnum_IdLoja,
        ChaveApi,
        Documento,
        IdLoja,
        ReateEntregaIfood,
        IfoodEnum_SenhaRestaurante,
        IfoodEnum_LoginRestaurante,
        PidoEnum_Senha,
        PidoEnum_Usuario,
        OSuper_Dominio,
        OSuper_Token,
        OSuper_ID_Loja,
        Loja,
        NowEnum_SNWToken,
        NowEnum_StoreBrand,
        CmU,
        CmS
    }
}

namespace SeltaTix.Estrutura.Models.Enums
{
    /// <summary>
    /// IOTPedidosMensagem.TpStatus is not nullable, so a message without a status reads Nenhum, the
    /// zero member.
    /// </summary>
    public enum StatusPedidoEnum
    {
        Nenhum,
        Novo,
        Aberto,
        Recebido,
        Aguardando,
        CaixaAguardandoAceite,
        Confirmado,
        Aprovado,
        Preparo,
        EmSeparacao,
        Despachado,
        EmEntrega,
        Entregue,
        Finalizar,
        Finalizado,
        Cancelado,
        Removido
    }

    public enum TpSituacaoProcessamento
    {
        aguardandoInicio
    }

    public enum TpStatusLoja
    {
        Desconhecido,
        Aberta,
        Fechada,
        Paralisada,
        Erro
    }
}
