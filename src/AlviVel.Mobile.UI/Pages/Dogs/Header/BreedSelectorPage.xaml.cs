/*
 * Keeps the breed list scrolled to the relevant breed while the page is shown. Each appearance
 * subscribes to DogBreedMessage, and disappearing unsubscribes, so handlers don't pile up across
 * visits. The first appearance loads the full breed list when the page model holds only a minimal
 * set, then scrolls to the selected breed; later appearances only scroll.
 */
namespace AlviVel.Mobile.UI.Pages.Dogs.Header
{
	using System;
	using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;
	using AlviVel.Mobile.DependencyInjection;
	using AlviVel.Mobile.Messaging;
	using AlviVel.Mobile.Models;
	using AlviVel.Mobile.UI.PageModels.Dogs.Header;
	using AlviVel.Mobile.UI.Utilities;
	using AlviVel.Xamvvm.Core;

	public partial class BreedSelectorPage
	{
		private readonly IMessenger _messenger;
		/// <summary>
		/// Set on the first OnAppearing, so the breed load runs at most once per page instance.
		/// </summary>
		private bool _hasShown;

		public BreedSelectorPage()
		{
			this.InitializeComponent();
			_messenger = StaticServiceProvider.GetRequiredService<IMessenger>();
		}

		private void HandleDogBreedMessage(object sender, DogBreedMessage dogBreedMessage)
		{
			if (dogBreedMessage.Result == DogBreedMessage.Status.Processed && dogBreedMessage.Breed != null)
			{
				// Runs on the main thread because the list is a UI element; the third argument
				// animates the scroll only when PlatformHelper.IsIOS is true.
				Device.BeginInvokeOnMainThread(() => { DogBreedList.ScrollTo(dogBreedMessage.Breed, ScrollToPosition.Center, PlatformHelper.IsIOS); });
			}
		}

		public void OnItemTapped(object sender, ItemTappedEventArgs e)
		{
			DogBreedSearchBar.Unfocus();
			// Unfocusing first closes the search bar's keyboard before the save starts.
			this.ExecuteOnPageModel<BreedSelectorPageModel>(async pm => await pm.SaveBreed());
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			_messenger.Subscribe<DogBreedMessage>(this, HandleDogBreedMessage);

			var pageModel = this.GetPageModel<BreedSelectorPageModel>();
			if (!_hasShown)
			{
				_hasShown = true;

				if (pageModel.HasMinimumBreedsOnly)
				{
					this.ExecuteOnPageModel<BreedSelectorPageModel>(async pm =>
					{
						try
						{
							await pm.LoadBreeds();
							// The scroll waits for the load, because the selected breed may not be
							// in the minimal list.
							ScrollToSelectedBreed();
						}
						catch (Exception)
						{
							// A failed load must not crash the page.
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
			var selectedBreed = pageModel?.BreedSelected;
			if (selectedBreed != null)
			{
				Device.BeginInvokeOnMainThread(() => { DogBreedList.ScrollTo(selectedBreed, ScrollToPosition.Center, PlatformHelper.IsIOS); });
			}
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			_messenger?.Unsubscribe<DogBreedMessage>(this);
		}
	}
}
