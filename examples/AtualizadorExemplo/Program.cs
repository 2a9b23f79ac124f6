using System;
using System.IO;
using System.Threading;
using TelriZo.Atualizador;

namespace AtualizadorExemplo
{
    /// <summary>
    /// Example of the updater's part that is not in this project: it sets LocalCarregando, shows the splash
    /// with a message, changes the message, and hides it. Run under Mono: mono AtualizadorExemplo.exe "message"
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            clAtualizacao.LocalCarregando = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "carregando.sh");
            clAtualizacao.ShowCarregando(args.Length > 0 ? args[0] : "Atualizando o sistema");
            Thread.Sleep(5000);
            clAtualizacao.ShowCarregando("Concluindo a atualizacao");
            Thread.Sleep(5000);
            clAtualizacao.HideCarregando();
        }
    }
}
