/*
 * Profile panel view that exposes birth-date text, life-stage text and a date-selection command as
 * bindable properties, so a parent page can bind values into its XAML layout.
 */
using System.Windows.Input;
using AlviVel.Mobile.UI.Services.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.ProfilePage.Panels
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DateOfBirthPanel : ContentView
    {
        public static readonly BindableProperty BirthDateTextProperty = BindablePropertyCreator
            .Create<DateOfBirthPanel, string>(p => p.BirthDateText, string.Empty);
        public string BirthDateText
        {
            // Values live in the BindableObject store rather than a backing field, so bindings and
            // this wrapper read the same value.
            get => (string)GetValue(BirthDateTextProperty);
            set => SetValue(BirthDateTextProperty, value);
        }

        public static readonly BindableProperty LifeStageTextProperty = BindablePropertyCreator
            .Create<DateOfBirthPanel, string>(p => p.LifeStageText, string.Empty);
        public string LifeStageText
        {
            get => (string)GetValue(LifeStageTextProperty);
            set => SetValue(LifeStageTextProperty, value);
        }

        /// <summary>
        /// Unlike the two text properties, no default value is passed here.
        /// </summary>
        public static readonly BindableProperty SelectDateOfBirthCommandProperty = BindablePropertyCreator
            .Create<DateOfBirthPanel, ICommand>(p => p.SelectDateOfBirthCommand);
        public ICommand SelectDateOfBirthCommand
        {
            get => (ICommand)GetValue(SelectDateOfBirthCommandProperty);
            set => SetValue(SelectDateOfBirthCommandProperty, value);
        }

        public DateOfBirthPanel()
        {
            // Builds the child elements from the XAML, which is compiled at build time because of
            // the XamlCompilation attribute.
            InitializeComponent();
        }
    }
}
