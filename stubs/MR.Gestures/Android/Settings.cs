// Stand-in for MR.Gestures (package MR.Gestures, Android part): the licence key the Android head sets at start.
namespace MR.Gestures.Android
{
    public static class Settings
    {
        public static string LicenseKey { get; set; }
    }
}
