/*
 * Builds a step page in code and binds it by path to a ComponentPageModel set as BindingContext.
 * The header maps the secondary action to the left button and the primary to the right. Title and
 * subtitle show only when the model's flags allow. ComponentContentViewModels feed a bindable
 * StackLayout whose item views come from the selector. Four views share one grid cell, each
 * visible only when ComponentState, passed through ValueEqualsParameterConverter, matches its own
 * state. Both bindable properties are pushed into the layout by change callbacks.
 */
using AlviVel.Mobile.UI.Controls;
using AlviVel.Mobile.UI.Converters;
using AlviVel.Mobile.UI.Theme;
using AlviVel.Mobile.UI.Views.Insurance.ComponentViews;
using AlviVel.Mobile.UI.Views.Library.Navigation;
using AlviVel.Xamvvm.Core;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Views.Library.Pages
{
    /// <summary>
    /// A page showing one step of a multi-step flow, bound to a ComponentPageModel: a header
    /// with the back (secondary) and next (primary) buttons, the step's title and subtitle,
    /// and the step's own view, chosen by ComponentDataTemplateSelector. While loading, offline
    /// or after a server failure, a spinner, the offline view or the server error view shows
    /// instead of the step.
    /// </summary>
    public class ComponentPage : ContentPage, IBasePage<ComponentPageModel>
    {
        public static readonly BindableProperty UseOrangeBackgroundProperty = BindableProperty.Create(
            nameof(UseOrangeBackground), typeof(bool), typeof(ComponentPage), false,
            propertyChanged: (bindable, oldValue, newValue) => ((ComponentPage)bindable).UpdateBackground());

        /// <summary>
        /// Handed straight to the bindable layout when it changes. The layout uses it to pick the
        /// view for each content view model.
        /// </summary>
        public static readonly BindableProperty ComponentDataTemplateSelectorProperty = BindableProperty.Create(
            nameof(ComponentDataTemplateSelector), typeof(DataTemplateSelector), typeof(ComponentPage), null,
            propertyChanged: (bindable, oldValue, newValue) => BindableLayout.SetItemTemplateSelector(((ComponentPage)bindable)._components, (DataTemplateSelector)newValue));

        private readonly StackLayout _components = new StackLayout { Spacing = 0, VerticalOptions = LayoutOptions.FillAndExpand };

        public ComponentPage()
        {
            // The page draws its own header buttons, so the navigation bar is hidden.
            NavigationPage.SetHasNavigationBar(this, false);

            var header = new NavigationButtonsHeaderView { Margin = new Thickness(0, 20, 0, 0) };
            // These paths resolve against the page model set as BindingContext. The left button
            // carries the secondary action and the right the primary.
            header.SetBinding(NavigationButtonsHeaderView.LeftButtonTypeProperty, "SecondaryButtonType");
            header.SetBinding(NavigationButtonsHeaderView.LeftButtonCommandProperty, "SecondaryCommand");
            header.SetBinding(NavigationButtonsHeaderView.IsLeftButtonVisibleProperty, "IsSecondaryButtonVisible");
            header.SetBinding(NavigationButtonsHeaderView.RightButtonTypeProperty, "PrimaryButtonType");
            header.SetBinding(NavigationButtonsHeaderView.RightButtonCommandProperty, "PrimaryCommand");
            header.SetBinding(NavigationButtonsHeaderView.IsRightButtonVisibleProperty, "IsPrimaryButtonVisible");
            // Next is enabled only while the page model's IsValid is true. The content view model
            // raises IsValid through to the page model whenever it changes.
            header.SetBinding(NavigationButtonsHeaderView.IsRightButtonEnabledProperty, "IsValid");

            var title = new CustomLabel { FontFamily = Brand.UbuntuBold, FontSize = 22, TextColor = TextColours.ReversedNormalText, HorizontalTextAlignment = TextAlignment.Center, AutomationId = "ComponentPageTitle" };
            title.SetBinding(Label.TextProperty, "PageTitle");
            // Visibility follows a separate HasPageTitle flag, which the content view model raises
            // together with PageTitle.
            title.SetBinding(IsVisibleProperty, "HasPageTitle");

            var subtitle = new CustomLabel { FontFamily = Brand.UbuntuRegular, TextColor = TextColours.ReversedNormalText, HorizontalTextAlignment = TextAlignment.Center, AutomationId = "ComponentPageSubTitle" };
            subtitle.SetBinding(Label.TextProperty, "PageSubTitle");
            subtitle.SetBinding(IsVisibleProperty, "HasSubTitle");

            // Each item of ComponentContentViewModels becomes one child view, picked by
            // ComponentDataTemplateSelector.
            _components.SetBinding(BindableLayout.ItemsSourceProperty, "ComponentContentViewModels");

            var scrollView = new ScrollView
            {
                Content = new StackLayout { Spacing = 10, Padding = new Thickness(15, 10), Children = { title, subtitle, _components } }
            };
            // Lets a step scroll sideways instead of down. ComponentContentBaseViewModel starts it
            // as vertical.
            scrollView.SetBinding(ScrollView.OrientationProperty, "ScrollOrientation");
            // The step's content shows only in the Complete state. In the loading, offline and
            // failed states the matching view takes its place.
            scrollView.SetBinding(IsVisibleProperty, StateBinding(ComponentState.Complete));

            var spinner = new ActivityIndicator { IsRunning = true, Color = Colours.White, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
            spinner.SetBinding(IsVisibleProperty, StateBinding(ComponentState.Loading));

            var offline = new ComponentOfflineView();
            offline.SetBinding(ComponentOfflineView.RetryCommandProperty, "OfflineViewRetryCommand");
            offline.SetBinding(ComponentOfflineView.GiveUpCommandProperty, "CancelCommand");
            offline.SetBinding(IsVisibleProperty, StateBinding(ComponentState.Offline));

            var serverError = new ServerErrorComponentView();
            serverError.SetBinding(ServerErrorComponentView.ErrorMessageProperty, "ServerErrorMessage");
            serverError.SetBinding(ServerErrorComponentView.RetryCommandProperty, "ServerErrorViewRetryCommand");
            serverError.SetBinding(ServerErrorComponentView.QuitCommandProperty, "CancelCommand");
            // Both failure views quit through the same CancelCommand. Only their retry commands
            // differ.
            serverError.SetBinding(IsVisibleProperty, StateBinding(ComponentState.Failed));

            var body = new Grid { VerticalOptions = LayoutOptions.FillAndExpand, Children = { scrollView, spinner, offline, serverError } };

            // An Auto row sized to the header and a star row for the rest, so the body fills the
            // page below the header.
            var layout = new Grid { RowSpacing = 0 };
            layout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            layout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            layout.Children.Add(header, 0, 0);
            layout.Children.Add(body, 0, 1);
            Content = layout;

            // Change callbacks do not run for the default false, so the white background is set
            // here once.
            UpdateBackground();
        }

        public bool UseOrangeBackground
        {
            get => (bool)GetValue(UseOrangeBackgroundProperty);
            set => SetValue(UseOrangeBackgroundProperty, value);
        }

        public DataTemplateSelector ComponentDataTemplateSelector
        {
            get => (DataTemplateSelector)GetValue(ComponentDataTemplateSelectorProperty);
            set => SetValue(ComponentDataTemplateSelectorProperty, value);
        }

        /// <summary>
        /// Each call binds the same ComponentState path with its own state as the converter
        /// parameter, so the four views differ only in the state they are compared with.
        /// </summary>
        private static Binding StateBinding(ComponentState state) =>
            new Binding("ComponentState", converter: new ValueEqualsParameterConverter(), converterParameter: state);

        private void UpdateBackground()
        {
            BackgroundColor = UseOrangeBackground ? Colours.PPOrange : Colours.White;
        }
    }
}
