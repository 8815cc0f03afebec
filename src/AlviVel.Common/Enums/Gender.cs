/*
 * Gender values, registered under the type qualifier alias "Gender".
 */
using AlviVel.Common.Serialisation;

namespace AlviVel.Common.Enums
{
    [TypeQualifierAlias("Gender")]
    public enum Gender
    {
        Female,
        Male
    }
}
