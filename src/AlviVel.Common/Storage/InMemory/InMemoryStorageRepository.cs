/*
 * Keeps entities in a plain list and offers repository reads and writes over it, matching items by
 * their Id. Add appends without checking for an existing Id. Delete and Update look up the first
 * item sharing the given Id, so with duplicates only that first one is touched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Storage.LiteDB;
using AlviVel.Maybe;

namespace AlviVel.Common.Storage.InMemory {
    public class InMemoryStorageRepository<T> : IRepository<T>, ISpecifiedIdReadableRepository<Guid, T> where T : class, IIdentifiable {
        private List<T> _dataList;

        /// <summary>
        /// The setter rejects null, so the list is never null once the constructor has run.
        /// </summary>
        public List<T> DataList {
            get => _dataList ?? throw new InvalidOperationException();
            set => _dataList = value ?? throw new ArgumentNullException(nameof(value));
        }

        public InMemoryStorageRepository() {
            DataList = new List<T>();
        }

        public void Add(T data) {
            if (data == null) {
                throw new ArgumentNullException(nameof(data));
            }
            DataList.Add(data);
        }

        public void Delete(T data) {
            if (data == null) {
                throw new ArgumentNullException(nameof(data));
            }

            // First throws InvalidOperationException when no item has this Id.
            T existing = DataList.First(d => d.Id == data.Id);
            DataList.Remove(existing);
        }

        public void Update(T newData) {
            if (newData == null) {
                throw new ArgumentNullException(nameof(newData));
            }

            T existing = DataList.First(d => d.Id == newData.Id);
            // Replacing at the found index keeps the item's position in the list.
            DataList[DataList.IndexOf(existing)] = newData;
        }

        public IQueryable<T> GetAll() {
            return DataList.AsQueryable() ?? throw new InvalidOperationException();
        }

        public IEnumerable<T> Where(Expression<Func<T, bool>> predicate) {
            if (predicate == null) {
                throw new ArgumentNullException(nameof(predicate));
            }

            // The compiled predicate is applied lazily, so the result reflects the list's contents
            // when it is enumerated, not when Where is called.
            return DataList.Where(predicate.Compile()) ?? throw new InvalidOperationException();
        }

        public Maybe<T> FindById(Guid id) {
            // FirstOrDefault yields null when no Id matches, and that result is then wrapped
            // through ToMaybe.
            return DataList.FirstOrDefault(d => d.Id == id)
                       .ToMaybe() ?? throw new InvalidOperationException();
        }

        public int Count() {
            return DataList.Count;
        }

        public int Count(Expression<Func<T, bool>> predicate) {
            if (predicate == null) {
                throw new ArgumentNullException(nameof(predicate));
            }

            return DataList.Count(predicate.Compile());
        }
    }
}
