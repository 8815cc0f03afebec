/*
 * Shows one badge at a time from a badge list, keeping the chosen index in step with the view and
 * announcing each selection through the messenger. Init picks the starting badge, and the
 * SelectedBadgeIndex setter derives SelectedBadge and sends a BadgeDetailItemSelectedMessage.
 * Either subscribed message closes the page by popping back to the navigation root on the main
 * thread.
 */
using System;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.Utilities;
using AlviVel.Mobile.ViewModels;
using AlviVel.Common.Logging;
using Xamarin.Forms;
using AlviVel.Xamvvm.Core;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Linq;
using AlviVel.Mobile.PageModels.Dogs.Header;

namespace AlviVel.Mobile.PageModels.Dogs.Badges
{
	public class BadgeDetailPageModel : AlviVelPageModel
	{
		private readonly IMessenger _messenger;

		public BadgeDetailPageModel() : this(
			AlviVelIoC.Resolve<IMessenger>())
		{

		}

		public BadgeDetailPageModel(IMessenger messenger)
		{
			_messenger = messenger;

			NavigateToAlviVelLifeSignUpCommand = FromAction(a => NavigateToAlviVelLifeReadMore());

			// Both subscriptions lead to the same pop-to-root, so selecting another dog also
			// closes the badge detail.
			_messenger.Subscribe<PopDogBadgeDetailPageMessage>(this, async (s, m) => await HandlePopDogBadgeDetailPageMessage());
			_messenger.Subscribe<DogSelectedMessage>(this, async (s, m) => await HandleDogSelectedMessage());
		}

		public void Init(Utilities.FastObservableCollection<BadgeViewModel> badges, BadgeViewModel requestedBadge)
		{
			// Matches on DomainBadge.Id, so the requested badge may be a different object from the
			// list entry.
			var requestedBadgeFromList =
				badges.FirstOrDefault(b => b.DomainBadge.Id == requestedBadge.DomainBadge.Id);

			// A negative index, as for an entry that isn't found, is clamped to 0, so the first
			// badge is shown.
			var selectedBadgeIndex = ValueLimiter.Clamp(badges.IndexOf(requestedBadgeFromList), 0, badges.Count - 1);

			// Badges must be assigned before SelectedBadgeIndex, because the index setter reads
			// SelectedBadge, which indexes into Badges.
			Badges = badges;
			SelectedBadgeIndex = selectedBadgeIndex;

			IsAwarded = requestedBadge.IsAwarded;
		}

		private async Task HandlePopDogBadgeDetailPageMessage()
		{
			await PopDetailPage();
		}

		private async Task HandleDogSelectedMessage()
		{
			await PopDetailPage();
		}

		public FastObservableCollection<BadgeViewModel> Badges
		{
			get => GetField<FastObservableCollection<BadgeViewModel>>();

			set => SetField(value);
		}

		public BadgeViewModel SelectedBadge
		{
			get
			{
				var index = ValueLimiter.Clamp(SelectedBadgeIndex, 0, Badges.Count - 1);

				return Badges[index];
			}
		}

		public int SelectedBadgeIndex
		{
			get => GetField<int>();

			set
			{
				SetField(value);

				OnPropertyChanged(nameof(SelectedBadge));

				// Sent on every assignment, including one that leaves the index unchanged.
				_messenger.Send(new BadgeDetailItemSelectedMessage(SelectedBadge));
			}
		}

		public bool IsAwarded
		{
			get => GetField<bool>();

			set => SetField(value);
		}

		public ICommand NavigateToAlviVelLifeSignUpCommand
		{
			get => GetField<ICommand>();

			set => SetField(value);
		}

		Task PopDetailPage()
		{
			// The pop is not awaited, so the task completes once PopPagesToRootAsync returns, and
			// only exceptions it throws synchronously reach these handlers.
			var tcs = new TaskCompletionSource<object>();

			Device.BeginInvokeOnMainThread(() =>
			{
				try
				{
					this.PopPagesToRootAsync(false);
					tcs.SetResult(true);
				}
				catch (ArgumentOutOfRangeException)
				{
					// This happens due to navigation locking in Xamvvm.
					// Nothing we can do about it here.
					tcs.SetResult(true);
				}
				catch (System.InvalidOperationException exc)
				{
					// The users device does not appear to have a root page to pop to,
					// or they have more pages pushed than expected.
					// We are catching this exception to ensure it doesn't cause a crash, but would
					// like to know about it so we can RCA the issue.
					var rootPageDetailsException = new System.InvalidOperationException(
						$"InvalidOperationException calling PopPagesToRootAsync from {this}",
						exc);

					L.Log(LogLevel.Error, this, LogData.Create(rootPageDetailsException));
					tcs.SetResult(true);
				}
				catch (Exception exc)
				{
					// Unlike the two cases above, any other exception faults the returned task
					// after logging.
					L.Log(LogLevel.Error, this, exc);
					tcs.SetException(exc);
				}
			});

			return tcs.Task;
		}

		private void NavigateToAlviVelLifeReadMore()
		{
			OpenUrlHelper.AlviVelLifeFindOutMore();
		}
	}
}
