/*
 * Pins the behaviour of the SeltaTix.Shared.Util conversion extensions: numbers, dates, Guids,
 * enums, booleans, trimmed strings, emptiness checks, Base64, JSON and the password encryption.
 * Most converters return a default such as 0, DateTime.MinValue, null, "" or the enum default
 * instead of throwing on bad input, and the tests pin those fallbacks. Decimal reads from XML are
 * checked under two cultures to show that they use a point separator regardless of the current
 * culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Claims;
using System.Xml.Linq;
using SeltaTix.Shared.Util;

namespace Tests.SharedUtil
{
    /// <summary>
    /// Serving as the type argument of ToSerializeJson, it limits the output to Nome.
    /// </summary>
    public interface IResumoSharedUtil
    {
        string Nome { get; }
    }

    public class ItemSharedUtil : IResumoSharedUtil
    {
        public string Nome { get; set; }
        /// <summary>
        /// Not part of the interface, so it must be missing from the interface-typed JSON.
        /// </summary>
        public string Senha { get; set; }
    }

    public class SharedUtilConverteTests
    {
        [Theory]
        [InlineData("42", 42)]
        [InlineData("", 0)]
        [InlineData("4x", 0)]
        public void ToInt_LeNumeroOuDevolveZero(string valor, int esperado)
        {
            // The cast to object makes the call use the object overload, so text that is empty or
            // not fully numeric gives 0.
            Assert.Equal(esperado, ((object)valor).ToInt());
        }

        [Fact]
        public void ToDecimal_ArredondaParaLongeDoZeroEDevolveZeroNoErro()
        {
            // Rounding is away from zero: 2.345 gives 2.35 and 2.5 with no decimals gives 3, where
            // banker's rounding would give 2.34 and 2.
            Assert.Equal(2.35m, ((object)2.345m).ToDecimal());
            Assert.Equal(3m, ((object)2.5m).ToDecimal(0));
            Assert.Equal(0m, ((object)"abc").ToDecimal());
        }

        [Theory]
        [InlineData("")]
        [InlineData("pt-BR")]
        public void ToDecimal_XmlComPontoDecimal_EmQualquerCultura(string cultura)
        {
            var xCultura = CultureInfo.CurrentCulture;
            // An empty name is the invariant culture; pt-BR uses a comma as decimal separator, so
            // the point in the XML must still be read as decimal.
            CultureInfo.CurrentCulture = new CultureInfo(cultura);
            try
            {
                Assert.Equal(10.5m, new XElement("vProd", "10.50").ToDecimal());
                Assert.Equal(2.35m, new XAttribute("qCom", "2.345").ToDecimal(2));
            }
            finally { CultureInfo.CurrentCulture = xCultura; }
        }

        [Fact]
        public void ToBoolean_SoAceitaTextoBooleano()
        {
            Assert.True(((object)"True").ToBoolean());
            // Only boolean text counts: "1" and null both give false.
            Assert.False(((object)"1").ToBoolean());
            Assert.False(((object)null).ToBoolean());
        }

        [Fact]
        public void ToDate_DevolveDataMinimaQuandoVazioOuInvalido()
        {
            Assert.Equal(new DateTime(2024, 3, 5), ((object)"2024-03-05").ToDate());
            Assert.Equal(DateTime.MinValue, ((object)"").ToDate());
            // Text that does not parse gives DateTime.MinValue, the same as empty text.
            Assert.Equal(DateTime.MinValue, ((object)"05/xx").ToDate());
        }

        [Fact]
        public void ToDateTimeUTCBR_ConverteADataInformada()
        {
            // 15:00 UTC becomes 12:00, three hours earlier.
            Assert.Equal(new DateTime(2024, 5, 10, 12, 0, 0), new DateTime(2024, 5, 10, 15, 0, 0, DateTimeKind.Utc).ToDateTimeUTCBR());
        }

        [Fact]
        public void ToGuid_DevolveNuloParaVazioOuInvalido()
        {
            var xId = Guid.NewGuid();
            Assert.Equal(xId, ((object)xId.ToString()).ToGuid());
            // Guid.Empty counts as no value and gives null, the same as invalid text or null.
            Assert.Null(((object)Guid.Empty.ToString()).ToGuid());
            Assert.Null(((object)"nao-e-guid").ToGuid());
            Assert.Null(((object)null).ToGuid());
        }

        [Fact]
        public void Claims_DevolvemIdNomeEEmailDoUsuario()
        {
            var xId = Guid.NewGuid();
            var xUsuario = new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim("usuarioId", xId.ToString()), new Claim("usuarioNome", "Maria Souza"), new Claim("usuarioEmail", "maria@loja.example") }, "Bearer"));

            Assert.Equal(xId, xUsuario.ToUsuarioId());
            Assert.Equal<object>("Maria Souza", xUsuario.ToUsuarioNome());
            Assert.Equal<object>("maria@loja.example", xUsuario.ToUsuarioEmail());
        }

        [Fact]
        public void ToEnum_LeNomeOuNumeroEDevolvePadraoNoErro()
        {
            Assert.Equal(DayOfWeek.Friday, "Friday".ToEnum<DayOfWeek>());
            Assert.Equal(DayOfWeek.Tuesday, 2.ToEnum<DayOfWeek>());
            // An unknown name gives default(DayOfWeek), which is Sunday, instead of throwing.
            Assert.Equal(default(DayOfWeek), "Nenhum".ToEnum<DayOfWeek>());
        }

        [Fact]
        public void ToString_CortaNoTamanhoEDepoisApara()
        {
            // The cut comes before the trim: " ab cdef" cut to 4 is " ab ", then trimmed to "ab".
            // A length of 0 means no cut, and null gives "".
            Assert.Equal("ab", Converte.ToString(" ab cdef", 4));
            Assert.Equal("abc", Converte.ToString(" abc ", 0));
            Assert.Equal("", Converte.ToString(null, 3));
        }

        [Fact]
        public void IsNullOrEmpty_ReconheceValoresVazios()
        {
            Assert.True(((List<string>)null).IsNullOrEmpty());
            Assert.True(new List<string>().IsNullOrEmpty());
            Assert.False(new List<string> { "a" }.IsNullOrEmpty());
            Assert.True(((Guid?)null).IsNullOrEmpty());
            Assert.True(((Guid?)Guid.Empty).IsNullOrEmpty());
            Assert.False(Guid.NewGuid().IsNullOrEmpty());
            // DateTime.MinValue counts as empty, matching what ToDate returns on failure.
            Assert.True(((DateTime?)DateTime.MinValue).IsNullOrEmpty());
            Assert.False(DateTime.Now.IsNullOrEmpty());
            Assert.True(" ".IsNullOrWhiteSpace());
            Assert.True(((Guid?)Guid.Empty).IsNullOrWhiteOrDefault());
        }

        [Fact]
        public void Base64_IdaEVoltaEDevolveVazioParaTextoInvalido()
        {
            var xCodificado = "Olá, mundo".ToEncodeBase64();
            Assert.Equal("T2zDoSwgbXVuZG8=", xCodificado);
            Assert.Equal("Olá, mundo", xCodificado.ToDecodeBase64());
            // ToBase64 and FromBase64 give the same results as the encode/decode pair; invalid
            // input such as "***" gives "" instead of throwing.
            Assert.Equal(xCodificado, "Olá, mundo".ToBase64());
            Assert.Equal("Olá, mundo", xCodificado.FromBase64());
            Assert.Equal("", "***".ToDecodeBase64());
            Assert.Equal("", "***".FromBase64());
        }

        [Fact]
        public void Json_SerializaSoAsPropriedadesDaInterfaceEDesserializa()
        {
            var xItem = new ItemSharedUtil { Nome = "Caixa", Senha = "segredo" };

            // The type argument limits the JSON to the interface's properties, and the output is
            // indented with ": " between name and value.
            var xJson = xItem.ToSerializeJson<IResumoSharedUtil>();
            Assert.Contains("\"Nome\": \"Caixa\"", xJson);
            Assert.DoesNotContain("Senha", xJson);

            // Without a type argument every property is written, so Senha survives the round trip.
            var xLido = xItem.ToSerializeJson().ToDeserializeJson<ItemSharedUtil>();
            Assert.Equal("Caixa", xLido.Nome);
            Assert.Equal("segredo", xLido.Senha);
        }

        [Fact]
        public void CriptografaSenha_TripleDesComChaveMd5OuNuloNoErro()
        {
            Assert.Equal("cq1tdE1LBak=", "abc".CriptografaSenha("key"));
            // A null key gives null instead of throwing.
            Assert.Null("abc".CriptografaSenha(null));
        }
    }
}
