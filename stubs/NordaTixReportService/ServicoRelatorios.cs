// Stand-in for the report service that 006 NordaTix.Code calls (api/Relatorio/...). The real service runs
// the query and renders the report; this one checks the request as the models require and answers with
// what it was asked: the query zipped (JSON or XML) and a report link made from the report's name.
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using NordaTix.Modelos;
using Zenlenex_Framework.Util;

namespace NordaTixReportService
{
	public static class ServicoRelatorios
	{
		public static void Main(string[] args)
		{
			Criar(args).Run();
		}

		/// <summary> Monta o serviço; o endereço vem de --urls (ex.: http://127.0.0.1:5080) </summary>
		public static WebApplication Criar(string[] args)
		{
			WebApplication xApp = WebApplication.CreateBuilder(args).Build();

			xApp.MapPost("api/Relatorio/retornaConsulta", (Func<HttpContext, Task<IResult>>)(xContexto => Atender<RequisicaoRetornaConsulta>(xContexto, xRequisicao =>
			{
				string xConteudo = xRequisicao.TpArq == TpArqSaidaConsulta.XML
					? new XElement("Consulta", new XElement("QuerySQL", xRequisicao.QuerySQL), new XElement("TpRel", xRequisicao.TpRel)).ToString()
					: JsonSerializer.Serialize(new { xRequisicao.QuerySQL, TpRel = xRequisicao.TpRel.ToString() });

				return new RespostaRetornaConsulta
				{
					ConsultaID = Guid.NewGuid(),
					RetTexto = "Consulta realizada.",
					ConsultaSerializadaZip = Zip.ComprimirArquivo(Encoding.UTF8.GetBytes(xConteudo))
				};
			})));

			xApp.MapPost("api/Relatorio/processarRelatorio", (Func<HttpContext, Task<IResult>>)(xContexto => Atender<RequisicaoProcessarRelatorio>(xContexto, xRequisicao =>
			{
				Guid xId = Guid.NewGuid();
				return new RespostaProcessarRelatorio
				{
					ConsultaID = xId,
					RetTexto = $"Relatório {xRequisicao.NomeRpt} processado com {xRequisicao.RelatorioParametros?.Count ?? 0} parâmetro(s).",
					UrlRelatorio = $"{xContexto.Request.Scheme}://{xContexto.Request.Host}/relatorios/{xId}/{Uri.EscapeDataString(xRequisicao.NomeRpt)}.pdf"
				};
			})));

			return xApp;
		}

		// 401 without the Authorization header, 400 when the body can't be read or fails the models'
		// DataAnnotations, otherwise 201 with the reply.
		private static async Task<IResult> Atender<T>(HttpContext xContexto, Func<T, object> xResponder)
		{
			if (string.IsNullOrEmpty(xContexto.Request.Headers.Authorization))
				return Results.Json(new { RetTexto = "Cabeçalho Authorization não informado." }, statusCode: 401);

			T xRequisicao;
			try
			{
				xRequisicao = await xContexto.Request.ReadFromJsonAsync<T>();
			}
			catch (Exception xErro)
			{
				return Results.Json(new { RetTexto = "Requisição inválida: " + xErro.Message }, statusCode: 400);
			}

			List<ValidationResult> xErros = new List<ValidationResult>();
			if (xRequisicao == null || !Validator.TryValidateObject(xRequisicao, new ValidationContext(xRequisicao), xErros, true))
				return Results.Json(new { RetTexto = xRequisicao == null ? "Requisição vazia." : string.Join(" ", xErros.Select(e => e.ErrorMessage)) }, statusCode: 400);

			return Results.Json(xResponder(xRequisicao), statusCode: 201);
		}
	}
}
