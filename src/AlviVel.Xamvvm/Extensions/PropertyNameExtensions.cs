using System;
using System.Linq.Expressions;

namespace AlviVel.Xamvvm.Extensions
{
    public static class PropertyNameExtensions
    {
        /// <summary>
        /// Name of the member read by a lambda such as () => Name or () => this.Name. A boxing
        /// conversion around the member (as in a Func&lt;object&gt;) is looked through.
        /// </summary>
        public static string GetPropertyName(this LambdaExpression expression)
        {
            var body = expression.Body;
            if (body is UnaryExpression unary && (unary.NodeType == ExpressionType.Convert || unary.NodeType == ExpressionType.ConvertChecked))
                body = unary.Operand;

            if (body is MemberExpression member)
                return member.Member.Name;

            throw new ArgumentException($"Expression '{expression}' does not read a property", nameof(expression));
        }
    }
}
