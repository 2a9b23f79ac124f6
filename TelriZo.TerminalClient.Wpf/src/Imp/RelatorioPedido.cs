/*
 * Builds a printable order report from an order XML string. GerarRelatorio collects decimal-place
 * and company-header parameters from Configuracoes. PopularDataset loads the XML into an untyped
 * DataSet and copies its env, endereco, infadic, pag and prod tables into the typed dsZenlenex
 * tables Pedido, Produto, PrePagamento and tbImagens. The filled data set and the impPed.rpt
 * template then go to ImpressaoPdf. Fill order matters, because Imagens reads the order number
 * from the Pedido row to fetch a barcode. Numbers arrive as strings with "." decimals and are
 * converted using the current culture's separator.
 */
using Zenlenex_Framework.Util;
using TelriZo.TerminalClient.Wpf.Code;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Net;
using System.Drawing.Imaging;

namespace TelriZo.TerminalClient.Wpf.Imp
{
    /// <summary>
    /// Turns the order XML into the typed dsZenlenex data and sends it to the report service.
    /// </summary>
    class RelatorioPedido
    {
        /// <summary>
        /// Returns the report URL, or the empty string ImpressaoPdf returns on failure, since its
        /// RetTexto is not read here. Any thrown exception is rewrapped as an ApplicationException
        /// with a prefixed message.
        /// </summary>
        public static string GerarRelatorio(string xXmlData)
        {
            try
            {
                ImpressaoPdf xImp = new ImpressaoPdf();
                List<Parametro> xParametros = new List<Parametro>();
                xParametros.Add(new Parametro("Casas_Valor", Configuracoes.CasasValor));
                // Configuracoes.CasasQtde is also the precision argument of every ToDecimal call
                // in this class, including money values.
                xParametros.Add(new Parametro("Casas_Qtde", Configuracoes.CasasQtde));
                xParametros.Add(new Parametro("RazaoSocial", Configuracoes.ImpressaoPDF.RazaoSocial));
                xParametros.Add(new Parametro("Endereco", Configuracoes.ImpressaoPDF.Endereco));
                xParametros.Add(new Parametro("Telefone", Configuracoes.ImpressaoPDF.Telefone));
                xParametros.Add(new Parametro("EmailSite", Configuracoes.ImpressaoPDF.EmailSite));

                dsZenlenex xDataSet = PopularDataset(xXmlData);
                // The image sent as ImpressaoPdf's required logo is the imgLogoCliente value that
                // Imagens stored in the single tbImagens row PopularDataset adds.
                byte[] xLogo = xDataSet.tbImagens.Select().FirstOrDefault().Field<byte[]>("imgLogoCliente");
                // Guid.Empty with a non-null data set passes ImpressaoPdf's input check, and the
                // template is read from imp/impPed.rpt beside the assembly.
                return xImp.Registro_GerarRelatorio(Guid.Empty, xDataSet
                    , "relatorio", xLogo, LerArquivoEmBytes("imp/impPed.rpt"), xParametros);
            }
            catch (Exception xErro)
            {
                throw new ApplicationException("Houve um problema com a impressão. Motivo: " + xErro.Message);
            }
        }

        private static byte[] LerArquivoEmBytes(string xArquivo
                , bool xSubstituirPorArquivoPadrao = false, string xCaminhoArquivoPadrao = "")
        {
            Assembly xAssembly = Assembly.GetExecutingAssembly();
            string xLocal = Path.Combine(xAssembly.CodeBase.Remove(xAssembly.CodeBase.LastIndexOf('/') + 1)
                .Replace(@"file:///", ""), xArquivo);

            if (!File.Exists(xLocal))
            {
                if (xSubstituirPorArquivoPadrao)
                {
                    // The fallback is read with default arguments, so if it is also missing an
                    // exception is thrown rather than recursing again.
                    return LerArquivoEmBytes(xCaminhoArquivoPadrao);
                }
                else
                {
                    throw new ApplicationException("Não foi possivel encontrar o arquivo" + xArquivo);
                }
            }

            return File.ReadAllBytes(xLocal);
        }
        /// <summary>
        /// Public entry for filling the typed data set; any failure while reading or mapping is
        /// rethrown as an ApplicationException.
        /// </summary>
        public static dsZenlenex PopularDataset(string xXmlDta)
        {
            dsZenlenex xDsXmlDados = new dsZenlenex();

            try
            {
                StringReader xMem = new StringReader(xXmlDta);
                DataSet xDsXml = new DataSet("dadosXml");
                // XmlReadMode.Auto infers one table per repeating or nested element, named after
                // the element, which the Tables["env"], Tables["prod"] and similar lookups rely
                // on.
                xDsXml.ReadXml(xMem, XmlReadMode.Auto);

                // Exactly one Pedido row is created. It must be added before Imagens runs, because
                // Imagens reads its Pedido number.
                xDsXmlDados.Tables["Pedido"].Rows.Add(DadosPedido(xDsXml, xDsXmlDados.Tables["Pedido"].NewRow()));
                DadosProdutos(xDsXml, xDsXmlDados);
                DadosPagamentos(xDsXml, xDsXmlDados);
                xDsXmlDados.Tables["tbImagens"].Rows.Add(Imagens(xDsXmlDados));
            }
            catch (Exception xErro)
            {
                throw new ApplicationException("Houve um problema com a impressão. Motivo: " + xErro.Message);
            }

            return xDsXmlDados;
        }

        private static DataRow DadosPedido(DataSet xDsXml, DataRow xRowDadosPedido)
        {
            #region vendaGeral
            // Each section is optional. A table absent from the XML leaves those Pedido columns
            // unset, and only the first row of a present table is used.
            DataTable xTbVendaGeral = xDsXml.Tables["env"];
            if (xTbVendaGeral != null)
            {
                var xRowData = xTbVendaGeral.Select().FirstOrDefault();

                xRowDadosPedido["Pedido"] = xRowData.Field<string>("numcupom").ToInt();
                xRowDadosPedido["Operador"] = xRowData.Field<string>("xoperador");
                xRowDadosPedido["DhEmi"] = xRowData.Field<string>("dhemi").ToDate(false);
                xRowDadosPedido["Dest_doc"] = xRowData.Field<string>("doc");
                xRowDadosPedido["Dest_xNome"] = xRowData.Field<string>("xnome");
                xRowDadosPedido["Dest_tel"] = xRowData.Field<string>("tel");
                xRowDadosPedido["IndStatus"] = xRowData.Field<string>("indstatus_original").ToInt();
                xRowDadosPedido["Ped_infAdic"] = xRowData.Field<string>("infAdic");
            }

            xTbVendaGeral = xDsXml.Tables["endereco"];
            if (xTbVendaGeral != null)
            {
                var xRowData = xTbVendaGeral.Select().FirstOrDefault();

                xRowDadosPedido["Dest_cep"] = xRowData.Field<string>("cep");
                xRowDadosPedido["Dest_xLgr"] = xRowData.Field<string>("xlgr");
                xRowDadosPedido["Dest_nro"] = xRowData.Field<string>("nro");
                xRowDadosPedido["Dest_xCpl"] = xRowData.Field<string>("xcpl");
                xRowDadosPedido["Dest_xBairro"] = xRowData.Field<string>("xbairro");
                xRowDadosPedido["Dest_cMun"] = xRowData.Field<string>("cmun");
                xRowDadosPedido["Dest_xMun"] = xRowData.Field<string>("xmun");
                xRowDadosPedido["Dest_uf"] = xRowData.Field<string>("uf");
            }

            xTbVendaGeral = xDsXml.Tables["infadic"];
            if (xTbVendaGeral != null)
            {
                var xRowData = xTbVendaGeral.Select().FirstOrDefault();

                xRowDadosPedido["NroComanda"] = xRowData.Field<string>("nrocomanda");
                // The XML uses "." as the decimal separator. It is replaced with the culture's separator before
                // ToDecimal, e.g. "10.50" becomes "10,50" on a pt-BR machine.
                xRowDadosPedido["PercGarcom"] = xRowData.Field<string>("pgarcon").Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator).ToDecimal(Configuracoes.CasasQtde);
                xRowDadosPedido["VCouvert"] = xRowData.Field<string>("couvert").Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator).ToDecimal(Configuracoes.CasasQtde);
            }

            // Sums vPag over every pag row, e.g. "10.00" and "5.50" give 15.50, or 0 with no pag
            // table. DadosPagamentos also lists the same rows individually.
            decimal xPrePgto = 0;

            DataTable xTbPrePgtos = xDsXml.Tables["pag"];
            if (xTbPrePgtos != null)
            {
                foreach (DataRow xRowData in xTbPrePgtos.Select())
                {
                    xPrePgto = xPrePgto + xRowData.Field<string>("vPag").Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator).ToDecimal(Configuracoes.CasasQtde);
                }
            }
            xRowDadosPedido["Ped_ValorPrePagamento"] = xPrePgto;
            #endregion vendaGeral
            return xRowDadosPedido;
        }
        /// <summary>
        /// Adds one PrePagamento row per pag element, in XML order, with id, description and value.
        /// </summary>
        private static void DadosPagamentos(DataSet xDsXml, dsZenlenex dsPagamentos)
        {
            #region prd
            DataTable xTbPagamentos = xDsXml.Tables["pag"];
            if (xTbPagamentos != null)
            {
                foreach (DataRow xRowData in xTbPagamentos.Select())
                {
                    DataRow xDr = dsPagamentos.Tables["PrePagamento"].NewRow();

                    xDr["Pag_id"] = xRowData.Field<string>("idPag").ToInt();
                    xDr["Pag_desc"] = xRowData.Field<string>("desc");
                    xDr["Pag_valor"] = xRowData.Field<string>("vPag").Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator).ToDecimal(Configuracoes.CasasQtde);

                    dsPagamentos.Tables["PrePagamento"].Rows.Add(xDr);
                }
            }
            #endregion prd
        }

        private static void DadosProdutos(DataSet xDsXml, dsZenlenex dsProdutos)
        {
            #region prd
            DataTable xTbProd = xDsXml.Tables["prod"];
            if (xTbProd != null)
            {
                #region GetEntregaFrete
                //busca produto de entrega para fazer o rateio no frente devido a forma de generalizar a indústria de outros segmentos que não
                // utilizam a mesma nomenclatura que nos temos.
                DataRow xRowValorFrete = xTbProd.Select("codprod='" + Configuracoes.CodigoEntrega + "'").FirstOrDefault();

                // Delivery freight is vprod minus vdesc of the first product whose codprod equals
                // Configuracoes.CodigoEntrega, e.g. "12.00" − "2.00" = 10.00. Every matching row
                // is then removed from the source table so delivery is not listed as an item.
                decimal xValorFrete = 0;
                if (xRowValorFrete != null)
                {
                    xValorFrete = xRowValorFrete.Field<string>("vprod").Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator).ToDecimal(Configuracoes.CasasQtde)
                                - xRowValorFrete.Field<string>("vdesc").Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator).ToDecimal(Configuracoes.CasasQtde);

                    foreach (var oq in xTbProd.Select("codprod='" + Configuracoes.CodigoEntrega + "'"))
                    {
                        xTbProd.Rows.Remove(oq);
                    }
                }
                #endregion GetEntregaFrete
                // This runs after the delivery rows are removed, so only regular products become
                // Produto rows.
                foreach (DataRow xRowData in xTbProd.Select())
                {
                    DataRow xDr = dsProdutos.Tables["Produto"].NewRow();

                    xDr["Prod_nItem"] = xRowData.Field<string>("nitem").ToInt();
                    xDr["Prod_vendedor"] = xRowData.Field<string>("xvendedor");
                    xDr["Prod_codProd"] = xRowData.Field<string>("codprod");
                    xDr["Prod_descProd"] = xRowData.Field<string>("descprod");
                    xDr["Prod_qCom"] = xRowData.Field<string>("qcom").Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator).ToDecimal(Configuracoes.CasasQtde);

                    xDr["Prod_vOrig"] = xRowData.Field<string>("vorig").Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator).ToDecimal(Configuracoes.CasasQtde);
                    xDr["Prod_vUnCom"] = xRowData.Field<string>("vuncom").Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator).ToDecimal(Configuracoes.CasasQtde);
                    xDr["Prod_vProd"] = xRowData.Field<string>("vprod").Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator).ToDecimal(Configuracoes.CasasQtde);


                    xDr["Prod_vFrete"] = xRowData.Field<string>("vfrete").ToInt(); ;
                    xDr["Prod_vDesc"] = xRowData.Field<string>("vdesc").Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator).ToDecimal(Configuracoes.CasasQtde);
                    xDr["Prod_vSeg"] = xRowData.Field<string>("vseg").ToInt(); ;
                    xDr["Prod_vOutro"] = xRowData.Field<string>("voutro").ToInt(); ;
                    xDr["Prod_infAdic"] = xRowData.Field<string>("infadic");
                    xDr["Prod_indStatus"] = xRowData.Field<string>("indstatus").ToInt();

                    // Every product row receives the same whole-order delivery value, replacing
                    // the vfrete read above; it is 0 when the order has no delivery item.
                    xDr["Prod_vFrete"] = xValorFrete;

                    // Status 3 marks a cancelled item. Text is appended after a dash when infAdic
                    // already has content, e.g. "sem cebola" becomes "sem cebola - ITEM
                    // CANCELADO", otherwise it becomes just "ITEM CANCELADO". Its value is zeroed.
                    if (xDr.Field<Int32>("Prod_indStatus") == 3)
                    {
                        xDr["Prod_infAdic"] = xDr["Prod_infAdic"]?.ToString() + (xDr["Prod_infAdic"].ToString().Length > 0 ? " - ITEM CANCELADO" : "ITEM CANCELADO");
                        xDr["Prod_vProd"] = 0d;
                    }

                    dsProdutos.Tables["Produto"].Rows.Add(xDr);
                }
            }
            #endregion prd
        }

        /// <summary>
        /// Builds the single tbImagens row. imgLogoCliente uses logoRpt.png from
        /// Funcoes.CurrentDirectory when that file exists, otherwise the embedded logoRpt resource.
        /// The footer logo comes from the logo_rodape resource, and imgBarCode holds the order's
        /// barcode image.
        /// </summary>
        private static DataRow Imagens(DataSet xData)
        {
            DataRow xRowImagens = xData.Tables["tbImagens"].NewRow();
            byte[] xLogoRodape = Properties.Resources.logoRpt.ToByteArray();
            if (File.Exists(Path.Combine(Funcoes.CurrentDirectory, "logoRpt.png")))
            {
                // Path.Combine returns its second argument when it is rooted, so this absolute
                // path is used as-is instead of being joined to the assembly folder.
                xLogoRodape = LerArquivoEmBytes(Path.Combine(Funcoes.CurrentDirectory, "logoRpt.png"));
            }
            // Throws if no Pedido row exists, which is why PopularDataset adds that row first.
            int xNroPed = xData.Tables["Pedido"].Select().FirstOrDefault().Field<int>("Pedido");
            xRowImagens["imgLogoCliente"] = xLogoRodape;
            xRowImagens["imgLogoZenlenex"] = Properties.Resources.logo_rodape.ToByteArray();
            xRowImagens["imgBarCode"] = ImagemBarCode(xNroPed);

            return xRowImagens;
        }

        /// <summary>
        /// Requests a barcode for "K" followed by the order number, e.g. order 1234 gives "K1234",
        /// and reads the saved image back. Any network or file exception is swallowed and null is
        /// returned.
        /// </summary>
        private static byte[] ImagemBarCode(int idPedido)
        {
            byte[] xret = null;
            try
            {
                string xurisrv = $"http://webservices.example/retCodigo.aspx?tpCodigo=barras&vCodReal=K{idPedido}";
                using (var xWebClient = new WebClient())
                {
                    // DownloadFile resolves this relative path against the process's current
                    // directory and overwrites any previous barcode file.
                    xWebClient.DownloadFile(xurisrv, "imp/barcode.jpg");
                }

                if (File.Exists(Path.Combine(Funcoes.CurrentDirectory, "imp/barcode.jpg")))
                {
                    xret = LerArquivoEmBytes(Path.Combine(Funcoes.CurrentDirectory, "imp/barcode.jpg"));
                }
            }
            catch (Exception)
            {

            }

            return xret;
        }
    }
}
