/*
 * Holds one order item together with fields of its parent order, read from a single DataRow.
 * Integers, decimals and dates go through Converte, most text goes through ToString, and every
 * property is publicly settable. Any exception ends the reading silently, so the failing property
 * and every later one keep their defaults.
 */
using SeltaTix.Shared.Util;
using System;
using System.Data;

namespace TelriZo.TerminalClient.Wpf.Code.Models.Pedidos
{
    public class PedidoItensCompleto
    {
        public PedidoItensCompleto(DataRow dataRow)
        {
            // A null row leaves every property at its default: 0, null strings and
            // DateTime.MinValue.
            if (dataRow == null)
            {
                return;
            }
            try
            {
                IdItem = Converte.ToInt(dataRow["ped_idItem"]);
                IdPedido = Converte.ToInt(dataRow["ped_idPedido"]);
                // Calling ToString on a DBNull value gives an empty string, so null text columns
                // read this way become "" rather than null.
                codVendedor = dataRow["ped_codVendedor"].ToString();
                CodProduto = dataRow["ped_codProduto"].ToString();
                UCom = dataRow["ped_uCom"].ToString();
                VOrig = Converte.ToDecimal(dataRow["ped_vOrig"]);
                VUnCom = Converte.ToDecimal(dataRow["ped_vUnCom"]);
                QCom = Converte.ToDecimal(dataRow["ped_qCom"]);
                VProd = Converte.ToDecimal(dataRow["ped_vProd"]);
                InfAdic = dataRow["ped_infAdic"].ToString();
                DescProduto = dataRow["ped_descProduto"].ToString();
                // Field<string> is used only here, so a DBNull category becomes null, while the
                // neighbouring text columns become "".
                DescCategoria = dataRow.Field <string>("ped_descCategoria");
                DescSubCategoria = dataRow["ped_descSubCategoria"].ToString();
                DescSetor = dataRow["ped_descSetor"].ToString();
                IndProc = Converte.ToInt(dataRow["ped_indProc"]);
                // IndGrupo is the only nullable number in this model.
                IndGrupo = Converte.ToIntNullable(dataRow["ped_indGrupo"]);
                IndEnvio = Converte.ToInt(dataRow["ped_indEnvio"]);
                IndStatus = Converte.ToInt(dataRow["ped_indStatus"]);
                DescOpcoes = dataRow["ped_descOpcoes"].ToString();
                DInsert = Converte.ToDate(dataRow["sys_dInsert"]);
                DUpdate = Converte.ToDate(dataRow["sys_dUpdate"]);
                // From here on the columns describe the parent order. The Pedido suffix keeps them
                // apart from the item's own seller code, extra info, status and dates.
                NroComanda = dataRow["ped_nroComanda"].ToString();
                CodVendedorPedido = dataRow["ped_codVendedorPedido"].ToString();
                DocCliente = dataRow["ped_docCliente"].ToString();
                NomeCliente = dataRow["ped_xNomeCliente"].ToString();
                InfAdicPedido = dataRow["ped_infAdicPedido"].ToString();
                IndStatusPedido = Converte.ToInt(dataRow["ped_indStatusPedido"]);
                DInsertPedido = Converte.ToDate(dataRow["sys_dInsertPedido"]);
                DUpdatePedido = Converte.ToDate(dataRow["sys_dUpdatePedido"]);
            }
            catch
            {
            }
        }
        public int IdItem { get; set; }
        public int IdPedido { get; set; }
        /// <summary>
        /// Unlike every other property, this name starts in lower case, so any lookup by name must
        /// use this exact casing.
        /// </summary>
        public string codVendedor { get; set; }
        public string CodProduto { get; set; }
        public string UCom { get; set; }
        public decimal VOrig { get; set; }
        public decimal VUnCom { get; set; }
        public decimal QCom { get; set; }
        public decimal VProd { get; set; }
        public string InfAdic { get; set; }
        public string DescProduto { get; set; }
        public string DescCategoria { get; set; }
        public string DescSubCategoria { get; set; }
        public string DescSetor { get; set; }
        public int IndProc { get; set; }
        public int? IndGrupo { get; set; }
        public int IndEnvio { get; set; }
        public int IndStatus { get; set; }
        public string DescOpcoes { get; set; }
        public DateTime DInsert { get; set; }
        public DateTime DUpdate { get; set; }
        public string NroComanda { get; set; }
        public string CodVendedorPedido { get; set; }
        public string DocCliente { get; set; }
        public string NomeCliente { get; set; }
        public string InfAdicPedido { get; set; }
        public int IndStatusPedido { get; set; }
        public DateTime DInsertPedido { get; set; }
        public DateTime DUpdatePedido { get; set; }
    }
}
