/*
 * Builds the home screen as a bottom-bar tab page without a navigation bar, with tabs for the dog,
 * messages, pals and pack section page models in that order. Each tab page comes from the Xamvvm
 * factory, and its icon and title are copied from its page model.
 */
using System;
using AlviVel.Common.Logging;
using AlviVel.Mobile.Controls;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.PageModels;
using AlviVel.Mobile.PageModels.Dogs;
using AlviVel.Mobile.PageModels.Messages;
using AlviVel.Mobile.PageModels.Pack;
using Xamarin.Forms;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.Pages
{
    public class HomePage : BottomBarPage, IBasePage<HomePageModel>
    {

        public HomePage()
        {
            NavigationPage.SetHasNavigationBar(this, false);

#pragma warning disable CS0618 // Type or member is obsolete
            CreateTab<DogSplitViewPageModel>();
            CreateTab<PageModels.Messages.SectionTabbedPageModel>();
            CreateTab<PageModels.Pals.SectionTabbedPageModel>();
            CreateTab<PageModels.Pack.SectionTabbedPageModel>();
#pragma warning restore CS0618 // Type or member is obsolete
        }

        void CreateTab<T>() where T : class, INavigationPageModel
        {
            try
            {
                var tabPage = this.GetPageAsNewInstance<T>() as Page;
                var tabPageModel = tabPage?.BindingContext as T;
                // If the page or its BindingContext is not a T, the page is still added but keeps
                // its own icon and title.
                if (tabPageModel != null)
                {
                    tabPage.Icon = (FileImageSource)tabPageModel.Icon;
                    tabPage.Title = tabPageModel.Title;
                }

                Children.Add(tabPage);
            }
            catch (Exception ex)
            {
                // A failure is logged and only that tab is skipped.
                AlviVelIoC.Resolve<ILogger>().Log(LogEntry.Error(this, LogData.Create(ex, "Problem creating bottom bar tab instance")));
            }
        }

    }
}
