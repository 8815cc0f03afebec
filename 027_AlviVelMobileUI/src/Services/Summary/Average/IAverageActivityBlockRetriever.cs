namespace AlviVel.Mobile.UI.Services.Summary.Average
{
    public interface IAverageActivityBlockRetriever
    {
    }
}
