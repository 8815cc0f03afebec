namespace AlviVel.Mobile.Models
{
    public class DogsActivityHistory
    {
    }
}
