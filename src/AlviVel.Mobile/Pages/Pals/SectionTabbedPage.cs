/*
 * Builds a tabbed container with the navigation bar hidden and adds one tab for
 * NavigationPageModel. CreateTab creates a fresh page for a model type and copies the model's icon
 * and title onto it; exceptions are logged, not rethrown.
 */
using AlviVel.Common.Logging;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.Pages.Pals;
using AlviVel.Mobile.PageModels;
using AlviVel.Mobile.PageModels.Pals;
using AlviVel.Mobile.Services.UI;
using System;
using Xamarin.Forms;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.Pages.Pals
{
    public class SectionTabbedPage : TabbedPage, IBasePage<SectionTabbedPageModel>
    {
        public SectionTabbedPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);

            CreateTab<NavigationPageModel>();
        }

        private void CreateTab<T>() where T : class, INavigationPageModel
        {
            try
            {
                var page = this.GetPageAsNewInstance<T>() as NavigationPage;

                // Needs both a NavigationPage and a binding context of type T; otherwise nothing
                // is copied before the add.
                if (page?.BindingContext is T pageModel)
                {
                    page.Icon = (FileImageSource)pageModel.Icon;
                    page.Title = pageModel.Title;
                }

                Children.Add(page);
            }
            catch (Exception ex)
            {
                // The logger is resolved only when creating a tab fails.
                AlviVelIoC.Resolve<ILogger>()
                            .Log(LogEntry.Error
                                    (
                                    this,
                                    LogData.Create(ex, "Problem creating bottom bar tab instance")
                                    )
                                );
            }
        }
    }
}
