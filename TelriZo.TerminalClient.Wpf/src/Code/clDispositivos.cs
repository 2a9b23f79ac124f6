/*
 * Sets up the barcode reader and the scale from the settings in Configuracoes. Both device objects
 * live in static fields, so any code that reads xLeitor or Balanca sees whatever Inicial last
 * configured. Inicial shows a loading message, configures each enabled device and hides the
 * message at the end. Setup errors are logged rather than thrown. Integer parity and stop-bit
 * settings are turned into names before the device objects convert them.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using TelriZo.TerminalClient.Wpf.Code.Models.Usuario;

namespace TelriZo.TerminalClient.Wpf.Code
{
    public class clDispositivos
    {
        /// <summary>
        /// Created when the class is first used. Inicial reuses this instance and recreates it only
        /// if the field has been set to null.
        /// </summary>
        public static Zenlenex_PDV.Dispositivos.LerCod.clLerCod xLeitor = new Zenlenex_PDV.Dispositivos.LerCod.clLerCod();
        /// <summary>
        /// Replaced with a fresh instance each time Inicial gets past its first check.
        /// </summary>
        public static Zenlenex_PDV.Dispositivos.LerPeso.clLerPeso Balanca = new Zenlenex_PDV.Dispositivos.LerPeso.clLerPeso();

        /// <summary>
        /// Allows the catch blocks in this method to catch corrupted-state exceptions, such as
        /// access violations, which .NET Framework would otherwise not hand to managed catch
        /// blocks.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        public static void Inicial()
        {

            // Nothing runs, not even the loading message, unless VisuBalanca or VisuLeitorCod
            // equals 1.
            if (Configuracoes.VisuBalanca == 1 || Configuracoes.VisuLeitorCod == 1)
            {
                Configuracoes.MostrarCarregando("Comunicando-se com Periféricos", "Este procedimento pode Demorar alguns Minutos");

                if (xLeitor == null)
                {
                    xLeitor = new Zenlenex_PDV.Dispositivos.LerCod.clLerCod();
                }

                //inicia leitor de codigo de barras
                if (Configuracoes.LeitorSerial == 1 && Configuracoes.VisuLeitorCod == 1)
                {
                    // Reached only for a serial reader that is enabled; with LeitorSerial other
                    // than 1, the reader object keeps its previous settings.
                    try
                    {
                        xLeitor.ModeloLeitor = Zenlenex_PDV.Dispositivos.LerCod.clLerCod.TpModeloLeitor.LeitorSerial;
                        xLeitor.Porta = Configuracoes.Porta;
                        xLeitor.Baud = xLeitor.RetBaud(Configuracoes.VelPorta);

                        string parityi = "";

                        // Maps Paridade 0 to 4 onto Even, Mark, None, Odd and Space, which is
                        // alphabetical order. Any other value leaves an empty name for
                        // RetornaParity.
                        if (Configuracoes.Paridade == 0)
                            parityi = "Even";
                        else if (Configuracoes.Paridade == 1)
                            parityi = "Mark";
                        else if (Configuracoes.Paridade == 2)
                            parityi = "None";
                        else if (Configuracoes.Paridade == 3)
                            parityi = "Odd";
                        else if (Configuracoes.Paridade == 4)
                            parityi = "Space";

                        xLeitor.Parity = xLeitor.RetornaParity(parityi);
                        xLeitor.DataBits = xLeitor.RetDataBits(Configuracoes.DataBits);

                        string stopbiti = "";

                        // BitsPorta 0, 1 and 2 map to One, OneAndHalf and Two. Any other value
                        // leaves an empty name for RetortaStopBits.
                        if (Configuracoes.BitsPorta == 0)
                            stopbiti = "One";
                        else if (Configuracoes.BitsPorta == 1)
                            stopbiti = "OneAndHalf";
                        else if (Configuracoes.BitsPorta == 2)
                            stopbiti = "Two";

                        xLeitor.StopBit = xLeitor.RetortaStopBits(stopbiti);
                        // Called only after the model, port, speed, parity, data bits and stop
                        // bits have all been assigned.
                        xLeitor.AtualizarStatus();
                    }
                    catch (Exception v)
                    {
                        // The error is logged with the time and message and then swallowed. A
                        // failing reader therefore does not stop the scale setup or the hiding of
                        // the loading message.
                        Zenlenex_Framework.Util.Log.SalvarLogDia(String.Format("{0}: Houve um erro ao tentar iniciar o Leitor \n {1}", System.DateTime.Now, v.Message)); ;
                    }
                }

                // Balanca is rebuilt even when the scale is disabled, so any earlier instance is
                // dropped from this field.
                Balanca = new Zenlenex_PDV.Dispositivos.LerPeso.clLerPeso();

                //inicia balança
                if (Configuracoes.ModeloBal.ToUpper() != "NENHUMA" && Configuracoes.VisuBalanca == 1)
                {

                    // Runs only when VisuBalanca is 1 and ModeloBal is not NENHUMA. The comparison
                    // goes through ToUpper, so "Nenhuma" also disables the scale.
                    try
                    {
                        Balanca.ModeloBalanca = Balanca.RetModeloBalanca(Configuracoes.ModeloBal);
                        Balanca.Porta = Configuracoes.PortaBal;
                        Balanca.Baud = Balanca.RetBaud(Configuracoes.VelPortaBal);

                        string parities = "";

                        // Same parity mapping as the reader, read from ParidadeBal instead of
                        // Paridade.
                        if (Configuracoes.ParidadeBal == 0)
                            parities = "Even";
                        else if (Configuracoes.ParidadeBal == 1)
                            parities = "Mark";
                        else if (Configuracoes.ParidadeBal == 2)
                            parities = "None";
                        else if (Configuracoes.ParidadeBal == 3)
                            parities = "Odd";
                        else if (Configuracoes.ParidadeBal == 4)
                            parities = "Space";

                        Balanca.Parity = Balanca.RetornaParity(parities);
                        Balanca.DataBits = Balanca.RetDataBits(Configuracoes.DataBitsBal);

                        string stopbits = "";

                        if (Configuracoes.BitsPortaBal == 0)
                            stopbits = "One";
                        else if (Configuracoes.BitsPortaBal == 1)
                            stopbits = "OneAndHalf";
                        else if (Configuracoes.BitsPortaBal == 2)
                            stopbits = "Two";

                        Balanca.StopBit = Balanca.RetortaStopBits(stopbits);
                        // Activated last, after every port setting above is in place.
                        Balanca.Ativar();

                    }
                    catch (Exception v)

                    {
                        // Logged and swallowed like the reader error, so execution continues to
                        // OcultarCarregando.
                        Zenlenex_Framework.Util.Log.SalvarLogDia(String.Format("{0}: Houve um erro ao tentar iniciar a balança \n {1}", System.DateTime.Now, v.Message)); ;

                    }
                }

                // Reached after both try blocks, so the loading message closes even when a device
                // failed to start.
                Configuracoes.OcultarCarregando();
            }


        }
    }


}
