/*
 * Shows a searchable list of dog breeds for the user to pick from, working through
 * BreedSelectorPageModel. While the page is visible it listens for DogBreedMessage through the
 * resolved messenger, and a Loaded message that carries a breed scrolls the list to that breed. On
 * first appearance it loads the full breed list only when the page model reports it holds only the
 * minimum breeds, then scrolls to the selected breed. Later appearances just scroll to the
 * selected breed. Tapping an item saves the selection through the page model.
 */
using AlviVel.Mobile.PageModels.Dogs.Header;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.Utilities;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlviVel.Xamvvm.Core;
namespace AlviVel.Mobile.Pages.Dogs.Header
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BreedSelectorPage : AlviVelBasePage<BreedSelectorPageModel>
    {
        readonly IMessenger _messenger;
        /// <summary>
        /// Set on the first OnAppearing and never reset, so breed loading is attempted at most once
        /// per page instance.
        /// </summary>
        private bool _hasShown;

        public BreedSelectorPage()
        {
            InitializeComponent();
            _messenger = IoC.AlviVelIoC.Resolve<IMessenger>();
        }

        private void HandleDogBreedMessage(object sender, DogBreedMessage dogBreedMessage)
        {
            if (dogBreedMessage.Result == DogBreedMessage.Status.Loaded && dogBreedMessage.Breed != null)
            {
                // The scroll is posted to the main thread because it touches the list view;
                // animation is on only for iOS.
                Device.BeginInvokeOnMainThread(() => DogBreedList.ScrollTo(dogBreedMessage.Breed, ScrollToPosition.Center, PlatformHelper.IsIOS));
            }
        }

        public void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Takes focus off the search bar before the save runs.
            DogBreedSearchBar.Unfocus();
            this.ExecuteOnPageModel<BreedSelectorPageModel>(async pm =>
            {
                await pm.SaveBreed();
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            _messenger.Subscribe<DogBreedMessage>(this, HandleDogBreedMessage);

            var pageModel = this.GetPageModel<BreedSelectorPageModel>();

            // Only load breeds at the first instance of this page being shown, but setting a flag so that if it happens
            // again, it won't allow multiple same loads
            if (!_hasShown)
            {
                _hasShown = true;
                // When the model already has more than the minimum breeds, nothing is loaded and
                // the first appearance does not scroll either.
                if (pageModel.HasMinimumBreedsOnly)
                {
                    this.ExecuteOnPageModel<BreedSelectorPageModel>(async pm =>
                    {
                        try
                        {
                            await pm.LoadBreeds();
                            ScrollToSelectedBreed();
                        }
                        catch (System.Exception e)
                        {
                            // Only the inner exception goes to debug output, and the load is not
                            // retried.
                            System.Diagnostics.Debug.WriteLine(e.InnerException);
                        }
                    });
                }
            }
            else
            {
                ScrollToSelectedBreed();
            }
        }

        private void ScrollToSelectedBreed()
        {
            var pageModel = this.GetPageModel<BreedSelectorPageModel>();
            // A missing page model or no selected breed means no scroll.
            var selectedBreed = pageModel?.BreedSelected;

            if (selectedBreed != null)
            {
                Device.BeginInvokeOnMainThread(() => DogBreedList.ScrollTo(selectedBreed, ScrollToPosition.Center, PlatformHelper.IsIOS));
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Pairs with the Subscribe in OnAppearing so that repeated appearances do not stack
            // handlers.
            _messenger?.Unsubscribe<DogBreedMessage>(this);
        }
    }
}
