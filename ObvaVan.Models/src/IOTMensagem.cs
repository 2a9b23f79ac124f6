/*
 * Holds a message as a type code, sender identifier, optional date and text content, with plain
 * settable properties and no validation or behaviour.
 */
using System;

namespace ObvaVan.Models
{
    public class IOTMensagem
    {
        /// <summary>
        /// Values are grouped by the sections marked below, and the leading digit matches each
        /// section: 1 transmitter, 2 S2Pay, 3 ecommerce, 4 local printer, 5 PDV.
        /// </summary>
        public enum TpMensagem
        {
            //------------------TRANSMISSOR--------------- 
            Transmissor_ConsultarTransmissao = 101001,

            //---------------------S2PAY------------------
            S2Pay_PagamentoAlterado = 201001,
            S2Pay_PinPadVinculado = 201002,
            S2Pay_PinPadDesvinculado = 201003,

            S2Pay_PedidoAlterado = 201004,

            //---------------------ECOMMERCE------------------
            Ecommerce_NovoPedidoEncontrado = 301000,
            Ecommerce_PedidoAlterado = 301001,
            EnviarPedidos = 301002,
            //------------------IMPRESSOR LOCAL---------------
            ImpressorLocal_ImpressaoEnviada = 401000,

            //------------------PDV--------------------------
            PDV_AtualizacaoCarga = 501000,

        }

        public TpMensagem Tipo { get; set; }


        public string SenderId { get; set; }

        /// <summary>
        /// Nullable, so a message can carry no date at all.
        /// </summary>
        public DateTime? DtVencimento { get; set; }


        public string Conteudo { get; set; }

    }
}
