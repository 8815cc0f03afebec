namespace AlviVel.Sdk.Extensions
{
    public static partial class TaskExtensions
    {
        /// <summary>
        /// The result of a task that returns nothing, so a plain Task can go through the Task&lt;T&gt; helpers.
        /// </summary>
        public sealed class VoidResult
        {
        }
    }
}
