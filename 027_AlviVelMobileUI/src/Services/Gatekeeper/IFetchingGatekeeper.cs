namespace AlviVel.Mobile.UI.Services.Gatekeeper
{
    public interface IFetchingGatekeeper
    {
    }
}
