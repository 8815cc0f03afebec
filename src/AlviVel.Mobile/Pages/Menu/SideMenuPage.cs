/*
 * Builds the app's side menu in code: a column of tappable menu rows, the signed-in user's email,
 * and a footer with a patch image, the app version and the logo. Each row closes or opens the menu
 * through ToggleSideMenu and then forwards the tap to a SideMenuPageModel method through
 * ExecuteOnPageModel. Rows normally pause before running their command, and the sign-out row does
 * not. On iOS only, tapping the logo five times runs a hidden legacy-database share, and a tap
 * counter field tracks progress toward that fifth tap.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Logging;
using AlviVel.Mobile.Controls;
using AlviVel.Mobile.Effects;
using AlviVel.Mobile.Extensions;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.PageModels.Menu;
using AlviVel.Mobile.Resources;
using AlviVel.Mobile.Services.Database;
using AlviVel.Mobile.Services.SafeArea;
using AlviVel.Mobile.Services.State;
using AlviVel.Mobile.Services.Version;
using AlviVel.Mobile.Utilities;
using Xamarin.Forms;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.Pages.Menu
{
    public class SideMenuPage : AlviVelBasePage<SideMenuPageModel>
    {
        /// <summary>
        /// Horizontal inset for menu rows, 15 on iOS and 10 elsewhere. It is set once in the
        /// constructor, before the row builders read it.
        /// </summary>
        private readonly int _hMargin;
        
        /// <summary>
        /// Counts logo taps toward the fifth one. It is reset to 0 after each attempt, whatever the
        /// outcome.
        /// </summary>
        private int _logoTapCounter;

        public SideMenuPage()
        {
            
            Padding = new Thickness(0, 0, 0, 0);
            // This must be assigned before any Build*MenuItem call, because the builders use it
            // for each row's margin.
            _hMargin = PlatformHelper.IsIOS ? 15 : 10;
            UseOrangeBackground = false;
            UseXFSafeArea = false;
            // Top-only safe-area padding comes from this effect, because the base page's safe-area
            // handling is turned off just above.
            this.Effects.Add(new SafeAreaPaddingEffect{SideFlags = SafeAreaSideTypeFlags.Top, AddLegacyTopPadding = false});

            Title = "Menu";
            BackgroundColor = PlatformHelper.IsIOS ? Theme.Brand.SideMenuBackground : Color.White;

            // A single star-sized cell that holds the scroll view and fills the page.
            Grid mainGrid = new Grid();
            mainGrid.RowDefinitions.Add(new RowDefinition{ Height = new GridLength(1, GridUnitType.Star) });
            mainGrid.ColumnDefinitions.Add(new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Star) });

            #region Menu Items
            
            MR.Gestures.StackLayout fetchDataButton = BuildLargeMenuItem(MenuResources.SideMenuPageFetchDataButton, "Menu/menuSync.png", () =>
            {
                this.ExecuteOnPageModel<SideMenuPageModel>(async pm => await pm.FetchData());
            });
            // This replaces the builder's default margin of (_hMargin, 5), giving the first row 30
            // above and 10 below.
            fetchDataButton.Margin = new Thickness(_hMargin, 30, _hMargin, 10);

            MR.Gestures.StackLayout addDogButton = BuildSmallMenuItem(MenuResources.SideMenuPageAddDogButton, () =>
            {
                this.ExecuteOnPageModel<SideMenuPageModel>(async pm => await pm.AddDog());
            });

            MR.Gestures.StackLayout whatsNewButton = BuildSmallMenuItem(MenuResources.SideMenuPageWhatsNewButton, () =>
            {
                this.ExecuteOnPageModel<SideMenuPageModel>(async pm => await pm.WhatsNew());
            });

            MR.Gestures.StackLayout needNewAlviVelButton = BuildSmallMenuItem(MenuResources.SideMenuPageNeedAlviVelButton, () =>
            {
                this.ExecuteOnPageModel<SideMenuPageModel>(pm => pm.NeedAlviVel());
            });

            MR.Gestures.StackLayout helpAndFeedbackButton = BuildSmallMenuItem(MenuResources.SideMenuPageHelpFeedbackButton, () =>
            {
                this.ExecuteOnPageModel<SideMenuPageModel>(pm => pm.Help());
            });

            // Passing delay false makes sign-out run right after the toggle, with no pause.
            MR.Gestures.StackLayout signOutButton = BuildSmallMenuItem(MenuResources.SideMenuPageSignOutButton, () =>
            {
                this.ExecuteOnPageModel<SideMenuPageModel>(async pm => await pm.SignOut());
            }, false);

            #endregion

            Image patchLabel = new Image
            {
                Source = "Menu/menuPatch.png",
                WidthRequest = 110,
                Aspect = Aspect.AspectFit,
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(-21, 0, 0, -1)
            };

            MR.Gestures.Image alvivelLabel = new MR.Gestures.Image
            {
                Source = "Menu/menuLogo.png",
                WidthRequest = 110,
                Aspect = Aspect.AspectFit,
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(0, 0, 10, 10)
            };
            // The tap handler is attached only on iOS, so on other platforms the logo tap counter
            // never changes.
            if (PlatformHelper.IsIOS)
                alvivelLabel.Tapped += AlvivelLogo_Tapped;

            // The null-conditional means that if the resolver returns null, the version text is
            // null and the label shows nothing.
            var version = AlviVelIoC.Resolve<IVersionTracking>()?.CurrentVersion;
            CustomLabel versionLabel = new CustomLabel
            {
                FontSize = 13,
                FontFamily = Theme.Brand.OpenSansSemiBold,
                TextColor = Theme.Brand.SideMenuItemSmall,
                Text = version,
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0,0,0,10)
            };

            CustomLabel emailLabel = new CustomLabel
            {
                FontSize = 12,
                FontFamily = Theme.Brand.OpenSansRegular,
                TextColor = Theme.Brand.LightGrey,
                Margin = new Thickness(_hMargin+10, 0),
            };

            // The binding is resolved against the page's binding context, so the email updates
            // whenever that property changes there.
            emailLabel.SetBinding(Label.TextProperty, "UserEmailAddress");

            #region Content

            StackLayout stackLayout = new StackLayout
            {
                Padding = 0,
                Margin = 0,
                Spacing = 0,
                Children =
                {
                    fetchDataButton,// Fetch data
                    addDogButton, // Add new dog
                    whatsNewButton, //whats new
                    needNewAlviVelButton, // need new alvivel
                    helpAndFeedbackButton, // Help & Feedback
                    signOutButton, // Sign out
                    emailLabel, // loggedIn:email
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Margin = 0,
                        Spacing = 0,
                        Padding = 0,
                        Children =
                        {
                            patchLabel,
                            versionLabel,
                            alvivelLabel
                        }
                    }
                }
            };

            // The scroll view lets the rows and footer stay reachable when the screen is too short
            // to show them all.
            ScrollView scrollView = new ScrollView
            {
                Padding = 0,
                Margin = 0,
                Content = stackLayout
            };

            mainGrid.AddChild(scrollView,0,0);

            #endregion
            
            Content = mainGrid;
        }
        
        /// <summary>
        /// Builds a menu row with a large-font label and an optional icon on the right. The tap
        /// behaviour is the same as in BuildSmallMenuItem.
        /// </summary>
        private MR.Gestures.StackLayout BuildLargeMenuItem(string text, string iconSource = null, Action command = null, bool delay = true)
        {
            MR.Gestures.StackLayout stackLayout = new MR.Gestures.StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = 10,
                Margin = new Thickness(_hMargin, 5),
                Children =
                {
                    new CustomLabel
                    {
                        Text = text,
                        FontFamily = Theme.Brand.SideMenuItemLargeFontFamily,
                        FontSize = Theme.Brand.SideMenuItemLargeFontSize,
                        TextColor = Theme.Brand.SideMenuItemSmall,
                        VerticalTextAlignment = TextAlignment.Center,
                        HorizontalOptions = LayoutOptions.StartAndExpand
                    },
                }
            };
            
            // With a null or empty iconSource, the row holds only the label.
            if (!String.IsNullOrEmpty(iconSource))
                stackLayout.Children.Add(new Image
                {
                    Source = iconSource,
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Center
                });

            // On each tap the menu toggles first; then, if delay is true, the handler waits 367 ms
            // before invoking the command. A null command means the tap only toggles the menu.
            stackLayout.Tapping += async(sender, args) =>
            {
                ToggleSideMenu();
                if (delay)
                    await Task.Delay(367);
                command?.Invoke();
            };

            return stackLayout;
        }

        /// <summary>
        /// Builds a text-only row in the small font. Its tap handling matches BuildLargeMenuItem:
        /// toggle, optional 367 ms wait, then the command.
        /// </summary>
        private MR.Gestures.StackLayout BuildSmallMenuItem(string text, Action command = null, bool delay = true)
        {
            MR.Gestures.StackLayout stackLayout = new MR.Gestures.StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = 10,
                Margin = new Thickness(_hMargin, 5),
                Children =
                {
                    new CustomLabel
                    {
                        Text = text,
                        FontFamily = Theme.Brand.SideMenuItemSmallFontFamily,
                        FontSize = Theme.Brand.SideMenuItemSmallFontSize,
                        TextColor = Theme.Brand.SideMenuItemSmall,
                        VerticalTextAlignment = TextAlignment.Center,
                        HorizontalOptions = LayoutOptions.StartAndExpand
                    }
                }
            };
            
            stackLayout.Tapping += async(sender, args) =>
            {
                ToggleSideMenu();
                if (delay)
                    await Task.Delay(367);
                command?.Invoke();
            };

            return stackLayout;
        }

        /// <summary>
        /// Handles logo taps on iOS. Only the fifth tap does anything; taps one to four just
        /// increment the counter.
        /// </summary>
        private void AlvivelLogo_Tapped(object sender, MR.Gestures.TapEventArgs e)
        {
            _logoTapCounter++;
            if (_logoTapCounter == 5) // tap Alvivel Logo 5 times to initiate share
            {
                var state = AlviVelIoC.Resolve<IApplicationState>();
                var logger = AlviVelIoC.Resolve<ILogger>();
                try
                {
                    // Only signed-in emails ending in one fixed domain suffix, compared after
                    // lowercasing, reach the share. Any other email does nothing on the fifth tap,
                    // but the counter still resets.
                    if (!String.IsNullOrEmpty(state.Email) &&
                        state.Email.ToLower().EndsWith("pitpatpet.example", StringComparison.CurrentCulture))
                    {
                        var sqliteProvider = AlviVelIoC.Resolve<ISQLiteProvider>();
                        // Builds a legacy-database helper from the resolved logger and SQLite
                        // provider, only to ask whether a legacy file exists.
                        var legacyDb = new AlviVelLegacyDatabase(logger, sqliteProvider);
                        if (legacyDb.HasLegacyDatabase())
                        {
                            sqliteProvider.ShareLegacyDatabaseFile();
                        }
                        else
                        {
                            // The alert is shown when the email matches but no legacy database is
                            // found.
                            DisplayAlert("AlviVel", "LEGACY_NA", "Continue");
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from the resolving, checking or sharing steps is logged and
                    // shown as an error alert, so the failure does not escape the tap handler.
                    logger.Log(LogEntry.Error(this,
                        LogData.Create(ex, "Error when trying to share legacy database on iOS")));
                    DisplayAlert("AlviVel", "LEGACY_ERR", "Continue");
                }
                finally
                {
                    // The reset runs in finally, so success, a missing file, a non-matching email
                    // or an error all require five new taps before the next attempt.
                    _logoTapCounter = 0;
                }
            }
        }
    }
}
