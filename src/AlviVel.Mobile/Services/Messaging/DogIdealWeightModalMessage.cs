/*
 * Message carrying a dog's ideal-weight figures, the chosen unit and a status, with two flags
 * worked out once in the constructor.
 */
using AlviVel.Mobile.Models;

using AlviVel.Common.UnitOfMeasure;

namespace AlviVel.Mobile.Messaging
{
    public class DogIdealWeightModalMessage : IMessage
    {
        public Dog Dog;
        public DogIdealWeightModalMessage(Dog dog, double idealWeightKg, double proportionalWeeklyChange, double initialWeightKg, WeightUnit idealWeightUnit, Status result)
        {
            Dog = dog;
            IdealWeightKg = idealWeightKg;
            ProportionalWeeklyChange = proportionalWeeklyChange;
            InitialWeightKg = initialWeightKg;
            IdealWeightUnit = idealWeightUnit;
            // dog must not be null. The flag compares the chosen unit with the unit stored on the
            // dog.
            HasWeightUnitChanged = idealWeightUnit != dog.WeightUnit_Common;
            // A weight of zero or less counts as unset. Both flags keep their first values even if
            // the weight or unit properties are changed later.
            IsIdealWeightSet = idealWeightKg > 0;
            Result = result;
        }

        public double IdealWeightKg { get; set; }
        public double ProportionalWeeklyChange { get; set; }
        public double InitialWeightKg { get; set; }
        public Status Result { get; set; }
        public bool HasWeightUnitChanged { get; set; }
        public bool IsIdealWeightSet { get; set; }
        public WeightUnit IdealWeightUnit { get; set; }

        public enum Status
        {
            Changed,
            Cancelled,
            Save,
            Modified
        }
    }
}
