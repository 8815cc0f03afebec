/*
 * Asynchronous document store for identifiable reference types: add, delete, filter with an
 * expression-tree predicate, and count. Count is the only method that places no constraint on T.
 */
using AlviVel.Common.Interfaces.Storage;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace AlviVel.Common.Storage.LiteDB
{
    public interface IDocumentRepository
    {
        Task Add<T>(T data)
            where T : class, IIdentifiable;

        Task Delete<T>(T data)
            where T : class, IIdentifiable;

        Task<IEnumerable<T>> Where<T>(Expression<Func<T, bool>> predicate)
            where T : class, IIdentifiable;

        Task<int> Count<T>();
    }
}
