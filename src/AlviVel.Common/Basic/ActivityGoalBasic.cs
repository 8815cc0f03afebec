/*
 * Adds an integer Overridden value to the base identity and timestamp fields. The private
 * constructor and GetObjectData read and write it under the same name-based key, chaining to the
 * base class.
 */
using System;
using System.Runtime.Serialization;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Shared.Extensions;

namespace AlviVel.Common.Basic
{
    [Serializable]
    [TypeQualifierAlias("ActivityGoalBasic")]
    public class ActivityGoalBasic : BasicObject
    {
        public ActivityGoalBasic()
        {
        }

        private ActivityGoalBasic(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // The key is nameof(Overridden), so renaming the property changes the stored key and
            // stops it matching already serialized data.
            Overridden = info.GetValue<int>(nameof(Overridden));
        }

        public virtual int Overridden { get; set; }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(nameof(Overridden), Overridden);

            base.GetObjectData(info, context);
        }
    }
}
