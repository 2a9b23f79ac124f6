/*
 * Input mask kinds for text boxes, numbered 0 to 12, covering document, date, time, phone, number
 * and IP formats, plus none and Personalizado.
 */
namespace TelriZo.TerminalClient.Wpf.Style
{
    public enum TextBoxMask
    {
        CEP = 0,
        CpfCnpj =  1,
        CNPJ =      2,
        Data =      3,
        DDMMAA =    4,
        MesAno =    5,
        DataHora =  6,
        HHMM =      7,
        Telefone =  8,
        Numero =    9,
        IP =        10,
        Nenhum =    11,
        Personalizado = 12
    }
}
