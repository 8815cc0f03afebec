/*
 * Builds a BaselineWeight from a weight and the date it was set on. Two chained setters store the
 * values and Build passes them to the constructor. A field that is never set reaches the
 * constructor as its default.
 */
using AlviVel.Common.Evolution;
using AlviVel.Common.Support;
using AlviVel.Common.Time;
using AlviVel.Common.UnitOfMeasure;

namespace AlviVel.Common.DataGeneration.Builders.Support
{
    public class BaselineWeightBuilder : IBuilder<BaselineWeight>
    {
        private Weight _weight;
        private Date _setOn;
        
        public BaselineWeightBuilder WithWeight(Weight weight)
        {
            _weight = weight;
            return this;
        }
        
        public BaselineWeightBuilder WithSetOn(Date setOn)
        {
            _setOn = setOn;
            return this;
        }
        
        public BaselineWeight Build()
        {
            return new BaselineWeight(_weight, _setOn);
        }
    }
}
