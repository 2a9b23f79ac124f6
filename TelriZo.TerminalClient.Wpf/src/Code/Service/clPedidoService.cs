/*
 * Wraps the terminal server client's order calls (tables, closing, reopening, printing, XML,
 * process steps, lookups and saving data) in methods that return tuples of a success flag and the
 * server's message. Each remote call fills an out text and an out number, and a number of zero
 * counts as success; some methods also require the call's own boolean result to be true. DataTable
 * results are turned into model objects row by row. The nested item, customer and seller classes
 * are built in the constructor around the same client, and most calls take the user and other
 * settings from Configuracoes.
 */
using TelriZo.TerminalClient.Wpf.Code.Models.Pedidos;
using TelriZo.TerminalClient.Wpf.wsTerminalServer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace TelriZo.TerminalClient.Wpf.Code.Service
{
    public class clPedidoService : ServiceHelper
    {
        /// <summary>
        /// Readonly sub-services, so callers reach item, customer and seller calls through one
        /// instance, e.g. service.Itens.ConfirmarItens(id).
        /// </summary>
        public readonly clPedidoItens Itens;
        public readonly clPedidoClientes Cliente;
        public readonly clPedidoVendedor Vendedor;


        /// <summary>
        /// Runs after the ServiceHelper base constructor, so the inherited _terminalClient is
        /// already set when it is handed to the three sub-services; all of them then call through
        /// that same client object.
        /// </summary>
        public clPedidoService()
        {
            Itens = new clPedidoItens(_terminalClient);
            Cliente = new clPedidoClientes(_terminalClient);
            Vendedor = new clPedidoVendedor(_terminalClient);
        }


        #region Regras do Pedido

        /// <summary>
        /// Returns the lowest and highest table number the server lists for the current user. For
        /// example, rows 7, 3 and 12 give (3, 12).
        /// </summary>
        public (int, int) PedidoMesasDados()
        {
            string retTexto = string.Empty;
            int retNumero = 0;

            var result = this._terminalClient.ListaMesas(out retTexto, out retNumero, Configuracoes.Usuario);

            List<int> numerosMesas = new List<int>();
            foreach (System.Data.DataRow row in result.Rows)
            {
                int mesa = row.Field<int>("mesa_nro");
                numerosMesas.Add(mesa);
            }

            // With no rows the result is (0, 0) rather than an exception.
            if (numerosMesas == null || numerosMesas.Count == 0) return (0, 0);

            // Sorting ascending makes the first element the minimum and the last the maximum.
            numerosMesas = numerosMesas.OrderBy(z => z).ToList();

            int i = numerosMesas.FirstOrDefault();
            int f = numerosMesas.LastOrDefault();

            return (i, f);
        }

        /// <summary>
        /// Succeeds only when the server reports number 0 and the call itself returns true; the
        /// server text is returned either way.
        /// </summary>
        public (bool, string) FecharPedido(int idPedido)
        {
            var suc = _terminalClient.PedidoSolicitaFechamento(out var ret, out var retNumero, Configuracoes.Usuario, idPedido);

            var sucesso = retNumero == 0;

            // A zero return number with a false result is still treated as failure.
            if (sucesso && !suc) sucesso = suc;

            return (sucesso, ret);
        }

        /// <summary>
        /// Uses the same rule as FecharPedido: zero return number and a true call result are both
        /// needed.
        /// </summary>
        public (bool sucesso, string alerta) ReabrirPedido(int idPedido)
        {
            var suc = _terminalClient.PedidoReabrir(out var ret, out var retNumero, Configuracoes.Usuario, idPedido);

            var sucesso = retNumero == 0;

            if (sucesso && !suc) sucesso = suc;

            return (sucesso, ret);
        }

        /// <summary>
        /// The print type enum is sent as its ToString text along with the configured printer path
        /// and the waiter cover-charge setting; only the return number decides success.
        /// </summary>
        public (bool sucesso, string alerta) ImprimirPedido(int idPedido)
        {
            string retTexto = string.Empty;
            int retNumero = 0;
            string tpImpressao = Configuracoes.TpImpressao.ToString();
            this._terminalClient.EvPedidoImprimirV2(out retTexto, out retNumero, Configuracoes.Usuario, idPedido, Configuracoes.CaminhoImpressora, Configuracoes.CobrarCouvertGarcon, tpImpressao);
            return (retNumero == 0, retTexto);
        }

        /// <summary>
        /// The XML string is returned even when the return number is non-zero, so callers should
        /// check the flag before using it.
        /// </summary>
        public (bool sucesso, string alerta, string xml) PedidoXml(int idPedido)
        {
            string retTexto = string.Empty;
            int retNumero = 0;

            string ret = this._terminalClient.PedidoRetXml(out retTexto, out retNumero, Configuracoes.Usuario, idPedido);

            return (retNumero == 0, retTexto, ret);
        }

        /// <summary>
        /// Forwards indProc unchanged; success depends only on the return number.
        /// </summary>
        public (bool sucesso, string alerta) PedidoProcesso(int idPedido, int indProc)
        {
            string retTexto = string.Empty;
            int retNumero = 0;

            this._terminalClient.PedidoProcesso(out retTexto, out retNumero, Configuracoes.Usuario, idPedido, indProc);

            return (retNumero == 0, retTexto);
        }
        #endregion

        #region Dados do Pedido

        /// <summary>
        /// Lists orders with id 0, empty filter strings and the configured record limit. The return
        /// number is not checked here; the caller reads it from the out parameter. A null table
        /// gives an empty list.
        /// </summary>
        public List<PedidoDadosTerminal> BuscarPedidosDados(out string retTexto, out int retNumero)
        {
            var result = this._terminalClient.LocalizarTodosPedidos(out retTexto, out retNumero, Configuracoes.Usuario, 0, string.Empty, string.Empty, string.Empty, Configuracoes.QuantidadeRegistro);


            return result?.Rows.Cast<System.Data.DataRow>().Select(dataRow => new PedidoDadosTerminal(dataRow)).ToList() ?? new List<PedidoDadosTerminal>();
        }

        /// <summary>
        /// Returns the id the server hands back together with the flag, so a caller must check the
        /// flag before trusting the id.
        /// </summary>
        public (int, bool, string) PedidoSalvarMesa(int idPedido, int mesa)
        {
            bool sucesso = false;
            string retTexto = String.Empty;
            int retNumero = 0;
            int idMesa = this._terminalClient.PedidoSalvarMesa(out retTexto, out retNumero, idPedido, mesa);

            sucesso = (retNumero == 0);

            return (idMesa, sucesso, retTexto);

        }

        /// <summary>
        /// Unlike most calls here, no user is sent to the server.
        /// </summary>
        public (bool, string) PedidoSalvarNroCliente(int idPedido, int numeroDeClientes)
        {
            string retTexto = String.Empty;
            int retNumero = 0;

            this._terminalClient.PedidoSalvarNroCliente(out retTexto, out retNumero, idPedido, numeroDeClientes);

            return (retNumero == 0, retTexto);
        }

        /// <summary>
        /// Fetches one order by id and maps only its first row; it returns null on a non-zero
        /// return number or when no row comes back.
        /// </summary>
        public (PedidoDadosTerminal, bool, string) BuscarPedidosDados(int idPedido)
        {
            bool sucesso = false;
            string retTexto = String.Empty;
            int retNumero = 0;

            var result = this._terminalClient.LocalizarPedido(out retTexto, out retNumero, Configuracoes.Usuario, idPedido);

            sucesso = (retNumero == 0);
            if (!sucesso) return (null, sucesso, retTexto);

            // The loop returns on its first pass, so any later rows are ignored.
            foreach (System.Data.DataRow dataRow in result.Rows)
                return (new PedidoDadosTerminal(dataRow), sucesso, retTexto);

            return (null, sucesso, retTexto);
        }

        /// <summary>
        /// Sends free-form input for an order to the server and returns its message, the integer it
        /// answers with as idMesa, and the table value written to the out parameter.
        /// </summary>
        public (bool sucesso, string alerta, int idMesa, decimal valorMesa) TrataDados(string informacao, int idPedido, string usuario)
        {
            decimal valorMesa = 0;
            string retTexto = string.Empty;

            // If the input starts with "#", holds more than one "#" and has no "##", the leading
            // "#" is doubled. For example, "#12#3" becomes "##12#3", while "#12" and "##12#3" are
            // left unchanged.
            if (informacao.IndexOf("#") == 0)
                if (informacao.Count(x => x.ToString() == "#") > 1)
                    if (!informacao.Contains("##"))
                        informacao = "##" + informacao.Substring(1);

            // The same CobrarCouvertGarcon setting fills two arguments, followed by the configured
            // room or sector value.
            int ret = _terminalClient.TrataDadosV2(out retTexto, out var retNumero, out valorMesa, usuario, informacao, idPedido, Configuracoes.CobrarCouvertGarcon, Configuracoes.CobrarCouvertGarcon, Configuracoes.VariavelSalaoSetor);

            return (retNumero == 0, retTexto, ret, valorMesa);
        }

        /// <summary>
        /// Filtered search by id, comanda, document or name. A call with a single int binds to the
        /// one-row overload above, because C# prefers an overload that needs no default arguments;
        /// pass a second or named argument to reach this one. A null table gives an empty list with
        /// the flag still set from the return number.
        /// </summary>
        public (List<PedidoDadosTerminal>, bool, string) BuscarPedidosDados(int idPedido = 0, string comanda = "", string doc = "", string nome = "")
        {
            bool sucesso = false;
            string retTexto = String.Empty;
            int retNumero = 0;
            var result = this._terminalClient.LocalizarTodosPedidos(out retTexto, out retNumero, Configuracoes.Usuario, idPedido, comanda, doc, nome, Configuracoes.QuantidadeRegistro);

            sucesso = (retNumero == 0);


            return (result?.Rows.Cast<System.Data.DataRow>().Select(dataRow => new PedidoDadosTerminal(dataRow)).ToList() ?? new List<PedidoDadosTerminal>(), sucesso, retTexto);
        }

        /// <summary>
        /// Passes every customer and address field to the V3 call unchanged; ie defaults to null
        /// when omitted.
        /// </summary>
        public (bool, string) PedidoSalvarTodasInformacoes(bool aplicGarcon, string usuario, int idPedido, string doc, string nome, string telefone, string lgr, string numero, string complemento, string cep, string bairro, int? cMun, string xMun, string uf, string infAdic, string referencia, string ie = null)
        {
            string retTexto = String.Empty;
            int retNumero = 0;
            this._terminalClient.PedidoSalvarTodasInformacoesV3(out retTexto, out retNumero, aplicGarcon, usuario, idPedido, doc, nome, telefone, lgr, numero, complemento, cep, bairro, cMun, xMun, uf, infAdic, referencia, ie);

            return (retNumero == 0, retTexto);
        }

        #endregion


        #region Itens

        /// <summary>
        /// The internal constructor means only code in this assembly, here clPedidoService, creates
        /// it with the shared client.
        /// </summary>
        public class clPedidoItens
        {
            private readonly ITerminal _terminalClient;

            internal clPedidoItens(ITerminal terminalClient)
            {
                _terminalClient = terminalClient;
            }

            /// <summary>
            /// Cancels a whole item; success needs return number 0 and a true result.
            /// </summary>
            public (bool, string) PedidoItensCancelar(int idItem)
            {
                bool retBool = false;
                string retTexto = String.Empty;
                int retNumero = 0;
                var suc = this._terminalClient.PedidoItensCancelar(out retTexto, out retNumero, Configuracoes.Usuario, idItem);

                retBool = (retNumero == 0);

                if (retBool && !suc) retBool = false;

                return (retBool, retTexto);
            }

            /// <summary>
            /// Cancels only the given quantity of the item, under the same two-part success rule.
            /// </summary>
            public (bool, string) CancelarProdutoParcial(int idItem, decimal quantidade)
            {
                bool retBool = false;
                string retTexto = String.Empty;
                int retNumero = 0;
                var suc = this._terminalClient.PedidoItensCancelarParcial(out retTexto, out retNumero, Configuracoes.Usuario, idItem, quantidade);

                retBool = (retNumero == 0);

                if (retBool && !suc) retBool = false;

                return (retBool, retTexto);
            }

            /// <summary>
            /// Loads an order's items, optionally filtered by status and process indicator, where
            /// -1 is the default for both. It returns all items, the pending ones and the ones in
            /// process as three lists. On failure all three lists are null.
            /// </summary>
            public (List<PedidoItens>, List<PedidoItens>, List<PedidoItens>, bool sucesso, string alerta) LocalizarItensPedido(int idPedido, int indStatus = -1, int indProc = -1)
            {
                string retTexto = String.Empty;
                int retNumero = 0;
                System.Data.DataRow[] itStatusPendente = new System.Data.DataRow[0];
                System.Data.DataRow[] itStatusEmProcesso = new System.Data.DataRow[0];

                var itens = this._terminalClient.LocalizarPedidoItens(out retTexto, out retNumero, Configuracoes.Usuario, idPedido, indStatus, indProc);

                bool sucesso = retNumero == 0;

                if (!sucesso) return (null, null, null, sucesso, retTexto);

                // DataTable.Select filters the same table twice: rows whose ped_indProc is 0 are
                // pending, and rows with any other value are in process.
                itStatusPendente = itens.Select(" ped_indProc = 0 ");
                itStatusEmProcesso = itens.Select(" ped_indProc <> 0 ");

                List<PedidoItens> listAll = new List<PedidoItens>();
                List<PedidoItens> listPendente = new List<PedidoItens>();
                List<PedidoItens> listEmProcesso = new List<PedidoItens>();

                // listAll holds every row, so an item in the pending or in-process list also
                // appears here.
                foreach (System.Data.DataRow dataRow in itens.Rows)
                {
                    PedidoItens retorno = new PedidoItens(dataRow);
                    if (retorno != null) listAll.Add(retorno);
                }

                foreach (var item in itStatusPendente)
                {
                    PedidoItens dr = new PedidoItens(item);

                    if (dr != null) listPendente.Add(dr);
                }

                foreach (var item in itStatusEmProcesso)
                {
                    PedidoItens dr = new PedidoItens(item);

                    if (dr != null) listEmProcesso.Add(dr);
                }

                return (listAll, listPendente, listEmProcesso, sucesso, retTexto);
            }


            /// <summary>
            /// Saves one item with a null product id and the given category and subcategory. It
            /// returns the item id from the server along with the flag.
            /// </summary>
            public (int, bool, string) SalvarPedido(string usuario, int idItem, int idPedido, string codVendedor, string codigo, string uCom, decimal vOrig, decimal vUnCom, decimal qtde, string infAdic, string descProduto, string categoria, string subcategoria, string setor, string localizacao, string variavelSalaoSetor)
            {
                bool retBool = false;
                string retTexto = String.Empty;
                int retNumero = 0;
                int idItemPedido = this._terminalClient.PedidoItensSalvar(out retTexto, out retNumero, usuario, idItem, null, idPedido, codVendedor, codigo, uCom, vOrig, vUnCom, qtde, infAdic, descProduto, categoria, subcategoria, setor, localizacao, variavelSalaoSetor);

                retBool = retNumero == 0;

                return (idItemPedido, retBool, retTexto);
            }


            /// <summary>
            /// Saves each item in order with the configured user and room or sector. Category and
            /// subcategory are sent as null, and product id and sector description come from the
            /// item.
            /// </summary>
            public (bool, string) SalvarPedido(List<PedidoItens> itens)
            {
                try
                {
                    foreach (PedidoItens item in itens)
                    {
                        string retTexto = string.Empty;
                        int retNumero = 0;

                        _terminalClient.PedidoItensSalvar(out retTexto, out retNumero, Configuracoes.Usuario, item.IdItem, item.IdProduto,
                            item.IdPedido, item.CodVendedor, item.CodProduto, item.UCom, item.VOrig,
                            item.VUnCom, item.QCom, item.InfAdic, item.DescProduto, null, null, item.DescSetor, item.Localizacao,
                            Configuracoes.VariavelSalaoSetor);

                        // Stops at the first non-zero return number. Items saved before it are not
                        // rolled back here, and later items are not sent.
                        if (retNumero != 0) return (false, retTexto);
                    }

                    return (true, "Produtos Salvos com sucesso");

                }
                catch (Exception e)
                {
                    // Any exception in the loop becomes a fixed failure message, and the exception
                    // details are dropped.
                    return (false, "Não foi possivel salvar os itens");
                }
            }

            /// <summary>
            /// Moves an item to the given comanda and returns the server's integer result with the
            /// flag.
            /// </summary>
            public (int, bool, string) TransferirItem(int idItem, string comanda)
            {
                bool retBool = false;
                string retTexto = String.Empty;
                int retNumero = 0;

                int ret = this._terminalClient.PedidoTransferirItem(out retTexto, out retNumero, Configuracoes.Usuario, idItem, comanda);

                retBool = (retNumero == 0);

                return (ret, retBool, retTexto);
            }

            /// <summary>
            /// Starts the initial processing step for all items of the order; success depends only
            /// on the return number.
            /// </summary>
            public (bool, string) ConfirmarItens(int idPedido)
            {
                string retTexto = String.Empty;
                int retNumero = 0;

                this._terminalClient.PedidoItensProcessoInicial(out retTexto, out retNumero, Configuracoes.Usuario, idPedido);

                return (retNumero == 0, retTexto);
            }
        }
        #endregion

        #region Cliente

        /// <summary>
        /// Customer calls bound to the client passed in by clPedidoService.
        /// </summary>
        public class clPedidoClientes
        {
            private readonly ITerminal _terminalClient;
            internal clPedidoClientes(ITerminal terminalClient)
            {
                _terminalClient = terminalClient;
            }

            /// <summary>
            /// Searches by any mix of document, name, address and phone, using named arguments. It
            /// maps only the first row. A failed call or an empty table returns a fixed message
            /// instead of the server text.
            /// </summary>
            public (Code.Models.Cliente.ClienteTerminal, bool, string) LocalizarCliente(string documento = "", string nome = "", string endereco = "", string telefone = "")
            {
                string retTexto = string.Empty;
                int retNumero = 0;
                var cliente = this._terminalClient.LocalizarCliente(out retTexto, out retNumero, Configuracoes.Usuario,
                    xDoc: documento, xNome: nome, xEndereco: endereco, xTelefone: telefone);

                var retorno = retNumero == 0;

                if (!retorno || cliente == null || cliente.Rows == null || cliente.Rows.Count == 0)
                    return (null, false, "Não foi localizado o documento");

                foreach (System.Data.DataRow dataRow in cliente.Rows)
                    return (new Code.Models.Cliente.ClienteTerminal(dataRow), retorno, retTexto);

                return (null, retorno, retTexto);
            }

            /// <summary>
            /// Calls the same endpoint as PedidoSalvarNroCliente but also returns its integer
            /// result, which is null when the return number is non-zero.
            /// </summary>
            public (int?, bool, string) VincularCliente(int idPedido, int numeroCliente)
            {
                string retTexto = String.Empty;
                int retNumero = 0;

                var result = this._terminalClient.PedidoSalvarNroCliente(out retTexto, out retNumero, idPedido, numeroCliente);

                var retorno = retNumero == 0;

                if (!retorno) return (null, false, retTexto);

                return (result, retorno, retTexto);
            }

            /// <summary>
            /// Links a customer by document and name; both a zero return number and a true result
            /// are needed for success.
            /// </summary>
            public (bool, string) VincularCliente(int idPedido, string docCliente, string nomeCliente)
            {
                string retTexto = String.Empty;
                int retNumero = 0;

                bool ret = this._terminalClient.PedidoSalvarCliente(out retTexto, out retNumero, Configuracoes.Usuario, idPedido, docCliente, nomeCliente);

                bool retorno = retNumero == 0;

                if (!retorno || !ret) return (false, retTexto);

                return (retorno, retTexto);
            }

        }
        #endregion

        #region  Vendedor

        /// <summary>
        /// Seller calls, built the same way as clPedidoClientes around the shared client.
        /// </summary>
        public class clPedidoVendedor
        {
            private readonly ITerminal _terminalClient;
            internal clPedidoVendedor(ITerminal terminalClient)
            {
                _terminalClient = terminalClient;
            }

            /// <summary>
            /// Looks a user up by code only, with the other criteria blank. The first row is mapped
            /// into a ClienteTerminal, and a failure or an empty result returns the fixed message.
            /// </summary>
            public (Code.Models.Cliente.ClienteTerminal, bool, string) LocalizarVendedor(int codVendedor)
            {

                string retTexto = string.Empty;
                int retNumero = 0;

                var cliente = this._terminalClient.LocalizarUsuario(out retTexto, out retNumero, Configuracoes.Usuario,
                                                  xCodigo: codVendedor,
                                                  xUsuarioTerm: string.Empty,
                                                  xNome: string.Empty,
                                                  xSenha: string.Empty);



                var retorno = retNumero == 0;

                if (!retorno || cliente == null || cliente.Rows == null || cliente.Rows.Count == 0)
                    return (null, false, "Não foi localizado o documento");

                foreach (System.Data.DataRow dataRow in cliente.Rows)
                    return (new Code.Models.Cliente.ClienteTerminal(dataRow), retorno, retTexto);

                return (null, retorno, retTexto);
            }

            /// <summary>
            /// Same behaviour as clPedidoClientes.VincularCliente with a customer count: a null
            /// result when the return number is non-zero.
            /// </summary>
            public (int?, bool, string) VincularCliente(int idPedido, int numeroCliente)
            {
                string retTexto = String.Empty;
                int retNumero = 0;

                var result = this._terminalClient.PedidoSalvarNroCliente(out retTexto, out retNumero, idPedido, numeroCliente);

                var retorno = retNumero == 0;

                if (!retorno) return (null, false, retTexto);

                return (result, retorno, retTexto);
            }

            /// <summary>
            /// Same as the customer version: success requires return number 0 and a true result
            /// from PedidoSalvarCliente.
            /// </summary>
            public (bool, string) VincularCliente(int idPedido, string docCliente, string nomeCliente)
            {
                string retTexto = String.Empty;
                int retNumero = 0;

                bool ret = this._terminalClient.PedidoSalvarCliente(out retTexto, out retNumero, Configuracoes.Usuario, idPedido, docCliente, nomeCliente);

                bool retorno = retNumero == 0;

                if (!retorno || !ret) return (false, retTexto);

                return (retorno, retTexto);
            }

        }
        #endregion
    }
}
