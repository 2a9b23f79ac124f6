/*
 * Report kinds selectable through the TpRel member of a query request.
 */
namespace NordaTix.Modelos
{
    public enum TpArqRelatorio
    {
        CRYSTAL,
        EXCEL
    }
}
