/*
 * A content view for a carousel of showcase slides. It exposes bindable properties for the items,
 * the selected index, image and row sizing and text alignment. The left and right arrow commands
 * move the selected index within the item bounds. The tap command opens the link of the slide at
 * the current index through the injected URL service. The setter of the selected index also
 * announces the first-page and last-page flags, so arrow visibility or enabled state bound to them
 * stays in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using PanCardView;
using AlviVel.Mobile.DependencyInjection;
using AlviVel.Mobile.UI.Services.Helpers;
using AlviVel.Mobile.UI.Services.UI.OpenUrl;
using AlviVel.Xamvvm.Core;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Library
{
    public partial class ShowcaseCarouselView : ContentView
    {
        /// <summary>
        /// Chooses which way ChangeSlide moves the selected index.
        /// </summary>
        enum ArrowDirection
        {
            Left,
            Right
        }

        private readonly IOpenUrlService _openUrlService;

        /// <summary>
        /// Builds the commands and sets the starting index. The parameterless constructor chains
        /// here before loading XAML, so the commands already exist when bindings first read them.
        /// </summary>
        public ShowcaseCarouselView(IOpenUrlService openUrlService)
        {
            _openUrlService = openUrlService;
            OnCarouselItemTapped = new BaseCommand(t => CarouselItemTapped());
            TappedLeftCommand = new BaseCommand(t => ChangeSlide(ArrowDirection.Left));
            TappedRightCommand = new BaseCommand(t => ChangeSlide(ArrowDirection.Right));
            // Starts on the first slide, which also raises the OnFirstPage and OnLastPage
            // notifications.
            SelectedPageIndex = 0;
        }
        
        /// <summary>
        /// Resolves the URL service from the static provider, so the view can be created from XAML
        /// without arguments.
        /// </summary>
        public ShowcaseCarouselView() : this(StaticServiceProvider.GetRequiredService<IOpenUrlService>())
        {
            InitializeComponent();
        }

        /// <summary>
        /// Does nothing unless there are items and the index is not negative. ElementAtOrDefault
        /// yields null past the end, and the null-conditional check then skips opening.
        /// </summary>
        private async Task CarouselItemTapped()
        {
            if (CarouselItems.Any() && SelectedPageIndex >= 0)
            {
                var targetSlide = CarouselItems.ElementAtOrDefault(SelectedPageIndex);
                
                // A slide opens only when its NavigationLink has a value, and that value is parsed
                // as a Uri.
                if (targetSlide?.NavigationLink.HasValue ?? false)
                {
                    var navigationLink = targetSlide.NavigationLink.Value;
                    await _openUrlService.OpenOnDevice(new Uri(navigationLink));
                }
            }
        }

        /// <summary>
        /// Steps the index by one but stops at the ends. With three items at index 2, OnLastPage is
        /// true, so Right leaves the index at 2.
        /// </summary>
        private void ChangeSlide(ArrowDirection arrowDirection)
        {
            switch (arrowDirection)
            {
                case ArrowDirection.Left:
                    if (!OnFirstPage)
                    {
                        SelectedPageIndex--;
                    }

                    break;
                
                case ArrowDirection.Right:
                    if (!OnLastPage)
                    {
                        SelectedPageIndex++;
                    }

                    break;
            }
        }

        public static readonly BindableProperty CarouselItemsProperty =
            BindablePropertyCreator.Create<ShowcaseCarouselView, IEnumerable<CarouselItem>>(p => p.CarouselItems);

        public IEnumerable<CarouselItem> CarouselItems
        {
            get => (IEnumerable<CarouselItem>) GetValue(CarouselItemsProperty);
            set => SetValue(CarouselItemsProperty, value);
        }

        public static readonly BindableProperty SelectedPageIndexProperty =
            BindablePropertyCreator.Create<ShowcaseCarouselView, int>(p => p.SelectedPageIndex);

        /// <summary>
        /// The extra notifications are raised in this CLR setter, so they go with assignments made
        /// through this property, such as those from the arrow commands.
        /// </summary>
        public int SelectedPageIndex
        {
            get => (int) GetValue(SelectedPageIndexProperty);
            set
            {
                SetValue(SelectedPageIndexProperty, value);
                OnPropertyChanged(nameof(OnFirstPage));
                OnPropertyChanged(nameof(OnLastPage));
            }
        }

        public static readonly BindableProperty ImageHeightRequestProperty =
            BindablePropertyCreator.Create<ShowcaseCarouselView, double>(p => p.ImageHeightRequest);

        public double ImageHeightRequest
        {
            get => (double) GetValue(ImageHeightRequestProperty);
            set => SetValue(ImageHeightRequestProperty, value);
        }

        public static readonly BindableProperty GridFirstRowHeightProperty =
            BindablePropertyCreator.Create<ShowcaseCarouselView, double>(p => p.GridFirstRowHeight);

        public double GridFirstRowHeight
        {
            get => (double) GetValue(GridFirstRowHeightProperty);
            set => SetValue(GridFirstRowHeightProperty, value);
        }
        
        public ICommand TappedLeftCommand { get; set; }
        public ICommand TappedRightCommand { get; set; }
        
        public ICommand OnCarouselItemTapped { get; set; }
        
        /// <summary>
        /// Enumerates CarouselItems on each read, and gives 0 when the items are null.
        /// </summary>
        public int PageCount => CarouselItems?.Count() ?? 0;
        /// <summary>
        /// Compares against the last valid index: with four items, this is true at index 3.
        /// </summary>
        public bool OnLastPage => SelectedPageIndex == PageCount - 1;
        public bool OnFirstPage => SelectedPageIndex == 0;

        /// <summary>
        /// Text alignment defaults to centred when it is not set.
        /// </summary>
        public static readonly BindableProperty ContentHorizontalTextAlignmentProperty =
            BindablePropertyCreator.Create<ShowcaseCarouselView, TextAlignment>(p => p.ContentHorizontalTextAlignment, TextAlignment.Center);

        public TextAlignment ContentHorizontalTextAlignment
        {
            get => (TextAlignment) GetValue(ContentHorizontalTextAlignmentProperty);
            set => SetValue(ContentHorizontalTextAlignmentProperty, value);
        }
    }
}
