/*
 * Body that APIZappLiveryRequester.PostPedido sends to create a delivery order: free-text origin
 * and destination addresses plus payment, values and customer contact.
 */
using SeltaTix.Models;

namespace TelriZo.TerminalClient.Wpf.ZappLivery.Modelo
{
    public class RequestCriarPedido
    {
        public string OrigemEndereco { get; set; }
        public string DestinoEndereco { get; set; }
        public string OrigemComplemento { get; set; }
        public string DestinoComplemento { get; set; }
        public string OrigemObs { get; set; }
        public string DestinoObs { get; set; }
        /// <summary>
        /// Nullable, so a request can leave the payment type unset.
        /// </summary>
        public TipoPagamentoID? TipoPagamentoID { get; set; }
        public decimal ValorFrete { get; set; }
        public decimal ValorMercadoria { get; set; }
        public string EmailCliente { get; set; }
        public string CelularCliente { get; set; }
        public string ObsPedido { get; set; }
        /// <summary>
        /// Carries the destination split into street, number, district, city, state and postal
        /// code, alongside the single-string DestinoEndereco.
        /// </summary>
        public PartesEnderecoDestino PartesEnderecoDestino { get; set; }
    }

    public class PartesEnderecoDestino
    {
        public string Logradouro { get; set; }
        public string Numero { get; set; }
        public string Complemento { get; set; }
        public string Bairro { get; set; }
        public string Cidade { get; set; }
        public string UF { get; set; }
        public string CEP { get; set; }
    }
}
