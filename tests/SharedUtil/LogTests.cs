/*
 * Tests the static Log helpers and the way TratamentoIntegracaoException writes to the daily log.
 * Log.HabilitarLog and Log.LocalLog are shared across the process, so these tests sit in one xUnit
 * collection, which keeps them from running in parallel with each other. Each test instance gets
 * its own file suffix and temp folder, and Dispose turns logging off and deletes them. Log files
 * are named from the converted current date in yyyyMMdd form, with an optional suffix.
 */
using System;
using System.IO;
using System.Net;
using SeltaTix.Shared.Util;
using SeltaTix.Shared.Util.Exceptions;

namespace Tests.SharedUtil
{
    // Log.HabilitarLog and the log folder are static: every test that uses them stays in this class.
    [Collection("SharedUtilLog")]
    public class SharedUtilLogTests : IDisposable
    {
        /// <summary>
        /// A unique suffix per test instance keeps the suffixed log file apart from other runs, so
        /// Dispose can delete it.
        /// </summary>
        private readonly string xSufixo = "_teste" + Guid.NewGuid().ToString("N");
        private readonly string xPasta = Path.Combine(Path.GetTempPath(), "sharedutil" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Builds the yyyyMMdd prefix from the converted current time, so it must be computed the
        /// same way the log names its files.
        /// </summary>
        private static string Dia => DateTime.Now.ToDateTimeUTCBR().ToString("yyyyMMdd");

        private static string Ler(string xArquivo)
        {
            // LerArquivoTexto reports success as its result and the text through out, so a missing
            // file fails the assertion here.
            Assert.True(Log.LerArquivoTexto(xArquivo, out var xConteudo));
            return xConteudo;
        }

        public void Dispose()
        {
            // Logging is turned off again because the flag is static; only the suffixed file and
            // the temp folder are removed, so the shared daily log stays in place.
            Log.HabilitarLog = false;
            var xArquivo = Path.Combine(Log.LocalLog, Dia + xSufixo + ".log");
            if (File.Exists(xArquivo)) File.Delete(xArquivo);
            if (Directory.Exists(xPasta)) Directory.Delete(xPasta, true);
        }

        [Fact]
        public void SalvarLog_GravaNoArquivoDoDia()
        {
            Log.HabilitarLog = true;
            var xMarca = Guid.NewGuid().ToString();

            Assert.True(Log.SalvarLog("simples " + xMarca));
            Assert.True(Log.SalvarLogDia("com hora " + xMarca));

            // Both calls without a suffix write to the same daily file; SalvarLogDia puts a prefix
            // ending in ':' before the text.
            var xConteudo = Ler(Path.Combine(Log.LocalLog, Dia + ".log"));
            Assert.Contains("simples " + xMarca, xConteudo);
            Assert.Contains(":com hora " + xMarca, xConteudo);
        }

        [Fact]
        public void SalvarLogDia_ComSufixoGravaEmDiaMaisSufixo()
        {
            Log.HabilitarLog = true;

            Assert.True(Log.SalvarLogDia(xSufixo, "balanca"));

            // With a suffix the entry goes to the day-plus-suffix file and ends with ": " and the
            // text plus a line break.
            Assert.EndsWith(": balanca" + Environment.NewLine, Ler(Path.Combine(Log.LocalLog, Dia + xSufixo + ".log")));
        }

        [Fact]
        public void SalvarLogDia_ComLogDesligadoNaoGrava()
        {
            Log.HabilitarLog = false;

            // With logging off the call still returns true but creates no file.
            Assert.True(Log.SalvarLogDia(xSufixo, "nada"));

            Assert.False(File.Exists(Path.Combine(Log.LocalLog, Dia + xSufixo + ".log")));
        }

        [Fact]
        public void CriarArquivoTexto_ComNomeTemporarioRenomeiaParaOFinal()
        {
            // The text is first written under the temporary name and then renamed, so only the
            // final name remains.
            Assert.True(Log.CriarArquivoTexto(xPasta, "final.txt", "linha", "final.tmp"));

            Assert.Equal("linha" + Environment.NewLine, Ler(Path.Combine(xPasta, "final.txt")));
            Assert.False(File.Exists(Path.Combine(xPasta, "final.tmp")));
        }

        [Fact]
        public void CriarArquivoTextoELerArquivoTexto_FalhamSemNomeOuSemArquivo()
        {
            // An empty file name fails; reading a missing file fails and still sets the content to
            // "".
            Assert.False(Log.CriarArquivoTexto(xPasta, "", "linha"));
            Assert.False(Log.LerArquivoTexto(Path.Combine(xPasta, "nao-existe.txt"), out var xConteudo));
            Assert.Equal("", xConteudo);
        }

        [Fact]
        public void TratamentoIntegracaoException_ComunicacaoSemMensagemTemTextoPadrao()
        {
            // A communication error with an empty message gets the generic text plus the suffix.
            var xSemMensagem = new TratamentoIntegracaoException(new ComunicacaoException(HttpStatusCode.BadRequest, "", "m", "s", "r"));
            Assert.Equal("Erro ao realizar a operação (TratamentoIntegração)", xSemMensagem.Message);
        }

        [Fact]
        public void TratamentoIntegracaoException_GravaEntradaNoLogDoDia()
        {
            Log.HabilitarLog = true;
            var xMarca = Guid.NewGuid().ToString();

            // Creating the exceptions without throwing them is enough to write their entries to
            // the daily log.
            new TratamentoIntegracaoException(new ComunicacaoException(HttpStatusCode.BadRequest, "Recusado", "Metodo" + xMarca, "Loja", "corpo" + xMarca));
            new TratamentoIntegracaoException(new Exception("quebrou" + xMarca), "Construtor", "Ecommerce");

            var xConteudo = Ler(Path.Combine(Log.LocalLog, Dia + ".log"));
            Assert.Contains("Erro Execução: Metodo" + xMarca, xConteudo);
            // A communication entry holds the method name, the message with its suffix, and the
            // response body on the next line; a plain exception is written with the component name
            // and its message.
            Assert.Contains("Recusado (TratamentoIntegração)" + Environment.NewLine + " Response: corpo" + xMarca, xConteudo);
            Assert.Contains("Ocorreu um problema interno ao executar o Ecommerce, Detalhes: quebrou" + xMarca, xConteudo);
        }
    }
}
