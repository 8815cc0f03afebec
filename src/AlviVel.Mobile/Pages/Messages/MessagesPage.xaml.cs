/*
 * Holds the messages page, built from compiled XAML, and a tabbed page that builds its tabs from
 * navigation page models. Each tab is a new page instance; if it is a NavigationPage bound to the
 * requested model type, the model supplies its icon and title. A failure while building a tab is
 * logged, not rethrown, so the tabbed page is still constructed.
 */
using AlviVel.Common.Logging;
using AlviVel.Mobile.Controls;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.PageModels.Messages;
using AlviVel.Mobile.Theme;
using AlviVel.Mobile.Views;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.Pages.Messages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MessagesPage : AlviVelBasePage<MessagesPageModel>
    {
        public MessagesPage()
        {
            InitializeComponent();
        }
    }

    public class SectionTabbedPage : TabbedPage, IBasePage<SectionTabbedPageModel>
    {
        public SectionTabbedPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);

            CreateTab<NavigationPageModel>();
        }

        private void CreateTab<T>() where T : class, PageModels.INavigationPageModel
        {
            try
            {
                var instance = this.GetPageAsNewInstance<T>();

                var navigationPage = instance as NavigationPage;
                var navigationModel = navigationPage?.BindingContext as T;
                if (navigationModel != null)
                {
                    // The cast needs the model's Icon to be a FileImageSource, or it throws and is
                    // logged below.
                    navigationPage.Icon = (FileImageSource)navigationModel.Icon;
                    navigationPage.Title = navigationModel.Title;
                }

                Children.Add(navigationPage);
            }
            catch (Exception ex)
            {
                AlviVelIoC.Resolve<ILogger>().Log(LogEntry.Error(this, LogData.Create(ex, "Problem creating bottom bar tab instance")));
            }
        }
    }
}
