/*
 * Stores entities of one type in a LiteDB collection whose name is derived from the type's class
 * name using "_" as the separator. Every operation opens its own LiteRepository from the
 * connection key value and the shared BsonMapper, and disposes it before returning. No connection
 * is kept between calls, so each call stands alone and calls need no particular order. Entities
 * are addressed by their Guid Id, which is wrapped in a BsonValue for deletes and lookups.
 */
using LiteDB;
using AlviVel.Common.Extensions;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Maybe;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using JetBrains.Annotations;

namespace AlviVel.Common.Storage.LiteDB
{
    public class LiteDbRepository<T> : IRepository<T> where T : class, IIdentifiable
    {
        private readonly LiteDbConnectionKey _connectionKey;
        private readonly BsonMapper _bsonMapper;
        [NotNull] private readonly string _collectionName;
        [NotNull]
        public string CollectionName => _collectionName;

        public LiteDbRepository(LiteDbConnectionKey connectionKey, BsonMapper bsonMapper)
        {
            if (connectionKey == null) throw new ArgumentNullException(nameof(connectionKey));
            if (bsonMapper == null) throw new ArgumentNullException(nameof(bsonMapper));

            _connectionKey = connectionKey;
            _bsonMapper = bsonMapper;
            // Computed once per repository instance, so every operation on it targets the same
            // collection.
            _collectionName = typeof(T).GetSeperatedClassNameFor("_");
        }

        public void Add(T data)
        {
            if(data == null) throw new ArgumentNullException(nameof(data));

            using (LiteRepository repo = InitialiseRepository())
            {
                repo.Insert(data, CollectionName);
            }
        }

        public void Delete(T data)
        {
            if(data == null) throw new ArgumentNullException(nameof(data));

            using (LiteRepository repo = InitialiseRepository())
            {
                // Only the Id of the passed object is used; its other fields play no part in the
                // delete.
                repo.Delete<T>(new BsonValue(data.Id), CollectionName);
            }
        }

        public Maybe<T> FindById(Guid id)
        {
            using (LiteRepository repo = InitialiseRepository())
            {
                return repo.SingleById<T>(new BsonValue(id), CollectionName).ToMaybe<T>();
            }
        }

        [NotNull]
        public IQueryable<T> GetAll()
        {
            using (LiteRepository repo = InitialiseRepository())
            {
                // ToList reads every document while the repository is still open, so the returned
                // queryable works after disposal but filters in memory.
                return repo.Query<T>(CollectionName).ToList().AsQueryable();
            }
        }

        public void Update(T newData)
        {
            if(newData == null) throw new ArgumentNullException(nameof(newData));

            using (LiteRepository repo = InitialiseRepository())
            {
                // LiteDB returns false when no document with this Id exists, which becomes an
                // InvalidOperationException with no message.
                bool result = repo.Update(newData, CollectionName);
                if (!result) throw new InvalidOperationException();
            }
        }

        [NotNull]
        public IEnumerable<T> Where([NotNull] Expression<Func<T, bool>> predicate)
        {
            if(predicate == null) throw new ArgumentNullException(nameof(predicate));

           using (LiteRepository repo = InitialiseRepository()) {
               return repo.Fetch(predicate, CollectionName);
           }
        }

        public int Count()
        {
            using (LiteRepository repo = InitialiseRepository())
            {
                // Counts through the untyped collection by name, so it counts every document
                // stored there, not just those that map to T.
                return repo.Database.GetCollection(CollectionName).Count();
            }
        }

        private LiteRepository InitialiseRepository()
        {
            // A new repository is created on every call; the caller owns it and must dispose it.
            return new LiteRepository(_connectionKey.Value, _bsonMapper);
        }
    }
}
