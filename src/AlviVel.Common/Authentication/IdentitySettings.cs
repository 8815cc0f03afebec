/*
 * Exposes four audience identifiers as static NonEmptyString fields, each built from a fixed
 * string when the class is first used, so every caller shares one value per audience.
 */
using Newtonsoft.Json;
using AlviVel.Common.Support.Naming;

namespace AlviVel.Common.Authentication
{
    public static class IdentitySettings
    {
        public static NonEmptyString ValvoLioerviceAudience = new NonEmptyString("ValvoLioervice");

        public static NonEmptyString AlviVelExternalApiAudience =
            new NonEmptyString("AlviVel.Life.ExternalApi");

        public static NonEmptyString LocationServiceAudience = new NonEmptyString("LocationService");

        public static NonEmptyString ActivityServiceAudience = new NonEmptyString("ActivityService");
    }
}
