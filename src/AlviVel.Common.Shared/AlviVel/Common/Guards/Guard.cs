using System;
using System.Linq.Expressions;
using System.Reflection;

namespace AlviVel.Common.Guards
{
    public static class Guard
    {
        /// <summary>
        /// Throws when the referenced variable or member is null, using its name as the parameter name.
        /// </summary>
        public static void NotNull<T>(Expression<Func<T>> reference)
        {
            if (reference == null) throw new ArgumentNullException(nameof(reference));

            var member = reference.Body as MemberExpression;
            var name = member != null ? member.Member.Name : reference.Body.ToString();

            // A captured local or parameter is a field of the closure object, which can be read
            // directly; anything else is compiled and run.
            object value;
            if (member != null && member.Member is FieldInfo field && member.Expression is ConstantExpression closure)
                value = field.GetValue(closure.Value);
            else
                value = reference.Compile()();

            if (value == null)
                throw new ArgumentNullException(name, "[NullGuard] " + name + " is null.");
        }
    }
}
