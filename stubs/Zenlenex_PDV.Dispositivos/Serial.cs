// Stand-in for the maker's serial device library: the serial settings that the barcode reader and the scale
// share, read from the values 003's settings screen stores.
using System;
using System.IO.Ports;
using System.Linq;

namespace Zenlenex_PDV.Dispositivos
{
    internal static class Serial
    {
        /// <summary>The rates the settings screen offers.</summary>
        static readonly int[] Velocidades = { 1200, 1800, 2400, 4800, 7200, 9600, 14400, 19200, 38400, 57600, 115200, 128000 };

        /// <summary>The rate when it is one the settings offer, else 9600.</summary>
        internal static int RetBaud(int velocidade)
        {
            return Velocidades.Contains(velocidade) ? velocidade : 9600;
        }

        /// <summary>4 to 8 data bits, else 8.</summary>
        internal static int RetDataBits(int dataBits)
        {
            return dataBits >= 4 && dataBits <= 8 ? dataBits : 8;
        }

        /// <summary>The parity named ("Even", "Mark", "None", "Odd", "Space"), else None.</summary>
        internal static Parity RetornaParity(string parity)
        {
            Parity xParity;
            return Enum.TryParse(parity, true, out xParity) ? xParity : Parity.None;
        }

        /// <summary>The stop bits named ("One", "OneAndHalf", "Two"), else One.</summary>
        internal static StopBits RetortaStopBits(string stopBits)
        {
            StopBits xStopBits;
            if (string.Equals(stopBits, "OneAndHalf", StringComparison.OrdinalIgnoreCase))
                return StopBits.OnePointFive;
            return Enum.TryParse(stopBits, true, out xStopBits) && xStopBits != StopBits.None ? xStopBits : StopBits.One;
        }
    }
}
