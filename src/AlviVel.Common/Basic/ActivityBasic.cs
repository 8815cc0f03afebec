/*
 * Adds an optional activity block to the base identity and timestamp fields and round-trips it
 * through ISerializable. The private constructor reads the block by property name after the base
 * fields are restored. GetObjectData writes it, then lets the base class add its own values.
 */
using System;
using System.Runtime.Serialization;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Shared.Extensions;
using AlviVel.Common.Support;
using AlviVel.Maybe;

namespace AlviVel.Common.Basic
{
    [Serializable]
    [TypeQualifierAlias("ActivityBasic")]
    public class ActivityBasic : BasicObject
    {
        public ActivityBasic()
        {
        }

        private ActivityBasic(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            ActivityBlock = info.GetValue<Maybe<ActivityBlock>>(nameof(ActivityBlock));
        }

        public virtual Maybe<ActivityBlock> ActivityBlock { get; set; }

        /// <summary>
        /// Being sealed, subclasses cannot override this, so any fields they add would not be
        /// written by this method.
        /// </summary>
        public sealed override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(nameof(ActivityBlock), ActivityBlock);

            base.GetObjectData(info, context);
        }
    }
}
