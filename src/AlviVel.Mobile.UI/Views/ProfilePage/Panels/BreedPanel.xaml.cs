/*
 * Exposes a breed-selection command and a breed name as bindable properties on a content view, so
 * a parent page can bind both into the XAML layout built by the constructor.
 */
using System.Windows.Input;

using Xamarin.Forms;

using AlviVel.Mobile.UI.Services.Helpers;

namespace AlviVel.Mobile.UI.Views.ProfilePage.Panels
{
    /// <summary>
    /// Small reusable component when editing dog's breed.
    /// </summary>
    public partial class BreedPanel : ContentView
    {
        //PROPERTIES

        public static readonly BindableProperty SelectBreedCommandProperty =
            BindablePropertyCreator.Create<BreedPanel, ICommand>(p => p.SelectBreedCommand);

        /// <summary>
        /// Backed by the bindable property, so values set through bindings and through code share
        /// one store.
        /// </summary>
        public ICommand SelectBreedCommand
        {
            get => (ICommand)GetValue(SelectBreedCommandProperty);
            set => SetValue(SelectBreedCommandProperty, value);
        }

        public static readonly BindableProperty BreedNameProperty =
            BindablePropertyCreator.Create<BreedPanel, string>(p => p.BreedName, "");

        public string BreedName
        {
            get => (string)GetValue(BreedNameProperty);
            set => SetValue(BreedNameProperty, value);
        }

        //CONSTRUCTORS

        public BreedPanel()
        {
            // Builds the child views declared in the paired XAML markup.
            InitializeComponent();
        }
    }
}
