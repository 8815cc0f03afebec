/*
 * Exposes the build number as an int and the build name as a string.
 */
namespace AlviVel.Mobile.UI.Services.Build
{
    public interface IBuildInformation
    {
        int GetBuildNumber();
        string GetBuildName();
    }
}
