/*
 * Base for requests that ask for synced items, holding the type qualifier of the requested data.
 * The constructor stores it without a check, so a null qualifier is only noticed when
 * DataTypeQualifier is read and throws InvalidOperationException. The subclasses shown check it
 * themselves.
 */
using System;
using NullGuard;
using AlviVel.Common.Serialisation;

namespace AlviVel.Common.DataSync.Requests
{
	public abstract class ItemRequest
	{
		private readonly TypeQualifier _dataTypeQualifier;

		protected ItemRequest([NotNull] TypeQualifier dataTypeQualifier)
		{
			_dataTypeQualifier = dataTypeQualifier;
		}

		/// <summary>The type qualifier of the data being synced.</summary>
		[NotNull]
		public TypeQualifier DataTypeQualifier => _dataTypeQualifier ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Serialisation.TypeQualifier AlviVel.Common.DataSync.Requests.ItemRequest::DataTypeQualifier()' is null.");
	}
}
