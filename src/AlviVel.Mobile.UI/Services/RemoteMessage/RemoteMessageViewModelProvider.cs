/*
 * Builds a ready view model for a remote message. It deserialises the DTO's data into a value
 * tagged with its runtime type. It then resolves RemoteMessageViewModel<T> for that type from the
 * service provider, initialises it with the value and asks it whether it is valid. The order
 * matters: IsValid is checked only after initialisation, so validation can depend on the data.
 */
using AlviVel.Common.RemoteMessaging;
using AlviVel.Common.RemoteMessaging.Data;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Typing;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using AlviVel.Maybe;
using System;

namespace AlviVel.Mobile.UI.Services.RemoteMessage
{
    public class RemoteMessageViewModelProvider : IRemoteMessageViewModelProvider
    {
        private ITypedObjectDeserialiser _typedObjectDeserialiser;
        private IServiceProvider _serviceProvider;

        public RemoteMessageViewModelProvider(ITypedObjectDeserialiser typedObjectDeserialiser, IServiceProvider serviceProvider)
        {
            _typedObjectDeserialiser = typedObjectDeserialiser;
            _serviceProvider = serviceProvider;
        }

        public async Task<Maybe<RemoteMessageViewModel>> Provide(RemoteMessageDto dto)
        {
            var viewModel = await _typedObjectDeserialiser.TryDeserialise(dto.Data).Select(ProvideViewModel);

            return (Maybe<RemoteMessageViewModel>)viewModel;
        }

        public async Task<Maybe<RemoteMessageViewModel>> ProvideViewModel(RuntimeTypedObject data)
        {
            // The closed generic type comes from the deserialised data's own type. For example,
            // data of type X resolves RemoteMessageViewModel<X>, so the later cast to X inside
            // InitialiseUntyped matches. GetRequiredService throws if no such view model is
            // registered.
            var viewModelType = typeof(RemoteMessageViewModel<>).MakeGenericType(data.Type);
            var viewModel = (RemoteMessageViewModel)_serviceProvider.GetRequiredService(viewModelType);

            await viewModel.InitialiseUntyped((RemoteMessageData)data.Value);

            var isValid = await viewModel.IsValid();

            // A view model that fails validation is discarded, and the caller gets Nothing rather
            // than the view model.
            return isValid ? viewModel.ToMaybe() : Maybe<RemoteMessageViewModel>.Nothing;
        }

    }
}
