using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace AlviVel.Xamvvm.Forms.Extensions
{
    public static class PageTreeExtensions
    {
        /// <summary>
        /// The page the user sees inside this one: down through flyout details, current tabs and
        /// the tops of navigation stacks.
        /// </summary>
        public static Page GetVisiblePage(this Page page)
        {
            switch (page)
            {
                case FlyoutPage flyoutPage when flyoutPage.Detail != null:
                    return flyoutPage.Detail.GetVisiblePage();
                case NavigationPage navigationPage when navigationPage.CurrentPage != null:
                    return navigationPage.CurrentPage.GetVisiblePage();
                case TabbedPage tabbedPage when tabbedPage.CurrentPage != null:
                    return tabbedPage.CurrentPage.GetVisiblePage();
                case CarouselPage carouselPage when carouselPage.CurrentPage != null:
                    return carouselPage.CurrentPage.GetVisiblePage();
                default:
                    return page;
            }
        }

        /// <summary>
        /// This page and every page it holds (flyout and detail, tabs, navigation stack), each
        /// page before the pages inside it.
        /// </summary>
        public static IEnumerable<Page> GetPageTree(this Page page)
        {
            if (page == null)
                yield break;

            yield return page;

            IEnumerable<Page> children;
            switch (page)
            {
                case FlyoutPage flyoutPage:
                    children = new[] { flyoutPage.Flyout, flyoutPage.Detail };
                    break;
                case NavigationPage navigationPage:
                    children = navigationPage.Navigation.NavigationStack;
                    break;
                case TabbedPage tabbedPage:
                    children = tabbedPage.Children;
                    break;
                case CarouselPage carouselPage:
                    children = carouselPage.Children;
                    break;
                default:
                    children = Enumerable.Empty<Page>();
                    break;
            }

            foreach (var child in children.ToList())
            {
                foreach (var descendant in child.GetPageTree())
                    yield return descendant;
            }
        }

        /// <summary>
        /// The nearest navigation page holding this page, or the page itself when it is one.
        /// </summary>
        public static NavigationPage GetNavigationPage(this Page page)
        {
            Element element = page;
            while (element != null && !(element is NavigationPage))
                element = element.Parent;

            return element as NavigationPage;
        }
    }
}
