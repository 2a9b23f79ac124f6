/*
 * Checks that clAtualizacao.ExtrairResource writes the given bytes into the temp folder under the
 * given name, overwrites a file already there, and returns an empty string when the target cannot
 * be created.
 */
using System;
using System.IO;
using TelriZo.Atualizador;

namespace Tests.Atualizador
{
    public class ExtrairResourceTests
    {
        [Fact]
        public void ExtrairResource_writes_to_the_temp_folder_replaces_and_returns_empty_when_it_cannot_write()
        {
            string xNome = "TelriZo.Testes." + Guid.NewGuid().ToString("N") + ".exe";
            string xPath = clAtualizacao.ExtrairResource(new byte[] { 1, 2, 3 }, xNome);
            Assert.Equal(Path.Combine(Path.GetTempPath(), xNome), xPath);
            // The second call with the same name must return the same path, and the read after it
            // shows the earlier three bytes were replaced by the single byte 9, not appended to.
            Assert.Equal(xPath, clAtualizacao.ExtrairResource(new byte[] { 9 }, xNome));
            Assert.Equal(new byte[] { 9 }, File.ReadAllBytes(xPath));
            // A file stands where the folder would be.
            Assert.Equal("", clAtualizacao.ExtrairResource(new byte[] { 1 }, Path.Combine(xNome, "x")));
            File.Delete(xPath);
        }
    }
}
