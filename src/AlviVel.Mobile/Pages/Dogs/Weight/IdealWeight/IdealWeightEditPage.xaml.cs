/*
 * Highlights the underline of the ideal weight entry while that entry has focus and dims it
 * otherwise, giving the entry focus each time the page appears.
 */
using AlviVel.Mobile.PageModels.Dogs.Weight.IdealWeight;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.Pages.Dogs.Weight.IdealWeight
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IdealWeightEditPage : AlviVelBasePage<IdealWeightEditPageModel>
    {
        public IdealWeightEditPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            UnFocusAllTextboxes();

            // An entry that is already focused raises no Focused event, and the handler is not
            // attached yet, so the highlight is applied directly.
            if (txtIdealWeightValue.IsFocused)
            {
                OnIdealWeightEntryFocus(null, null);
            }

            // Attached on every appearance and removed in OnDisappearing so that handlers do not
            // stack across repeated visits.
            txtIdealWeightValue.Focused += OnIdealWeightEntryFocus;
            txtIdealWeightValue.Unfocused += OnUnFocus;

            // Called after subscribing so the Focused handler runs and lights the underline.
            txtIdealWeightValue.Focus();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            txtIdealWeightValue.Focused -= OnIdealWeightEntryFocus;
            txtIdealWeightValue.Unfocused -= OnUnFocus;
        }

        private void OnIdealWeightEntryFocus(object sender, FocusEventArgs focusChangedEventArgs)
        {
            idealWeightValueLine.Opacity = 1;
            weeklyWeightChangeValueLine.Opacity = Theme.Brand.DisabledOpacityState;
        }

        private void OnUnFocus(object sender, FocusEventArgs focusChangedEventArgs)
        {
            UnFocusAllTextboxes();
        }

        private void UnFocusAllTextboxes()
        {
            idealWeightValueLine.Opacity = Theme.Brand.DisabledOpacityState;
        }
    }
}
