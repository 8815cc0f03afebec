/*
 * Extends a Weight with the ideal-weight feedback that belongs to it; the weight part is built
 * from the given Weight through the base constructor.
 */
using AlviVel.Common.Support;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Utility.Annotations;
using System;

namespace AlviVel.Common.Decorator
{
    public class WeightDecoratedWithIdealFeedback : Weight
    {
        private readonly IdealWeightFeedback _feedback;

        /// <summary>
        /// Weight's constructor runs with thisWeight before the null checks in this body.
        /// </summary>
        public WeightDecoratedWithIdealFeedback(Weight thisWeight, IdealWeightFeedback feedback) : base(thisWeight)
        {
            if (thisWeight == null)
                throw new ArgumentNullException(nameof(thisWeight), "[NullGuard] thisWeight is null.");
            if (feedback == null)
                throw new ArgumentNullException(nameof(feedback), "[NullGuard] feedback is null.");

            _feedback = feedback;
        }

        [NotNull]
        public IdealWeightFeedback Feedback => _feedback ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Support.IdealWeightFeedback AlviVel.Common.Decorator.WeightDecoratedWithIdealFeedback::Feedback()' is null.");
    }
}
