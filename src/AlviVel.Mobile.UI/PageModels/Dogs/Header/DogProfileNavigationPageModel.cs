/*
 * Raises a static Disappearing event after the base handling, letting any subscriber react without
 * holding this page model.
 */
using AlviVel.Mobile.UI.PageModels.Dogs.Location;
using System;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Header
{
    public class DogProfileNavigationPageModel : NavigationPageModel
    {
        public static event EventHandler Disappearing;
        
        public override void OnDisappearing()
        {
            base.OnDisappearing();
            Disappearing?.Invoke(this, null);
        }
    }
}
