using SeltaTix.Models.interfaces;
using System;

namespace SeltaTix.Code.Interface
{
    /// <summary>
    /// Interface que define os métodos do serviço de Loja.
    /// </summary>
    public interface ILojaComunicacao
    {
        /// <summary>
        /// Método responsável por bloquear uma loja de receber atualizações.
        /// </summary>
        /// <param name="idLoja">Loja que deverá ser bloqueada para recepção de comandos.</param>
        /// <returns>Sucesso na execução.</returns>
        bool Registro_FecharLoja(Guid idLoja);
        /// <summary>
        /// Busca Loja pelo ID.
        /// </summary>
        /// <param name="id">Identificador do Loja</param>
        /// <returns>Registro do Loja.</returns>
        IContrato<ILoja> Registro_BuscarLoja(Guid id);
        /// <summary>
        /// Responsável por salvar uma loja
        /// </summary>
        /// <param name="loja">Informações da loja a ser salva.</param>
        /// <returns>Retorno da loja após salvar.</returns>
        IContrato<ILoja> Registro_SalvarLoja(ILoja loja);
        /// <summary>
        /// Método responsável por abrir uma loja para recepção de comandos.
        /// </summary>
        /// <param name="idLoja">Loja desejada.</param>
        /// <returns>Sucesso na execução.</returns>
        ILojaProcessamento Registro_AbrirLoja(Guid idLoja);
        /// <summary>
        /// Busca Loja pelo Documento.
        /// </summary>
        /// <param name="documento">Documento do Loja</param>
        /// <returns>Dados da loja a partir do documento.</returns>
        IContrato<ILoja> Registro_BuscarLoja(string documento);
        /// <summary>
        /// Retorna o status da loja.
        /// </summary>
        /// <param name="idLoja">Loja a ser avaliada.</param>
        /// <returns>Status da loja.</returns>
        ILojaProcessamento Registro_VerificarLoja(Guid idLoja);
        /// <summary>
        /// Método responsável por atualizar uma loja.
        /// </summary>
        /// <param name="loja">Informações da loja a ser atualizada.</param>
        /// <param name="id">Loja desejada.</param>
        /// <returns>Retorno da loja após atualizar.</returns>
        IContrato<ILoja> Registro_AtualizarLoja(ILoja loja,Guid id);
    }
}
