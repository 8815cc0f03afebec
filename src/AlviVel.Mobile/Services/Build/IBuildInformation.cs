/*
 * Reports the app build as both a number and a name.
 */
namespace AlviVel.Mobile.Services.Build
{
    public interface IBuildInformation
    {
        int GetBuildNumber();
        string GetBuildName();
    }
}
