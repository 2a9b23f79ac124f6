using SeltaTix.Models.Aplicacao;
using System.Collections.Generic;

namespace SeltaTix.Code.Interface
{
    /// <summary>
    /// Interface que define os métodos do serviço de aplicação.
    /// </summary>
    public interface IAplicacaoComunicacao
    {
        /// <summary>
        /// Busca informações das aplicações.
        /// </summary>
        /// <returns>Lista com todas as aplicações encontradas.</returns>
        List<AplicacaoZenlenex> GetAplicacao();
    }
}
