/*
 * Code-behind for a page whose model type is PalsPageModel; lifecycle, busy-overlay and
 * back-button handling come from the shared base page.
 */
using AlviVel.Mobile.Controls;
using AlviVel.Mobile.Effects;
using AlviVel.Mobile.Extensions;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.PageModels.Pals;
using AlviVel.Mobile.Resources;
using AlviVel.Mobile.Services.UI;
using AlviVel.Mobile.Theme;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.Pages.Pals
{
    public partial class PalsPage : AlviVelBasePage<PalsPageModel>
    {
        public PalsPage()
        {
            // Builds the layout declared in the page's XAML.
            InitializeComponent();
        }
    }

}
