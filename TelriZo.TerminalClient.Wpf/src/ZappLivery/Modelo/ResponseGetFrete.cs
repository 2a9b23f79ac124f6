/*
 * Freight quote returned by GetValorFrete; ValorFrete is null when missing.
 */
namespace TelriZo.TerminalClient.Wpf.ZappLivery.Modelo
{
    class ResponseGetFrete
    {
        public Frete Frete { get; set; }
    }

    public class Frete
    {
        public decimal? ValorFrete { get; set; }
    }
}
