/*
 * Output formats selectable through the TpArq member of a query request.
 */
namespace NordaTix.Modelos
{
    public enum TpArqSaidaConsulta
    {
        JSON,
        XML
    }
}
