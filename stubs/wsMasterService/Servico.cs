// Stand-in for the master SOAP service of 005 wsMaster (https://wsmaster.example/v003/serviceMaster.asmx); not the real service.
// Answers SOAP 1.2 retConsultaDominio from dominios.xml: the domain's <xmlIntegracao> gzipped in retConsultaDominioResult,
// with <Database>/<Servidor> only when the request asks for them; xRetNumero 1 for an unknown domain or a wrong xSenha.
// Start: dotnet run --project stubs/wsMasterService -- --urls http://127.0.0.1:5080 --Senha <password>
using System.IO.Compression;
using System.Text;
using System.Xml.Linq;

namespace wsMasterService
{
    public static class Servico
    {
        static readonly XNamespace Soap = "http://www.w3.org/2003/05/soap-envelope";
        static readonly XNamespace Ws = "http://wsmaster.example/";

        public static void Main(string[] args) => Criar(args).Run();

        public static WebApplication Criar(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.ClearProviders();
            var app = builder.Build();
            string xSenhaServico = app.Configuration["Senha"];
            var xDominios = XElement.Load(Path.Combine(AppContext.BaseDirectory, "dominios.xml"));

            app.MapPost("/v003/serviceMaster.asmx", async (HttpRequest request) =>
            {
                var xCorpo = (await XDocument.LoadAsync(request.Body, LoadOptions.None, default)).Root.Element(Soap + "Body").Elements().First();
                if (xCorpo.Name != Ws + "retConsultaDominio")
                    return Results.BadRequest("Operação não servida: " + xCorpo.Name.LocalName);

                var xParametros = XElement.Parse((string)xCorpo.Element(Ws + "xXMLParametros"));
                var xDominio = xDominios.Elements("xmlIntegracao").FirstOrDefault(d => (string)d.Element("Dominio") == (string)xParametros.Element("Dominio"));

                var xResposta = new XElement(Ws + "retConsultaDominioResponse");
                if (xSenhaServico == null || (string)xCorpo.Element(Ws + "xSenha") != xSenhaServico || xDominio == null)
                    xResposta.Add(new XElement(Ws + "xRetNumero", 1));
                else
                {
                    xDominio = new XElement(xDominio);
                    if (!(bool)xParametros.Element("Database")) xDominio.Elements("Database").Remove();
                    if (!(bool)xParametros.Element("Servidor")) xDominio.Elements("Servidor").Remove();
                    var xZip = new MemoryStream();
                    using (var gzip = new GZipStream(xZip, CompressionMode.Compress))
                        gzip.Write(Encoding.UTF8.GetBytes(xDominio.ToString()));
                    xResposta.Add(new XElement(Ws + "retConsultaDominioResult", Convert.ToBase64String(xZip.ToArray())), new XElement(Ws + "xRetNumero", 0));
                }
                var xEnvelope = new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap), new XElement(Soap + "Body", xResposta));
                return Results.Text(xEnvelope.ToString(SaveOptions.DisableFormatting), "application/soap+xml; charset=utf-8");
            });
            return app;
        }
    }
}
