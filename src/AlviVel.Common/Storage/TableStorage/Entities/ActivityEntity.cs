/*
 * Base for the activity table entities. It adds an update time, stored under update_time alongside
 * the reflected TableEntity properties, and falls back to the storage Timestamp when a row lacks
 * that column. Both derived entities shown call its ReadEntity and WriteEntity first and then add
 * their own columns. GetByte reads a small integer column whether it was stored as Int32 or Int64.
 */
using System;
using System.Collections.Generic;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Table;

using NullGuard;
using AlviVel.Common.Time;

namespace AlviVel.Common.Storage.TableStorage.Entities
{
    public abstract class ActivityEntity : TableEntity
    {
        private const string updateTimeProp = "update_time";

        protected ActivityEntity()
        {
        }

        protected ActivityEntity(UtcTime updateTime)
        {
            this.UpdateTime = updateTime;
        }

        [IgnoreProperty]
        public UtcTime UpdateTime { get; set; }

        public override void ReadEntity([AllowNull] IDictionary<string, EntityProperty> properties, OperationContext operationContext)
        {
            if (properties == null)
            {
                throw new ArgumentNullException("properties", "[NullGuard] properties is null.");
            }

            base.ReadEntity(properties, operationContext);

            // Rows without update_time fall back to the Timestamp, so UpdateTime is set on every
            // successful read.
            if (properties.ContainsKey(updateTimeProp))
            {
                this.UpdateTime = TimeConvert.ToUtcTime(properties[updateTimeProp].DateTime.Value);
            }
            else
            {
                this.UpdateTime = TimeConvert.ToUtcTime(base.Timestamp.DateTime);
            }
        }

        public override IDictionary<string, EntityProperty> WriteEntity(OperationContext operationContext)
        {
            IDictionary<string, EntityProperty> properties = base.WriteEntity(operationContext);

            // This key matches updateTimeProp, so ReadEntity finds it on the next read.
            properties.Add("update_time", new EntityProperty(TimeConvert.ToDateTime(this.UpdateTime)));

            return properties;
        }

        public static byte GetByte(
            [AllowNull] IDictionary<string, EntityProperty> properties,
            [AllowNull] string param)
        {
            if (properties == null)
            {
                throw new ArgumentNullException("properties", "[NullGuard] properties is null.");
            }

            if (param == null)
            {
                throw new ArgumentNullException("param", "[NullGuard] param is null.");
            }

            byte result;

            // The property type picks the accessor: a column written as long, as
            // ActivityBlockShared writes its scores, is read through Int64Value, and any other
            // type through Int32Value. A missing key or a null value throws, and the cast to byte
            // narrows the number.
            if (properties[param].PropertyType == EdmType.Int64)
            {
                result = (byte)properties[param].Int64Value.Value;
            }
            else
            {
                result = (byte)properties[param].Int32Value.Value;
            }

            return result;
        }
    }
}
