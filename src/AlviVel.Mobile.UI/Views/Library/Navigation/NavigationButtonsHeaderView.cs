/*
 * Places two NavigationButtonView instances in one 25-unit-high grid cell, one at the start edge
 * and one at the end. The header has no logic of its own. Each bindable property is bound, with
 * this view as source, onto the matching button's type, tap command, visibility or enabled state,
 * so a page binds only to the header and the values pass through. By default the left button is a
 * visible Back button and the right is a visible, enabled Next button, and neither has a command.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Views.Library.Navigation
{
    /// <summary>
    /// A header with a navigation button at each side, such as Back on the left and Next on the
    /// right. Each button can be hidden; the right one can also be disabled.
    /// </summary>
    public class NavigationButtonsHeaderView : ContentView
    {
        /// <summary>
        /// With the default Back, a page that binds nothing still gets a Back button on the left.
        /// </summary>
        public static readonly BindableProperty LeftButtonTypeProperty = BindableProperty.Create(
            nameof(LeftButtonType), typeof(NavigationButtonType), typeof(NavigationButtonsHeaderView), NavigationButtonType.Back);

        public static readonly BindableProperty RightButtonTypeProperty = BindableProperty.Create(
            nameof(RightButtonType), typeof(NavigationButtonType), typeof(NavigationButtonsHeaderView), NavigationButtonType.Next);

        /// <summary>
        /// Null until bound, and passed unchanged to the left button's TapCommand.
        /// </summary>
        public static readonly BindableProperty LeftButtonCommandProperty = BindableProperty.Create(
            nameof(LeftButtonCommand), typeof(ICommand), typeof(NavigationButtonsHeaderView), null);

        public static readonly BindableProperty RightButtonCommandProperty = BindableProperty.Create(
            nameof(RightButtonCommand), typeof(ICommand), typeof(NavigationButtonsHeaderView), null);

        public static readonly BindableProperty IsLeftButtonVisibleProperty = BindableProperty.Create(
            nameof(IsLeftButtonVisible), typeof(bool), typeof(NavigationButtonsHeaderView), true);

        public static readonly BindableProperty IsRightButtonVisibleProperty = BindableProperty.Create(
            nameof(IsRightButtonVisible), typeof(bool), typeof(NavigationButtonsHeaderView), true);

        /// <summary>
        /// Only the right button has an enabled state. ComponentPage binds it to the step's
        /// IsValid.
        /// </summary>
        public static readonly BindableProperty IsRightButtonEnabledProperty = BindableProperty.Create(
            nameof(IsRightButtonEnabled), typeof(bool), typeof(NavigationButtonsHeaderView), true);

        public NavigationButtonsHeaderView()
        {
            // The AutomationId gives UI tests a fixed handle for each side, whatever button type
            // that side shows.
            var leftButton = new NavigationButtonView { HorizontalOptions = LayoutOptions.Start, AutomationId = "LeftNavigationButton" };
            // The source is this header rather than its BindingContext, so these bindings keep
            // working whatever context the header inherits from its page.
            leftButton.SetBinding(NavigationButtonView.ButtonTypeProperty, new Binding(nameof(LeftButtonType), source: this));
            leftButton.SetBinding(NavigationButtonView.TapCommandProperty, new Binding(nameof(LeftButtonCommand), source: this));
            leftButton.SetBinding(IsVisibleProperty, new Binding(nameof(IsLeftButtonVisible), source: this));

            var rightButton = new NavigationButtonView { HorizontalOptions = LayoutOptions.End, AutomationId = "RightNavigationButton" };
            rightButton.SetBinding(NavigationButtonView.ButtonTypeProperty, new Binding(nameof(RightButtonType), source: this));
            rightButton.SetBinding(NavigationButtonView.TapCommandProperty, new Binding(nameof(RightButtonCommand), source: this));
            rightButton.SetBinding(IsVisibleProperty, new Binding(nameof(IsRightButtonVisible), source: this));
            // The left button has no such binding and keeps its default enabled state.
            rightButton.SetBinding(IsEnabledProperty, new Binding(nameof(IsRightButtonEnabled), source: this));

            // Both buttons share the single cell. Their Start and End horizontal options keep them
            // apart, not separate columns.
            Content = new Grid
            {
                HeightRequest = 25,
                Children = { leftButton, rightButton }
            };
        }

        public NavigationButtonType LeftButtonType
        {
            get => (NavigationButtonType)GetValue(LeftButtonTypeProperty);
            set => SetValue(LeftButtonTypeProperty, value);
        }

        public NavigationButtonType RightButtonType
        {
            get => (NavigationButtonType)GetValue(RightButtonTypeProperty);
            set => SetValue(RightButtonTypeProperty, value);
        }

        public ICommand LeftButtonCommand
        {
            get => (ICommand)GetValue(LeftButtonCommandProperty);
            set => SetValue(LeftButtonCommandProperty, value);
        }

        public ICommand RightButtonCommand
        {
            get => (ICommand)GetValue(RightButtonCommandProperty);
            set => SetValue(RightButtonCommandProperty, value);
        }

        public bool IsLeftButtonVisible
        {
            get => (bool)GetValue(IsLeftButtonVisibleProperty);
            set => SetValue(IsLeftButtonVisibleProperty, value);
        }

        public bool IsRightButtonVisible
        {
            get => (bool)GetValue(IsRightButtonVisibleProperty);
            set => SetValue(IsRightButtonVisibleProperty, value);
        }

        public bool IsRightButtonEnabled
        {
            get => (bool)GetValue(IsRightButtonEnabledProperty);
            set => SetValue(IsRightButtonEnabledProperty, value);
        }
    }
}
