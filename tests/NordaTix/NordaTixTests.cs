/*
 * Starts the report service app on a free local port with a chosen password and checks the
 * NordaTix client against it. The client reports the outcome through RetNumero and RetTexto, so
 * each test reads them after the call as well as the response. The query test unzips and
 * deserializes the returned rows. The wrong-password test starts the server with a different
 * password and expects the service's refusal text.
 */
using System.Data;
using System.Linq;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json;
using NordaTix.Modelos;
using NordaTixReportService;
using Zenlenex_Framework.Util;

namespace Tests.Relatorios
{
    using NordaTix = global::NordaTix.Code.NordaTix;

    /// <summary>
    /// Each test starts and disposes its own server, so the password can differ from test to test.
    /// </summary>
    public class NordaTixRelatorioTests
    {
        // The stand-in report service (stubs/NordaTixReportService) on a free loopback port, with its password.
        static WebApplication Iniciar(string xSenha, out string xEndereco)
        {
            // The password is passed as configuration on the command line, and port 0 lets the
            // system pick a free port.
            WebApplication xApp = ServicoRelatorios.Criar(new[] { "--urls=http://127.0.0.1:0", "--Senha=" + xSenha });
            xApp.StartAsync().Wait();
            xEndereco = xApp.Urls.First() + "/";
            return xApp;
        }

        [Fact]
        public void RetornaConsulta_DevolveAsLinhasDaConsultaZipadas()
        {
            // The server uses Registro_SenhaWS, the same password the client is expected to send,
            // so the call is accepted.
            using (Iniciar(clPropriedades.Registro_SenhaWS(), out string xEndereco))
            {
                var xNordaTix = new NordaTix(xEndereco);
                var xResposta = xNordaTix.RetornaConsulta(new RequisicaoRetornaConsulta
                {
                    StringConexao = "Data Source=relatorios",
                    QuerySQL = "select v.vendedor, count(*) as itens, round(sum(i.valor), 2) as total from vendas v join vendas_itens i on i.venda = v.id"
                        + " where v.vendedor is not null group by v.vendedor order by v.vendedor",
                    TpArq = TpArqSaidaConsulta.JSON
                });

                Assert.Equal(0, xNordaTix.RetNumero);
                // The result is zipped UTF-8 JSON of a DataTable: unzip, decode, then let Json.NET
                // rebuild the table.
                var xLinhas = JsonConvert.DeserializeObject<DataTable>(Encoding.UTF8.GetString(Zip.DescomprimirArquivo(xResposta.ConsultaSerializadaZip))).Rows;
                Assert.Equal(2, xLinhas.Count);
                // Json.NET infers column types from the JSON values, so the count comes back as
                // long and the rounded sum as double.
                Assert.Equal(new object[] { "Ana", 2L, 18.5 }, xLinhas[0].ItemArray);
                Assert.Equal(new object[] { "Bruno", 2L, 20.52 }, xLinhas[1].ItemArray);
            }
        }

        [Fact]
        public void RetornaConsulta_SenhaErradaRecusadaComTextoDoServico()
        {
            using (Iniciar("outra-senha", out string xEndereco))
            {
                var xNordaTix = new NordaTix(xEndereco);
                var xResposta = xNordaTix.RetornaConsulta(new RequisicaoRetornaConsulta { StringConexao = "Data Source=relatorios", QuerySQL = "select 1" });

                // A refused call does not throw: RetNumero becomes 1, RetTexto holds the service's
                // text, and no zip is returned.
                Assert.Equal(1, xNordaTix.RetNumero);
                Assert.Equal("Senha do serviço inválida.", xNordaTix.RetTexto);
                Assert.Null(xResposta.ConsultaSerializadaZip);
            }
        }

        [Fact]
        public void ProcessarRelatorio_DevolveOLinkDoRelatorio()
        {
            using (Iniciar(clPropriedades.Registro_SenhaWS(), out string xEndereco))
            {
                var xNordaTix = new NordaTix(xEndereco);
                var xResposta = xNordaTix.ProcessarRelatorio(new RequisicaoProcessarRelatorio { NomeRpt = "impPed" });

                Assert.Equal(0, xNordaTix.RetNumero);
                // The client copies the response's RetTexto into its own RetTexto.
                Assert.Equal(xResposta.RetTexto, xNordaTix.RetTexto);
                Assert.False(string.IsNullOrEmpty(xResposta.UrlRelatorio));
            }
        }
    }
}
