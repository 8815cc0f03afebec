/*
 * Stores syncable domain objects in SQLite through a mapped entity type, running every database
 * call through the context's execution wrapper. Deletion is soft: the row is rewritten with
 * IsDeleted set, and the by-id lookup and Where skip such rows. A deleted item therefore cannot be
 * found, updated or deleted again. Each insert and update first stamps Stored with the current UTC
 * time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using AlviVel.Common.DataSync;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Interfaces.Storage.Async;
using AlviVel.Common.Logging;
using AlviVel.Common.Time;
using AlviVel.Maybe;
using Polly;

namespace AlviVel.Mobile.Client.SqLite
{
	public class SqLiteSyncableObjectRepository<T, TStored> : IAsyncEncapsulatedRepository<T, TStored>
		where T : class, ISyncable
		where TStored : class, IStorableEntity, new()
	{
		private readonly ISqLiteDbContext _context;
		private readonly IMap _mapper;
		private readonly ILogger _logger;
		private readonly ITimeNow _timeNow;

		public SqLiteSyncableObjectRepository(ISqLiteDbContext context, IMap mapper, ILogger logger, ITimeNow timeNow)
		{
			_context = context;
			_mapper = mapper;
			_logger = logger;
			_timeNow = timeNow;
		}

		public async Task Add(T data)
		{
			var entity = _mapper.MapTo<TStored>(data);

			// SetStored stamps the entity just before the insert.
			await (await _context.GetDbExecution()).PerformDbAction(async c => await c.InsertAsync(SetStored(entity)), nameof(Add));
		}

		public async Task Delete(T data)
		{
			// Only non-deleted rows match, so deleting an already deleted id throws.
			var existing = await FindByIdInner(data.Id);

			if (!existing.HasValue)
			{
				_logger.Log(LogEntry.Warn(this, LogData.Create("Failed to delete, entity not present in DB", data)));
				throw new ArgumentException("Failed to delete, entity not present in DB");
			}

			// The row is rewritten from the caller's data rather than from the existing row, so
			// any changed fields are saved along with the deletion flag.
			var entity = _mapper.MapTo<TStored>(data);
			entity.IsDeleted = true;
			await UpdateInner(entity);
		}

		public async Task Update(T newData)
		{
			var existing = await FindByIdInner(newData.Id);

			if (!existing.HasValue)
			{
				_logger.Log(LogEntry.Warn(this, LogData.Create("Failed to update, entity not present in DB", newData)));
				throw new ArgumentException("Failed to update, entity not present in DB");
			}

			await UpdateInner(_mapper.MapTo<TStored>(newData));
		}

		public async Task<Maybe<T>> FindById(Guid id) => (await FindByIdInner(id))
			.FlatMap(_ => _mapper.MapTo<T>(_).SomeNotNull());

		public async Task<IList<T>> Where(Expression<Func<TStored, bool>> predicate)
		{
			// The ORM translates both the caller's predicate and the deletion filter to SQL.
			List<TStored> result = await (await _context.GetDbExecution()).PerformDbFunction(async c => await c.Table<TStored>().Where(predicate).Where(s => s.IsDeleted == false).ToListAsync(), nameof(Where));
			// Each entity is mapped back to the domain type after the query completes.
			return result.Select(e => _mapper.MapTo<T>(e)).ToList();
		}

		public async Task<IList<T>> Where(Expression<Func<T, bool>> predicate) =>
			(await Where((Expression<Func<TStored, bool>>) (s => true))).Where(predicate.Compile()).ToList();

		private async Task UpdateInner(TStored entity)
		{
			await (await _context.GetDbExecution()).PerformDbAction(async c => await c.UpdateAsync(SetStored(entity)), nameof(UpdateInner));
		}

		private async Task<Maybe<TStored>> FindByIdInner(Guid id)
		{
			// FindAsync yields null when no row matches, and ToMaybe turns that into an empty
			// result.
			return await (await _context.GetDbExecution()).PerformDbFunction(async c => (await c.FindAsync<TStored>(s => s.Id == id && s.IsDeleted == false)).ToMaybe(), nameof(FindByIdInner));
		}

		private TStored SetStored(TStored entity)
		{
			// Mutates and returns the same instance, so the stamp can be applied inline inside the
			// database call.
			entity.Stored = _timeNow.UtcNow;
			return entity;
		}
	}
}
