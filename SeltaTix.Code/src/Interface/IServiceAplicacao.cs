using SeltaTix.Models.Aplicacao;
using System.Collections.Generic;

namespace SeltaTix.Code.Interface
{
    /// <summary>
    /// Interface que define os métodos de serviço de aplicação.
    /// </summary>
    public interface IServiceAplicacao
    {
        /// <summary>
        /// Método responsável por buscar as aplicações cadastradas.
        /// </summary>
        /// <returns>Lista cotendo as aplicações.</returns>
        List<AplicacaoZenlenex> BuscarAplicacao();
    }
}
