/*
 * Service kinds, delivery (1) or technical (2), with display texts.
 */
using System.ComponentModel;

namespace TelriZo.TerminalClient.Wpf.ZappLivery.Modelo
{
    public enum TipoServicoID
    {
        [Description("Delivery")]
        DELIVERY = 1,
        [Description("Técnico")]
        TECNICO = 2
    };
}
