/*
 * Base for page models whose content loads only while the pack area is shown. The constructor
 * subscribes to area-change messages. Both that handler and subclasses call LoadIfPackAreaVisible,
 * which runs the subclass's LoadPageContent through ActIfNotBusy on this instance's BypassLock.
 */
using AlviVel.Common.Locking;
using AlviVel.Common.Logging;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.UI.Services.State;
using AlviVel.Mobile.UI.Services.UI.TabTracking;
using System;
using System.Threading.Tasks;

namespace AlviVel.Mobile.UI.PageModels.Pack.Statistics
{
    public abstract class PackTabPageModel : AlviVelPageModel
    {
        protected PackTabPageModel(IMessenger messenger)
        {
            messenger.Subscribe<AreaChangedMessage>(this, HandleAreaChangedMessage);
        }

        private async void HandleAreaChangedMessage(object sender, AreaChangedMessage message)
        {
            await LoadIfPackAreaVisible(message.CurrentArea);
        }

        protected async Task LoadIfPackAreaVisible(HomeTabArea area)
        {
            // Any area other than Pack is ignored, so moving to another area triggers no load.
            if (area == HomeTabArea.Pack)
            {
                await _bypassLock.ActIfNotBusy(LoadPageContent);
            }
        }

        public abstract Task LoadPageContent();
        /// <summary>
        /// There is one lock per instance, shared by loads started from messages and loads started
        /// by subclasses.
        /// </summary>
        private BypassLock _bypassLock = new BypassLock();
    }
}
