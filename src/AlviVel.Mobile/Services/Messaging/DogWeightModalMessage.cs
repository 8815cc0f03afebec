/*
 * Message carrying a dog, a weight, its unit and whether the weight was changed or cancelled.
 */
using AlviVel.Common.Legacy.Enums;
using AlviVel.Mobile.Models;

namespace AlviVel.Mobile.Services.Messaging
{
    public class DogWeightModalMessage : IMessage
    {
        public Dog Dog;
        public DogWeightModalMessage(Dog dog, double weight, WeightUnit unit, Status result)
        {
            Dog = dog;
            Weight = weight;
            Unit = unit;
            Result = result;
        }

        /// <summary>
        /// Weight is expressed in Unit, which uses the legacy enum rather than the UnitOfMeasure
        /// one used by the ideal-weight message.
        /// </summary>
        public double Weight { get; set; }
        public WeightUnit Unit { get; set; }
        public Status Result { get; set; }

        public enum Status
        {
            Changed,
            Cancelled
        }
    }
}
