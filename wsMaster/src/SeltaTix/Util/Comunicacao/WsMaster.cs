/*
 * Queries a remote SOAP service for a domain's registration data and returns it as XML.
 * Registro_Localizar_Dominio builds an XML parameter string, sends it with a password, and unpacks
 * the gzip-compressed reply through DescomprimirArquivo. The password is either given directly or
 * derived by CriptografaSenha from a passphrase and key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.ServiceModel;
using System.ServiceModel.Channels;
using wsMaster;
    

namespace SeltaTix.Util.Comunicacao
{
    public class WsMaster
    {
        private readonly string _password;

        /// <summary>
        /// Derived on each read when no explicit password was given, so the constructor that takes
        /// a passphrase and key is the one that feeds this path.
        /// </summary>
        private string Password => Shared.Util.Converte.IsNullOrWhiteSpace(_password) ? CriptografaSenha(CryptographyPass, Key) : _password;

        private string CryptographyPass { get; }

        private string Key { get; }

        public string Endereco { get; set; }

        public WsMaster(string cryptographyPass, string key)
        {
            CryptographyPass = cryptographyPass;
            Key = key;

        }

        public WsMaster(string password)
        {
            _password = password;

        }

        public XElement Registro_Localizar_Dominio(string Dominio, bool Database, bool Servidor)
        {

            // With no Endereco, the generated SOAP 1.2 endpoint and its fixed address are used.
            // Otherwise a SOAP 1.2 binding with UTF-8 text, no WS-Addressing and a plain HTTP
            // transport is built for Endereco.
            var WS = Endereco == null ? new serviceMasterSoapClient(serviceMasterSoapClient.EndpointConfiguration.serviceMasterSoap12) :
                new serviceMasterSoapClient(new CustomBinding(new TextMessageEncodingBindingElement(MessageVersion.CreateVersion(EnvelopeVersion.Soap12, AddressingVersion.None), Encoding.UTF8), new HttpTransportBindingElement()), new EndpointAddress(Endereco));

            // The booleans are written as "True" or "False".
            string Parm = "<xmlIntegracao>" +
              "<Dominio>" + Dominio + "</Dominio>" +
              "<Database>" + Database.ToString() + "</Database>" +
              "<Servidor>" + Servidor.ToString() + "</Servidor>" +
              "</xmlIntegracao>";
            try
            {

                // Blocking on Result wraps any call failure in an AggregateException, which lands
                // in the generic catch below.
                retConsultaDominioResponse Result = WS.retConsultaDominioAsync(Parm, Password).Result;

                // A null payload or a return number of 1 both count as domain not found.
                if (Result.Body.retConsultaDominioResult == null || Result.Body.xRetNumero == 1)
                {
                    throw new OperationCanceledException("Não foi possivel localizar o Dominio");
                }

                return XElement.Parse(Encoding.UTF8.GetString(DescomprimirArquivo(Result.Body.retConsultaDominioResult)));

            }
            catch (OperationCanceledException e)
            {
                // Only the not-found case passes through to the caller unchanged.
                throw e;
            }
            catch (Exception)
            {
                throw new ApplicationException("Houve um problema na requisição do Serviço");
            }
        }


        /// <summary>
        /// The MD5 of the ASCII key gives 16 bytes, used as a two-key TripleDES key in ECB mode.
        /// Any failure yields null instead of an exception.
        /// </summary>
        private static string CriptografaSenha(string senhaCripto, string chave)
        {
            try
            {
                TripleDESCryptoServiceProvider cDES = new TripleDESCryptoServiceProvider();
                MD5CryptoServiceProvider cMD5 = new MD5CryptoServiceProvider();

                Byte[] rgbKey;
                string strChave = chave;
                rgbKey = cMD5.ComputeHash(Encoding.ASCII.GetBytes(strChave));
                cDES.Key = rgbKey;
                cDES.Mode = CipherMode.ECB;

                Byte[] rgbOrigem;
                rgbOrigem = Encoding.ASCII.GetBytes(senhaCripto);

                return Convert.ToBase64String(cDES.CreateEncryptor().
                    TransformFinalBlock(rgbOrigem, 0, rgbOrigem.Length));
            }
            catch
            {
                return null;
            }
        }


        /// <summary>
        /// Tries the bytes as raw gzip first. Errors raised by the fallback propagate to the
        /// caller.
        /// </summary>
        public static byte[] DescomprimirArquivo(byte[] xData)
        {
            
            try
            {
                var memStream = new MemoryStream(xData);
                var decompStream = new MemoryStream();
                using (var inputStream = new GZipStream(memStream, CompressionMode.Decompress))
                {
                    inputStream.CopyTo(decompStream);
                }
                return decompStream.ToArray();
            }
            catch (InvalidDataException)
            {
                // The fallback reads the bytes as UTF-8 text holding URL-escaped Base64, then
                // unescapes, decodes and decompresses them.
                var memStream = new MemoryStream(Convert.FromBase64String(Uri.UnescapeDataString(Encoding.UTF8.GetString(xData))));
                var decompStream = new MemoryStream();
                using (var inputStream = new GZipStream(memStream, CompressionMode.Decompress))
                {
                    inputStream.CopyTo(decompStream);
                }
                return decompStream.ToArray();
            }

        }


    }
}
