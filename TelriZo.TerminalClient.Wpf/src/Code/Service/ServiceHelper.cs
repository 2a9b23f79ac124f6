/*
 * Builds the WCF client that the derived services keep in _terminalClient. It uses a
 * BasicHttpBinding to the address in Configuracoes.TerminalServer, with message and buffer limits
 * raised to int.MaxValue. The send and receive timeouts are one hour by default, or a span the
 * caller gives.
 */
using System;
using System.ServiceModel;

namespace TelriZo.TerminalClient.Wpf.Code.Service
{
    public abstract class ServiceHelper
    {
        /// <summary>
        /// Set once, in the constructor, and read-only after that. Derived classes call the service
        /// through it and may pass it on to helper objects.
        /// </summary>
        private protected readonly TelriZo.TerminalClient.Wpf.wsTerminalServer.ITerminal _terminalClient;

        protected internal ServiceHelper()
        {
            this._terminalClient = GetTerminalClient();
        }

        /// <summary>
        /// The span sets both the send and the receive timeout. Use this constructor when calls
        /// need a timeout other than the one-hour default.
        /// </summary>
        protected internal ServiceHelper(TimeSpan span)
        {
            this._terminalClient = this.GetTerminalClient(span);
        }

        public void Execucao(string retTexto, int RetNumero)
        {
        }

        /// <summary>
        /// Static, so it can be called without a ServiceHelper instance. TimeSpan(1, 0, 0) is one
        /// hour.
        /// </summary>
        internal static TelriZo.TerminalClient.Wpf.wsTerminalServer.TerminalClient GetTerminalClient()
        {
            BasicHttpBinding binding = new BasicHttpBinding();
            binding.SendTimeout = new TimeSpan(1, 0, 0);
            binding.ReceiveTimeout = new TimeSpan(1, 0, 0);
            binding.MaxReceivedMessageSize = int.MaxValue;
            binding.MaxBufferSize = int.MaxValue;
            EndpointAddress endpoint = new EndpointAddress(Configuracoes.TerminalServer);
            return new TelriZo.TerminalClient.Wpf.wsTerminalServer.TerminalClient(binding, endpoint);
        }

        private TelriZo.TerminalClient.Wpf.wsTerminalServer.TerminalClient GetTerminalClient(TimeSpan span)
        {
            BasicHttpBinding binding = new BasicHttpBinding();
            binding.SendTimeout = span;
            binding.ReceiveTimeout = span;
            binding.MaxReceivedMessageSize = int.MaxValue;
            binding.MaxBufferSize = int.MaxValue;
            EndpointAddress endpoint = new EndpointAddress(Configuracoes.TerminalServer);
            return new TelriZo.TerminalClient.Wpf.wsTerminalServer.TerminalClient(binding, endpoint);
        }
    }
}
