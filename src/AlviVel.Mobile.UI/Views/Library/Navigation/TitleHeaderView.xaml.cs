/*
 * A reusable Xamarin.Forms header control with bindable title, left and right views, background
 * colour, a slim flag and a top safe-area toggle. The static constructor registers each bindable
 * property once for the type. The instance properties read and write through GetValue and
 * SetValue, so XAML bindings and code share one value store. Changing AddSafeArea adds or removes
 * the top safe-area effect on the main grid, and the layout comes from the compiled XAML loaded in
 * the constructor.
 */
using System;
using AlviVel.Mobile.UI.Services.UI.SafeArea;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlviVel.Mobile.UI.Theme;

namespace AlviVel.Mobile.UI.Views.Library.Navigation
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TitleHeaderView : ContentView
    {
        public static BindableProperty TitleProperty;
        public static BindableProperty LeftViewProperty;
        public static BindableProperty RightViewProperty;
        public static BindableProperty AddSafeAreaProperty;
        public static BindableProperty NavBackgroundColorProperty;
        public static BindableProperty IsSlimHeaderProperty;

        /// <summary>
        /// These run before any instance exists, so every wrapper property below finds its field
        /// assigned. Each lambda picks the CLR property that a descriptor belongs to.
        /// </summary>
        static TitleHeaderView()
        {
            TitleProperty = Services.Helpers.BindablePropertyCreator.Create<TitleHeaderView, String>(self => self.Title);
            LeftViewProperty = Services.Helpers.BindablePropertyCreator.Create<TitleHeaderView, View>(self => self.LeftView);
            RightViewProperty = Services.Helpers.BindablePropertyCreator.Create<TitleHeaderView, View>(self => self.RightView);
            // AddSafeArea defaults to false, and SafeAreaChanged is wired here so that later
            // changes reach the grid.
            AddSafeAreaProperty = Services.Helpers.BindablePropertyCreator.Create<TitleHeaderView, Boolean>(self => self.AddSafeArea, false, propertyChanged: SafeAreaChanged);
            // Unless a binding overrides it, the header background starts as Colours.PPOrange.
            NavBackgroundColorProperty = Services.Helpers.BindablePropertyCreator.Create<TitleHeaderView, Xamarin.Forms.Color>(self => self.NavBackgroundColor, Colours.PPOrange);
            IsSlimHeaderProperty = Services.Helpers.BindablePropertyCreator.Create<TitleHeaderView, Boolean>(self => self.IsSlimHeader, false);
        }

        public string Title
        {
            get => (string) GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public View LeftView
        {
            get => (View) GetValue(LeftViewProperty);
            set => SetValue(LeftViewProperty, value);
        }

        public View RightView
        {
            get => (View) GetValue(RightViewProperty);
            set => SetValue(RightViewProperty, value);
        }

        public bool AddSafeArea
        {
            get => (bool) GetValue(AddSafeAreaProperty);
            set => SetValue(AddSafeAreaProperty, value);
        }

        /// <summary>
        /// A static callback gets only the BindableObject, so it casts that back to the view. True
        /// maps to Apply and false to Remove, always on the top edge only.
        /// </summary>
        private static void SafeAreaChanged(BindableObject bindable, bool oldAddSafeArea, bool newAddSafeArea)
        {
            var self = (TitleHeaderView) bindable;
            self.MainGrid.SafeAreaHandleEffectUsage(newAddSafeArea ? SafeAreaExtensions.EffectAction.Apply : SafeAreaExtensions.EffectAction.Remove, SafeAreaSideTypeFlags.Top, true);
        }

        public Xamarin.Forms.Color NavBackgroundColor
        {
            get => (Xamarin.Forms.Color) GetValue(NavBackgroundColorProperty);
            set => SetValue(NavBackgroundColorProperty, value);
        }

        public bool IsSlimHeader
        {
            get => (bool) GetValue(IsSlimHeaderProperty);
            set => SetValue(IsSlimHeaderProperty, value);
        }

        public TitleHeaderView()
        {
            // This must run first, because it builds MainGrid, which SafeAreaChanged relies on.
            InitializeComponent();
        }
    }
}
