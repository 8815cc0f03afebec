/*
 * Sign-in page model that binds its button command to the inherited SignIn flow. The parameterless
 * constructor resolves the application state, API service and messenger from the container.
 * Derived modal page models rebind the command after this constructor runs.
 */
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.Services.API;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.Services.State;
using System.Windows.Input;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.PageModels.Auth
{
    public class SignInPageModel : AuthBasePageModel
    {
        public SignInPageModel() : this(
            AlviVelIoC.Resolve<IApplicationState>(),
            AlviVelIoC.Resolve<IAlviVelApiService>(),
            AlviVelIoC.Resolve<IMessenger>()
            ) { }

        public SignInPageModel(IApplicationState state, IAlviVelApiService service, IMessenger messenger)
            : base(state, service, messenger)
        {
            SignInButtonCommand = BaseCommand.FromTask(t => SignIn());
        }

        public ICommand SignInButtonCommand
        {
            get { return GetField<ICommand>(); }
            set { SetField(value); }
        }
    }
}
