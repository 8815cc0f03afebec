/*
 * Turns one remote message DTO into a Xamarin.Forms page in two stages. The view model provider
 * builds and validates a view model from the DTO. The page provider then builds the page from that
 * view model. The Maybe result carries the case where the first stage yields no view model.
 */
using AlviVel.Common.RemoteMessaging;
using AlviVel.Common.RemoteMessaging.Data;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Typing;
using AlviVel.Mobile.UI.Services.UI.Mvvm;
using AlviVel.Maybe;
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Services.RemoteMessage
{

    public class RemoteMessageToPageConverter : IRemoteMessageToPageConverter
    {
        private readonly IRemoteMessageViewModelProvider _remoteMessageViewModelProvider;
        private readonly IPageProvider _pageProvider;

        public RemoteMessageToPageConverter(IRemoteMessageViewModelProvider remoteMessageViewModelProvider, IPageProvider pageProvider)
        {
            _remoteMessageViewModelProvider = remoteMessageViewModelProvider;
            _pageProvider = pageProvider;
        }

        public async Task<Maybe<Page>> Convert(RemoteMessageDto remoteMessageDto)
        {
            // Select on the Maybe result hands the view model to the page provider.
            return await _remoteMessageViewModelProvider.Provide(remoteMessageDto).Select(_pageProvider.ProvidePage);
        }
    }
}
