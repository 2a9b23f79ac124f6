/*
 * Keeps the list of rejected order references in memory and mirrors it to an XML file in the
 * working directory. The list is loaded from the file once, on first use of the class.
 * InserirPedidoRejeitado adds a reference only if the list lacks it, then appends it to the file,
 * creating the file if it is absent. ConferirSePedidoJaFoiRejeitado answers from memory only and
 * never rereads the file. Errors are reported through Configuracoes.MostrarMensagem instead of
 * being thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Linq;

namespace TelriZo.TerminalClient.Wpf.Code
{
    public static class GerenciadorPedidosRejeitados
    {
        /// <summary>
        /// The path is relative, so the file is resolved against the process's current directory.
        /// </summary>
        private const string arquivoPedidosRejeitados = "pedidosRejeitadosIfood.xml";

        /// <summary>
        /// The static initializer fills this field. The method below also assigns the field itself
        /// and returns that same list, so both end up as one instance.
        /// </summary>
        public static List<string> PedidosRejeitados = InicializarPedidosRejeitados();

        private static List<string> InicializarPedidosRejeitados()
        {
            PedidosRejeitados = new List<string>();
            try
            {
                if (File.Exists(arquivoPedidosRejeitados))
                {
                    using (XmlTextReader reader = new XmlTextReader(arquivoPedidosRejeitados))
                    {
                        // With DTDs prohibited, a file containing a DOCTYPE throws, and the catch
                        // turns that into an error message.
                        reader.DtdProcessing = DtdProcessing.Prohibit;
                        while (reader.Read())
                        {
                            // Every start element named id adds its text at any depth, so nesting
                            // under Pedido is not checked.
                            if (reader.IsStartElement() && reader.Name.ToString() == "id")
                            {
                                PedidosRejeitados.Add(reader.ReadString());
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Configuracoes.MostrarMensagem("Pedido rejeitado", $"Erro ao inserir o pedido rejeitado. Detalhe: {ex.Message}", Mensagem.TpMensagem.Erro);
                // On a read error, ids read before the failure stay in the list.
                return PedidosRejeitados;
            }

            return PedidosRejeitados;
        }

        private static void InserirPedidoRejeitadoXml(string reference)
        {
            try
            {
                if (File.Exists(arquivoPedidosRejeitados))
                {
                    XDocument doc = XDocument.Load(arquivoPedidosRejeitados);
                    // Expects the PedidosRejeitados root written by
                    // CriarArquivoDePedidosRejeitados, appends one Pedido holding an id, then
                    // rewrites the whole file.
                    doc.Element("PedidosRejeitados").Add(
                        new XElement("Pedido",
                        new XElement("id", reference)
                        ));

                    doc.Save(arquivoPedidosRejeitados);
                }
                else
                {
                    CriarArquivoDePedidosRejeitados(reference);
                }

            }
            catch (Exception ex)
            {
                Configuracoes.MostrarMensagem("Pedido rejeitado", $"Erro ao inserir o pedido rejeitado. Detalhe: {ex.Message}", Mensagem.TpMensagem.Erro);
            }
        }

        private static void CriarArquivoDePedidosRejeitados(string reference)
        {
            try
            {
                using (XmlWriter writer = XmlWriter.Create(arquivoPedidosRejeitados))
                {
                    writer.WriteStartElement("PedidosRejeitados");
                    writer.WriteStartElement("Pedido");
                    writer.WriteElementString("id", reference);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.Flush();
                }
            }
            catch (Exception ex)
            {
                Configuracoes.MostrarMensagem("Pedido rejeitado", $"Erro ao salvar o pedido rejeitado. Detalhe: {ex.Message}", Mensagem.TpMensagem.Erro);

            }
        }

        public static void InserirPedidoRejeitado(string reference)
        {
            try
            {
                // The duplicate check is an exact, case-sensitive match. The reference enters
                // memory before the file write, and a failed write only shows a message, so the
                // list can hold an id the file lacks.
                if (!PedidosRejeitados.Contains(reference))
                {
                    PedidosRejeitados.Add(reference);
                    InserirPedidoRejeitadoXml(reference);
                }
            }
            catch (Exception ex)
            {
                Configuracoes.MostrarMensagem("Pedido rejeitado", $"Erro ao inserir o pedido rejeitado. Detalhe: {ex.Message}", Mensagem.TpMensagem.Erro);
            }
        }

        public static bool ConferirSePedidoJaFoiRejeitado(string reference)
        {
            return (PedidosRejeitados.Contains(reference));
        }
    }
}
