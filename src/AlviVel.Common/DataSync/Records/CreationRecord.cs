/*
 * Carries a newly created syncable object, the id of the user who created it and a type qualifier
 * for its data. It can only be built through the private JSON constructor when deserialised. The
 * getters throw InvalidOperationException if the deserialised data or qualifier is null, so a bad
 * payload fails on first access rather than at construction.
 */
using System;
using AlviVel.Common.Serialisation;
using Newtonsoft.Json;

namespace AlviVel.Common.DataSync.Records
{
	[TypeQualifierAlias("CreationRecord")]
	public class CreationRecord<T> : IRecord<T> where T : ISyncable
	{
		private readonly T _data;
		private readonly TypeQualifier _dataQualifier;

		/// <summary>
		/// Private, so deserialisation is the only way to build this; the parameter names match the
		/// properties so the JSON values bind to them.
		/// </summary>
		[JsonConstructor]
		private CreationRecord(Guid userId, T data, TypeQualifier dataQualifier)
		{
			UserId = userId;
			_data = data;
			_dataQualifier = dataQualifier;
		}

		public T Data => _data ?? throw new InvalidOperationException("[NullGuard] Return value of property 'T AlviVel.Common.DataSync.Records.CreationRecord`1::Data()' is null.");
		public TypeQualifier DataQualifier => _dataQualifier ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Serialisation.TypeQualifier AlviVel.Common.DataSync.Records.CreationRecord`1::DataQualifier()' is null.");
		public Guid UserId { get; }
	}
}
