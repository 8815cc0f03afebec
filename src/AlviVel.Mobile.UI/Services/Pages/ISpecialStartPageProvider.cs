/*
 * Contract returning the Xamarin.Forms Page to use as a start page.
 */
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Services.Pages
{
    public interface ISpecialStartPageProvider
    {
        Page GetStartPage();
    }
}
