namespace AlviVel.Maybe
{
    /// <summary>
    /// Tests for Something and Nothing. The <c>in</c> overloads are the function form for callers
    /// that import this class with <c>using static</c>.
    /// </summary>
    public static class MaybeSomethingNothingHelpers
    {
        public static bool IsSomething<T>(this Maybe<T> maybe) => maybe.HasValue;

        public static bool IsNothing<T>(this Maybe<T> maybe) => !maybe.HasValue;

        public static bool IsNothing<T>(in Maybe<T> maybe) => !maybe.HasValue;
    }
}
