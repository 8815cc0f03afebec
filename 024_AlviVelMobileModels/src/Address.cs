namespace AlviVel.Mobile.Models
{
    public class Address : AlviVel.Mobile.Models.Base.BaseModel
    {
    }
}
