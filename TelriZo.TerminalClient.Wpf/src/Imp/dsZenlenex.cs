using System.Data;
using System.IO;

namespace TelriZo.TerminalClient.Wpf.Imp
{
    /// <summary>
    /// The order report DataSet. Its tables and columns come from dsZenlenex.xsd, embedded in this
    /// assembly; a designer class is not generated for it in this build.
    /// </summary>
    public class dsZenlenex : DataSet
    {
        public dsZenlenex()
        {
            using (Stream xSchema = typeof(dsZenlenex).Assembly.GetManifestResourceStream("TelriZo.TerminalClient.Wpf.Imp.dsZenlenex.xsd"))
            {
                ReadXmlSchema(xSchema);
            }
        }

        public DataTable tbImagens => Tables["tbImagens"];
    }
}
