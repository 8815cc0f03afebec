/*
 * Looks up one syncable object by id, choosing the repository from the object's runtime type. The
 * constructor only captures the type, id and selector. Execute asks the selector for the
 * repository that matches the type, awaits FindById, and turns the optional result into a
 * completed query result carrying the object, or a failed one carrying NotFound. No lookup happens
 * until Execute is called, and each call queries the repository again.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.CommandQuery;
using AlviVel.Common.Error;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Interfaces.Storage.Async;
using AlviVel.Common.Shared.Error;

namespace AlviVel.Common.DataSync.Queries
{
	public class ObjectQuery : IResultQuery<ISyncable>
	{
		private readonly Type _type;
		private readonly Guid _id;
		/// <summary>
		/// Maps a Type to the repository that stores objects of that type.
		/// </summary>
		private readonly IConditionalSelector<Type, IAsyncSpecifiedIdReadableRepository<Guid, ISyncable>> _repositorySelector;

		public ObjectQuery(Type type, Guid id, IConditionalSelector<Type, IAsyncSpecifiedIdReadableRepository<Guid, ISyncable>> repositorySelector)
		{
			_type = type ?? throw new ArgumentNullException(nameof(type), $"[NullGuard] {nameof(type)} is null.");
			// Guid is a value type, so there is no null check; Guid.Empty is accepted and simply
			// looked up.
			_id = id;
			_repositorySelector = repositorySelector ?? throw new ArgumentNullException(nameof(repositorySelector), $"[NullGuard] {nameof(repositorySelector)} is null.");
		}

		public async Task<QueryResult<ISyncable>> Execute()
		{
			// The selector is consulted on every call, not at construction, and exceptions from
			// selection or the lookup propagate to the caller.
			var objectMaybe = await _repositorySelector.SelectUsing(_type).FindById(_id);

			if (objectMaybe.HasValue)
			{
				return QueryResult<ISyncable>.ExecutionCompleted(objectMaybe.Value) ?? throw new InvalidOperationException("[NullGuard] Return value of method 'System.Threading.Tasks.Task`1<AlviVel.Common.CommandQuery.QueryResult`1<AlviVel.Common.DataSync.ISyncable>> AlviVel.Common.DataSync.Queries.ObjectQuery::Execute()' is null.");
			}

			// A missing object is reported as a failed result rather than as an exception.
			return QueryResult<ISyncable>.ExecutionFailed(Errors.NotFound) ?? throw new InvalidOperationException("[NullGuard] Return value of method 'System.Threading.Tasks.Task`1<AlviVel.Common.CommandQuery.QueryResult`1<AlviVel.Common.DataSync.ISyncable>> AlviVel.Common.DataSync.Queries.ObjectQuery::Execute()' is null.");
		}

		/// <summary>
		/// Holds the error definitions this query can fail with.
		/// </summary>
		public struct Errors
		{
			public static readonly ErrorDefinition NotFound = E.Define($"NotFound", "Object not found with given id");
		}
	}
}
