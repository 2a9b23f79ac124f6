/*
 * Describes an order's delivery record and rebuilds a list of them from a service reply. The
 * static ReturnToPedidoEntrega decompresses the bytes, reads them as a DataSet and maps each
 * PedidodadosEntrega row to a PedidoFrete. It chooses the delivery integration from tp_Entrega.
 * The integration type is fixed at construction, while the other properties are set freely.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using Zenlenex_Framework.Util;

namespace TelriZo.TerminalClient.Wpf.Code.Integracao.Modelo
{
    public class PedidoFrete
    {
        public PedidoFrete(FreteHelper.TpIntegracaoFrete xTipoFrete)
        {
            Integracao = xTipoFrete;
        }
        /// <summary>
        /// This property is get-only, so the integration chosen when the object is built cannot be
        /// changed later.
        /// </summary>
        public FreteHelper.TpIntegracaoFrete Integracao { get; }

        public int IdPedido { get; set; }

        public string NomeCliente { get; set; }
        public string DocCliente { get; set; }
        public decimal ValorPedido { get; set; }
        public string Endereco { get; set; }
        public int PedIdEntrega { get; set; }

        public string PedIdReferencia { get; set; }

        public StatusPedido? StatusEntrega { get; set; }

        public DateTime Sys_dInsert { get; set; }

        /// <summary>
        /// Takes compressed XML holding a DataSet and reads only the PedidodadosEntrega table. Null
        /// input or a missing table gives an empty list. Any exception is passed on to the caller.
        /// </summary>
        public static List<PedidoFrete> ReturnToPedidoEntrega(byte[] xRet)
        {
            List<PedidoFrete> pedidoFretes = new List<PedidoFrete>();

            try
            {
                #region Extração dos dados retornanos

                if (xRet != null)
                {
                    // The decompressed bytes are decoded as UTF-8 before ReadXml, which builds the
                    // tables from the XML itself because no schema is loaded first.
                    string xmlResult = System.Text.Encoding.UTF8.GetString(Zip.DescomprimirArquivo(xRet));
                    DataSet ds = new DataSet();
                    ds.ReadXml(new StringReader(xmlResult));

                    DataTable dt = ds.Tables["PedidodadosEntrega"];

                    if (dt != null)
                    {
                        foreach (DataRow dr in dt.Rows)
                        {
                            // The integer is cast straight to the enum, so a number with no
                            // matching member is kept as that raw value.
                            PedidoFrete pedidoFrete = new PedidoFrete(xTipoFrete: (FreteHelper.TpIntegracaoFrete)Converte.ToInt(dr["tp_Entrega"]));
                            pedidoFrete.DocCliente = dr["ped_docCliente"].ToString();
                            pedidoFrete.PedIdReferencia = dr["ped_idReferencia"].ToString();
                            pedidoFrete.NomeCliente = dr["ped_xNomeCliente"].ToString();
                            pedidoFrete.PedIdEntrega = Converte.ToInt(dr["ped_idEntrega"]);
                            pedidoFrete.Endereco = dr["ped_endereco"].ToString();
                            pedidoFrete.IdPedido = Converte.ToInt(dr["ped_idPedido"]);
                            // Dots become the culture's decimal separator before conversion, so "12.50" reaches
                            // Converte.ToDecimal as "12,50" on a pt-BR machine.
                            pedidoFrete.ValorPedido = Converte.ToDecimal(dr["ped_valorPedido"].ToString().Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator));

                            // Column names must match the XML exactly as written here. A missing
                            // column throws, and the exception leaves through the rethrow below.
                            pedidoFrete.Sys_dInsert = Converte.ToDate(dr["sys_dInsert"]);
                            // This is the same unchecked cast as for tp_Entrega, here into the
                            // nullable StatusPedido.
                            pedidoFrete.StatusEntrega = (StatusPedido)Converte.ToInt(dr["ped_statusEntrega"]);

                            pedidoFretes.Add(pedidoFrete);
                        }
                    }
                }
                #endregion
            }
            catch (Exception ex )
            {
                throw;
            }

            return pedidoFretes;
        }
    }
}
