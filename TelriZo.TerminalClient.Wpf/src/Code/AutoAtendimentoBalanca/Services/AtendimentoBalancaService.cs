/*
 * Prepares and resets the static state of one scale attendance: it copies the logged-in user into
 * ProdutoBalanca as seller, and clears ProdutoBalanca and OperacaoBalanca between attendances.
 */
using TelriZo.TerminalClient.Wpf.Code.AutoAtendimentoBalanca.Models;
using Zenlenex_Framework.Util;
using System;
using TelriZo.TerminalClient.Wpf.Code.AutoAtendimentoBalanca.Controllers;

namespace TelriZo.TerminalClient.Wpf.Code.AutoAtendimentoBalanca.Services
{
    public class AtendimentoBalancaService
    {
        /// <summary>
        /// Copies UsuarioId and the upper-cased Usuario; an empty name falls back to seller code 1
        /// and a fixed name. A null Usuario makes ToUpper throw, so the catch only logs and
        /// CodigoVendedor keeps the value already copied.
        /// </summary>
        public void VerificarVendedor()
        {
            try
            {
                ProdutoBalanca.CodigoVendedor = Configuracoes.UsuarioId.ToString();
                ProdutoBalanca.Vendedor = Configuracoes.Usuario.ToUpper();

                if (string.IsNullOrEmpty(ProdutoBalanca.Vendedor))
                {
                    ProdutoBalanca.CodigoVendedor = "1";
                    ProdutoBalanca.Vendedor = "Zenlenex";
                }
            }
            catch (Exception e)
            {
                if (Configuracoes.LogAtivo)
                    Log.SalvarLogDia(MensagensBalanca.PREFIXO_LOG, string.Format("FALHA AO DEFINIR VENDEDOR | VENDEDOR DEFINIDO: {0} Motivo: {1}", ProdutoBalanca.Vendedor, e.Message));
            }
        }

        /// <summary>
        /// Static, so it can be called without an instance; it clears the product data first and
        /// then the operation data.
        /// </summary>
        public static void LimparVariaveis()
        {
            ProdutoBalanca.Limpar();
            OperacaoBalanca.Limpar();
        }
    }
}
