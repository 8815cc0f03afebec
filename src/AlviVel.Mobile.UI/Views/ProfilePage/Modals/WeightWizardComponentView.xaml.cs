/*
 * Makes two weight entry fields prompt the bound view model to re-announce their matching string
 * property whenever either field loses focus, so bindings reread it. The handlers are attached
 * when the hosting page changes and detached when that page disappears.
 */
using System;
using AlviVel.Mobile.UI.Views.Library.Pages;
using AlviVel.Mobile.UI.ViewModels.ProfilePage.Modals;
using Xamarin.Forms;
using AlviVel.Xamvvm.Extensions;
using AlviVel.Common.Legacy.Enums;
using Xamarin.Forms.Xaml;
using AlviVel.Mobile.UI.Controls;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Views.Library;

namespace AlviVel.Mobile.UI.Views.ProfilePage.Modals
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WeightWizardComponentView : ProfileComponentContentBaseView
    {
        /// <summary>
        /// Set by OnPageChange; PageDisappearing uses it to unsubscribe, so it must be assigned
        /// before that event fires.
        /// </summary>
        private ComponentPage _page;
        public WeightWizardComponentView()
        {
            InitializeComponent();
        }

        protected override void OnPageChange(BindableObject parentObject, ComponentPage page)
        {
            base.OnPageChange(parentObject, page);
            // Subscribes only when the parent object is this view type; for other parents only the
            // base handling runs.
            if (parentObject is WeightWizardComponentView)
            {
                _page = page;
                // Removing each handler before adding it keeps repeated calls from stacking
                // duplicate subscriptions.
                _page.Disappearing -= PageDisappearing;
                txtYouWeightValue.Unfocused -= TxtYouWeightValue_Unfocused;
                txtYouAndDogWeightValue.Unfocused -= TxtYouAndDogWeightValue_Unfocused;
                txtYouWeightValue.Unfocused += TxtYouWeightValue_Unfocused;
                txtYouAndDogWeightValue.Unfocused += TxtYouAndDogWeightValue_Unfocused;
                page.Disappearing += PageDisappearing;
            }
        }

        private void TxtYouWeightValue_Unfocused(object sender, FocusEventArgs e)
        {
            // If the binding context is any other type, losing focus does nothing.
            if (BindingContext is WeightWizardComponentViewModel viewModel)
            {
                viewModel.OnPropertyChanged(nameof(viewModel.YouWeightValueString));
            }
        }

        private void TxtYouAndDogWeightValue_Unfocused(object sender, FocusEventArgs e)
        {
            if (BindingContext is WeightWizardComponentViewModel viewModel)
            {
                viewModel.OnPropertyChanged(nameof(viewModel.YouAndDogWeightValueString));
            }
        }

        private void PageDisappearing(object sender, EventArgs e)
        {
            // Detaching itself as well means this cleanup runs once per subscription.
            _page.Disappearing -= PageDisappearing;
            txtYouWeightValue.Unfocused -= TxtYouWeightValue_Unfocused;
            txtYouAndDogWeightValue.Unfocused -= TxtYouAndDogWeightValue_Unfocused;
        }
    }
}
