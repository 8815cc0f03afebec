/*
 * Declares basic create, list, get-by-id and update calls for one type, each returning an
 * asynchronous Result.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Common.Shared.Monad;

namespace AlviVel.Sdk.Parts.Legacy
{
    public interface ILegacySdkPart<T>
    {
        Task<Result<T>> Create(T created);
        Task<Result<IEnumerable<T>>> Get();
        Task<Result<T>> Get(Guid id);
        Task<Result<T>> Update(T updated);
    }
}
