/*
 * Builds a tabbed page with its navigation bar hidden and one tab, created for
 * NavigationPageModel, whose icon and title come from that tab's page model.
 */
using System;
using Xamarin.Forms;
using AlviVel.Mobile.PageModels;
using AlviVel.Mobile.IoC;
using AlviVel.Common.Logging;
using AlviVel.Xamvvm.Core;
using AlviVel.Mobile.PageModels.Pack;

namespace AlviVel.Mobile.Pages.Pack
{
    public class SectionTabbedPage : TabbedPage, IBasePage<SectionTabbedPageModel>
    {
        public SectionTabbedPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);

            CreateTab<NavigationPageModel>();
        }

        void CreateTab<T>() where T : class, INavigationPageModel
        {
            try
            {
                // The as-cast gives null for a page that is not a NavigationPage, so the check
                // below skips setting icon and title.
                var page = this.GetPageAsNewInstance<T>() as NavigationPage;
                
                if (page?.BindingContext is T vm)
                {
                    page.Icon = (FileImageSource)vm.Icon;
                    page.Title = vm.Title;
                }

                Children.Add(page);
            }
            catch (Exception ex)
            {
                // Errors are logged, not rethrown, so the tabbed page is still constructed.
                AlviVelIoC.Resolve<ILogger>().Log(LogEntry.Error(this, LogData.Create(ex, "Problem creating bottom bar tab instance")));
            }
        }
    }
}
