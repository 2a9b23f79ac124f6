/*
 * Maps keypad digits 0 to 9 to their own values, Enter to 32, and an invalid command to 99999.
 */
namespace TelriZo.TerminalClient.Wpf.Code.AutoAtendimentoBalanca
{
    public enum EnumComando
    {
        btn0 = 0,
        btn1 = 1,
        btn2 = 2,
        btn3 = 3,
        btn4 = 4,
        btn5 = 5,
        btn6 = 6,
        btn7 = 7,
        btn8 = 8,
        btn9 = 9,
        btnEnter = 32,
        ComandoInvalido = 99999
    }
}
