using System;
using TelriZo.TerminalClient.Wpf.Code.AutoAtendimentoBalanca.Models;
using Zenlenex_Framework.Util;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Media;

namespace TelriZo.TerminalClient.Wpf.Code.AutoAtendimentoBalanca.Controllers
{
    public class ControllerRetornoBalanca
    {
        /// <summary>
        /// Maps the scale code to RetornoBalanca flags. It can block the calling thread for up to
        /// 1.5 s, and it returns 1 for any positive weight.
        /// </summary>
        public static decimal? TratarRetornoBalanca(decimal? _retorno)
        {
            var tempoInstavelNegativoSobrepeso = 999; // Tempo reservado para respostas do tipo Instavel/Negativo/Sobrepeso, evitando que o retorno seja feito antes do termino do cálculo do peso na balança.
            var tempoInstavel = 1500; // Tempo reservado para respostas do tipo Instavel, evitando que o retorno seja feito antes do término do cálculo do peso na balança.
            var retornoComValor = 1;

            // Limpa o valor dos controles de retorno da balança
            RetornoBalanca.Limpar();

            // Any positive reading becomes 1 before the switch, so the caller never gets the
            // weight back. For example, 0.350 returns 1.
            if (_retorno > 0)
                _retorno = retornoComValor;

            // A null code skips the switch and sets no flag, so it goes to the non-zeroed branch
            // below.
            if (_retorno.HasValue)
            {
                // Codes not listed here, such as -3, set no flag.
                switch (_retorno)
                {
                    case -10: // Sobrepeso
                        {
                            // Informa que a balança esta com sobrepeso.
                            RetornoBalanca.Sobrepeso = true;

                            // Temporiza a thread para esperar o calculo da variavel retorno.
                            Thread.Sleep(tempoInstavelNegativoSobrepeso);

                            break;
                        }
                    case -9:
                        {
                            // Informa que a balança esta instavel.
                            RetornoBalanca.Instavel = true;
                            // Temporiza a thread para esperar o calculo do controle instavel.
                            Thread.Sleep(tempoInstavelNegativoSobrepeso);

                            break;
                        }
                    case -2:
                        {
                            // Informa que a balança esta negativa.
                            RetornoBalanca.Negativa = true;
                            // Temporiza a thread para esperar o calculo da variavel retorno.
                            Thread.Sleep(tempoInstavelNegativoSobrepeso);

                            break;
                        }
                    // -1 waits 1500 ms. The other error codes wait 999 ms.
                    case -1:
                        {
                            // Informa que a balança esta instavel.
                            RetornoBalanca.Instavel = true;
                            // Temporiza a thread para esperar o calculo do valor atual da balança.
                            Thread.Sleep(tempoInstavel);

                            break;
                        }
                    // Zero is the only listed code that does not sleep.
                    case 0:
                        {
                            // Informa que a balança esta zerada.
                            RetornoBalanca.Zerada = true;

                            break;
                        }
                    case 1:
                        {
                            break;
                        }
                }
            }

            // Only a zeroed scale clears ProcessandoMensagem. Every other outcome sets it and
            // starts the sound.
            if (RetornoBalanca.Zerada)
            {
                OperacaoBalanca.ProcessandoMensagem = false;
            }
            else
            {
                OperacaoBalanca.ProcessandoMensagem = true;

                // Not awaited. The sound runs in the background and this method returns without
                // waiting for it.
                ExecutarSomErro();
            }

            return _retorno;
        }

        private static async Task ExecutarSomErro()
        {
            try
            {
                await Task.Run(async () =>
                {
                    var assembly = Assembly.GetExecutingAssembly();
                    // Must match the embedded resource name exactly. GetManifestResourceStream
                    // returns null for a name that does not exist.
                    var nomeRecurso = "TelriZo.TerminalClient.Wpf.Sons.Erro.wav";
                    Stream nomResourceStream = assembly.GetManifestResourceStream(nomeRecurso);
                    using (var player = new SoundPlayer(nomResourceStream))
                    {
                        // The sound starts three seconds after the call.
                        await Task.Delay(3000);
                        player.PlaySync();
                        player.Stop();
                    }
                });
            }
            catch (Exception)
            {
            }
        }
    }
}
