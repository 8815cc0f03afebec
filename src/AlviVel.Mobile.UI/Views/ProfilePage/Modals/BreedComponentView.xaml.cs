/*
 * Keeps the breed list scrolled to its selected item. The constructor subscribes to scroll
 * messages, and OnPageChange hooks the hosting page's Appearing and Disappearing events. When the
 * page appears, breeds are loaded first if the list is empty and the scroll then runs as a
 * callback; otherwise it scrolls at once. When the page disappears, both page handlers and the
 * message subscription are removed.
 */
using AlviVel.Mobile.DependencyInjection;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.UI.ViewModels.ProfilePage.Modals;
using AlviVel.Mobile.UI.Views.Library;
using AlviVel.Mobile.UI.Views.Library.Pages;
using System;
using System.Threading.Tasks;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.ProfilePage.Modals
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BreedComponentView : ProfileComponentContentBaseView
    {
        ComponentPage _page;
        readonly IMessenger _messenger;

        public BreedComponentView() : base()
        {
            InitializeComponent();

            // The messenger subscription made here is released only in PageDisappearing.
            _messenger = StaticServiceProvider.GetRequiredService<IMessenger>();
            _messenger.Subscribe<ScrollMessage>(this, async (s, m) =>
            {
                await HandleScrolledMessage(m);
            });
        }

        async Task HandleScrolledMessage(ScrollMessage m)
        {
            // Only messages aimed at Breed trigger a scroll, and only while the binding context is
            // a BreedComponentViewModel.
            if (BindingContext is BreedComponentViewModel breedComponentViewModel && m.Where == ScrollMessage.To.Breed)
            {
                await ScrollToSelectedItem();
            }
        }


        protected override void OnPageChange(Xamarin.Forms.BindableObject parentObject, ComponentPage page)
        {
            base.OnPageChange(parentObject, page);
            if (parentObject is BreedComponentView)
            {
                page.Appearing += PageAppearing;
                page.Disappearing += PageDisappearing;
                // The page is kept so PageDisappearing can unhook from the same instance it
                // hooked.
                _page = page;
            }
        }

        private async void PageAppearing(object sender, EventArgs e)
        {
            if (BindingContext is BreedComponentViewModel breedComponentViewModel)
            {
                await LoadBreedsOrScrollToSelected(breedComponentViewModel);
            }
        }

        private async Task LoadBreedsOrScrollToSelected(BreedComponentViewModel breedComponentViewModel)
        {
            // An empty list is loaded first, with ScrollToSelectedItem passed in so scrolling
            // happens after the items exist.
            if (breedComponentViewModel.ListViewBreeds.Count == 0)
            {
                await breedComponentViewModel.LoadBreeds(ScrollToSelectedItem);
            }
            else
            {
                await ScrollToSelectedItem();
            }
        }

        private async Task ScrollToSelectedItem()
        {
            // ScrollTo touches the list control, so it is run on the main thread.
            await Xamarin.Forms.Device.InvokeOnMainThreadAsync(async () =>
            {
                await Task.Delay(100);
                DogBreedList.ScrollTo(DogBreedList.SelectedItem, Xamarin.Forms.ScrollToPosition.Center, true);
            });
        }

        private void PageDisappearing(object sender, EventArgs e)
        {
            // Once this runs, appearances and scroll messages no longer scroll the list until
            // OnPageChange hooks a page again.
            _page.Appearing -= PageAppearing;
            _page.Disappearing -= PageDisappearing;
            _messenger.Unsubscribe<ScrollMessage>(this);
        }
    }
}
