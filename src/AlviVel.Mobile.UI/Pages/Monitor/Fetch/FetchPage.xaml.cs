using System;
using System.Runtime.CompilerServices;
using AlviVel.Mobile.UI.PageModels.Monitor.Fetch;
using AlviVel.Mobile.Interfaces.Threading;
using AlviVel.Mobile.UI.Services.Monitors;
using AlviVel.Mobile.UI.Views.Monitor.FetchView;
using AlviVel.Mobile.UI.Views.Monitor.PostFetch;
using AlviVel.Xamvvm.Core;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Monitor.Fetch
{
	public partial class FetchPage : OrangeNavWhiteContentBasePage<FetchPageModel>
	{
		private readonly IMainThreadInvoker _mainThreadInvoker;

		public FetchPage(IMainThreadInvoker mainThreadInvoker)
			:base()
		{
			InitializeComponent();
			_mainThreadInvoker = mainThreadInvoker;
		}

		#region Actions

		protected override bool OnBackButtonPressed()
		{
			this.ExecuteOnPageModel(pm => pm.Cancel());
			// Returning true stops the default back navigation, leaving it to the page model's
			// Cancel.
			return true;
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			if (BindingContext is FetchPageModel fetchPageModel)
			{
				// Subscribed here and removed on disappearing so a repeated appear never adds a
				// second handler and a hidden page gets no results.
				fetchPageModel.OnFetchActionComplete += this.HandlePostFetchView;
			}
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			if (BindingContext is FetchPageModel fetchPageModel)
			{
				fetchPageModel.OnFetchActionComplete -= this.HandlePostFetchView;
			}
		}

		#endregion
		
		#region Handlers

		/// <summary>
		/// The state picks the view, and any state other than Points, Advertisement or UploadFailed
		/// shows the done view. Everything touching the view tree or page model runs inside the
		/// main-thread callback.
		/// </summary>
		private async void HandlePostFetchView(object sender, FetchViewChangedEventArgs e)
		{
			/*
			 * NOTE: Please pay attention to how this method works. It's a little different then you might expect. It handles the view that is displayed when the fetch action completes, whether it succeeds, fails, or does something else. 
			 * We simple change the current view to the new view here without navigating to another page so that if/when there are further actions that follow the fetch those can also be displayed.
			 * Eg: If you finished your fetch and earnt points, we want to show those points along with some complimentary loader or animation. That's what the FetchDone view is for.
			 * Once that view has been shown for some reasonable amount of time, we need to then display the next page depending on which "flow" actions are supposed to come next eg: Show ads.
			 * We do not take the user through all these various flows by navigating across pages because it will be a huge user experience breaking event and causes poor performance. 
			 * It also disorients the user, breaking their confidence in the app since it seems like jarring completely different contexts are being shown without a reference point nor an explanation.
			 * We pay extra attention not to "close" any activity here because that can mean losing fetch data, so the caller function will have to handle the tearing down of an activity thoroughly 
			 */

			PostFetchContentView postFetchViewToDisplay = e.State switch
			{
				PostFetchFlowState.Points => new PostFetchPointsIndicationView(e.PostFetchModelForView),
				PostFetchFlowState.Advertisement => new PostFetchAdvertView(e.PostFetchModelForView),
				PostFetchFlowState.UploadFailed => new PostFetchUploadFailedView(e.PostFetchModelForView),
				_ => new PostFetchDoneView(e.PostFetchModelForView)
			};

			// Fill both ways so the view, added as a later child of the same grid, covers the
			// fetch view in place of navigating away.
			postFetchViewToDisplay.VerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
			postFetchViewToDisplay.HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;

			// For a done model, BeginClose is awaited before the view is added, so the done view
			// never appears until that call has finished.
			if (e.PostFetchModelForView is DoneFetchViewModel doneFetchViewModel)
			{
				await doneFetchViewModel.BeginClose();
			}

			this._mainThreadInvoker.BeginInvokeOnMainThread(
				() =>
				{
					// Show the post fetch view on top of the Fetch view
					this.FetchInnerContentContainer.Children.Add(postFetchViewToDisplay);
					
					// NOTE: Addresses: Rare bug where searching view is not at correct progress.
					if (this.fetchView.FetchViewContent.Children[0] is FetchContentView fetchContentView) {
						fetchContentView.SearchingView.Progress = 1.0f;
					}

					this.ExecuteOnPageModel(fetchPageModel =>
					{
						// Change search view bindings
						fetchPageModel.IsUploadingData = false;
						fetchPageModel.UploadingStateAnimationProgress = 1f;
						fetchPageModel.AnimateAwaitingClickLottie = false;
						// Once the post-fetch view is showing, the fetch can no longer be
						// cancelled.
						fetchPageModel.IsCancellable = false;
					});
				});
		}

		#endregion
	}
}
