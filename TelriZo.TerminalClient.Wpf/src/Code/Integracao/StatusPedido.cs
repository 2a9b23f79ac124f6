/*
 * Delivery order states, from pending to delivered, plus cancelled; the values run from 0 to 5.
 */
namespace TelriZo.TerminalClient.Wpf.Code.Integracao
{
    public enum StatusPedido
    {
        PENDENTE, SEPARANDO, AGUARDANDO_COLETA, EM_ENTREGA, ENTREGUE, CANCELADO
    }
}
