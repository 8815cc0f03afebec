namespace AlviVel.Mobile.Models
{
    public class Monitor : AlviVel.Mobile.Models.Base.AlviVelBaseModel
    {
    }
}
