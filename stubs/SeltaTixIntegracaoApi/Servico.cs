// Stand-in for the e-commerce integration API that 004 SeltaTix.Code.IntegracaoEcommerce calls (https://api-pedidos-v1.example/); not the real service.
// Keeps users, applications and orders (seeded from dadosIntegracao.json), tokens, stores, credentials, terminals and catalogues in memory.
// PATCH api/v1/authorization (form senha/email in Base64) gives the token; every other route needs "Authorization: Bearer <token>".
// Errors are ProblemDetails JSON with a Title. Start: dotnet run --project stubs/SeltaTixIntegracaoApi -- --urls http://127.0.0.1:5090
using System.Globalization;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using SeltaTix.Estrutura.Models.Enums;
using SeltaTix.Estrutura.Models.Pedido;
using SeltaTix.Estrutura.Models.Produto;
using SeltaTix.Models;
using SeltaTix.Models.Aplicacao;
using SeltaTix.Models.Aplicacao.Token;
using SeltaTix.Models.Contrato;
using SeltaTix.Models.Loja;
using SeltaTix.Models.Servico;

namespace SeltaTixIntegracaoApi
{
    public class Usuario
    {
        public string Email { get; set; }
        public string Senha { get; set; }
    }

    /// <summary> Pedido com o documento da loja a que pertence </summary>
    public class PedidoLoja : PedidoZenlenex
    {
        public string Documento { get; set; }
    }

    public class Dados
    {
        public List<Usuario> Usuarios { get; set; } = new();
        public List<AplicacaoZenlenex> Aplicacoes { get; set; } = new();
        public List<PedidoLoja> Pedidos { get; set; } = new();
        public Dictionary<string, DateTime> Tokens { get; } = new();
        public List<LojaClienteZenlenex> Lojas { get; } = new();
        public Dictionary<Guid, LojaProcessamento> Processamentos { get; } = new();
        public Dictionary<Guid, List<Produtos>> Catalogos { get; } = new();
    }

    public static class Servico
    {
        public const int ValidadeTokenMinutos = 60;
        public const int ValidadeLojaMinutos = 15;

        public static void Main(string[] args) => Criar(args).Run();

        static IResult Problema(int xStatus, string xTitulo) => Results.Problem(title: xTitulo, statusCode: xStatus);

        public static WebApplication Criar(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.ClearProviders();
            builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.Converters.Add(new JsonStringEnumConverter()));
            var xOpcoes = new JsonSerializerOptions(JsonSerializerDefaults.Web) { Converters = { new JsonStringEnumConverter() } };
            var d = JsonSerializer.Deserialize<Dados>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "dadosIntegracao.json")), xOpcoes);
            builder.Services.AddSingleton(d);
            var app = builder.Build();

            // Toda rota, menos a do token, exige um Bearer emitido e ainda válido
            app.Use(async (ctx, next) =>
            {
                string xAuth = ctx.Request.Headers.Authorization.ToString();
                bool xValido;
                lock (d)
                    xValido = xAuth.StartsWith("Bearer ") && d.Tokens.TryGetValue(xAuth.Substring(7), out var xExpira) && xExpira > DateTime.Now;
                if (ctx.Request.Path.StartsWithSegments("/api/v1/authorization") || xValido)
                    await next();
                else
                    await Problema(401, "Token ausente, inválido ou expirado").ExecuteAsync(ctx);
            });

            app.MapMethods("/api/v1/authorization", new[] { "PATCH" }, async (HttpRequest request) =>
            {
                var xForm = request.HasFormContentType ? await request.ReadFormAsync() : null;
                string xEmail = Decodificar(xForm?["email"]), xSenha = Decodificar(xForm?["senha"]);
                lock (d)
                {
                    if (!d.Usuarios.Any(u => string.Equals(u.Email, xEmail, StringComparison.OrdinalIgnoreCase) && u.Senha == xSenha))
                        return Problema(401, "E-mail ou senha inválidos");
                    var xToken = new TokenResponse { Token = Guid.NewGuid().ToString("N"), CreationDate = DateTime.Now, TimeLifeMinutes = ValidadeTokenMinutos, Type = "Bearer" };
                    xToken.ExpirationDate = xToken.CreationDate.AddMinutes(ValidadeTokenMinutos);
                    d.Tokens[xToken.Token] = xToken.ExpirationDate;
                    return Results.Ok(xToken);
                }
            });

            app.MapGet("/api/v2/aplicacao", () => Results.Ok(d.Aplicacoes));

            // Lojas
            app.MapGet("/api/v1/loja", (string documento) =>
            {
                if (string.IsNullOrWhiteSpace(documento))
                    return Problema(400, "Documento não informado");
                lock (d)
                    return Results.Ok(new ContratoZenlenex { Lojas = d.Lojas.Where(l => l.Documento == documento).ToList() });
            });
            app.MapGet("/api/v1/loja/{id:guid}", (Guid id) => ComLoja(d, id, l => Results.Ok(Contrato(l))));
            app.MapPost("/api/v1/loja", (LojaClienteZenlenex loja) =>
            {
                if (string.IsNullOrWhiteSpace(loja.Documento))
                    return Problema(400, "Documento não informado");
                lock (d)
                {
                    if (d.Lojas.Any(l => l.Documento == loja.Documento))
                        return Problema(409, $"Já existe uma loja com o documento {loja.Documento}");
                    loja.Id = Guid.NewGuid();
                    loja.DInsert = DateTime.Now;
                    loja.TerminaisVinculado ??= new List<Guid>();
                    loja.Credenciais ??= new List<Credencial>();
                    loja.Credenciais.ForEach(c => c.id ??= Guid.NewGuid());
                    d.Lojas.Add(loja);
                    return Results.Ok(Contrato(loja));
                }
            });
            app.MapPut("/api/v1/loja/{id:guid}", (Guid id, LojaClienteZenlenex loja) => ComLoja(d, id, l =>
            {
                if (string.IsNullOrWhiteSpace(loja.Documento))
                    return Problema(400, "Documento não informado");
                if (d.Lojas.Any(o => o.Documento == loja.Documento && o.Id != id))
                    return Problema(409, $"Já existe uma loja com o documento {loja.Documento}");
                l.Documento = loja.Documento;
                l.RazaoSocial = loja.RazaoSocial;
                if (loja.Credenciais != null)
                {
                    loja.Credenciais.ForEach(c => c.id ??= Guid.NewGuid());
                    l.Credenciais = loja.Credenciais;
                }
                l.DUpdate = DateTime.Now;
                return Results.Ok(Contrato(l));
            }));
            app.MapMethods("/api/v1/{idLoja:guid}/loja/aberto/{aberto:bool}", new[] { "PATCH" }, (Guid idLoja, bool aberto) => ComLoja(d, idLoja, l =>
            {
                var xAgora = DateTime.Now;
                var xProc = aberto ? new LojaProcessamento { LojaId = idLoja, Ativo = true, DataInicio = xAgora, DataExpiracao = xAgora.AddMinutes(ValidadeLojaMinutos) }
                                   : new LojaProcessamento { LojaId = idLoja, Ativo = false, DataInicio = Processamento(d, idLoja).DataInicio, DataExpiracao = xAgora };
                d.Processamentos[idLoja] = xProc;
                l.Servicos = new ServicosLoja { ServicoCliente = new ServicoCliente { MensagemServico = aberto ? "Loja aberta" : "Loja fechada", DataUltimaExecucaoServico = xAgora } };
                return Results.Ok(xProc);
            }));
            app.MapGet("/api/v1/{idLoja:guid}/loja/status", (Guid idLoja) => ComLoja(d, idLoja, l => Results.Ok(Processamento(d, idLoja))));
            app.MapPut("/api/v1/{idLoja:guid}/loja/terminal/{idTerminal:guid}", (Guid idLoja, Guid idTerminal) => ComLoja(d, idLoja, l =>
            {
                if (!l.TerminaisVinculado.Contains(idTerminal))
                    l.TerminaisVinculado.Add(idTerminal);
                return Results.Ok(Contrato(l));
            }));
            app.MapDelete("/api/v1/{idLoja:guid}/loja/terminal/{idTerminal:guid}", (Guid idLoja, Guid idTerminal) => ComLoja(d, idLoja, l =>
                l.TerminaisVinculado.Remove(idTerminal) ? Results.Ok(Contrato(l)) : Problema(404, "Terminal não vinculado à loja")));

            // Pedidos: só os da loja cujo documento vem no header "documento"
            app.MapGet("/api/v1/pedido/{id:guid}", (Guid id, HttpRequest request) =>
            {
                lock (d)
                {
                    var xPedido = PedidosDaLoja(d, request).FirstOrDefault(p => p.Id == id);
                    return xPedido == null ? Problema(404, "Pedido não encontrado") : Results.Ok(xPedido);
                }
            });
            app.MapGet("/api/v1/pedido", (HttpRequest request, string ids, string dataInicial, string dataFinal, int? status) =>
            {
                lock (d)
                {
                    if (ids != null)
                    {
                        var xIds = ids.Split(';', StringSplitOptions.RemoveEmptyEntries).Select(i => Guid.TryParse(i, out var g) ? g : (Guid?)null).ToList();
                        return Results.Ok(PedidosDaLoja(d, request).Where(p => xIds.Contains(p.Id)).ToList());
                    }
                    if (!DateTime.TryParseExact(dataInicial, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var xInicio)
                        || !DateTime.TryParseExact(dataFinal, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var xFim) || status == null)
                        return Problema(400, "Informe ids, ou dataInicial, dataFinal (yyyy-MM-dd) e status");
                    return Results.Ok(PedidosDaLoja(d, request).Where(p => p.DataCriacao >= xInicio && p.DataCriacao < xFim.AddDays(1) && (int?)p.TpStatusPedido == status).ToList());
                }
            });
            app.MapPut("/api/v1/pedido/{id:guid}/status/{status}", (Guid id, string status, HttpRequest request) =>
            {
                if (!Enum.TryParse<StatusPedidoEnum>(status, true, out var xStatus) || int.TryParse(status, out _))
                    return Problema(400, $"Status '{status}' inválido");
                lock (d)
                {
                    var xPedido = PedidosDaLoja(d, request).FirstOrDefault(p => p.Id == id);
                    if (xPedido == null)
                        return Problema(404, "Pedido não encontrado");
                    xPedido.TpStatusPedido = xStatus;
                    xPedido.TpStatusPedidoDescricao = xStatus.ToString();
                    xPedido.DUpdate = DateTime.Now;
                    return Results.Ok(xPedido);
                }
            });
            app.MapMethods("/api/v1/pedido/{idLoja:guid}/sincronizar/{status}", new[] { "PATCH" }, (Guid idLoja, string status, string dataInicial, string dataFinal) => ComLoja(d, idLoja, l =>
            {
                if (!Enum.TryParse<StatusPedidoEnum>(status, true, out var xStatus) || !DateTime.TryParse(dataInicial, CultureInfo.InvariantCulture, DateTimeStyles.None, out var xInicio)
                    || !DateTime.TryParse(dataFinal, CultureInfo.InvariantCulture, DateTimeStyles.None, out var xFim))
                    return Problema(400, "Status ou período inválido");
                // Ressincronizar: os pedidos da loja no período e no status voltam a ser entregues como atualizados agora
                var xPedidos = d.Pedidos.Where(p => p.Documento == l.Documento && p.TpStatusPedido == xStatus && p.DataCriacao >= xInicio && p.DataCriacao <= xFim).ToList();
                xPedidos.ForEach(p => p.DUpdate = DateTime.Now);
                return Results.Ok(new { Sincronizados = xPedidos.Count });
            }));
            app.MapPut("/api/v2/loja/{idLoja:guid}/pedido/{idPedido:guid}/confirmar-importacao", (Guid idLoja, Guid idPedido) => ComLoja(d, idLoja, l =>
            {
                var xPedido = d.Pedidos.FirstOrDefault(p => p.Id == idPedido && p.Documento == l.Documento);
                if (xPedido == null)
                    return Problema(404, "Pedido não encontrado");
                xPedido.DUpdate = DateTime.Now;
                return Results.NoContent();
            }));

            // Catálogo de produtos
            app.MapPost("/api/v1/produto/sincronizacao/{idLoja:guid}/integracoes/processamento", (Guid idLoja, HttpRequest request, List<Produtos> produtos) => ComLoja(d, idLoja, l =>
            {
                if (!int.TryParse(request.Headers["codigosAplicacao"], out _))
                    return Problema(400, "Header codigosAplicacao inválido");
                var xCatalogo = bool.TryParse(request.Headers["resetarProdutos"], out var xResetar) && xResetar || !d.Catalogos.ContainsKey(idLoja) ? new List<Produtos>() : d.Catalogos[idLoja];
                xCatalogo.RemoveAll(p => produtos.Any(n => n.id == p.id));
                xCatalogo.AddRange(produtos);
                d.Catalogos[idLoja] = xCatalogo;
                return Results.Ok(new ProdutoProcessamento { DescricaoSituacao = $"{produtos.Count} produto(s) recebido(s)", TpSituacao = TpSituacaoProcessamento.aguardandoInicio });
            }));

            // Credenciais da loja
            app.MapGet("/api/v1/loja/{id:guid}/credencial", (Guid id) => ComLoja(d, id, l => Results.Ok(l.Credenciais)));
            app.MapGet("/api/v1/loja/{id:guid}/credencial/{idCred:guid}", (Guid id, Guid idCred) => ComCredencial(d, id, idCred, (l, c) => Results.Ok(c)));
            app.MapPost("/api/v1/loja/{id:guid}/credencial", (Guid id, Credencial credencial) => ComLoja(d, id, l =>
            {
                if (l.Credenciais.Any(c => c.CodigoAplicacao == credencial.CodigoAplicacao))
                    return Problema(409, $"A loja já possui credencial da aplicação {credencial.CodigoAplicacao}");
                credencial.id = Guid.NewGuid();
                l.Credenciais.Add(credencial);
                return Results.Ok(credencial);
            }));
            app.MapPut("/api/v1/loja/{id:guid}/credencial/{idCred:guid}", (Guid id, Guid idCred, Credencial credencial) => ComCredencial(d, id, idCred, (l, c) =>
            {
                c.Documento = credencial.Documento;
                c.Credenciais = credencial.Credenciais;
                return Results.Ok(c);
            }));
            app.MapDelete("/api/v1/loja/{id:guid}/credencial/{idCred:guid}", (Guid id, Guid idCred) => ComCredencial(d, id, idCred, (l, c) =>
            {
                l.Credenciais.Remove(c);
                return Results.Ok();
            }));
            // Validar: autorizada quando traz ao menos um valor e nenhum em branco; senão devolve o endereço de login da aplicação
            app.MapMethods("/api/v1/loja/{id:guid}/credencial/{idCred:guid}/validar", new[] { "PATCH" }, (Guid id, Guid idCred, HttpRequest request) => ComCredencial(d, id, idCred, (l, c) =>
            {
                bool xAutorizada = c.Credenciais != null && c.Credenciais.Count > 0 && c.Credenciais.Values.All(v => !string.IsNullOrWhiteSpace(v));
                c.TpSituacao = xAutorizada ? SituacaoIntegracaoEnum.Autorizado : SituacaoIntegracaoEnum.NaoAutorizado;
                c.UrlRedirectLogin = xAutorizada ? null : $"{request.Scheme}://{request.Host}/autorizar/{c.CodigoAplicacao}/{c.id}";
                c.UltimoRetorno = xAutorizada ? "Credencial validada" : "Credencial sem os dados de acesso";
                return Results.Ok(c);
            }));

            return app;
        }

        static string Decodificar(string xBase64)
        {
            try { return Encoding.UTF8.GetString(Convert.FromBase64String(xBase64 ?? "")); }
            catch (FormatException) { return null; }
        }

        static ContratoZenlenex Contrato(LojaClienteZenlenex xLoja) => new ContratoZenlenex { Lojas = new List<LojaClienteZenlenex> { xLoja } };

        static LojaProcessamento Processamento(Dados d, Guid xIdLoja)
        {
            if (!d.Processamentos.TryGetValue(xIdLoja, out var xProc))
                return new LojaProcessamento { LojaId = xIdLoja, Ativo = false };
            return new LojaProcessamento { LojaId = xIdLoja, Ativo = xProc.Ativo && xProc.DataExpiracao > DateTime.Now, DataInicio = xProc.DataInicio, DataExpiracao = xProc.DataExpiracao };
        }

        static IEnumerable<PedidoLoja> PedidosDaLoja(Dados d, HttpRequest xRequest) => d.Pedidos.Where(p => p.Documento == xRequest.Headers["documento"]);

        static IResult ComLoja(Dados d, Guid xId, Func<LojaClienteZenlenex, IResult> xAcao)
        {
            lock (d)
            {
                var xLoja = d.Lojas.FirstOrDefault(l => l.Id == xId);
                return xLoja == null ? Problema(404, "Loja não encontrada") : xAcao(xLoja);
            }
        }

        static IResult ComCredencial(Dados d, Guid xId, Guid xIdCred, Func<LojaClienteZenlenex, Credencial, IResult> xAcao) => ComLoja(d, xId, l =>
        {
            var xCredencial = l.Credenciais.FirstOrDefault(c => c.id == xIdCred);
            return xCredencial == null ? Problema(404, "Credencial não encontrada") : xAcao(l, xCredencial);
        });
    }
}
