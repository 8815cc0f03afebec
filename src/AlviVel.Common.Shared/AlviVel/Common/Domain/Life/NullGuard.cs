namespace AlviVel.Common.Domain.Life
{
    /// <summary>
    /// Argument checks for the membership types. Inside AlviVel.Common the name NullGuard would
    /// otherwise mean the AlviVel.Common.NullGuard namespace, which cannot hold a method.
    /// </summary>
    public static class NullGuard
    {
        public static void NotNull<T>(T value, string name)
        {
            Guard.NotNull(value, name);
        }
    }
}
