using System;
using System.Windows.Forms;

namespace TelriZo.Carregando
{
    static class Program
    {
        /// <summary>
        /// clAtualizacao.ShowCarregando passes the message as one argument with hyphens for spaces.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Carregando(string.Join(" ", args).Replace("-", " ")));
        }
    }
}
