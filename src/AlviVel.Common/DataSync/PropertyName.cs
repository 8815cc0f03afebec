/*
 * Wraps a non-empty property name, built from a lambda's member access, from a reflected member,
 * or from a raw string checked for null and emptiness.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;
using Newtonsoft.Json;
using AlviVel.Common.Extensions;
using AlviVel.Common.Support.Naming;

namespace AlviVel.Common.DataSync
{
	public class PropertyName : NonEmptyString
    {
		/// <summary>
		/// Private, so names come only through the factories here, while Newtonsoft.Json can still
		/// rebuild one from its serialised string.
		/// </summary>
		[JsonConstructor]
        private PropertyName(string value) : base(value) { }
        
        public static PropertyName Create<TParent>(Expression<Func<TParent, object>> expression)
		{
			if (expression == null) { throw new ArgumentNullException(nameof(expression)); }
            return Create<TParent, object>(expression);
        }

        public static PropertyName Create<TParent, TProperty>(Expression<Func<TParent, TProperty>> expression)
        {
            if (expression == null) { throw new ArgumentNullException(nameof(expression)); }
			// Only a direct member access passes, and x => x.A.B gives "B". A value-type member
			// passed through the object overload gets wrapped in a conversion node, so that call
			// throws here.
			var memberExpression = expression.Body as MemberExpression;
            if (memberExpression == null) { throw new InvalidOperationException("Unable to convert expression to MemberExpression"); }
            return CreateFrom(memberExpression.Member);
        }

		public static PropertyName UnsafeCreate(string propertyName)
		{
			if (propertyName == null) { throw new ArgumentNullException(nameof(propertyName)); }
			propertyName.ThrowIfEmpty(nameof(propertyName));
			return new PropertyName(propertyName);
		}

        internal static PropertyName CreateFrom(MemberInfo propertyInfo)
        {
            return new PropertyName(propertyInfo.Name);
        }
        
    }
}
