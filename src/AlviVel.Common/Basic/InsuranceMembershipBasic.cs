/*
 * Extends a base membership record with one insurance policy id and adds that id to the
 * ISerializable round trip under its own key.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Shared.Extensions;

namespace AlviVel.Common.Basic
{
    [Serializable]
    [TypeQualifierAlias("InsuranceMembershipBasic")]
    public class InsuranceMembershipBasic : BaseMembershipBasic
    {
        public InsuranceMembershipBasic()
        { }

        public InsuranceMembershipBasic(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // This check runs only after the base constructor has already been given info, so it
            // protects the read below rather than the base call.
            if (info == null)
                throw new ArgumentNullException(nameof(info));
            InsurancePolicyId = info.GetValue<Guid>(nameof(InsurancePolicyId));
        }

        /// <summary>
        /// Value type without a guard; a new instance keeps the type's default until assigned.
        /// </summary>
        public virtual Guid InsurancePolicyId { get; set; }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Base values go in first; the order does not matter because entries are looked up by
            // name.
            base.GetObjectData(info, context);
            info.AddValue(nameof(InsurancePolicyId), InsurancePolicyId);
        }
    }
}
