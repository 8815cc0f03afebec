/*
 * A content view whose only code-side member is a bindable ReloadCommand, so a hosting page can
 * hand it a command through a binding.
 */
using System.Windows.Input;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services;
using AlviVel.Mobile.UI.Services.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoadingFailedView : ContentView
	{
        #region Bindable properties

        /// <summary>
        /// Defaults to null and binds one-way, so the view only receives the command from its
        /// source and never pushes a value back.
        /// </summary>
        public static BindableProperty ReloadCommandProperty = BindablePropertyCreator
            .Create<LoadingFailedView, ICommand>(self => self.ReloadCommand, null, BindingMode.OneWay);

        #endregion

        public LoadingFailedView()
        {
            InitializeComponent();
        }

        #region Bindable properties

        public ICommand ReloadCommand
        {
            // Goes through the bindable-property store rather than a backing field, so bound
            // values and direct assignments share one stored value.
            get => (ICommand)GetValue(ReloadCommandProperty);
            set => SetValue(ReloadCommandProperty, value);
        }
        #endregion
    }
}
