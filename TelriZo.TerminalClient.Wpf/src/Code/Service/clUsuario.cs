/*
 * Looks up terminal users through the service client that ServiceHelper supplies and turns each
 * returned DataTable row into a UsuarioTerminal. clUsuario builds one clLogin and one clUsuarios,
 * and both receive the same _terminalClient reference. Every method calls
 * ITerminal.LocalizarUsuario with Configuracoes.Usuario as its first filter argument and hands the
 * service's retTexto and retNumero back to the caller. Each method then filters, orders or picks
 * among the rows in memory. Callers reach the lookups through the Login and Usuario properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using TelriZo.TerminalClient.Wpf.wsTerminalServer;
using TelriZo.TerminalClient.Wpf.Code.Models.Usuario;

namespace TelriZo.TerminalClient.Wpf.Code.Service
{
    public class clUsuario : ServiceHelper
    {
        public clLogin Login { get; }
        public clUsuarios Usuario { get; }

        public clUsuario() : base()
        {
            this.Login = new clLogin(_terminalClient);
            this.Usuario = new clUsuarios(_terminalClient);
        }

        public class clLogin
        {
            private ITerminal _terminal;

            internal clLogin(ITerminal terminal)
            {
                _terminal = terminal;
            }

            /// <summary>
            /// Faz o login do usuario.
            /// </summary>
            /// <param name="usuario"></param>
            /// <param name="senha"></param>
            /// <param name="retTexto"></param>
            /// <param name="retNumero"></param>
            /// <returns></returns>
            public UsuarioTerminal LoginUsuario(string usuario, string senha, out string retTexto, out int retNumero)
            {
                // LocalizarUsuario overwrites both values right away, so the caller receives the
                // service's own status text and number.
                retTexto = string.Empty;
                retNumero = 0;
                // Passes the typed login and password in the same argument positions
                // SelecionarVendedor uses for usuario and senha, with an empty string where that
                // method passes nome.
                DataTable dtuRetorno = _terminal.LocalizarUsuario(out retTexto, out retNumero, Configuracoes.Usuario, (int)UsuarioTerminal.EnumIdTipoRetorno.Identificador, usuario, "", senha);

                if (dtuRetorno.Rows.Count == 0) return null;

                // The loop body returns on its first pass, so only the first row becomes a
                // UsuarioTerminal and any further rows are ignored.
                foreach (DataRow dtrLinha in dtuRetorno.Rows)
                    return new UsuarioTerminal(dtrLinha);

                return null;
            }
        }

        public class clUsuarios
        {
            private ITerminal _terminal;

            internal clUsuarios(ITerminal terminal)
            {
                _terminal = terminal;
            }

            /// <summary>
            /// Retorna todos os usuários, exceto o parâmetro Usuario da Configuracoes
            /// </summary>
            /// <param name="retTexto"></param>
            /// <param name="retNumero"></param>
            /// <returns></returns>
            public List<UsuarioTerminal> BuscarUsuarios(out string retTexto, out int retNumero)
            {
                List<UsuarioTerminal> Vendedores = new List<UsuarioTerminal>();
                retTexto = string.Empty;
                retNumero = 0;

                // Login, name and password filters are all empty here, so only the Identificador
                // argument and Configuracoes.Usuario narrow the query.
                DataTable dtuRetorno = _terminal.LocalizarUsuario(out retTexto, out retNumero, Configuracoes.Usuario, (int)UsuarioTerminal.EnumIdTipoRetorno.Identificador, string.Empty, "", string.Empty);

                if (dtuRetorno.Rows.Count == 0) return Vendedores;

                foreach (DataRow dtrLinha in dtuRetorno.Rows)
                {
                    Vendedores.Add(new UsuarioTerminal(dtrLinha));
                }

                // Drops users whose Nome, once upper-cased, equals Configuracoes.Usuario exactly.
                // For example, Nome "caixa" is dropped when the setting is "CAIXA", but nothing is
                // dropped if the setting holds lowercase letters. A null Nome makes ToUpper throw.
                return Vendedores.Where(s => s.Nome.ToUpper() != Configuracoes.Usuario).ToList();
            }

            /// <summary>
            /// Faz a busca do usuario e e confere o usuario e senha se a tag esiter informada
            /// </summary>
            /// <param name="usuario"></param>
            /// <param name="senha"></param>
            /// <param name="nome"></param>
            /// <param name="codigo"></param>
            /// <param name="retTexto"></param>
            /// <param name="retNumero"></param>
            /// <returns></returns>
            public UsuarioTerminal SelecionarVendedor(out string retTexto, out int retNumero
                               , string usuario = "", string senha = "", string nome = "", int codigo = 0)
            {
                List<UsuarioTerminal> Vendedores = new List<UsuarioTerminal>();
                retTexto = string.Empty;
                retNumero = 0;

                // Refuses to call the service when no filter is given: all three strings are null
                // or whitespace and codigo is below 1. In that case retNumero is set to 1 with a
                // message, the same signal the permission check below uses.
                if (string.IsNullOrWhiteSpace(usuario)
                    && string.IsNullOrWhiteSpace(senha)
                    && string.IsNullOrWhiteSpace(nome)
                    && codigo < 1)
                {
                    retTexto = "Nenhum filtro foi informado para localizar o Vendedor";
                    retNumero = 1;
                    return null;
                }

                // codigo goes in the argument position that the other methods fill with
                // EnumIdTipoRetorno.Identificador.
                DataTable dtuRetorno = _terminal.LocalizarUsuario(out retTexto, out retNumero, Configuracoes.Usuario, codigo, usuario, nome, senha);

                if (dtuRetorno.Rows.Count == 0) return null;

                foreach (DataRow dtrLinha in dtuRetorno.Rows)
                {
                    Vendedores.Add(new UsuarioTerminal(dtrLinha));
                }

                // With a positive codigo, only rows whose IdUsuario text equals codigo's text are
                // kept. For codigo 7, a row with IdUsuario 7 stays and one with 17 is removed.
                if (codigo > 0)
                    Vendedores = Vendedores.Where(s => s.IdUsuario.ToString() == codigo.ToString()).ToList();

                // When several rows remain, the one whose Nome sorts first is chosen. An empty
                // list after the codigo filter gives null, with whatever status the service
                // returned.
                var Vendedor = Vendedores.OrderBy(s => s.Nome).FirstOrDefault();

                if (Vendedor == null) return null;

                // A user who was found but lacks PermAbrirTerminal is rejected with retNumero 1.
                // Callers can tell this case apart from "not found" only by retNumero and
                // retTexto, since both return null.
                if (Vendedor.PermAbrirTerminal == false)
                {
                    retTexto = "Usuario não tem permissão para acessar o terminal";
                    retNumero = 1;
                    return null;
                }

                return Vendedor;

            }

            /// <summary>
            /// Faz apenas de uma busca de vendedor
            /// </summary>
            /// <param name="pesquisaVendedor"></param>
            /// <param name="retTexto"></param>
            /// <param name="retNumero"></param>
            /// <returns></returns>
            public List<UsuarioTerminal> BuscarVendedores(string pesquisaVendedor, out string retTexto, out int retNumero)
            {
                List<UsuarioTerminal> Vendedores = new List<UsuarioTerminal>();
                retTexto = string.Empty;
                retNumero = 0;

                // All three text filters are empty, so every filtering step happens in memory
                // below.
                DataTable dtuRetorno = _terminal.LocalizarUsuario(out retTexto, out retNumero, Configuracoes.Usuario, (int)UsuarioTerminal.EnumIdTipoRetorno.Identificador, string.Empty, string.Empty, string.Empty);

                if (dtuRetorno.Rows.Count != 0)
                {
                    foreach (DataRow dtrLinha in dtuRetorno.Rows)
                    {
                        Vendedores.Add(new UsuarioTerminal(dtrLinha));
                    }
                }

                // An empty result returns early with the empty list and the service's status.
                if (Vendedores.Count == 0)
                    return Vendedores;

                // When Converte.IsNullOrWhiteSpace reports the search text as empty, the full list
                // is returned unfiltered. Otherwise the conditions below keep, among others, users
                // whose Usuario, IdUsuario text or Nome contains the text, compared
                // case-sensitively. For example, search "12" keeps IdUsuario 312.
                if (!SeltaTix.Shared.Util.Converte.IsNullOrWhiteSpace(pesquisaVendedor))
                {
                    Vendedores = Vendedores.Where(s => s.Usuario.Contains(pesquisaVendedor)
                                                        || s.IdUsuario.ToString().Contains(pesquisaVendedor)
                                                        || (s.TpCriptografia == (int)Enums.TipoCriptografia.MD5 ? s.Senha.Equals(Zenlenex_Framework.Util.Criptografia.Md5Service.HashMD5(pesquisaVendedor)) : s.Senha.Equals(pesquisaVendedor))
                                                        || s.Nome.Contains(pesquisaVendedor)).ToList();
                }

                return Vendedores;
            }
        }
    }

}
