/*
 * Delivery status codes from 1 to 11, each with a Portuguese display text in its Description
 * attribute. No member has the value 0, so a default-initialized field holds an undefined status
 * rather than PEDIDO_CRIADO.
 */
using System.ComponentModel;

namespace TelriZo.TerminalClient.Wpf.ZappLivery.Modelo
{
    public enum StatusPedidoID
    {
        [Description("Pedido Criado")]
        PEDIDO_CRIADO = 1,
        [Description("A Coletar")]
        A_COLETAR = 2,
        [Description("Pedido Coletado")]
        PEDIDO_COLETADO = 3,
        [Description("Em Rota")]
        EM_ROTA = 4,
        [Description("Entrega Realizada")]
        ENTREGA_REALIZADA = 5,
        [Description("Excedeu Tentativas")]
        EXCEDEU_TENTATIVAS = 6,
        [Description("Entrega Não Realizada")]
        ENTREGA_NAO_REALIZADA = 7,
        [Description("Cancelada")]
        CANCELADA = 8,
        [Description("Coleta Não Realizada")]
        COLETA_NAO_REALIZADA = 9,
        /// <summary>
        /// Values 10 and 11 follow the final states, so numeric order is not lifecycle order.
        /// </summary>
        [Description("Procurando Prestador")]
        PROCURANDO_PRESTADOR = 10,
        [Description("Chegou Ao Destino")]
        CHEGOU_AO_DESTINO = 11
    };
}
