/*
 * Holds constants for the app's deep-link URL scheme and its email-verified path segment.
 */
namespace AlviVel.Mobile
{
    public static class AlviVelDeepLink
    {
        public const string URL_SCHEME = "pitpatpet";
        public const string SEGMENT_EMAIL_VERIFIED = "verified";
    }
}
