/*
 * Declares credential operations scoped to a store by its Guid, each returning its result with a
 * bool and a string, except DeleteCredencial, which returns only the bool and string.
 */
using SeltaTix.Models.Aplicacao;
using System;
using System.Collections.Generic;

namespace SeltaTix.Code.Interface
{
    /// <summary>
    /// GetCredencial is overloaded: with only the store id it yields a list, while adding a
    /// credential id yields a single Credencial.
    /// </summary>
    public interface ICredencialComunicacao
    {
        (List<Credencial>, bool, string) GetCredencial(Guid idloja);
        (Credencial, bool, string) GetCredencial(Guid idloja, Guid idCredencial);
        (Credencial, bool, string) PostCredencial(Guid idloja, Credencial value);
        (Credencial, bool, string) PutCredencial(Guid idloja,Guid idCredencial ,Credencial value);
        (bool, string) DeleteCredencial(Guid idloja, Guid idCredencial);
        (Credencial value, bool, string) ValidarCredencial(Guid idloja, Guid idCredencial);
    }
}
