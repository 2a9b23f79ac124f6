/*
 * Holds one promotion in effect for a product, and builds lists of them from a compressed XML
 * payload. Every property except IdProduto and TpPromocao passes its value through a Converte
 * helper, with a size argument where given, both when it is set and when it is read.
 * ReturnToPromocaoVigente decompresses the bytes, decodes them as UTF-8 and loads them into a
 * DataSet. It then maps each row of the PromocaoDados table to an instance by writing the private
 * fields directly, so loaded values meet the Converte helpers only when read through the
 * properties.
 */
using Zenlenex_Framework.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;

namespace TelriZo.TerminalClient.Wpf.Code.Models.Produtos
{
    public class Promocoes_Vigentes
    { 
        /// <summary>
        /// The loader writes these fields directly, so the property getters are where loaded values
        /// first pass through Converte.
        /// </summary>
        private Int32 idProduto;
        private string codProduto;
        private string descProduto;
        private decimal valorVendaProduto;
        private string descpromocao;
        private DateTime? dinicio;
        private DateTime? dfinal;
        private Int32 hinicio;
        private Int32 hfinal;
        private Int32 diassemana;
        private Decimal? vminimo;
        private Int32 limite;
        private Int32 tppromocao;
        private decimal qpromocao;
        private decimal vpromocao;

        public Int32 IdProduto
        {
            get { return idProduto; }
            set
            {
                idProduto = value;
            }
        }

        public String CodProduto
        {
            // The getter converts again, so a value written straight to the field is still passed
            // through CString with 30 when read.
            get { return Converte.CString(codProduto, 30); }
            set
            {
                codProduto = Converte.CString(value, 30);
            }
        }

        public String DescProduto
        {
            get { return Converte.CString(descProduto, 120); }
            set
            {
                descProduto = Converte.CString(value, 120);
            }
        }

        public decimal ValorVendaProduto
        {
            // The same value is run through CDecimal with 10 on the way in and again on the way
            // out.
            get { return Converte.CDecimal(valorVendaProduto, 10); }
            set
            {
                valorVendaProduto = Converte.CDecimal(value, 10);
            }
        }
        public String DescPromocao
        {
            get { return Converte.CString(descpromocao, 60); }
            set
            {
                descpromocao = Converte.CString(value, 60);
            }
        }

        /// <summary>
        /// Dates stay nullable, so a promotion may have no start or end date.
        /// </summary>
        public DateTime? DInicio
        {
            get { return Converte.CDateNullable(dinicio); }
            set
            {
                dinicio = Converte.CDateNullable(value);
            }
        }

        public DateTime? DFinal
        {
            get { return Converte.CDateNullable(dfinal); }
            set
            {
                dfinal = Converte.CDateNullable(value);
            }
        }

        public Int32 HInicio
        {
            get { return Converte.CInt(hinicio); }
            set
            {
                hinicio = Converte.CInt(value);
            }
        }

        public Int32 HFinal
        {
            get { return Converte.CInt(hfinal); }
            set
            {
                hfinal = Converte.CInt(value);
            }
        }
        /// <summary>
        /// VMinimo is the only nullable amount in this class.
        /// </summary>
        public decimal? VMinimo
        {
            get { return Converte.CDecimalNullable(vminimo, 2); }
            set
            {
                vminimo = Converte.CDecimalNullable(value, 2);
            }
        }


        public Int32 DiasSemana
        {
            get { return Converte.CInt(diassemana); }
            set
            {
                diassemana = Converte.CInt(value);
            }
        }

        public Int32 Limite
        {
            get { return Converte.CInt(limite); }
            set
            {
                limite = Converte.CInt(value);
            }
        }

        /// <summary>
        /// Together with IdProduto, this is one of the two properties stored and returned without
        /// any Converte call.
        /// </summary>
        public Int32 TpPromocao
        {
            get { return tppromocao; }
            set
            {
                tppromocao = value;
            }
        }

        public decimal QPromocao
        {
            get { return Converte.CDecimal(qpromocao, 4); }
            set
            {
                qpromocao = Converte.CDecimal(value, 4);
            }
        }

        public decimal   VPromocao
        {
            get { return Converte.CDecimal(vpromocao, 10); }
            set
            {
                vpromocao = Converte.CDecimal(value, 10);
            }
        }

        /// <summary>
        /// Never returns null. A null payload, a missing PromocaoDados table or an error all end in
        /// an empty or partial list.
        /// </summary>
        public static List<Promocoes_Vigentes> ReturnToPromocaoVigente(Byte[] xRet)
        {
            List<Promocoes_Vigentes> listProduto = new List<Promocoes_Vigentes>();

            try
            {
                if (xRet != null)
                {
                    // The bytes are decompressed first and only then decoded as UTF-8 text for the
                    // XML reader.
                    string ret = System.Text.Encoding.UTF8.GetString(Zip.DescomprimirArquivo(xRet));
                    DataSet dataSet = new DataSet();

                    // Unless the XML carries its own schema, ReadXml infers one whose columns are
                    // strings, so every value below is converted with Converte.
                    dataSet.ReadXml(new StringReader(ret));

                    DataTable dataTable = dataSet.Tables["PromocaoDados"];
                    if (dataTable != null)
                    {
                        foreach (DataRow dataRow in dataTable.Rows)
                        {
                            // An object initializer inside the class can set the private fields,
                            // which skips the property setters. A missing column makes the indexer
                            // throw and ends the whole loop.
                            Promocoes_Vigentes Item = new Promocoes_Vigentes()
                            {
                                idProduto = Converte.ToInt(dataRow["pro_idProduto"]),
                                codProduto = dataRow["pro_codProduto"].ToString(),
                                descProduto = dataRow["pro_descProduto"].ToString(),
                                valorVendaProduto= Converte.ToDecimal(dataRow["pro_vProd"]),        
                                descpromocao = dataRow["pro_descPromocao"].ToString(),
                                dinicio = Converte.CDateNullable(dataRow["pro_dInicio"]),
                                dfinal = Converte.CDateNullable(dataRow["pro_dFinal"]),
                                hinicio = Converte.ToInt(dataRow["pro_hInicio"]),
                                hfinal = Converte.ToInt(dataRow["pro_hFinal"]),
                                diassemana = Converte.ToInt(dataRow["pro_diasSemana"]),
                                vminimo = Converte.ToDecimalNullable(dataRow["pro_vMinimo"]),
                                tppromocao = Converte.ToInt(dataRow["pro_tpPromocao"]),
                                qpromocao = Converte.ToDecimal(dataRow["pro_qPromocao"]),
                                vpromocao = Converte.ToDecimal(dataRow["pro_vPromocao"]),
                                limite = Converte.ToInt(dataRow["pro_pro_limite"]),

                            };

                            // An item is added only after all of its fields were read, so a
                            // failing row is left out while earlier rows stay in the list.
                            listProduto.Add(Item);
                        }


                    }

                }
            }
            catch (Exception)
            {
             
            }

            // After an exception, the rows built so far are returned, and the caller cannot tell
            // this apart from a payload that simply held fewer promotions.
            return listProduto;
        }
    }
}
