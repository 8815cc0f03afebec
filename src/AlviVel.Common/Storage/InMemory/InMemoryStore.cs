/*
 * Holds a single value in memory behind the IStored interface and completes every call
 * synchronously. Empty creates a store with nothing in it, and StoreOrUpdate overwrites the
 * current value. Get returns the value as a successful Result or, while nothing is stored, a
 * failure named ValueNotStored.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Error;
using AlviVel.Common.Extensions;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Shared.Monad;

namespace AlviVel.Common.Storage.InMemory
{
    [Obsolete("This should be removed with the changes made in https://tracker.example/browse/DEV-3514",false)]
    public class InMemoryStore<T> : IStored<T>
    {
        private T _value;
        
        /// <summary>
        /// Uses the private constructor, so no value is assigned until StoreOrUpdate is called.
        /// </summary>
        public static IStored<T> Empty() => new InMemoryStore<T>();

        public InMemoryStore(T value)
        {
            if (value == null) throw new ArgumentNullException(nameof(value));
            _value = value;
        }

        private InMemoryStore()
        {
        }

        public bool HasStoredValue => _value.IsNotNull();

        public Task<Result> StoreOrUpdate(T item)
        {
            if (item == null) throw new ArgumentNullException(nameof(item));
            _value = item;
            return Task.FromResult(Result.Success());
        }

        public Task<Result<T>> Get()
        {
            return Task.FromResult(HasStoredValue ? new Result<T>(_value) : new Result<T>(E.Define(shortName: "ValueNotStored", message:"Value is not stored")));
        }
    }
}
