using System;
using System.IO;
using System.Runtime.InteropServices;

namespace SeltaTix.Shared.Util
{
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[ComVisible(true)]
	public class Propriedades
	{
		public int RetNumero { get; set; }
		public string RetTexto { get; set; }
	}

	public class Log
	{
		/// <summary> Habilitar ou desabilitar o LOG </summary>
		public static bool HabilitarLog { get; set; }
		/// <summary> Definir onde irá ser gravado o Log </summary>
		public static string LocalLog { get { return Path.Combine(Funcoes.CurrentDirectory, "log"); } }


		/// <summary>
		/// Salvar o log com o nome yyyyMMdd.log
		/// </summary>p
		public static bool SalvarLogDia(string xConteudo)
		{
			return SalvarLog(Converte.ToDateTimeUTCBR(DateTime.Now).ToString("yyyyMMdd"), Converte.ToDateTimeUTCBR(DateTime.Now).ToString("dd/MM/yyyy HH:mm:ss.fff") + ":" + xConteudo);
		}

		/// <summary>
		/// Salvar o log com o nome yyyyMMdd.log
		/// </summary>p
		/// <param name="xSufixoArquivo"> yyyyMMdd + sufixo</param>
		public static bool SalvarLogDia(string xSufixoArquivo, string xConteudo)
		{
			return SalvarLog(Converte.ToDateTimeUTCBR(DateTime.Now).ToString("yyyyMMdd") + xSufixoArquivo, Converte.ToDateTimeUTCBR(DateTime.Now).ToString("dd/MM/yyyy HH:mm:ss.fff") + ": " + xConteudo);
		}

		/// <summary> Gerar arquivo de Log por dia formato CSV </summary>
		/// <param name="xSufixoArquivo">yyyyMMdd + sufixo</param>
		/// <param name="xConteudo">Conteúdo</param>
		public static bool SalvarLogDiaCSV(string xSufixoArquivo, string xConteudo)
		{
			return SalvarLog(Converte.ToDateTimeUTCBR(DateTime.Now).ToString("yyyyMMdd") + xSufixoArquivo, Converte.ToDateTimeUTCBR(DateTime.Now).ToString("dd/MM/yyyy HH:mm:ss.fff") + ";" + xConteudo);
		}

		/// <summary> Gerar arquivo de Log </summary>
		/// <param name="xConteudo">Conteúdo</param>
		public static bool SalvarLog(string xConteudo)
		{
			return SalvarLog(Converte.ToDateTimeUTCBR(DateTime.Now).ToString("yyyyMMdd"), xConteudo);
		}

		/// <summary> Gerar arquivo de Log </summary>
		/// <param name="xNomeArquivo">Nome Arquivo</param>
		/// <param name="xConteudo">Conteúdo</param>
		public static bool SalvarLog(string xNomeArquivo, string xConteudo)
		{
			return SalvarLog(LocalLog, xNomeArquivo, xConteudo);
		}

		/// <summary> Gerar arquivo de Log </summary>
		/// <param name="xPastaArquivo">Pasta Arquivo</param>
		/// <param name="xNomeArquivo">Nome Arquivo</param>
		/// <param name="xConteudo">Conteúdo</param>
		public static bool SalvarLog(string xPastaArquivo, string xNomeArquivo, string xConteudo)
		{
			return SalvarLog(xPastaArquivo, !xNomeArquivo.Contains(".") ? xNomeArquivo + ".log" : xNomeArquivo, xConteudo, true, HabilitarLog);
		}

		/// <summary> Gerar arquivo de Log </summary>
		/// <param name="xPastaArquivo">Pasta Arquivo</param> 
		/// <param name="xNomeArquivo">Nome Arquivo</param>
		/// <param name="xConteudo">Conteúdo</param>
		/// <param name="xHabilitaLog">Se irá salvar o log</param>
		/// <param name="xRetentar">Quer tentar de novo caso der erro? (500ms)</param>
		public static bool SalvarLog(string xPastaArquivo, string xNomeArquivo, string xConteudo, bool xRetentar, bool xHabilitaLog)
		{
			if (!xHabilitaLog)
				return true;

			if (xRetentar)
			{
				if (!CriarArquivoTexto(xPastaArquivo, !xNomeArquivo.Contains(".") ? xNomeArquivo + ".log" : xNomeArquivo, xConteudo))
				{
					System.Threading.Thread.Sleep(500);
					return SalvarLog(xPastaArquivo, xNomeArquivo, xConteudo, false, xHabilitaLog);
				}
				return true;
			}
			else
				return CriarArquivoTexto(xPastaArquivo, !xNomeArquivo.Contains(".") ? xNomeArquivo + ".log" : xNomeArquivo, xConteudo);
		}

		public static bool CriarArquivoTexto(string xPastaArquivo, string xNomeArquivo, string xConteudo)
		{
			return CriarArquivoTexto(xPastaArquivo, xNomeArquivo, xConteudo, "");
		}
		public static bool CriarArquivoTexto(string xPastaArquivo, string xNomeArquivo, string xConteudo, string xNomeTemp)
		{
			try
			{
				//Verifica o arquivo
				if (string.IsNullOrEmpty(xNomeArquivo))
					return false;

				//Verifica a pasta do arquivo
				if (string.IsNullOrEmpty(xPastaArquivo))
					xPastaArquivo = Funcoes.CurrentDirectory;

				//Verifica temp
				if (string.IsNullOrEmpty(xNomeTemp)) xNomeTemp = xNomeArquivo;

				//Arquivo Final
				string arqFin = Path.Combine(xPastaArquivo, xNomeTemp);

				//Verifica se existe o path, se não existir, criar
				if (!Directory.Exists(Path.GetDirectoryName(arqFin)))
				{
					Directory.CreateDirectory(Path.GetDirectoryName(arqFin));

					if (!Directory.Exists(Path.GetDirectoryName(arqFin)))
						return false;
				}

				//Cria o arquivo
				StreamWriter arq = new StreamWriter(arqFin, true);
				arq.WriteLine(xConteudo);
				arq.Flush();
				arq.Close();

				//Verifica se é um arquivo temporário
				if (xNomeTemp != xNomeArquivo)
				{
					if (!File.Exists(arqFin))
						return false;

					File.Copy(arqFin, arqFin.Replace(xNomeTemp, xNomeArquivo));
					File.Delete(arqFin);
				}

				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary> Ler arquivo texto </summary>
		/// <param name="xArquivo">Caminho</param>
		/// <param name="xConteudo">Conteudo do arquivo</param>
		public static bool LerArquivoTexto(string xArquivo, out string xConteudo)
		{
			xConteudo = String.Empty;
			try
			{
				if (!File.Exists(xArquivo))
					return false;

				StreamReader sr = new StreamReader(xArquivo);
				string conteudo = sr.ReadToEnd();
				sr.Close();
				sr.Dispose();

				if (conteudo == null)
					return false;
				else
				{
					xConteudo = conteudo;
					return true;
				}
			}
			catch
			{
				xConteudo = String.Empty;
				return false;
			}
		}
	}

	public class Funcoes
	{
		/// <summary> Retorna a pasta atual onde está a DLL</summary>
		public static string CurrentDirectory
		{
			get
			{
				try
				{
					return Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName) + Path.DirectorySeparatorChar;
				}
				catch
				{
					try
					{
						return Environment.CurrentDirectory;
					}
					catch
					{
						return "";
					}
				}
			}
		}
	}
}
