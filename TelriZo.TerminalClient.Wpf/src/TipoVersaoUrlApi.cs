/// <summary>
/// Informa a versão que devera ser usada para realizar o processo de geração do qr code
/// </summary>
public enum TipoVersaoUrlApi
{
    /// <summary>
    /// Chamar os métodos padrões
    /// </summary>
    V1,
    /// <summary>
    /// Entregar a url para ser integrada
    /// </summary>
    V2
}
