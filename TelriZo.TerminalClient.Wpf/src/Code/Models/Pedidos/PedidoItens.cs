/*
 * Holds one order item read from a DataRow, or copied from another item. Only IdItem,
 * IdItensGrupo, CodProduto, VUnCom, QCom, VProd and DescProduto can change after construction; the
 * other properties are set only by the constructors. The DataRow constructor rethrows any failure,
 * so a caller gets either a fully filled item or an exception. The copy constructor swallows its
 * failures instead.
 */
using SeltaTix.Shared.Util;
using System;
using System.Data;

namespace TelriZo.TerminalClient.Wpf.Code.Models.Pedidos
{
    public class PedidoItens
    {
        /// <summary>
        /// There is no null check. A null row throws inside the try, and the exception is rethrown
        /// to the caller.
        /// </summary>
        public PedidoItens(DataRow dataRow)
        {
            try
            {
                // Field<T> with a non-nullable T (int, decimal, DateTime) throws on a DBNull
                // value. It also throws if the stored type differs from T, for example an Int64
                // column read as int. IndGrupo uses int? so a null column is accepted, and string
                // columns become null on DBNull.
                IdItem = dataRow.Field<int>("ped_idItem");
                IdItensGrupo = dataRow.Field<string>("ped_idItensGrupo");
                IdProduto = dataRow.Field<int>("ped_idProduto");
                IdPedido = dataRow.Field<int>("ped_idPedido");
                IndGrupo = dataRow.Field<int?>("ped_indGrupo");
                CodProduto = dataRow.Field<string>("ped_codProduto");
                CodVendedor = dataRow.Field<string>("ped_codVendedor");
                UCom = dataRow.Field<string>("ped_uCom");
                VOrig = dataRow.Field<decimal>("ped_vOrig");
                VUnCom = dataRow.Field<decimal>("ped_vUnCom");
                QCom = dataRow.Field<decimal>("ped_qCom");
                VProd = dataRow.Field<decimal>("ped_vProd");
                DescProduto = dataRow.Field<string>("ped_descProduto");
                DescSetor = dataRow.Field<string>("ped_descSetor");
                IndProc = dataRow.Field<int>("ped_indProc");
                IndEnvio = dataRow.Field<int>("ped_indEnvio");
                IndStatus = dataRow.Field<int>("ped_indStatus");
                InfAdic = dataRow.Field<string>("ped_infAdic");
                Localizacao = dataRow.Field<string>("ped_localizacao");
                DInsert = dataRow.Field<DateTime>("sys_dInsert");
                DUpdate = dataRow.Field<DateTime>("sys_dUpdate");
                DescOpcoes = dataRow.Field<string>("ped_descOpcoes");
            }
            catch
            {
                // A bare throw keeps the original stack trace for the caller.
                throw;
               

            }
        }
        /// <summary>
        /// Copies each property from the source item. A null source throws on the first read, the
        /// empty catch swallows it, and every property stays at its default (0, null or
        /// DateTime.MinValue). All properties are value types or strings, so changing the copy's
        /// settable properties never alters the source.
        /// </summary>
        public PedidoItens(PedidoItens _item)
        {
            try
            {
                IdItem = _item.IdItem;
                IdItensGrupo = _item.IdItensGrupo;
                IdProduto = _item.IdProduto;
                IdPedido = _item.IdPedido;
                IndGrupo = _item.IndGrupo;
                CodProduto = _item.CodProduto;
                CodVendedor = _item.CodVendedor;
                UCom = _item.UCom;
                VOrig = _item.VOrig;
                VUnCom = _item.VUnCom;
                QCom = _item.QCom;
                VProd = _item.VProd;
                DescProduto = _item.DescProduto;
                DescSetor = _item.DescSetor;
                IndProc = _item.IndProc;
                IndEnvio = _item.IndEnvio;
                IndStatus = _item.IndStatus;
                InfAdic = _item.InfAdic;
                Localizacao = _item.Localizacao;
                DInsert = _item.DInsert;
                DUpdate = _item.DUpdate;
                DescOpcoes = _item.DescOpcoes;
            }
            catch
            {


            }
        }
       
        /// <summary>
        /// These setters, and the six below them, are the only ways to change an item after it is
        /// built.
        /// </summary>
        public int IdItem { get; set; }
        public string IdItensGrupo { get; set; }
        public int IdPedido { get; }
        public int IdProduto { get; }
        public int? IndGrupo { get; }
        public string CodProduto { get; set; }
        public string CodVendedor { get; }
        public string UCom { get; }
        public decimal VOrig { get; }
        public decimal VUnCom { get; set; }
        public decimal QCom { get; set; }
        public decimal VProd { get; set; }
        public string DescProduto { get; set; }
        public string DescSetor { get; }
        public int IndProc { get; }
        public int IndEnvio { get; }
        public int IndStatus { get; }
        public string InfAdic { get; }
        public string Localizacao { get; }
        public DateTime DInsert { get; }
        public DateTime DUpdate { get; }
        public string DescOpcoes { get; }
    }
}
