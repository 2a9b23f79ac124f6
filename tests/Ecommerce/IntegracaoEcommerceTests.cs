/*
 * Drives IntegracaoEcommerce end to end against a local web app that ApiIntegracaoFixture starts
 * once and shares across every test of the class. Each test builds an integration for a store
 * document, usually gets a token through Conectada, and then calls the loja, terminal, pedido,
 * credencial or produto services, checking both the returned objects and what the server kept.
 * Because the server and its data outlive a single test, each test that creates a store uses a
 * document that no other test creates a store for. The order tests instead rely on orders
 * preloaded from the app's data file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using SeltaTix.Code;
using SeltaTix.Estrutura.Models.Enums;
using SeltaTix.Estrutura.Models.InterfaceModels;
using SeltaTix.Estrutura.Models.Produto;
using SeltaTix.Models;
using SeltaTix.Models.Aplicacao;
using SeltaTix.Models.Aplicacao.Token;
using SeltaTix.Models.interfaces;
using SeltaTix.Models.Loja;
using SeltaTix.Shared.Util.Exceptions;

namespace Tests.Ecommerce
{
    // Starts the stand-in (stubs/SeltaTixIntegracaoApi) once on a free port of 127.0.0.1.
    public class ApiIntegracaoFixture : IDisposable
    {
        /// <summary>
        /// Port 0 lets the operating system pick a free port, so the real address is only known
        /// after the app has started.
        /// </summary>
        public WebApplication App { get; } = SeltaTixIntegracaoApi.Servico.Criar(new[] { "--urls=http://127.0.0.1:0" });
        public Uri Endereco { get; }

        /// <summary>
        /// The constructor blocks until the server is listening, because Endereco is read from
        /// App.Urls and only holds the bound port after start. The trailing slash keeps relative
        /// request paths appended after the base address.
        /// </summary>
        public ApiIntegracaoFixture()
        {
            App.StartAsync().Wait();
            Endereco = new Uri(App.Urls.First() + "/");
        }

        /// <summary>
        /// xUnit disposes a class fixture after the last test of the class, so the server stops
        /// once for the whole class.
        /// </summary>
        public void Dispose() => App.StopAsync().Wait();
    }

    /// <summary>
    /// Receives the shared fixture through xUnit's IClassFixture, so all tests talk to the same
    /// running server.
    /// </summary>
    public class IntegracaoEcommerceTests : IClassFixture<ApiIntegracaoFixture>
    {
        // Orders of dadosIntegracao.json: 1001 Novo 2024-05-10, 1002 Confirmado 2024-05-10, 1003 Novo 2024-05-12 (store 11222333000181); 2001 another store
        const string DocumentoPedidos = "11222333000181";
        /// <summary>
        /// The ids must match the preloaded orders; Pedido2001 belongs to another store and checks
        /// that lookups stay within the connected store.
        /// </summary>
        static readonly Guid Pedido1001 = Guid.Parse("0b6f3c1e-1d2a-4e55-9a01-000000000001"), Pedido1002 = Guid.Parse("0b6f3c1e-1d2a-4e55-9a01-000000000002"),
            Pedido1003 = Guid.Parse("0b6f3c1e-1d2a-4e55-9a01-000000000003"), Pedido2001 = Guid.Parse("0b6f3c1e-1d2a-4e55-9a01-000000000004");

        readonly ApiIntegracaoFixture Api;

        public IntegracaoEcommerceTests(ApiIntegracaoFixture api) => Api = api;

        /// <summary>
        /// Builds an integration without asking for a token; the default password is the one the
        /// server accepts, and tests pass another password to reach the login failure.
        /// </summary>
        IntegracaoEcommerce Integracao(string xDocumento, string xSenha = "senha-gestao") =>
            new IntegracaoEcommerce(new DadosIntegracao { Documento = xDocumento, DadosAutenticacao = new DadosToken { Email = "gestao@loja.example", Senha = xSenha } }, Api.Endereco);

        /// <summary>
        /// Passing null to Registro_GerarToken forces a fresh token, so the returned integration
        /// can call the services right away.
        /// </summary>
        IntegracaoEcommerce Conectada(string xDocumento)
        {
            var xIntegracao = Integracao(xDocumento);
            xIntegracao.Registro_GerarToken(null);
            return xIntegracao;
        }

        /// <summary>
        /// No id is passed, so the call creates a store; the returned ILoja carries the id the
        /// server assigned.
        /// </summary>
        static ILoja NovaLoja(IntegracaoEcommerce xIntegracao, string xDocumento) =>
            xIntegracao.LojaService.Registro_SalvarAtualizarLoja(new LojaClienteZenlenex { Documento = xDocumento, RazaoSocial = "Loja " + xDocumento });

        [Fact]
        public void Token_ReutilizadoAteVencer_RenovadoDepoisComOnAtualizarToken()
        {
            var x = Integracao("10000000000110");
            var xRecebidos = new List<ITokenZenlenex>();
            x.OnAtualizarToken += t => xRecebidos.Add(t);

            // A null current token makes the call request one and raise OnAtualizarToken exactly
            // once.
            Assert.True(x.Registro_GerarToken(null));
            var xPrimeiro = Assert.Single(xRecebidos);
            Assert.True(xPrimeiro.ExpirationDate > DateTime.Now);

            // A token that has not expired is reused: the call still returns true, but the event
            // does not fire again.
            Assert.True(x.Registro_GerarToken(xPrimeiro));
            Assert.Single(xRecebidos);
            Assert.NotEmpty(x.AplicacaoService.BuscarAplicacao());

            // A copy of the same token dated one minute in the past forces a renewal, which fires
            // the event a second time with a different token that the next call can use.
            Assert.True(x.Registro_GerarToken(new TokenResponse { Token = xPrimeiro.Token, ExpirationDate = DateTime.Now.AddMinutes(-1) }));
            Assert.Equal(2, xRecebidos.Count);
            Assert.NotEqual(xPrimeiro.Token, xRecebidos[1].Token);
            Assert.NotEmpty(x.AplicacaoService.BuscarAplicacao());
        }

        [Fact]
        public void Loja_BuscadaPorDocumento_CriadaQuandoFalta_Atualizada()
        {
            const string xDocumento = "20000000000120";
            var x = Conectada(xDocumento);
            // Before creation, a lookup by document returns null instead of throwing.
            Assert.Null(x.LojaService.Registro_BuscarLoja(xDocumento));

            var xLoja = NovaLoja(x, xDocumento);
            Assert.NotNull(xLoja.Id);
            xLoja.RazaoSocial = "Mercado Central";
            // Passing the existing id turns the save into an update: the id stays the same and
            // DUpdate gets filled.
            var xAtualizada = x.LojaService.Registro_SalvarAtualizarLoja(xLoja, xLoja.Id);

            Assert.Equal(xLoja.Id, xAtualizada.Id);
            Assert.NotNull(xAtualizada.DUpdate);
            Assert.Equal("Mercado Central", x.LojaService.Registro_BuscarLoja(xDocumento).RazaoSocial);
            Assert.Equal(xDocumento, x.LojaService.Registro_BuscarLoja(xLoja.Id.Value).Documento);
        }

        [Fact]
        public void Loja_AbertaComValidade_StatusLido_Fechada()
        {
            var x = Conectada("30000000000130");
            var xId = NovaLoja(x, "30000000000130").Id.Value;
            // A newly created store starts inactive.
            Assert.False(x.LojaService.Registro_VerificarLoja(xId).Ativo);

            var xAberta = x.LojaService.Registro_AbrirLoja(xId);
            var xStatus = x.LojaService.Registro_VerificarLoja(xId);
            Assert.True(xAberta.Ativo && xStatus.Ativo);
            Assert.True(xStatus.DataExpiracao > DateTime.Now);
            // The expiration returned when opening must equal the one the status call reads back
            // later.
            Assert.Equal(xAberta.DataExpiracao, xStatus.DataExpiracao);

            Assert.True(x.LojaService.Registro_FecharLoja(xId));
            Assert.False(x.LojaService.Registro_VerificarLoja(xId).Ativo);
        }

        [Fact]
        public void Terminal_VinculadoALoja()
        {
            var x = Conectada("40000000000140");
            var xId = NovaLoja(x, "40000000000140").Id.Value;
            var xTerminal = Guid.NewGuid();

            // Linking returns the updated store, and the store looked up by document then lists
            // the terminal; unlinking removes it again.
            Assert.Contains(xTerminal, x.TerminalService.Registro_VincularTerminal(xId, xTerminal).TerminaisVinculado);
            Assert.Contains(xTerminal, x.LojaService.Registro_BuscarLoja("40000000000140").TerminaisVinculado);
            Assert.True(x.TerminalService.Registro_DesvincularTerminal(xId, xTerminal));
            Assert.DoesNotContain(xTerminal, x.LojaService.Registro_BuscarLoja("40000000000140").TerminaisVinculado);
        }

        [Fact]
        public void Pedidos_PorListaDeIds_EPorPeriodoEStatus()
        {
            var x = Conectada(DocumentoPedidos);

            // The list mixes in an order from another store, so only 1001 and 1003 come back; the
            // codes are sorted because the test does not rely on the return order.
            var xPorIds = x.PedidoService.Registro_BuscarPedidos(new List<Guid?> { Pedido1001, Pedido1003, Pedido2001 });
            Assert.Equal(new[] { "1001", "1003" }, xPorIds.Select(p => p.CodigoPedido).OrderBy(c => c));

            // The window opens late on the day of 1001 and 1002 and closes at the start of the
            // next day, so 1003 is outside it; of the two inside it, the Novo filter drops 1002,
            // leaving only 1001 and its customer.
            var xPorPeriodo = x.PedidoService.Registro_BuscarPedido(new DateTime(2024, 5, 10, 23, 0, 0), new DateTime(2024, 5, 11), StatusPedidoEnum.Novo);
            var xPedido = Assert.Single(xPorPeriodo);
            Assert.Equal("1001", xPedido.CodigoPedido);
            Assert.Equal("Ana Souza", xPedido.Cliente.Nome);
        }

        [Fact]
        public void Pedido_StatusAlteradoPermanece_Ressincronizacao()
        {
            var x = Conectada(DocumentoPedidos);

            Assert.Equal(StatusPedidoEnum.Finalizado, x.PedidoService.Registro_AlterarStatusPedido(Pedido1002, StatusPedidoEnum.Finalizado).TpStatusPedido);
            // Reading the order back shows that the status change was stored on the server and not
            // only returned.
            Assert.Equal(StatusPedidoEnum.Finalizado, x.PedidoService.Registro_BuscarPedido(Pedido1002).TpStatusPedido);

            var xLoja = NovaLoja(x, DocumentoPedidos);
            // Synchronising succeeds for a store that exists; an unknown store id throws with the
            // server's message as it is.
            Assert.True(x.PedidoService.Registro_Sincronizar_Pedidos(xLoja.Id.Value, StatusPedidoEnum.Novo, new DateTime(2024, 5, 1), new DateTime(2024, 5, 31)));
            var e = Assert.Throws<TratamentoIntegracaoException>(() => x.PedidoService.Registro_Sincronizar_Pedidos(Guid.NewGuid(), StatusPedidoEnum.Novo, new DateTime(2024, 5, 1), new DateTime(2024, 5, 31)));
            Assert.Equal("Loja não encontrada", e.Message);
        }

        [Fact]
        public void Credencial_Salva_Validada_Atualizada()
        {
            var x = Conectada("80000000000180");
            var xId = NovaLoja(x, "80000000000180").Id.Value;
            var xCredencial = new Credencial { CodigoAplicacao = 99001012, Documento = "80000000000180", Credenciais = new Credenciaisdicionario() };
            // An empty value for this credential type makes the first validation come back as not
            // authorised, with a login redirect URL.
            xCredencial.Credenciais[TipoCredencialEnum.ReateEntregaIfood] = "";

            xCredencial = x.CredencialService.SalvarCredencial(xId, xCredencial);
            var xValidada = x.CredencialService.ValidarCredencial(xId, xCredencial.id.Value);
            Assert.Equal(SituacaoIntegracaoEnum.NaoAutorizado, xValidada.TpSituacao);
            Assert.NotNull(xValidada.UrlRedirectLogin);

            xValidada.Credenciais[TipoCredencialEnum.ReateEntregaIfood] = "codigo-autorizacao";
            // After the code is filled in and saved, validation reports Autorizado, and the store
            // shows exactly one credential in that state.
            x.CredencialService.AtualizarCredencial(xId, xCredencial.id.Value, xValidada);
            Assert.Equal(SituacaoIntegracaoEnum.Autorizado, x.CredencialService.ValidarCredencial(xId, xCredencial.id.Value).TpSituacao);
            Assert.Equal(SituacaoIntegracaoEnum.Autorizado, Assert.Single(x.LojaService.Registro_BuscarLoja("80000000000180").Credenciais).TpSituacao);
        }

        [Fact]
        public void Produtos_EnviadosComRegrasDeEstoqueAplicadas()
        {
            var x = Conectada("90000000000190");
            var xId = NovaLoja(x, "90000000000190").Id.Value;
            var xProdutos = new List<Produtos>
            {
                new Produtos { id = "1", Descricao = "Arroz", Variacao = new List<ProdutoVariacao> { new ProdutoVariacao { EstoqueAtual = 10.7m, Valor = 20, Ativo = true } } },
                new Produtos { id = "2", Descricao = "Queijo", Variacao = new List<ProdutoVariacao> { new ProdutoVariacao { EstoqueAtual = 2.5m, ProdutoBalanca = true, Valor = 0, Ativo = true } } }
            };

            // The percentage here is 10; the three flags are passed as the API requires and are
            // not checked on their own.
            var xProcessamento = x.ProdutoService.Registro_Atualizar_Produtos(xProdutos, xId, 99001012, "operador", 10, false, true, true);
            Assert.Equal("Carga Recebida", xProcessamento.DescricaoSituacao);
            Assert.Equal(2, xProcessamento.ProdutosPendentes.Count);

            // Reads what the server received straight from its Dados service, keyed by store id,
            // and flattens the variations in order.
            var xRecebidos = Api.App.Services.GetRequiredService<SeltaTixIntegracaoApi.Dados>().Catalogos[xId].SelectMany(p => p.Variacao).ToList();
            // Worked numbers: 10.7 ends as 9 (10.7 × 0.9 = 9.63, and the fraction is dropped),
            // while the scale item keeps its fraction, 2.5 × 0.9 = 2.25. The second variation has
            // Valor 0 and arrives inactive.
            Assert.Equal(new[] { 9m, 2.25m }, xRecebidos.Select(v => v.EstoqueAtual));
            Assert.Equal(new[] { true, false }, xRecebidos.Select(v => v.Ativo));
        }

        [Fact]
        public void Produtos_EnvioQueFalha_DeixaAsVariacoesComoEstavam()
        {
            var xVariacao = new ProdutoVariacao { EstoqueAtual = 10.7m, Valor = 0, Ativo = true };
            var xProdutos = new List<Produtos> { new Produtos { id = "1", Descricao = "Arroz", Variacao = new List<ProdutoVariacao> { xVariacao } } };

            // The first call has no token and the second has a token but an unknown store; both
            // throw, and the caller's variation keeps 10.7 and Ativo true, so no stock rule was
            // left applied.
            Assert.Throws<TratamentoIntegracaoException>(() => Integracao("13000000000113").ProdutoService.Registro_Atualizar_Produtos(xProdutos, Guid.NewGuid(), 1, null, 10, false, true, true));
            Assert.Throws<TratamentoIntegracaoException>(() => Conectada("13000000000113").ProdutoService.Registro_Atualizar_Produtos(xProdutos, Guid.NewGuid(), 1, null, 10, false, true, true));
            Assert.Equal(10.7m, xVariacao.EstoqueAtual);
            Assert.True(xVariacao.Ativo);
        }

        [Fact]
        public void SemToken_ChamadaRecusadaAntesDeQualquerRequisicao()
        {
            var e = Assert.Throws<TratamentoIntegracaoException>(() => Integracao("10000000000110").LojaService.Registro_BuscarLoja("10000000000110"));
            // Without a token the lookup fails with the token message instead of a server error.
            Assert.Equal("Não foi possivel localizar a loja pois o token esta invalido", e.Message);
        }

        [Fact]
        public void ProblemDetailsTitleDoServidor_ChegaNaExcecao()
        {
            var e = Assert.Throws<TratamentoIntegracaoException>(() => Conectada("10000000000110").LojaService.Registro_BuscarLoja(Guid.NewGuid()));
            // The server's problem title reaches the exception message with the "
            // (TratamentoIntegração)" suffix, and the inner ComunicacaoException keeps the HTTP
            // 404 status.
            Assert.Equal("Loja não encontrada (TratamentoIntegração)", e.Message);
            Assert.Equal(HttpStatusCode.NotFound, ((ComunicacaoException)e.InnerException).Status);

            var eToken = Assert.Throws<TratamentoIntegracaoException>(() => Integracao("10000000000110", "senha-errada").Registro_GerarToken(null));
            // A rejected login gets the prefix "Ao gerar o token, " in front of the server's
            // title.
            Assert.Equal("Ao gerar o token, E-mail ou senha inválidos (TratamentoIntegração)", eToken.Message);
        }

        [Fact]
        public void RegrasDeEstoque_Limites()
        {
            var x = Conectada("12000000000112");
            var xId = NovaLoja(x, "12000000000112").Id.Value;
            // Sends one product with the given stocks and reads the stock back from the same
            // variation objects, so a successful send leaves the adjusted values on the caller's
            // objects.
            decimal[] Ajustar(decimal xPercentual, bool xTratarNegativos, params decimal[] xEstoques)
            {
                var xVariacoes = xEstoques.Select(e => new ProdutoVariacao { EstoqueAtual = e, Valor = 1, Ativo = true }).ToList();
                x.ProdutoService.Registro_Atualizar_Produtos(new List<Produtos> { new Produtos { id = "b", Descricao = "B", Variacao = xVariacoes } }, xId, 1, null, xPercentual, xTratarNegativos, false, true);
                return xVariacoes.Select(v => v.EstoqueAtual).ToArray();
            }

            // With 0 percent only the fraction is dropped (10.7 becomes 10); 100 percent gives the
            // same result, so it does not wipe out the stock.
            Assert.Equal(new[] { 10m }, Ajustar(0, false, 10.7m));
            Assert.Equal(new[] { 10m }, Ajustar(100, false, 10.7m));
            // 99.9 percent of 10 leaves 0.01, which drops to 0.
            Assert.Equal(new[] { 0m }, Ajustar(99.9m, false, 10m));
            // With negative handling on, both zero and negative stock become 1; with it off, the
            // next case turns negatives into 0.
            Assert.Equal(new[] { 1m, 1m }, Ajustar(0, true, 0m, -3m));
            Assert.Equal(new[] { 0m, 0m }, Ajustar(0, false, -3m, -0.5m));

            // A product without variations is refused, and the message names the product.
            var e = Assert.Throws<TratamentoIntegracaoException>(() => x.ProdutoService.Registro_Atualizar_Produtos(new List<Produtos> { new Produtos { Descricao = "Sem variação" } }, xId, 1, null, 0, false, false, true));
            Assert.Contains("'Sem variação' não possui nenhuma variação", e.Message);
        }
    }
}
