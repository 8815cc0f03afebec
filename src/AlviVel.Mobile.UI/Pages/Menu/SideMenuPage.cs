/*
 * Builds the side menu page in code. A one-cell grid holds a scroll view around a vertical stack
 * of tappable text rows, an email label bound to the page model, and a bottom group with the
 * membership advert and the version footer. Each row comes from BuildMenuItem, which wires a
 * Tapping handler. That handler goes through the shared _menuItemLock, toggles the side menu,
 * optionally waits, and then runs an action that calls a SideMenuPageModel method via
 * ExecuteOnPageModel. The footer gets its own MenuFooterViewModel, built from the injected
 * version-tracking and modal services, so its bindings do not use the page model.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Locking;
using AlviVel.Mobile.Connections.Version;
using AlviVel.Mobile.UI.Controls;
using AlviVel.Mobile.UI.Effects;
using AlviVel.Mobile.UI.Extensions;
using AlviVel.Mobile.UI.PageModels.Menu;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.UI.SafeArea;
using AlviVel.Mobile.UI.Theme;
using AlviVel.Mobile.UI.Utilities;
using AlviVel.Mobile.UI.ViewModels.Menu;
using AlviVel.Mobile.UI.Views.Menu;
using AlviVel.Xamvvm.Core;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Pages.Menu
{
    public class SideMenuPage : AlviVelBasePage<SideMenuPageModel>
    {
        /// <summary>
        /// Shared by every menu row, so all taps pass through one ActIfNotBusy gate.
        /// </summary>
        private readonly BypassLock _menuItemLock = new BypassLock();
        /// <summary>
        /// Horizontal inset for menu rows: 15 on iOS, 10 elsewhere. The email label adds 10, giving
        /// 25 or 20.
        /// </summary>
        private readonly int _horizontalMargin = PlatformHelper.IsIOS ? 15 : 10;

        private readonly IVersionTracking _versionTracking;
        private readonly IModalService _modalService;

        public SideMenuPage(IVersionTracking versionTracking, IModalService modalService)
        {
            _versionTracking = versionTracking;
            _modalService = modalService;

            AutomationId = "SideMenuPage";

            Padding = new Thickness(0, 0, 0, 0);

            UseOrangeBackground = false;
            UseXFSafeArea = false;
            // Only the top edge gets safe-area padding, applied by this effect instead of the
            // Xamarin.Forms safe-area setting that is turned off above.
            Effects.Add(new SafeAreaPaddingEffect { SideFlags = SafeAreaSideTypeFlags.Top, AddLegacyTopPadding = false });

            Title = "Menu";
            BackgroundColor = PlatformHelper.IsIOS ? Brand.SideMenuBackground : Color.White;

            var contentGrid = new Grid();
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1d, GridUnitType.Star) });
            contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1d, GridUnitType.Star) });

            // Add Dog leaves delay at its default of true, so its command runs after the menu
            // toggle and a pause. The other four rows below pass false.
            var addDogButton = BuildSmallMenuItem(
                MenuResources.SideMenuPageAddDogButton,
                "AddDogButton",
                () => this.ExecuteOnPageModel<SideMenuPageModel>(async pm => await pm.AddDog()));

            var emailAddressLabel = new CustomLabel
            {
                FontSize = 12,
                FontFamily = Brand.UbuntuRegular,
                TextColor = Brand.LightGrey,
                Margin = new Thickness(_horizontalMargin + 10, 0),
                AutomationId = "SideMenuPageEmailAddressLabel"
            };
            // The path resolves against the page's binding context, not a fixed value.
            emailAddressLabel.SetBinding(Label.TextProperty, $"{nameof(SideMenuPageModel.UserEmailAddress)}");

            var pplMenuAdvertView = new MenuAdvertView
            {
                AutomationId = "MembershipAdvert",
                VerticalOptions = LayoutOptions.EndAndExpand
            };
            // The advert is bound to ShowAdvert for visibility state and to AdvertTappedCommand
            // for taps, so its behaviour comes entirely from the page model.
            pplMenuAdvertView.SetBinding(MenuAdvertView.UserHasDogsInPPLProperty, $"{nameof(SideMenuPageModel.ShowAdvert)}");
            pplMenuAdvertView.SetBinding(MenuAdvertView.PPLAdvertTappedCommandProperty, $"{nameof(SideMenuPageModel.AdvertTappedCommand)}");

            var menuFooter = new MenuFooter
            {
                BindingContext = new MenuFooterViewModel(_versionTracking, _modalService),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Margin = 0,
                Padding = 0,
                AutomationId = "WhatsNew"
            };

            var menuItemsStackLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = 0,
                Margin = 0,
                Spacing = 0,
                Children =
                {
                    addDogButton,
                    BuildSmallMenuItem(
                        MenuResources.SideMenuPageNeedAlviVelButton,
                        "NeedAAlviVelButton",
                        () => this.ExecuteOnPageModel<SideMenuPageModel>(async pm => await pm.NeedAlviVel()),
                        false),
                    BuildSmallMenuItem(
                        MenuResources.SideMenuPageHelpFeedbackButton,
                        "FeedbackButton",
                        () => this.ExecuteOnPageModel<SideMenuPageModel>(async pm => await pm.Help()),
                        false),
                    BuildSmallMenuItem(
                        MenuResources.SideMenuPageManageMyAccountButton,
                        "ManageMyAccountButton",
                        () => this.ExecuteOnPageModel<SideMenuPageModel>(async pm => await pm.ManageAccount()),
                        false),
                    BuildSmallMenuItem(
                        MenuResources.SideMenuSignOutButton,
                        "SignOutButton",
                        () => this.ExecuteOnPageModel<SideMenuPageModel>(async pm => await pm.SignOut()),
                        false),
                    emailAddressLabel,
                    new StackLayout
                    {
                        VerticalOptions = LayoutOptions.EndAndExpand,
                        Children = { pplMenuAdvertView, menuFooter }
                    }
                }
            };

            // Scrolling keeps every row reachable when the menu is taller than the screen, for
            // example on small devices.
            var scrollView = new ScrollView
            {
                Padding = 0,
                Margin = 0,
                Content = menuItemsStackLayout
            };

            contentGrid.AddChild(scrollView, column: 0, row: 0);

            Content = contentGrid;
        }

        /// <summary>
        /// Large-font variant that can also show a trailing icon. It forwards to BuildMenuItem with
        /// the brand's large font family and size.
        /// </summary>
        private MR.Gestures.StackLayout BuildLargeMenuItem(
            string text,
            string automationId,
            string iconSource = null,
            Action command = null,
            bool delay = true) => BuildMenuItem(Brand.SideMenuItemLargeFontFamily, Brand.SideMenuItemLargeFontSize, text, automationId, iconSource, command, delay);

        /// <summary>
        /// Small-font variant that never shows an icon, because it passes null as iconSource.
        /// </summary>
        private MR.Gestures.StackLayout BuildSmallMenuItem(
            string text,
            string automationId,
            Action command = null,
            bool delay = true) => BuildMenuItem(Brand.SideMenuItemSmallFontFamily, Brand.SideMenuItemSmallFontSize, text, automationId, null, command, delay);

        /// <summary>
        /// Returns a horizontal gesture-aware row: a label that expands to the start, plus an
        /// optional end-aligned icon. Tapping the row runs the navigation sequence, and command may
        /// be null, in which case a tap only toggles the menu.
        /// </summary>
        private MR.Gestures.StackLayout BuildMenuItem(
            string fontFamily,
            double fontSize,
            string text,
            string automationId,
            string iconSource = null,
            Action command = null,
            bool delay = true)
        {
            var menuItemStackLayout = new MR.Gestures.StackLayout
            {
                AutomationId = automationId,
                Orientation = StackOrientation.Horizontal,
                Padding = 10,
                Margin = new Thickness(_horizontalMargin, 5),
                Children =
                {
                    new CustomLabel
                    {
                        Text = text,
                        FontFamily = fontFamily,
                        FontSize = fontSize,
                        TextColor = Brand.SideMenuItemSmall,
                        VerticalTextAlignment = TextAlignment.Center,
                        HorizontalOptions = LayoutOptions.StartAndExpand
                    }
                }
            };

            // Null or empty iconSource adds no image, so small rows contain only the label.
            if (!string.IsNullOrEmpty(iconSource))
            {
                menuItemStackLayout.Children.Add(new Image
                {
                    Source = iconSource,
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Center
                });
            }

            menuItemStackLayout.Tapping += async (sender, args) =>
            {
                // All rows share this lock, so the toggle, delay and command all run inside one
                // guarded action.
                await _menuItemLock.ActIfNotBusy(async () =>
                {
                    // The menu is toggled before the command runs, so navigation starts with the
                    // menu already closing or closed.
                    ToggleSideMenu();

                    if (delay)
                    {
                        // Only rows built with delay true wait 367 ms between the toggle and the
                        // command.
                        await Task.Delay(367);
                    }

                    // Null-conditional, so a row built without a command just toggles the menu.
                    command?.Invoke();
                });
            };

            return menuItemStackLayout;
        }
    }
}
