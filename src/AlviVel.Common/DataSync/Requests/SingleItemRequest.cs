/*
 * Asks for one synced item, identified by its id, of the type named by the data type qualifier; a
 * null qualifier throws ArgumentNullException after the base constructor has run.
 */
using System;
using NullGuard;
using AlviVel.Common.Serialisation;

namespace AlviVel.Common.DataSync.Requests
{
	[TypeQualifierAlias("SingleItemRequest")]
	public class SingleItemRequest : ItemRequest
	{
		public SingleItemRequest(Guid id, [NotNull] TypeQualifier dataTypeQualifier) : base(dataTypeQualifier)
		{
			if (dataTypeQualifier == null) throw new ArgumentNullException(nameof(dataTypeQualifier), $"[NullGuard] {nameof(dataTypeQualifier)} is null.");
			Id = id;
		}

		public Guid Id { get; }
	}
}
