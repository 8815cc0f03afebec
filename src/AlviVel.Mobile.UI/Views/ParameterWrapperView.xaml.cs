/*
 * Wraps a child view with a title and forwards taps on it to a command supplied by the page that
 * uses it. XAML content goes into ChildView. ParameterTappedCommand is created once per instance
 * and, when run, calls the Tapped command with the newest modal navigation page.
 */
using System.Linq;
using System.Windows.Input;
using AlviVel.Mobile.UI.Services.Helpers;
using AlviVel.Xamvvm.Core;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [ContentProperty(nameof(ChildView))]
    // ReSharper disable once RedundantExtendsListEntry
    public partial class ParameterWrapperView : ContentView
    {
        /// <summary>
        /// ContentProperty names ChildView, so content nested inside this view in XAML is assigned
        /// to this property.
        /// </summary>
        public static BindableProperty ChildViewProperty = BindablePropertyCreator.Create<ParameterWrapperView, View>(self => self.ChildView);
        public static readonly BindableProperty TitleProperty = BindablePropertyCreator.Create<ParameterWrapperView, string>(p => p.Title, string.Empty);
        public static readonly BindableProperty TappedProperty = BindablePropertyCreator.Create<ParameterWrapperView, ICommand>(p => p.Tapped);
        public static readonly BindableProperty ParameterTappedCommandProperty = BindablePropertyCreator.Create<ParameterWrapperView, ICommand>(p => p.ParameterTappedCommand);

        public ParameterWrapperView()
        {
            InitializeComponent();

            // The command ignores its parameter and sends every tap to ParameterTapped.
            ParameterTappedCommand = new BaseCommand(_ => ParameterTapped());
        }

        public View ChildView
        {
            get => (View)GetValue(ChildViewProperty);
            set => SetValue(ChildViewProperty, value);
        }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public ICommand Tapped
        {
            get => (ICommand)GetValue(TappedProperty);
            set => SetValue(TappedProperty, value);
        }

        public ICommand ParameterTappedCommand
        {
            get => (ICommand)GetValue(ParameterTappedCommandProperty);
            set => SetValue(ParameterTappedCommandProperty, value);
        }

        void ParameterTapped()
        {
            // Passes the last NavigationPage on the modal stack, or null if there is none. A null
            // Tapped makes the tap do nothing.
            Tapped?.Execute(Navigation.ModalStack.OfType<NavigationPage>().LastOrDefault());
        }
    }
}
