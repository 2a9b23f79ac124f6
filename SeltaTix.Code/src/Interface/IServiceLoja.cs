using SeltaTix.Models.interfaces;
using System;

namespace SeltaTix.Code.Interface
{
    /// <summary>
    /// Interface que define os métodos do serviço de Loja.
    /// </summary>
    public interface IServiceLoja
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
        /// <param name="idLoja">Identificador do Loja</param>
        /// <returns>Registro do Loja.</returns>
        ILoja Registro_BuscarLoja(Guid idLoja);
        /// <summary>
        /// Método responsável por abrir uma loja para recepção de comandos.
        /// </summary>
        /// <param name="idLoja">Loja desejada.</param>
        /// <returns>Status da loja.</returns>
        ILojaProcessamento Registro_AbrirLoja(Guid idLoja);
        /// <summary>
        /// Retorna o status da loja.
        /// </summary>
        /// <param name="idLoja">Loja a ser avaliada.</param>
        /// <returns>Status da loja.</returns>
        ILojaProcessamento Registro_VerificarLoja(Guid idLoja);
        /// <summary>
        /// Método responsável por buscar uma loja pelo documento e/ou ID.
        /// </summary>
        /// <param name="documento">Documento da loja.</param>
        /// <param name="id">ID da loja.</param>
        /// <returns>Dados da loja.</returns>
        ILoja Registro_BuscarLoja(string documento, Guid? id = null);
        /// <summary>
        /// Método responsável por salvar e/ou atualizar uma loja.
        /// </summary>
        /// <param name="loja">Loja que será atualizada.</param>
        /// <param name="idLoja">Id da loja que será atualizada.</param>
        /// <returns>Dados atualizados da loja.</returns>
        ILoja Registro_SalvarAtualizarLoja(ILoja loja, Guid? idLoja = null);
    }
}
