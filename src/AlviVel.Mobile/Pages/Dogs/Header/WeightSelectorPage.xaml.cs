using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using AlviVel.Mobile.PageModels.Dogs.Header;

namespace AlviVel.Mobile.Pages.Dogs.Header
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class WeightSelectorPage : AlviVelBasePage<WeightSelectorPageModel>
	{
        /// <summary>
        /// Reset on every appearance so the next size allocation retries the entry focus once; set
        /// only after that retry so later resizes leave the focus alone.
        /// </summary>
        bool _isPageLoaded;
        
		public WeightSelectorPage()
		{
			InitializeComponent();
		}

        protected override void OnAppearing()
        {
            base.OnAppearing();
            SetWeightValueFocus();
            _isPageLoaded = false;
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // On iOS, the weight value entry focus was not applied correctly as the keyboard animation and the page appearing animation would conflict.
            // To get around this, only set the weight value entry focus after the page size has been allocated but only if the weight was not set elsewhere
            if (!_isPageLoaded)
            {
                SetWeightValueFocus();
                _isPageLoaded = true;
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Drops focus so the keyboard does not stay open once the page leaves.
            txtWeightValue.Unfocus();
        }

        /// <summary>
        /// Routes the hardware back button through the same cancel path as the header; returning
        /// true always stops the default back navigation, even when no page model is bound.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (BindingContext is WeightSelectorPageModel pageModel)
            {
                pageModel.CancelCommand.Execute(null);
            }

            return true;
        }

        /// <summary>
        /// Focuses only when editing is enabled and no weight above zero is shown; the text is
        /// cleared so typing starts from an empty entry.
        /// </summary>
        void SetWeightValueFocus()
        {
            if (BindingContext is WeightSelectorPageModel pageModel && pageModel.IsEnabled && pageModel.DisplayWeight <= 0)
            {
                txtWeightValue.Text = "";
                txtWeightValue.Focus();
            }
        }
    }
}
