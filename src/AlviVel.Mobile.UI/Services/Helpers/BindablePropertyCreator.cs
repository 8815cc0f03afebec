/*
 * Builds Xamarin.Forms BindableProperty instances from a strongly typed property lambda and typed
 * callbacks. The property name comes from the lambda. Each typed callback is wrapped in a local
 * function that casts the untyped object arguments Xamarin.Forms passes back to the declared
 * types, so caller code never casts. A null callback stays null, so no handler is registered for
 * it.
 */
using System;
using System.Linq.Expressions;
using AlviVel.Common.DataSync;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Services.Helpers
{
    public class BindablePropertyCreator
    {
        /// <summary>
        /// Example: Create&lt;MyView, string&gt;(v =&gt; v.Title, "x") registers "Title" with
        /// return type string, declaring type MyView and default "x", with one-way binding unless
        /// overridden.
        /// </summary>
        public static BindableProperty Create<TDeclaringType, TPropertyType>(
            Expression<Func<TDeclaringType, TPropertyType>> property,
            TPropertyType defaultValue = default,
            BindingMode defaultBindingMode = BindingMode.OneWay,
            BindableProperty.ValidateValueDelegate<TPropertyType> validateValue = null,
            BindableProperty.BindingPropertyChangedDelegate<TPropertyType> propertyChanged = null,
            BindableProperty.BindingPropertyChangingDelegate<TPropertyType> propertyChanging = null,
            BindableProperty.CoerceValueDelegate<TPropertyType> coerceValue = null,
            BindableProperty.CreateDefaultValueDelegate<TDeclaringType, TPropertyType> defaultValueCreator = null)
            where TDeclaringType : BindableObject
        {
            // PropertyName.Create reads the member name from the lambda, so renaming the property
            // also renames the registration.
            var propertyName = PropertyName.Create(property).Value;

            return BindableProperty.Create(
                propertyName: propertyName,
                returnType: typeof(TPropertyType),
                declaringType: typeof(TDeclaringType),
                defaultValue: defaultValue,
                defaultBindingMode: defaultBindingMode,
                validateValue: GetValidateValueDelegate<TDeclaringType, TPropertyType>(validateValue),
                propertyChanged: GetPropertyChangedDelegate<TDeclaringType, TPropertyType>(propertyChanged),
                propertyChanging: GetPropertyChangingDelegate<TDeclaringType, TPropertyType>(propertyChanging),
                coerceValue: GetCoerceValueDelegate<TDeclaringType, TPropertyType>(coerceValue),
                defaultValueCreator: GetDefaultValueCreator(defaultValueCreator));
        }
        
        /// <summary>
        /// Adapts a typed validator to the untyped delegate; Xamarin.Forms calls it with the
        /// candidate value as object.
        /// </summary>
        internal static BindableProperty.ValidateValueDelegate GetValidateValueDelegate<TDeclaringType, TPropertyType>(
            BindableProperty.ValidateValueDelegate<TPropertyType> validateValueGeneric)
            where TDeclaringType : BindableObject
        {
            // Returning null makes BindableProperty.Create treat validation as absent.
            if (validateValueGeneric == null)
            {
                return null;
            }

            // The cast throws if the value is not a TPropertyType, which includes null for a value
            // type.
            bool ValidateWrapper(BindableObject bindable, object value)
            {
                return validateValueGeneric(bindable, (TPropertyType)value);
            }

            return ValidateWrapper;
        }
        
        /// <summary>
        /// Uses the same wrapping for change notifications. Both the old and new values are cast,
        /// so each must be a TPropertyType.
        /// </summary>
        internal static BindableProperty.BindingPropertyChangedDelegate GetPropertyChangedDelegate<TDeclaringType, TPropertyType>(
            BindableProperty.BindingPropertyChangedDelegate<TPropertyType> bindingPropertyChangedGeneric)
            where TDeclaringType : BindableObject
        {
            if (bindingPropertyChangedGeneric == null)
            {
                return null;
            }

            void PropertyChangedWrapper(BindableObject bindable, object oldValue, object newValue)
            {
                bindingPropertyChangedGeneric(bindable, (TPropertyType)oldValue, (TPropertyType)newValue);
            }

            return PropertyChangedWrapper;
        }
        
        /// <summary>
        /// Mirrors GetPropertyChangedDelegate for the changing callback, which Xamarin.Forms
        /// invokes before the value is stored.
        /// </summary>
        internal static BindableProperty.BindingPropertyChangingDelegate GetPropertyChangingDelegate<TDeclaringType, TPropertyType>(
            BindableProperty.BindingPropertyChangingDelegate<TPropertyType> bindingPropertyChangingGeneric)
            where TDeclaringType : BindableObject
        {
            if (bindingPropertyChangingGeneric == null)
            {
                return null;
            }

            void PropertyChangingWrapper(BindableObject bindable, object oldValue, object newValue)
            {
                bindingPropertyChangingGeneric(bindable, (TPropertyType)oldValue, (TPropertyType)newValue);
            }

            return PropertyChangingWrapper;
        }
        
        /// <summary>
        /// Wraps a coercer; its typed result is returned to Xamarin.Forms as object.
        /// </summary>
        internal static BindableProperty.CoerceValueDelegate GetCoerceValueDelegate<TDeclaringType, TPropertyType>(
            BindableProperty.CoerceValueDelegate<TPropertyType> coerceValueGeneric)
            where TDeclaringType : BindableObject
        {
            if (coerceValueGeneric == null)
            {
                return null;
            }

            object CoerceValueWrapper(BindableObject bindable, object value)
            {
                return coerceValueGeneric(bindable, (TPropertyType)value);
            }

            return CoerceValueWrapper;
        }

        /// <summary>
        /// Unlike the other wrappers, this one casts the bindable rather than a value. The creator
        /// therefore receives the owning object as TDeclaringType and can build a per-instance
        /// default.
        /// </summary>
        internal static BindableProperty.CreateDefaultValueDelegate GetDefaultValueCreator<TDeclaringType, TPropertyType>(
            BindableProperty.CreateDefaultValueDelegate<TDeclaringType, TPropertyType> createDefaultValueGeneric)
            where TDeclaringType : BindableObject
        {
            if (createDefaultValueGeneric == null)
            {
                return null;
            }

            object CreateDefaultValueWrapper(BindableObject bindable)
            {
                return createDefaultValueGeneric((TDeclaringType)bindable);
            }

            return CreateDefaultValueWrapper;
        }
    }
}
