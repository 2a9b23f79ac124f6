/// <summary>
/// Product import scope: products with accompaniments, accompaniments only, or products only.
/// </summary>
public enum TipoImportacaoProdutoEnum
{
    ImportarProdutoEAcompanhamento,
    ImportarSomenteAcompanhamento,
    ImportarSomenteProduto
}
