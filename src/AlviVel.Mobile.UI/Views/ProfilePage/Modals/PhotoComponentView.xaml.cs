/*
 * Keeps track of the page hosting this view: when the parent is itself a PhotoComponentView, it
 * hooks the page's Appearing and Disappearing events and stores the page, then detaches both
 * handlers on Disappearing.
 */
using System;
using AlviVel.Mobile.UI.Views.Library.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.ProfilePage.Modals
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhotoComponentView : ProfileComponentContentBaseView
    {
        private ComponentPage _page;
        
        public PhotoComponentView()
        {
            InitializeComponent();
        }
        
        protected override void OnPageChange(BindableObject parentObject, ComponentPage page)
        {
            base.OnPageChange(parentObject, page);

            if (parentObject is PhotoComponentView)
            {
                page.Appearing += PageAppearing;
                page.Disappearing += PageDisappearing;

                _page = page;
            }
        }

        private void PageAppearing(object sender, EventArgs e)
        {
        }

        private void PageDisappearing(object sender, EventArgs e)
        {
            // Uses the stored _page, which was set in the same step as the subscription, so it is
            // non-null whenever this handler runs.
            _page.Appearing -= PageAppearing;
            _page.Disappearing -= PageDisappearing;
        }
    }
}
