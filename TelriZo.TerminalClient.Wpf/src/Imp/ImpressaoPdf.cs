/*
 * Packages a report request and sends it to the remote report service, returning the URL of the
 * rendered report. The template, the optional data set (serialized as XML with its schema) and the
 * logo are each compressed, and the named parameters are copied into the service's parameter type.
 * Failures never propagate. Validation errors, exceptions and an empty URL from the service all
 * set RetNumero to 1, put a message in RetTexto and return an empty string, so callers must check
 * for an empty result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.IO;
using Zenlenex_Framework.Util;
using NordaTix.Code;
using NordaTix.Modelos;

namespace TelriZo.TerminalClient.Wpf.Imp
{
    class ImpressaoPdf : Propriedades
    {
        public string Registro_GerarRelatorio(Guid? xIdConsulta, DataSet xDataSet
        , string xNomeRPT, byte[] xLogo, byte[] xArquivoRPT, List<Parametro> xParametros)
        {
            try
            {
                // Either an in-memory data set or a consultation id is enough; with only the id,
                // DadosConsulta stays null and the service gets just the id.
                if (xDataSet == null && xIdConsulta == null)
                {
                    throw new Exception("Dados para o Relatório estão Inválidos.");
                }

                if (xArquivoRPT == null)
                {
                    throw new Exception("Modelo de Impressão não foi Informado ou está Inválido.");
                }
                if (xLogo == null)
                {
                    throw new Exception("Logotipo não foi Informado.");
                }

                byte[] xdta = null;

                byte[] xDllRpt = Zip.ComprimirArquivo(xArquivoRPT);

                MemoryStream xMemoria = new MemoryStream();
                if (xDataSet != null)
                {
                    // WriteSchema embeds column definitions in the XML so the receiving side can
                    // rebuild typed columns, not just strings.
                    xDataSet.WriteXml(xMemoria, XmlWriteMode.WriteSchema);
                    xdta = Zip.ComprimirArquivo(xMemoria.ToArray());
                }
                byte[] xlg = Zip.ComprimirArquivo(xLogo);

                List<ParametroProcessarRelatorio> xParametrosImpressao = new List<ParametroProcessarRelatorio>();
                // A null parameter list throws here, and the catch below reports it through
                // RetTexto.
                xParametros.ForEach((p) =>
                {
                    xParametrosImpressao.Add(new ParametroProcessarRelatorio()
                    {
                        Nome = p.Nome,
                        Valor = p.Valor
                    });
                });

                RequisicaoProcessarRelatorio xRequisicao = new RequisicaoProcessarRelatorio()
                {
                    NomeRpt = xNomeRPT.Replace(".rpt", ""),
                    ConsultaID = Converte.CGuidEmpty(xIdConsulta),
                    DadosConsulta = xdta,
                    RelatorioModel = xDllRpt,
                    ImagemLogo = xlg,
                    RelatorioParametros = xParametrosImpressao
                };

                NordaTix.Code.NordaTix xSrRelatorios = new NordaTix.Code.NordaTix("https://reports.example/");
                RespostaProcessarRelatorio xResposta = xSrRelatorios.ProcessarRelatorio(xRequisicao);

                // An empty URL means the service produced no report; its own RetTexto is passed
                // through unchanged.
                if (string.IsNullOrEmpty(xResposta.UrlRelatorio))
                {
                    RetNumero = 1;
                    RetTexto = xResposta.RetTexto;
                    return string.Empty;
                }
                else
                {
                    return xResposta.UrlRelatorio;
                }
            }
            catch (Exception xErro)
            {
                RetNumero = 1;
                RetTexto = "Erro ao Gerar a Impressão. Detalhe: " + xErro.Message;
                return string.Empty;
            }
        }
    }
}
