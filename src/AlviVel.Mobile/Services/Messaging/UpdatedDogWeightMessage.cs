/*
 * Carries a weight and its legacy WeightUnit, both set through properties because there is no
 * constructor.
 */
using AlviVel.Common.Legacy.Enums;
using AlviVel.Mobile.Services.Messaging;

namespace AlviVel.Mobile.Services.Messaging
{
    public class UpdatedDogWeightMessage : IMessage
    {
        public double Weight { get; set; }

        public WeightUnit WeightUnit { get; set; }
    }
}
