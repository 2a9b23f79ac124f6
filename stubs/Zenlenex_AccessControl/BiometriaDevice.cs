// Stand-in for the maker's fingerprint-reader library (a device, not rebuilt): no reader is ever attached here, so
// DispositivoPlugado() is false and every job that needs the reader answers through OnCallback with TipoCalback.Erro;
// nothing is read, enrolled, loaded or deleted, and OnSucesso, OnDispositivoConectado, OnComunicacaoApi and
// OnBiometriaCargaCadastrada are never raised.
using System;
using System.Collections.Generic;
using Zenlenex_AccessControl.Code.Model;

namespace Zenlenex_AccessControl.Code
{
    /// <summary>The fingerprint reader; T is what a successful read hands to OnSucesso.</summary>
    public class BiometriaDevice<T>
    {
        const string SemDispositivo = "Leitor biométrico não conectado";

#pragma warning disable CS0067 // raised only by a real reader
        public event Action<string> OnComunicacaoApi;
        public event Action OnDispositivoConectado;
        public event Action<T> OnSucesso;
        public event Action<string> OnBiometriaCargaCadastrada;
#pragma warning restore CS0067
        public event Action<string, TipoCalback> OnCallback;

        public bool DispositivoPlugado()
        {
            return false;
        }

        /// <summary>Date of the last load of fingerprints into the reader: none has been made.</summary>
        public string DataUltimaCarga()
        {
            return string.Empty;
        }

        public void LigarVerificao(string cnpjLoja)
        {
            SemLeitor();
        }

        public void LigarCadastro(string cnpjLoja, Dictionary<string, string> dados)
        {
            SemLeitor();
        }

        public void LigaDeletar(string cnpjLoja)
        {
            SemLeitor();
        }

        public void LimparBiometrias(string cnpjLoja)
        {
            SemLeitor();
        }

        public void RealizarCarga(string cnpjLoja, bool cargaCompleta, bool flag)
        {
            SemLeitor();
        }

        /// <summary>Stops a running load: none runs here.</summary>
        public void DesligarCarga()
        {
        }

        /// <summary>Stops a running read, enrolment or deletion: none runs here.</summary>
        public void DesligarThread()
        {
        }

        void SemLeitor()
        {
            OnCallback?.Invoke(SemDispositivo, TipoCalback.Erro);
        }
    }
}
