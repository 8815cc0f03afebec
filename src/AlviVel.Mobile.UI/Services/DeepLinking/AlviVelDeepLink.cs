/*
 * Holds deep link constants; as consts, their values are inlined into callers at build time.
 */
namespace AlviVel.Mobile.UI.Services.DeepLinking
{
    public static class AlviVelDeepLink
    {
        public const string URL_SCHEME = "pitpatpet";
        public const string SEGMENT_EMAIL_VERIFIED = "verified";
    }
}
