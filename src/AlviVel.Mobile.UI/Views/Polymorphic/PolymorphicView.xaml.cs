/*
 * Shows one view model through a template chosen by the model's runtime type. The Grid content
 * acts as a bindable layout whose items source is the current view model, wrapped as a single
 * item. A template selector walks the Options list, which XAML fills as the content property, and
 * uses the first option whose Type accepts the model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using AlviVel.Common.Shared.Extensions;
using AlviVel.Mobile.UI.Services.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Polymorphic
{
    [ContentProperty(nameof(Options))]
    public class PolymorphicView : ContentView
    {
        public IList<PolymorphicViewOption> Options { get; } = new ObservableCollection<PolymorphicViewOption>();

        public PolymorphicView()
        {
            Content = new Grid();

            // The selector keeps a reference to the same Options collection, so options added
            // after construction are still searched when a template is selected.
            BindableLayout.SetItemTemplateSelector(Content, new TypedTemplateSelector(Options));
        }

        public object ViewModel
        {
            get => GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        public static BindableProperty ViewModelProperty = BindablePropertyCreator.Create<PolymorphicView, object>(
            view => view.ViewModel,
            propertyChanged: OnValueChanged
        );

        private static void OnValueChanged(BindableObject bindableObject, object oldValue, object newValue)
        {
            var polymorphicView = (PolymorphicView) bindableObject;
            // Each new value replaces the items source, so the grid rebuilds its child with a
            // freshly selected template.
            BindableLayout.SetItemsSource(polymorphicView.Content, newValue.ToSingleItemEnumerable());
        }

        private class TypedTemplateSelector : DataTemplateSelector
        {
            private readonly IEnumerable<PolymorphicViewOption> _options;

            public TypedTemplateSelector(IEnumerable<PolymorphicViewOption> options)
            {
                _options = options;
            }

            protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
            {
                var type = item.GetType();
                // The first match wins, so order matters: with options for object and then string,
                // a string item gets the object template.
                var option = _options.FirstOrDefault(template => Matches(template, type));

                if (option == null) throw new InvalidOperationException($"No matching template for type: {type}");

                return option.Template ?? throw new InvalidOperationException("Option template not set");
            }

            private static bool Matches(PolymorphicViewOption option, Type targetType)
            {
                // An option with no Type throws as soon as the search reaches it, even if a later
                // option would have matched.
                var optionType = option.Type ?? throw new InvalidOperationException("Option type not set");
                return optionType.IsAssignableFrom(targetType);
            }
        }
    }

    [ContentProperty(nameof(Template))]
    public class PolymorphicViewOption
    {
        public DataTemplate? Template { get; set; }

        public Type? Type { get; set; }
    }
}
