/*
 * Holds the dog finder's pointer state as one of three subclasses. PendingCompassReading applies
 * before any calculation, and PhoneLocationUnknown applies when the phone's location lookup
 * failed. Complete carries the dog's relative description and the bearing in degrees.
 */
namespace AlviVel.Mobile.UI.PageModels.Dogs.Location.FindMyDog.DogFinder
{
    public class PointerData
    {
        public PointerData() { }

        public class Complete : PointerData
        {
            public Complete(DogRelativeToPhone dogRelativeToPhone, double bearingInDegreesToDogFromPhone)
            {
                DogRelativeToPhone = dogRelativeToPhone;
                BearingInDegreesToDogFromPhone = bearingInDegreesToDogFromPhone;
            }

            public DogRelativeToPhone DogRelativeToPhone { get; }
            
            public double BearingInDegreesToDogFromPhone { get; }
        }
        
        public class PhoneLocationUnknown : PointerData
        {
            public PhoneLocationUnknown() { }
        }

        public class PendingCompassReading : PointerData
        {
            public PendingCompassReading() { }
        }
    }
}
