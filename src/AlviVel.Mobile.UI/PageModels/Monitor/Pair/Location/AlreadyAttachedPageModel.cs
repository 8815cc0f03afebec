/*
 * Page model for the screen shown when the monitor being paired is already attached to a dog. Init
 * picks the wording from the recognised pair error: one set for the dog being paired, another for
 * a different dog. Only the other-dog case sets up TransferCommand. Transfer moves the monitor
 * between the two dogs. On success it broadcasts the result and closes the modal. On failure it
 * shows an error page that can reopen a fresh copy of this page for the same error.
 */
using AlviVel.Common.Monitors.Pairing;
using static AlviVel.Common.Monitors.Pairing.PairError;
using AlviVel.Mobile.Caching;
using AlviVel.Mobile.Interfaces.Threading;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Xamvvm.Core;
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace AlviVel.Mobile.UI.PageModels.Monitor.Pair.Location
{
    public class AlreadyAttachedPageModel : LocationPairingCancellablePageModel
    {
        private readonly IMainThreadInvoker _mainThreadInvoker;
        private readonly IMessenger _messenger;
        private readonly IDogMonitorService _dogMonitorService;
        /// <summary>
        /// Kept so a failed transfer can rebuild this page with the same error through the error
        /// page's callback.
        /// </summary>
        private RecognisedPairError _pairError;

        public AlreadyAttachedPageModel(IModalService modalService, IMainThreadInvoker mainThreadInvoker, IMessenger messenger, IDogMonitorService dogMonitorService)
            : base(modalService)
        {
            _mainThreadInvoker = mainThreadInvoker;
            _messenger = messenger;
            _dogMonitorService = dogMonitorService;
        }

        public ICommand TransferCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }
        public string Title
        {
            get => GetField<string>();
            set => SetField(value);
        }
        public string Subheading
        {
            get => GetField<string>();
            set => SetField(value);
        }
        public string Description
        {
            get => GetField<string>();
            set => SetField(value);
        }
        public bool IsForCurrentDog
        {
            get => GetField<bool>();
            set => SetField(value);
        }
        
        /// <summary>
        /// Must be called before the page is shown. An error of any other type matches neither case
        /// and leaves every property and _pairError unset.
        /// </summary>
        public void Init(RecognisedPairError recognisedPairError)
        {
            switch (recognisedPairError)
            {
                case AttachedThisDog attachedThisDogError:
                    // IsForCurrentDog lets the view choose between the re-attach layout and the
                    // transfer layout.
                    IsForCurrentDog = true;
                    _pairError = attachedThisDogError;
                    Title = LocationResources.AlreadyAttachedTitle;
                    Subheading = string.Format(LocationResources.AlreadyAttachedSubtitle, attachedThisDogError.AttachedDog.DogName);
                    Description = LocationResources.AlreadyAttachedReAttachDescription;
                    break;

                case AttachedOtherDog attachedOtherDogError:
                    IsForCurrentDog = false;
                    _pairError = attachedOtherDogError;
                    Title = LocationResources.TransferAlviVelTitle;
                    Subheading = string.Format(LocationResources.AlreadyAttachedSubtitleOtherDog, attachedOtherDogError.AttachedDog.DogName);
                    Description = string.Format(LocationResources.AlreadyAttachedDescription, attachedOtherDogError.OtherDog.DogName);
                    // Only this case builds TransferCommand. For AttachedThisDog it keeps whatever
                    // value it already had, which is null on a fresh instance.
                    TransferCommand = new BaseCommand(async _ => await Transfer(attachedOtherDogError.AttachedDog.Id, attachedOtherDogError.OtherDog.Id));
                    break;
            }
        }
        
        /// <summary>
        /// The transfer only counts as successful when the call succeeded and also returned data.
        /// Either failure leads to the error page.
        /// </summary>
        private async Task Transfer(Guid attachedDogId, Guid otherDogId)
        {
            var result = await _dogMonitorService.Transfer(attachedDogId, otherDogId);
            if (result.Succeeded && result.Data.HasValue)
            {
                // Broadcasts the transferred dog monitor so listeners can react before the modal
                // closes.
                _messenger.Send(new LocationPairMessage(result.Data.Value.MaybeDogMonitor));
                await _modalService.Pop(true);
            }
            else
            {
                // The error page gets a callback and the other dog's id. The callback builds a new
                // AlreadyAttached page and pushes it on the main thread, initialised from the
                // stored _pairError.
                await this.PushPageAsync(this.GetPageAsNewInstance(typeof(UnexpectedErrorPageModel)),
                    pm => ((UnexpectedErrorPageModel)pm).Init(() =>
                    {
                        var alreadyAttachedLocallyPage = this.GetPageAsNewInstance(typeof(AlreadyAttachedPageModel));
                        _mainThreadInvoker.BeginInvokeOnMainThread(() => this.PushPageAsync(alreadyAttachedLocallyPage, pageModel => ((AlreadyAttachedPageModel)pageModel).Init(_pairError), false));
                    }, otherDogId), false);
            }
        }
    }
}
