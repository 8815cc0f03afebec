/*
 * Stores syncable objects in SQLite by mapping each T to its storage type TStored through the
 * injected mapper, and maps rows back to T on every read. Each database call goes through an
 * execution object fetched fresh from the context and is labelled with the calling method's name.
 * Deletion is soft: the row is rewritten with IsDeleted set, and every read filters such rows out.
 * Update and Delete first look up the id among live rows and throw an ArgumentException when it is
 * absent, while Add inserts without any lookup. Insert and update both stamp the row's Stored
 * field with the current UTC time.
 */
using AutoMapper;
using AlviVel.Common.DataSync;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Interfaces.Storage.Async;
using AlviVel.Common.Logging;
using AlviVel.Common.Time;
using AlviVel.Maybe;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using static AlviVel.Maybe.MaybeConversions;

namespace AlviVel.Common.Client.SQLite
{
    public class SqLiteSyncableObjectRepository<T, TStored> :
        IAsyncEncapsulatedRepository<T, TStored>
        where T : class, ISyncable
        where TStored : class, IStorableEntity, new()
    {
        private readonly ISqLiteDbContext _context;
        private readonly IMap _mapper;
        private readonly ILogger _logger;
        /// <summary>
        /// Source of the UTC time written to Stored on each insert and update.
        /// </summary>
        private readonly ITimeNow _timeNow;

        public SqLiteSyncableObjectRepository(
            ISqLiteDbContext context,
            IMap mapper,
            ILogger logger,
            ITimeNow timeNow
        )
        {
            _context = context ?? throw new ArgumentNullException(nameof(context));
            _mapper = mapper ?? throw new ArgumentNullException(nameof(mapper));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
            _timeNow = timeNow ?? throw new ArgumentNullException(nameof(timeNow));
        }

        public async Task Add(T data)
        {
            data = data ?? throw new ArgumentNullException(nameof(data));

            var entity = _mapper.MapTo<TStored>(data);
            await (await _context.GetDbExecution()).PerformDbAction(
                c => c.InsertAsync(SetStored(entity)), nameof(Add));
        }

        public async Task Delete(T data)
        {
            data = data ?? throw new ArgumentNullException(nameof(data));

            // Only live rows count here, so deleting an entity that is already soft-deleted also
            // throws.
            var storedData = await FindByIdInner(data.Id);
            if (!storedData.HasValue)
            {
                _logger.Log(LogEntry.Warn(this, LogData.Create("Failed to delete, entity not present in DB", data)));
                throw new ArgumentException("Failed to delete, entity not present in DB");
            }

            // The row is rebuilt from the passed data rather than from the stored copy, so any
            // other changed fields are written together with the delete flag.
            var entity = _mapper.MapTo<TStored>(data);
            entity.IsDeleted = true;
            await UpdateInner(entity);
        }

        public async Task Update(T newData)
        {
            newData = newData ?? throw new ArgumentNullException(nameof(newData));

            // Because the lookup skips deleted rows, updating a soft-deleted entity throws just as
            // for one that was never stored.
            var storedData = await FindByIdInner(newData.Id);
            if (!storedData.HasValue)
            {
                _logger.Log(LogEntry.Warn(this, LogData.Create("Failed to update, entity not present in DB", newData)));
                throw new ArgumentException("Failed to update, entity not present in DB");
            }

            var entity = _mapper.MapTo<TStored>(newData);
            await UpdateInner(entity);
        }

        public async Task<Maybe<T>> FindById(Guid id)
        {
            Maybe<TStored> storedData = await FindByIdInner(id);

            return storedData.HasValue
                ? ToMaybe(_mapper.MapTo<T>(storedData.Value))
                : Maybe<T>.None;
        }

        public async Task<IList<T>> Where(Expression<Func<TStored, bool>> predicate)
        {
            if(predicate == null)
            {
                throw new ArgumentNullException(nameof(predicate));
            }

            // Both the caller's predicate and the IsDeleted filter are applied in the table query,
            // and mapping to T happens only after the rows are loaded.
            return (await (await _context.GetDbExecution()).PerformDbFunction(
                    c => c.Table<TStored>().Where(predicate).Where(o => o.IsDeleted == false).ToListAsync(), nameof(Where)))
                .Select(o => _mapper.MapTo<T>(o))
                .ToList();
        }

        /// <summary>
        /// The predicate is written against T, so every live row is mapped first and filtered in memory.
        /// </summary>
        public async Task<IList<T>> Where(Expression<Func<T, bool>> predicate)
        {
            if (predicate == null)
            {
                throw new ArgumentNullException(nameof(predicate));
            }

            // For example, with 1000 live rows and a predicate matching 3, all 1000 are loaded and
            // mapped before the 3 are returned.
            var all = await Where((Expression<Func<TStored, bool>>) (o => true));
            return all.Where(predicate.Compile()).ToList();
        }

        private async Task UpdateInner(TStored entity)
        {
            // Used by both Update and Delete, and SetStored overwrites Stored first, so a soft
            // delete also refreshes the timestamp.
            await (await _context.GetDbExecution()).PerformDbAction(c => c.UpdateAsync(SetStored(entity)), nameof(UpdateInner));
        }

        private async Task<Maybe<TStored>> FindByIdInner(Guid id)
        {
            // A match needs both the id and IsDeleted false, which makes this the existence test
            // behind Update, Delete and FindById.
            return await (await _context.GetDbExecution()).PerformDbFunction(
                async c => ToMaybe(await c.FindAsync<TStored>(
                    s => s.Id == id && s.IsDeleted == false)), nameof(FindByIdInner));
        }

        private TStored SetStored(TStored entity)
        {
            // Changes and returns the same instance, so the call can be passed inline to
            // InsertAsync and UpdateAsync.
            entity.Stored = _timeNow.UtcNow;
            return entity;
        }
    }
}
