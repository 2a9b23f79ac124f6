/*
 * Writes a byte array to a temp-folder file and returns its path, and starts or stops a separate
 * loading-screen process. ShowCarregando kills running instances before launching LocalCarregando,
 * which must be set first.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace TelriZo.Atualizador
{
    public static class clAtualizacao
    {
        /// <summary>
        /// Any existing file is deleted first because FileMode.CreateNew throws if it exists; any
        /// failure returns an empty string instead of a path.
        /// </summary>
        public static string ExtrairResource(byte[] xExeBytes, string xArquivo)
        {
            try
            {
                string xPath = Path.Combine(Path.GetTempPath(), xArquivo);
                if (File.Exists(xPath))
                {
                    File.Delete(xPath);
                }

                using (FileStream exeFile = new FileStream(xPath, FileMode.CreateNew))
                {
                    exeFile.Write(xExeBytes, 0, xExeBytes.Length);
                }

                return xPath;
            }
            catch
            {
                return string.Empty;
            }
        }
        public static int xFuncao = 0;

        public static List<clPrograma> xListaProgramas = new List<clPrograma>();

        public static string LocalCarregando = string.Empty;

        public static void ShowCarregando(string frase)
        {
            try
            {
                HideCarregando();
                // Spaces become hyphens so the phrase travels as one argument, e.g. "Baixando
                // arquivos" becomes "Baixando-arquivos".
                System.Diagnostics.Process.Start(LocalCarregando, frase.Replace(" ", "-"));
            }
            catch
            {

            }
        }

        public static void HideCarregando()
        {
            // Matching by name ends every running instance, not only one started here.
            foreach (var process in System.Diagnostics.Process.GetProcessesByName("TelriZo.Carregando_Atualizador"))
            {
                try
                {
                    process.Kill();
                }
                catch
                {
                    
                }
            }
        }
    }
}
