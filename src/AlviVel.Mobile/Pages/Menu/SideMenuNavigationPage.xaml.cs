/*
 * A master-detail page serving as the view for two page models, with the menu shown beside content
 * in landscape and no navigation bar.
 */
using AlviVel.Mobile.Controls;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.PageModels.Menu;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.Theme;
using Xamarin.Forms;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.Pages.Menu
{
    public class SideMenuNavigationPage : MasterDetailPage,
        IBasePage<SideMenuDogLoadingNavigationPageModel>,
        IBasePage<SideMenuNavigationPageModel>
    {
        /// <summary>
        /// Parameterless construction pulls the messenger from the container.
        /// </summary>
        public SideMenuNavigationPage() : this(AlviVelIoC.Resolve<IMessenger>())
        {
        }

        public SideMenuNavigationPage(IMessenger messenger)
        {
            // Shows master and detail side by side only in landscape.
            MasterBehavior = MasterBehavior.SplitOnLandscape;
            NavigationPage.SetHasNavigationBar(this, false);
        }
    }
}
