/*
 * A reusable Xamarin.Forms content view that exposes a subtitle, two postcodes and two commands as
 * bindable properties, so a parent page can supply them through data binding.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlviVel.Mobile.UI.Services.Helpers;

namespace AlviVel.Mobile.UI.Views.Insurance.ComponentViews
{
    [XamlCompilation( XamlCompilationOptions.Compile )]
    public partial class PostcodeAlertView : ContentView
    {
        #region PROPERTIES

        /// <summary>
        /// Each property is registered through the helper with a lambda that selects its CLR
        /// wrapper. The wrapper reads and writes only through GetValue and SetValue, so values set
        /// by bindings and values set in code share one store.
        /// </summary>
        public static BindableProperty SubtitleProperty = BindablePropertyCreator.Create<PostcodeAlertView, string>(self => self.Subtitle);
        public string Subtitle
        {
            get => (string) GetValue( SubtitleProperty );
            set => SetValue( SubtitleProperty, value );
        }

        public static BindableProperty DogsPostcodeProperty = BindablePropertyCreator.Create<PostcodeAlertView, string>(self => self.DogsPostcode);
        public string DogsPostcode
        {
            get => (string) GetValue( DogsPostcodeProperty );
            set => SetValue( DogsPostcodeProperty, value );
        }

        public static BindableProperty UserPostcodeProperty = BindablePropertyCreator.Create<PostcodeAlertView, string>(self => self.UserPostcode);
        public string UserPostcode
        {
            get => (string) GetValue( UserPostcodeProperty );
            set => SetValue( UserPostcodeProperty, value );
        }

        /// <summary>
        /// The view only holds the bound commands and never invokes them here.
        /// </summary>
        public static BindableProperty CorrectMyPostcodeCommandProperty = BindablePropertyCreator.Create<PostcodeAlertView, ICommand>(self => self.CorrectMyPostcodeCommand);
        public ICommand CorrectMyPostcodeCommand
        {
            get => (ICommand) GetValue( CorrectMyPostcodeCommandProperty );
            set => SetValue( CorrectMyPostcodeCommandProperty, value );
        }

        public static BindableProperty CancelCommandProperty = BindablePropertyCreator.Create<PostcodeAlertView, ICommand>(self => self.CancelCommand);
        public ICommand CancelCommand
        {
            get => (ICommand) GetValue( CancelCommandProperty );
            set => SetValue( CancelCommandProperty, value );
        }

        #endregion

        #region CONSTRUCTOR

        public PostcodeAlertView()
        {
            // Builds the child elements defined in the paired XAML. It must run before any named
            // element of that markup is used.
            InitializeComponent();
        }

        #endregion
    }
}
