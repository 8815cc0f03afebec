/*
 * Runs a modal page that shares a dog with another user by email and lists the dog's current
 * co-owners. NavigationPushed fetches the owner list, and setting SharedOwners refreshes the two
 * derived owner properties. ShareDog checks connectivity, the email format and that the address
 * isn't the user's own, then calls the API, broadcasts the returned dog with Shared status and
 * closes the modal. An unknown recipient gets an alert, and any other failure opens an
 * ErrorPageModel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Domain;
using AlviVel.Common.Logging;
using AlviVel.Mobile.Extensions;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.Models;
using Dog = AlviVel.Mobile.Models.Dog;
using AlviVel.Mobile.Resources;
using AlviVel.Mobile.Services.API;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.Services.State;
using AlviVel.Mobile.Validators;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.PageModels.Dogs.Header
{
	public class ShareOwnershipPageModel : AlviVelPageModel
	{
		Dog _dog;

		readonly IMessenger _messenger;
		readonly IAlviVelApiService _api;
		readonly IApplicationState _state;

		public ShareOwnershipPageModel() : this(null, AlviVelIoC.Resolve<IAlviVelApiService>(), AlviVelIoC.Resolve<IApplicationState>(), AlviVelIoC.Resolve<IMessenger>())
		{
		}

		public ShareOwnershipPageModel(Dog dog) : this(dog, AlviVelIoC.Resolve<IAlviVelApiService>(), AlviVelIoC.Resolve<IApplicationState>(), AlviVelIoC.Resolve<IMessenger>())
		{
		}

		public ShareOwnershipPageModel(Dog dog, IAlviVelApiService api, IApplicationState state, IMessenger messenger)
		{
			_dog = dog;
			_state = state;
			_messenger = messenger;
			_api = api;

			CancelCommand = FromTask(t => Cancel());

			ShareDogCommand = FromTask(t => ShareDog());
		}

		public async Task ShareDog()
		{
			// Failures are collected here so the error page is pushed once, from finally, after
			// the catch blocks have run; the early returns leave it null and show nothing.
			Exception unexpected = null;

			try
			{
				if (!await NetworkConnectionAvailable())
				{
					return;
				}

				var validator = new UserValidator();

				// The address is trimmed before validation and again before the API call, so
				// surrounding spaces reach neither.
				var emailValidator = validator.ValidateEmail(Email?.Trim());

				if (!emailValidator.IsValid)
				{
					EmailError = emailValidator.Message;

					return;
				}

				// The comparison ignores letter case and surrounding spaces, so the user's own
				// address typed in capitals is still refused.
				if (Email?.ToLower().Trim() == _state.Email.ToLower().Trim())
				{
					await Dialogs.DisplayAlert(
						DogsResources.ShareOwnershipPageWithSelfTitle,
						DogsResources.ShareOwnershipPageWithSelfContent,
						CommonResources.DialogOk);

					return;
				}
					

				// _dog is replaced by the API's result so the message below carries the updated
				// dog.
				_dog = await _api.ShareDogOwnership(_state.UserId, _dog.Id, Email?.Trim());

				_messenger.Send(new DogProfileMessage(_dog, DogProfileMessage.Status.Shared));

				// A failure to close the modal is swallowed so it can't reach the outer handler
				// and open the error page after a successful share.
				try
				{
					await this.PopModalPageAsync();
				}
				catch
				{
				}
			}
			catch (AlviVelApiServiceException api)
			{
				// Only this code gets the alert; other API failures go to the error page and,
				// unlike the general catch, are not logged here.
				if (api.Code == AlviVelException.ExternalCode.ShareDogOwnerNotFound)
				{
					await Dialogs.DisplayAlert(
						DogsResources.ShareOwnershipPageUnknownOwnerTitle,
						DogsResources.ShareOwnershipPageUnknownOwnerContent,
						CommonResources.DialogOk);
				}
				else
				{
					unexpected = api;
				}
			}
			catch (Exception exc)
			{
				L.Log(LogEntry.Error(this, LogData.Create(exc)));

				unexpected = exc;
			}

			finally
			{
				if (unexpected != null)
				{
					await this.PushModalPageAsNewInstanceAsync<ErrorPageModel>(m =>
					{
						// 4002 is the default code when the exception carries no AlviVel code of
						// its own.
						var code = 4002;

						if (unexpected is AlviVelException ppExc)
						{
							code = (int)ppExc.Code;
						}

						m.Report(unexpected.Message, code, true);
					});
				}
			}
		}

		public string Email
		{
			get => GetField<string>();

			set => SetField(value);
		}

		public string EmailError
		{
			get => GetField<string>();

			set => SetField(value);
		}

		public bool HasSharedOwners => SharedOwners != null && SharedOwners.Any();

		public string ShareWith => string.Format(DogsResources.ShareOwnershipPageSharedWith, _dog?.Name);

		/// <summary>
		/// Each owner is followed by a line break, so ["a", "b"] becomes "a", newline, "b",
		/// newline; a null list gives an empty string.
		/// </summary>
		public string SharedOwnersFormatted
		{
			get
			{
				if (SharedOwners == null)
				{
					return string.Empty;
				}

				var sb = new StringBuilder();

				foreach (var se in SharedOwners)
				{
					sb.AppendLine(se);
				}

				return sb.ToString();
			}
		}

		public List<string> SharedOwners
		{
			get => GetField<List<string>>();

			set
			{
				// Neither derived property has storage of its own, so both must be announced
				// whenever the list changes.
				SetField(value);

				NotifyPropertyChanged(() => HasSharedOwners);
				NotifyPropertyChanged(() => SharedOwnersFormatted);
			}
		}

		public override async void NavigationPushed()
		{
			try
			{
				IsBusy = true;

				// Clearing first hides any earlier owners while loading; the response replaces the
				// list only when non-empty, and errors are only logged.
				SharedOwners = new List<string>();

				var response = await _api.GetDogOwners(_state.UserId, _dog.Id);

				if (response != null && response.Any())
				{
					SharedOwners = response;
				}
			}
			catch (Exception ex)
			{
				L.Log(LogEntry.Error(this, LogData.Create(
					ex,
					$"Error downloading list of co-owners for User: {_state.UserId} Dog: {_dog.Id}")));
			}
			finally
			{
				IsBusy = false;
			}
		}

		public ICommand ShareDogCommand
		{
			get => GetField<ICommand>();

			set => SetField(value);
		}

		public async Task Cancel()
		{
			try
			{
				await this.PopModalPageAsync();
			}
			catch
			{
			}
		}
	}
}
