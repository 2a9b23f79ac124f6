using SeltaTix.Models.interfaces;
using System;

namespace SeltaTix.Code.Interface
{
    /// <summary>
    /// Interface que define os métodos do serviço de terminal.
    /// </summary>
    public interface IServiceTerminal
    {
        /// <summary>
        /// Vincula um terminal que respresenta um ponto de venda e uma loja.
        /// </summary>
        /// <param name="idLoja">Loja</param>
        /// <param name="idTerminal">Ponto de venda</param>
        /// <returns>Dados da loja.</returns>
        ILoja Registro_VincularTerminal(Guid idLoja, Guid idTerminal);
        /// <summary>
        /// Desvincula um terminal que respresenta um ponto de venda e uma loja.
        /// </summary>
        /// <param name="idLoja">Loja</param>
        /// <param name="idTerminal">Ponto de venda</param>
        /// <returns>Sucesso na operação.</returns>
        bool Registro_DesvincularTerminal(Guid idLoja, Guid idTerminal);
    }
}
