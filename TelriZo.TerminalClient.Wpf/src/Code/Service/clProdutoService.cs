/*
 * Wraps the terminal web service for product work: finding categories, subcategories and products,
 * and saving order items. Each DataTable row that comes back becomes one model object. The nested
 * clProdutoEstoque and clProdutoAcompanhamento classes receive the client this instance's
 * constructor created, and handle stock lookups and item options. A static favourites list is
 * shared by every instance. CarregarFavoritos refills it from the server and writes only the XML
 * file, while AdicionarFavorito and RemoverFavorito change it and then write both the XML file and
 * the server copy. Results come back either through out retTexto/retNumero or as a tuple, and
 * retNumero 0 always means the server reported success.
 */
using System;
using System.Linq;

namespace TelriZo.TerminalClient.Wpf.Code.Service
{
    public class clProdutoService : ServiceHelper
    {
        /// <summary>
        /// Built in the constructor over this instance's client, so stock calls use the same
        /// binding and timeouts as the product calls.
        /// </summary>
        public clProdutoService.clProdutoEstoque Estoque { get; }

        /// <summary>
        /// Shares the same client as Estoque; item-option calls go through it.
        /// </summary>
        public clProdutoService.clProdutoAcompanhamento Acompanhamentos { get; }

        /// <summary>
        /// Static, so every instance reads and writes the same favourites list. It is kept free of
        /// blank codes, the DEFAULT_ZENLENEX placeholder and duplicates only when entries go
        /// through AddFavoritoMemoria.
        /// </summary>
        private static readonly System.Collections.Generic.List<TelriZo.TerminalClient.Wpf.Code.Models.ProdutoDadosTerminal> _favoritos = new System.Collections.Generic.List<TelriZo.TerminalClient.Wpf.Code.Models.ProdutoDadosTerminal>();

        /// <summary>
        /// Returns the live list, not a copy. Entries added through this property skip the blank,
        /// placeholder and duplicate checks in AddFavoritoMemoria, and nothing is saved until the
        /// next persist call.
        /// </summary>
        public static System.Collections.Generic.List<TelriZo.TerminalClient.Wpf.Code.Models.ProdutoDadosTerminal> Favoritos
        {
            get
            {
                return _favoritos;
            }
        }

        /// <summary>
        /// The base default constructor runs before this body, so _terminalClient already holds a
        /// client with one-hour timeouts when the nested helpers receive it.
        /// </summary>
        public clProdutoService()
        {
            this.Estoque = new clProdutoService.clProdutoEstoque(this._terminalClient);
            this.Acompanhamentos = new clProdutoService.clProdutoAcompanhamento(this._terminalClient);
        }

        public void CarregarFavoritos(int idTabPreco)
        {
            // Clearing first means a failed or empty search leaves the list empty, and the XML
            // file is then rewritten with only the placeholder row.
            clProdutoService._favoritos.Clear();
            // Resolves to the tuple overload, with "_FAVORITOS_" sent as the description filter
            // and no category, subcategory, code or brand.
            ValueTuple<System.Collections.Generic.List<TelriZo.TerminalClient.Wpf.Code.Models.ProdutoDadosTerminal>, string, bool> valueTuple = this.BuscarProdutos("", "", "", idTabPreco, "_FAVORITOS_", "");
            if (valueTuple.Item3 && valueTuple.Item1 != null)
            {
                foreach (TelriZo.TerminalClient.Wpf.Code.Models.ProdutoDadosTerminal item in valueTuple.Item1)
                {
                    clProdutoService.AddFavoritoMemoria(item);
                }
            }
            // Only the local XML is written here; the server copy is not sent back.
            clProdutoService.PersistirFavoritosXml();
        }

        /// <summary>
        /// Blank codes and the placeholder return at once with no save. A code already in the list
        /// fetches nothing, but both stores are still rewritten. Otherwise the code is searched,
        /// and every product returned goes through AddFavoritoMemoria, so a search matching several
        /// products can add several. A failed search adds nothing but still saves.
        /// </summary>
        public void AdicionarFavorito(string codigo, int idTabPreco)
        {
            if (string.IsNullOrWhiteSpace(codigo) || codigo == "DEFAULT_ZENLENEX")
            {
                return;
            }
            // Checks the code only. AddFavoritoMemoria also rejects a product whose positive
            // IdProduto is already listed under another code.
            if (clProdutoService._favoritos.Exists((TelriZo.TerminalClient.Wpf.Code.Models.ProdutoDadosTerminal x) => x.CodigoProduto == codigo))
            {
                clProdutoService.PersistirFavoritos(idTabPreco);
                return;
            }
            ValueTuple<System.Collections.Generic.List<TelriZo.TerminalClient.Wpf.Code.Models.ProdutoDadosTerminal>, string, bool> valueTuple = this.BuscarProdutos("", "", codigo, idTabPreco, "", "");
            if (valueTuple.Item3 && valueTuple.Item1 != null)
            {
                foreach (TelriZo.TerminalClient.Wpf.Code.Models.ProdutoDadosTerminal item in valueTuple.Item1)
                {
                    clProdutoService.AddFavoritoMemoria(item);
                }
            }
            clProdutoService.PersistirFavoritos(idTabPreco);
        }

        public void RemoverFavorito(string codigo, int idTabPreco)
        {
            // Uses string ==, which is ordinal and case-sensitive. A code that is not in the list
            // removes nothing, but both stores are still rewritten.
            clProdutoService._favoritos.RemoveAll((TelriZo.TerminalClient.Wpf.Code.Models.ProdutoDadosTerminal x) => x.CodigoProduto == codigo);
            clProdutoService.PersistirFavoritos(idTabPreco);
        }

        /// <summary>
        /// A product counts as already present when its code matches, or when its IdProduto is
        /// positive and matches. For example, with {Id 7, code "A"} listed, {Id 7, code "B"} is
        /// skipped, while {Id 0, code "B"} is added. The first entry added is the one kept.
        /// </summary>
        private static void AddFavoritoMemoria(TelriZo.TerminalClient.Wpf.Code.Models.ProdutoDadosTerminal p)
        {
            if (p == null || string.IsNullOrWhiteSpace(p.CodigoProduto) || p.CodigoProduto == "DEFAULT_ZENLENEX")
            {
                return;
            }
            if (!clProdutoService._favoritos.Exists((TelriZo.TerminalClient.Wpf.Code.Models.ProdutoDadosTerminal x) => x.CodigoProduto == p.CodigoProduto || (p.IdProduto > 0 && x.IdProduto == p.IdProduto)))
            {
                clProdutoService._favoritos.Add(p);
            }
        }

        private static void PersistirFavoritos(int idTabPreco)
        {
            // The XML is written before the server call. Each step catches its own exceptions, so
            // a failure in one does not stop the other.
            clProdutoService.PersistirFavoritosXml();
            clProdutoService.PersistirFavoritosMaster(idTabPreco);
        }

        /// <summary>
        /// Writes a one-column table, tbProdutos, with one codProduto row per entry in list order,
        /// to ProdFavoritos.xml under Funcoes.CurrentDirectory.
        /// </summary>
        private static void PersistirFavoritosXml()
        {
            try
            {
                System.Data.DataTable dataTable = new System.Data.DataTable("tbProdutos");
                dataTable.Columns.Add("codProduto");
                // An empty list is written as one placeholder row, so the file never has zero
                // rows.
                if (clProdutoService._favoritos.Count == 0)
                {
                    dataTable.Rows.Add(new string[] { "DEFAULT_ZENLENEX" });
                }
                else
                {
                    foreach (TelriZo.TerminalClient.Wpf.Code.Models.ProdutoDadosTerminal item in clProdutoService._favoritos)
                    {
                        dataTable.Rows.Add(new string[] { item.CodigoProduto });
                    }
                }
                // Any exception, such as a file access error, is caught and dropped below, so the
                // caller gets no sign of whether the write happened.
                dataTable.WriteXml(System.IO.Path.Combine(SeltaTix.Shared.Util.Funcoes.CurrentDirectory, "ProdFavoritos.xml"));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sends the favourites to the server as one string for Configuracoes.Usuario.
        /// </summary>
        private static void PersistirFavoritosMaster(int idTabPreco)
        {
            try
            {
                // Codes are joined with ';' after blanks and the placeholder are removed and
                // duplicates are dropped. For example, codes "A", "A" and "B" send two codes. An
                // empty list sends the placeholder alone, but a non-empty list whose entries are
                // all filtered out sends an empty string.
                string codigoLista = (clProdutoService._favoritos.Count == 0) ? "DEFAULT_ZENLENEX" : string.Join(";", clProdutoService._favoritos
                    .Select(p => p.CodigoProduto)
                    .Where(c => !string.IsNullOrWhiteSpace(c) && c != "DEFAULT_ZENLENEX")
                    .Distinct());
                string retTexto;
                int retNumero;
                // The method is static and has no instance client, so it builds a new
                // clProdutoService, and with it a new client, for each save. The server's retTexto
                // and retNumero are discarded.
                new clProdutoService()._terminalClient.SalvarFavoritos(out retTexto, out retNumero, Configuracoes.Usuario, codigoLista);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns (list, server text, success), where success means retNumero == 0. On failure the
        /// list is empty. There is no try/catch here, so exceptions from the service call reach the
        /// caller.
        /// </summary>
        public ValueTuple<System.Collections.Generic.List<TelriZo.TerminalClient.Wpf.Code.Models.Produtos.CategoriasTerminal>, string, bool> BuscarCategorias(string categoria = "")
        {
            System.Collections.Generic.List<TelriZo.TerminalClient.Wpf.Code.Models.Produtos.CategoriasTerminal> list = new System.Collections.Generic.List<TelriZo.TerminalClient.Wpf.Code.Models.Produtos.CategoriasTerminal>();
            string retTexto = string.Empty;
            int retNumero = 0;
            System.Data.DataTable dataTable = this._terminalClient.LocalizarProdutoCategoria(out retTexto, out retNumero, Configuracoes.Usuario, categoria);
            bool sucesso = retNumero == 0;
            if (!sucesso)
            {
                return new ValueTuple<System.Collections.Generic.List<TelriZo.TerminalClient.Wpf.Code.Models.Produtos.CategoriasTerminal>, string, bool>(list, retTexto, sucesso);
            }
            // One CategoriasTerminal per row, in the order the server returned them.
            foreach (object obj in dataTable.Rows)
            {
                TelriZo.TerminalClient.Wpf.Code.Models.Produtos.CategoriasTerminal categoriaTerminal = new TelriZo.TerminalClient.Wpf.Code.Models.Produtos.CategoriasTerminal((System.Data.DataRow)obj);
                list.Add(categoriaTerminal);
            }
            return new ValueTuple<System.Collections.Generic.List<TelriZo.TerminalClient.Wpf.Code.Models.Produtos.CategoriasTerminal>, string, bool>(list, retTexto, sucesso);
        }

        /// <summary>
        /// Same shape as BuscarCategorias, with both filters passed through as given and empty
        /// strings by default. Service exceptions also reach the caller.
        /// </summary>
        public ValueTuple<System.Collections.Generic.List<TelriZo.TerminalClient.Wpf.Code.Models.Produtos.SubCategoriaTerminal>, string, bool> BuscarSubCategorias(string categoria = "", string subCategoria = "")
        {
            System.Collections.Generic.List<TelriZo.TerminalClient.Wpf.Code.Models.Produtos.SubCategoriaTerminal> list = new System.Collections.Generic.List<TelriZo.TerminalClient.Wpf.Code.Models.Produtos.SubCategoriaTerminal>();
            string retTexto = string.Empty;
            int retNumero = 0;
            System.Data.DataTable dataTable = this._terminalClient.LocalizarProdutoSubCategoria(out retTexto, out retNumero, Configuracoes.Usuario, categoria, subCategoria);
            bool sucesso = retNumero == 0;
            if (!sucesso)
            {
                return new ValueTuple<System.Collections.Generic.List<TelriZo.TerminalClient.Wpf.Code.Models.Produtos.SubCategoriaTerminal>, string, bool>(list, retTexto, sucesso);
            }
            foreach (object obj in dataTable.Rows)
            {
                TelriZo.TerminalClient.Wpf.Code.Models.Produtos.SubCategoriaTerminal subCategoriaTerminal = new TelriZo.TerminalClient.Wpf.Code.Models.Produtos.SubCategoriaTerminal((System.Data.DataRow)obj);
                list.Add(subCategoriaTerminal);
            }
            return new ValueTuple<System.Collections.Generic.List<TelriZo.TerminalClient.Wpf.Code.Models.Produtos.SubCategoriaTerminal>, string, bool>(list, retTexto, sucesso);
        }

        /// <summary>
        /// The out values come straight from the service, and rows are converted whatever retNumero
        /// is. An empty list with retNumero 0 therefore means nothing was found, so callers must
        /// read retNumero to tell that from a failure.
        /// </summary>
        public System.Collections.Generic.List<TelriZo.TerminalClient.Wpf.Code.Models.ProdutoDadosTerminal> BuscarProdutos(string categoria, string subCategoria, string codProduto, int tabelaPreco, string descricao, string marca, out string retTexto, out int retNumero)
        {
            System.Collections.Generic.List<TelriZo.TerminalClient.Wpf.Code.Models.ProdutoDadosTerminal> list = new System.Collections.Generic.List<TelriZo.TerminalClient.Wpf.Code.Models.ProdutoDadosTerminal>();
            System.Collections.Generic.List<TelriZo.TerminalClient.Wpf.Code.Models.ProdutoDadosTerminal> result;
            try
            {
                // The code is passed through Configuracoes.FormatarCodigoLocalizar together with
                // the price table before it is sent, even when the code is empty.
                System.Data.DataTable dataTable = this._terminalClient.LocalizarProduto(out retTexto, out retNumero, Configuracoes.Usuario, categoria, subCategoria, Configuracoes.FormatarCodigoLocalizar(codProduto, tabelaPreco), descricao, marca);
                if (dataTable == null || dataTable.Rows.Count == 0)
                {
                    result = list;
                }
                else
                {
                    foreach (object obj in dataTable.Rows)
                    {
                        System.Data.DataRow drProdutoDetalhes = (System.Data.DataRow)obj;
                        list.Add(new TelriZo.TerminalClient.Wpf.Code.Models.ProdutoDadosTerminal(drProdutoDetalhes));
                    }
                    result = list;
                }
            }
            catch (System.Exception ex)
            {
                // Any exception, from the call or from converting a row, sets retNumero to 1 and
                // puts the exception message after a fixed prefix. The list returned holds any
                // rows converted before the failure.
                retNumero = 1;
                retTexto = "Ocorreu um problema ao consultar os Produtos Detalhes: " + ex.Message;
                result = list;
            }
            return result;
        }

        /// <summary>
        /// Rows are read only when retNumero is 0. A success with no rows gives (empty list, text,
        /// true), so true does not mean any product was found. An exception gives (list, exception
        /// message, false) with no prefix.
        /// </summary>
        public ValueTuple<System.Collections.Generic.List<TelriZo.TerminalClient.Wpf.Code.Models.ProdutoDadosTerminal>, string, bool> BuscarProdutos(string categoria = "", string subCategoria = "", string codProduto = "", int tabelaPreco = 0, string descricao = "", string marca = "")
        {
            System.Collections.Generic.List<TelriZo.TerminalClient.Wpf.Code.Models.ProdutoDadosTerminal> list = new System.Collections.Generic.List<TelriZo.TerminalClient.Wpf.Code.Models.ProdutoDadosTerminal>();
            ValueTuple<System.Collections.Generic.List<TelriZo.TerminalClient.Wpf.Code.Models.ProdutoDadosTerminal>, string, bool> result;
            try
            {
                string retTexto = string.Empty;
                // Overwritten by the out argument of the call below. The value matters only if the
                // call throws, and in that case the catch builds the result without it.
                int retNumero = 1;
                bool sucesso = false;
                System.Data.DataTable dataTable = this._terminalClient.LocalizarProduto(out retTexto, out retNumero, Configuracoes.Usuario, categoria, subCategoria, Configuracoes.FormatarCodigoLocalizar(codProduto, tabelaPreco), descricao, marca);
                sucesso = (retNumero == 0);
                if (!sucesso || dataTable == null || dataTable.Rows.Count == 0)
                {
                    result = new ValueTuple<System.Collections.Generic.List<TelriZo.TerminalClient.Wpf.Code.Models.ProdutoDadosTerminal>, string, bool>(list, retTexto, sucesso);
                }
                else
                {
                    foreach (object obj in dataTable.Rows)
                    {
                        System.Data.DataRow drProdutoDetalhes = (System.Data.DataRow)obj;
                        list.Add(new TelriZo.TerminalClient.Wpf.Code.Models.ProdutoDadosTerminal(drProdutoDetalhes));
                    }
                    result = new ValueTuple<System.Collections.Generic.List<TelriZo.TerminalClient.Wpf.Code.Models.ProdutoDadosTerminal>, string, bool>(list, retTexto, sucesso);
                }
            }
            catch (System.Exception ex)
            {
                result = new ValueTuple<System.Collections.Generic.List<TelriZo.TerminalClient.Wpf.Code.Models.ProdutoDadosTerminal>, string, bool>(list, ex.Message, false);
            }
            return result;
        }

        /// <summary>
        /// Sends empty strings for every filter, and no price table goes through
        /// FormatarCodigoLocalizar. Results and errors are handled as in the filtered out overload.
        /// </summary>
        public System.Collections.Generic.List<TelriZo.TerminalClient.Wpf.Code.Models.ProdutoDadosTerminal> BuscarProdutos(out string retTexto, out int retNumero)
        {
            System.Collections.Generic.List<TelriZo.TerminalClient.Wpf.Code.Models.ProdutoDadosTerminal> list = new System.Collections.Generic.List<TelriZo.TerminalClient.Wpf.Code.Models.ProdutoDadosTerminal>();
            System.Collections.Generic.List<TelriZo.TerminalClient.Wpf.Code.Models.ProdutoDadosTerminal> result;
            try
            {
                System.Data.DataTable dataTable = this._terminalClient.LocalizarProduto(out retTexto, out retNumero, Configuracoes.Usuario, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                if (dataTable == null || dataTable.Rows.Count == 0)
                {
                    result = list;
                }
                else
                {
                    foreach (object obj in dataTable.Rows)
                    {
                        System.Data.DataRow drProdutoDetalhes = (System.Data.DataRow)obj;
                        list.Add(new TelriZo.TerminalClient.Wpf.Code.Models.ProdutoDadosTerminal(drProdutoDetalhes));
                    }
                    result = list;
                }
            }
            catch (System.Exception ex)
            {
                retNumero = 1;
                retTexto = "Ocorreu um problema ao consultar os Produtos Detalhes: " + ex.Message;
                result = list;
            }
            return result;
        }

        /// <summary>
        /// The search is by code alone; idProduto only chooses among the results. For example, if
        /// code "10" returns IDs 3 and 5, idProduto 5 gives ID 5, while idProduto 9 or 0 gives ID
        /// 3. When the list is empty an alert is shown and null is returned. A failed search also
        /// gives an empty list, so it shows the same not-found alert, and the out values tell the
        /// two apart.
        /// </summary>
        public TelriZo.TerminalClient.Wpf.Code.Models.ProdutoDadosTerminal BuscarProdutoCodigo(int idProduto, string codProduto, int tabelaPreco, out string retTexto, out int retNumero)
        {
            TelriZo.TerminalClient.Wpf.Code.Models.ProdutoDadosTerminal result = null;
            System.Collections.Generic.List<TelriZo.TerminalClient.Wpf.Code.Models.ProdutoDadosTerminal> produtos = this.BuscarProdutos(string.Empty, string.Empty, codProduto, tabelaPreco, string.Empty, string.Empty, out retTexto, out retNumero);
            if (SeltaTix.Shared.Util.Converte.IsNullOrEmpty(produtos))
            {
                string mensagem = string.Empty;
                if (!string.IsNullOrWhiteSpace(codProduto) && codProduto.Length > 0)
                {
                    // The alert names the code when one was given, and the ID otherwise.
                    mensagem = "Não foi localizado nenhum produto com o código: " + codProduto;
                }
                else
                {
                    mensagem = string.Format("Não foi localizado nenhum produto com o ID: {0}", idProduto);
                }
                Configuracoes.MostrarMensagem("Localizar Produto", mensagem, Mensagem.TpMensagem.Alerta, new string[]
                {
                    "Ok"
                }, "Ok", null, true, true);
            }
            else
            {
                // An idProduto of 0 or less skips the ID match and takes the first row.
                if (idProduto > 0)
                {
                    try
                    {
                        result = produtos.FirstOrDefault((TelriZo.TerminalClient.Wpf.Code.Models.ProdutoDadosTerminal z) => z.IdProduto == idProduto);
                        if (result == null)
                        {
                            result = produtos.FirstOrDefault<TelriZo.TerminalClient.Wpf.Code.Models.ProdutoDadosTerminal>();
                        }
                    }
                    catch
                    {
                    }
                }
                else
                {
                    result = produtos.FirstOrDefault<TelriZo.TerminalClient.Wpf.Code.Models.ProdutoDadosTerminal>();
                }
            }
            return result;
        }

        /// <summary>
        /// Same selection as BuscarProdutoCodigo, but with no alert. Failure and no match both
        /// return null, and the caller reads the out values to tell them apart.
        /// </summary>
        public TelriZo.TerminalClient.Wpf.Code.Models.ProdutoDadosTerminal BuscarProdutoCodigoSemValidacao(int idProduto, string codProduto, int tabelaPreco, out string retTexto, out int retNumero)
        {
            TelriZo.TerminalClient.Wpf.Code.Models.ProdutoDadosTerminal result = null;
            System.Collections.Generic.List<TelriZo.TerminalClient.Wpf.Code.Models.ProdutoDadosTerminal> produtos = this.BuscarProdutos(string.Empty, string.Empty, codProduto, tabelaPreco, string.Empty, string.Empty, out retTexto, out retNumero);
            // Only retNumero 1 counts as failure here. That is the value the out overload sets on
            // an exception. Any other nonzero server code falls through, and any rows that came
            // back are still used.
            if (retNumero == 1)
            {
                result = null;
            }
            else
            {
                if (SeltaTix.Shared.Util.Converte.IsNullOrEmpty(produtos))
                {
                    result = null;
                }
                else
                {
                    if (idProduto > 0)
                    {
                        try
                        {
                            result = produtos.FirstOrDefault((TelriZo.TerminalClient.Wpf.Code.Models.ProdutoDadosTerminal z) => z.IdProduto == idProduto);
                            if (result == null)
                            {
                                result = produtos.FirstOrDefault<TelriZo.TerminalClient.Wpf.Code.Models.ProdutoDadosTerminal>();
                            }
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        result = produtos.FirstOrDefault<TelriZo.TerminalClient.Wpf.Code.Models.ProdutoDadosTerminal>();
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Note the tuple order (product, found, text), unlike the (list, text, success) order of
        /// the search methods. Found is false when retNumero is 1 or no rows came back, and true
        /// when a product was chosen by the same ID-then-first rule.
        /// </summary>
        public ValueTuple<TelriZo.TerminalClient.Wpf.Code.Models.ProdutoDadosTerminal, bool, string> BuscarProdutoCodigoSemValidacao(int idProduto, string codProduto, int tabelaPreco)
        {
            TelriZo.TerminalClient.Wpf.Code.Models.ProdutoDadosTerminal produto = null;
            string retTexto = string.Empty;
            int retNumero = 0;
            System.Collections.Generic.List<TelriZo.TerminalClient.Wpf.Code.Models.ProdutoDadosTerminal> produtos = this.BuscarProdutos(string.Empty, string.Empty, codProduto, tabelaPreco, string.Empty, string.Empty, out retTexto, out retNumero);
            ValueTuple<TelriZo.TerminalClient.Wpf.Code.Models.ProdutoDadosTerminal, bool, string> result;
            if (retNumero == 1)
            {
                result = new ValueTuple<TelriZo.TerminalClient.Wpf.Code.Models.ProdutoDadosTerminal, bool, string>(null, false, retTexto);
            }
            else
            {
                if (SeltaTix.Shared.Util.Converte.IsNullOrEmpty(produtos))
                {
                    result = new ValueTuple<TelriZo.TerminalClient.Wpf.Code.Models.ProdutoDadosTerminal, bool, string>(null, false, retTexto);
                }
                else
                {
                    if (idProduto > 0)
                    {
                        try
                        {
                            produto = produtos.FirstOrDefault((TelriZo.TerminalClient.Wpf.Code.Models.ProdutoDadosTerminal z) => z.IdProduto == idProduto);
                            if (produto == null)
                            {
                                produto = produtos.FirstOrDefault<TelriZo.TerminalClient.Wpf.Code.Models.ProdutoDadosTerminal>();
                            }
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        produto = produtos.FirstOrDefault<TelriZo.TerminalClient.Wpf.Code.Models.ProdutoDadosTerminal>();
                    }
                    result = new ValueTuple<TelriZo.TerminalClient.Wpf.Code.Models.ProdutoDadosTerminal, bool, string>(produto, true, retTexto);
                }
            }
            return result;
        }

        public int SalvarItemTrataDados(string codigo, int idPedido, string vendedor, out string retTexto, out bool sucesso)
        {
            decimal vUnCom = 0M;
            int retNumero = 0;
            // A null vendedor falls back to the logged-in user, but an empty string is sent as it
            // is. The unit price the service returns in vUnCom is not used here.
            int result = this._terminalClient.TrataDadosV2(out retTexto, out retNumero, out vUnCom, (vendedor == null) ? Configuracoes.Usuario : vendedor, codigo, idPedido, Configuracoes.CobrarCouvertGarcon, Configuracoes.CobrarCouvertGarcon, Configuracoes.VariavelSalaoSetor);
            // sucesso is true only when retNumero is 0. The server's integer result is returned
            // unchanged whatever the outcome.
            if (retNumero == 0)
            {
                sucesso = true;
            }
            else
            {
                sucesso = false;
            }
            return result;
        }

        /// <summary>
        /// Pass-through to PedidoItensSalvarMarket. The nullable idProduto and marketTp are sent as
        /// given, and the server's int result and out values are returned as they are.
        /// </summary>
        public int SalvarProdutoMarket(out string retTexto, out int retNumero, string usuario, int idItem, int? idProduto, int idPedido, string codVendedor, string codigo, string uCom, decimal vOrig, decimal vUnCom, decimal qtde, string infAdic, string descProduto, string categoria, string subcategoria, string setor, string localizacao, string marketCNPJ, int? marketTp, string marketLoja, string marketReferenciaId, string variavelSalaoSetor)
        {
            return this._terminalClient.PedidoItensSalvarMarket(out retTexto, out retNumero, usuario, idItem, idProduto, idPedido, codVendedor, codigo, uCom, vOrig, vUnCom, qtde, infAdic, descProduto, categoria, subcategoria, setor, localizacao, marketCNPJ, marketTp, marketLoja, marketReferenciaId, variavelSalaoSetor);
        }

        public int PedidoItensSalvar(out string retTexto, out int retNumero, string usuario, int idItem, int idPedido, string codVendedor, string codigo, string uCom, decimal vOrig, decimal vUnCom, decimal qtde, string infAdic, string descProduto, string categoria, string subcategoria, string setor, string localizacao, string variavelSalaoSetor)
        {
            // Always sends null in the argument after idItem, the place where SalvarProdutoMarket
            // passes idProduto.
            return this._terminalClient.PedidoItensSalvar(out retTexto, out retNumero, usuario, idItem, null, idPedido, codVendedor, codigo, uCom, vOrig, vUnCom, qtde, infAdic, descProduto, categoria, subcategoria, setor, localizacao, variavelSalaoSetor);
        }

        /// <summary>
        /// Stock lookups over the client clProdutoService hands in. The internal constructor limits
        /// creation to this assembly.
        /// </summary>
        public class clProdutoEstoque
        {
            private readonly TelriZo.TerminalClient.Wpf.wsTerminalServer.ITerminal _terminalClient;

            internal clProdutoEstoque(TelriZo.TerminalClient.Wpf.wsTerminalServer.ITerminal service)
            {
                this._terminalClient = service;
            }

            /// <summary>
            /// The service call sits outside the try, so exceptions from the call reach the caller.
            /// Only row conversion errors are caught; they set retNumero to 1 and put the message
            /// after a fixed prefix. Rows are converted whatever retNumero is, and each row also
            /// receives codigo.
            /// </summary>
            public System.Collections.Generic.List<TelriZo.TerminalClient.Wpf.Code.Models.Produtos.ProdutoEstoqueTerminal> BuscarProdutoEstoque(string codigo, out string retTexto, out int retNumero)
            {
                System.Collections.Generic.List<TelriZo.TerminalClient.Wpf.Code.Models.Produtos.ProdutoEstoqueTerminal> list = new System.Collections.Generic.List<TelriZo.TerminalClient.Wpf.Code.Models.Produtos.ProdutoEstoqueTerminal>();
                System.Data.DataTable dataTable = this._terminalClient.LocalizarProdutoEstoque(out retTexto, out retNumero, Configuracoes.Usuario, codigo);
                System.Collections.Generic.List<TelriZo.TerminalClient.Wpf.Code.Models.Produtos.ProdutoEstoqueTerminal> result;
                try
                {
                    if (dataTable == null || dataTable.Rows.Count == 0)
                    {
                        result = list;
                    }
                    else
                    {
                        foreach (object obj in dataTable.Rows)
                        {
                            System.Data.DataRow drProdutoDetalhes = (System.Data.DataRow)obj;
                            list.Add(new TelriZo.TerminalClient.Wpf.Code.Models.Produtos.ProdutoEstoqueTerminal(drProdutoDetalhes, codigo));
                        }
                        result = list;
                    }
                }
                catch (System.Exception ex)
                {
                    retNumero = 1;
                    retTexto = "Ocorreu um problema ao consultar os Produtos Detalhes: " + ex.Message;
                    result = list;
                }
                return result;
            }

            /// <summary>
            /// Returns (list, text, success), where success means retNumero == 0, and rows are read
            /// only on success. As in the out overload, the service call is outside the try, so
            /// only conversion errors are caught; the text then becomes the bare exception message.
            /// </summary>
            public ValueTuple<System.Collections.Generic.List<TelriZo.TerminalClient.Wpf.Code.Models.Produtos.ProdutoEstoqueTerminal>, string, bool> BuscarProdutoEstoque(string codigo)
            {
                System.Collections.Generic.List<TelriZo.TerminalClient.Wpf.Code.Models.Produtos.ProdutoEstoqueTerminal> list = new System.Collections.Generic.List<TelriZo.TerminalClient.Wpf.Code.Models.Produtos.ProdutoEstoqueTerminal>();
                string retTexto = string.Empty;
                int retNumero = 0;
                bool sucesso = false;
                System.Data.DataTable dataTable = this._terminalClient.LocalizarProdutoEstoque(out retTexto, out retNumero, Configuracoes.Usuario, codigo);
                ValueTuple<System.Collections.Generic.List<TelriZo.TerminalClient.Wpf.Code.Models.Produtos.ProdutoEstoqueTerminal>, string, bool> result;
                try
                {
                    sucesso = (retNumero == 0);
                    if (!sucesso)
                    {
                        result = new ValueTuple<System.Collections.Generic.List<TelriZo.TerminalClient.Wpf.Code.Models.Produtos.ProdutoEstoqueTerminal>, string, bool>(list, retTexto, sucesso);
                    }
                    else if (dataTable == null || dataTable.Rows.Count == 0)
                    {
                        result = new ValueTuple<System.Collections.Generic.List<TelriZo.TerminalClient.Wpf.Code.Models.Produtos.ProdutoEstoqueTerminal>, string, bool>(list, retTexto, sucesso);
                    }
                    else
                    {
                        foreach (object obj in dataTable.Rows)
                        {
                            System.Data.DataRow drProdutoDetalhes = (System.Data.DataRow)obj;
                            list.Add(new TelriZo.TerminalClient.Wpf.Code.Models.Produtos.ProdutoEstoqueTerminal(drProdutoDetalhes, codigo));
                        }
                        result = new ValueTuple<System.Collections.Generic.List<TelriZo.TerminalClient.Wpf.Code.Models.Produtos.ProdutoEstoqueTerminal>, string, bool>(list, retTexto, sucesso);
                    }
                }
                catch (System.Exception ex)
                {
                    retNumero = 1;
                    retTexto = ex.Message;
                    result = new ValueTuple<System.Collections.Generic.List<TelriZo.TerminalClient.Wpf.Code.Models.Produtos.ProdutoEstoqueTerminal>, string, bool>(list, retTexto, sucesso);
                }
                return result;
            }
        }

        /// <summary>
        /// Handles the options of an order item, using the client clProdutoService hands in.
        /// </summary>
        public class clProdutoAcompanhamento
        {
            private readonly TelriZo.TerminalClient.Wpf.wsTerminalServer.ITerminal _terminalClient;

            internal clProdutoAcompanhamento(TelriZo.TerminalClient.Wpf.wsTerminalServer.ITerminal service)
            {
                this._terminalClient = service;
            }

            /// <summary>
            /// Looks up the options for idItem and builds one ProdutoAcompanhamentoTerminal per
            /// row, passing idItem along. The service call is outside the try. Conversion errors
            /// set retNumero to 1, and the list keeps any rows converted before the error.
            /// </summary>
            public System.Collections.Generic.List<TelriZo.TerminalClient.Wpf.Code.Models.Produtos.ProdutoAcompanhamentoTerminal> BuscarAcompanhamentos(int idItem, out string retTexto, out int retNumero)
            {
                System.Collections.Generic.List<TelriZo.TerminalClient.Wpf.Code.Models.Produtos.ProdutoAcompanhamentoTerminal> list = new System.Collections.Generic.List<TelriZo.TerminalClient.Wpf.Code.Models.Produtos.ProdutoAcompanhamentoTerminal>();
                retTexto = string.Empty;
                retNumero = 0;
                System.Data.DataTable dataTable = this._terminalClient.LocalizarOpcoes(out retTexto, out retNumero, Configuracoes.Usuario, idItem);
                System.Collections.Generic.List<TelriZo.TerminalClient.Wpf.Code.Models.Produtos.ProdutoAcompanhamentoTerminal> result;
                try
                {
                    if (dataTable == null || dataTable.Rows.Count == 0)
                    {
                        result = list;
                    }
                    else
                    {
                        foreach (object obj in dataTable.Rows)
                        {
                            System.Data.DataRow drAcompanhamentos = (System.Data.DataRow)obj;
                            list.Add(new TelriZo.TerminalClient.Wpf.Code.Models.Produtos.ProdutoAcompanhamentoTerminal(drAcompanhamentos, idItem));
                        }
                        result = list;
                    }
                }
                catch (System.Exception ex)
                {
                    retNumero = 1;
                    retTexto = "Ocorreu um problema ao consultar os Acompanhamentos Detalhes: " + ex.Message;
                    result = list;
                }
                return result;
            }

            /// <summary>
            /// Pass-through that saves an option text for idItem under the logged-in user. The
            /// service's int result is returned unchanged.
            /// </summary>
            public int SalvarAcompanhamento(int idItem, string descAcompanhamento, out string retTexto, out int retNumero)
            {
                return this._terminalClient.PedidoItensOpcoesSalvar(out retTexto, out retNumero, Configuracoes.Usuario, idItem, descAcompanhamento);
            }

            /// <summary>
            /// Pass-through that cancels the option idOpcao. The service's bool result and out
            /// values are returned as they are.
            /// </summary>
            public bool CancelarAcompanhamento(int idOpcao, out string retTexto, out int retNumero)
            {
                return this._terminalClient.PedidoItensOpcoesCancelar(out retTexto, out retNumero, Configuracoes.Usuario, idOpcao);
            }
        }
    }
}
