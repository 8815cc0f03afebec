/*
 * Keeps the insurer list scrolled to its selected insurer. Scroll messages are subscribed at
 * construction, and the hosting page's appearing and disappearing events are hooked once
 * OnPageChange supplies that page. On appearing, an empty list is loaded first, with the scroll
 * passed as a callback; otherwise the scroll runs straight away. Disappearing unhooks both events
 * and drops the message subscription.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Mobile.DependencyInjection;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.UI.Utilities;
using AlviVel.Mobile.UI.ViewModels.ProfilePage.Modals;
using AlviVel.Mobile.UI.Views.Library.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Device = Xamarin.Forms.Device;

namespace AlviVel.Mobile.UI.Views.ProfilePage.Modals {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InsuranceComponentView : ProfileComponentContentBaseView {
        /// <summary>
        /// Kept so PageDisappearing detaches from the same page it attached to; null until
        /// OnPageChange sees this view as parent.
        /// </summary>
        private ComponentPage _page;
        private IMessenger _messenger;
        
        public InsuranceComponentView() {
            InitializeComponent();

            _messenger = StaticServiceProvider.GetRequiredService<IMessenger>();
            // The subscription is made only here, so once PageDisappearing unsubscribes, later
            // scroll messages are ignored.
            _messenger.Subscribe<ScrollMessage>(this, async (_, m) => await HandleScrolledMessage(m));
        }
        
        private async Task HandleScrolledMessage(ScrollMessage m) {
            // Acts only when the insurance view model is bound and the message targets the
            // selected list item.
            if (BindingContext is InsuranceComponentViewModel && m.Where == ScrollMessage.To.SelectedItemInList) {
                await ScrollToSelectedItem();
            }
        }

        protected override void OnPageChange(BindableObject parentObject, ComponentPage page) {
            base.OnPageChange(parentObject,page);

            if (parentObject is InsuranceComponentView) {
                page.Appearing += PageAppearing;
                page.Disappearing += PageDisappearing;
                _page = page;
            }
        }

        private async void PageAppearing(object sender, EventArgs e) {
            var viewModel = BindingContext;
            if (viewModel is InsuranceComponentViewModel insuranceComponentViewModel) {
                await LoadInsurersOrScrollToSelected(insuranceComponentViewModel);
            }
        }

        private async Task LoadInsurersOrScrollToSelected(InsuranceComponentViewModel insuranceComponentViewModel) {
            if (insuranceComponentViewModel.ListViewInsurers.Count == 0) {
                // The scroll runs later, through the callback handed to LoadInsurers.
                await insuranceComponentViewModel.LoadInsurers(ScrollToSelectedItem);
            } else {
                await ScrollToSelectedItem();
            }
        }

        private async Task ScrollToSelectedItem() {
            // ScrollTo acts on the list control, so it runs on the main thread.
            await Device.InvokeOnMainThreadAsync(async () => {
                await Task.Delay(100);
                InsurerList.ScrollTo(InsurerList.SelectedItem, ScrollToPosition.Center, true);
            });
        }

        private void PageDisappearing(object sender, EventArgs e) {
            _page.Appearing -= PageAppearing;
            _page.Disappearing -= PageDisappearing;
            _messenger.Unsubscribe<ScrollMessage>(this);
        }
    }
}
