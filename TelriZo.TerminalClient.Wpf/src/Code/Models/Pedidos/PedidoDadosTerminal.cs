using SeltaTix.Shared.Util;
using System;
using System.Data;

namespace TelriZo.TerminalClient.Wpf.Code.Models.Pedidos
{
    /// <summary>
    /// Model com os dados do pedido no contexto do terminal
    /// </summary>
    public class PedidoDadosTerminal
    {
        /// <summary>
        /// Construtor padrão com o DataRow
        /// </summary>
        /// <param name="dataRow">DataRow com os dados</param>
        public PedidoDadosTerminal(DataRow dataRow)
        {
            // A null row leaves IdPedido at 0, the text properties null, the dates at
            // DateTime.MinValue and the nullable properties null.
            if (dataRow == null)
            {
                return;
            }

            // A missing column or failed conversion stops reading at that column and the exception
            // is swallowed. Every property after it keeps its default.
            try
            {
                IdPedido = Converte.ToInt(dataRow["ped_idPedido"]);
                NroComanda = dataRow["ped_nroComanda"].ToString();
                // Table number and customer count are read as int?, so they can be null, unlike
                // the other numeric columns.
                NroMesa = Converte.ToIntNullable(dataRow["ped_nroMesa"]);
                NroClientes = Converte.ToIntNullable(dataRow["ped_nroClientes"]);
                CodVendedor = dataRow["ped_codVendedor"].ToString();
                DocCliente = dataRow["ped_docCliente"].ToString();
                NomeCliente = dataRow["ped_xNomeCliente"].ToString();
                InfAdic = dataRow["ped_infAdic"].ToString();
                IndStatus = Converte.ToInt(dataRow["ped_indStatus"]);
                // DReabertura is the only nullable date. The other dates fall back to
                // DateTime.MinValue only if reading stops before them.
                DInsert = Converte.ToDate(dataRow["sys_dInsert"]);
                DUpdate = Converte.ToDate(dataRow["sys_dUpdate"]);
                SID = dataRow["SID"].ToString();
                SIDC = dataRow["SIDC"].ToString();
                // These amounts are read without a decimal-places argument, unlike the product
                // prices built from Configuracoes.CasasValor.
                VProd = Converte.ToDecimal(dataRow["ped_vProd"]);
                QCom = Converte.ToDecimal(dataRow["ped_qCom"]);
                QtdItens = Converte.ToInt(dataRow["ped_qtdItens"]);
                VPrePag = Converte.ToDecimal(dataRow["ped_vPrePag"]);
                DInsertItem = Converte.ToDate(dataRow["ped_dInsertItem"]);
                DUltAlteracao = Converte.ToDate(dataRow["ped_ultAlteracao"]);
                DReabertura = Converte.ToDateNullable(dataRow["ped_dReabertura"]);

            }
            catch
            {


            }

        }

        /// <summary>
        /// Id do pedido
        /// </summary>
        public int IdPedido { get; }
        /// <summary>
        /// Nro da comanda
        /// </summary>
        public string NroComanda { get; }
        /// <summary>
        /// Nro da mesa
        /// </summary>
        public int? NroMesa { get; }
        /// <summary>
        /// Quantidade de clientes
        /// </summary>
        public int? NroClientes { get; }
        /// <summary>
        /// Codigo do vendedor que fez o pedido
        /// </summary>
        public string CodVendedor { get; }
        /// <summary>
        /// Documento do cliente
        /// </summary>
        public string DocCliente { get; }
        /// <summary>
        /// Nome do cliente
        /// </summary>
        public string NomeCliente { get; }
        /// <summary>
        /// Informação adicional
        /// </summary>
        public string InfAdic { get; }
        /// <summary>
        /// Status
        /// </summary>
        public int IndStatus { get; }
        /// <summary>
        /// D insert
        /// </summary>
        public DateTime DInsert { get; }
        /// <summary>
        /// D update
        /// </summary>
        public DateTime DUpdate { get; }
        /// <summary>
        /// SID
        /// </summary>
        public string SID { get; }
        /// <summary>
        /// SIDC
        /// </summary>
        public string SIDC { get; }
        /// <summary>
        /// Valor produto
        /// </summary>
        public decimal VProd { get; }
        /// <summary>
        /// Quantidade comercial
        /// </summary>
        public decimal QCom { get; }
        /// <summary>
        /// Quantidade itens
        /// </summary>
        public int QtdItens { get; }
        /// <summary>
        /// Valor pré pago
        /// </summary>
        public decimal VPrePag { get; }
        /// <summary>
        /// D insert item
        /// </summary>
        public DateTime DInsertItem { get; }
        /// <summary>
        /// D ultima alteracao
        /// </summary>
        public DateTime DUltAlteracao { get; }
        /// <summary>
        /// D reabertura
        /// </summary>
        public DateTime? DReabertura { get; }
    }
}
