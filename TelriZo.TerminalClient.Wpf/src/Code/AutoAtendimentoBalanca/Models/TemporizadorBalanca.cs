using TelriZo.TerminalClient.Wpf.Code;
using Zenlenex_Framework.Util;

namespace TelriZo.TerminalClient.Wpf.Code.AutoAtendimentoBalanca.Models
{
    /// <summary>
    /// All counters and flags are static and shared by everyone who uses the class.
    /// </summary>
    public class TemporizadorBalanca
    {
        /// <summary>
        /// Controla a contagem por segundo do tempo para auto aondendimento de balAnça.
        /// </summary>
        private static int timerContagem = 0;
        /// <summary>
        /// Propriedade que apresenta a contagem por segundo atual do tempo de espera para auto atendimento de balança.
        /// </summary>
        public static int TimerContagem
        {
            get { return timerContagem; }
            // The check looks at the stored count, not at the new value. While the stored count is
            // negative, any assignment gives 0. Otherwise the new value is stored as given.
            set
            {
                // Apenas zera caso o valor seja menor que 0.
                if (timerContagem < 0)
                    timerContagem = 0;
                else
                    timerContagem = value;
            }
        }

        /// <summary>
        /// Controla a contagem por segundo para de espera na comanda.
        /// </summary>
        private static int timerContagemComanda = 0;
        /// <summary>
        /// Propriedade que verifica a contaem atual do timer por comanda.
        /// </summary>
        public static int TimerContagemComanda { get => timerContagemComanda; set => timerContagemComanda = value; }

        /// <summary>
        /// The wait time is read once, when the type is initialized. A later configuration change
        /// takes effect only through the setter.
        /// </summary>
        private static int tempoEspera = Converte.ToInt(Configuracoes.TempoEspera);
        /// <summary>
        /// Controla o tempo de espera para caso descarte a comanda por falta de uso.
        /// </summary>
        public static int TempoEspera { get => tempoEspera; set => tempoEspera = value; }

        private static bool temporizadorAtivo = false;

        public static bool TemporizadorAtivo { get => temporizadorAtivo; set => temporizadorAtivo = value; }

        private static bool resetarContador = false;
        /// <summary>
        /// Indica que é necessário resetar a contagem do timer.
        /// </summary>
        public static bool ResetarContador { get => resetarContador; set => resetarContador = value; }

        private static bool resetarContadorComandas = false;
        /// <summary>
        /// Indica que é necessário resetar a contagem de comandas.
        /// </summary>
        public static bool ResetarContadorComandas { get => resetarContadorComandas; set => resetarContadorComandas = value; }


    }
}
