/*
 * Reads the scale through clDispositivos.Balanca and turns readings into shared operation state
 * and receipt text. RetornaQtdeBalanca takes one reading, passes it to ControllerRetornoBalanca
 * and raises problem flags on OperacaoBalanca and RetornoBalanca. ComunicarBalanca copies the
 * quantity already stored in OperacaoBalanca.QuantidadeProdBalanca into ProdutoBalanca.
 * FormatRetornoBalanca builds one fixed-width item line.
 */
using TelriZo.TerminalClient.Wpf.Code.AutoAtendimentoBalanca.Controllers;
using TelriZo.TerminalClient.Wpf.Code.AutoAtendimentoBalanca.Models;
using Zenlenex_Framework.Util;
using Zenlenex_PDV.Dispositivos.LerPeso;
using System;

namespace TelriZo.TerminalClient.Wpf.Code.AutoAtendimentoBalanca.Services
{
    public class BalancaService
    {
        /// <summary>
        /// Returns the weight, or null when the device call throws; even a null is passed on to
        /// TratarRetornoBalanca, so the controller also handles failed readings.
        /// </summary>
        public static decimal? RetornaQtdeBalanca()
        {
            decimal? peso = null;
            try
            {
                Console.WriteLine("INICIO LEITURA DA BALANÇA");
                Log.SalvarLogDia(MensagensBalanca.PREFIXO_LOG, string.Format("Fazendo leitura da balança."));

                try
                {
                    peso = clDispositivos.Balanca.PegarPeso();
                    Log.SalvarLogDia(MensagensBalanca.PREFIXO_LOG, string.Format("Leitura realizada! Retorno: {0}", peso));
                    Console.WriteLine($"LEITURA REALIZADA: {peso}");
                }
                catch (AccessViolationException e)
                {
                    Log.SalvarLogDia(MensagensBalanca.PREFIXO_LOG, "FALHA (AccessViolationException): " + e.Message);
                }
                catch (Exception e)
                {
                    Log.SalvarLogDia(MensagensBalanca.PREFIXO_LOG, "FALHA (Exception): " + e.Message);
                }

                ControllerRetornoBalanca.TratarRetornoBalanca(peso);

                // When the device reports RetNumero equal to 1, both the processing-message flag
                // and the problem flag are set. If Balanca cannot be cast to Propriedades, the
                // cast throws and the outer catch returns null even after a good reading.
                if (((Propriedades)clDispositivos.Balanca).RetNumero == 1)
                {
                    OperacaoBalanca.ProcessandoMensagem = true;
                    RetornoBalanca.Problemas = true;
                }
            }
            catch
            {
                peso = null;
            }
            return peso;
        }

        /// <summary>
        /// Builds one receipt line. With Qcom exactly 1, the description is cut and padded to 40
        /// characters, then " R$ " and the price with two decimals: "ARROZ" at 12.5 gives "ARROZ",
        /// 35 spaces, " R$ 12.50". Otherwise the line is the quantity with three decimals padded to
        /// 7, then " x ", the description cut and padded to 30, then the price: Qcom 0.75 starts
        /// "0.750   x ". A null description throws, and the method then returns an empty string.
        /// </summary>
        public string FormatRetornoBalanca(string xdescProduto, decimal Vprod, decimal Qcom)
        {
            try
            {
                int tamanhoDescricao = 30;
                if (Qcom == 1)
                {
                    tamanhoDescricao = 40;
                    if (xdescProduto.Length < 40)
                        tamanhoDescricao = xdescProduto.Length;
                    string linhaDescricao = xdescProduto.Substring(0, tamanhoDescricao).PadRight(40, ' ') + " R$ ";
                    decimal valorProduto = Converte.CDecimal(Vprod, 2);
                    return linhaDescricao + valorProduto.ToString("0.00");
                }
                if (xdescProduto.Length < 30)
                    tamanhoDescricao = xdescProduto.Length;
                decimal qtdeArredondada = Converte.CDecimal(Qcom, 4);
                string textoQtde = qtdeArredondada.ToString("0.000").PadRight(7, ' ');
                string textoDescricao = xdescProduto.Substring(0, tamanhoDescricao).PadRight(30, ' ');
                decimal valorArredondado = Converte.CDecimal(Vprod, 2);
                string textoValor = valorArredondado.ToString("0.00");
                return textoQtde + " x " + textoDescricao + " R$ " + textoValor;
            }
            catch (Exception ex)
            {
                if (Configuracoes.LogAtivo)
                    Log.SalvarLogDia(MensagensBalanca.PREFIXO_LOG, "FALHA NA LEITURA DA BALANÇA\nNÃO FOI POSSIVEL OBTER A QUANTIDADE. Motivo: " + ex.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// Acts only when a scale model is configured and a quantity is stored. ControleQtdBalanca
        /// becomes the quantity rounded to three places and shown with four, then "*" and the
        /// product code: 1.25 with code 123 gives "1.2500*123", using the current culture's decimal
        /// separator.
        /// </summary>
        public void ComunicarBalanca()
        {
            try
            {
                if (clDispositivos.Balanca.ModeloBalanca != clLerPeso.TpModeloBal.Nenhuma)
                {
                    decimal? qtdeBalanca = OperacaoBalanca.QuantidadeProdBalanca;
                    if (qtdeBalanca.HasValue)
                    {
                        ProdutoBalanca.QuantidadeProduto = Converte.ToDecimal(qtdeBalanca, 3);
                        OperacaoBalanca.ControleQtdBalanca = Converte.ToDecimal(qtdeBalanca, 3).ToString("F4") + "*" + ProdutoBalanca.CodigoProduto;
                    }
                }
            }
            catch (Exception ex)
            {
                if (Configuracoes.LogAtivo)
                    Log.SalvarLogDia(MensagensBalanca.PREFIXO_LOG, "FALHA NA LEITURA DO PESO NA BALANÇA. VERIFIQUE SE A BALANÇA ESTA CONECTADA CORRETAMENTE OU ENTRE EM CONTATO COM O SUPORTE. \nMotivo: " + ex.Message);
            }
        }
    }
}
