namespace AlviVel.Maybe
{
    /// <summary>
    /// Nothing without a type argument. It converts implicitly to the Nothing of any Maybe&lt;T&gt;,
    /// so code can write <c>return Nothing;</c> where a Maybe is expected.
    /// </summary>
    public sealed class MaybeNothing
    {
        public static readonly MaybeNothing Instance = new MaybeNothing();

        private MaybeNothing()
        {
        }

        public override string ToString() => "Nothing";
    }
}
