/*
 * Holds one stored occurrence: a serialised value of some type for a named property at an
 * occurrence time, together with a user, an action time and a deleted flag. RowKey defaults to the
 * property name plus the occurrence time, and Id defaults to PartitionKey plus RowKey; each is
 * cached on first read unless it has been set explicitly. PartitionKey has no default, can be set
 * only once, and must be set before Id is read. ToOccurrence rebuilds an occurrence by resolving
 * the stored type qualifier to a Type and deserialising Value as that type.
 */
namespace AlviVel.Common.DataSync.Storage
{
    using AlviVel.Common.Serialisation;
    using AlviVel.Common.Shared.Serialisation;
    using AlviVel.Common.Support;
    using AlviVel.Common.Time;
    using System;

    public class OccurrenceDocument : IOccurrenceEntity
    {
        private string _id;
        private string _partitionKey;
        private string _rowKey;

        private TypeQualifier _dataTypeQualifier;
        private PropertyName _propertyName;
        private string _value;
        private UtcTime _occurrenceTime;
        private UtcTime _actionTime;

        /// <summary>
        /// Leaves every reference field null. Until a field is set its getter throws, except Id and
        /// RowKey, which derive themselves from other properties.
        /// </summary>
        internal OccurrenceDocument()
        {
        }

        public string Id
        {
            // Reading Id throws from the PartitionKey getter while the partition is unset, and
            // from PropertyName or OccurrenceTime while the row key cannot be derived. Example:
            // partition u1 and row key r9 give u1_r9. Once cached, Id does not follow later key
            // changes.
            get { return _id ?? (_id = PartitionKey + "_" + RowKey) ?? throw new InvalidOperationException("[NullGuard] Return value of property 'System.String AlviVel.Common.DataSync.Storage.OccurrenceDocument::Id()' is null."); }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value), "[NullGuard] Cannot set the value of property 'System.String AlviVel.Common.DataSync.Storage.OccurrenceDocument::Id()' to null.");
                }

                _id = value;
            }
        }

        public string PartitionKey
        {
            get
            {
                // An unset key throws ArgumentNullException with the must-be-set message, unlike
                // the InvalidOperationException the other getters throw.
                if (_partitionKey == null)
                {
                    throw new ArgumentNullException("'PartitionKey' Must be set in order to store.");
                }

                return _partitionKey ?? throw new InvalidOperationException("[NullGuard] Return value of property 'System.String AlviVel.Common.DataSync.Storage.OccurrenceDocument::PartitionKey()' is null.");
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value), "[NullGuard] Cannot set the value of property 'System.String AlviVel.Common.DataSync.Storage.OccurrenceDocument::PartitionKey()' to null.");
                }

                // Write-once: a second assignment throws even if it carries the same value, which
                // keeps a cached Id consistent with the partition key.
                if (_partitionKey != null)
                {
                    throw new InvalidOperationException("Once set 'PartitionKey' cannot be set again.");
                }

                _partitionKey = value;
            }
        }

        public string RowKey
        {
            // Joins the PropertyName and OccurrenceTime text with an underscore and caches the
            // result. An explicit set overrides it, but setting RowKey after Id has been read does
            // not change the cached Id.
            get { return _rowKey ?? (_rowKey = $"{PropertyName}_{OccurrenceTime}") ?? throw new InvalidOperationException("[NullGuard] Return value of property 'System.String AlviVel.Common.DataSync.Storage.OccurrenceDocument::RowKey()' is null."); }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value), "[NullGuard] Cannot set the value of property 'System.String AlviVel.Common.DataSync.Storage.OccurrenceDocument::RowKey()' to null.");
                }

                _rowKey = value;
            }
        }

        public Guid UserId { get; set; }

        public TypeQualifier DataTypeQualifier
        {
            get { return _dataTypeQualifier ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Serialisation.TypeQualifier AlviVel.Common.DataSync.Storage.OccurrenceDocument::DataTypeQualifier()' is null."); }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value), "[NullGuard] Cannot set the value of property 'AlviVel.Common.Serialisation.TypeQualifier AlviVel.Common.DataSync.Storage.OccurrenceDocument::DataTypeQualifier()' to null.");
                }

                _dataTypeQualifier = value;
            }
        }

        public PropertyName PropertyName
        {
            get { return _propertyName ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.DataSync.PropertyName AlviVel.Common.DataSync.Storage.OccurrenceDocument::PropertyName()' is null."); }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value), "[NullGuard] Cannot set the value of property 'AlviVel.Common.DataSync.PropertyName AlviVel.Common.DataSync.Storage.OccurrenceDocument::PropertyName()' to null.");
                }

                _propertyName = value;
            }
        }

        public string Value
        {
            get { return _value ?? throw new InvalidOperationException("[NullGuard] Return value of property 'System.String AlviVel.Common.DataSync.Storage.OccurrenceDocument::Value()' is null."); }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value), "[NullGuard] Cannot set the value of property 'System.String AlviVel.Common.DataSync.Storage.OccurrenceDocument::Value()' to null.");
                }

                _value = value;
            }
        }

        public UtcTime OccurrenceTime
        {
            get { return _occurrenceTime ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Time.UtcTime AlviVel.Common.DataSync.Storage.OccurrenceDocument::OccurrenceTime()' is null."); }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value), "[NullGuard] Cannot set the value of property 'AlviVel.Common.Time.UtcTime AlviVel.Common.DataSync.Storage.OccurrenceDocument::OccurrenceTime()' to null.");
                }

                _occurrenceTime = value;
            }
        }

        public UtcTime ActionTime
        {
            get { return _actionTime ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Time.UtcTime AlviVel.Common.DataSync.Storage.OccurrenceDocument::ActionTime()' is null."); }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value), "[NullGuard] Cannot set the value of property 'AlviVel.Common.Time.UtcTime AlviVel.Common.DataSync.Storage.OccurrenceDocument::ActionTime()' to null.");
                }

                _actionTime = value;
            }
        }

        public bool Deleted { get; set; }

        /// <summary>
        /// Needs DataTypeQualifier, Value and OccurrenceTime to be set, or their getters throw.
        /// Only the occurrence time and the deserialised value are carried over, so UserId,
        /// ActionTime, Deleted, PropertyName and the keys are dropped.
        /// </summary>
        public IOccurrence<object> ToOccurrence(IConvert<TypeQualifier, Type> typeCache, IDeserialise deserialiser)
        {
            if (typeCache is null)
            {
                throw new ArgumentNullException(nameof(typeCache), "[NullGuard] typeCache is null.");
            }

            if (deserialiser is null)
            {
                throw new ArgumentNullException(nameof(deserialiser), "[NullGuard] deserialiser is null.");
            }

            // Resolving the qualifier and deserialising are left to the supplied collaborators,
            // and so is any handling of unknown types.
            var type = typeCache.Convert(DataTypeQualifier);
            var value = deserialiser.Deserialise(Value, type);

            return new Occurrence<object>(OccurrenceTime, value) ?? throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.Common.Support.IOccurrence`1<System.Object> AlviVel.Common.DataSync.Storage.OccurrenceDocument::ToOccurrence(AlviVel.Common.Serialisation.IConvert`2<AlviVel.Common.Serialisation.TypeQualifier,System.Type>,AlviVel.Common.Shared.Serialisation.IDeserialise)' is null.");
        }
    }
}
