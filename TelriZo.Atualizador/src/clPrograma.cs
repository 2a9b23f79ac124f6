namespace TelriZo.Atualizador
{
    /// <summary>
    /// A program in the updater's list (clAtualizacao.xListaProgramas); nothing in this part reads its members.
    /// </summary>
    public class clPrograma
    {
    }
}
