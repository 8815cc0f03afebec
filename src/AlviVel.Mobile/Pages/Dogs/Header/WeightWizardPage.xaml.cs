/*
 * Highlights the underline of whichever weight entry has focus and dims the other, and dims both
 * when either entry loses focus. When the page appears, both lines are dimmed and then an entry
 * that already has focus is re-highlighted by calling its handler directly. The focus handlers are
 * attached on appearing and detached on disappearing, so they run only while the page is shown.
 * Every handler only sets the opacity of the two line views: 1 marks the active field,
 * Brand.DisabledOpacityState marks an inactive one.
 */
using AlviVel.Mobile.PageModels.Dogs.Header;
using AlviVel.Mobile.Theme;

namespace AlviVel.Mobile.Pages.Dogs.Header
{
    public partial class WeightWizardPage : AlviVelBasePage<WeightWizardPageModel>
    {
        public WeightWizardPage()
        {
            this.InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Resetting first keeps a highlight left from an earlier showing from lingering; the
            // checks below then restore it for a field that still has focus.
            UnFocusAllTextboxes();

            if (this.txtYouWeightValue.IsFocused)
            {
                // The handlers never read their sender or arguments, so passing null is harmless
                // here.
                this.OnYouWeightEntryFocus(null, null);
            }

            if (this.txtYouAndDogWeightValue.IsFocused)
            {
                this.OnYouAndDogWeightEntryFocus(null, null);
            }

            this.txtYouWeightValue.Focused += this.OnYouWeightEntryFocus;
            this.txtYouAndDogWeightValue.Focused += this.OnYouAndDogWeightEntryFocus;
            this.txtYouWeightValue.Unfocused += this.OnUnFocus;
            this.txtYouAndDogWeightValue.Unfocused += this.OnUnFocus;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Removing exactly what OnAppearing added keeps handlers from piling up over repeated
            // appearances.
            this.txtYouWeightValue.Focused -= this.OnYouWeightEntryFocus;
            this.txtYouAndDogWeightValue.Focused -= this.OnYouAndDogWeightEntryFocus;
            this.txtYouWeightValue.Unfocused -= this.OnUnFocus;
            this.txtYouAndDogWeightValue.Unfocused -= this.OnUnFocus;
        }

        private void OnYouWeightEntryFocus(object sender, Xamarin.Forms.FocusEventArgs focusChangedEventArgs)
        {
            this.youWeightValueLine.Opacity = 1;
            this.youAndDogWeightValueLine.Opacity = Brand.DisabledOpacityState;
        }

        private void OnYouAndDogWeightEntryFocus(object sender, Xamarin.Forms.FocusEventArgs focusChangedEventArgs)
        {
            this.youWeightValueLine.Opacity = Brand.DisabledOpacityState;
            this.youAndDogWeightValueLine.Opacity = 1;
        }

        private void OnUnFocus(object sender, Xamarin.Forms.FocusEventArgs focusChangedEventArgs)
        {
            // Any loss of focus dims both lines, not just the line of the entry that lost it.
            this.UnFocusAllTextboxes();
        }

        private void UnFocusAllTextboxes()
        {
            this.youWeightValueLine.Opacity = Brand.DisabledOpacityState;
            this.youAndDogWeightValueLine.Opacity = Brand.DisabledOpacityState;
        }
    }
}
