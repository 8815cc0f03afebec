/*
 * Builds a grouped list of daily dog history rows entirely in code. A group header template shows
 * each group's date and goals-met text through the group's Key. An item template lays out one day:
 * a centered one-unit line, a HistoryBarView sized from the day's exercise against its goal, the
 * day's date, a star shown when the goal was met and a sync icon shown when the day needs syncing.
 * Tapping a row's sync icon runs the list's own SyncTappedCommand, which every row reaches by
 * binding back to the list. All styling comes from Brand values and fixed sizes set in the
 * constructor.
 */
using System.Windows.Input;
using AlviVel.Mobile.Extensions;
using AlviVel.Mobile.Theme;
using Xamarin.Forms;

namespace AlviVel.Mobile.Views
{
        /// <summary>
        /// All layout, templates and list settings are applied in the constructor; the class
        /// overrides no members of the base list.
        /// </summary>
        public class DogHistoryItemView : MR.Gestures.ListView
        {
                /// <summary>
                /// Bindable so a page can bind a view model command to it; the default value is
                /// null.
                /// </summary>
                public static readonly BindableProperty SyncTappedCommandProperty =
                        BindableProperty.Create(nameof(SyncTappedCommand), typeof(ICommand), typeof(DogHistoryItemView), default(ICommand));

                public ICommand SyncTappedCommand
                {
                        get { return (ICommand)GetValue(SyncTappedCommandProperty); }
                        set { SetValue(SyncTappedCommandProperty, value); }
                }

                public static readonly BindableProperty RowTappedCommandProperty =
                        BindableProperty.Create(nameof(RowTappedCommand), typeof(ICommand), typeof(DogHistoryItemView), default(ICommand));

                public ICommand RowTappedCommand
                {
                        get { return (ICommand)GetValue(RowTappedCommandProperty); }
                        set { SetValue(RowTappedCommandProperty, value); }
                }

                public event RowTappedHandler RowTapped;
                public delegate void RowTappedHandler();

                /// <summary>
                /// RetainElement makes the list build a cell for each item rather than recycling
                /// cells between items, so each row's views, including HistoryBarView, keep the
                /// item they were made for.
                /// </summary>
                public DogHistoryItemView() : base(ListViewCachingStrategy.RetainElement)
                {
                        VerticalOptions = LayoutOptions.FillAndExpand;
                        // With uneven rows allowed, each cell's own Height applies, which is 60
                        // for headers and 59 for day rows, instead of one uniform row height.
                        HasUnevenRows = true;
                        SeparatorVisibility = SeparatorVisibility.None;
                        SeparatorColor = Color.Transparent;
                        BackgroundColor = Color.White;

                        var groupTemplate = new DataTemplate(() =>
                        {
                                // The header row is a fixed 60 units high and split 4:1, so the
                                // date gets four fifths of the width and the goal text and star
                                // share the last fifth.
                                var root = new Grid
                                {
                                        BackgroundColor = Brand.DogHistoryHeaderBg,
                                        RowDefinitions = new RowDefinitionCollection
                                        {
                                                new RowDefinition
                                                {
                                                        Height= new GridLength(60)
                                                }
                                        },
                                        ColumnDefinitions = new ColumnDefinitionCollection
                                        {
                                                new ColumnDefinition
                                                {
                                                        Width = new GridLength(4,GridUnitType.Star)
                                                },
                                                new ColumnDefinition
                                                {
                                                        Width = new GridLength(1,GridUnitType.Star)
                                                }
                                        }
                                };

                                // Both borders are one unit high and go in the same cell; Start
                                // and End pin them to the top and bottom edges of the 60-unit row,
                                // drawing a line above and below the header.
                                var topBorder = new ContentView
                                {
                                        HeightRequest = 1,
                                        BackgroundColor = Brand.DogHistoryHeaderBorderTop,
                                        VerticalOptions = LayoutOptions.Start
                                };

                                var bottomBorder = new ContentView
                                {
                                        HeightRequest = 1,
                                        BackgroundColor = Brand.DogHistoryHeaderBorderBottom,
                                        VerticalOptions = LayoutOptions.End
                                };

                                var dateText = new Label
                                {
                                        FontAttributes = FontAttributes.Bold,
                                        FontFamily = Brand.DogHistoryHeaderLargeFontFamily,
                                        FontSize = Brand.DogHistoryHeaderLargeFontSize,
                                        TextColor = Brand.DogHistoryHeaderTextSelected,
                                        VerticalOptions = LayoutOptions.Center,
                                        Margin = new Thickness(15, 0, 0, 0)
                                };
                                // A header's binding context is the group object, so this path
                                // goes through its Key; the group type must expose a Key that has
                                // FormattedDate and ExerciseGoalsMet.
                                dateText.SetBinding(Label.TextProperty, "Key.FormattedDate");

                                // The 45-unit right margin keeps the text clear of the star, which
                                // is 24 wide and sits 15 from the right edge (15 + 24 = 39),
                                // leaving a 6-unit gap.
                                var goalText = new Label
                                {
                                        HorizontalTextAlignment = TextAlignment.End,
                                        FontFamily = Brand.OpenSansRegular,
                                        TextColor = Brand.DogHistoryHeaderTextSelected,
                                        FontSize = 12,
                                        VerticalOptions = LayoutOptions.Center,
                                        Margin = new Thickness(0, 0, 45, 0)
                                };
                                goalText.SetBinding(Label.TextProperty, "Key.ExerciseGoalsMet");

                                // Unlike the star in day rows, this one has no visibility binding,
                                // so it appears in every header.
                                var goalIcon = new Image
                                {
                                        Source = "History/goalStar.png",
                                        WidthRequest = 24,
                                        HeightRequest = 24,
                                        Aspect = Aspect.AspectFit,
                                        HorizontalOptions = LayoutOptions.End,
                                        VerticalOptions = LayoutOptions.Center,
                                        Margin = new Thickness(0, 0, 15, 0),
                                };

                                // The 1, 2 arguments stretch the borders across both columns; the
                                // goal text and the star then share column 1, the text stopping
                                // short of the star through its margin.
                                root.AddChild(topBorder, 0, 0, 1, 2);
                                root.AddChild(bottomBorder, 0, 0, 1, 2);
                                root.AddChild(dateText, 0, 0);
                                root.AddChild(goalText, 0, 1);
                                root.AddChild(goalIcon, 0, 1);
                                return new ViewCell
                                {
                                        View = root,
                                        Height = 60
                                };
                        });

                        // A day row's binding context is a single item from a group; the paths
                        // below and HistoryBarView's own context handling both read it.
                        var dataTemplate = new DataTemplate(() =>
                        {
                                var root = new Grid
                                {
                                        RowDefinitions = new RowDefinitionCollection
                                        {
                                                new RowDefinition
                                                {
                                                        Height = new GridLength(60)
                                                }
                                        },
                                        ColumnDefinitions = new ColumnDefinitionCollection
                                        {
                                                new ColumnDefinition
                                                {
                                                        Width = new GridLength(4,GridUnitType.Star)
                                                },
                                                new ColumnDefinition
                                                {
                                                        Width = new GridLength(1,GridUnitType.Star)
                                                }
                                        }
                                };

                                // A one-unit-wide vertical line at the row's horizontal center;
                                // stacked rows join into a continuous line down the list.
                                // HistoryBarView scales bars against half the screen width, so an
                                // at-goal bar ends near this line when the list spans the screen.
                                var bgView = new BoxView
                                {
                                        BackgroundColor = Brand.DogHistoryBarSwimlaneLine,
                                        WidthRequest = 1,
                                        HorizontalOptions = LayoutOptions.Center
                                };

                                // White text drawn on top of the history bar, which occupies the
                                // same cell.
                                var dateText = new Label
                                {

                                        FontFamily = Brand.DogHistoryBarFontFamily,
                                        FontSize = Brand.DogHistoryBarFontSize,
                                        TextColor = Color.White,
                                        VerticalTextAlignment = TextAlignment.Center,
                                        Margin = new Thickness(15, 0, 0, 0)
                                };
                                dateText.SetBinding(Label.TextProperty, "FormattedDate");

                                var goalIcon = new Image
                                {
                                        Source = "History/goalStar.png",
                                        WidthRequest = 24,
                                        HeightRequest = 24,
                                        Aspect = Aspect.AspectFit,
                                        HorizontalOptions = LayoutOptions.End,
                                        VerticalOptions = LayoutOptions.Center,
                                        Margin = new Thickness(0, 0, 15, 0),
                                };
                                // The star shows only for days whose HasMetExerciseGoal is true.
                                goalIcon.SetBinding(VisualElement.IsVisibleProperty, "HasMetExerciseGoal");

                                // The 15-unit padding around the 24-unit image enlarges the tap
                                // area; the icon starts hidden and the NeedsSync binding below
                                // decides its visibility once a context is set.
                                var syncIcon = new MR.Gestures.ContentView
                                {
                                        Padding = new Thickness(15),
                                        Content = new Image
                                        {
                                                Source = "History/syncRequired.png",
                                                HeightRequest = 24,
                                                Aspect = Aspect.AspectFit,
                                        },
                                        HorizontalOptions = LayoutOptions.End,
                                        IsVisible = false,
                                        VerticalOptions = LayoutOptions.Center
                                };
                                // The command is bound to this list's SyncTappedCommand, so setting
                                // it after the rows have been made also reaches rows already built.
                                // The command gets no row-specific parameter here.
                                syncIcon.SetBinding(MR.Gestures.ContentView.TappingCommandProperty, new Binding(nameof(SyncTappedCommand), source: this));
                                syncIcon.SetBinding(VisualElement.IsVisibleProperty, "NeedsSync");

                                // These bindings feed the bar's stored properties, but the bar's
                                // width comes from its own handling of the view model when its
                                // binding context changes, not from these values.
                                var historyBar = new HistoryBarView();
                                historyBar.SetBinding(HistoryBarView.GoalProperty, "ExerciseGoal");
                                historyBar.SetBinding(HistoryBarView.ExerciseProperty, "ExerciseMinutes");
                                historyBar.SetBinding(HistoryBarView.PotteringProperty, "PotteringMinutes");
                                historyBar.SetBinding(HistoryBarView.RestingProperty, "RestingMinutes");

                                // Children added later are drawn on top, so the center line sits
                                // behind the bar, and the date, star and sync icon sit over it.
                                // The star and sync icon share column 1 and both align to the end,
                                // so they overlap when both are visible.
                                root.AddChild(bgView, 0, 0, 1, 2);
                                root.AddChild(historyBar, 0, 0, 1, 2);
                                root.AddChild(dateText, 0, 0);
                                root.AddChild(goalIcon, 0, 1);
                                root.AddChild(syncIcon, 0, 1);

                                // With uneven rows on, this Height sets the row height for day
                                // cells.
                                return new ViewCell
                                {
                                        View = root,
                                        Height = 59
                                };
                        });

                        // Grouping must be on for GroupHeaderTemplate to be used; ItemsSource is
                        // then read as a list of groups, each an enumerable of day items.
                        IsGroupingEnabled = true;
                        GroupHeaderTemplate = groupTemplate;
                        ItemTemplate = dataTemplate;
                }
        }
}
