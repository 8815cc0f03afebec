namespace AlviVel.Mobile.Models
{
    public class ActivityDay : AlviVel.Mobile.Models.Base.BaseModel
    {
    }
}
