/*
 * Holds one named report parameter, whose value may be of any type.
 */
namespace NordaTix.Modelos
{
    public class ParametroProcessarRelatorio
    {
        public string Nome { get; set; }
        public object Valor { get; set; }
    }
}
