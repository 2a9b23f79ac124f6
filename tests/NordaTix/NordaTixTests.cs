using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Hosting;
using NordaTix.Modelos;
using NordaTixReportService;
using Zenlenex_Framework.Util;

namespace Tests.Relatorios
{
    using NordaTix = global::NordaTix.Code.NordaTix;

    // The stand-in report service, on a free loopback port, for all tests of the class.
    public sealed class ServicoRelatoriosFixture : IDisposable
    {
        public WebApplication App { get; } = ServicoRelatorios.Criar(new[] { "--urls", "http://127.0.0.1:0" });
        public string Endereco { get; }

        public ServicoRelatoriosFixture()
        {
            App.Start();
            Endereco = App.Urls.First() + "/";
        }

        public void Dispose() => App.StopAsync().Wait();
    }

    public class NordaTixRelatorioTests : IClassFixture<ServicoRelatoriosFixture>
    {
        private readonly string xEndereco;

        public NordaTixRelatorioTests(ServicoRelatoriosFixture xServico) => xEndereco = xServico.Endereco;

        [Fact]
        public void RetornaConsulta_DevolveConsultaZipadaDoPedido()
        {
            var xNordaTix = new NordaTix(xEndereco);
            var xResposta = xNordaTix.RetornaConsulta(new RequisicaoRetornaConsulta
            {
                StringConexao = "Server=db;Database=pdv",
                QuerySQL = "select * from produtos",
                TpArq = TpArqSaidaConsulta.XML
            });

            Assert.Equal(0, xNordaTix.RetNumero);
            Assert.Equal(xResposta.RetTexto, xNordaTix.RetTexto);
            Assert.NotEqual(Guid.Empty, xResposta.ConsultaID);
            var xConsulta = XElement.Parse(Encoding.UTF8.GetString(Zip.DescomprimirArquivo(xResposta.ConsultaSerializadaZip)));
            Assert.Equal("select * from produtos", xConsulta.Element("QuerySQL").Value);
        }

        [Fact]
        public void ProcessarRelatorio_ComParametrosLogoEDados_DevolveUrl()
        {
            var xNordaTix = new NordaTix(xEndereco);
            var xResposta = xNordaTix.ProcessarRelatorio(new RequisicaoProcessarRelatorio
            {
                NomeRpt = "impPed",
                RelatorioModel = Zip.ComprimirArquivo(new byte[] { 1, 2, 3 }),
                ImagemLogo = Zip.ComprimirArquivo(new byte[] { 137, 80, 78, 71 }),
                DadosConsulta = Zip.ComprimirArquivo(Encoding.UTF8.GetBytes("<NewDataSet />")),
                RelatorioParametros = new List<ParametroProcessarRelatorio> { new ParametroProcessarRelatorio { Nome = "Casas_Valor", Valor = 2 } }
            });

            Assert.Equal(0, xNordaTix.RetNumero);
            Assert.StartsWith(xEndereco + "relatorios/" + xResposta.ConsultaID, xResposta.UrlRelatorio);
            Assert.EndsWith("impPed.pdf", xResposta.UrlRelatorio);
        }

        [Fact]
        public void ProcessarRelatorio_SemNomeRpt_RecusadoComTextoDoServico()
        {
            var xNordaTix = new NordaTix(xEndereco);
            var xResposta = xNordaTix.ProcessarRelatorio(new RequisicaoProcessarRelatorio { ImagemLogo = new byte[] { 1 } });

            Assert.Equal(1, xNordaTix.RetNumero);
            Assert.Equal("The NomeRpt field is required.", xNordaTix.RetTexto);
            Assert.Null(xResposta.UrlRelatorio);
        }
    }
}
