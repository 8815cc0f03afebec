/*
 * Marks the summary view model valid once the user scrolls the nearest enclosing ScrollView to its
 * bottom. On being parented, the view subscribes once to that ancestor's Scrolled event; the
 * handler sets IsValid at the bottom and then unsubscribes.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlviVel.Mobile.UI.ViewModels.Insurance.Component;
using AlviVel.Mobile.UI.Views.ProfilePage.Modals;
using AlviVel.Mobile.UI.Utilities;
using AlviVel.Maybe;

namespace AlviVel.Mobile.UI.Views.Insurance.ComponentViews {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SummaryComponentView : InsuranceComponentContentBaseView
    {
        private ScrollView? _parentScrollView;

        public SummaryComponentView() {
            InitializeComponent();
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();

            Maybe<ScrollView> ancestor = AncestorFinder.GetFirstAncestorOfType<ScrollView>(this);
            // The guard keeps re-parenting from adding a second handler; with no ScrollView
            // ancestor, nothing subscribes.
            if (_parentScrollView == null) {
                MaybeSideEffects.Do(ancestor, (scrollViewParent) => {
                    _parentScrollView = scrollViewParent!;
                    _parentScrollView.Scrolled += OnScrolled;
                });
            }
        }
        private void OnScrolled(object sender, ScrolledEventArgs e)
        {
            ScrollView scroll = (ScrollView)sender;
            double innerSize = scroll.ContentSize.Height;
            // If the content is shorter than the viewport this is negative, so the first scroll
            // event counts as the bottom.
            double outerSize = innerSize - scroll.Height;

            // The offset is rounded up and the extent truncated to whole units before comparing.
            // For example, content 1500 high in a 600 view gives 900, so ScrollY 899.6 or 900.4
            // counts as the bottom.
            if ((int)Math.Ceiling(e.ScrollY) >= (int)outerSize) {
                ((SummaryViewModel)BindingContext).IsValid = true;
                // Detaching means IsValid is set once and later scrolling is ignored.
                _parentScrollView.Scrolled -= OnScrolled;
            }
        }
    }
}
