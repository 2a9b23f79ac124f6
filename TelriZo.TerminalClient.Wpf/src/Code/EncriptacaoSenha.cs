using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security;
using System.Text;

namespace TelriZo.TerminalClient.Wpf.Code
{
    /// <summary>
    /// Protects text with Windows DPAPI under the current user scope, so a value stored by one
    /// Windows account can only be read back under that same account.
    /// </summary>
    public static class EncriptacaoSenha
    {
        //Entropia adicional usada na proteção dos dados
        private static byte[] entropy = System.Text.Encoding.Unicode.GetBytes("Salt Is Not A Password");

        //Funcão que cripto a string é usado internamente apenas. Caso precise de uma publica crie uma sobrecarga 
        private static string EncriptarString(SecureString input)
        {
            //Retorna a string criptografada em Array e convertida em string
            return Convert.ToBase64String(
                ProtectedData.Protect(
                    Encoding.Unicode.GetBytes(ConverterParaInsecureString(input)), //Converte o Secure para String para Usar o Unicode.Getbytes
                    entropy,
                    DataProtectionScope.CurrentUser) //Tipo de proteção (Usuario atual)
                );
        }

        //Funcão que decripta a string é usado internamente apenas. Caso precise de uma publica crie uma sobrecarga 
        private static SecureString DecriptarString(string encryptedData)
        {
            // Any failure (bad Base64, another user, different entropy) yields an empty
            // SecureString, so callers cannot tell it apart from an empty password.
            try
            {
                //Vai converter a string em um Array e usar a funcao ProtectedData.UnProtect que irá decodificar a senha
                byte[] decryptedData = ProtectedData.Unprotect(
                    Convert.FromBase64String(encryptedData),
                    entropy, //Usar para descriptografar 
                    DataProtectionScope.CurrentUser); // Tipo de proteção (Usuario atual)
                //Pega o Array decriptografado converte para STRING 
                return ConverterParaSecureString(Encoding.Unicode.GetString(decryptedData));
            }
            catch
            {
                return new SecureString();
            }
        }

        /// <summary>
        /// Descriptografa a string protegida para o usuario atual.
        /// </summary>
        /// <param name="value">String criptografada</param>
        /// <returns></returns>
        public static string ToDecriptCurrentUser(this string value)
        {
            // Failures of any kind return string.Empty, which looks the same as a stored empty
            // value.
            try
            {
                //Vai converter a string em um Array e usar a funcao ProtectedData.UnProtect que irá decodificar a senha
                byte[] decryptedData = ProtectedData.Unprotect(
                    Convert.FromBase64String(value),
                    entropy, //Usar para descriptografar 
                    DataProtectionScope.CurrentUser); // Tipo de proteção (Usuario atual)
                //Pega o Array decriptografado converte para STRING 
                return ConverterParaInsecureString(ConverterParaSecureString(Encoding.Unicode.GetString(decryptedData)));
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Criptografa a string com proteção do usuario atual
        /// </summary>
        /// <param name="value">String que vai ser criptografada</param>
        /// <returns></returns>
        public static string ToEncriptStringCurrentUser(this string value)
        {
            try
            {
                // A null value throws in the foreach below and ends up as string.Empty through the
                // catch.
                SecureString _senhaSecure = ConverterParaSecureString(value);
                //Retorna a string criptografada em Array e convertida em string
                return Convert.ToBase64String(
                    ProtectedData.Protect(
                        Encoding.Unicode.GetBytes(ConverterParaInsecureString(_senhaSecure)), //Converte o Secure para String para Usar o Unicode.Getbytes
                        entropy,
                        DataProtectionScope.CurrentUser) //Tipo de proteção (Usuario atual)
                    );
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Conversor de String para SecureString
        /// </summary>
        /// <param name="input">String para converter</param>
        public static SecureString ConverterParaSecureString(string input)
        {
            // The result is read-only, so callers cannot append to it; inputs over the
            // SecureString length limit throw from AppendChar.
            SecureString secure = new SecureString();
            //Carrega cada letra para dentro da SecureString
            foreach (var c in input)
            {
                secure.AppendChar(c);
            }
            //Finaliza a SecureString para mão alterar posteriormente
            secure.MakeReadOnly();
            return secure;
        }

        /// <summary>
        /// Converte a SecureString para string. Marshal Responsavel por pegar a referencia da var secure da memoria
        /// </summary>
        /// <param name="input"></param>
        public static string ConverterParaInsecureString(SecureString input)
        {
            string result = string.Empty;
            // The BSTR is an unmanaged plaintext copy; freeing it in finally zeroes it even if the
            // read throws, but the returned managed string stays in memory.
            IntPtr ptr = Marshal.SecureStringToBSTR(input);
            try
            {
                result = Marshal.PtrToStringBSTR(ptr);
            }
            finally
            {
                Marshal.ZeroFreeBSTR(ptr);
            }
            return result;
        }
    }
}
