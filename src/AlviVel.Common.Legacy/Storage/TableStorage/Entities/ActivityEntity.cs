/*
 * Adds an update_time property on write and restores UpdateTime on read, falling back to the
 * server Timestamp when a row has none. Subclasses call these overrides first and then read or add
 * their own properties. GetByte reads small counts that may be stored as either Int32 or Int64.
 */
using System;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Table;
using AlviVel.Common.Time;
using System.Collections.Generic;

namespace AlviVel.Common.Legacy.Storage.TableStorage.Entities
{
    public abstract class ActivityEntity : TableEntity
    {
        private const string updateTimeProp = "update_time";

        protected ActivityEntity() {}

        protected ActivityEntity(UtcTime updateTime)
        {
            this.UpdateTime = updateTime;
        }

        [IgnoreProperty]
        public UtcTime UpdateTime { get; set; }
        
        /// <summary>
        /// Reads the data from the underlying table.
        /// </summary>
        /// <param name="properties">The properties to read.</param>
        /// <param name="operationContext">Operation context data. This is not used.</param>
        public override void ReadEntity(IDictionary<string, EntityProperty> properties, OperationContext operationContext)
        {
            base.ReadEntity(properties, operationContext);

            if (properties.ContainsKey(updateTimeProp))
            {
                this.UpdateTime = properties[updateTimeProp].DateTime.Value.ToUtcTime();
            }
            else
            {
                // Rows without update_time take the storage-assigned Timestamp, using the DateTime
                // part of its DateTimeOffset.
                this.UpdateTime = base.Timestamp.DateTime.ToUtcTime();
            }
        }

        public override IDictionary<string, EntityProperty> WriteEntity(OperationContext operationContext)
        {
            var dictionary = base.WriteEntity(operationContext);
            // UpdateTime is written unconditionally, so after a round trip the Timestamp fallback
            // above is no longer used.
            dictionary.Add(updateTimeProp, new EntityProperty(this.UpdateTime.ToDateTime()));
            return dictionary;
        }

        public static byte GetByte(IDictionary<string, EntityProperty> properties, string param)
        {
            // Narrowed with a plain byte cast, so in an unchecked context a stored 300 reads back
            // as 44.
            if (properties[param].PropertyType == EdmType.Int64)
                return (byte)properties[param].Int64Value.Value;

            return (byte)properties[param].Int32Value.Value;
        }
    }
}
