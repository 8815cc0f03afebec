namespace AlviVel.Maybe.Extensions
{
    /// <summary>
    /// Home of the AlviVel.Maybe.Extensions namespace, which some callers import. Every Maybe
    /// operation they call lives in AlviVel.Maybe, so this class has no members.
    /// </summary>
    public static class MaybeExtensions
    {
    }
}
