// Stand-in for the maker's serial device library: the serial scale (a device, not rebuilt). It keeps the settings
// 003 gives it and reports through RetNumero/RetTexto; no scale is attached here, so Ativar reports it is not
// connected and PegarPeso reads no weight: it returns 0 with RetNumero 1, which 003's callers take as a failed
// read (they ask whether to try again).
using System;
using System.IO.Ports;
using Zenlenex_Framework.Util;

namespace Zenlenex_PDV.Dispositivos.LerPeso
{
    public class clLerPeso : Propriedades
    {
        /// <summary>The scale models, named as 003's settings store them ("Nenhuma" when there is no scale).</summary>
        public enum TpModeloBal
        {
            Nenhuma,
            Filizola,
            Toledo,
            Toledo2180,
            Urano,
            LucasTec,
            Magna,
            Digitron,
            Magellan,
            UranoPOP
        }

        public TpModeloBal ModeloBalanca { get; set; }
        public string Porta { get; set; }
        public int Baud { get; set; }
        public Parity Parity { get; set; }
        public int DataBits { get; set; }
        public StopBits StopBit { get; set; }

        /// <summary>The model named, else Nenhuma.</summary>
        public TpModeloBal RetModeloBalanca(string modelo)
        {
            TpModeloBal xModelo;
            return Enum.TryParse(modelo, true, out xModelo) ? xModelo : TpModeloBal.Nenhuma;
        }

        public int RetBaud(int velocidade) { return Serial.RetBaud(velocidade); }
        public int RetDataBits(int dataBits) { return Serial.RetDataBits(dataBits); }
        public Parity RetornaParity(string parity) { return Serial.RetornaParity(parity); }
        public StopBits RetortaStopBits(string stopBits) { return Serial.RetortaStopBits(stopBits); }

        /// <summary>Connects to the scale with the settings given: none is attached.</summary>
        public void Ativar()
        {
            SemBalanca();
        }

        /// <summary>Reads the weight: with no scale, 0 and RetNumero 1.</summary>
        public decimal PegarPeso()
        {
            SemBalanca();
            return 0;
        }

        void SemBalanca()
        {
            RetNumero = 1;
            RetTexto = "Balança " + ModeloBalanca + " não conectada na porta " + Porta;
        }
    }
}
