/*
 * Holds an optional step count and serializes it by name: GetObjectData writes a single entry
 * before handing over to BasicObject, and the constructor restores the base part and then reads
 * that entry back.
 */
using System;
using System.Runtime.Serialization;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Shared.Extensions;
using AlviVel.Common.Support;
using AlviVel.Maybe;
using AlviVel.NullGuard;

namespace AlviVel.Common.Basic
{
    [Serializable]
    [TypeQualifierAlias("StepsBasic")]
    public class StepsBasic : BasicObject
    {
        public StepsBasic() {}

        private StepsBasic(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            StepCount = info.GetValue<Maybe<StepCount>>(nameof(StepCount));
        }

        [AllowNull]
        private Maybe<StepCount> stepCount;

        public virtual Maybe<StepCount> StepCount
        {
            get => stepCount;
            set => stepCount = value;
        }

        /// <summary>
        /// The entry is stored as the Maybe&lt;StepCount&gt; wrapper, not the inner StepCount, and
        /// the constructor reads it with that same type, so both sides must change together.
        /// </summary>
        public sealed override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(nameof(StepCount), StepCount);

            base.GetObjectData(info, context);
        }
    }
}
