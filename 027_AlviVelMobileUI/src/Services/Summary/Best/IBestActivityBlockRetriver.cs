namespace AlviVel.Mobile.UI.Services.Summary.Best
{
    public interface IBestActivityBlockRetriver
    {
    }
}
