/*
 * Collects a customer's document, name, address, phone and state registration, either typed in or
 * filled from an order fetched from the terminal server, and hands the result to whoever handles
 * OnFluxoFinalizado. Registro_LocalizarPedido and Registro_LocalizarCep each build a new
 * BasicHttpBinding client for Configuracoes.TerminalServer and copy the reply into the text boxes.
 * Registro_AtualizarDados checks the phone and document and then raises the event with success
 * true, while Sair and Escape raise it with false and empty fields. Enter and Tab move focus,
 * Escape exits and F1 confirms, and the IE field is editable only while the document has 14
 * alphanumeric characters.
 */
using TelriZo.TerminalClient.Wpf.Code;
using TelriZo.TerminalClient.Wpf.Style;
using TelriZo.TerminalClient.Wpf.wsTerminalServer;
using System;
using System.Security.Principal;
using System.ServiceModel;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static TelriZo.TerminalClient.Wpf.Code.Configuracoes;
using Zenlenex_Framework.Util;

namespace TelriZo.TerminalClient.Wpf.Controls
{
	/// <summary>
	/// Interação lógica para InformacoesClientes.xaml
	/// </summary>
	public partial class InformacoesClientes : UserControl
	{
		/// <summary>
		/// Signature of the result event. On cancel xSucesso is false, every string is empty and
		/// cMun is 0; xSeguirFluxo always carries the current SeguirFluxo value back to the
		/// listener.
		/// </summary>
		public delegate void Registro_FluxoFinalizado(bool xSucesso, string xDoc, string xNome, string xLgr, string xNro,
			string xCpl, string xBairro, string xMun, int cMun, string xUf, string xCep, string xTelefone, string xInfAdicInicial, string xReferencia, string xIe, Boolean xSeguirFluxo);

		public event Registro_FluxoFinalizado OnFluxoFinalizado;

		/// <summary>
		/// Reset to false at the start of each order lookup and set to true only when the loaded
		/// order has its own document or phone.
		/// </summary>
		bool xPossuiCliente = false;

        /// <summary>
        /// Must be set before Registro_LocalizarPedido, which sends it to the server and shows it
        /// as "Pedido N" in TxtCliente.
        /// </summary>
        public int IdPedido { get; set; }
        /// <summary>
        /// Passed back unchanged as the last argument of OnFluxoFinalizado, both on confirm and on
        /// exit.
        /// </summary>
        public bool SeguirFluxo { get; set; }

		/// <summary>
		/// Puts the form back to an empty customer. The state defaults to "SP", and a city Tag of 0
		/// means no city code.
		/// </summary>
		public void Registro_Limpar()
		{
			this.TxtDoc.Text = string.Empty;
			this.TxtRazao.Text = string.Empty;
			this.TxtCEP.Text = string.Empty;

			// Quando a consulta for por pedido, a tela é preenchida ao exibi-la.
			this.TxtCliente.Text = string.Empty;  // Pedido

			this.TxtEndereco.Text = string.Empty;
			this.TxtNumero.Text = string.Empty;
			this.TxtComplemento.Text = string.Empty;
			this.TxtBairro.Text = string.Empty;
			this.TxtMunicipio.Text = string.Empty;
			this.TxtMunicipio.Tag = 0;

			this.CmbUF.Text = "SP";

			this.TxtTelefone.Text = string.Empty;

			this.TxtInfAdic.Text = string.Empty;
			this.TxtInfAdic.Tag = string.Empty;
			this.TxtIE.Text = string.Empty;
			
			// Runs after the document is cleared, so the IE field turns read-only with the gray
			// brushes.
			Registro_AtualizarEdicaoIe();

			// Gambiarra para não pegar a letra digitada no teclado no inicio do Cliente!!!
			Thread thread = new Thread(() =>
			{
				Thread.Sleep(100);
				this.Dispatcher.BeginInvoke((Action)(() =>
				{
					this.TxtRazao.Focus();
				}));
			});
			thread.Start();
		}

		/// <summary>
		/// Loads the order IdPedido into the form. A non-empty xDocumento or xTelefone replaces the
		/// document or phone stored in the order.
		/// </summary>
		public void Registro_LocalizarPedido(String xDocumento, String xTelefone)
		{
			this.xPossuiCliente = false;

			// Timeouts of one hour and int.MaxValue message and buffer limits keep large tables
			// and slow replies from failing on the default limits.
			BasicHttpBinding _basicHttpBinding = new BasicHttpBinding();
			_basicHttpBinding.SendTimeout = new TimeSpan(1, 0, 0);
			_basicHttpBinding.ReceiveTimeout = new TimeSpan(1, 0, 0);
			_basicHttpBinding.MaxReceivedMessageSize = int.MaxValue;
			_basicHttpBinding.MaxBufferSize = int.MaxValue;

			EndpointAddress _endpointAddress = new EndpointAddress(Code.Configuracoes.TerminalServer);
			wsTerminalServer.TerminalClient _terminalClient = new wsTerminalServer.TerminalClient(_basicHttpBinding, _endpointAddress);
			_terminalClient.ClientCredentials.Windows.AllowedImpersonationLevel = TokenImpersonationLevel.Anonymous;

			var xMensagemErro = string.Empty;
			int iErro;
			try
			{
				// An iErro of 1 means the server reported a failure and put the text in
				// xMensagemErro.
				var dtb = _terminalClient.LocalizarPedidoTable(out xMensagemErro,out iErro,Code.Configuracoes.Usuario,this.IdPedido);

				if (iErro == 1)
				{
	                MostrarMensagem("Consulta Pedido", "Erro na consulta do Pedido: " + xMensagemErro, Mensagem.TpMensagem.Alerta, new string[] { "OK" });
					return;
				}

				// A null or empty table counts as not found. Otherwise only the first row is read.
				if (dtb == null || dtb.Rows.Count == 0)
				{
	                MostrarMensagem("Consulta Pedido", "Pedido não encontrado" , Mensagem.TpMensagem.Alerta, new string[] { "OK" });
					return;
				}

                this.TxtCliente.Text = "Pedido " + this.IdPedido.ToString();
                this.TxtRazao.Text = Converte.CString(dtb.Rows[0]["ped_xNomeCliente"]);

               // For example, with xDocumento empty the order's ped_docCliente is used, and a
               // blank result leaves TxtDoc empty instead of formatting it.
               string doc = String.IsNullOrEmpty(xDocumento) ? Converte.CString(dtb.Rows[0]["ped_docCliente"]) : xDocumento;
                this.TxtDoc.Text = string.IsNullOrWhiteSpace(doc) ?
                    string.Empty : Funcoes.FormataDocumento(doc);

                this.TxtTelefone.Text = String.IsNullOrEmpty(xTelefone) ? Converte.CString(dtb.Rows[0]["ped_tel"]) : xTelefone;
                // Called directly with null arguments to apply the same phone formatting that
                // leaving the field would.
                this.TxtTelefone_LostFocus(null, null);

                // The CEP is read as an integer, so leading zeros come back through the format:
                // 1310100 gives "01310-100", and a missing value (0) gives "00000-000".
                this.TxtCEP.Text = Converte.CInt(dtb.Rows[0]["ped_cep"]).ToString("00000'-'000");
                this.TxtEndereco.Text = Converte.CString(dtb.Rows[0]["ped_xLgr"]);
                this.TxtNumero.Text = Converte.CString(dtb.Rows[0]["ped_nro"]);
                this.TxtComplemento.Text = Converte.CString(dtb.Rows[0]["ped_xCpl"]);
                this.TxtReferencia.Text = Converte.CString(dtb.Rows[0]["ped_referencia"]);
                this.TxtBairro.Text = Converte.CString(dtb.Rows[0]["ped_xBairro"]);
                
                this.TxtMunicipio.Tag = Converte.CInt(dtb.Rows[0]["ped_cMun"]);
                this.TxtMunicipio.Text = Converte.CString(dtb.Rows[0]["ped_xMun"]);
                
                this.CmbUF.Text = Converte.CString(dtb.Rows[0]["ped_uf"]);

                // The ped_ie column is optional. When it is absent TxtIE keeps whatever it held.
                if (dtb.Columns.Contains("ped_ie"))
                {
                    this.TxtIE.Text = Converte.CString(dtb.Rows[0]["ped_ie"]);
                }
                // Must follow the document assignment. If the document is not 14 characters, this
                // clears the IE that was just loaded.
                Registro_AtualizarEdicaoIe();

                // Looks at the order's own columns, not at the xDocumento or xTelefone overrides.
                if ((Converte.CString(dtb.Rows[0]["ped_docCliente"]).Length > 0) ||
                    (Converte.CString(dtb.Rows[0]["ped_tel"]).Length > 0))
                {
                    this.xPossuiCliente = true;
                }

                string infAdic = Converte.CString(dtb.Rows[0]["ped_infAdic"]);
                // The stored text may hold a null character. For "abc\0xyz", Text gets "abc" and
                // Tag gets "\0xyz", separator included, and Registro_AtualizarDados joins Text and
                // Tag back into the original string.
                if (infAdic.IndexOf('\0') > -1)
                {
                    this.TxtInfAdic.Text = infAdic.Substring(0, infAdic.IndexOf('\0') > -1 ? infAdic.IndexOf('\0') : infAdic.Length);
                    this.TxtInfAdic.Tag = infAdic.Substring(infAdic.IndexOf('\0') > -1 ? infAdic.IndexOf('\0') : infAdic.Length - 1);
                }
                else
                {
                    this.TxtInfAdic.Text = infAdic;
                    this.TxtInfAdic.Tag = string.Empty;
                }

                // The same delayed focus as in Registro_Limpar.
                Thread thread = new Thread(() =>
                    {
                        Thread.Sleep(100);
                        this.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            this.TxtRazao.Focus();
                        }));
                    });
                thread.Start();
			}
			catch (Exception exc)
			{
                // Any exception, whether network or a missing column, ends in an alert. Fields
                // already filled before the failure keep their new values.
                MostrarMensagem("Consulta Pedido", "Erro na consulta do Pedido: " + exc.Message, Mensagem.TpMensagem.Alerta, new string[] { "OK" });
				return;
			}
		}

		/// <summary>
		/// Asks the server for the address of the typed CEP. The hyphen is stripped first, so
		/// "01310-100" is sent as "01310100".
		/// </summary>
		private void Registro_LocalizarCep()
		{
			BasicHttpBinding _basicHttpBinding = new BasicHttpBinding();
			_basicHttpBinding.SendTimeout = new TimeSpan(1, 0, 0);
			_basicHttpBinding.ReceiveTimeout = new TimeSpan(1, 0, 0);
			_basicHttpBinding.MaxReceivedMessageSize = int.MaxValue;
			_basicHttpBinding.MaxBufferSize = int.MaxValue;

			EndpointAddress _endpointAddress = new EndpointAddress(Code.Configuracoes.TerminalServer);
			wsTerminalServer.TerminalClient _terminalClient = new wsTerminalServer.TerminalClient(_basicHttpBinding, _endpointAddress);
			_terminalClient.ClientCredentials.Windows.AllowedImpersonationLevel = TokenImpersonationLevel.Anonymous;

			var xEndereco = string.Empty;
			var xBairro = string.Empty;
			var xCidade = string.Empty;
			var xUF = string.Empty;
			var xMensagemErro = string.Empty;
			int iCodCidade, iResultado;
			int iErro;

			bool xStatus;
			try
			{
				xStatus = _terminalClient.LocalizarCep(out xEndereco, out xBairro, out xCidade, out xUF, out iCodCidade,
					out iResultado, out iErro, out xMensagemErro, this.TxtCEP.Text.Replace("-", ""));
			}
			catch (Exception exc)
			{
                // After the failure message, focus goes to the street field so the address can be
                // typed by hand.
                MostrarMensagem("Consulta CEP", "Erro na consulta do CEP: " + exc.Message, Mensagem.TpMensagem.Alerta, new string[] { "OK" });
                this.TxtEndereco.Focus();
				return;
			}

			// Either a false return or iErro 1 counts as failure. Nothing is copied into the form
			// in that case.
			if (!xStatus || iErro == 1)
			{
                MostrarMensagem("Consulta CEP", "Erro na consulta do CEP: " + xMensagemErro, Mensagem.TpMensagem.Alerta, new string[] { "OK" });
                this.TxtEndereco.Focus();
				return;
			}

			// The city code lives in the Tag and is read back with Converte.CInt when the form is
			// confirmed.
			this.TxtMunicipio.Tag = iCodCidade;

            this.TxtEndereco.Text = xEndereco;
            this.TxtBairro.Text = xBairro;
            this.TxtMunicipio.Text = xCidade;
			this.CmbUF.Text = xUF;
			
			// Street, district, city and state are already filled, so the cursor goes straight to
			// the house number.
			this.TxtNumero.Focus();
		}

		/// <summary>
		/// Checks the fields in order: phone format, then document validity, then that at least one
		/// contact exists when delivery is on. The first failure shows a message, focuses the field
		/// and stops without raising the event.
		/// </summary>
		private void Registro_AtualizarDados()
		{
			// Expects the formatted form, for example "(11) 91234-5678". Area codes containing 0
			// are rejected because each digit must be 1-9.
			var regexTelefone = new Regex(@"^\([1-9]{2}\) [0-9]{4,5}\-[0-9]{4}$");

			if (!string.IsNullOrWhiteSpace(this.TxtTelefone.Text) && !regexTelefone.IsMatch(this.TxtTelefone.Text))
			{
                MostrarMensagem("Alterar Cliente", "O Telefone informado é Inválido", Mensagem.TpMensagem.Alerta, new string[] { "OK" });
				this.TxtTelefone.Focus();
				return;
			}

            // Computed from the alphanumeric text only. An empty document passes the next check
            // but counts as not valid for the required-contact check.
            var documentoValido = Funcoes.ValidaDocumento(Converte.ToAlphaNumericString(this.TxtDoc.Text));

			if (!string.IsNullOrWhiteSpace(this.TxtDoc.Text) && !documentoValido)
			{
                MostrarMensagem("Alterar Cliente", "O Documento informado é Inválido", Mensagem.TpMensagem.Alerta, new string[] { "OK" });
				this.TxtDoc.Focus();
				return;
			}

			// With Configuracoes.UtilizarDelivery on, a blank phone together with a missing or
			// invalid document blocks the update.
			if (string.IsNullOrWhiteSpace(this.TxtTelefone.Text) && !documentoValido && Code.Configuracoes.UtilizarDelivery)
			{
                MostrarMensagem("Alterar Cliente", "O Telefone ou Documento do Cliente é obrigatório", Mensagem.TpMensagem.Alerta, new string[] { "OK" });
				this.TxtDoc.Focus();
				return;
			}

            // Without a subscriber nothing happens. The document goes out alphanumeric only, CEP,
            // phone and IE as digits only, and the extra info as Text plus the Tag that holds the
            // part after the null character.
            if (OnFluxoFinalizado != null)
            {
                OnFluxoFinalizado(true, Converte.ToAlphaNumericString(this.TxtDoc.Text), Converte.CString(this.TxtRazao.Text),
                    Converte.CString(this.TxtEndereco.Text), Converte.CString(this.TxtNumero.Text), Converte.CString(this.TxtComplemento.Text),
                    Converte.CString(this.TxtBairro.Text), Converte.CString(this.TxtMunicipio.Text), Converte.CInt(this.TxtMunicipio.Tag),
                    Converte.CString(this.CmbUF.Text), Converte.CStringNumeros(this.TxtCEP.Text), Converte.CStringNumeros(this.TxtTelefone.Text),
                    Converte.CString(this.TxtInfAdic.Text) + Converte.CString(this.TxtInfAdic.Tag), Converte.CString(this.TxtReferencia.Text),
                    Converte.CStringNumeros(this.TxtIE.Text), this.SeguirFluxo);
            }
		}

		/// <summary>
		/// Moves focus to the next element in tab order and marks the key handled only when the
		/// move succeeded.
		/// </summary>
		private void MoveToNextUIElement(KeyEventArgs e)
		{
			TraversalRequest request = new TraversalRequest(FocusNavigationDirection.Next);
			UIElement elementWithFocus = Keyboard.FocusedElement as UIElement;
			if (elementWithFocus != null)
			{
				if (elementWithFocus.MoveFocus(request) == true)
					e.Handled = true;
			}
		}

		/// <summary>
		/// Same as MoveToNextUIElement but moves toward the previous element, for Shift+Tab.
		/// </summary>
		private void MoveToPreviousUIElement(KeyEventArgs e)
		{
			TraversalRequest request = new TraversalRequest(FocusNavigationDirection.Previous);
			UIElement elementWithFocus = Keyboard.FocusedElement as UIElement;
			if (elementWithFocus != null)
			{
				if (elementWithFocus.MoveFocus(request) == true)
					e.Handled = true;
			}
		}

		/// <summary>
		/// Applies the terminal colors, then sets the IE state for an empty document, which is
		/// read-only.
		/// </summary>
		public InformacoesClientes()
		{
			InitializeComponent();

			Code.Configuracoes.Cor_Terminal.InicializarCores(this);
			this.ImgBusca.Loaded += Code.Configuracoes.Cor_Terminal.ImageTerciaria_Loaded;

			Registro_AtualizarEdicaoIe();

			#region Adiciona as UF's
			// The blank first entry allows no state. "EX" is added after the 27 state codes.
			this.CmbUF.Items.Add("");
			this.CmbUF.Items.Add("AC");
			this.CmbUF.Items.Add("AL");
			this.CmbUF.Items.Add("AM");
			this.CmbUF.Items.Add("AP");
			this.CmbUF.Items.Add("BA");
			this.CmbUF.Items.Add("CE");
			this.CmbUF.Items.Add("DF");
			this.CmbUF.Items.Add("ES");
			this.CmbUF.Items.Add("GO");
			this.CmbUF.Items.Add("MA");
			this.CmbUF.Items.Add("MG");
			this.CmbUF.Items.Add("MS");
			this.CmbUF.Items.Add("MT");
			this.CmbUF.Items.Add("PA");
			this.CmbUF.Items.Add("PB");
			this.CmbUF.Items.Add("PE");
			this.CmbUF.Items.Add("PI");
			this.CmbUF.Items.Add("PR");
			this.CmbUF.Items.Add("RJ");
			this.CmbUF.Items.Add("RN");
			this.CmbUF.Items.Add("RO");
			this.CmbUF.Items.Add("RR");
			this.CmbUF.Items.Add("RS");
			this.CmbUF.Items.Add("SC");
			this.CmbUF.Items.Add("SE");
			this.CmbUF.Items.Add("SP");
			this.CmbUF.Items.Add("TO");
			this.CmbUF.Items.Add("EX");
			#endregion
		}

		#region Eventos Controles

		private void BtnPesquisar_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			Registro_LocalizarCep();
		}

		private void BtnAtualizar_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			Registro_AtualizarDados();
		}

		/// <summary>
		/// Cancel path: reports failure with empty fields and city code 0.
		/// </summary>
		private void BtnSair_Click(object sender, System.Windows.RoutedEventArgs e)
		{
            if (OnFluxoFinalizado != null)
            {
                OnFluxoFinalizado(false, "", "", "", "", "", "", "", 0, "", "", "", "", "", "", this.SeguirFluxo);
            }
		}

		#endregion

		#region Controles

		/// <summary>
		/// Shortcuts for the whole control. Enter only moves focus, while saving is on F1.
		/// </summary>
		private void UserControl_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			switch (e.Key)
			{
				case Key.Return:
					e.Handled = true;
					MoveToNextUIElement(e);
					break;
				case Key.Escape:
					e.Handled = true;
					BtnSair_Click(null, null);
					break;
				case Key.F1:
					e.Handled = true;
					BtnAtualizar_Click(null, null);
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Every key is marked handled up front, so the TextBox never inserts text itself and the
		/// CEP is built by hand below. Escape and F1 behave as elsewhere, and Enter looks up the
		/// CEP.
		/// </summary>
		private void TxtCEP_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
            e.Handled = true;

			switch (e.Key)
			{
				case Key.Return:
					Registro_LocalizarCep();
					break;
				case Key.Escape:
					e.Handled = true;
					BtnSair_Click(null, null);
					break;
				case Key.F1:
					e.Handled = true;
					BtnAtualizar_Click(null, null);
					break;
				case Key.Tab:
					if ((e.KeyboardDevice.IsKeyDown(Key.LeftShift) == true) || (e.KeyboardDevice.IsKeyDown(Key.RightShift) == true))
						MoveToPreviousUIElement(e);
					else
						MoveToNextUIElement(e);
					break;
				default:
                    // Adds the hyphen when five characters are present. Typing 0,1,3,1,0 then 1
                    // gives "01310-1". At nine characters, as in "01310-100", further keys are
                    // dropped.
                    if (this.TxtCEP.Text.Length == 5)
                    {
                        if (this.TxtCEP.Text.Contains("-") == false)
                        {
                            this.TxtCEP.Text = this.TxtCEP.Text + "-";
                        }
                    }
                    else if (this.TxtCEP.Text.Length > 8)
                    {
                        return;
                    }

                    String digitado = GetCharFromKey(e.Key).ToString();
                    if (digitado != "")
                    {
                        try
                        {
                            // Converting through Int16 keeps only digit characters. Anything else
                            // throws and becomes an empty string, so nothing is appended.
                            digitado = Convert.ToInt16(digitado).ToString();
                        }
                        catch
                        {
                            digitado = String.Empty;
                        }
                        
                    }

                    this.TxtCEP.Text = this.TxtCEP.Text + digitado;
                    // Puts the caret at the end so the next key appends after it.
                    this.TxtCEP.CaretIndex = this.TxtCEP.MaxLength;
					break;
			}
		}

        /// <summary>
        /// Lets only digits through, up to a limit. Navigation and editing keys keep their normal
        /// behavior, and Enter or Tab move focus with Shift for backwards.
        /// </summary>
        private void TxtTelefone_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Tab:
                case Key.Return:
                    e.Handled = true;

                    if ((e.KeyboardDevice.IsKeyDown(Key.LeftShift) == true) || (e.KeyboardDevice.IsKeyDown(Key.RightShift) == true))
                        MoveToPreviousUIElement(e);
                    else
                        MoveToNextUIElement(e);

                    break;
                case Key.Escape:
                    e.Handled = true;
                    BtnSair_Click(null, null);
                    break;
                case Key.F1:
                    e.Handled = true;
                    // The field may still hold raw digits from GotFocus, so it is formatted before
                    // the validation regex runs.
                    this.TxtTelefone.Text = Configuracoes.FormatarTelefone(this.TxtTelefone.Text);
                    BtnAtualizar_Click(null, null);
                    break;
                case Key.Back:
                case Key.End:
                case Key.Home:
                case Key.Left:
                case Key.Right:
                case Key.Delete:
                    break;
                default:
                    // Input stops at 11 characters for raw digits, or at 15 or more for already
                    // formatted text such as "(11) 91234-5678".
                    if (TxtTelefone.Text.Length == 11 || TxtTelefone.Text.Length >= 15)
                    {
                        e.Handled = true;
                        return;
                    }

                    int i;
                    // e.Handled becomes true, which blocks the key, whenever the key's character
                    // is not a number.
                    e.Handled = !Int32.TryParse(GetCharFromKey(e.Key).ToString(), out i);
                    break;
            }
        }

        /// <summary>
        /// Formats the digits typed while editing back into the display form when the field is
        /// left.
        /// </summary>
        private void TxtTelefone_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            this.TxtTelefone.Text = Configuracoes.FormatarTelefone(this.TxtTelefone.Text);
        }

        /// <summary>
        /// Allows letters and digits in the document. A space returns with e.Handled still false,
        /// so it is not blocked here.
        /// </summary>
        private void TxtDoc_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			switch (e.Key)
			{
				case Key.Tab:
				case Key.Return:
					e.Handled = true;

					if ((e.KeyboardDevice.IsKeyDown(Key.LeftShift) == true) || (e.KeyboardDevice.IsKeyDown(Key.RightShift) == true))
						MoveToPreviousUIElement(e);
					else
						MoveToNextUIElement(e);

					break;
				case Key.Escape:
					e.Handled = true;
					BtnSair_Click(null, null);
					break;
				case Key.F1:
					e.Handled = true;
					BtnAtualizar_Click(null, null);
					break;
				case Key.Back:
				case Key.End:
				case Key.Home:
				case Key.Left:
				case Key.Right:
				case Key.Delete:
					break;
				default:
					char digitado = GetCharFromKey(e.Key);
					
					if(digitado == ' ')
						return;

					e.Handled = (!Char.IsDigit(digitado)) && (!Char.IsLetter(digitado));
					break;
			}
		}

		/// <summary>
		/// Strips the formatting to plain digits for editing and places the caret at the end.
		/// </summary>
		private void TxtTelefone_GotFocus(object sender, System.Windows.RoutedEventArgs e)
		{
            this.TxtTelefone.Text = Converte.CStringNumeros(this.TxtTelefone.Text);
            this.TxtTelefone.SelectionStart = this.TxtTelefone.Text.Length;
		}

        /// <summary>
        /// "00000-000" is the placeholder for an empty CEP and is removed on entry so typing starts
        /// from nothing.
        /// </summary>
        private void TxtCEP_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                if (Converte.CString(this.TxtCEP.Text) == "00000-000")
                {
                    this.TxtCEP.Text = String.Empty;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Puts the placeholder back when the field is left empty.
        /// </summary>
        private void TxtCEP_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                if (Converte.CString(this.TxtCEP.Text) == String.Empty)
                {
                    this.TxtCEP.Text = "00000-000";
                }
            }
            catch
            {
            }
        }

		private void TxtRazao_GotFocus(object sender, System.Windows.RoutedEventArgs e)
		{
		}

		private void TxtRazao_LostFocus(object sender, System.Windows.RoutedEventArgs e)
		{
		}

		/// <summary>
		/// If formatting throws, the text stays as typed. The IE state is recomputed either way
		/// because the document length may have changed.
		/// </summary>
		private void TxtDoc_LostFocus(object sender, System.Windows.RoutedEventArgs e)
		{
			try
			{
				TxtDoc.Text = Funcoes.FormataDocumento(TxtDoc.Text);
			}
			catch
			{
			}

			Registro_AtualizarEdicaoIe();
		}

		/// <summary>
		/// A read-only IE is left alone. An editable one keeps digits only.
		/// </summary>
		private void TxtIE_LostFocus(object sender, RoutedEventArgs e)
		{
			if (!TxtIE.IsReadOnly)
			{
				TxtIE.Text = Converte.CStringNumeros(TxtIE.Text);
			}
		}

		/// <summary>
		/// True in desabilitar means the IE becomes editable, which happens only at 14 alphanumeric
		/// characters. For example "12.345.678/0001-90" unlocks it, while an 11-character document
		/// makes it read-only and clears it.
		/// </summary>
		private void Registro_AtualizarEdicaoIe()
		{
			var desabilitar = Converte.ToAlphaNumericString(TxtDoc.Text).Length == 14;

			TxtIE.IsReadOnly = !desabilitar;
			TxtIE.Focusable = desabilitar;
			TxtIE.Cursor = desabilitar ? Cursors.IBeam : Cursors.Arrow;
			if (!desabilitar)
			{
				TxtIE.Text = string.Empty;

				// The read-only look uses fixed brushes from the control's resources, and
				// FindResource throws if a key is missing.
				TxtIE.Background = (System.Windows.Media.Brush)this.FindResource("IeReadOnly_Background");
				TxtIE.Foreground = (System.Windows.Media.Brush)this.FindResource("IeReadOnly_Foreground");
				TxtIE.BorderBrush = (System.Windows.Media.Brush)this.FindResource("IeReadOnly_Border");
				TxtIE.Opacity = 0.92;

				lblIe.Opacity = 0.65;
			}
			else
			{
				// The editable look uses resource references so theme brushes keep updating, and
				// ClearValue returns opacity to its style or default value.
				TxtIE.SetResourceReference(Control.BackgroundProperty, "Primaria_Control_Background");
				TxtIE.SetResourceReference(Control.ForegroundProperty, "Primaria_Control_ForeColor");
				TxtIE.SetResourceReference(Control.BorderBrushProperty, "Primaria_Control_BorderColor");
				TxtIE.ClearValue(OpacityProperty);

				lblIe.ClearValue(OpacityProperty);
			}
		}

		/// <summary>
		/// Shows the document without punctuation while editing, with the caret at the end. Errors
		/// are ignored and leave the text unchanged.
		/// </summary>
		private void TxtDoc_GotFocus(object sender, System.Windows.RoutedEventArgs e)
		{
            try
            {
                this.TxtDoc.Text = Converte.ToAlphaNumericString(this.TxtDoc.Text);
                this.TxtDoc.SelectionStart = this.TxtDoc.Text.Length;
            }
            catch
            {
            }
		}

		#endregion

	}
}
