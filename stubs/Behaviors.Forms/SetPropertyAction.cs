// Stand-in for Behaviors.Forms (assembly Behaviors): sets a property of an element to a value.
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Behaviors
{
    public class SetPropertyAction : BindableObject, IAction
    {
        public static readonly BindableProperty TargetObjectProperty =
            BindableProperty.Create(nameof(TargetObject), typeof(object), typeof(SetPropertyAction), null);

        public static readonly BindableProperty PropertyNameProperty =
            BindableProperty.Create(nameof(PropertyName), typeof(string), typeof(SetPropertyAction), null);

        public static readonly BindableProperty ValueProperty =
            BindableProperty.Create(nameof(Value), typeof(object), typeof(SetPropertyAction), null);

        /// <summary>
        /// The object whose property is set; when not set, the element the behavior is attached
        /// to.
        /// </summary>
        public object TargetObject
        {
            get => GetValue(TargetObjectProperty);
            set => SetValue(TargetObjectProperty, value);
        }

        public string PropertyName
        {
            get => (string)GetValue(PropertyNameProperty);
            set => SetValue(PropertyNameProperty, value);
        }

        /// <summary>
        /// The value to set; text such as "True" is converted to the property's type.
        /// </summary>
        public object Value
        {
            get => GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public Task<bool> Execute(object sender, object parameter)
        {
            object target = TargetObject ?? sender;
            PropertyInfo property = target?.GetType().GetRuntimeProperty(PropertyName ?? string.Empty);
            if (property == null || !property.CanWrite)
            {
                return Task.FromResult(false);
            }

            property.SetValue(target, DataChangedBehavior.ConvertTo(Value, property.PropertyType));
            return Task.FromResult(true);
        }
    }
}
