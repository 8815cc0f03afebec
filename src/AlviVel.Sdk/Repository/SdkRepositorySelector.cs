/*
 * Looks up async repositories from the dependency-injection container: a writable repository for
 * the type of a given object, or an encapsulated repository pairing a syncable type with its
 * stored entity type. Both use GetService, which returns null when nothing is registered. That
 * null is turned into an InvalidOperationException, so callers never receive null.
 */
using System;
using JetBrains.Annotations;
using Microsoft.Extensions.DependencyInjection;
using AlviVel.Common.DataSync;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Interfaces.Storage.Async;
using AlviVel.Common.Storage;

namespace AlviVel.Sdk.Repository
{
    public class SdkRepositorySelector : IRepositorySelector
    {
        private readonly IServiceProvider _serviceProvider;

        public SdkRepositorySelector([NotNull] IServiceProvider serviceProvider)
        {
            if (serviceProvider == null) throw new ArgumentNullException(nameof(serviceProvider));

            _serviceProvider = serviceProvider;
        }

        /// <summary>
        /// The argument is used only for the null check. Resolution depends on the compile-time
        /// type T, so a derived object passed as its base type gets the base type's repository.
        /// </summary>
        public IAsyncWritableRepository<T> Select<T>([NotNull] T identifiable) where T : class, IIdentifiable
        {
            if (identifiable == null) throw new ArgumentNullException(nameof(identifiable));

            IAsyncWritableRepository<T> obj = _serviceProvider.GetService<IAsyncWritableRepository<T>>();
            if (obj == null) throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.Common.Interfaces.Storage.Async.IAsyncWritableRepository`1<T> AlviVel.Sdk.Repository.SdkRepositorySelector::Select(T)' is null.");

            return obj;
        }

        /// <summary>
        /// The service resolved is the one registered for this exact pair of type arguments.
        /// </summary>
        public IAsyncEncapsulatedRepository<TSyncable, TStored> SelectEncapsulated<TSyncable, TStored>() where TSyncable : class, ISyncable where TStored : class, IStorableEntity, new()
        {
            IAsyncEncapsulatedRepository<TSyncable, TStored> obj = _serviceProvider.GetService<IAsyncEncapsulatedRepository<TSyncable, TStored>>();
            if (obj == null) throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.Common.Interfaces.Storage.Async.IAsyncEncapsulatedRepository`2<TSyncable,TStored> AlviVel.Sdk.Repository.SdkRepositorySelector::SelectEncapsulated()' is null.");

            return obj;
        }
    }
}
