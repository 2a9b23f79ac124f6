/*
 * Payment kinds from 1 to 3 with display texts; debit card is 3, after cash, and no value is 0.
 */
using System.ComponentModel;

namespace TelriZo.TerminalClient.Wpf.ZappLivery.Modelo
{
    public enum TipoPagamentoID
    {
        [Description("Cartão de Crédito")]
        CARTAO_DE_CREDITO = 1,
        [Description("Dinheiro")]
        DINHEIRO = 2,
        [Description("Cartão de Débito")]
        CARTAO_DE_DEBITO = 3
    };
}
