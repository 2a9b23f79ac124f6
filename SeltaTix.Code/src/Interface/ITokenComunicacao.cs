using SeltaTix.Estrutura.Models.InterfaceModels;

namespace SeltaTix.Code.Interface
{
    /// <summary>
    /// Interface que define os métodos do serviço de token.
    /// </summary>
    public interface ITokenComunicacao
    {
        /// <summary>
        /// Método responsável por gerar um token. 
        /// </summary>
        /// <param name="email">Email do usuário.</param>
        /// <param name="senha">Senha do usuário.</param>
        /// <returns>Token gerado.</returns>
        ITokenZenlenex Registro_GerarToken(string email, string senha);
    }
}
