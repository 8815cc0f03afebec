// Stand-in for Behaviors.Forms (assembly Behaviors): runs its actions when a bound value changes to one that meets its condition.
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Behaviors
{
    [ContentProperty(nameof(Actions))]
    public class DataChangedBehavior : Behavior<VisualElement>
    {
        public static readonly BindableProperty BindingProperty =
            BindableProperty.Create(nameof(Binding), typeof(object), typeof(DataChangedBehavior), null,
                propertyChanged: (bindable, oldValue, newValue) => ((DataChangedBehavior)bindable).OnBindingValueChanged());

        public static readonly BindableProperty ComparisonConditionProperty =
            BindableProperty.Create(nameof(ComparisonCondition), typeof(ComparisonCondition), typeof(DataChangedBehavior),
                ComparisonCondition.Equal);

        public static readonly BindableProperty ValueProperty =
            BindableProperty.Create(nameof(Value), typeof(object), typeof(DataChangedBehavior), null);

        private static readonly BindablePropertyKey ActionsPropertyKey =
            BindableProperty.CreateReadOnly(nameof(Actions), typeof(ActionCollection), typeof(DataChangedBehavior), null,
                defaultValueCreator: bindable => new ActionCollection());

        public static readonly BindableProperty ActionsProperty = ActionsPropertyKey.BindableProperty;

        private VisualElement _associatedObject;

        /// <summary>
        /// The watched value, usually a binding.
        /// </summary>
        public object Binding
        {
            get => GetValue(BindingProperty);
            set => SetValue(BindingProperty, value);
        }

        public ComparisonCondition ComparisonCondition
        {
            get => (ComparisonCondition)GetValue(ComparisonConditionProperty);
            set => SetValue(ComparisonConditionProperty, value);
        }

        /// <summary>
        /// What the watched value is compared with.
        /// </summary>
        public object Value
        {
            get => GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public ActionCollection Actions => (ActionCollection)GetValue(ActionsProperty);

        /// <summary>
        /// The behavior takes the element's binding context, so its binding reads the element's
        /// data.
        /// </summary>
        protected override void OnAttachedTo(VisualElement bindable)
        {
            base.OnAttachedTo(bindable);
            _associatedObject = bindable;
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnAssociatedBindingContextChanged;
        }

        protected override void OnDetachingFrom(VisualElement bindable)
        {
            bindable.BindingContextChanged -= OnAssociatedBindingContextChanged;
            _associatedObject = null;
            base.OnDetachingFrom(bindable);
        }

        private void OnAssociatedBindingContextChanged(object sender, EventArgs e) =>
            BindingContext = ((BindableObject)sender).BindingContext;

        private async void OnBindingValueChanged()
        {
            if (_associatedObject == null || !Meets(Binding, ComparisonCondition, Value))
            {
                return;
            }

            foreach (BindableObject item in Actions)
            {
                if (item is IAction action)
                {
                    await action.Execute(_associatedObject, Binding);
                }
            }
        }

        private static bool Meets(object left, ComparisonCondition condition, object right)
        {
            if (condition == ComparisonCondition.Equal || condition == ComparisonCondition.NotEqual)
            {
                bool equal = Equals(left, ConvertTo(right, left?.GetType()));
                return condition == ComparisonCondition.Equal ? equal : !equal;
            }

            if (!(left is IComparable comparable) || right == null)
            {
                return false;
            }

            int order = comparable.CompareTo(ConvertTo(right, left.GetType()));
            switch (condition)
            {
                case ComparisonCondition.LessThan: return order < 0;
                case ComparisonCondition.LessThanOrEqual: return order <= 0;
                case ComparisonCondition.GreaterThan: return order > 0;
                default: return order >= 0;
            }
        }

        /// <summary>
        /// Brings the compared value to the watched value's type, so "True" meets true and "5"
        /// meets 5.
        /// </summary>
        internal static object ConvertTo(object value, Type type)
        {
            if (value == null || type == null || type.IsInstanceOfType(value))
            {
                return value;
            }

            if (type.IsEnum)
            {
                return Enum.Parse(type, value.ToString());
            }

            return value is IConvertible ? Convert.ChangeType(value, type, CultureInfo.InvariantCulture) : value;
        }
    }
}
