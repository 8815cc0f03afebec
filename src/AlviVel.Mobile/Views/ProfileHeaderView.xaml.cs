/*
 * A header view with left and right slots, filled from the bindable LeftView and RightView
 * properties, and a flag that toggles top safe-area handling on its grid. Each property-changed
 * callback writes the new value into an element named in the XAML (LeftContentView,
 * RightContentView or MainGrid). Those elements are set up by InitializeComponent in the
 * constructor.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlviVel.Mobile.Services.SafeArea;
using System.Runtime.CompilerServices;

namespace AlviVel.Mobile.Views
{
    public partial class ProfileHeaderView : ContentView
    {
        public static readonly BindableProperty LeftViewProperty =
            BindableProperty.Create("LeftView", typeof(View), typeof(ProfileHeaderView), null, BindingMode.OneWay, null, (bindable, oldValue, newValue) => OnLeftViewChanged(bindable, oldValue, newValue));

        public static readonly BindableProperty RightViewProperty =
            BindableProperty.Create("RightView", typeof(View), typeof(ProfileHeaderView), null, BindingMode.OneWay, null, (bindable, oldValue, newValue) => OnRightViewChanged(bindable, oldValue, newValue));

        public static readonly BindableProperty AddSafeAreaProperty =
            BindableProperty.Create("AddSafeArea", typeof(bool), typeof(ProfileHeaderView), false, BindingMode.OneWay, null, (bindable, oldValue, newValue) => OnAddSafeAreaChanged(bindable, oldValue, newValue));

        public ProfileHeaderView()
        {
            InitializeComponent();

            HorizontalOptions = LayoutOptions.FillAndExpand;
        }

        public View LeftView
        {
            get
            {
                return (View)GetValue(LeftViewProperty);
            }
            set {
                SetValue(LeftViewProperty, value);
            }
        }

        static void OnLeftViewChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var _this = bindable as ProfileHeaderView;
            // The content is replaced only when the new value is a View, so setting LeftView to
            // null leaves the previous content on screen.
            if (newValue is View view)
                _this.LeftContentView.Content = view;
        }


        public View RightView
        {
            get
            {
                return (View)GetValue(RightViewProperty);
            }
            set
            {
                SetValue(RightViewProperty, value);
            }
        }

        static void OnRightViewChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var _this = bindable as ProfileHeaderView;
            // As with the left slot, a null value is ignored and the old right content stays
            // visible.
            if (newValue is View view)
                _this.RightContentView.Content = view;
        }


        public bool AddSafeArea
        {
            get
            {
                return (bool)GetValue(AddSafeAreaProperty);
            }
            set
            {
                SetValue(AddSafeAreaProperty, value);
            }
        }

        /// <summary>
        /// The callback runs only when the value actually changes. Because the default is false,
        /// nothing happens until AddSafeArea first becomes true.
        /// </summary>
        static void OnAddSafeAreaChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // The pattern checks skip the call unless the value is a bool and the bindable is this
            // view. True applies the top safe-area effect and false removes it.
            if (newValue is bool value
                    && bindable is ProfileHeaderView _this)
                _this.MainGrid.SafeAreaHandleEffectUsage(value ? SafeAreaExtensions.EffectAction.Apply : SafeAreaExtensions.EffectAction.Remove, SafeAreaSideTypeFlags.Top, true);
        }
    }
}
