/*
 * Edits a dog's ideal weight, using each underline's opacity to show whether the ideal-weight
 * entry has focus. The focus handlers are attached when the page appears and detached when it
 * disappears, so they only run while the page is shown. Each time the page appears, the entry is
 * focused automatically.
 */
using AlviVel.Mobile.UI.PageModels.Dogs.Weight.IdealWeight;
using AlviVel.Mobile.UI.Theme;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Pages.Dogs.Weight.IdealWeight
{
    public partial class IdealWeightEditPage : AlviVelBasePage<IdealWeightEditPageModel>
    {
        public IdealWeightEditPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Starts from the dimmed state, so the focus handler decides whether the line becomes
            // fully opaque.
            UnFocusAllTextboxes();
            if (txtIdealWeightValue.IsFocused)
            {
                //if the entry is already focused on appearing then set line opacity to focused state
                OnIdealWeightEntryFocus(null, null);
            }
            // Handlers are removed in OnDisappearing, so repeated appearances never stack
            // duplicate subscriptions.
            txtIdealWeightValue.Focused += OnIdealWeightEntryFocus;
            txtIdealWeightValue.Unfocused += OnUnFocus;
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
            // Neither argument is read, which lets OnAppearing call this with nulls.
            idealWeightValueLine.Opacity = 1;
            // Focusing this entry also dims the weekly change line.
            weeklyWeightChangeValueLine.Opacity = Brand.DisabledOpacityState;
        }

        private void OnUnFocus(object sender, FocusEventArgs focusChangedEventArgs)
        {
            UnFocusAllTextboxes();
        }

        private void UnFocusAllTextboxes()
        {
            idealWeightValueLine.Opacity = Brand.DisabledOpacityState;
        }
    }
}
