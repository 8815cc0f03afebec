/*
 * Builds the insurance status page entirely in code, with no XAML markup. A pull-to-refresh
 * container wraps a loading-state view, which wraps a grid holding a scrolling stack of status
 * sections overlaid by failure views. Every binding path is resolved against the page's binding
 * context, using member names of InsuranceStatusPageModel. The section views take their own view
 * models through BindingContext bindings to sub-properties.
 */
using AlviVel.Mobile.UI.PageModels.Dogs.Insurance;
using AlviVel.Mobile.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Dogs.Insurance
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public class InsuranceStatusPage: AlviVelBasePage<InsuranceStatusPageModel>
    {
        /// <summary>
        /// Assigned once by BuildLayout and holds the scroll view plus the failure views.
        /// </summary>
        private Grid mainGrid;

        public InsuranceStatusPage()
        {
            // Everything is created and bound here, so the bindings take effect whenever a binding
            // context is set later.
            BuildLayout();
        }

        private void BuildLayout()
        {
            var refreshView = new RefreshView();
            refreshView.SetBinding(RefreshView.CommandProperty, nameof(InsuranceStatusPageModel.PullToRefreshCommand));
            // This dotted path is a plain string, unlike the nameof paths, so renaming
            // PullToRefreshStrategy or its property breaks it silently at runtime.
            refreshView.SetBinding(IsEnabledProperty, "PullToRefreshStrategy.IsPullToRefreshEnabled");
            // TwoWay lets the RefreshView write its refreshing state back to the page model when
            // the user pulls, and lets the model end the spinner by setting it false.
            refreshView.SetBinding(RefreshView.IsRefreshingProperty, nameof(InsuranceStatusPageModel.IsPullToRefreshing), BindingMode.TwoWay);

            var loadingStateView = new LoadingStateView();
            loadingStateView.SetBinding(LoadingStateView.CurrentLoadingStateProperty, nameof(InsuranceStatusPageModel.CurrentLoadingState), BindingMode.TwoWay);

            var content = new StackLayout();

            var advertisementView = new AdvertisementView();
            // Rebinding BindingContext makes the child's own bindings resolve against
            // AdvertisementViewModel instead of the page model.
            advertisementView.SetBinding(BindingContextProperty, nameof(InsuranceStatusPageModel.AdvertisementViewModel));
            content.Children.Add(advertisementView);

            // The bound i < 1 makes this loop run once, adding exactly one header view.
            for (var i = 0; i < 1; i++)
            {
                var statusView = new InsuranceStatusHeaderView();
                statusView.SetBinding(InsuranceStatusHeaderView.InsuranceStatusProperty, nameof(InsuranceStatusPageModel.InsuranceStatus), BindingMode.TwoWay);
                statusView.SetBinding(InsuranceStatusHeaderView.InvalidDogDescriptionProperty, nameof(InsuranceStatusPageModel.InvalidDogDescription), BindingMode.TwoWay);
                content.Children.Add(statusView);
            }

            var policyActiveView = new PolicyActiveView();
            policyActiveView.SetBinding(BindingContextProperty, nameof(InsuranceStatusPageModel.PolicyActiveViewModel));
            content.Children.Add(policyActiveView);

            var policyInactiveView = new PolicyInactiveView();
            policyInactiveView.SetBinding(BindingContextProperty, nameof(InsuranceStatusPageModel.PolicyInactiveViewModel));
            content.Children.Add(policyInactiveView);

            var nonPolicyHolderView = new NonPolicyHolderView();
            nonPolicyHolderView.SetBinding(BindingContextProperty, nameof(InsuranceStatusPageModel.NonPolicyHolderViewModel));
            content.Children.Add(nonPolicyHolderView);

            var technicalProblemView = new TechnicalProblemView();
            technicalProblemView.SetBinding(BindingContextProperty, nameof(InsuranceStatusPageModel.TechnicalProblemViewModel));
            content.Children.Add(technicalProblemView);

            var disclaimerView = new InsuranceDisclaimerView();
            var disclaimerTap = new TapGestureRecognizer();
            disclaimerTap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(InsuranceStatusPageModel.OpenDisclaimerCommand));
            disclaimerView.GestureRecognizers.Add(disclaimerTap);
            // Shares InsuranceStatus with the header view, so both react to the same value.
            disclaimerView.SetBinding(InsuranceDisclaimerView.InsuranceStatusProperty, nameof(InsuranceStatusPageModel.InsuranceStatus), BindingMode.TwoWay);
            content.Children.Add(disclaimerView);

            mainGrid = new Grid();
            // The grid has no row or column definitions, so every child shares one cell and later
            // children draw over earlier ones.
            mainGrid.Children.Add(new ScrollView { Content = content });

            // Adds three failure views, each bound to the same FailureReason and RetryCommand,
            // stacked over the scroll view.
            for (var i = 0; i < 3; i++)
            {
                var failureView = new LoadingFailureView();
                failureView.SetBinding(LoadingFailureView.FailureReasonProperty, nameof(InsuranceStatusPageModel.FailureReason), BindingMode.TwoWay);
                failureView.SetBinding(LoadingFailureView.RetryCommandProperty, nameof(InsuranceStatusPageModel.RetryCommand));
                mainGrid.Children.Add(failureView);
            }

            // Nesting order is refresh view, then loading-state view, then grid.
            loadingStateView.Content = mainGrid;
            refreshView.Content = loadingStateView;
            Content = refreshView;
        }
    }
}
