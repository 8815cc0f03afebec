/*
 * Hands out a delegate that, when called, resolves the notification dialog service and shows the
 * sign-in modal, returning whatever credentials the modal yields. The caller decides when and
 * whether to call it.
 */
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.PageModels.Auth;
using AlviVel.Mobile.Services.UI;
using AlviVel.Sdk;
using System;
using System.Threading.Tasks;

namespace AlviVel.Mobile.Services.Auth
{
    public class RefreshTokenReauthService
    {
        public static Func<Task<UserCredentials>> ReauthenticateUserAsFunction()
        {
            return ReauthenticateUser;
        }

        private static async Task<UserCredentials> ReauthenticateUser()
        {
            var result = await AlviVelIoC.Resolve<NotificationDialogService>()
                .ShowModalForResult<SignInModalNavigationPageModel, UserCredentials>();

            return result;
        }
    }
}
