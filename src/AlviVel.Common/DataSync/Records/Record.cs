/*
 * Root of the sync record hierarchy. The non-generic Record holds the acting user's id and the
 * data's type qualifier, and Record<T> adds the data itself. Constructors are protected internal
 * and store values without checks; the getters throw InvalidOperationException when a stored
 * reference is null.
 */
using System;
using AlviVel.Common.Serialisation;

namespace AlviVel.Common.DataSync.Records
{
	public abstract class Record : IRecord
	{
		private readonly TypeQualifier _dataQualifier;

		protected internal Record(Guid userId, TypeQualifier dataQualifier)
		{
			UserId = userId;
			_dataQualifier = dataQualifier;
		}

		public Guid UserId { get; }

		public TypeQualifier DataQualifier => _dataQualifier ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Serialisation.TypeQualifier AlviVel.Common.DataSync.Records.Record::DataQualifier()' is null.");
	}

	public abstract class Record<T> : Record, IRecord<T>
	{
		private readonly T _data;

		protected internal Record(Guid userId, T data, TypeQualifier dataQualifier): base(userId, dataQualifier)
		{
			_data = data;
		}

		/// <summary>
		/// When T is a value type, _data can never be null and the throw cannot happen.
		/// </summary>
		public T Data => _data ?? throw new InvalidOperationException("[NullGuard] Return value of property 'T AlviVel.Common.DataSync.Records.Record`1::Data()' is null.");
	}
}
