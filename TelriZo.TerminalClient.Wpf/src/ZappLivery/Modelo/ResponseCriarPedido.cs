/*
 * Shape of the CriarPedido response that PostPedido returns. A Pedido wrapper holds an insertion
 * status and an error message. Inside it, ObjPedidoExterno holds the created order as the service
 * reports it back, including coordinates, distances, times, address parts and timestamps.
 */
using SeltaTix.Models;
using System;

namespace TelriZo.TerminalClient.Wpf.ZappLivery.Modelo
{
    public class ResponseCriarPedido
    {
        public Pedido Pedido { get; set; }
    }

    public class Pedido
    {
        /// <summary>
        /// PostPedido returns this object on a 200 without reading these two fields, so any check
        /// of them is left to the caller.
        /// </summary>
        public string StatusInsercao { get; set; }
        public string MensagemDeErro { get; set; }
        public ObjPedidoExterno ObjPedidoExterno { get; set; }
    }

    public class ObjPedidoExterno
    {
        public int? PedidoID { get; set; }
        public int? NumPedido { get; set; }
        public StatusPedidoID? StatusPedidoID { get; set; }
        public TipoServicoID? TipoServicoID { get; set; }
        public DateTime?DataHoraCriacao { get; set; }
        /// <summary>
        /// Coordinates are kept as strings, as in PedidoPrestador.
        /// </summary>
        public string OrigemLat { get; set; }
        public string OrigemLon { get; set; }
        public string OrigemEndereco { get; set; }
        public string DestinoEndereco { get; set; }
        public string DestinoLat { get; set; }
        public string DestinoLon { get; set; }
        /// <summary>
        /// Distances and times are nullable decimals, null when the service omits them.
        /// </summary>
        public decimal? DistanciaEstimada { get; set; }
        public decimal? DistanciaTotal { get; set; }
        public decimal? TempoEstimado { get; set; }
        public decimal? TempoTotal { get; set; }
        public int? PrestadorID { get; set; }
        public string OrigemCEP { get; set; }
        public string DestinoCEP { get; set; }
        public string OrigemComplemento { get; set; }
        public string DestinoComplemento { get; set; }
        public DateTime? DataHoraColeta { get; set; }
        public DateTime? DataHoraEntrega { get; set; }
        public string OrigemObs { get; set; }
        public string DestinoObs { get; set; }
        public string OrigemCidade { get; set; }
        public string OrigemLogradouro { get; set; }
        public string OrigemNumero { get; set; }
        public EstadoID? OrigemEstadoID { get; set; }
        public string DestinoCidade { get; set; }
        public string DestinoLogradouro { get; set; }
        public string DestinoNumero { get; set; }
        /// <summary>
        /// DestinoEstadoID is a plain int rather than EstadoID? like OrigemEstadoID, so it holds
        /// the numeric value and is 0 when absent. EstabelecimentoID is likewise 0 when absent.
        /// </summary>
        public int DestinoEstadoID { get; set; }
        public string OrigemBairro { get; set; }
        public string DestinoBairro { get; set; }
        public int EstabelecimentoID { get; set; }
        public TipoPagamentoID? TipoPagamentoID { get; set; }
        public decimal? ValorFrete { get; set; }
        public decimal? ValorMercadoria { get; set; }
        public int? Avulso { get; set; }
        public string EmailCliente { get; set; }
        public string CelularCliente { get; set; }
        public string ObsPedido { get; set; }
        public DateTime? DataHoraCancelamento { get; set; }
        public DateTime? DataHoraChegada { get; set; }
    }
}
