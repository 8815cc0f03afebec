/*
 * Builds the subscription management page in code: a close-button header over a scrolling body
 * bound to the page model. Three full-cover overlays share the body's grid cell and are shown by
 * IsBusy, LoadHasFailed and ManagedFromOtherDevice. Later children draw on top, so their add order
 * sets which overlay wins.
 */
using System;
using AlviVel.Mobile.UI.Controls;
using AlviVel.Mobile.UI.Controls.Modal;
using AlviVel.Mobile.UI.PageModels.Subscription;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Theme;
using AlviVel.Mobile.UI.Views.Library.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Subscription
{
    public partial class ManageSubscriptionPage : AlviVelBasePage<ManageSubscriptionPageModel>
    {
        private ManageSubscriptionPage Self;

        /// <summary>
        /// Registers the page as "Self" in its name scope before building the view tree, and keeps
        /// any StyleId already set.
        /// </summary>
        private void InitializeComponent()
        {
            INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("Self", this);
            if (StyleId == null)
                StyleId = "Self";
            Self = this;

            BackgroundColor = Brand.DarkOrange;
            UseXFSafeArea = false;

            var rootGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star }
                }
            };

            // Header with close action
            var header = new TitleHeaderView
            {
                Style = GetStaticResource<Style>("ModalNavigationHeader"),
                VerticalOptions = LayoutOptions.Fill
            };
            var closeView = new RightActionCloseView();
            closeView.SetValue(RightActionCloseView.DisplayModeProperty, RightActionCloseColour.White);
            closeView.SetBinding(RightActionCloseView.TapCommandProperty, "CancelCommand");
            closeView.HorizontalOptions = LayoutOptions.End;
            header.SetValue(TitleHeaderView.RightViewProperty, closeView);
            rootGrid.Children.Add(header);

            var contentGrid = new Grid();
            Grid.SetRow(contentGrid, 1);

            // Main scrolling content
            var mainStack = new StackLayout { VerticalOptions = LayoutOptions.FillAndExpand };

            var headingStack = new ModalHeadingStack();
            headingStack.Children.Add(new CustomLabel
            {
                Style = GetStaticResource<Style>("ModalTitle"),
                Text = AlviVelLifeResources.YourSubscription
            });
            var currentPlanLabel = new CustomLabel { Style = GetStaticResource<Style>("ModalSubtitle") };
            currentPlanLabel.SetBinding(Label.TextProperty, "SubscriptionPlanInfoViewModel.CurrentSubscriptionPlan");
            headingStack.Children.Add(currentPlanLabel);
            mainStack.Children.Add(headingStack);

            var planOuterStack = new StackLayout { Spacing = 20d };
            CompressedLayout.SetIsHeadless(planOuterStack, true);
            var planInfoStack = new StackLayout { Spacing = 15d };
            CompressedLayout.SetIsHeadless(planInfoStack, true);

            var priceLabel = new CustomLabel { Style = GetStaticResource<Style>("ModalBodyTextNormal") };
            priceLabel.SetBinding(Label.TextProperty, "SubscriptionPlanInfoViewModel.PricePerMonthDisplay");
            planInfoStack.Children.Add(priceLabel);

            var restoreLabel = new CustomLabel { Style = GetStaticResource<Style>("ModalBodyTextSmall") };
            var restoreText = new FormattedString();
            var restoreSpan1 = new Span();
            restoreSpan1.SetBinding(Span.TextProperty, "RestoreLabelLinkText1");
            restoreText.Spans.Add(restoreSpan1);
            var restoreLinkSpan = new Span();
            restoreLinkSpan.SetBinding(Span.TextProperty, "RestoreLabelLinkText2");
            restoreLinkSpan.TextDecorations = TextDecorations.Underline;
            var restoreTap = new TapGestureRecognizer();
            restoreTap.SetBinding(TapGestureRecognizer.CommandProperty, "NavigateToRestoreCommand");
            restoreLinkSpan.GestureRecognizers.Add(restoreTap);
            restoreText.Spans.Add(restoreLinkSpan);
            var restoreSpan3 = new Span();
            restoreSpan3.SetBinding(Span.TextProperty, "RestoreLabelLinkText3");
            restoreText.Spans.Add(restoreSpan3);
            restoreLabel.FormattedText = restoreText;
            planInfoStack.Children.Add(restoreLabel);

            var referenceLabel = new CustomLabel { Style = GetStaticResource<Style>("ModalBodyTextSmall") };
            referenceLabel.SetBinding(Label.TextProperty, "SubscriptionPlanInfoViewModel.SubscriptionReference");
            planInfoStack.Children.Add(referenceLabel);

            planOuterStack.Children.Add(planInfoStack);
            mainStack.Children.Add(planOuterStack);

            mainStack.Children.Add(new BoxView
            {
                Style = GetStaticResource<Style>("WhiteLine"),
                Margin = new Thickness(-10d, 30d, -10d, 30d)
            });

            mainStack.Children.Add(new CustomLabel
            {
                Style = GetStaticResource<Style>("ModalSubtitle"),
                Text = AlviVelLifeResources.ManageSubscriptionDogsOnYourSubscription
            });

            // Dogs on the subscription
            var slotsStack = new StackLayout { Margin = new Thickness(0d, 10d, 0d, 0d) };
            slotsStack.SetBinding(BindableLayout.ItemsSourceProperty, "SubscriptionSlots");
            slotsStack.Spacing = 30d;
            slotsStack.SetBinding(VisualElement.OpacityProperty,
                new Binding("SlotsDisabled", converter: GetStaticResource<IValueConverter>("FalseyBoolToOpacityValueConverter")));
            slotsStack.SetBinding(VisualElement.IsEnabledProperty,
                new Binding("SlotsDisabled", converter: GetStaticResource<IValueConverter>("InvertBooleanConverter")));
            BindableLayout.SetItemTemplate(slotsStack, new DataTemplate(CreateSubscriptionSlotView));
            mainStack.Children.Add(slotsStack);

            mainStack.Children.Add(new BoxView
            {
                Style = GetStaticResource<Style>("WhiteLine"),
                Margin = new Thickness(-10d, 30d, -10d, 30d)
            });

            // Plan change options and loading overlay
            var optionsGrid = new Grid();

            var optionsStack = new StackLayout
            {
                Spacing = 30d,
                Margin = new Thickness(0d, 0d, 0d, 30d)
            };
            optionsStack.Children.Add(new CustomLabel
            {
                Style = GetStaticResource<Style>("ModalSubtitle"),
                Text = AlviVelLifeResources.UpgradeDowngrade
            });
            var changeOptionsStack = new StackLayout();
            changeOptionsStack.SetBinding(BindableLayout.ItemsSourceProperty, "AvailableSubscriptionChangeOptions");
            changeOptionsStack.Spacing = 30d;
            BindableLayout.SetItemTemplate(changeOptionsStack, new DataTemplate(CreateSubscriptionChangeOptionView));
            optionsStack.Children.Add(changeOptionsStack);
            var stopButton = new CustomButton { Style = GetStaticResource<Style>("ButtonSecondaryWhite") };
            stopButton.SetBinding(Button.CommandProperty, "CancelSubscriptionCommand");
            stopButton.Text = AlviVelLifeResources.StopMySubscription;
            optionsStack.Children.Add(stopButton);
            optionsGrid.Children.Add(optionsStack);

            var buttonsLoadingGrid = new Grid { BackgroundColor = Brand.DarkOrange };
            buttonsLoadingGrid.SetBinding(VisualElement.IsVisibleProperty, "IsLoadingButtons");
            var buttonsLoadingBody = new ModalBody();
            var buttonsLoadingHeading = new ModalHeadingStack();
            buttonsLoadingHeading.Children.Add(new CustomLabel
            {
                Style = GetStaticResource<Style>("ModalSubtitle"),
                Text = AlviVelLifeResources.ManageSubscriptionLoadingButtonOverlayHeading
            });
            buttonsLoadingBody.Children.Add(buttonsLoadingHeading);
            var buttonsLoadingParagraphs = new ParagraphStack { Margin = new Thickness(0d, 10d, 0d, 20d) };
            buttonsLoadingParagraphs.Children.Add(new CustomLabel
            {
                Style = GetStaticResource<Style>("ModalBodyTextNormal"),
                Text = AlviVelLifeResources.ManageSubscriptionLoadingButtonOverlayBody
            });
            buttonsLoadingParagraphs.Children.Add(CreateActivityIndicator());
            buttonsLoadingBody.Children.Add(buttonsLoadingParagraphs);
            buttonsLoadingGrid.Children.Add(buttonsLoadingBody);
            optionsGrid.Children.Add(buttonsLoadingGrid);

            mainStack.Children.Add(optionsGrid);

            var mainBody = new ModalBody();
            mainBody.Children.Add(mainStack);
            var scrollView = new ScrollView { Content = mainBody };
            contentGrid.Children.Add(scrollView);

            // Loading overlay
            var loadingGrid = new Grid { BackgroundColor = Brand.DarkOrange };
            loadingGrid.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");
            var loadingBody = new ModalBody();
            var loadingHeading = new ModalHeadingStack();
            loadingHeading.Children.Add(new CustomLabel
            {
                Style = GetStaticResource<Style>("ModalTitle"),
                Text = AlviVelLifeResources.ManageSubscriptionLoadingHeading
            });
            loadingBody.Children.Add(loadingHeading);
            loadingBody.Children.Add(new Image
            {
                Margin = new Thickness(0d, 20d, 0d, 20d),
                Source = ImageSource.FromFile("AlviVelLife/alvivel_life_card_rotated.png"),
                HeightRequest = 160d,
                Aspect = Aspect.AspectFit
            });
            var loadingParagraphs = new ParagraphStack();
            loadingParagraphs.Children.Add(new CustomLabel
            {
                Margin = new Thickness(20d, 0d, 20d, 0d),
                Style = GetStaticResource<Style>("ModalSubtitle"),
                Text = AlviVelLifeResources.ManageSubscriptionLoadingSubheading
            });
            loadingParagraphs.Children.Add(CreateActivityIndicator());
            loadingBody.Children.Add(loadingParagraphs);
            loadingGrid.Children.Add(loadingBody);
            contentGrid.Children.Add(loadingGrid);

            // Load failed overlay
            var failedGrid = new Grid { BackgroundColor = Brand.DarkOrange };
            failedGrid.SetBinding(VisualElement.IsVisibleProperty, "LoadHasFailed");
            var failedBody = new ModalBody();
            var failedHeading = new ModalHeadingStack();
            failedHeading.Children.Add(new CustomLabel
            {
                Style = GetStaticResource<Style>("ModalTitle"),
                Text = AlviVelLifeResources.ManageSubscriptionFailedHeading
            });
            failedBody.Children.Add(failedHeading);
            failedBody.Children.Add(new Image
            {
                Margin = new Thickness(0d, 20d, 0d, 20d),
                Source = ImageSource.FromFile("Patch/patch_unhappy_large_circle.png"),
                HeightRequest = 160d,
                Aspect = Aspect.AspectFit
            });
            var failedParagraphs = new ParagraphStack();
            failedParagraphs.Children.Add(new CustomLabel
            {
                Margin = new Thickness(20d, 0d, 20d, 0d),
                Style = GetStaticResource<Style>("ModalSubtitle"),
                Text = AlviVelLifeResources.ManageSubscriptionFailedSubheading
            });
            failedParagraphs.Children.Add(new CustomLabel
            {
                Margin = new Thickness(20d, 20d, 20d, 0d),
                Style = GetStaticResource<Style>("ModalBodyTextNormal"),
                Text = AlviVelLifeResources.ManageSubscriptionFailedBody
            });
            failedBody.Children.Add(failedParagraphs);
            failedGrid.Children.Add(failedBody);
            contentGrid.Children.Add(failedGrid);

            // Managed by another account overlay
            var otherAccountGrid = new Grid { BackgroundColor = Brand.DarkOrange };
            otherAccountGrid.SetBinding(VisualElement.IsVisibleProperty, "ManagedFromOtherDevice");
            var otherAccountBody = new ModalBody();
            var otherAccountHeading = new ModalHeadingStack();
            otherAccountHeading.Children.Add(new CustomLabel
            {
                Style = GetStaticResource<Style>("ModalTitle"),
                Text = AlviVelLifeResources.ManageSubscriptionFailedHeading
            });
            otherAccountBody.Children.Add(otherAccountHeading);
            var otherAccountParagraphs = new ParagraphStack();
            otherAccountParagraphs.Children.Add(new CustomLabel
            {
                Margin = new Thickness(20d, 20d, 20d, 0d),
                Style = GetStaticResource<Style>("ModalBodyTextNormal"),
                Text = AlviVelLifeResources.ManagedByOtherAccountText1
            });
            var payerEmailLabel = new CustomLabel
            {
                Margin = new Thickness(20d, 20d, 20d, 0d),
                Style = GetStaticResource<Style>("BoldEmail")
            };
            payerEmailLabel.SetBinding(Label.TextProperty, "PayerEmail");
            otherAccountParagraphs.Children.Add(payerEmailLabel);
            otherAccountParagraphs.Children.Add(new CustomLabel
            {
                Margin = new Thickness(20d, 20d, 20d, 0d),
                Style = GetStaticResource<Style>("ModalBodyTextNormal"),
                Text = AlviVelLifeResources.ManagedByOtherAccountText2
            });
            otherAccountParagraphs.Children.Add(new CustomLabel
            {
                Margin = new Thickness(20d, 20d, 20d, 0d),
                Style = GetStaticResource<Style>("ModalBodyTextNormal"),
                Text = AlviVelLifeResources.ManagedByOtherAccountText3
            });
            otherAccountBody.Children.Add(otherAccountParagraphs);
            otherAccountGrid.Children.Add(otherAccountBody);
            contentGrid.Children.Add(otherAccountGrid);

            rootGrid.Children.Add(contentGrid);
            Content = rootGrid;
        }

        /// <summary>
        /// A new indicator is returned on each call because one view can be the child of only one
        /// parent.
        /// </summary>
        private static ActivityIndicator CreateActivityIndicator()
        {
            return new ActivityIndicator
            {
                HorizontalOptions = LayoutOptions.Center,
                IsRunning = true,
                Margin = new Thickness(0d, 40d, 0d, 0d),
                Scale = 2d,
                Color = Color.White
            };
        }

        /// <summary>
        /// Page resources are searched before application resources; a stored value of another type
        /// makes the cast throw.
        /// </summary>
        private T GetStaticResource<T>(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return (T)value;
            // A key found in neither dictionary throws here.
            // TryGetValue looks into merged dictionaries at any depth (SharedResources merges the theme's); the indexer does not.
            return Application.Current.Resources.TryGetValue(key, out value) ? (T)value : throw new System.Collections.Generic.KeyNotFoundException($"The resource '{key}' is not present in the dictionary.");
        }
    }
}
