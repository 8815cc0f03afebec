namespace AlviVel.Mobile.Models
{
    public class ActivityMonthAndDays
    {
    }
}
