/*
 * A page header bar whose appearance is driven by six bindable properties. Each property's change
 * callback pushes the new value onto elements named in the XAML: the title label, the left and
 * right content holders, the main grid and the bar box. The constructor sets the background color
 * and the slim flag. OnParentSet then re-runs those two callbacks with the current values, so
 * colors and row height are applied even when a value never changed. Every callback ignores values
 * of the wrong type, so null never clears anything already shown.
 */
using AlviVel.Mobile.Services.SafeArea;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TitleHeaderView : ContentView
	{
        public TitleHeaderView()
        {
            // Must run before the property assignments below, because their callbacks write to
            // named elements that only exist after this call.
            InitializeComponent();

            HorizontalOptions = LayoutOptions.FillAndExpand;

            NavBackgroundColor = Theme.Brand.DarkOrange;
            // False equals the property's default, so this assignment raises no change callback;
            // the row height is first applied by the replay in OnParentSet.
            IsSlimHeader = false;
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();

            // Calling the static callbacks directly skips the equality check that SetValue
            // performs, so colors and height are reapplied whenever the parent changes.
            OnNavBackgroundColorChanged(this, null, NavBackgroundColor);
            OnIsSlimHeaderChanged(this, null, IsSlimHeader);
        }

        #region Title

        public static readonly BindableProperty TitleProperty =
           BindableProperty.Create(
               propertyName: "Title",
               returnType: typeof(string),
               declaringType: typeof(TitleHeaderView),
               defaultValue: null,
               defaultBindingMode: BindingMode.OneWay,
               propertyChanged: OnTitleChanged
           );

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        static void OnTitleChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Null or a non-string value returns here, so setting Title to null leaves the
            // previous text on the label.
            if (!(newValue is string titleValue)) return;

            ((TitleHeaderView)bindable).TitleLabel.Text = titleValue;
        }

        #endregion

        #region LeftView

        public static readonly BindableProperty LeftViewProperty =
           BindableProperty.Create(
               propertyName: "LeftView",
               returnType: typeof(View),
               declaringType: typeof(TitleHeaderView),
               defaultValue: null,
               defaultBindingMode: BindingMode.OneWay,
               propertyChanged: OnLeftViewChanged
           );

        public View LeftView
        {
            get { return (View)GetValue(LeftViewProperty); }
            set { SetValue(LeftViewProperty, value); }
        }

        static void OnLeftViewChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // The left holder is only ever made visible here, never hidden, so setting LeftView to
            // null keeps the old content on screen.
            if (!(newValue is View leftViewValue)) return;

            var titleHeaderView = (TitleHeaderView)bindable;
            titleHeaderView.LeftContentView.IsVisible = true;
            titleHeaderView.LeftContentView.Content = leftViewValue;
        }

        #endregion

        #region RightView

        public static readonly BindableProperty RightViewProperty =
           BindableProperty.Create(
               propertyName: "RightView",
               returnType: typeof(View),
               declaringType: typeof(TitleHeaderView),
               defaultValue: null,
               defaultBindingMode: BindingMode.OneWay,
               propertyChanged: OnRightViewChanged
           );

        public View RightView
        {
            get { return (View)GetValue(RightViewProperty); }
            set { SetValue(RightViewProperty, value); }
        }

        static void OnRightViewChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Same rule as the left side: null leaves the current right content visible.
            if (!(newValue is View rightViewValue)) return;

            var titleHeaderView = (TitleHeaderView)bindable;
            titleHeaderView.RightContentView.IsVisible = true;
            titleHeaderView.RightContentView.Content = rightViewValue;
        }

        #endregion

        #region AddSafeArea

        public static readonly BindableProperty AddSafeAreaProperty =
           BindableProperty.Create(
               propertyName: "AddSafeArea",
               returnType: typeof(bool),
               declaringType: typeof(TitleHeaderView),
               defaultValue: false,
               defaultBindingMode: BindingMode.OneWay,
               propertyChanged: OnAddSafeAreaChanged
           );

        public bool AddSafeArea
        {
            get { return (bool)GetValue(AddSafeAreaProperty); }
            set { SetValue(AddSafeAreaProperty, value); }
        }

        static void OnAddSafeAreaChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Both type checks return silently, so a wrongly typed value or owner is ignored
            // rather than thrown on.
            if (!(newValue is bool effectValue)) return;
            if (!(bindable is TitleHeaderView titleHeaderView)) return;

            // False maps to Remove, so turning the property off takes the top safe-area handling
            // back off the grid instead of leaving it in place.
            var effectEnableValue = effectValue ? SafeAreaExtensions.EffectAction.Apply : SafeAreaExtensions.EffectAction.Remove;
            titleHeaderView.MainGrid.SafeAreaHandleEffectUsage(effectEnableValue, SafeAreaSideTypeFlags.Top, true);
        }

        #endregion

        #region NavBackgroundColor

        /// <summary>
        /// In TwoWay mode, values set on the view, such as the color assigned in the constructor,
        /// can flow back to a bound source.
        /// </summary>
        public static readonly BindableProperty NavBackgroundColorProperty =
           BindableProperty.Create(
               propertyName: "NavBackgroundColor",
               returnType: typeof(Color),
               declaringType: typeof(TitleHeaderView),
               defaultValue: null,
               defaultBindingMode: BindingMode.TwoWay,
               propertyChanged: OnNavBackgroundColorChanged
           );

        public Color NavBackgroundColor
        {
            get { return (Color)GetValue(NavBackgroundColorProperty); }
            set { SetValue(NavBackgroundColorProperty, value); }
        }

        static void OnNavBackgroundColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (!(newValue is Color barColor)) return;
            if (!(bindable is TitleHeaderView titleHeaderView)) return;

            // The view and the bar box both receive the color, so the area behind the bar and the
            // bar itself always match.
            titleHeaderView.BackgroundColor = barColor;
            titleHeaderView.NavBarBoxView.BackgroundColor = barColor;
        }

        #endregion

        #region IsSlimHeader

        public static readonly BindableProperty IsSlimHeaderProperty =
           BindableProperty.Create(
               propertyName: "IsSlimHeader",
               returnType: typeof(bool),
               declaringType: typeof(TitleHeaderView),
               defaultValue: false,
               defaultBindingMode: BindingMode.TwoWay,
               propertyChanged: OnIsSlimHeaderChanged
           );

        public bool IsSlimHeader
        {
            get { return (bool)GetValue(IsSlimHeaderProperty); }
            set { SetValue(IsSlimHeaderProperty, value); }
        }

        /// <summary>
        /// Called by the property system on a real change and by OnParentSet with the current
        /// value.
        /// </summary>
        static void OnIsSlimHeaderChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // True selects the slim height and false the normal one.
            if (!(newValue is bool isSlim)) return;
            if (!(bindable is TitleHeaderView titleHeaderView)) return;

            // Only row 0 of MainGrid changes height; a true value picks the slim theme height and
            // false the normal one, and the grid must already have at least one row definition.
            titleHeaderView.MainGrid.RowDefinitions[0].Height = isSlim ? Theme.Brand.SlimNavBarHeight : Theme.Brand.NavBarHeight;
        }

        #endregion
    }
}
