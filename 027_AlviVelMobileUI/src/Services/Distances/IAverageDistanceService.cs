namespace AlviVel.Mobile.UI.Services.Distances
{
    public interface IAverageDistanceService
    {
    }
}
