/*
 * Runs the WsMaster client against a local service started per test on a free port, with the
 * password given on its command line. IniciarServico hands back the app as IDisposable so each
 * test can stop it with using. The tests cover a found domain, a refused one, a password sent
 * encrypted with a key, an address with no service, and DescomprimirArquivo on raw and
 * text-wrapped gzip.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using SeltaTix.Shared.Util;
using SeltaTix.Util.Comunicacao;

namespace Tests.WsMaster
{
    public class WsMasterTests
    {
        // Starts the stand-in (stubs/wsMasterService) on a free port of 127.0.0.1 and gives back its service address.
        static string IniciarServico(string xSenha, out IDisposable xServico)
        {
            var app = wsMasterService.Servico.Criar(new[] { "--urls=http://127.0.0.1:0", "--Senha=" + xSenha });
            app.StartAsync().Wait();
            xServico = app;
            // The client needs the full service path, not just the base address.
            return app.Urls.First() + "/v003/serviceMaster.asmx";
        }

        /// <summary>
        /// The GZipStream must be disposed before ToArray so that the gzip trailer is written;
        /// MemoryStream.ToArray still works after the stream is closed.
        /// </summary>
        static byte[] Gzip(string xTexto)
        {
            var xZip = new MemoryStream();
            using (var gzip = new GZipStream(xZip, CompressionMode.Compress))
                gzip.Write(Encoding.UTF8.GetBytes(xTexto));
            return xZip.ToArray();
        }

        [Fact]
        public void Registro_Localizar_Dominio_DevolveXmlDoDominioOuCancela()
        {
            string xEndereco = IniciarServico("senha-teste", out var xServico);
            using (xServico)
            {
                var ws = new SeltaTix.Util.Comunicacao.WsMaster("senha-teste") { Endereco = xEndereco };

                var xDominio = ws.Registro_Localizar_Dominio("lojademo", true, false);
                // The domain comes back as XML with Dominio and a nested Database/Banco; Servidor
                // is absent.
                Assert.Equal("lojademo", (string)xDominio.Element("Dominio"));
                Assert.Equal("lojademo", (string)xDominio.Element("Database").Element("Banco"));
                Assert.Null(xDominio.Element("Servidor"));

                // An unknown domain with these flags ends in OperationCanceledException with a
                // fixed message.
                var e = Assert.Throws<OperationCanceledException>(() => ws.Registro_Localizar_Dominio("outraloja", true, true));
                Assert.Equal("Não foi possivel localizar o Dominio", e.Message);
            }
        }

        [Fact]
        public void DescomprimirArquivo_AbreGzipEBase64EscapadoDeGzip()
        {
            byte[] xGzip = Gzip("<xmlIntegracao/>");
            // The text form is the gzip in Base64, URL-escaped, then turned into UTF-8 bytes;
            // DescomprimirArquivo accepts both this and the raw gzip.
            byte[] xBase64 = Encoding.UTF8.GetBytes(Uri.EscapeDataString(Convert.ToBase64String(xGzip)));

            Assert.Equal("<xmlIntegracao/>", Encoding.UTF8.GetString(SeltaTix.Util.Comunicacao.WsMaster.DescomprimirArquivo(xGzip)));
            Assert.Equal("<xmlIntegracao/>", Encoding.UTF8.GetString(SeltaTix.Util.Comunicacao.WsMaster.DescomprimirArquivo(xBase64)));
        }

        [Fact]
        public void Registro_Localizar_Dominio_SemSenhaEnviaSenhaCriptografadaComAChave()
        {
            // The server expects the encrypted form of "segredo" under the key, while the client
            // gets only the plain password and the key, so the call succeeds only if the client
            // encrypts before sending.
            string xEndereco = IniciarServico("segredo".CriptografaSenha("chave-teste"), out var xServico);
            using (xServico)
            {
                var ws = new SeltaTix.Util.Comunicacao.WsMaster("segredo", "chave-teste") { Endereco = xEndereco };

                Assert.Equal("lojademo", (string)ws.Registro_Localizar_Dominio("lojademo", false, false).Element("Dominio"));
            }
        }

        [Fact]
        public void Registro_Localizar_Dominio_FalhaDoServicoViraApplicationException()
        {
            string xEndereco = IniciarServico("senha-teste", out var xServico);
            using (xServico)
            {
                // Pointing at a path with no service turns the request failure into
                // ApplicationException with a fixed message.
                var ws = new SeltaTix.Util.Comunicacao.WsMaster("senha-teste") { Endereco = xEndereco.Replace("serviceMaster.asmx", "inexistente.asmx") };

                var e = Assert.Throws<ApplicationException>(() => ws.Registro_Localizar_Dominio("lojademo", true, true));
                Assert.Equal("Houve um problema na requisição do Serviço", e.Message);
            }
        }
    }
}
