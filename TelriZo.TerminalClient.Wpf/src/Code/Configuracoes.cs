/*
 * Holds the terminal client's configuration as shared static state, together with the UI helpers
 * that use it. LerArquivoConfiguracao reads Zenlenex_STC.xml from the application directory into
 * private fields, which are exposed mostly through read-only properties. CriarArquivoConfiguracao
 * writes that file, and CarregarConfiguracoesServidor and VerificarServidor call the terminal
 * server over a BasicHttpBinding endpoint built from the stored host. Order matters:
 * ZerarVariaveis creates the integration objects the reader fills, the file has to supply the host
 * before any server call, and ValidarSenha then copies the logged-in user's permissions and
 * decimal places into the same static fields. The rest covers a reused modal message window, a
 * loading window on its own STA thread, fade animations, key-press text entry, currency and phone
 * formatting, scale reading and product pictures.
 */
using Newtonsoft.Json.Linq;
using Zenlenex_Framework.Util;
using Zenlenex_Framework.WPF.Toolkit;
using Zenlenex_PDV.Dispositivos.LerCod;
using Zenlenex_PDV.Dispositivos.LerPeso;
using TelriZo.TerminalClient.Wpf.Code;
using TelriZo.TerminalClient.Wpf.Code.Integracao;
using TelriZo.TerminalClient.Wpf.Code.Models.Usuario;
using TelriZo.TerminalClient.Wpf.Code.Service;
using TelriZo.TerminalClient.Wpf.wsTerminalServer;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Xml.Linq;

namespace TelriZo.TerminalClient.Wpf.Code
{
    /// <summary>
    /// Nearly every member is static and shared by the whole application. The only instance state
    /// is RetNumero and RetTexto, which ValidarSenha fills, so a caller creates an object to
    /// validate a login and then reads the outcome from that same object.
    /// </summary>
    class Configuracoes
    {

		/// <summary>
		/// Watcher thread started by Registro_InicializarControleThreads; the null test there makes
		/// later calls reuse it instead of starting another.
		/// </summary>
		private static Thread ThreadGerenciamento = null;

		/// <summary>
		/// Registry of helper threads. MostrarCarregando adds each loading-window thread here under
		/// the name ThreadMostrarCarregando and, before starting a new one, aborts the entries that
		/// carry that name.
		/// </summary>
		public static List<Thread> thsistema = new List<Thread>();

		public const int VersaoMinimaBase = 40000094;

		/// <summary>
		/// Set only by ValidarSenha when it is asked to fill the class; it stays 0 until a user has
		/// logged in that way.
		/// </summary>
		public static int UsuarioId { get; private set; } = 0;

		public static string FonteCategoria { get; private set; } = "";

		public static string FonteSubcategoria { get; private set; } = "";

		public static bool LogAtivo { get; set; }

		public static bool HomologacaoEcommerce { get; set; }

		public static TipoVersaoUrlApi VersaoUrlApi { get; set; }

		/// <summary>
		/// Filled only from the server's cfg_tamanhoCodigoBalanca attribute in
		/// CarregarConfiguracoesServidor, so it stays 0 until that call gets that far.
		/// </summary>
		public static int TamanhoCodigoBalanca { get; private set; }

		/// <summary>
		/// True only when the file's HabilitarSelecionarVendedor element converts to the integer 1;
		/// any other value or a missing element gives false.
		/// </summary>
		public static bool SelecionarVendedor { get; private set; }

		/// <summary>
		/// Null until ZerarVariaveis creates it. LerArquivoConfiguracao writes into its sub-objects
		/// rather than replacing it, so ZerarVariaveis has to run first. Otherwise the first write
		/// throws, the catch-all in the reader swallows the exception, and every setting after that
		/// point is left unread, the colour scheme included.
		/// </summary>
		public static Code.Integracao.EcommerceConfiguracao ECommerce { get; private set; }

		/// <summary>
		/// Created by ZerarVariaveis and filled from the ImpressaoPDF elements near the end of
		/// LerArquivoConfiguracao.
		/// </summary>
		public static ImpressaoPDFConfiguracao ImpressaoPDF { get; private set; }

		/// <summary>
		/// Created by ZerarVariaveis. LerArquivoConfiguracao sets its user and its flag, and hands
		/// the decrypted password to SetarSenha.
		/// </summary>
		public static Code.Integracao.ZappLiveryConfiguracao ZappLivery { get; private set; }

		/// <summary>
		/// Cast straight from the TpImpressao integer in the file with no range check, so an
		/// integer outside the enum gives an unnamed value; a missing element gives 0.
		/// </summary>
		public static ImpressaoTpEnum TpImpressao { get; private set; }

		/// <summary>
		/// Read from the CodigoLetraAitvo element. The reader's local starts at 1, so a missing
		/// element is converted from 1.
		/// </summary>
		public static bool CodigoLetraAtivo { get; private set; }

		/// <summary>
		/// Single message window reused across calls. MostrarMensagem builds a new one only when
		/// this is null or no longer loaded; otherwise it re-initialises the existing window.
		/// </summary>
		private static Mensagem FrmMensagem = null;

		/// <summary>
		/// Colour scheme in use. Assigning through Cor_Terminal also rebuilds grid_tc from it, but
		/// ZerarVariaveis writes this field directly, so the grid keeps the scheme it was built
		/// from until Cor_Terminal is set again.
		/// </summary>
		private static clCores cor_tc = new clCores.CorPadrao();

		/// <summary>
		/// Sync version reported by the server (cfg_versaoSync). It stays 0 until
		/// CarregarConfiguracoesServidor succeeds, and FormatarCodigoLocalizar treats 0 like a
		/// server at or below its version threshold.
		/// </summary>
		private static int versaoterminalserver = 0;

		/// <summary>
		/// Window state and geometry kept between screens. The geometry setters below pass values
		/// through Converte.CInt, so they are stored as whole numbers.
		/// </summary>
		private static WindowState statusatual = WindowState.Maximized;

		private static double lefttela = 100;

		private static double toptela = 100;

		private static double widthtela = 960;

		private static double heighttela = 650;

		/// <summary>
		/// Server host only, as read from the TerminalServer element. TerminalServer wraps it into
		/// the full service address, and TerminalServerIp returns it bare.
		/// </summary>
		static string terminalserver = string.Empty;

		static string tipocomanda = string.Empty;

		static int idloja = 0;

		/// <summary>
		/// Guid.Empty until the configuration file is read or written; LerArquivoConfiguracao and
		/// CriarArquivoConfiguracao both generate a new GUID when none is available.
		/// </summary>
		private static Guid idTerminal = Guid.Empty;

		static int telaprincipal = 0;

		static int tipoterminal = 0;

		/// <summary>
		/// Decimal places for quantities; the CasasQtde setter maps 0 back to this default of 4.
		/// </summary>
		static int casasQuantidade = 4;

		/// <summary>
		/// Decimal places for money; the CasasValor setter forces 2 for 0 or for anything above 2.
		/// </summary>
		static int casasvalor = 2;

		/// <summary>
		/// Default multiplier, replaced by cfg_multiplicador when server settings load;
		/// ZerarVariaveis clears it to an empty string.
		/// </summary>
		static string multiplicador = "*";

		/// <summary>
		/// Default prefix, replaced by cfg_prefixoComanda when server settings load.
		/// </summary>
		static string prefixocomanda = "CO";

		static string usuario = "";

		static bool tecladovirtual = false;

		static string caminhoimpressora = "";

		static string localcarregando = string.Empty;
		static string ultimocarregando = string.Empty;

		static int inicializacao = 0;

		/// <summary>
		/// Kept in the alphanumeric form produced by ToAlphaNumericString; LerArquivoConfiguracao
		/// and the CnpjLoja setter both apply that filter before storing.
		/// </summary>
		static string cnpjLoja = string.Empty;

		static string varsalaosetor = string.Empty;

		/// <summary>
		/// Barcode reader group: display mode, serial flag, port and port parameters, each taken
		/// from the matching Cod element of the file. ZerarVariaveis resets them to COM2, 4800, 8
		/// data bits and parity 2.
		/// </summary>
		static int visuleitorcod = 0;

		static int leitorserial = 0;

		static string porta = string.Empty;

		static int velporta = 0;

		static int bitsporta = 0;

		static int databits = 0;

		static int paridade = 0;

		/// <summary>
		/// Scale group, mirroring the reader group. ZerarVariaveis resets it to COM1, 4800, 8 data
		/// bits and parity 2, with model Nenhum.
		/// </summary>
		static int visubalanca = 0;

		static int finalcod = 0;

		static string modelobal = string.Empty;

		static string portabal = string.Empty;

		static int velportabal = 0;

		static int bitsportabal = 0;

		static int databitsbal = 0;

		static int paridadebal = 0;

		static string prefixologincartao = string.Empty;

		/// <summary>
		/// The next six values are read together in a single try in LerArquivoConfiguracao. If one
		/// of those elements is missing, the ones after it in that block keep their defaults.
		/// </summary>
		static string codProdutoBalanca = string.Empty;

		static string nomeUsuario = string.Empty;

		static int tempoEspera = 0;

		static int modoOperacaoAutoAtendimento = 0;

		/// <summary>
		/// Defaults to true; the reader's local for SelOperaComanda also starts at 1.
		/// </summary>
		static bool selOperaComanda = true;

		static string msgInicialAutoAtendimentoBalanca = string.Empty;

		static int tipoinsercaoitem = 0;

		static int mostrarmaisinfitem = 0;

		static bool bloquearestoque = false;

		static bool permiteselvendedor = false;

		static bool utilizadelivery = false;

		static string apidistancematrix = string.Empty;

		static string tabelaprecos = string.Empty;

		static bool utilizarDistanceMatrix = false;

		static bool pesquisaHistorico = false;

		static bool arredondataxaentrega = false;

		static string enderecoorigem = string.Empty;

		static decimal valorkm = 0;

		/// <summary>
		/// 5000 matches the CriarArquivoConfiguracao default; after a read it holds whatever the
		/// DistanciaMaxima element converts to.
		/// </summary>
		static int distanciamaxima = 5000;

		static bool habilitaracompanhamento = false;

		static bool habilitaracompanhamentopersonalizado = false;

		static string formapag = string.Empty;

		static string codentrega = string.Empty;

		/// <summary>
		/// Defaults to true, here and in CriarArquivoConfiguracao; the file stores it as 1 or 0.
		/// </summary>
		static bool cobrarcouvertgarcon = true;

		public static EnumVisualizacaoTelaPrincipalPreVenda VisualizacaoTelaPrincipalPreVenda { get => visualizacaoTelaPrincipalPreVenda; }

		static EnumVisualizacaoTelaPrincipalPreVenda visualizacaoTelaPrincipalPreVenda = EnumVisualizacaoTelaPrincipalPreVenda.Normal;

		/// <summary>
		/// Stored in the file as its integer value (Normal 0, Grade 1) and cast back on read
		/// without a range check.
		/// </summary>
		public enum EnumVisualizacaoTelaPrincipalPreVenda
		{
			Normal,
			Grade
		}

		/// <summary>
		/// Read from ForcarComandaPreVenda, which the writer stores as 1 or 0.
		/// </summary>
		static bool forcarComandaPreVenda = false;

		public static bool ForcarComandaPreVenda { get => forcarComandaPreVenda; }

		static string setores = string.Empty;

		static string processos = string.Empty;

		/// <summary>
		/// 400 and 60 match the CriarArquivoConfiguracao defaults for TamanhoSetor and
		/// IntervaloSetor.
		/// </summary>
		static int tamanhosetor = 400;

		static int intervalosetor = 60;

		public static int TopRegistros
		{
			get;
			set;
		}

		/// <summary>
		/// Per-user permissions, filled by ValidarSenha from the logged-in user when it fills the
		/// class. Until then the defaults here apply: no discount type, zero maximum discount,
		/// additions allowed, and item and receipt cancellation refused.
		/// </summary>
		static int permtpdescitem = 0;

		static decimal permdescmaximo = 0;

		static bool permacrescitem = true;

		static bool permcancitem = false;

		static bool permcanccupom = false;

		/// <summary>
		/// Hue, saturation and brightness for the three colour roles, fed to clCores.CorPadrao at
		/// the end of LerArquivoConfiguracao. These start-up values (hue 210, saturation -1,
		/// brightness 0.1 or -0.3) differ from those of ZerarVariaveis (200, 0, 0) and from the
		/// defaults CriarArquivoConfiguracao writes (210, 0, 0).
		/// </summary>
		static int hue_primaria = 210;
		static int hue_secundaria = 210;
		static int hue_terciaria = 210;

		static decimal saturation_primaria = -1;
		static decimal saturation_secundaria = -1;
		static decimal saturation_terciaria = -1;

		static decimal brightness_primaria = 0.1M;
		static decimal brightness_secundaria = 0.1M;
		static decimal brightness_terciaria = -0.3M;

		public static int VersaoTerminalServer
		{
			get { return Converte.CInt(versaoterminalserver); }
		}

		/// <summary>
		/// Kept in the application's user settings rather than in a field, and saved on every
		/// assignment, so it survives restarts.
		/// </summary>
		public static int IndStatus
		{
			get => Converte.CInt(Properties.Settings.Default.indStatus);
			set
			{
				Properties.Settings.Default["indStatus"] = Converte.CInt(value);
				Properties.Settings.Default.Save();
			}
		}

		public static int MinVersaoSync => 40000021;

		public static int MaxVersaoSync => 40000040;

		public static WindowState StatusTela
		{
			get { return statusatual; }
			set { statusatual = value; }
		}

		/// <summary>
		/// Fixed page size of 60 records.
		/// </summary>
		public static int QuantidadeRegistro
		{
			get { return 60; }
		}

		public static double TopTela
		{
			get { return Converte.CInt(toptela); }
			set { toptela = Converte.CInt(value); }
		}

		public static double LeftTela
		{
			get { return Converte.CInt(lefttela); }
			set { lefttela = Converte.CInt(value); }
		}

		public static double WidthTela
		{
			get { return Converte.CInt(widthtela); }
			set { widthtela = Converte.CInt(value); }
		}

		public static double HeightTela
		{
			get { return Converte.CInt(heighttela); }
			set { heighttela = Converte.CInt(value); }
		}

		/// <summary>
		/// Start-up window that MostrarMensagem uses as the dialog owner when the main window is
		/// missing or cannot be assigned.
		/// </summary>
		public static Inicial FrmInicial { get; set; }

		public static int Inicializacao
		{
			get { return inicializacao; }
			set { inicializacao = value; }
		}

		public static clCores Cor_Terminal
		{
			get { return cor_tc; }
			set
			{
				cor_tc = value;
				grid_tc = new clGrid(cor_tc);
			}
		}

        /// <summary>
        /// Null until Cor_Terminal is first assigned, which LerArquivoConfiguracao does at its end,
        /// so Grid_Terminal returns null before that.
        /// </summary>
        private static clGrid grid_tc;

		public static clGrid Grid_Terminal
		{
			get { return grid_tc; }
			set { grid_tc = value; }
		}

		public static string LocalCarregando
		{
			get { return localcarregando; }
		}

		public static string UltimoCarregando
		{
			get { return ultimocarregando; }
		}

		public static int IdLoja
		{
			get { return Converte.CInt(idloja); }
		}

		public static Guid IdTerminal
		{
			get { return idTerminal; }
		}

		public static int Hue_Primaria
		{
			get { return Converte.CInt(hue_primaria); }
			set { hue_primaria = Converte.CInt(value); }
		}

		public static int Hue_Secundaria
		{
			get { return Converte.CInt(hue_secundaria); }
			set { hue_secundaria = Converte.CInt(value); }
		}

		/// <summary>
		/// Management e-mail and password as read from GestaoEmail and GestaoSenha, kept exactly as
		/// the file holds them.
		/// </summary>
		static string email;
		public static string Email => email;

		static string senha;
		public static string Senha => senha;

		public static string CnpjLoja
		{
			get { return Converte.ToAlphaNumericString(Converte.ParseString(cnpjLoja)); }
			set { cnpjLoja = Converte.ToAlphaNumericString(Converte.ParseString(value)); }
		}

		public static int Hue_Terciaria
		{
			get { return Converte.CInt(hue_terciaria); }
			set { hue_terciaria = Converte.CInt(value); }
		}

		/// <summary>
		/// The saturation and brightness getters and setters all round to five decimal places
		/// through Converte.CDecimal.
		/// </summary>
		public static decimal Saturation_Primaria
		{
			get { return Converte.CDecimal(saturation_primaria, 5); }
			set { saturation_primaria = Converte.CDecimal(value, 5); }
		}

		public static decimal Saturation_Secundaria
		{
			get { return Converte.CDecimal(saturation_secundaria, 5); }
			set { saturation_secundaria = Converte.CDecimal(value, 5); }
		}

		public static decimal Saturation_Terciaria
		{
			get { return Converte.CDecimal(saturation_terciaria, 5); }
			set { saturation_terciaria = Converte.CDecimal(value, 5); }
		}

		public static decimal Brightness_Primaria
		{
			get { return Converte.CDecimal(brightness_primaria, 5); }
			set { brightness_primaria = Converte.CDecimal(value, 5); }
		}

		public static decimal Brightness_Secundaria
		{
			get { return Converte.CDecimal(brightness_secundaria, 5); }
			set { brightness_secundaria = Converte.CDecimal(value, 5); }
		}

		public static decimal Brightness_Terciaria
		{
			get { return Converte.CDecimal(brightness_terciaria, 5); }
			set { brightness_terciaria = Converte.CDecimal(value, 5); }
		}

		/// <summary>
		/// Full service address: the stored host between the http scheme and port 8844, followed by
		/// the /terminal/ path. VerificarServidor and CarregarConfiguracoesServidor both point
		/// their endpoint here, so the configuration file must be read before either is called.
		/// </summary>
		public static string TerminalServer
		{
			get { return "http://" + Converte.CString(terminalserver) + ":8844/terminal/"; }
		}

		public static string TerminalServerIp
		{
			get { return Converte.CString(terminalserver); }
		}

		public static int TipoTerminal
		{
			get { return Converte.CInt(tipoterminal); }
		}

		public static int TelaPrincipal
		{
			get { return Converte.CInt(telaprincipal); }
		}

		public static string PrefixoComanda
		{
			get { return Converte.CString(prefixocomanda); }
		}

		public static string Multiplicador
		{
			get { return Converte.CString(multiplicador); }
		}

		public static bool TecladoVirtual
		{
			get { return Converte.CBool(tecladovirtual); }
		}

		/// <summary>
		/// Only ValidarSenha sets it. A 0 from the user record becomes 4; any other value, such as
		/// 3, is kept.
		/// </summary>
		public static int CasasQtde
		{
			get { return casasQuantidade; }
			private set { casasQuantidade = value == 0 ? 4 : value; }
		}
		/// <summary>
		/// Only ValidarSenha sets it. 0 or any value above 2 becomes 2, so a user with 3 places
		/// gets 2 and one with 1 keeps 1. RetornaValor uses it as its default.
		/// </summary>
		public static int CasasValor
		{
			get { return casasvalor; }
			private set { casasvalor = value == 0 || value > 2 ? 2 : value; }
		}

		public static string Usuario
		{
			get { return Converte.CString(usuario); }
			set { usuario = Converte.CString(value); }
		}

		public static string CaminhoImpressora
		{
			get { return Converte.CString(caminhoimpressora); }
		}

		public static string VariavelSalaoSetor
		{
			get { return Converte.CString(varsalaosetor); }
		}

		public static int VisuLeitorCod
		{
			get { return Converte.CInt(visuleitorcod); }
		}

		public static int LeitorSerial
		{
			get { return Converte.CInt(leitorserial); }
		}

		public static string Porta
		{
			get { return Converte.CString(porta); }
		}

		public static int VelPorta
		{
			get { return Converte.CInt(velporta); }
		}

		public static int BitsPorta
		{
			get { return Converte.CInt(bitsporta); }
		}

		public static int DataBits
		{
			get { return Converte.CInt(databits); }
		}

		public static int Paridade
		{
			get { return Converte.CInt(paridade); }
		}

		public static int VisuBalanca
		{
			get { return Converte.CInt(visubalanca); }
		}

		/// <summary>
		/// Read from the TIpoDeImportacao element; when that element is missing, the reader keeps
		/// ImportarProdutoEAcompanhamento.
		/// </summary>
		private static TipoImportacaoProdutoEnum tipoDeImportacaoProduto;
        public static TipoImportacaoProdutoEnum TipoImportacao {
			get
			{
				return Configuracoes.tipoDeImportacaoProduto;
			} 
		}

        public static int FinalCod
		{
			get { return Converte.CInt(finalcod); }
		}

        public static string ModeloBal
		{
			get { return Converte.CString(modelobal); }
		}

        public static string PortaBal
		{
			get { return Converte.CString(portabal); }
		}

        public static int VelPortaBal
		{
			get { return Converte.CInt(velportabal); }
		}

        public static int BitsPortaBal
		{
			get { return Converte.CInt(bitsportabal); }
		}

        public static int DataBitsBal
		{
			get { return Converte.CInt(databitsbal); }
		}

        public static int ParidadeBal
		{
			get { return Converte.CInt(paridadebal); }
		}

        public static string PrefixoLoginCartao
		{
			get { return Converte.CString(prefixologincartao); }
		}

        public static string CodProdutoBalanca
		{
			get { return Converte.CString(codProdutoBalanca); }
		}

        public static string NomeUsuario
		{
			get { return Converte.CString(nomeUsuario); }
		}

        public static int TempoEspera
		{
			get { return Converte.CInt(tempoEspera); }
		}

        public static int ModoOperacaoAutoAtendimento
		{
			get { return Converte.CInt(modoOperacaoAutoAtendimento); }
		}

        public static bool SelecionaOperaComanda
		{
			get { return selOperaComanda; }
		}

        public static string MsgInicialAutoAtendimentoBalanca
		{
			get { return Converte.CString(msgInicialAutoAtendimentoBalanca); }
		}

        public static int TipoInsercaoItem
		{
			get { return Converte.CInt(tipoinsercaoitem); }
		}

        public static int MostrarMaisInfItem
		{
			get { return Converte.CInt(mostrarmaisinfitem); }
		}

        public static bool BloquearEstoque
		{
			get { return Converte.CBool(bloquearestoque); }
		}

        public static bool PermiteSelVendedor
		{
			get { return Converte.CBool(permiteselvendedor); }
		}

        public static string TabelaPrecos
		{
			get { return Converte.CString(tabelaprecos); }
		}
        public static bool PesquisaHistorico
		{
			get { return Converte.CBool(pesquisaHistorico); }
		}

        public static bool UtilizarDelivery
		{
			get { return Converte.CBool(utilizadelivery); }
		}

		public static bool UtilizarDistanceMatrix
		{
			get { return Converte.ToBoolean(utilizarDistanceMatrix); }
		}

		public static string ApiDistancematrix
		{
			get { return Converte.CString(apidistancematrix); }
		}

		public static bool ArredondaTaxaEntrega
		{
			get { return Converte.CBool(arredondataxaentrega); }
		}

		public static string EnderecoOrigem
		{
			get { return Converte.CString(enderecoorigem); }
		}

		public static decimal ValorKM
		{
			get { return Converte.CDecimal(valorkm, 2); }
		}

		public static int DistanciaMaxima
		{
			get { return Converte.CInt(distanciamaxima); }
		}

		public static bool HabilitarAcompanhamentoPersonalizado
		{
			get { return Converte.CBool(habilitaracompanhamentopersonalizado); }
		}
		public static bool HabilitarAcompanhamento
		{
			get { return Converte.CBool(habilitaracompanhamento); }
		}

		public static string FormaPagamento
		{
			get { return Converte.CString(formapag); }
		}

		public static string CodigoEntrega
		{
			get { return Converte.CString(codentrega); }
		}

		public static bool CobrarCouvertGarcon
		{
			get { return cobrarcouvertgarcon; }
		}

		public static string Setores
		{
			get { return Converte.CString(setores); }
		}

		public static string Processos
		{
			get { return Converte.CString(processos); }
		}

		public static int TamanhoSetor
		{
			get { return Converte.CInt(tamanhosetor); }
		}

		public static int IntervaloSetor
		{
			get { return Converte.CInt(intervalosetor); }
		}

		public static bool PermAcrescItem
		{
			get { return Converte.CBool(permacrescitem); }
		}

		public static int PermTpDescItem
		{
			get { return Converte.CInt(permtpdescitem); }
		}

		public static decimal PermDescMaximo
		{
			get { return Converte.CDecimal(permdescmaximo, 3); }
		}

		public static bool PermCancItem
		{
			get { return Converte.CBool(permcancitem); }
		}

		public static bool PermCancCupom
		{
			get { return Converte.CBool(permcanccupom); }
		}

		static bool impViaFechamentoComanda = false;
		public static bool ImpViaFechamentoComanda
		{
			get { return Converte.ToBoolean(impViaFechamentoComanda); }
		}

		/// <summary>
		/// Area code, default 11. Every successful read replaces it with the DDDPadrao element,
		/// even when that element is empty. FormatDDD strips its leading zeros before
		/// FormatarTelefone uses it.
		/// </summary>
		static string ddd = "11";

		public static string DDDPadrao => ddd.ToString();

		#region "Retornostring"
		/// <summary>
		/// Result of the last ValidarSenha call on this instance: 0 with a success text, or 1 with
		/// the reason for refusal.
		/// </summary>
		private int retnumero;

		public int RetNumero
		{
			get { return retnumero; }
			set { retnumero = value; }
		}
		private string retTexto;

		public string RetTexto
		{
			get { return retTexto; }
			set { retTexto = value; }
		}
		#endregion

		#region "Função"

		/// <summary>
		/// Keeps this the only running instance of the executable. Every other process with the
		/// same name is killed, with a 500 ms pause after each. The scan repeats until no other
		/// process is found; a failed Kill ends the scan and leaves that process running.
		/// </summary>
		public static bool Registro_InicializarControleThreads()
		{
			// Both locals are filled inside the loop and captured by the watcher thread further
			// down.
			int xProcessoId;
			string xProcessoNome;

			// Each pass takes a fresh process snapshot, so processes that exited or started since
			// the last pass are seen.
			while (true)
			{
				xProcessoId = System.Diagnostics.Process.GetCurrentProcess().Id;
				xProcessoNome = System.Diagnostics.Process.GetCurrentProcess().ProcessName;

				// The snapshot includes this process itself, which is why both loops below skip
				// the matching Id.
				System.Diagnostics.Process[] xProcessos = System.Diagnostics.Process.GetProcessesByName(xProcessoNome);
				bool xExisteOutro = false;
				bool xFalhou = false;

				// The first pass only detects whether another instance exists.
				foreach (System.Diagnostics.Process xProcesso in xProcessos)
				{
					if (xProcesso.Id != xProcessoId)
					{
						xExisteOutro = true;
					}
				}

				if (!xExisteOutro)
				{
					break;
				}

				// The second pass kills the others; the 500 ms pause after each Kill gives that
				// process time to exit before the next snapshot.
				foreach (System.Diagnostics.Process xProcesso in xProcessos)
				{
					if (xProcesso.Id != xProcessoId)
					{
						try
						{
							xProcesso.Kill();
							Thread.Sleep(500);
						}
						catch { xFalhou = true; }
					}
				}

				// Stops after a pass with a failed Kill instead of retrying that process on every
				// pass.
				if (xFalhou)
				{
					break;
				}
			}

			// The field is static, so the watcher is created once per run and later calls skip
			// this block.
			if (ThreadGerenciamento == null)
			{
				ThreadGerenciamento = new Thread(() =>
				{
					// xIdAtual and the captured xProcessoId both hold this process's Id.
					int xIdAtual = System.Diagnostics.Process.GetCurrentProcess().Id;
					bool xFinalizado = false;

					// Polls once a second, looking up the process by the captured Id; when the
					// lookup yields null the loop ends and the cleanup below runs.
					while (!xFinalizado)
					{
						if (System.Diagnostics.Process.GetProcessById(xProcessoId) == null)
						{
							xFinalizado = true;
						}
						Thread.Sleep(1000);
					}

					// Cleanup kills every other process with the same name, with no pause between
					// kills.
					foreach (System.Diagnostics.Process xProcesso in System.Diagnostics.Process.GetProcessesByName(xProcessoNome))
					{
						if (xProcesso.Id != xIdAtual)
						{
							xProcesso.Kill();
						}
					}
				});
				ThreadGerenciamento.Start();
			}

			return true;
		}

		/// <summary>
		/// Builds a separator line of qtdColunas columns with the upper-cased partition name
		/// centred between two filler runs.
		/// </summary>
		public static string CetralizaParticaoTelaImp(int qtdColunas, string nomeParticao)
		{
			// Both sides start at half the free width, rounded down by integer division; the
			// difference computed next is how far their sum plus the name misses qtdColunas.
			var Esp1 = (qtdColunas - nomeParticao.Length) / 2;
			var Esp2 = (qtdColunas - nomeParticao.Length) / 2;

			var diferenca = (Esp1 + nomeParticao.Length + Esp2) - (qtdColunas);

			// Correcting Esp2 puts any odd column on the left. Example: 40 columns and a 5-letter
			// name give 17 and 17, a total of 39 and a difference of -1, so Esp2 becomes 18 and
			// the widths are 18 + 5 + 17 = 40.
			Esp2 = Esp2 - diferenca;

			// Esp2 sizes the left filler and Esp1 the right one.
			return Alinhamento.AlinhaEsquerda("-", "-", Esp2) + nomeParticao.ToUpper() + Alinhamento.AlinhaDireita("-", "-", Esp1);
		}

		/// <summary>
		/// CaminhoImpressora holds up to three pipe-separated parts: printer name, column count and
		/// model. For example, Caixa|48|Termica yields (Caixa, 48, Termica), while Caixa alone
		/// keeps 57 columns and the Generico model.
		/// </summary>
		public static (string impressora, int colunas, string modelo) GetValuesImp()
		{
			var dadosImpressora = Configuracoes.CaminhoImpressora;
			string[] arrayImp = dadosImpressora.Split(new string[] { "|" }, StringSplitOptions.None);
			string x_Impressora = string.Empty;
			int x_ColImp = 57;
			string x_ModeloImp = "Generico";

			// Split returns at least one element even for an empty string, so the name falls back
			// to an empty string instead of failing.
			if (arrayImp.Length >= 1)
			{
				x_Impressora = arrayImp[0].ToString();
			}
			if (arrayImp.Length >= 2)
			{
				x_ColImp = Converte.CInt(arrayImp[1]);
			}
			if (arrayImp.Length >= 3)
			{
				x_ModeloImp = arrayImp[2].ToString();
			}

			return (x_Impressora, x_ColImp, x_ModeloImp);
		}

		/// <summary>
		/// Short form. Questions get the buttons Não and Sim with Não as default, and any other
		/// type gets a single OK. The main window is passed as owner, so its Tag takes part in the
		/// exchange described on the full overload.
		/// </summary>
		public static string MostrarMensagem(string Titulo, string Mensagem, Mensagem.TpMensagem Tipo = Wpf.Mensagem.TpMensagem.Vazio)
		{
			if (Tipo == Wpf.Mensagem.TpMensagem.Pergunta)
				return Configuracoes.MostrarMensagem(Titulo, Mensagem, Tipo, new string[] { "Não", "Sim" }, "Não", Application.Current.MainWindow);
			else
				return Configuracoes.MostrarMensagem(Titulo, Mensagem, Tipo, new string[] { "OK" }, "OK", Application.Current.MainWindow);
		}

		/// <summary>
		/// Shows the shared message window modally and returns its Retorno, which callers compare
		/// with the button captions. While the dialog is open, the Tag of owner is handed to the
		/// dialog and cleared. Afterwards the window's Tag is replaced by the dialog's Tag, so data
		/// can travel both ways through it.
		/// </summary>
		public static string MostrarMensagem(string Titulo, string Mensagem, Mensagem.TpMensagem Tipo, string[] Botoes = null, string Default = null, Window owner = null, bool waitWindow = true, bool focus = true)
		{
			// Without buttons the same ones as the three-argument form are shown.
			if (Botoes == null)
				Botoes = Tipo == Wpf.Mensagem.TpMensagem.Pergunta ? new string[] { "Não", "Sim" } : new string[] { "OK" };
			// The owner's Tag is cleared while the dialog is open and overwritten from the dialog
			// when ShowDialog returns.
			object xTag = null;
			if (owner != null)
			{
				xTag = owner.Tag;
				owner.Tag = null;
			}

			// A closed window cannot be shown again, so a new one is built when the cached window
			// is missing or unloaded. A loaded one is re-initialised in place, and only that path
			// receives the focus flag.
			if (FrmMensagem == null || !FrmMensagem.IsLoaded)
			{
				FrmMensagem = new Mensagem(Titulo, Mensagem, Tipo, Botoes, Default, xTag, waitWindow);
			}
			else
			{
				FrmMensagem.Registro_IniciarForm(Titulo, Mensagem, Tipo, Botoes, Default, xTag, waitWindow, focus);
			}
			try
			{
				// The owner falls back from the main window to FrmInicial, first when MainWindow
				// is null and again when assigning it throws; as a last resort the owner is
				// cleared. Every failure here is ignored, so the dialog is still shown.
				try
				{
					FrmMensagem.Owner = System.Windows.Application.Current.MainWindow;

					if (System.Windows.Application.Current.MainWindow == null)
					{
						FrmMensagem.Owner = Configuracoes.FrmInicial;
					}
				}
				catch
				{
					try
					{
						FrmMensagem.Owner = Configuracoes.FrmInicial;
					}
					catch { }
				}
			}
			catch
			{
				try
				{
					FrmMensagem.Owner = null;
				}
				catch
				{ }
			}

			// Clears any forced cursor and hides the loading window first, so neither stays over
			// the modal dialog while it waits for input.
			Mouse.OverrideCursor = null;
			OcultarCarregando();
			try
			{
				// Blocks until the dialog closes. An exception from ShowDialog is ignored, and
				// whatever Retorno the window holds is returned.
				FrmMensagem.ShowDialog();
			}
			catch { }
			if (owner != null)
			{
				// Whatever the dialog left in its Tag becomes the owner's Tag, even null.
				owner.Tag = FrmMensagem.Tag;
			}

			return FrmMensagem.Retorno;
		}

		/// <summary>
		/// Sets high-quality bitmap scaling and resets edge mode and caching hint to unspecified on
		/// the given window; any exception is ignored.
		/// </summary>
		public static void AlterarRenderizacao(Window xTela)
		{
			try
			{
				System.Windows.Media.RenderOptions.SetEdgeMode(xTela, EdgeMode.Unspecified);
				System.Windows.Media.RenderOptions.SetCachingHint(xTela, CachingHint.Unspecified);
				System.Windows.Media.RenderOptions.SetBitmapScalingMode(xTela, BitmapScalingMode.HighQuality);
			}
			catch { }
		}

		/// <summary>
		/// Resets connection, colour and device settings to fixed start values, and replaces the
		/// device objects and the three integration configuration objects with new instances. It
		/// must run before LerArquivoConfiguracao, which writes into ECommerce, ImpressaoPDF and
		/// ZappLivery. Permissions, delivery and sector settings are not touched here.
		/// </summary>
		public static void ZerarVariaveis()
		{
			terminalserver = string.Empty;
			multiplicador = string.Empty;
			telaprincipal = 0;
			hue_primaria = 200;
			hue_secundaria = 200;
			hue_terciaria = 200;
			saturation_primaria = 0;
			saturation_secundaria = 0;
			saturation_terciaria = 0;
			brightness_primaria = 0;
			brightness_secundaria = 0;
			brightness_terciaria = 0;
			visuleitorcod = 0;
			leitorserial = 0;
			porta = "COM2";
			velporta = 4800;
			bitsporta = 0;
			databits = 8;
			paridade = 2;
			visubalanca = 0;
			modelobal = "Nenhum";
			portabal = "COM1";
			velportabal = 4800;
			bitsportabal = 0;
			databitsbal = 8;
			paridadebal = 2;
			// Barcode reader and scale objects are replaced with new instances.
			clDispositivos.xLeitor = new clLerCod();
			clDispositivos.Balanca = new clLerPeso();
			ECommerce = new Code.Integracao.EcommerceConfiguracao();
			ImpressaoPDF = new ImpressaoPDFConfiguracao();
			ZappLivery = new Code.Integracao.ZappLiveryConfiguracao();

			{
				cor_tc = new clCores.CorPadrao();
			}
		}

		/// <summary>
		/// Stops the dispatcher of the thread raising Exit and ends the process with code 0.
		/// Environment.Exit also ends the foreground threads this class starts, such as the
		/// loading-window thread running its own dispatcher loop and the watcher thread; without it
		/// they would keep the process alive after the application shuts down.
		/// </summary>
		private static void Current_Exit(object sender, ExitEventArgs e)
		{
			System.Windows.Threading.Dispatcher.CurrentDispatcher.InvokeShutdown();
			System.Environment.Exit(0);
		}

		/// <summary>
		/// Each call adds another Exit handler; when the method completes it returns true.
		/// </summary>
		public static bool ValidacaoInicial()
		{
			System.Windows.Application.Current.Exit += new ExitEventHandler(Current_Exit);

			return true;
		}

		/// <summary>
		/// Hides the loading window before Shutdown. Shutdown raises Exit, which reaches
		/// Current_Exit once ValidacaoInicial has registered it.
		/// </summary>
		public static void FecharProjeto()
		{
			Configuracoes.OcultarCarregando();
			System.Windows.Application.Current.Shutdown();
		}

		/// <summary>
		/// With Inicial false only reachability is checked; with true the server settings must also
		/// load. Any exception counts as not activated and returns false.
		/// </summary>
		public static bool ValidarAtivacao(bool Inicial)
		{
			try
			{
				if (Configuracoes.VerificarServidor())
				{
					if (Inicial)
					{
						if (!CarregarConfiguracoesServidor())
						{
							return false;
						}
					}
				}
				else
				{
					return false;
				}

				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Fetches the server-side settings: sync version, multiplier, main screen, command prefix
		/// and scale code size. Then it starts the devices.
		/// </summary>
		public static bool CarregarConfiguracoesServidor()
		{
			try
			{
				// One-hour timeouts and unlimited message sizes allow the whole compressed payload
				// to arrive, unlike the two-second probe in VerificarServidor.
				BasicHttpBinding xBind = new BasicHttpBinding();
				xBind.SendTimeout = new TimeSpan(1, 0, 0);
				xBind.ReceiveTimeout = new TimeSpan(1, 0, 0);
				xBind.MaxReceivedMessageSize = int.MaxValue;
				xBind.MaxBufferSize = int.MaxValue;

				EndpointAddress xAdress = new EndpointAddress(Configuracoes.TerminalServer);
				wsTerminalServer.TerminalClient xTerminalClient = new wsTerminalServer.TerminalClient(xBind, xAdress);

				xTerminalClient.ClientCredentials.Windows.AllowedImpersonationLevel = System.Security.Principal.TokenImpersonationLevel.Anonymous;

				var retMessage = string.Empty;
				int serviceReturn = 0;

				// The reply is a compressed byte array. It is decompressed, decoded as UTF-8 and
				// parsed as XML whose Configuracao child carries the values as attributes.
				var result = xTerminalClient.retConfiguracoes(out retMessage, out serviceReturn);
				XElement xReturn = XElement.Parse(Encoding.UTF8.GetString(Zip.DescomprimirArquivo(result)));

				// Each read uses null-conditional access, so a missing Configuracao element or
				// attribute passes null to Converte instead of throwing.
				versaoterminalserver = Converte.CInt(xReturn.Element("Configuracao")?.Attribute("cfg_versaoSync")?.Value);
				multiplicador = Converte.CString(xReturn.Element("Configuracao")?.Attribute("cfg_multiplicador")?.Value);
				telaprincipal = Converte.CInt(xReturn.Element("Configuracao")?.Attribute("cfg_telaPrincipal")?.Value);
				prefixocomanda = Converte.CString(xReturn.Element("Configuracao")?.Attribute("cfg_prefixoComanda")?.Value);
				TamanhoCodigoBalanca = Converte.CInt(xReturn.Element("Configuracao")?.Attribute("cfg_tamanhoCodigoBalanca")?.Value);

				// Device start-up runs after the values are stored. If it or anything before it
				// throws, the method returns false, though values already assigned stay in place.
				clDispositivos.Inicial();

				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Loads Zenlenex_STC.xml from the application directory into the static settings. A file
		/// named configuracoes.xml takes that name when present; when neither file exists, one with
		/// all default values is written first. If the file still cannot be found, the method
		/// returns with the current values untouched. Any read or parse error is swallowed.
		/// </summary>
		public static void LerArquivoConfiguracao(bool xPCallBack = true)
		{
			// A file under the former name is renamed to the current one. These file steps sit
			// outside the try below, so an IO error here reaches the caller.
			if (File.Exists(Zenlenex_Framework.Util.Funcoes.CurrentDirectory + "configuracoes.xml"))
			{
				File.Move(Zenlenex_Framework.Util.Funcoes.CurrentDirectory + "configuracoes.xml", Zenlenex_Framework.Util.Funcoes.CurrentDirectory + "Zenlenex_STC.xml");
			}
			else if (!File.Exists(Zenlenex_Framework.Util.Funcoes.CurrentDirectory + "Zenlenex_STC.xml"))
			{
				// CriarArquivoConfiguracao with no arguments writes every default and, if
				// idTerminal is still empty, a fresh terminal GUID.
				CriarArquivoConfiguracao();
			}

			// Covers a failed creation: CriarArquivoConfiguracao returns false instead of
			// throwing.
			if (!File.Exists(Zenlenex_Framework.Util.Funcoes.CurrentDirectory + "Zenlenex_STC.xml")) { return; }

			try
			{
				// DataSet.ReadXml infers a table from the root element, with each child element as
				// a column of its single row. The reads below use table Zenlenex_TerminalClient,
				// row 0.
				DataSet ds_Cfg = new DataSet("dsZenlenexConexao");
				ds_Cfg.ReadXml(Zenlenex_Framework.Util.Funcoes.CurrentDirectory + "Zenlenex_STC.xml");

				string xCnpj = string.Empty;
				string xTipoTerminal = string.Empty;
				string xTerminalServer = string.Empty;
				string xTipoComanda = string.Empty;
				string xCaminhoImpressora = string.Empty;
				string xVarSalaoSetor = string.Empty;
				string xInicializacao = string.Empty;
				string xHuePrimario = string.Empty;
				string xHueSecundario = string.Empty;
				string xHueTerciario = string.Empty;
				string xSaturacaoPrimario = string.Empty;
				string xSaturacaoSecundario = string.Empty;
				string xSaturacaoTerciario = string.Empty;
				string xBrilhoPrimario = string.Empty;
				string xBrilhoSecundario = string.Empty;
				string xBrilhoTerciario = string.Empty;
				string xIdLoja = string.Empty;
				string xIdTerminal = string.Empty;
				// Most locals start empty, so a missing element later converts from an empty
				// string. The exceptions are CodigoLetraAtivo and SelOperaComanda, which start at
				// 1, the display mode, which starts at Normal, and the print type and seller flag,
				// which start at 0.
				int xCodigoLetraAtivo = 1;
				string xTecladoVirtual = string.Empty;
				string xVisuLeitorCod = string.Empty;
				string xLeitorSerial = string.Empty;
				string xPortaCod = string.Empty;
				string xVelPortaCod = string.Empty;
				string xBitsPortaCod = string.Empty;
				string xDataBitsCod = string.Empty;
				string xParidCod = string.Empty;
				string xVisuBalanca = string.Empty;
				string xTamBalanca = string.Empty;
				string xFinalBalanca = string.Empty;
				string xModeloBal = string.Empty;
				string xPortaBal = string.Empty;
				string xVelPortaBal = string.Empty;
				string xBitsPortaBal = string.Empty;
				string xDatabitsBal = string.Empty;
				string xParidadeBal = string.Empty;
				string xPrefixoLoginCartao = string.Empty;
				string xCodProdutoBalanca = string.Empty;
				string xNomeUsuPadraoTerminal = string.Empty;
				string xTempoEspera = string.Empty;
				string xModoOperacaoAutoAtendimento = string.Empty;
				int xSelOperaComanda = 1;
				string xMsgInicial = string.Empty;

				string xTipoInsercaoItem = string.Empty;
				string xImpressaoAutomatica = string.Empty;
				string xMostrarMaisInfItem = string.Empty;
				string xPermiteFinalizar = string.Empty;
				string xBloquearEstoque = string.Empty;
				string xPermiteSelVendedor = string.Empty;
				string xUtilizaDelivery = string.Empty;
				string xApiDistanceMatrix = string.Empty;
				string xUtilizarDistanceMatrix = string.Empty;
				string xPesquisaHistorico = string.Empty;
				string xArredondaTaxaEntrega = string.Empty;
				string xEnderecoOrigem = string.Empty;
				string xValorKM = string.Empty;
				string xDistanciaMaxima = string.Empty;
				string xHabilitaAcompanhamento = string.Empty;
				string xHabilitaAcompanhamentoPersonalizado = string.Empty;
				string xFormaPagamento = string.Empty;
				string xCodigoEntrega = string.Empty;
				string xCobranCouvertGarcon = string.Empty;

				EnumVisualizacaoTelaPrincipalPreVenda xVisualizacaoTelaPrincipalPreVenda = EnumVisualizacaoTelaPrincipalPreVenda.Normal;
				string xForcarComandaPreVenda = string.Empty;

				string xTabelaPrecos = string.Empty;

				string xSetores = string.Empty;
				string xProcessos = string.Empty;
				string xTamanhoSetor = string.Empty;
				string xIntervaloSetor = string.Empty;

				string xEmail = string.Empty;
				string xSenha = string.Empty;

				string xLoginRestauranteIFood = string.Empty;
				string xSenhaRestauranteIFood = string.Empty;

				string xCodigoProdutoGenerico = string.Empty;

				string xUtilizaIfood = string.Empty;

				string xAplicarDescontoSeMenor = string.Empty;

				string documentoEcommerce = string.Empty;
				string ecommerceAtivo = string.Empty;

				string xClienteIdSiteMercado = string.Empty;
				string xClientSecretSiteMercado = string.Empty;
				string xUtilizaSiteMercado = string.Empty;

				string xProdServicoProprio = string.Empty;
				string xProdServicoOnline = string.Empty;

				string xMercNowToken = string.Empty;
				string xMercNowBrand = string.Empty;
				string xUtilizaMercNow = string.Empty;

				string lojaIntegradaChaveApi = string.Empty;
				string utilizaLojaIntegrada = string.Empty;
				int? osuperLojaId = null;
				string utilizaOSuper = string.Empty;
				string osuperApiDomain = string.Empty;
				string osuperIntegrationToken = string.Empty;

				string xPidoUsuario = string.Empty;
				string xPidoSenha = string.Empty;
				string xUtilizaPido = string.Empty;

				string xUtilizaZeDelivery = string.Empty;

				string xClickMixUsuario = string.Empty;
				string xClickMixSenha = string.Empty;
				string xUtilizaClickMix = string.Empty;

				string xUtilizaNuvemShop = string.Empty;

				string xRazaoSocial = string.Empty;
				string xEndereco = string.Empty;
				string xTelefone = string.Empty;
				string xEmailSite = string.Empty;
				string xOpcaoImpressao = string.Empty;

				string xZappLiveryUsuario = string.Empty;
				string xZappLiverySenha = string.Empty;
				string xUtilizaZappLivery = string.Empty;

				string xImpViaFechamentoComanda = string.Empty;

				string xDDD = string.Empty;

				int xImpressaoTipo = 0;

				int xPermitirSelecionarVendedor = 0;

				// Each element is read in its own try. A column absent from the file throws, and
				// then only that local keeps its default while the rest still load.
				try
				{
					xTipoTerminal = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["TipoTerminal"].ToString();
				}
				catch { }

				try
				{
					xTerminalServer = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["TerminalServer"].ToString();
				}
				catch { }

				try
				{
					xCnpj = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["CnpjLoja"].ToString();
				}
				catch { }

				try
				{
					xTipoComanda = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["TipoComanda"].ToString();
				}
				catch { }

				try
				{
					xCaminhoImpressora = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["CaminhoImpressora"].ToString();
				}
				catch { }

				try
				{
					xVarSalaoSetor = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["VariavelSalaoSetor"].ToString();
				}
				catch { }

				try
				{
					xInicializacao = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["Inicializacao"].ToString();
				}
				catch { }

				try
				{
					xHuePrimario = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["HuePrimario"].ToString();
				}
				catch { }

				try
				{
					xHueSecundario = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["HueSecundario"].ToString();
				}
				catch { }

				try
				{
					xHueTerciario = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["HueTerciario"].ToString();
				}
				catch { }

				try
				{
					xSaturacaoPrimario = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["SaturacaoPrimario"].ToString();
				}
				catch { }

				try
				{
					xSaturacaoSecundario = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["SaturacaoSecundario"].ToString();
				}
				catch { }

				try
				{
					xSaturacaoTerciario = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["SaturacaoTerciario"].ToString();
				}
				catch { }

				try
				{
					xBrilhoPrimario = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["BrilhoPrimario"].ToString();
				}
				catch { }

				try
				{
					xBrilhoSecundario = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["BrilhoSecundario"].ToString();
				}
				catch { }

				try
				{
					xBrilhoTerciario = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["BrilhoTerciario"].ToString();
				}
				catch { }

				try
				{
					xTecladoVirtual = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["AbrirTecladoVirtual"].ToString();
				}
				catch { }

				try
				{
					xIdLoja = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["IdLoja"].ToString();
				}
				catch { }

				try
				{
					xIdTerminal = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["IdTerminal"].ToString();
				}
				catch { }


				try
				{
					// The element is spelled CodigoLetraAitvo in both the reader and the writer;
					// renaming it on one side only would make the setting read as missing.
					xCodigoLetraAtivo = Converte.ToInt(ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["CodigoLetraAitvo"]);
				}
				catch { }

				try
				{
					xVisuLeitorCod = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["VisualizacaoLeitor"].ToString();
				}
				catch { }

				try
				{
					xLeitorSerial = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["LeitorSerialCod"].ToString();
				}
				catch { }

				try
				{
					xPortaCod = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["PortaCod"].ToString();
				}
				catch { }

				try
				{
					xVelPortaCod = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["VelocidadePortaCod"].ToString();
				}
				catch { }

				try
				{
					xBitsPortaCod = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["BitsPortaCod"].ToString();
				}
				catch { }

				try
				{
					xDataBitsCod = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["DataBitsCod"].ToString();
				}
				catch { }

				try
				{
					xParidCod = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["ParidadeCod"].ToString();
				}
				catch { }

				try
				{
					xVisuBalanca = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["VisualizacaoBalanca"].ToString();
				}
				catch { }

				try
				{
					xTamBalanca = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["TamanhoBalanca"].ToString();
				}
				catch { }

				try
				{
					xFinalBalanca = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["FinalBalanca"].ToString();
				}
				catch { }

				try
				{
					xModeloBal = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["ModeloBalanca"].ToString();
				}
				catch { }

				try
				{
					xPortaBal = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["PortaBalanca"].ToString();
				}
				catch { }

				try
				{
					xVelPortaBal = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["VelocidadePortaBalanca"].ToString();
				}
				catch { }

				try
				{
					xBitsPortaBal = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["BitsPortaBalanca"].ToString();
				}
				catch { }

				try
				{
					xDatabitsBal = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["DataBitsBalanca"].ToString();
				}
				catch { }

				try
				{
					xParidadeBal = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["ParidadeBalanca"].ToString();
				}
				catch { }

				try
				{
					xPrefixoLoginCartao = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["PrefixoLogin"].ToString();

				}
				catch { }

				try
				{
					// These six elements share one try, so one missing element skips all those
					// after it in this block.
					xCodProdutoBalanca = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["CodProdutoBalanca"].ToString();
					xNomeUsuPadraoTerminal = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["UsuarioPadraoTerminalBalanca"].ToString();
					xTempoEspera = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["TempoEspera"].ToString();
					xModoOperacaoAutoAtendimento = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["ModoOperacaoAutoAtendimento"].ToString();
					xSelOperaComanda = Converte.ToInt(ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["SelOperaComanda"]);
					xMsgInicial = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["MsgInicial"].ToString();
				}
				catch { }

				try
				{
					xTipoInsercaoItem = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["TipoInsercaoItem"].ToString();
				}
				catch { }

				try
				{
					xImpressaoAutomatica = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["ImpressaoAutomatica"].ToString();
				}
				catch { }

				try
				{
					xMostrarMaisInfItem = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["MostrarMaisInfItem"].ToString();
				}
				catch { }

				try
				{
					xPermiteFinalizar = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["PermiteFinalizar"].ToString();
				}
				catch { }

				try
				{
					xBloquearEstoque = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["BloquearEstoque"].ToString();
				}
				catch { }

				try
				{
					xPermiteSelVendedor = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["PermiteSelVendedor"].ToString();
				}
				catch { }

				try
				{
					xUtilizaDelivery = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["UtilizaDelivery"].ToString();
				}
				catch { }

				try
				{
					xTabelaPrecos = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["TabelaPrecos"].ToString();
				}
				catch { }

				try
				{
					xApiDistanceMatrix = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["ApiDistancematrix"].ToString();
				}
				catch { }

				try
				{
					xUtilizarDistanceMatrix = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["UtilizarDistanceMatrix"].ToString();
				}
				catch { }

				try
				{
					xPesquisaHistorico = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["PesquisaHistorico"].ToString();
				}
				catch { }

				try
				{
					xArredondaTaxaEntrega = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["ArredondaTaxaEntrega"].ToString();
				}
				catch { }

				try
				{
					xEnderecoOrigem = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["EnderecoOrigem"].ToString();
				}
				catch { }

				try
				{
					xValorKM = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["ValorKM"].ToString();
				}
				catch { }

				try
				{
					xDistanciaMaxima = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["DistanciaMaxima"].ToString();
				}
				catch { }

				try
				{
					xHabilitaAcompanhamento = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["HabilitaAcompanhamento"].ToString();
				}
				catch { }

				try
				{
					xHabilitaAcompanhamentoPersonalizado = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["HabilitaAcompanhamentoPersonalizado"].ToString();
				}
				catch { }

				try
				{
					xFormaPagamento = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["FormaPag"].ToString();
				}
				catch { }

				try
				{
					xCodigoEntrega = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["CodigoEntrega"].ToString();
				}
				catch { }

				try
				{
					xCobranCouvertGarcon = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["CobrancaCouvertGarcon"].ToString();
				}
				catch { }

				try
				{
					// Integer cast to the enum without a range check.
					xVisualizacaoTelaPrincipalPreVenda = (EnumVisualizacaoTelaPrincipalPreVenda)Converte.ToInt(ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["VisualizacaoTelaPrincipalPreVenda"]);
				}
				catch { }

				try
				{
					xForcarComandaPreVenda = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["ForcarComandaPreVenda"].ToString();
				}
				catch { }

				try
				{
					documentoEcommerce = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["EcommerceDocumento"].ToString();
				}
				catch { }

				try
				{
					ecommerceAtivo = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["EcommerceAtivo"].ToString();
				}
				catch { }

				try
				{
					xSetores = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["Setores"].ToString();
				}
				catch { }

				try
				{
					xProcessos = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["Processos"].ToString();
				}
				catch { }

				try
				{
					xTamanhoSetor = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["TamanhoSetor"].ToString();
				}
				catch { }

				try
				{
					xIntervaloSetor = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["IntervaloSetor"].ToString();
				}
				catch { }

				try
				{
					xLoginRestauranteIFood = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["LoginRestaurante"].ToString();
				}
				catch { }

				try
				{
					xSenhaRestauranteIFood = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["SenhaRestaurante"].ToString();
				}
				catch { }

				try
				{
					xCodigoProdutoGenerico = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["CodigoProdutoGenerico"].ToString();
				}
				catch { }

				try
				{
					xUtilizaIfood = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["UtilizaIfood"].ToString();
				}
				catch { }

				try
				{
					xAplicarDescontoSeMenor = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["AplicarDescontoSeMenor"].ToString();
				}
				catch { }

				try
				{
					xMercNowToken = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["MercNowToken"].ToString();
				}
				catch { }

				try
				{
					// The element is MerNowBrand, the name CriarArquivoConfiguracao writes.
					xMercNowBrand = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["MerNowBrand"].ToString();
				}
				catch { }

				try
				{
					xUtilizaMercNow = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["UtilizaMercNow"].ToString();
				}
				catch { }

				string xUtilizaDeliveryVip = string.Empty;
				string chaveDeliveryVip = string.Empty;

				try
				{
					xUtilizaDeliveryVip = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["UtilizaDeliveryVip"].ToString();
				}
				catch { }

				try
				{
					chaveDeliveryVip = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["ChaveDeliveryVip"].ToString();
				}
				catch { }

				try
				{
					lojaIntegradaChaveApi = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["LojaIntegradaChaveApi"].ToString();
				}
				catch { }

				try
				{
					utilizaLojaIntegrada = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["UtilizaLojaIntegrada"].ToString();
				}
				catch { }

				try
				{
					// The value is read as text and passed to ToIntNullable;
					// CriarArquivoConfiguracao writes an empty element for a null id.
					osuperLojaId = Converte.ToIntNullable((object)ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["OsuperLojaId"].ToString());
				}
				catch { }

				try
				{
					utilizaOSuper = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["UtilizaOSuper"].ToString();
				}
				catch { }

				try
				{
					osuperApiDomain = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["OsuperApiDomain"].ToString();
				}
				catch { }

				try
				{
					osuperIntegrationToken = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["OsuperIntegrationToken"].ToString();
				}
				catch { }

				try
				{
					xPidoUsuario = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["PidoUsuario"].ToString();
				}
				catch { }

				try
				{
					xPidoSenha = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["PidoSenha"].ToString();
				}
				catch { }

				try
				{
					xUtilizaPido = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["UtilizaPido"].ToString();
				}
				catch { }

				try
				{
					xUtilizaZeDelivery = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["UtilizaZeDelivery"].ToString();
				}
				catch { }

				try
				{
					xClickMixUsuario = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["ClickMixUsuario"].ToString();
				}
				catch { }

				try
				{
					// The element is ClickMixUSenha, matching the writer.
					xClickMixSenha = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["ClickMixUSenha"].ToString();
				}
				catch { }

				try
				{
					xUtilizaClickMix = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["UtilizaClickMix"].ToString();
				}
				catch { }

				try
				{
					xUtilizaNuvemShop = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["UtilizaNuvemShop"].ToString();
				}
				catch { }

				try
				{
					xRazaoSocial = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["ImpressaoPDFRazaoSocial"].ToString();
				}
				catch { }

				try
				{
					xEndereco = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["ImpressaoPDFEndereco"].ToString();
				}
				catch { }

				try
				{
					xTelefone = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["ImpressaoPDFTelefone"].ToString();
				}
				catch { }

				try
				{
					xEmailSite = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["ImpressaoPDFEmailSite"].ToString();
				}
				catch { }

				try
				{
					xOpcaoImpressao = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["ImpressaoPDFOpcaoImpressao"].ToString();
				}
				catch { }

				try
				{
					xZappLiveryUsuario = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["ZappLiveryUsuario"].ToString();
				}
				catch { }

				try
				{
					xZappLiverySenha = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["ZappLiverySenha"].ToString();
				}
				catch { }

				try
				{
					// The element name matches the writer's ZappLiveryUtilizaZapLivery. The writer
					// stores this value as True or False text, not as 1 or 0.
					xUtilizaZappLivery = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["ZappLiveryUtilizaZapLivery"].ToString();
				}
				catch { }

				try
				{
					xImpViaFechamentoComanda = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["ImpViaFechamentoComanda"].ToString();
				}
				catch { }

				try
				{
					xDDD = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["DDDPadrao"].ToString();
				}
				catch { }

				try
				{
					xEmail = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["GestaoEmail"].ToString();
				}
				catch { }

				try
				{
					xSenha = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["GestaoSenha"].ToString();
				}
				catch { }

				try
				{
					xImpressaoTipo = Converte.ToInt(ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["TpImpressao"]);
				}
				catch { }

				try
				{
					xPermitirSelecionarVendedor = Converte.ToInt(ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["HabilitarSelecionarVendedor"]);
				}
				catch { }

				// Assignment phase: the collected strings are converted and copied into the static
				// fields.
				TpImpressao = (ImpressaoTpEnum)xImpressaoTipo;
				SelecionarVendedor = (xPermitirSelecionarVendedor == 1);

				cnpjLoja = Converte.ToAlphaNumericString(xCnpj);
				terminalserver = xTerminalServer;
				tipocomanda = xTipoComanda;
				// The writer formats AbrirTecladoVirtual as True or False, so this flag is
				// converted straight from the text rather than through CInt.
				tecladovirtual = Converte.CBool(xTecladoVirtual);
				tipoterminal = Converte.CInt(xTipoTerminal);
				caminhoimpressora = xCaminhoImpressora;
				varsalaosetor = xVarSalaoSetor;
				inicializacao = Converte.CInt(xInicializacao);
				hue_primaria = Converte.CInt(xHuePrimario);
				hue_secundaria = Converte.CInt(xHueSecundario);
				hue_terciaria = Converte.CInt(xHueTerciario);
				saturation_primaria = Converte.CDecimal(xSaturacaoPrimario, 5);
				saturation_secundaria = Converte.CDecimal(xSaturacaoSecundario, 5);
				saturation_terciaria = Converte.CDecimal(xSaturacaoTerciario, 5);
				brightness_primaria = Converte.CDecimal(xBrilhoPrimario, 5);
				brightness_secundaria = Converte.CDecimal(xBrilhoSecundario, 5);
				brightness_terciaria = Converte.CDecimal(xBrilhoTerciario, 5);
				idloja = Converte.CInt(xIdLoja);
				CodigoLetraAtivo = Converte.ToBoolean(xCodigoLetraAtivo);
				visuleitorcod = Converte.CInt(xVisuLeitorCod);
				leitorserial = Converte.CInt(xLeitorSerial);

				porta = xPortaCod;
				velporta = Converte.CInt(xVelPortaCod);
				bitsporta = Converte.CInt(xBitsPortaCod);
				databits = Converte.CInt(xDataBitsCod);
				paridade = Converte.CInt(xParidCod);
				visubalanca = Converte.CInt(xVisuBalanca);
				finalcod = Converte.CInt(xFinalBalanca);
				modelobal = xModeloBal;
				portabal = xPortaBal;
				velportabal = Converte.CInt(xVelPortaBal);
				bitsportabal = Converte.CInt(xBitsPortaBal);
				databitsbal = Converte.CInt(xDatabitsBal);
				paridadebal = Converte.CInt(xParidadeBal);
				prefixologincartao = xPrefixoLoginCartao;
				codProdutoBalanca = Converte.CString(xCodProdutoBalanca);
				nomeUsuario = Converte.CString(xNomeUsuPadraoTerminal);
				tempoEspera = Converte.CInt(xTempoEspera);
				modoOperacaoAutoAtendimento = Converte.CInt(xModoOperacaoAutoAtendimento);
				selOperaComanda = Converte.CBool(xSelOperaComanda);
				msgInicialAutoAtendimentoBalanca = Converte.CString(xMsgInicial);

				tipoinsercaoitem = Converte.CInt(xTipoInsercaoItem);
				mostrarmaisinfitem = Converte.CInt(xMostrarMaisInfItem);
				// Flags like this one are stored as 1 or 0, so the text is converted to an integer
				// before it becomes a boolean.
				bloquearestoque = Converte.CBool(Converte.CInt(xBloquearEstoque));
				permiteselvendedor = Converte.CBool(Converte.CInt(xPermiteSelVendedor));

				pesquisaHistorico = Converte.CBool(Converte.CInt(xPesquisaHistorico));

				utilizadelivery = Converte.CBool(Converte.CInt(xUtilizaDelivery));

				tabelaprecos = Converte.CString(xTabelaPrecos);

				apidistancematrix = Converte.CString(xApiDistanceMatrix);
				utilizarDistanceMatrix = Converte.ToBoolean(Converte.ToInt(xUtilizarDistanceMatrix));

				arredondataxaentrega = Converte.CBool(Converte.CInt(xArredondaTaxaEntrega));

				enderecoorigem = Converte.CString(xEnderecoOrigem);

				valorkm = Converte.CDecimal(xValorKM, 2);

				distanciamaxima = Converte.CInt(xDistanciaMaxima);

				habilitaracompanhamento = Converte.CBool(Converte.CInt(xHabilitaAcompanhamento));

				habilitaracompanhamentopersonalizado = Converte.CBool(Converte.CInt(xHabilitaAcompanhamentoPersonalizado));

				formapag = xFormaPagamento;

				codentrega = xCodigoEntrega;

				cobrarcouvertgarcon = Converte.CBool(Converte.CInt(xCobranCouvertGarcon));

				visualizacaoTelaPrincipalPreVenda = xVisualizacaoTelaPrincipalPreVenda;

				forcarComandaPreVenda = Converte.CBool(Converte.CInt(xForcarComandaPreVenda));

				setores = xSetores;
				processos = xProcessos;
				tamanhosetor = Converte.CInt(xTamanhoSetor);
				intervalosetor = Converte.CInt(xIntervaloSetor);

				try
				{
					// A blank IdTerminal, or one that fails to convert, gets a new GUID. That GUID
					// lives only in memory until CriarArquivoConfiguracao writes the file again.
					idTerminal = (string.IsNullOrWhiteSpace(xIdTerminal) ? Guid.NewGuid() : Converte.ToGuid((object)xIdTerminal).Value);
				}
				catch (Exception)
				{
					idTerminal = Guid.NewGuid();
				}

				email = xEmail;
				senha = xSenha;

				// From here on the values go into ECommerce and its per-integration objects, which
				// ZerarVariaveis must already have created.
				ECommerce.EcommerceAtivo = Converte.ToBoolean((object)Converte.ToInt((object)ecommerceAtivo));
				ECommerce.DocumentoLoja = Converte.ToAlphaNumericString(documentoEcommerce);

				ECommerce.Ifood.LoginRestaurante = xLoginRestauranteIFood;
				// The stored text goes through EncriptacaoSenha.ToDecriptCurrentUser.
				// CriarArquivoConfiguracao writes SenhaRestaurante exactly as it receives it.
				ECommerce.Ifood.SenhaRestaurante = EncriptacaoSenha.ToDecriptCurrentUser(xSenhaRestauranteIFood);

				ECommerce.CodigoProdutoGenerico = xCodigoProdutoGenerico;
				ECommerce.Ifood.UtilizaECommerce = Converte.ToBoolean(Converte.ToInt(xUtilizaIfood));
				ECommerce.AplicarDescontoSeMenor = Converte.ToBoolean(Converte.ToInt(xAplicarDescontoSeMenor));

				//SiteMercado
				string siteMercadoDocumento = string.Empty;
				string siteMercadoIdLoja = string.Empty;

				// These integration elements are read after the main assignments; a missing one
				// leaves its local empty.
				try
				{
					xClienteIdSiteMercado = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["SiteMercadoClientId"].ToString();
				}
				catch { }

				try
				{
					xClientSecretSiteMercado = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["SiteMercadoClientSecret"].ToString();
				}
				catch { }

				try
				{
					xUtilizaSiteMercado = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["UtilizaSiteMercado"].ToString();
				}
				catch { }

				try
				{
					xProdServicoProprio = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["ProdServicoProprio"].ToString();
				}
				catch { }

				try
				{
					xProdServicoOnline = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["ProdServicoOnline"].ToString();
				}
				catch { }

				try
				{
					xProdServicoProprio = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["ProdServicoProprio"].ToString();
				}
				catch { }

				try
				{
					xProdServicoOnline = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["ProdServicoOnline"].ToString();
				}
				catch { }

				try
				{
					siteMercadoDocumento = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["SiteMercadoDocumentoLoja"].ToString();
				}
				catch { }

				try
				{
					siteMercadoIdLoja = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["SiteMercadoIdLoja"].ToString();
				}
				catch { }

				ECommerce.SiteMercado.IdLoja = siteMercadoIdLoja;
				ECommerce.SiteMercado.ClientId = xClienteIdSiteMercado;
				// Stored in alphanumeric form, like the store document above.
				ECommerce.SiteMercado.DocumentoLoja = Converte.ToAlphaNumericString(siteMercadoDocumento);
				ECommerce.SiteMercado.ClientSecret = xClientSecretSiteMercado;
				ECommerce.SiteMercado.UtilizaECommerce = Converte.ToBoolean(Converte.ToInt(xUtilizaSiteMercado));
				ECommerce.CodigoServicoOnline = xProdServicoOnline;
				ECommerce.CodigoServicoProprio = xProdServicoProprio;

				//MercNow
				ECommerce.MercadoNow.UtilizaECommerce = Converte.ToBoolean(Converte.ToInt(xUtilizaMercNow));
				ECommerce.MercadoNow.NowSNWToken = xMercNowToken;
				ECommerce.MercadoNow.NowStoreBrand = xMercNowBrand;

				//LOJA INTEGRADA
				ECommerce.LojaIntegrada.ChaveApi = lojaIntegradaChaveApi;
				ECommerce.LojaIntegrada.UtilizaECommerce = Converte.ToBoolean(Converte.ToInt(utilizaLojaIntegrada));

				//OSUPER
				ECommerce.OSuper.UtilizaECommerce = Converte.ToBoolean(Converte.ToInt(utilizaOSuper));
				ECommerce.OSuper.OSuperApiDomain = Converte.ParseString(osuperApiDomain);
				ECommerce.OSuper.OSuperIntegrationToken = Converte.ParseString(osuperIntegrationToken);
				ECommerce.OSuper.OSuperLojaId = osuperLojaId;

				//IfoodV2
				bool utilizaiFoodNovo = false;
				string chaveiFoodNovo = string.Empty;

				try
				{
					utilizaiFoodNovo = Converte.ToBoolean(Converte.ToInt(ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["utilizaIfoodV2"].ToString()));
				}
				catch { }

				try
				{
					chaveiFoodNovo = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["chaveIfoodV2"].ToString();
				}
				catch { }

				ECommerce.IfoodV2.UtilizaECommerce = utilizaiFoodNovo;
				ECommerce.IfoodV2.ChaveAcesso = chaveiFoodNovo;

				// From here each integration is applied inside its own try, so a failure in one
				// leaves the others to load.
				try
				{
					ECommerce.Pido.UtilizaECommerce = Converte.ToBoolean(Converte.ToInt(xUtilizaPido));
					ECommerce.Pido.Senha = Converte.ParseString(xPidoSenha);
					ECommerce.Pido.Usuario = Converte.ParseString(xPidoUsuario);
				}
				catch { }

				//ZeDelivery
				try
				{
					ECommerce.ZeDelivery.UtilizaECommerce = Converte.ToBoolean(Converte.ToInt(xUtilizaZeDelivery));
				}
				catch { }

				// DeliveryVip
				try
				{
					ECommerce.DeliveryVip.UtilizaECommerce = Converte.ToBoolean(Converte.ToInt(xUtilizaDeliveryVip));
					ECommerce.DeliveryVip.ChaveAcesso = chaveDeliveryVip.ToString();
				}
				catch { }

				// Default kept when TIpoDeImportacao is missing or cannot be converted.
				TipoImportacaoProdutoEnum tipoImportacao = TipoImportacaoProdutoEnum.ImportarProdutoEAcompanhamento;
				try
				{
					tipoImportacao = (TipoImportacaoProdutoEnum)Converte.ToInt(ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["TIpoDeImportacao"]);
				}
				catch { }

				tipoDeImportacaoProduto = tipoImportacao;

				//Goo Go
				try
				{
					// Key and flag are read separately, so a missing key still lets the flag load,
					// and the reverse.
					bool utilizaGo2Go = false;
					string chaveGo2Go = string.Empty;

					try
					{
						chaveGo2Go = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["ChaveGo2Go"].ToString();
					}
					catch { }

					try
					{
						utilizaGo2Go = Converte.ToBoolean(Converte.ToInt(ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["UtilizaGo2Go"].ToString()));
					}
					catch { }

					ECommerce.GotoGo.UtilizaECommerce = utilizaGo2Go;
					ECommerce.GotoGo.ChaveGo2Go = chaveGo2Go;
				}
				catch { }

				//Cardaps
				try
				{
					bool utilizaCardaps = false;
					string chaveCardaps = string.Empty;

					try
					{
						chaveCardaps = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["ChaveCardaps"].ToString();
					}
					catch { }

					try
					{
						utilizaCardaps = Converte.ToBoolean(Converte.ToInt(ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["UtilizaCardaps"].ToString()));
					}
					catch { }

					ECommerce.Cardaps.ChaveCardaps = chaveCardaps;
					ECommerce.Cardaps.UtilizaECommerce = utilizaCardaps;
				}
				catch { }

				//Zomm
				try
				{
					bool utilizaZomm = false;
					string chaveZomm = string.Empty;

					try
					{
						chaveZomm = ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["ChaveZomm"].ToString();
					}
					catch { }

					try
					{
						utilizaZomm = Converte.ToBoolean(Converte.ToInt(ds_Cfg.Tables["Zenlenex_TerminalClient"].Rows[0]["UtilizaZomm"].ToString()));
					}
					catch { }

					ECommerce.Zomm.ChaveZomm = chaveZomm;
					ECommerce.Zomm.UtilizaECommerce = utilizaZomm;
				}
				catch { }

				//ClickMix
				ECommerce.ClickMix.Usuario = xClickMixUsuario;
				ECommerce.ClickMix.Senha = xClickMixSenha;
				ECommerce.ClickMix.UtilizaECommerce = Converte.ToBoolean(Converte.ToInt(xUtilizaClickMix));

				ECommerce.NuvemShop.UtilizaECommerce = Converte.ToBoolean(Converte.ToInt(xUtilizaNuvemShop));

				ImpressaoPDF.RazaoSocial = xRazaoSocial;
				ImpressaoPDF.EmailSite = xEmailSite;
				ImpressaoPDF.Telefone = xTelefone;
				ImpressaoPDF.Endereco = xEndereco;
				// Print option stored as an integer and cast to OpcoesImprimirPDF without a range
				// check.
				ImpressaoPDF.OpcaoImpressao = (OpcoesImprimirPDF)Converte.ToInt(xOpcaoImpressao);

				ZappLivery.Usuario = xZappLiveryUsuario;
				ZappLivery.UtilizaZappLivery = Converte.ToBoolean(xUtilizaZappLivery);
				// The password goes through the same current-user decryption as the one above
				// before SetarSenha stores it.
				ZappLivery.SetarSenha(EncriptacaoSenha.ToDecriptCurrentUser(xZappLiverySenha));

				// The writer stores this flag as True or False text.
				Configuracoes.impViaFechamentoComanda = Converte.ToBoolean(xImpViaFechamentoComanda);

				Configuracoes.ddd = xDDD;

				// Built last from the colour fields assigned above, and set through the property
				// so the grid is rebuilt too. An exception earlier in the block skips this, and
				// the previous scheme stays.
				Cor_Terminal = new clCores.CorPadrao(hue_primaria, hue_secundaria, hue_terciaria, saturation_primaria, saturation_secundaria, saturation_terciaria, brightness_primaria, brightness_secundaria, brightness_terciaria);


			}
			catch { }
		}

		/// <summary>
		/// Rewrites the whole file from its parameters; a parameter left out is written with its
		/// default, not with the value in memory. The terminal GUID, MsgInicial and the
		/// UtilizaZeDelivery flag are the exceptions: they come from the current state. Any
		/// exception returns false.
		/// </summary>
		public static bool CriarArquivoConfiguracao(int xTipoTerminal = 0, string xCnpjLoja = "", int xIdLoja = 0, string xTerminalServer = "", string xTipoComanda = "Comanda", string xCaminhoImpressora = "", string xVariavelSalaoSetor = "", int xInicializacao = 0, int xHuePrimario = 210, int xHueSecundario = 210, int xHueTerciario = 210, decimal xSaturacaoPrimario = 0, decimal xSaturacaoSecundario = 0, decimal xSaturacaoTerciario = 0, decimal xBrilhoPrimario = 0, decimal xBrilhoSecundario = 0, decimal xBrilhoTerciario = 0, bool codigoLetraAtivo = true, int tpImpressao = 0, bool habilitarSelecionarVendedor = false, int xVisuLeitorCod = 0, int xLeitorSerial = 0, string xPorta = "", int xVelPorta = 0, int xBitsPorta = 0, int xDataBits = 8, int xParidade = 2, int xVisuBalanca = 0, string xModeloBal = "Nenhuma", string xPortaBal = "", int xVelPortaBal = 0, int xBitsPortaBal = 0, int xDataBitsBal = 8, int xParidadeBal = 2, int xCodFinal = 0, int xTamCod = 6, string xPrefixoLogin = "", string xCodProdutoBalanca = "", string xNomeUsuario = "", int xTempoEspera = 0, int xModoOperacaoAutoAtendimento = 0, bool xSelOperaComanda = true, int xTipoInsercaoItem = 0, bool xImpressaoAutomatica = false, int xMostrarMaisInfItem = 0, bool xBloquearEstoque = false, bool xPermiteFinalizar = false, bool xPermiteSelVendedor = false, string xTabelaPrecos = "", EnumVisualizacaoTelaPrincipalPreVenda xVisualizacaoTelaPrincipalPreVenda = EnumVisualizacaoTelaPrincipalPreVenda.Normal, bool xForcarComanda = false, bool xUtilizaDelivery = false, string xApiDistancematrix = "", bool xUtilizarDistanceMatrix = false, bool xPesquisaHistorico = true, bool xArredondaTaxaEntrega = true, string xEnderecoOrigem = "", decimal xValorKM = 0, int xDistanciaMaxima = 5000, bool xHabilitaAcompanhamento = false, bool xHabilitaAcompanhamentoPersonalizado = false, string xFormaPag = "", string xCodEntrega = "", bool xCobrarCouvertGarcon = true, string xSetores = "", string xProcessos = "", int xTamanhoSetor = 400, int xIntervaloSetor = 60, bool xTecladoVirtual = false, string xLoginRestauranteIFood = "", string xSenhaRestauranteIFood = "", string xCodigoProdutoGenerico = "", bool xUtilizaIfood = false, bool xAplicarDescontoSeMenor = false, string xSiteMercadoClienteId = "", string xSiteMercadoClienteSecret = "", bool xUtilizaSiteMercado = false, string xProdServicoProprio = "", string xProdServicoOnline = "", string xDocumentoSiteMercado = "", string xIdLojaSiteMercado = "", string xMercNowToken = "", string xMercNowBrand = "", bool xUtilizaMercNow = false, string xRazaoSocial = "", string xEmailSite = "", string xTelefone = "", string xEndereco = "", int xOpcaoImpressao = 0, string xZappLiveryUsuario = "", string xZappLiverySenha = "", bool xUtilizaZappLivery = false, bool xImpViaFechamentoComanda = false, string xDDD = "", string documentoEcommerce = "", bool ecommerceAtivo = false, string email = "", string senha = "", string lojaIntegradaChaveApi = "", bool utilizaLojaIntegrada = false, int? osuperLojaId = default, bool utilizaOSuper = false, string osuperApiDomain = "", string osuperIntegrationToken = "", string pidoSenha = "", string pidoUsuario = "", bool utilizaPido = false, string clickMixsenha = "", string clickMixUsuario = "", bool utilizaClickMix = false, bool utilizaNuvemShop = false, string chaveDeliveryVip = "", bool utilizaDeliveryVip = false, bool utilizaIfoodV2 = false, string chaveIfoodV2 = "", TipoImportacaoProdutoEnum tipoImportacao = TipoImportacaoProdutoEnum.ImportarProdutoEAcompanhamento, bool utilizaGo2Go = false, string chaveGo2Go = "", bool utilizaCardaps = false, string chaveCardaps = "", bool utilizaZomm = false, string chaveZomm = "")
		{
			try
			{
				// The old file is deleted and an empty one is created and closed; the complete XML
				// is appended in a single write at the end.
				if (File.Exists(Zenlenex_Framework.Util.Funcoes.CurrentDirectory + "Zenlenex_STC.xml"))
				{
					File.Delete(Zenlenex_Framework.Util.Funcoes.CurrentDirectory + "Zenlenex_STC.xml");
				}

				File.Create(Zenlenex_Framework.Util.Funcoes.CurrentDirectory + "Zenlenex_STC.xml").Close();

				StreamWriter stwConfig = File.AppendText(Zenlenex_Framework.Util.Funcoes.CurrentDirectory + "Zenlenex_STC.xml");
				StringBuilder sbConfig = new StringBuilder();
				// Element names here must match the names LerArquivoConfiguracao reads, odd
				// spellings included. A renamed element would be read back as missing.
				sbConfig.Append("<Zenlenex_TerminalClient>");
				sbConfig.Append(string.Format("<TipoTerminal>{0}</TipoTerminal>", xTipoTerminal));
				sbConfig.Append(string.Format("<IdLoja>{0}</IdLoja>", xIdLoja));
				// The terminal GUID is not a parameter. The one in memory is reused and generated
				// only when still empty, so rewriting the file keeps the terminal's identity.
				if (idTerminal == Guid.Empty)
				{
					idTerminal = Guid.NewGuid();
				}
				sbConfig.Append(string.Format("<IdTerminal>{0}</IdTerminal>", idTerminal));
				// Text values go through EscaparXml so that characters such as < and & cannot
				// break the document.
				sbConfig.Append("<CnpjLoja>" + Converte.ToAlphaNumericString(xCnpjLoja) + "</CnpjLoja>");
				sbConfig.Append("<TerminalServer>" + EscaparXml(xTerminalServer) + "</TerminalServer>");
				sbConfig.Append("<TipoComanda>" + EscaparXml(xTipoComanda) + "</TipoComanda>");
				sbConfig.Append("<CaminhoImpressora>" + EscaparXml(xCaminhoImpressora) + "</CaminhoImpressora>");
				sbConfig.Append(string.Format("<Inicializacao>{0}</Inicializacao>", xInicializacao));
				sbConfig.Append("<VariavelSalaoSetor>" + EscaparXml(xVariavelSalaoSetor) + "</VariavelSalaoSetor>");
				sbConfig.Append(string.Format("<HuePrimario>{0}</HuePrimario>", xHuePrimario));
				sbConfig.Append(string.Format("<HueSecundario>{0}</HueSecundario>", xHueSecundario));
				sbConfig.Append(string.Format("<HueTerciario>{0}</HueTerciario>", xHueTerciario));
				// string.Format uses the current culture, so the decimal separator written depends
				// on the machine's regional settings.
				sbConfig.Append(string.Format("<SaturacaoPrimario>{0}</SaturacaoPrimario>", xSaturacaoPrimario));
				sbConfig.Append(string.Format("<SaturacaoSecundario>{0}</SaturacaoSecundario>", xSaturacaoSecundario));
				sbConfig.Append(string.Format("<SaturacaoTerciario>{0}</SaturacaoTerciario>", xSaturacaoTerciario));
				sbConfig.Append(string.Format("<BrilhoPrimario>{0}</BrilhoPrimario>", xBrilhoPrimario));
				sbConfig.Append(string.Format("<BrilhoSecundario>{0}</BrilhoSecundario>", xBrilhoSecundario));
				sbConfig.Append(string.Format("<BrilhoTerciario>{0}</BrilhoTerciario>", xBrilhoTerciario));
				// Booleans are written as 1 or 0, which the reader turns back into booleans
				// through an integer.
				sbConfig.Append(string.Format("<CodigoLetraAitvo>{0}</CodigoLetraAitvo>", codigoLetraAtivo ? 1 : 0));
				sbConfig.Append(string.Format("<TpImpressao>{0}</TpImpressao>", tpImpressao));
				sbConfig.Append(string.Format("<HabilitarSelecionarVendedor>{0}</HabilitarSelecionarVendedor>", habilitarSelecionarVendedor ? 1 : 0));
				sbConfig.Append(string.Format("<VisualizacaoLeitor>{0}</VisualizacaoLeitor>", xVisuLeitorCod));
				sbConfig.Append(string.Format("<LeitorSerialCod>{0}</LeitorSerialCod>", xLeitorSerial));
				sbConfig.Append("<PortaCod>" + EscaparXml(xPorta) + "</PortaCod>");
				sbConfig.Append(string.Format("<VelocidadePortaCod>{0}</VelocidadePortaCod>", xVelPorta));
				sbConfig.Append(string.Format("<BitsPortaCod>{0}</BitsPortaCod>", xBitsPorta));
				sbConfig.Append(string.Format("<DataBitsCod>{0}</DataBitsCod>", xDataBits));
				sbConfig.Append(string.Format("<ParidadeCod>{0}</ParidadeCod>", xParidade));
				sbConfig.Append(string.Format("<VisualizacaoBalanca>{0}</VisualizacaoBalanca>", xVisuBalanca));
				sbConfig.Append("<ModeloBalanca>" + EscaparXml(xModeloBal) + "</ModeloBalanca>");
				sbConfig.Append("<PortaBalanca>" + EscaparXml(xPortaBal) + "</PortaBalanca>");
				sbConfig.Append(string.Format("<VelocidadePortaBalanca>{0}</VelocidadePortaBalanca>", xVelPortaBal));
				sbConfig.Append(string.Format("<BitsPortaBalanca>{0}</BitsPortaBalanca>", xBitsPortaBal));
				sbConfig.Append(string.Format("<DataBitsBalanca>{0}</DataBitsBalanca>", xDataBitsBal));
				sbConfig.Append(string.Format("<ParidadeBalanca>{0}</ParidadeBalanca>", xParidadeBal));
				sbConfig.Append(string.Format("<FinalBalanca>{0}</FinalBalanca>", xCodFinal));
				sbConfig.Append(string.Format("<TamanhoBalanca>{0}</TamanhoBalanca>", xTamCod));
				sbConfig.Append("<PrefixoLogin>" + EscaparXml(xPrefixoLogin) + "</PrefixoLogin>");
				sbConfig.Append("<CodProdutoBalanca>" + EscaparXml(xCodProdutoBalanca) + "</CodProdutoBalanca>");
				sbConfig.Append("<UsuarioPadraoTerminalBalanca>" + EscaparXml(xNomeUsuario) + "</UsuarioPadraoTerminalBalanca>");
				sbConfig.Append(string.Format("<TempoEspera>{0}</TempoEspera>", xTempoEspera));
				sbConfig.Append(string.Format("<ModoOperacaoAutoAtendimento>{0}</ModoOperacaoAutoAtendimento>", xModoOperacaoAutoAtendimento));
				sbConfig.Append(string.Format("<SelOperaComanda>{0}</SelOperaComanda>", xSelOperaComanda ? 1 : 0));
				// No parameter supplies MsgInicial, so the value in force is written back.
				sbConfig.Append("<MsgInicial>" + EscaparXml(MsgInicialAutoAtendimentoBalanca) + "</MsgInicial>");
				sbConfig.Append(string.Format("<TipoInsercaoItem>{0}</TipoInsercaoItem>", xTipoInsercaoItem));
				sbConfig.Append("<ImpressaoAutomatica>" + (xImpressaoAutomatica ? "1" : "0") + "</ImpressaoAutomatica>");
				sbConfig.Append(string.Format("<MostrarMaisInfItem>{0}</MostrarMaisInfItem>", xMostrarMaisInfItem));
				sbConfig.Append("<BloquearEstoque>" + (xBloquearEstoque ? "1" : "0") + "</BloquearEstoque>");
				sbConfig.Append("<PermiteFinalizar>" + (xPermiteFinalizar ? "1" : "0") + "</PermiteFinalizar>");
				sbConfig.Append("<PermiteSelVendedor>" + (xPermiteSelVendedor ? "1" : "0") + "</PermiteSelVendedor>");
				sbConfig.Append("<TabelaPrecos>" + EscaparXml(xTabelaPrecos) + "</TabelaPrecos>");

				sbConfig.Append(string.Format("<VisualizacaoTelaPrincipalPreVenda>{0}</VisualizacaoTelaPrincipalPreVenda>", Converte.ToInt(xVisualizacaoTelaPrincipalPreVenda)));
				sbConfig.Append(string.Format("<ForcarComandaPreVenda>{0}</ForcarComandaPreVenda>", xForcarComanda ? 1 : 0));

				sbConfig.Append("<UtilizaDelivery>" + (xUtilizaDelivery ? "1" : "0") + "</UtilizaDelivery>");
				sbConfig.Append("<ApiDistancematrix>" + EscaparXml(xApiDistancematrix) + "</ApiDistancematrix>");
				sbConfig.Append("<UtilizarDistanceMatrix>" + (xUtilizarDistanceMatrix ? "1" : "0") + "</UtilizarDistanceMatrix>");
				sbConfig.Append("<PesquisaHistorico>" + (xPesquisaHistorico ? "1" : "0") + "</PesquisaHistorico>");
				sbConfig.Append("<ArredondaTaxaEntrega>" + (xArredondaTaxaEntrega ? "1" : "0") + "</ArredondaTaxaEntrega>");
				sbConfig.Append("<EnderecoOrigem>" + EscaparXml(xEnderecoOrigem) + "</EnderecoOrigem>");
				sbConfig.Append(string.Format("<ValorKM>{0}</ValorKM>", xValorKM));
				sbConfig.Append(string.Format("<DistanciaMaxima>{0}</DistanciaMaxima>", xDistanciaMaxima));
				sbConfig.Append("<HabilitaAcompanhamento>" + (xHabilitaAcompanhamento ? "1" : "0") + "</HabilitaAcompanhamento>");
				sbConfig.Append("<HabilitaAcompanhamentoPersonalizado>" + (xHabilitaAcompanhamentoPersonalizado ? "1" : "0") + "</HabilitaAcompanhamentoPersonalizado>");
				sbConfig.Append("<FormaPag>" + EscaparXml(xFormaPag) + "</FormaPag>");
				sbConfig.Append("<CodigoEntrega>" + EscaparXml(xCodEntrega) + "</CodigoEntrega>");
				sbConfig.Append("<CobrancaCouvertGarcon>" + (xCobrarCouvertGarcon ? "1" : "0") + "</CobrancaCouvertGarcon>");

				sbConfig.Append("<Setores>" + EscaparXml(xSetores) + "</Setores>");
				sbConfig.Append("<Processos>" + EscaparXml(xProcessos) + "</Processos>");
				sbConfig.Append(string.Format("<TamanhoSetor>{0}</TamanhoSetor>", xTamanhoSetor));
				sbConfig.Append(string.Format("<IntervaloSetor>{0}</IntervaloSetor>", xIntervaloSetor));

				// Written as True or False, the form the reader converts directly.
				sbConfig.Append(string.Format("<AbrirTecladoVirtual>{0}</AbrirTecladoVirtual>", xTecladoVirtual));

				sbConfig.Append("<EcommerceDocumento>" + EscaparXml(documentoEcommerce) + "</EcommerceDocumento>");
				sbConfig.Append("<EcommerceAtivo>" + (ecommerceAtivo ? "1" : "0") + "</EcommerceAtivo>");

				sbConfig.Append("<LoginRestaurante>" + EscaparXml(xLoginRestauranteIFood) + "</LoginRestaurante>");
				sbConfig.Append("<SenhaRestaurante>" + EscaparXml(xSenhaRestauranteIFood) + "</SenhaRestaurante>");

				sbConfig.Append("<CodigoProdutoGenerico>" + EscaparXml(xCodigoProdutoGenerico) + "</CodigoProdutoGenerico>");

				sbConfig.Append("<UtilizaIfood>" + (xUtilizaIfood ? "1" : "0") + "</UtilizaIfood>");

				sbConfig.Append("<AplicarDescontoSeMenor>" + (xAplicarDescontoSeMenor ? "1" : "0") + "</AplicarDescontoSeMenor>");

				//SiteMercado
				sbConfig.Append("<SiteMercadoClientId>" + EscaparXml(xSiteMercadoClienteId) + "</SiteMercadoClientId>");
				sbConfig.Append("<SiteMercadoClientSecret>" + EscaparXml(xSiteMercadoClienteSecret) + "</SiteMercadoClientSecret>");

				sbConfig.Append("<UtilizaSiteMercado>" + (xUtilizaSiteMercado ? "1" : "0") + "</UtilizaSiteMercado>");

				sbConfig.Append("<ProdServicoProprio>" + EscaparXml(xProdServicoProprio) + "</ProdServicoProprio>");
				sbConfig.Append("<ProdServicoOnline>" + EscaparXml(xProdServicoOnline) + "</ProdServicoOnline>");

				sbConfig.Append("<SiteMercadoDocumentoLoja>" + EscaparXml(xDocumentoSiteMercado) + "</SiteMercadoDocumentoLoja>");
				sbConfig.Append("<SiteMercadoIdLoja>" + EscaparXml(xIdLojaSiteMercado) + "</SiteMercadoIdLoja>");

				//MercNow
				sbConfig.Append("<MercNowToken>" + EscaparXml(xMercNowToken) + "</MercNowToken>");
				sbConfig.Append("<MerNowBrand>" + EscaparXml(xMercNowBrand) + "</MerNowBrand>");

				sbConfig.Append("<UtilizaMercNow>" + (xUtilizaMercNow ? "1" : "0") + "</UtilizaMercNow>");

				// OSUPER
				sbConfig.Append("<OsuperLojaId>" + (!osuperLojaId.HasValue ? "" : osuperLojaId.Value.ToString()) + "</OsuperLojaId>");

				sbConfig.Append("<UtilizaOSuper>" + (utilizaOSuper ? "1" : "0") + "</UtilizaOSuper>");
				sbConfig.Append("<OsuperApiDomain>" + EscaparXml(osuperApiDomain) + "</OsuperApiDomain>");
				sbConfig.Append("<OsuperIntegrationToken>" + EscaparXml(osuperIntegrationToken) + "</OsuperIntegrationToken>");

				sbConfig.Append("<UtilizaPido>" + (utilizaPido ? "1" : "0") + "</UtilizaPido>");
				sbConfig.Append("<PidoSenha>" + EscaparXml(pidoSenha) + "</PidoSenha>");
				sbConfig.Append("<PidoUsuario>" + EscaparXml(pidoUsuario) + "</PidoUsuario>");
				// There is no parameter for this flag. It comes from the current ECommerce object,
				// so that object must exist, or the call ends in the catch and returns false.
				sbConfig.Append("<UtilizaZeDelivery>" + (ECommerce.ZeDelivery.UtilizaECommerce ? "1" : "0") + "</UtilizaZeDelivery>");

				//Goo Go
				sbConfig.Append("<UtilizaGo2Go>" + (utilizaGo2Go ? "1" : "0") + "</UtilizaGo2Go>");
				// Keys for these integrations are wrapped in CDATA sections instead of being
				// escaped.
				sbConfig.Append("<ChaveGo2Go><![CDATA[" + chaveGo2Go + "]]></ChaveGo2Go>");

				//Cardaps
				sbConfig.Append("<UtilizaCardaps>" + (utilizaCardaps ? "1" : "0") + "</UtilizaCardaps>");
				sbConfig.Append("<ChaveCardaps><![CDATA[" + chaveCardaps + "]]></ChaveCardaps>");

				//Zomm
				sbConfig.Append("<UtilizaZomm>" + (utilizaZomm ? "1" : "0") + "</UtilizaZomm>");
				sbConfig.Append("<ChaveZomm><![CDATA[" + chaveZomm + "]]></ChaveZomm>");

				sbConfig.Append("<UtilizaNuvemShop>" + (utilizaNuvemShop ? "1" : "0") + "</UtilizaNuvemShop>");

				//DeliveryVip
				sbConfig.Append("<UtilizaDeliveryVip>" + (utilizaDeliveryVip ? "1" : "0") + "</UtilizaDeliveryVip>");
				sbConfig.Append("<ChaveDeliveryVip>" + EscaparXml(chaveDeliveryVip) + "</ChaveDeliveryVip>");

				// The enum is written as its integer value.
				sbConfig.Append(string.Format("<TIpoDeImportacao>{0}</TIpoDeImportacao>", Converte.ToInt(tipoImportacao)));

				sbConfig.Append("<ImpressaoPDFRazaoSocial>" + EscaparXml(xRazaoSocial) + "</ImpressaoPDFRazaoSocial>");
				sbConfig.Append("<ImpressaoPDFTelefone>" + EscaparXml(xTelefone) + "</ImpressaoPDFTelefone>");
				sbConfig.Append("<ImpressaoPDFEmailSite>" + EscaparXml(xEmailSite) + "</ImpressaoPDFEmailSite>");
				sbConfig.Append("<ImpressaoPDFEndereco>" + EscaparXml(xEndereco) + "</ImpressaoPDFEndereco>");
				sbConfig.Append(string.Format("<ImpressaoPDFOpcaoImpressao>{0}</ImpressaoPDFOpcaoImpressao>", xOpcaoImpressao));

				sbConfig.Append("<ZappLiveryUsuario>" + EscaparXml(xZappLiveryUsuario) + "</ZappLiveryUsuario>");
				sbConfig.Append("<ZappLiverySenha>" + EscaparXml(xZappLiverySenha) + "</ZappLiverySenha>");
				sbConfig.Append(string.Format("<ZappLiveryUtilizaZapLivery>{0}</ZappLiveryUtilizaZapLivery>", xUtilizaZappLivery));

				sbConfig.Append(string.Format("<ImpViaFechamentoComanda>{0}</ImpViaFechamentoComanda>", xImpViaFechamentoComanda));

				sbConfig.Append("<DDDPadrao>" + EscaparXml(xDDD) + "</DDDPadrao>");

				sbConfig.Append("<GestaoEmail>" + EscaparXml(email) + "</GestaoEmail>");
				sbConfig.Append("<GestaoSenha>" + EscaparXml(senha) + "</GestaoSenha>");

				sbConfig.Append("<LojaIntegradaChaveApi>" + EscaparXml(lojaIntegradaChaveApi) + "</LojaIntegradaChaveApi>");
				sbConfig.Append("<UtilizaLojaIntegrada>" + (utilizaLojaIntegrada ? "1" : "0") + "</UtilizaLojaIntegrada>");

				sbConfig.Append("<ClickMixUsuario><![CDATA[" + clickMixUsuario + "]]></ClickMixUsuario>");
				sbConfig.Append("<ClickMixUSenha><![CDATA[" + clickMixsenha + "]]></ClickMixUSenha>");
				sbConfig.Append("<UtilizaClickMix>" + (utilizaClickMix ? "1" : "0") + "</UtilizaClickMix>");

				sbConfig.Append("<utilizaIfoodV2>" + (utilizaIfoodV2 ? "1" : "0") + "</utilizaIfoodV2>");
				sbConfig.Append("<chaveIfoodV2>" + EscaparXml(chaveIfoodV2) + "</chaveIfoodV2>");

				sbConfig.Append("</Zenlenex_TerminalClient>");

				// The whole document goes out in one write, and then the writer is closed.
				stwConfig.Write(sbConfig.ToString());
				stwConfig.Close();

				return true;
			}
			catch { return false; }
		}

		/// <summary>
		/// SecurityElement.Escape replaces &lt;, &gt;, &amp;, double quote and apostrophe with XML
		/// entities. A null value returns null, which concatenates as empty text.
		/// </summary>
		private static string EscaparXml(string xValor)
		{
			return System.Security.SecurityElement.Escape(xValor);
		}

		/// <summary>
		/// Shows or updates the single loading window. Calls never wait for that window to close.
		/// </summary>
		public static void MostrarCarregando(string Mensagem, string Extensao, Window Owner = null, bool Forcar = false, Carregando.TpThread? Acao = null)
		{
			try
			{
				// When a window is already tracked, its text and options change through Alterar
				// and no thread is started.
				if (CarregandoAtual.Count > 0)
				{
					CarregandoAtual[0].Alterar(Mensagem, Extensao, Forcar, Acao);
				}
				else
				{
					// Otherwise the window is created on a new thread with its own dispatcher, so
					// it keeps rendering while the calling thread is busy.
					Thread xThreadCarregando = new Thread(() =>
					{
						try
						{
							Carregando xForm = new Carregando(Mensagem, Extensao, Forcar, Acao);
							// The window is registered only once its own thread runs, which is why
							// the caller sleeps briefly after Start.
							CarregandoAtual.Add(xForm);
							xForm.Show();

							if (Owner != null)
							{
								// Owner belongs to another thread, so Activate is queued on
								// Owner's dispatcher; this hands focus back to Owner after the
								// loading window appears.
								Owner.Dispatcher.BeginInvoke(new Action(() =>
								{
									Owner.Activate();
								}));
							}
							// Runs the message loop that keeps the window alive until that
							// dispatcher is shut down.
							System.Windows.Threading.Dispatcher.Run();

                        }
						catch { }
					});

					// Earlier loading threads, found by name in thsistema, are aborted before the
					// new one is registered.
					foreach (var item in thsistema.FindAll(x => x?.Name == "ThreadMostrarCarregando"))
					{
						try
						{
							item?.Abort();
						}
						catch { }
					}

					xThreadCarregando.Name = "ThreadMostrarCarregando";

					thsistema.Add(xThreadCarregando);

					// WPF windows need a single-threaded apartment.
					xThreadCarregando.SetApartmentState(ApartmentState.STA);
					xThreadCarregando.Start();
					// Gives the new thread time to create and register its window before control
					// returns to the caller.
					Thread.Sleep(200);
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Calls Fechar on each tracked window but keeps it in CarregandoAtual, so the next
		/// MostrarCarregando reuses it through Alterar instead of starting a thread.
		/// </summary>
		public static void OcultarCarregando()
		{
			try
			{
				if (CarregandoAtual.Count > 0)
				{
					foreach (Carregando xFormAtual in CarregandoAtual)
					{
						xFormAtual.Fechar();
					}
				}
			}
			catch { }
		}
		/// <summary>
		/// Shuts down each tracked loading window through Encerrar and drops it from the list, so
		/// the next MostrarCarregando starts a new thread.
		/// </summary>
		public static void FinalizarCarregando()
		{
			try
			{
				if (CarregandoAtual.Count > 0)
				{
					// Loops over a copy because windows are removed from CarregandoAtual inside
					// the loop, which would break an enumerator over the original list.
					List<Carregando> xLista = new List<Carregando>(CarregandoAtual);
					foreach (Carregando xFormAtual in xLista)
					{
						try
						{
							// A window is removed only when Encerrar succeeds; one that throws
							// stays tracked.
							xFormAtual.Encerrar();
							CarregandoAtual.Remove(xFormAtual);
						}
						catch { }
					}
				}
			}
			catch { }
		}
		/// <summary>
		/// Filled from the loading thread and read by callers on other threads.
		/// </summary>
		private static List<Carregando> CarregandoAtual = new List<Carregando>();

		/// <summary>
		/// Instance method. The results go to RetNumero and RetTexto of this object, and usuario
		/// receives the service's user when the call gets that far.
		/// </summary>
		public bool ValidarSenha(string xLogin, string xSenha, bool xPreencherClasse, out UsuarioTerminal usuario, bool IsFromBiometria = false)
		{
			// Outputs and result fields are reset first, so a refusal never carries over the
			// previous call's user or message.
			usuario = null;
			RetNumero = 0;
			RetTexto = string.Empty;

			int xRetorno = 0;
			string xSenhaRetorno = string.Empty;

			// Biometric logins skip the empty-field check and pass the credentials to the login
			// service unchecked.
			if (!IsFromBiometria)
			{
				if (xLogin == null)
				{
					xLogin = string.Empty;
				}
				if (xSenha == null)
				{
					xSenha = string.Empty;
				}

				// Null is treated as empty, so a missing login or password fails here with
				// RetNumero 1.
				if (xLogin.Length == 0 || xSenha.Length == 0)
				{
					RetNumero = 1;
					RetTexto = "Usuário ou Senha estão inválidos";
					return false;
				}
			}

			try
			{
				var xService = new clUsuario();
				// An exception from the service is reported as an unconfigured terminal instead of
				// being rethrown.
				usuario = xService.Login.LoginUsuario(xLogin, xSenha, out xSenhaRetorno, out xRetorno);
			}
			catch (Exception) //Erro no Login
			{
				RetNumero = 1;
				RetTexto = "Terminal Desconfigurado";
				return false;
			}

			// A service return code of 1 carries its own message in xSenhaRetorno, which becomes
			// RetTexto.
			if (xRetorno == 1) //Erro de Retorno de Login
			{
				RetTexto = xSenhaRetorno;
				RetNumero = 1;
				return false;
			}

			if (usuario == null) //Não retorn nada
			{
				RetNumero = 1;
				RetTexto = "Usuário ou Senha inválidos ou você não está cadastrado como Funcionário.";
				return false;
			}

			// Even a valid user is refused without the permission to open the terminal.
			if (!usuario.PermAbrirTerminal)
			{
				RetNumero = 1;
				RetTexto = "O Usuário não tem Permissão para abrir o Terminal";
				return false;

			}

			// Only when asked does the method copy the user's decimal places, permissions, login
			// name and id into the shared static state. Without the flag the check still succeeds,
			// and the only global effect is the integrations started below.
			if (xPreencherClasse)
			{
				try
				{
					CasasValor = usuario.CasasValor;
					CasasQtde = usuario.CasasQuantidade;
				}
				catch { }

				// Nullable permissions are applied only when present; otherwise the previous
				// user's value or the default stays.
				if (usuario.PermCancCupom != null)
				{
					permcanccupom = usuario.PermCancCupom.Value;
				}

				permcancitem = usuario.PermCancItem;

				// Maximum discount rounded to three places, the precision PermDescMaximo also
				// uses.
				permdescmaximo = Converte.ToDecimal(usuario.PermDescMaximo, 3);

				permtpdescitem = usuario.PermTpDescItem;

				if (usuario.PermAcrescItem != null)
				{
					permacrescitem = usuario.PermAcrescItem.Value;
				}

				Configuracoes.usuario = usuario.Usuario;
				UsuarioId = usuario.IdUsuario;
			}

			RetNumero = 0;
			RetTexto = "Usuário validado com Sucesso";

			// Integrations start on every successful validation. A failure there is only logged
			// and does not turn the result into false.
			try
			{
				FreteHelper.Registro_IniciaIntegracoes();
			}
			catch (Exception ex)
			{
				Log.SalvarLogDia($"{DateTime.Now}: Houve um erro ao tentar iniciar Configuração do Frete \n {ex.Message}");
			}

			return true;
		}

		/// <summary>
		/// Quick reachability probe: two-second timeouts, and the server counts as available only
		/// when RetornaStatusServico returns 1. Any exception, including an unreachable host or an
		/// address that cannot be built, gives false.
		/// </summary>
		public static bool VerificarServidor()
		{
			try
			{
				BasicHttpBinding xBind = new BasicHttpBinding();
				xBind.SendTimeout = new TimeSpan(0, 0, 2);
				xBind.ReceiveTimeout = new TimeSpan(0, 0, 2);
				xBind.MaxReceivedMessageSize = int.MaxValue;
				xBind.MaxBufferSize = int.MaxValue;

				EndpointAddress xAdress = new EndpointAddress(Configuracoes.TerminalServer);
				wsTerminalServer.TerminalClient xTerminalClient = new wsTerminalServer.TerminalClient(xBind, xAdress);

				xTerminalClient.ClientCredentials.Windows.AllowedImpersonationLevel = System.Security.Principal.TokenImpersonationLevel.Anonymous;

				if (xTerminalClient.RetornaStatusServico() == 1)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Uses the logged-in user's CasasValor, which its setter keeps at 2 or below.
		/// </summary>
		public static string RetornaValor(decimal xValor)
		{
			return RetornaValor(
				xValor,
				CasasValor
			);
		}

		public static string RetornaValor(decimal xValor, int xCasas)
		{
			// Fixed-point with xCasas places under the current culture; for example, 12.5 with 2
			// places prints R$ 12,50 under a Brazilian culture and R$ 12.50 under the invariant
			// one.
			return "R$ " + xValor.ToString("F" + xCasas.ToString());
		}

		public static string RetornaQuantidade(decimal xQtde)
		{
			// Rounded to three places by Converte.ToDecimal before the G0 formatting.
			return Converte.ToDecimal(xQtde, 3).ToString("G0");
		}

		/// <summary>
		/// Fades the control's opacity from its current value to 0 over xTempo milliseconds with a
		/// sine ease, then collapses it so it no longer takes layout space or input.
		/// </summary>
		public static void OcultarControle(FrameworkElement xControle, int xTempo = 500)
		{
			Storyboard sbTransition = new Storyboard();
			TimeSpan xDuration = new TimeSpan(0, 0, 0, 0, xTempo);

			DoubleAnimation xAnimation = new DoubleAnimation
			{
				From = xControle.Opacity,
				To = 0,
				Duration = new Duration(xDuration),
				EasingFunction = new SineEase
				{
					EasingMode = EasingMode.EaseInOut
				}
			};
			// The animation is resolved by the control's Name within its parent's scope, so the
			// control needs a registered Name and a FrameworkElement parent for Begin to find it.
			Storyboard.SetTargetName(xAnimation, xControle.Name);

			Storyboard.SetTargetProperty(xAnimation, new PropertyPath(FrameworkElement.OpacityProperty));
			sbTransition.Children.Add(xAnimation);
			// Collapsing waits for the storyboard to finish, so the fade stays visible.
			sbTransition.Completed += (o, s) =>
			{
				xControle.Visibility = Visibility.Collapsed;
			};
			sbTransition.Begin(xControle.Parent as FrameworkElement);
		}

		public static void MostrarControle(FrameworkElement xControle, int xTempo = 500)
		{
			// Made visible before animating so the fade-in can be seen. Unlike the hide path,
			// nothing runs on completion, and the animation keeps holding the opacity at 1
			// afterwards.
			xControle.Visibility = Visibility.Visible;

			Storyboard sbTransition = new Storyboard();
			TimeSpan xDuration = new TimeSpan(0, 0, 0, 0, xTempo);

			DoubleAnimation xAnimation = new DoubleAnimation
			{
				From = xControle.Opacity,
				To = 1,
				Duration = new Duration(xDuration),
				EasingFunction = new SineEase
				{
					EasingMode = EasingMode.EaseInOut
				}
			};
			Storyboard.SetTargetName(xAnimation, xControle.Name);

			Storyboard.SetTargetProperty(xAnimation, new PropertyPath(FrameworkElement.OpacityProperty));
			sbTransition.Children.Add(xAnimation);
			sbTransition.Begin(xControle.Parent as FrameworkElement);
		}

		#region Controles

		/// <summary>
		/// Applies one key press to the current text and returns the new text.
		/// </summary>
		public static string RetornaStringControle(string xConteudo_Atual, KeyEventArgs xEvTecla, bool xSomenteNumeros = false, bool xNegativo = false)
		{
			Key key = xEvTecla.Key;
			try
			{
				string xConteudo_Atual_Local = xConteudo_Atual;
				// Backspace drops the last character. Tab, System, Caps Lock, both Shift keys and
				// Oem3 leave the text unchanged, and every other key is converted to the character
				// it produces on the current keyboard layout.
				if (key == Key.Back)
				{
					if (xConteudo_Atual_Local.Length > 0)
					{
						xConteudo_Atual_Local = xConteudo_Atual_Local.Substring(0, xConteudo_Atual_Local.Length - 1);
						return xConteudo_Atual_Local;
					}
					else
					{
						return xConteudo_Atual_Local;
					}
				}
				else if (key == Key.Tab)
				{
					return xConteudo_Atual_Local;
				}
				else if (key == Key.System)
				{
					return xConteudo_Atual_Local;
				}
				else if (key == Key.Capital)
				{
					return xConteudo_Atual_Local;
				}
				else if (key == Key.LeftShift || key == Key.RightShift)
				{
					return xConteudo_Atual_Local;
				}
				else if (key == Key.Oem3)
				{
					return xConteudo_Atual_Local;
				}
				else
				{
					string xValor_Digitado = GetCharFromKey(key).ToString();
					// GetCharFromKey returns a space when the key produces no character, so a
					// space is added only for the space bar itself; arrows or function keys change
					// nothing.
					if (xValor_Digitado.Equals(" ") && key != Key.Space)
					{
						return xConteudo_Atual_Local;
					}
					if (xSomenteNumeros)
					{
						// With xNegativo set, a minus toggles the sign: it removes every minus
						// when one is present, otherwise puts one in front, and adds no character.
						if (xNegativo && xValor_Digitado == "-")
						{
							if (xConteudo_Atual_Local.Contains("-"))
							{
								xConteudo_Atual_Local = xConteudo_Atual_Local.Replace("-", "");
							}
							else
							{
								xConteudo_Atual_Local = "-" + xConteudo_Atual_Local;
							}
							xValor_Digitado = "";
						}
						if (xValor_Digitado != "")
						{
							// In numeric mode a character is kept only when Convert.ToInt16
							// accepts it, so digits pass and letters, commas or dots are dropped.
							try
							{
								xValor_Digitado = Convert.ToInt16(xValor_Digitado).ToString();
							}
							catch
							{
								xValor_Digitado = string.Empty;
							}
						}
					}
					xConteudo_Atual_Local += xValor_Digitado;
					return xConteudo_Atual_Local;
				}
			}
			catch
			{
				// Any exception returns the input unchanged.
				return xConteudo_Atual;
			}
		}

		public static char GetCharFromKey(Key key)
		{
			char ch = ' ';
			// Translates the WPF key to a Win32 virtual key and takes a snapshot of the whole
			// keyboard state so Shift and Caps Lock are honoured. It then maps the key to a scan
			// code and asks ToUnicode for the text.
			int num = KeyInterop.VirtualKeyFromKey(key);
			byte[] array = new byte[256];
			GetKeyboardState(array);
			uint uCode = MapVirtualKey((uint)num, MapType.MAPVK_VK_TO_VSC);
			StringBuilder stringBuilder = new StringBuilder(2);
			// ToUnicode returns how many characters it wrote. A count of 1, or a larger positive
			// count, yields the first character; 0 (no character) and -1 (a dead key) leave the
			// default space, which callers treat as nothing typed.
			switch (ToUnicode((uint)num, uCode, array, stringBuilder, stringBuilder.Capacity, 0u))
			{
				case 1:
					ch = stringBuilder[0];
					break;
				case 0:
					break;
				case -1:
					break;
				default:
					ch = stringBuilder[0];
					break;
			}
			return ch;
		}

		[DllImport("user32.dll")]
		public static extern int ToUnicode(uint wVirtKey, uint wScanCode, byte[] lpKeyState, [Out][MarshalAs(UnmanagedType.LPWStr)] StringBuilder pwszBuff, int cchBuff, uint wFlags);

		[DllImport("user32.dll")]
		public static extern bool GetKeyboardState(byte[] lpKeyState);

		[DllImport("user32.dll")]
		public static extern uint MapVirtualKey(uint uCode, MapType uMapType);

		/// <summary>
		/// Translation modes for MapVirtualKey; GetCharFromKey uses only the
		/// virtual-key-to-scan-code mode.
		/// </summary>
		public enum MapType : uint
		{
			MAPVK_VK_TO_VSC = 0x0,
			MAPVK_VSC_TO_VK = 0x1,
			MAPVK_VK_TO_CHAR = 0x2,
			MAPVK_VSC_TO_VK_EX = 0x3,
		}

		/// <summary>
		/// Starts the touch keyboard from its fixed path, but only when the AbrirTecladoVirtual
		/// file setting enabled TecladoVirtual. A new process start is requested on every call.
		/// </summary>
		public static void onAbrirTecladoVirtual(object sender, RoutedEventArgs e)
		{
			if (TecladoVirtual)
			{
				System.Diagnostics.Process.Start(@"C:\Program Files\Common Files\Microsoft Shared\ink\TabTip.exe");
			}
		}

		public static decimal? RetornaQtdeBalanca(out bool xCancelou)
		{
			// Loops until the scale returns a positive weight with no error flag, or the operator
			// gives up. The result is null with xCancelou true when the operator answers Não or
			// when any exception occurs.
			decimal? xReturn = null;
			xCancelou = false;
			do
			{
				try
				{
					// The loading window is shown around the blocking read and hidden before any
					// prompt.
					MostrarCarregando("Lendo Balança", "Aguarde enquanto realizamos a Leitura da Balança. Este procedimento pode demorar até 15 Segundos");
					xReturn = clDispositivos.Balanca.PegarPeso();
					OcultarCarregando();

					if (clDispositivos.Balanca.RetNumero == 1 || xReturn <= 0)
					{
						// The buttons are Sim then Não with Sim as default; any answer other than
						// Não repeats the read.
						string Resp = Configuracoes.MostrarMensagem("Leitura da Balança", "Não foi possível realizar a Leitura da Balança. Deseja tentar mais uma Vez?", Mensagem.TpMensagem.Pergunta, new string[] { "Sim", "Não" }, "Sim");
						if (Resp == "Não")
						{
							xCancelou = true;
							xReturn = null;
							break;
						}
					}

					if (xReturn != null && xReturn > 0 && clDispositivos.Balanca.RetNumero == 0)
					{
						break;
					}
				}
				catch
				{
					xCancelou = true;
					xReturn = null;
					break;
				}
			} while (true);

			return xReturn;
		}

		public static string FormatarTelefone(string xTel)
		{
			string xRetTel = string.Empty;

			// The mask depends on the digit count. With 8 or 9 digits the default area code is
			// added: 12345678 with DDD 11 becomes (11) 1234-5678, and 912345678 becomes (11)
			// 91234-5678. With 10 or 11 digits the code is already included: 1123456789 gives (11)
			// 2345-6789, and 11912345678 gives (11) 91234-5678. Other lengths come back as given.
			switch (xTel.Length)
			{
				case 8:
					xRetTel = "(" + FormatDDD() + ") " + xTel.Insert(4, "-");
					break;
				case 9:
					xRetTel = "(" + FormatDDD() + ") " + xTel.Insert(5, "-");
					break;
				case 10:
					xRetTel = xTel.Insert(0, "(").Insert(3, ") ").Insert(9, "-");
					break;
				case 11:
					xRetTel = xTel.Insert(0, "(").Insert(3, ") ").Insert(10, "-");
					break;
				default:
					xRetTel = xTel;
					break;
			}

			return xRetTel;
		}
		private static string FormatDDD()
		{
			// Strips leading zeros from the configured area code, so 011 becomes 11 and an
			// all-zero code becomes empty; an empty code stays empty.
			string ddd = DDDPadrao;

			if (ddd.Length > 0)
			{
				var elementsDDD = ddd.ToCharArray();

				while (elementsDDD.Length > 0 && elementsDDD[0] == '0')
				{
					ddd = ddd.Remove(0, 1);
					elementsDDD = ddd.ToCharArray();
				}
			}

			return ddd;
		}

		public static string FormatarCodigoLocalizar(string xCodigo, int xIdTabPreco)
		{
			// Servers at or below the version threshold, including 0 before server settings load,
			// receive the bare code. Newer ones get the price table id in front when one is given:
			// table 3 and code 789 give 3|789.
			if (Configuracoes.VersaoTerminalServer <= 40000068)
			{
				return xCodigo;
			}
			else
			{
				if (xIdTabPreco > 0)
				{
					return xIdTabPreco.ToString() + "|" + xCodigo;
				}
				else
				{
					return xCodigo;
				}
			}
		}

		public static (string, string) RetornaTagTextoControleDecimal(string xTagAtual, KeyEventArgs xEvTecla, int xCasas)
		{
			// The tag keeps the raw digits typed so far; numeric mode is on, and minus handling is
			// off. The text shown is derived from the tag.
			xTagAtual = Configuracoes.RetornaStringControle(xTagAtual, xEvTecla, true);

			// A tag equal to the numeric-string form of zero with xCasas places is cleared, so
			// zeros alone do not pile up at the front.
			if (xTagAtual == Converte.ToNumericString(Converte.CDecimal(0, 10).ToString("F" + xCasas.ToString())))
			{
				xTagAtual = string.Empty;
			}

			string xTextoRetorno = Configuracoes.RetornaStringTextoDecimal(xTagAtual, xCasas);

			return (xTagAtual, xTextoRetorno);
		}

		public static string RetornaStringTextoDecimal(string xTextoOriginal, int xCasas)
		{
			// Text no longer than xCasas is returned as typed, such as 5 or 12 with two places.
			// Longer text is converted and divided by 10 to the power xCasas, so 125 becomes 1.25,
			// with the current culture's separator. With zero places the substring keeps the whole
			// text.
			if (xTextoOriginal.Length > xCasas)
			{
				if (xCasas > 0)
				{
					xTextoOriginal = (Converte.ToDecimal(xTextoOriginal, xCasas) / Converte.ToDecimal(Math.Pow(10, xCasas), 0)).ToString("F" + xCasas);
				}
				else
				{
					xTextoOriginal = xTextoOriginal.Substring(0, xTextoOriginal.Length - xCasas);
				}
			}

			return xTextoOriginal;
		}

		#endregion

		/// <summary>
		/// Looks for the picture in the Produtos folder under the application directory, trying
		/// .png, then .jpg, then .jpeg, and returns the first that exists. An empty code, no
		/// matching file or any load error gives null.
		/// </summary>
		public static BitmapImage RetornaFotoProduto(string xCodigo)
		{
			try
			{
				if (string.IsNullOrEmpty(xCodigo))
				{
					return null;
				}

				if (System.IO.File.Exists(Path.Combine(Zenlenex_Framework.Util.Funcoes.CurrentDirectory, "Produtos", xCodigo + ".png")))
				{
					return new BitmapImage(new System.Uri(System.IO.Path.Combine(Zenlenex_Framework.Util.Funcoes.CurrentDirectory, "Produtos", xCodigo + ".png")));
				}

				if (System.IO.File.Exists(Path.Combine(Zenlenex_Framework.Util.Funcoes.CurrentDirectory, "Produtos", xCodigo + ".jpg")))
				{
					return new BitmapImage(new System.Uri(System.IO.Path.Combine(Zenlenex_Framework.Util.Funcoes.CurrentDirectory, "Produtos", xCodigo + ".jpg")));
				}

				if (System.IO.File.Exists(Path.Combine(Zenlenex_Framework.Util.Funcoes.CurrentDirectory, "Produtos", xCodigo + ".jpeg")))
				{
					return new BitmapImage(new System.Uri(System.IO.Path.Combine(Zenlenex_Framework.Util.Funcoes.CurrentDirectory, "Produtos", xCodigo + ".jpeg")));
				}

				return null;
			}
			catch
			{
				return null;
			}
		}
		#endregion
	}
}
