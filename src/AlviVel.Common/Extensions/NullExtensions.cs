/*
 * Null test as an extension; non-nullable structs always give true.
 */
namespace AlviVel.Common.Extensions
{
    public static class NullExtensions
    {
        public static bool IsNotNull<T>(this T value) => value != null;
    }
}
