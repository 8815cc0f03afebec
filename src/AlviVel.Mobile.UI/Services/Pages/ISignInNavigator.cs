/*
 * Contract with one async call that navigates to the signed-in page.
 */
using System.Threading.Tasks;

namespace AlviVel.Mobile.UI.Services.Pages
{
    public interface ISignInNavigator
    {
        Task NavigateToSignedInPage();
    }
}
