using SeltaTix.Models.Aplicacao;
using System;
using System.Collections.Generic;

namespace SeltaTix.Code.Interface
{
    /// <summary>
    /// Interface que define os métodos de serviço de credencial.
    /// </summary>
    public interface IServiceCredencial
    {
        /// <summary>
        /// Método responsável por buscar as credenciais.
        /// </summary>
        /// <param name="idLoja">Loja desejada.</param>
        /// <returns>Lista de credenciais.</returns>
        List<Credencial> BuscarCredencial(Guid idLoja);
        /// <summary>
        /// Método responsável por remover uma credencial.
        /// </summary>
        /// <param name="idLoja">Loja desejada.</param>
        /// <param name="idCredencial">Credencial desejada.</param>
        /// <returns>sucesso do método.</returns>
        bool RemoverCredencial(Guid idLoja, Guid idCredencial);
        /// <summary>
        /// Método responsável por salvar uma credencial.
        /// </summary>
        /// <param name="idLoja">Loja desejada.</param>
        /// <param name="obj">Credencial a ser salva.</param>
        /// <returns>Credencia salva.</returns>
        Credencial SalvarCredencial(Guid idLoja, Credencial obj);
        /// <summary>
        /// Método responsável por buscar uma credencial.
        /// </summary>
        /// <param name="idLoja">Loja que possui a credencial.</param>
        /// <param name="idCredencial">ID da credencial.</param>
        /// <returns>Credencial encontrada.</returns>
        Credencial BuscarCredencial(Guid idLoja, Guid idCredencial);
        /// <summary>
        /// Método responsável por validar o acesso a uma loja.
        /// </summary>
        /// <param name="idLoja">Loja que será validada.</param>
        /// <param name="idCredencial">Credencial que será testada.</param>
        /// <returns>Credencial do usuário.</returns>
        Credencial ValidarCredencial(Guid idLoja, Guid idCredencial);
        /// <summary>
        /// Método responsável por atualizar uma credencial.
        /// </summary>
        /// <param name="idLoja">Loja desejada.</param>
        /// <param name="idCredencial">Credencial a ser atualizada.</param>
        /// <param name="obj">Credenciall.</param>
        /// <returns>Credencial Atualizada.</returns>
        Credencial AtualizarCredencial(Guid idLoja, Guid idCredencial, Credencial obj);
    }
}
