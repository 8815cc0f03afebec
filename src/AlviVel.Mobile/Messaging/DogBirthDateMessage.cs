using AlviVel.Mobile.Models;

namespace AlviVel.Mobile.Messaging
{
    /// <summary>
    /// Message broadcast when a dog's date of birth has been entered.
    /// </summary>
    public class DogBirthDateMessage : IMessage
    {
        public DogBirthDateMessage(Dog dog, int day, int month, int year, Status result)
        {
            Dog = dog;
            Day = day;
            Month = month;
            Year = year;
            Result = result;
        }

        public Dog Dog { get; }
        public int Day { get; }
        public int Month { get; }
        public int Year { get; }
        public Status Result { get; }

        public enum Status
        {
            Success
        }
    }
}
