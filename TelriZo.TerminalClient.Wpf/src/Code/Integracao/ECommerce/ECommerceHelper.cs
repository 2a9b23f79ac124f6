/*
 * Keeps a local cache of e-commerce application data under an Integracao folder in the current
 * working directory and answers lookups from it. GerarDados asks the configured AplicacaoService
 * for the application list, downloads each application's image to Integracao/Imagens/<code>.png,
 * and writes code, image URI and description to dadosEcommerce.json. ToIntegracaoName and
 * GetImageIntegracao read that cache, call GerarDados when the file, code or image is missing,
 * then look again before falling back to a default. ToPossivelAlterarStatusEmOutrasOpcoes does not
 * use the cache.
 */
using System;
using System.IO;
using System.Linq;
using SeltaTix.Estrutura.Models.Enums;
using System.Collections.Generic;
using Zenlenex_Framework.Util;
using SeltaTix.Estrutura.Models.InterfaceModels;
using SeltaTix.Models;
using SeltaTix.Models.Aplicacao;
using SeltaTix.Shared.Util;
using TelriZo.TerminalClient.Wpf.Code.Integracao.ECommerce.Aplicacoes;
using TelriZo.TerminalClient.Wpf.Code.Integracao.ECommerce.Models;
using TelriZo.TerminalClient.Wpf.Code.Integracao.Modelo;
using Converte = SeltaTix.Shared.Util.Converte;
using Log = SeltaTix.Shared.Util.Log;

#pragma warning disable CS0168 // A variável é declarada, mas nunca usada
#pragma warning disable CS0618

namespace TelriZo.TerminalClient.Wpf.Code.Integracao.ECommerce
{
    public static class ECommerceHelper
    {
        private const string _dadosEcommerceArquivoNome = "dadosEcommerce.json";

        private const string _pastaLocal = "Integracao";


        /// <summary>
        /// Extension on an application code that returns its description from the cache. It returns
        /// "NÃO LOCALIZADO" when the code cannot be found or any exception occurs, and the
        /// exception is logged. The loop regenerates the cache at most twice: once when the file
        /// does not exist yet, and once more when the code is not in the list read. A second miss
        /// ends the loop, so a code the service never returns costs a service call and image
        /// downloads on every call.
        /// </summary>
        public static string ToIntegracaoName(this int tpIntegracao)
        {
            try
            {
                var gerarAgora = false;

                var cont = 0;
                
                for (;;)
                {
                    var pastaLocal = Path.Combine(Directory.GetCurrentDirectory(), _pastaLocal);
                    
                    if (!Directory.Exists(pastaLocal))
                    {
                        Directory.CreateDirectory(pastaLocal);
                    }

                    var path = Path.Combine(pastaLocal ,_dadosEcommerceArquivoNome);

                    var jsonString = string.Empty;

                    if (File.Exists(path))
                    {
                        jsonString = File.ReadAllText(path);
                    }
                    else if (cont == 0)
                    {
                        // cont limits the missing-file regeneration to the first pass. If the file
                        // is still absent afterwards, the empty text falls through to the lookup
                        // below.
                        cont++;

                        GerarDados();

                        continue;
                    }
                
                    var listaAplicacoesEcommers = new List<AplicacaoDadosEcommerce>();

                    // An empty or whitespace file is treated as an empty list, which skips the
                    // lookup and goes straight to regeneration.
                    if (!Converte.IsNullOrWhiteSpace(jsonString))
                    {
                        listaAplicacoesEcommers = Converte.ToDeserializeJson<List<AplicacaoDadosEcommerce>>(jsonString);
                    }

                    if (!Converte.IsNullOrEmpty(listaAplicacoesEcommers))
                    {
                        // If the cache holds duplicate codes, the first matching entry wins.
                        var aplicacao = listaAplicacoesEcommers.FirstOrDefault(s => s.CodigoAplicacao == tpIntegracao);

                        if (aplicacao != null)
                        {
                            return aplicacao.Descricacao;
                        }
                    }

                    if (gerarAgora)
                    {
                        break;
                    }
                    else
                    {
                        GerarDados();

                        gerarAgora = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.SalvarLog($"Erro: ToIntegracaoName \r\n {ex.Message} \n\r\n\r {ex.ToString()} ");
            }

            return "NÃO LOCALIZADO";
        }

        /// <summary>
        /// Rebuilds dadosEcommerce.json from the service. A failing service call is logged and
        /// leaves the list empty, so the file is then overwritten with an empty list. Errors while
        /// creating the folder or writing the file are not caught here and reach the caller's
        /// catch.
        /// </summary>
        private static void GerarDados()
        {
            var aplicacoes = new List<AplicacaoZenlenex>();
            try
            {
                aplicacoes = Configuracoes.ECommerce.IntegracaoEcommerce.AplicacaoService.BuscarAplicacao();
            }
            catch (Exception ex)
            {
                Log.SalvarLog($"Erro: Obeter aplicações \r\n {ex.Message} \n\r\n\r {ex.ToString()} ");
            }

            var pastaLocal = Path.Combine(Directory.GetCurrentDirectory(), _pastaLocal);

            if (!Directory.Exists(pastaLocal))
            {
                Directory.CreateDirectory(pastaLocal);
            }

            var aplicacoesEcommerce = new List<AplicacaoDadosEcommerce>();

            var path = Path.Combine(pastaLocal, _dadosEcommerceArquivoNome);

            foreach (var aplicacao in aplicacoes)
            {
                using (var webClient = new System.Net.WebClient())
                {
                    // Applications without an image URI are left out of the cache entirely, so
                    // ToIntegracaoName cannot find their description.
                    if (aplicacao.UriImagem == null)
                    {
                        continue;

                    }
                    try
                    {
                        var caminhoPastaImagens = Path.Combine(pastaLocal, "Imagens");

                        if (!Directory.Exists(caminhoPastaImagens))
                        {
                            Directory.CreateDirectory(caminhoPastaImagens);
                        }
                            var imagemPath = Path.Combine(caminhoPastaImagens, $"{aplicacao.CodigoAplicacao}.png");
                        
                        // The image file is created empty, or an existing one is opened and
                        // closed, before DownloadFile writes over it.
                        if (!File.Exists(imagemPath))
                        {
                            File.Create(imagemPath).Close();
                        }
                        else
                        {
                            File.Open(imagemPath, FileMode.Open).Close();
                        }
                        
                        webClient.DownloadFile(aplicacao.UriImagem, imagemPath);

                    }
                    catch (Exception ex)
                    {
                        // A failed image step is logged with the application code, and the
                        // application is still added to the list below.
                        Log.SalvarLog("Erro ao gerar imagem Aplicacao", $"{ex?.ToString()}" + $"Erro ao gerar Imagem Aplicacao {aplicacao.CodigoAplicacao}");
                    }
                    

                    aplicacoesEcommerce.Add(new AplicacaoDadosEcommerce
                    {
                        CodigoAplicacao = aplicacao.CodigoAplicacao,
                        UriImagem = aplicacao.UriImagem,
                        Descricacao = aplicacao.DescricaoAplicacao
                    });
                }
            }

            // The whole file is replaced, so entries from earlier runs that the service no longer
            // returns disappear.
            var jsonString = Converte.ToSerializeJson(aplicacoesEcommerce);
            
            File.WriteAllText(path, jsonString);
        }

        /// <summary>
        /// Extension that says whether an order's status may be changed from other options, and
        /// every call is logged first. Most listed codes allow it only for Novo or Confirmado,
        /// while codes 99001020 and 99001010 also allow CaixaAguardandoAceite. Any code not listed
        /// returns false.
        /// </summary>
        public static bool ToPossivelAlterarStatusEmOutrasOpcoes(this IPedidoZenlenex pedido)
        {
            Log.SalvarLogDia("AlterarStatus", $"Pedido: {pedido.Id} Status: {pedido.TpStatusPedido} Aplicacao: {pedido.CodigoAplicacao}");
            switch (pedido.CodigoAplicacao)
            {
                case 100001: //Cardaps
                case 99001030: //Orderbit
                case 99001040: //Lojaintegrada
                case 99001060: //ZenlenexLoja
                case 99001070: //ClickMix
                    if (pedido.TpStatusPedido == StatusPedidoEnum.Novo
                        || pedido.TpStatusPedido == StatusPedidoEnum.Confirmado
                        )
                    {
                        return true;
                    }

                    return false;

                case 99001020: //Delivery Vip

                    if (pedido.TpStatusPedido == StatusPedidoEnum.Novo
                        || pedido.TpStatusPedido == StatusPedidoEnum.Confirmado
                        || pedido.TpStatusPedido == StatusPedidoEnum.CaixaAguardandoAceite
                    )
                    {
                        return true;
                    }

                    return false;

                case 99001010: //Ifood

                    if (pedido.TpStatusPedido == StatusPedidoEnum.Novo
                        || pedido.TpStatusPedido == StatusPedidoEnum.Confirmado
                        || pedido.TpStatusPedido == StatusPedidoEnum.CaixaAguardandoAceite
                    )
                    {
                        return true;
                    }

                    return false;

                case 99001050: //ZenlenexPDV
                    if (pedido.TpStatusPedido == StatusPedidoEnum.Novo
                        || pedido.TpStatusPedido == StatusPedidoEnum.Confirmado
                        )
                    {
                        return true;
                    }

                    return false;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Extension returning a file URI for the cached image of the order's application. When
        /// Integracao/Imagens/&lt;code&gt;.png is missing it runs GerarDados once and checks again.
        /// A second miss, or any exception, gives the packed placeholder image, so a code without
        /// an image triggers a full regeneration on every call.
        /// </summary>
        public static Uri GetImageIntegracao(this IPedidoZenlenex pedido)
        {
            try
            {
                var gerarAgora = false;
                for (;;)
                {
                    var pastaLocal = Path.Combine(Directory.GetCurrentDirectory(), _pastaLocal, "Imagens");

                    if (!Directory.Exists(pastaLocal))
                    {
                        Directory.CreateDirectory(pastaLocal);
                    }

                    var path = Path.Combine(pastaLocal, $"{pedido.CodigoAplicacao}.png");

                    if (File.Exists(path))
                    {
                        return new Uri(path ?? "");

                    }

                    

                    if (gerarAgora)
                    {
                        break;
                    }
                    else
                    {
                        GerarDados();

                        gerarAgora = true;
                    }
                }

                return new Uri("pack://application:,,,/Images/SemImagem.png");
            }
            catch
            {
                return new Uri("pack://application:,,,/Images/SemImagem.png");
            }
        }
    }
}
