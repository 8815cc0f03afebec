namespace AlviVel.Mobile.Models
{
    public class ActivityMonth : AlviVel.Mobile.Models.Base.BaseModel
    {
    }
}
