namespace AlviVel.Mobile.Models
{
    public class DogBreed : AlviVel.Mobile.Models.Base.AlviVelBaseModel
    {
    }
}
