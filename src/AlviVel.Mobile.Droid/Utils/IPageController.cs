/*
 * Exposes a page's container area, whether it ignores that area, its internal child elements, and
 * calls that send appearing and disappearing.
 */
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace AlviVel.Mobile.Droid.Utils
{
    public interface IPageController
    {
        Rectangle ContainerArea { get; set; }
        bool IgnoresContainerArea { get; set; }
        ObservableCollection<Element> InternalChildren { get; }
        void SendAppearing();
        void SendDisappearing();
    }
}
