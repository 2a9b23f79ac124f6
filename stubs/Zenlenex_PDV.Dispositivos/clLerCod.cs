// Stand-in for the maker's serial device library: the serial barcode reader (a device, not rebuilt). It keeps the
// settings 003 gives it; no reader is attached here, so AtualizarStatus reports that it is not connected.
using System.IO;
using System.IO.Ports;

namespace Zenlenex_PDV.Dispositivos.LerCod
{
    public class clLerCod
    {
        public enum TpModeloLeitor
        {
            LeitorSerial
        }

        public TpModeloLeitor ModeloLeitor { get; set; }
        public string Porta { get; set; }
        public int Baud { get; set; }
        public Parity Parity { get; set; }
        public int DataBits { get; set; }
        public StopBits StopBit { get; set; }

        public int RetBaud(int velocidade) { return Serial.RetBaud(velocidade); }
        public int RetDataBits(int dataBits) { return Serial.RetDataBits(dataBits); }
        public Parity RetornaParity(string parity) { return Serial.RetornaParity(parity); }
        public StopBits RetortaStopBits(string stopBits) { return Serial.RetortaStopBits(stopBits); }

        /// <summary>Starts reading with the settings given: no reader is attached, which 003 logs (Code/clDispositivos.cs).</summary>
        public void AtualizarStatus()
        {
            throw new IOException("Leitor de código de barras não conectado na porta " + Porta);
        }
    }
}
