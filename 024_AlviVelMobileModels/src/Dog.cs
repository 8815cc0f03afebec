namespace AlviVel.Mobile.Models
{
    public class Dog : AlviVel.Mobile.Models.Base.AlviVelBaseModel
    {
    }
}
