/*
 * Supplies the fixed waits, as int milliseconds, that the e-commerce background threads use;
 * EcommerceThreadsSession reads TimeThreadAgendamentoAbrirLoja to space its store-opening calls.
 */
using System;

namespace TelriZo.TerminalClient.Wpf.Controls.Ecommerce
{
    public struct ControllerEcommerceThreads
    {
        public static int TimeThreadAgendamentoAbrirLoja
        {
            // 10 minutes gives 600000 ms, well inside int range; the cast drops any fraction.
            get { return (int) TimeSpan.FromMinutes(10).TotalMilliseconds; }
        }

        public static int TimeThreadConsultaPedido
        {
            get { return (int) TimeSpan.FromSeconds(40).TotalMilliseconds; }
        }

        public static int TimeThreadConsultaNovoPedido
        {
            get { return (int) TimeSpan.FromSeconds(25).TotalMilliseconds; }
        }

        public static int TimeThreadSom
        {
            get { return (int) TimeSpan.FromSeconds(2).TotalMilliseconds; }
        }
    }

}
