using System;
using System.Security.Cryptography;
using System.Text;
using Zenlenex_Framework.Util;

namespace Tests.FrameworkUtil
{
    public class FrameworkUtilTests
    {
        [Fact]
        public void Zip_GzipIdaEVolta()
        {
            var xDados = Encoding.UTF8.GetBytes("<pedido><item>Café</item></pedido>");
            var xZip = Zip.ComprimirArquivo(xDados);

            Assert.Equal(new byte[] { 0x1f, 0x8b }, xZip[..2]);
            Assert.Equal(xDados, Zip.DescomprimirArquivo(xZip));
        }

        [Fact]
        public void Criptografar_UsaAChaveDefinida()
        {
            Criptografia.Chave = "chave-de-teste";
            var xCifrado = Convert.FromBase64String(Criptografia.Criptografar("Server=db;Pwd=1"));

            using var xDes = TripleDES.Create();
            xDes.Key = MD5.HashData(Encoding.ASCII.GetBytes("chave-de-teste"));
            xDes.Mode = CipherMode.ECB;
            Assert.Equal("Server=db;Pwd=1", Encoding.ASCII.GetString(xDes.CreateDecryptor().TransformFinalBlock(xCifrado, 0, xCifrado.Length)));
        }

        [Fact]
        public void HashMD5_HexadecimalMinusculo()
        {
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Criptografia.Md5Service.HashMD5("abc"));
        }

        [Fact]
        public void Converte_TextosEDatas()
        {
            Assert.Equal("12345678000195", Converte.ToAlphaNumericString("12.345.678/0001-95"));
            Assert.Equal("1198", Converte.CStringNumeros("(11) 9-8"));
            Assert.Equal(" a ", Converte.ParseString(" a "));
            Assert.Equal("", Converte.ParseString(null));
            Assert.Equal(new DateTime(2024, 5, 6), ((object)"2024-05-06 13:45").ToDate(false));
            Assert.Equal(1.24m, ((object)"1.235").CDecimal(2));
        }

        [Theory]
        [InlineData("52998224725", true)]
        [InlineData("52998224724", false)]
        [InlineData("11222333000181", true)]
        [InlineData("11222333000180", false)]
        [InlineData("11111111111", false)]
        [InlineData("123", false)]
        public void ValidaDocumento_ConfereDigitosDeCpfECnpj(string xDocumento, bool xValido)
        {
            Assert.Equal(xValido, Funcoes.ValidaDocumento(xDocumento));
        }

        [Theory]
        [InlineData("52998224725", "529.982.247-25")]
        [InlineData("11222333000181", "11.222.333/0001-81")]
        [InlineData("123", "123")]
        public void FormataDocumento_CpfCnpjOuComoVeio(string xDocumento, string xEsperado)
        {
            Assert.Equal(xEsperado, Funcoes.FormataDocumento(xDocumento));
        }

        [Fact]
        public void Alinhamento_CompletaOuCorta()
        {
            Assert.Equal("----", Alinhamento.AlinhaEsquerda("-", "-", 4));
            Assert.Equal("**ab", Alinhamento.AlinhaDireita("ab", "*", 4));
            Assert.Equal("abc", Alinhamento.AlinhaEsquerda("abcdef", " ", 3));
        }
    }
}
