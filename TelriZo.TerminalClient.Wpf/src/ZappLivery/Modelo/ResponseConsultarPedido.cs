/*
 * Shape into which APIZappLiveryRequester.GetPedido deserializes an order lookup: a list of
 * PedidoPrestador entries, each one order with its origin, destination, status, payment and
 * values.
 */
using Newtonsoft.Json;
using SeltaTix.Models;
using System.Collections.Generic;

namespace TelriZo.TerminalClient.Wpf.ZappLivery.Modelo
{
    public class ResponseConsultarPedido
    {
        /// <summary>
        /// Pins the JSON key to "PedidoPrestador" so renaming the property does not change what
        /// Json.NET reads.
        /// </summary>
        [JsonProperty("PedidoPrestador")]
        public List<PedidoPrestador> PedidoPrestador { get; set; }
    }

    public class PedidoPrestador
    {
        /// <summary>
        /// PedidoID and NumPedido are plain ints and read as 0 when the JSON omits them, while the
        /// nullable fields below stay null instead. Coordinates are kept as strings.
        /// </summary>
        public int PedidoID { get; set; }
        public int NumPedido { get; set; }
        public TipoPagamentoID? TipoPagamentoID { get; set; }
        public int? PrestadorID { get; set; }
        public SimNaoID? Seguro_SimNaoID { get; set; }
        public string Tipo { get; set; }
        public string TipoPagamentoDesc { get; set; }
        public string OrigemEndereco { get; set; }
        public string OrigemComplemento { get; set; }
        public string OrigemLatitude { get; set; }
        public string OrigemLongitude { get; set; }
        public string DestinoEndereco { get; set; }
        public string DestinoComplemento { get; set; }
        public string DestinoLatitude { get; set; }
        public string DestinoLongitude { get; set; }
        public int? TimeoutAceiteSolicitacao { get; set; }
        public string OrigemObs { get; set; }
        public string DestinoObs { get; set; }
        public StatusPedidoID? StatusPedidoID { get; set; }
        public string StatusPedidoDesc { get; set; }
        public decimal? ValorFrete { get; set; }
        public decimal? ValorMercadoria { get; set; }
        public decimal? ValorPrestador { get; set; }
        public string ObsPedido { get; set; }
    }
}
