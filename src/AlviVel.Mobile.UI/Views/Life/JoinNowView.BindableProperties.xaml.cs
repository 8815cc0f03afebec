/*
 * Gives the partial JoinNowView a static bindable property field for its BottomPanelColor member,
 * built by a helper.
 */
using Xamarin.Forms.Xaml;
using Xamarin.Forms;
using AlviVel.Mobile.UI.Services.Helpers;

namespace AlviVel.Mobile.UI.Views.Life
{
    public partial class JoinNowView : ContentView
    {
        /// <summary>
        /// The helper gets the property as a lambda that reads BottomPanelColor from a JoinNowView
        /// instance.
        /// </summary>
        public static readonly BindableProperty BottomPanelColorProperty = BindablePropertyCreator.Create
            (
                (JoinNowView self) => self.BottomPanelColor
            );
    }
}
