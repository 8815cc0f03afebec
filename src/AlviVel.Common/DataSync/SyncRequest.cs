/*
 * Names what to synchronise: the type of the data, the type of its parent, and the parent property
 * that holds the data.
 */
using System;
using AlviVel.Common.Serialisation;

namespace AlviVel.Common.DataSync
{
	public class SyncRequest
	{
		private readonly TypeQualifier _dataQualifier;
		private readonly TypeQualifier _parentQualifier;
		private readonly PropertyName _dataPropertyName;

		public SyncRequest(TypeQualifier dataQualifier, TypeQualifier parentQualifier, PropertyName dataPropertyName)
		{
			_dataQualifier = dataQualifier ?? throw new ArgumentNullException(nameof(dataQualifier));
			_parentQualifier = parentQualifier ?? throw new ArgumentNullException(nameof(parentQualifier));
			_dataPropertyName = dataPropertyName ?? throw new ArgumentNullException(nameof(dataPropertyName));
		}

		/// <summary>
		/// The constructor rejects nulls, so these guards on the read-only fields cannot fire for
		/// an instance built through it.
		/// </summary>
		public TypeQualifier DataQualifier => _dataQualifier ?? throw new InvalidOperationException($"{nameof(_dataQualifier)} is null");

		public TypeQualifier ParentQualifier => _parentQualifier ?? throw new InvalidOperationException($"{nameof(_parentQualifier)} is null");

		public PropertyName DataPropertyName => _dataPropertyName ?? throw new InvalidOperationException($"{nameof(_dataPropertyName)} is null");

	}
}
