using System;
using System.Linq.Expressions;

namespace Common.Shared.Assertions
{
    public static class Guard
    {
        public static readonly GuardAgainst Against = new GuardAgainst();
    }

    public sealed class GuardAgainst
    {
        /// <summary>
        /// Throws when the referenced variable or member is null, using its name as the parameter name.
        /// </summary>
        public void Null<T>(Expression<Func<T>> reference)
        {
            AlviVel.Common.Guards.Guard.NotNull(reference);
        }
    }
}
