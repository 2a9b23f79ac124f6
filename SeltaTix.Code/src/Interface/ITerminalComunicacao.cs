using SeltaTix.Models.interfaces;
using System;

namespace SeltaTix.Code.Interface
{
    /// <summary>
    /// Communication-side counterpart of IServiceTerminal: linking returns the store wrapped in
    /// IContrato&lt;ILoja&gt; rather than a bare ILoja. Unlinking returns only a bool, with no
    /// store data.
    /// </summary>
    public interface ITerminalComunicacao
    {
        /// <summary>
        /// Vincula um terminal que respresenta um ponto de venda e uma loja.
        /// </summary>
        /// <param name="idLoja">Loja</param>
        /// <param name="idTerminal">Ponto de venda</param>
        /// <returns>Contrato com os dados da loja.</returns>
        IContrato<ILoja> Registro_VincularTerminal(Guid idLoja, Guid idTerminal);
        /// <summary>
        /// Desvincula um terminal que respresenta um ponto de venda e uma loja.
        /// </summary>
        /// <param name="idLoja">Loja</param>
        /// <param name="idTerminal">Ponto de venda</param>
        /// <returns>Sucesso na operação.</returns>
        bool Registro_DesvincularTerminal(Guid idLoja, Guid idTerminal);
    }
}
