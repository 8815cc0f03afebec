using AlviVel.Mobile.Droid.Effects;
using AlviVel.Mobile.Droid.Renderers;
using AlviVel.Mobile.Droid.Renderers.VirtualisedCarouselView;
using AlviVel.Mobile.UI.Controls;
using AlviVel.Mobile.UI.Effects;
using AlviVel.Mobile.UI.Pages;
using AlviVel.Mobile.UI.Views;
using AlviVel.Mobile.UI.Views.Location.Maps;
using Xamarin.Forms;

[assembly: ResolutionGroupName(EffectsResolutionGroup.UriHostNameType)]
[assembly: ExportEffect(typeof(DroidAutofillEffect), "AutofillEffect")]
[assembly: ExportEffect(typeof(DroidCustomStatusBarColorEffect), nameof(CustomStatusBarColorEffect))]
[assembly: ExportEffect(typeof(DroidNonClickableListViewEffect), nameof(NonClickableListViewEffect))]

[assembly: ExportRenderer(typeof(ActivityGoalView), typeof(ActivityGoalViewRenderer))]
[assembly: ExportRenderer(typeof(NavigationPage), typeof(AnimationNavigationRenderer))]
[assembly: ExportRenderer(typeof(CarouselScrollView), typeof(CarouselScrollViewRenderer))]
[assembly: ExportRenderer(typeof(CustomButton), typeof(CustomButtonRenderer))]
[assembly: ExportRenderer(typeof(CustomDatePicker), typeof(CustomDatePickerRenderer))]
[assembly: ExportRenderer(typeof(CustomPicker), typeof(CustomPickerRenderer))]
[assembly: ExportRenderer(typeof(CustomSearchBar), typeof(CustomSearchBarRenderer))]
[assembly: ExportRenderer(typeof(DogLocationMap), typeof(DogLocationMapRenderer))]
[assembly: ExportRenderer(typeof(GradientBoxView), typeof(GradientBoxViewRenderer))]
[assembly: ExportRenderer(typeof(HomePage), typeof(HomePageRenderer))]
[assembly: ExportRenderer(typeof(OxyPlotView), typeof(OxyPlotViewRenderer))]
[assembly: ExportRenderer(typeof(StackedFlyoutPage), typeof(StackedFlyoutPageRenderer))]
[assembly: ExportRenderer(typeof(TintImage), typeof(TintImageRenderer))]
[assembly: ExportRenderer(typeof(ToggleButton), typeof(ToggleButtonRenderer))]
[assembly: ExportRenderer(typeof(AlviVel.Mobile.UI.Controls.VirtualisedCarouselView), typeof(CarouselViewRenderer))]
