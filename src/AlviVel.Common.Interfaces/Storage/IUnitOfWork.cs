/*
 * Declares a disposable unit of work that edits entities, copies values between them and saves.
 */
using System;

namespace AlviVel.Common.Interfaces.Storage
{
    public interface IUnitOfWork : IDisposable
    {
        void Save();
        void Edit<T>(T entity) where T : class;
        void SetValues<T>(T existingEntity, T updateEntity) where T : class;
    }
}
