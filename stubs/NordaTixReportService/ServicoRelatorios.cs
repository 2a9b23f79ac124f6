// Stand-in for the report service that 006 NordaTix.Code calls (api/Relatorio/...). It checks the Authorization
// header against the --Senha setting and the request as the models require. retornaConsulta runs the QuerySQL
// on the stand-in's own SQLite database, made in memory at start from relatorios.sql (beside this file), and
// answers its rows zipped, as TpArq asks: a JSON array of objects (column: value) or XML <Consulta><Linha>
// (one element a column, none for null). processarRelatorio renders nothing: it answers a link made from NomeRpt.
// Start: dotnet run --project stubs/NordaTixReportService -- --urls http://127.0.0.1:5081 --Senha <password>
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Hosting;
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

		/// <summary> Monta o serviço; o endereço vem de --urls (ex.: http://127.0.0.1:5080), a senha de --Senha </summary>
		public static WebApplication Criar(string[] args)
		{
			WebApplication xApp = WebApplication.CreateBuilder(args).Build();
			string xSenha = xApp.Configuration["Senha"];

			// The database lives while one connection to it is open: this one, closed when the service stops.
			SqliteConnection xBanco = new SqliteConnection($"Data Source=relatorios{Guid.NewGuid():N};Mode=Memory;Cache=Shared");
			xBanco.Open();
			using (SqliteCommand xSemente = new SqliteCommand(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "relatorios.sql")), xBanco))
				xSemente.ExecuteNonQuery();
			xApp.Lifetime.ApplicationStopped.Register(xBanco.Dispose);

			xApp.MapPost("api/Relatorio/retornaConsulta", (Func<HttpContext, Task<IResult>>)(xContexto => Atender<RequisicaoRetornaConsulta>(xContexto, xSenha, xRequisicao =>
			{
				List<Dictionary<string, object>> xLinhas = new List<Dictionary<string, object>>();
				using (SqliteConnection xConexao = new SqliteConnection(xBanco.ConnectionString))
				using (SqliteCommand xComando = new SqliteCommand(xRequisicao.QuerySQL, xConexao))
				{
					xConexao.Open();
					using (SqliteDataReader xLeitor = xComando.ExecuteReader())
						while (xLeitor.Read())
							xLinhas.Add(Enumerable.Range(0, xLeitor.FieldCount).ToDictionary(i => xLeitor.GetName(i), i => xLeitor.IsDBNull(i) ? null : xLeitor.GetValue(i)));
				}

				string xConteudo = xRequisicao.TpArq == TpArqSaidaConsulta.XML
					? new XElement("Consulta", xLinhas.Select(l => new XElement("Linha", l.Where(c => c.Value != null).Select(c => new XElement(XmlConvert.EncodeLocalName(c.Key), c.Value))))).ToString()
					: JsonSerializer.Serialize(xLinhas);

				return new RespostaRetornaConsulta
				{
					ConsultaID = Guid.NewGuid(),
					RetTexto = "Consulta realizada.",
					ConsultaSerializadaZip = Zip.ComprimirArquivo(Encoding.UTF8.GetBytes(xConteudo))
				};
			})));

			xApp.MapPost("api/Relatorio/processarRelatorio", (Func<HttpContext, Task<IResult>>)(xContexto => Atender<RequisicaoProcessarRelatorio>(xContexto, xSenha, xRequisicao =>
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

		// 401 when the Authorization header is not the --Senha setting (or there is none), 400 when the body can't
		// be read, fails the models' DataAnnotations or its query fails, otherwise 201 with the reply.
		private static async Task<IResult> Atender<T>(HttpContext xContexto, string xSenha, Func<T, object> xResponder)
		{
			if (string.IsNullOrEmpty(xSenha) || xContexto.Request.Headers.Authorization != xSenha)
				return Results.Json(new { RetTexto = "Senha do serviço inválida." }, statusCode: 401);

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

			try
			{
				return Results.Json(xResponder(xRequisicao), statusCode: 201);
			}
			catch (SqliteException xErro)
			{
				return Results.Json(new { RetTexto = "Erro na consulta: " + xErro.Message }, statusCode: 400);
			}
		}
	}
}
