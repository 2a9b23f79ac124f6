/*
 * Holds ZappLivery login data, and Senha can only be set through SetarSenha.
 */
using System;
using System.Data;
using System.Text;

namespace TelriZo.TerminalClient.Wpf.Code.Integracao
{
    class ZappLiveryConfiguracao
    {
        public string Usuario { get; set; }

        public string Senha { get; private set; }

        public bool UtilizaZappLivery { get; set; }

        public void SetarSenha(string senha)
        {
            Senha = senha;
        }

        public string Auth()
        {
            // Builds an HTTP Basic value: "user:password" encoded as ISO-8859-1 bytes, then
            // Base64.
            return "Basic " + Convert.ToBase64String(Encoding.GetEncoding("ISO-8859-1").GetBytes(Usuario + ":" + Senha)) ;
        }

    }
}
