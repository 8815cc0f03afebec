/*
 * Sends the signed-in user to the page for model type T by having the Xamvvm factory make it the
 * new root, passing true.
 */
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.Services.Pages
{
    public class SignInNavigator<T> : ISignInNavigator where T : class, IBasePageModel
    {
        public async System.Threading.Tasks.Task NavigateToSignedInPage()
        {
            await XamvvmCore.CurrentFactory.SetNewRootAndResetAsync<T>(true);
        }
    }
}
