/*
 * Content view built from compiled XAML that shows a string supplied through the bindable
 * TextProperty, so a parent page or view model can bind text into it.
 */
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.ViewModels.Insurance.MainTab;
using AlviVel.Mobile.UI.Services.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Diagnostics.CodeAnalysis;

namespace AlviVel.Mobile.UI.Views.Insurance.MainTab
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TooYoungView : ContentView
    {
        public TooYoungView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The text displayed.
        /// </summary>
        public static readonly BindableProperty TextProperty = BindablePropertyCreator.Create<TooYoungView , string>(self => self.Text, null, BindingMode.OneWay);
        
        /// <summary>
        /// Goes through GetValue and SetValue, so text set from code and text set by a binding
        /// share one store.
        /// </summary>
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
    }
}
