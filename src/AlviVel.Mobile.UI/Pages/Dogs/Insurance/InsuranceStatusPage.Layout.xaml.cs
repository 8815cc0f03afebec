/*
 * Builds the insurance status page in code: a pull-to-refresh layout wraps a scroll view holding a
 * LoadingView, whose complete, loading and failed states get separate layouts. Most complete-state
 * views show only when InsuranceStatus matches their type; failed views show by FailureReason.
 * Views with their own BindingContext read InsuranceStatus through the page's BindingContext.
 */
using System;
using AlviVel.Common.Interfaces;
using AlviVel.InsuranceService.DataTransfer.Dtos.InsuranceStatus;
using AlviVel.Location.AppService.DataTransfer.Dtos;
using AlviVel.Mobile.Connections;
using AlviVel.Mobile.DependencyInjection;
using AlviVel.Mobile.UI.Controls;
using AlviVel.Mobile.UI.Converters;
using AlviVel.Mobile.UI.PageModels.Dogs;
using AlviVel.Mobile.UI.PageModels.Dogs.Insurance;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Theme;
using AlviVel.Mobile.UI.Views.Insurance.MainTab;
using AlviVel.Mobile.UI.Views.Insurance.MainTab.PolicyStatus;
using AlviVel.Mobile.UI.Views.Shared;
using AlviVel.Xamvvm.Core;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Dogs.Insurance
{
    public partial class InsuranceStatusPage : AlviVelBasePage<InsuranceStatusPageModel>
    {
        private InsuranceStatusPage Self;
        private Grid mainGrid;

        /// <summary>
        /// Reuses the page's name scope, creating one if none exists, so the "Self" and "mainGrid"
        /// lookups resolve.
        /// </summary>
        private void InitializeComponent()
        {
            Self = this;
            mainGrid = new Grid();

            INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("Self", this);
            nameScope.RegisterName("mainGrid", mainGrid);

            UseXFSafeArea = false;
            BackgroundColor = Brand.BackgroundGrey;
            AutomationId = "InsuranceStatusPage";

            var typeMatchesConverter = new TypeMatchesParameterValueConverter();
            var bannerConverter = new DisplayInsuranceProviderBannerConverter();
            var typeInParametersConverter = new TypeInParametersConverter();
            var unknownStatusViewTypes = new Type[] { typeof(UnrecognisedInsuranceStatus), typeof(UpgradeRequired) };

            Resources.Add("TypeMatchesParameterValueConverter", typeMatchesConverter);
            Resources.Add("DisplayInsuranceProviderBannerConverter", bannerConverter);
            Resources.Add("TypeInParametersConverter", typeInParametersConverter);
            Resources.Add("UnknownStatusViewTypes", unknownStatusViewTypes);

            var valueEqualsConverter = (IValueConverter)Application.Current.Resources["ValueEqualsParameterConverter"];

            mainGrid.Style = (Style)Application.Current.Resources["mainGrid"];

            var refreshLayout = new PullToRefreshLayout();
            refreshLayout.SetBinding(PullToRefreshLayout.RefreshCommandProperty, new Binding("PullToRefreshCommand"));
            refreshLayout.SetBinding(PullToRefreshLayout.IsPullToRefreshEnabledProperty, new Binding("PullToRefreshStrategy.IsPullToRefreshEnabled"));
            refreshLayout.SetBinding(PullToRefreshLayout.IsRefreshingProperty, new Binding("IsPullToRefreshing"));

            var scrollView = new ScrollView();

            var container = new StackLayout
            {
                AutomationId = "InsuranceStatusLayout",
                StyleClass = new[] { "Container" }
            };

            var loadingView = new LoadingView
            {
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            loadingView.SetBinding(LoadingView.StateProperty, new Binding("CurrentLoadingState"));

            var innerColumn = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                StyleClass = new[] { "InnerColumn" }
            };

            var advertisementView = new AdvertisementView
            {
                Margin = new Thickness(-30, 25),
                AutomationId = "AdvertisementView"
            };
            advertisementView.SetBinding(BindingContextProperty, new Binding("AdvertisementViewModel"));
            advertisementView.VerticalOptions = LayoutOptions.FillAndExpand;
            advertisementView.SetBinding(IsVisibleProperty, new Binding("BindingContext.InsuranceStatus",
                converter: typeMatchesConverter, converterParameter: typeof(NoPolicy), source: this));
            innerColumn.Children.Add(advertisementView);

            var unknownStatusView = new UnknownStatusView
            {
                AutomationId = "UnknownStatusView",
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            unknownStatusView.SetBinding(IsVisibleProperty, new Binding("InsuranceStatus",
                converter: typeInParametersConverter, converterParameter: unknownStatusViewTypes));
            innerColumn.Children.Add(unknownStatusView);

            var excludedBreedView = new ExcludedBreedView
            {
                AutomationId = "ExcludedBreedView",
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            excludedBreedView.SetBinding(ExcludedBreedView.TextProperty, new Binding("InvalidDogDescription"));
            excludedBreedView.SetBinding(IsVisibleProperty, new Binding("InsuranceStatus",
                converter: typeMatchesConverter, converterParameter: typeof(InvalidDog.ExcludedBreed)));
            innerColumn.Children.Add(excludedBreedView);

            var tooYoungView = new TooYoungView
            {
                AutomationId = "TooYoungView",
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            tooYoungView.SetBinding(TooYoungView.TextProperty, new Binding("InvalidDogDescription"));
            tooYoungView.SetBinding(IsVisibleProperty, new Binding("InsuranceStatus",
                converter: typeMatchesConverter, converterParameter: typeof(InvalidDog.TooYoung)));
            innerColumn.Children.Add(tooYoungView);

            var tooOldView = new TooOldView
            {
                AutomationId = "TooOldView",
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            tooOldView.SetBinding(TooOldView.TextProperty, new Binding("InvalidDogDescription"));
            tooOldView.SetBinding(IsVisibleProperty, new Binding("InsuranceStatus",
                converter: typeMatchesConverter, converterParameter: typeof(InvalidDog.TooOld)));
            innerColumn.Children.Add(tooOldView);

            // The view's own XAML already sets AutomationId "PolicyActiveView"; it may be set only once.
            var policyActiveView = new PolicyActiveView();
            policyActiveView.SetBinding(BindingContextProperty, new Binding("PolicyActiveViewModel"));
            policyActiveView.VerticalOptions = LayoutOptions.FillAndExpand;
            policyActiveView.SetBinding(IsVisibleProperty, new Binding("BindingContext.InsuranceStatus",
                converter: typeMatchesConverter, converterParameter: typeof(Policy.Detailed.ActivePolicy), source: this));
            innerColumn.Children.Add(policyActiveView);

            var policyInactiveView = new PolicyInactiveView
            {
                AutomationId = "PolicyInactiveView"
            };
            policyInactiveView.SetBinding(BindingContextProperty, new Binding("PolicyInactiveViewModel"));
            policyInactiveView.VerticalOptions = LayoutOptions.FillAndExpand;
            policyInactiveView.SetBinding(IsVisibleProperty, new Binding("BindingContext.InsuranceStatus",
                converter: typeMatchesConverter, converterParameter: typeof(Policy.Detailed.InactivePolicy), source: this));
            innerColumn.Children.Add(policyInactiveView);

            var nonPolicyHolderView = new NonPolicyHolderView
            {
                AutomationId = "NonPolicyHolderView"
            };
            nonPolicyHolderView.SetBinding(BindingContextProperty, new Binding("NonPolicyHolderViewModel"));
            nonPolicyHolderView.VerticalOptions = LayoutOptions.FillAndExpand;
            nonPolicyHolderView.SetBinding(IsVisibleProperty, new Binding("BindingContext.InsuranceStatus",
                converter: typeMatchesConverter, converterParameter: typeof(Policy.NonPolicyHolder), source: this));
            innerColumn.Children.Add(nonPolicyHolderView);

            var technicalProblemView = new TechnicalProblemView
            {
                AutomationId = "TechnicalProblemView"
            };
            technicalProblemView.SetBinding(BindingContextProperty, new Binding("TechnicalProblemViewModel"));
            technicalProblemView.VerticalOptions = LayoutOptions.FillAndExpand;
            technicalProblemView.SetBinding(IsVisibleProperty, new Binding("BindingContext.InsuranceStatus",
                converter: typeMatchesConverter, converterParameter: typeof(Policy.TechnicalError), source: this));
            innerColumn.Children.Add(technicalProblemView);

            var openDisclaimerButton = new AutoFitLabel
            {
                AutomationId = "OpenDisclaimerButton",
                Margin = new Thickness(-30, 10, -30, 15),
                Text = InsuranceResources.ProviderDisclaimerTertiaryButtonText,
                TextColor = Brand.DarkOrange,
                FontFamily = Brand.UbuntuMedium,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            openDisclaimerButton.SetValue(AutoFitLabel.AdjustFontSizeToFitProperty, true);
            openDisclaimerButton.SetBinding(AutoFitLabel.CommandProperty, new Binding("OpenDisclaimerCommand"));
            openDisclaimerButton.SetBinding(IsVisibleProperty, new Binding("InsuranceStatus", converter: bannerConverter));
            innerColumn.Children.Add(openDisclaimerButton);

            loadingView.SetValue(LoadingView.CompleteProperty, innerColumn);

            var loadingInProgressView = new LoadingInProgressView
            {
                AutomationId = "InsuranceStatusLoadingView",
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            loadingView.SetValue(LoadingView.LoadingProperty, loadingInProgressView);

            var failedGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var unsupportedLocationView = new UnsupportedLocationView
            {
                AutomationId = "InsuranceUnsupportedLocationView"
            };
            unsupportedLocationView.SetBinding(IsVisibleProperty, new Binding("FailureReason",
                converter: valueEqualsConverter, converterParameter: LoadingFailureReason.LocationNotSupported)
            {
                FallbackValue = "false"
            });
            failedGrid.Children.Add(unsupportedLocationView);

            var serverUnreachableView = new ServerUnreachableView
            {
                AutomationId = "InsuranceServerUnreachableView"
            };
            serverUnreachableView.SetBinding(ServerUnreachableView.RetryCommandProperty, new Binding("RetryCommand"));
            serverUnreachableView.SetBinding(IsVisibleProperty, new Binding("FailureReason",
                converter: valueEqualsConverter, converterParameter: LoadingFailureReason.ServerUnreachable)
            {
                FallbackValue = "false"
            });
            failedGrid.Children.Add(serverUnreachableView);

            var offlineView = new OfflineView
            {
                AutomationId = "InsuranceOfflineView"
            };
            offlineView.SetBinding(OfflineView.RetryCommandProperty, new Binding("RetryCommand"));
            offlineView.SetBinding(IsVisibleProperty, new Binding("FailureReason",
                converter: valueEqualsConverter, converterParameter: LoadingFailureReason.PhoneOffline));
            failedGrid.Children.Add(offlineView);

            loadingView.SetValue(LoadingView.FailedProperty, failedGrid);

            container.Children.Add(loadingView);
            scrollView.Content = container;
            refreshLayout.SetValue(ContentView.ContentProperty, scrollView);
            mainGrid.Children.Add(refreshLayout);
            Content = mainGrid;
        }
    }
}
