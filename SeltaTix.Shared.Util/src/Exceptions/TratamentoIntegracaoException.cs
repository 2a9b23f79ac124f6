/*
 * Turns a message, another exception or a ComunicacaoException into one exception and logs it as
 * it is built. Each constructor sets Message and ErrorComunicaco (true only for
 * ComunicacaoException) and passes text to Registro_GerarLog, which writes it through
 * Log.SalvarLog.
 */
using System;

namespace SeltaTix.Shared.Util.Exceptions
{
	public class TratamentoIntegracaoException : Exception
	{
		/// <summary>
		/// Overridden so callers read the text set in each constructor, not the empty string the
		/// ComunicacaoException constructor passes to the base.
		/// </summary>
		public override string Message { get; }
		public bool ErrorComunicaco { get; }
		public string InMethod { get; }


		public TratamentoIntegracaoException(string message, string inMethod = "", string sistema = "") : base(message)
		{
			ErrorComunicaco = false;
			Message = message;
			Registro_GerarLog(message, inMethod, sistema);
		}

		public TratamentoIntegracaoException(Exception ex, string inMethod = "", string sistema = "")
		{
			ErrorComunicaco = false;
			Message = ex.Message;
			var messagelog = $"Ocorreu um problema interno ao executar o {sistema}, Detalhes: {ex.Message}";
			Registro_GerarLog(messagelog, inMethod, sistema);
		}

		public TratamentoIntegracaoException(ComunicacaoException exception) : base("", exception)
		{
			ErrorComunicaco = true;

			if (exception.Message.IsNullOrWhiteSpace())
				Message = "Erro ao realizar a operação (TratamentoIntegração)";
			else
				Message = exception.Message + " (TratamentoIntegração)";

			// The log entry adds the response text after a line break.
			var message = Message + Environment.NewLine + " Response: " + exception.MessageResponse;
			Registro_GerarLog(message, exception.InMethod, exception.Sistema);
		}

		private void Registro_GerarLog(string message, string method, string sistema)
		{
			try
			{
				// The entry is written only while Log.HabilitarLog is true.
				Log.SalvarLog($"{Environment.NewLine}{Environment.NewLine}{DateTime.Now.ToDateTimeUTCBR():dd/MM/yyyy HH:mm:ss} Erro Execução: {method} {Environment.NewLine}{message}");
			}
			catch (Exception)
			{
				//Nao tem o que fazer, codigo especifico para retornar erro
			}
		}
	}
}
