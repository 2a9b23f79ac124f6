using System;

namespace TelriZo.TerminalClient.Wpf.Code.AutoAtendimentoBalanca.Controllers
{
    /// <summary>
    /// Intervals in milliseconds: 100 for quantity, 500 for communication, 1000 for the timer, 2000
    /// for the screen and 2000 for messages.
    /// </summary>
    public struct ControllerAtendimentoBalancaThreads
    {
        /// <summary>
        /// Tempo da execução da thread para reconhecer a quantidade.
        /// </summary>
        public static int TimeThreadControllerBalanca { get { return (int)(TimeSpan.FromSeconds(0.1).TotalMilliseconds); } }

        /// <summary>
        /// Tempo da execução da thread para comunicação.
        /// </summary>
        public static int TimeThreadControllerComunicacaoBalanca { get { return (int)(TimeSpan.FromSeconds(0.5).TotalMilliseconds); } }

        /// <summary>
        /// Tempo da execução da thread do temporizador.
        /// </summary>
        public static int TimeThreadControllerTemporizador { get { return (int)(TimeSpan.FromSeconds(1).TotalMilliseconds); } }

        /// <summary>
        /// Tempo da execução da thread da tela.
        /// </summary>
        public static int TimeThreadControllerTela { get { return (int)(TimeSpan.FromSeconds(2).TotalMilliseconds); } }

        /// <summary>
        /// Tempo da execução da thread da mensagem.
        /// </summary>
        public static int TimeThreadMensagem { get { return (int)(TimeSpan.FromSeconds(2).TotalMilliseconds); } }
    }
}
