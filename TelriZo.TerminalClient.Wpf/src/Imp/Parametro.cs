/*
 * Holds one named report parameter; its untyped value is forwarded unchanged to the report
 * request.
 */
namespace TelriZo.TerminalClient.Wpf.Imp
{
    class Parametro
    {
        public string Nome { get; set; }
        public object Valor { get; set; }

        public Parametro(string xNome, object xValor)
        {
            this.Nome = xNome;
            this.Valor = xValor;
        }       
    }
}
