/*
 * Shows one of three views (Loading, Complete or Failed) according to a bindable loading state. A
 * change to State runs OnStateChanged, which records the first completion in HasLoaded and then
 * swaps Content to the view that GetViewFromState picks. With InitialLoadingOnly set, any later
 * state other than Complete or Failed keeps the Complete view rather than going back to Loading.
 */
using AlviVel.Mobile.UI.Services.Helpers;
using AlviVel.Mobile.UI.Services.State;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Shared
{
    /// <summary>
    /// Child content written directly inside the element in XAML is assigned to Complete.
    /// </summary>
    [ContentProperty(nameof(Complete))]
    public class LoadingView : ContentView
    {

        /// <summary>
        /// The default is -1 cast to the enum, and GetViewFromState sends such a value to its
        /// loading branch.
        /// </summary>
        public static readonly BindableProperty StateProperty = BindablePropertyCreator.Create<LoadingView, LoadingState>(v => v.State, (LoadingState)(-1), defaultBindingMode: BindingMode.TwoWay, propertyChanged: OnStateChanged);
        public static readonly BindableProperty InitialLoadingOnlyProperty = BindablePropertyCreator.Create<LoadingView, bool>(v => v.InitialLoadingOnly, defaultBindingMode: BindingMode.TwoWay);
        public static readonly BindableProperty LoadingProperty = BindablePropertyCreator.Create<LoadingView, View>(v => v.Loading, defaultBindingMode: BindingMode.TwoWay);
        public static readonly BindableProperty CompleteProperty = BindablePropertyCreator.Create<LoadingView, View>(v => v.Complete, defaultBindingMode: BindingMode.TwoWay);
        public static readonly BindableProperty FailedProperty = BindablePropertyCreator.Create<LoadingView, View>(v => v.Failed, defaultBindingMode: BindingMode.TwoWay);


        /// <summary>
        /// Set on the first Complete state and never reset here; it is read only when
        /// InitialLoadingOnly is true.
        /// </summary>
        protected bool HasLoaded { get; set; }

        public LoadingView()
        {
            // At construction no Loading view has been assigned yet, so Content holds Loading's
            // default until State changes.
            Content = GetViewFromState(LoadingState.Loading);
        }

        public LoadingState State
        {
            get => (LoadingState)GetValue(StateProperty);
            set => SetValue(StateProperty, value);
        }

        public bool InitialLoadingOnly
        {
            get => (bool)GetValue(InitialLoadingOnlyProperty);
            set => SetValue(InitialLoadingOnlyProperty, value);
        }

        private static void OnStateChanged(BindableObject parentObject, LoadingState oldValue, LoadingState newValue)
        {
            var view = (LoadingView)parentObject;

            if (newValue == LoadingState.Complete)
            {
                view.HasLoaded = true;
            }

            // Only a State change refreshes Content; assigning Loading, Complete or Failed
            // afterwards does not.
            view.Content = view.GetViewFromState(newValue);
        }

        private View GetViewFromState(LoadingState state)
        {
            // Example: with InitialLoadingOnly true, the sequence Loading, Complete, Loading shows
            // Loading, Complete, Complete; with it false, the last state shows Loading.
            return state switch
            {
                LoadingState.Complete => Complete,
                LoadingState.Failed => Failed,
                _ => (InitialLoadingOnly
                    ? (HasLoaded
                        ? Complete
                        : Loading)
                    : (Loading))
            };
        }





        public View Loading
        {
            get => (View)GetValue(LoadingProperty);
            set => SetValue(LoadingProperty, value);
        }

        public View Complete
        {
            get => (View)GetValue(CompleteProperty);
            set => SetValue(CompleteProperty, value);
        }

        public View Failed
        {
            get => (View)GetValue(FailedProperty);
            set => SetValue(FailedProperty, value);
        }
    }
}
