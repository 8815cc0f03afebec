/*
 * Hosts a BadgeAlbumInProgressView inside a list cell and forwards the cell's appearing event and
 * its ParentContext to the inner view.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.Views.Badges
{
    public partial class BadgeAlbumInProgressViewCell : ViewCell
    {
        public static readonly BindableProperty ParentContextProperty =
            BindableProperty.Create("ParentContext", typeof(object), typeof(BadgeAlbumInProgressViewCell),
                propertyChanged: OnParentContextPropertyChanged);

        public BadgeAlbumInProgressViewCell()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Forwarding appearance makes the inner view reload its animation whenever the cell
            // shows.
            BadgeAlbumInProgressView.OnAppearing();
        }

        /// <summary>
        ///     Needed to work with the DataTemplateSelector
        /// </summary>
        public object ParentContext
        {
            get => GetValue(ParentContextProperty);
            set => SetValue(ParentContextProperty, value);
        }

        private static void OnParentContextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Non-null changes are copied to the inner view, whose tap handler and appearing logic
            // need the album page model; null is not forwarded, so the view keeps its previous
            // context.
            if (newValue != oldValue && newValue != null)
            {
                ((BadgeAlbumInProgressViewCell)bindable).ParentContext = newValue;
                ((BadgeAlbumInProgressViewCell)bindable).BadgeAlbumInProgressView.ParentContext = newValue;
            }
        }
    }
}
