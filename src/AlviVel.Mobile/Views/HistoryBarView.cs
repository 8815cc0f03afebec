/*
 * Draws one day's exercise as a rounded horizontal bar whose width is scaled against half the
 * screen width. The constructor stacks a rounded box and an input-transparent holder for the
 * minutes label in one grid cell, and colors the box through a converter applied to the whole
 * binding context. When the binding context becomes a DogHistoryDayViewModel,
 * OnBindingContextChanged copies its values into the bindable properties and calls DrawScaledBar.
 * DrawScaledBar gives the view, the box and the label holder the same width, so the label follows
 * the bar's right end. The bindable properties have no change callbacks, so setting them alone
 * never resizes the bar.
 */
using System;
using AlviVel.Common.Logging;
using AlviVel.Mobile.Converters;
using AlviVel.Mobile.Controls;
using AlviVel.Mobile.Extensions;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.Services.Device;
using AlviVel.Mobile.Theme;
using AlviVel.Mobile.Utilities;
using AlviVel.Mobile.ViewModels;
using Xamarin.Forms;

namespace AlviVel.Mobile.Views
{
        public class HistoryBarView : Grid
        {
                readonly RoundedBoxView _bar;
                readonly ContentView _minutesHolder;

                /// <summary>
                /// Width for a day with no goal or no exercise, and the base that every below-goal
                /// width grows from.
                /// </summary>
                public const int MIN_BAR_WIDTH = 150;

                public HistoryBarView()
                {
                        WidthRequest = MIN_BAR_WIDTH;
                        HeightRequest = 34;
                        // The whole view is shifted 20 units left. DrawScaledBar adds 20 to
                        // at-goal and over-goal widths, so the visible right end of an at-goal bar
                        // lands at half the screen width from the row's left edge.
                        TranslationX = -20;

                        // A CornerRadius of 17 is half the 34-unit height, which makes both ends
                        // fully round.
                        _bar = new RoundedBoxView
                        {
                                HeightRequest = 34,
                                CornerRadius = 17,
                                WidthRequest = MIN_BAR_WIDTH,
                                BackgroundColor = Brand.DogHistoryBarNoData,
                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                HorizontalOptions = LayoutOptions.StartAndExpand
                        };

                        // The holder is given the bar's width, so the End-aligned label, pulled 10
                        // units inward by its TranslationX, sits just inside the bar's right end.
                        // InputTransparent lets touches pass to the views beneath it.
                        _minutesHolder = new ContentView
                        {
                                HorizontalOptions = LayoutOptions.Start,
                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                InputTransparent = true
                        };

                        var label = new CustomLabel
                        {
                                HorizontalOptions = LayoutOptions.End,
                                FontSize = Brand.DogHistoryBarMinutesFontSize,
                                FontFamily = Brand.OpenSansSemiBold,
                                TextColor = Color.White,
                                Text = string.Empty,
                                TranslationX = -10,
                        };

                        // Shows the day's raw ExerciseMinutes value as text.
                        label.SetBinding(Label.TextProperty, "ExerciseMinutes");
                        _minutesHolder.Content = label;

                        // The path "." passes the whole binding context to
                        // DogHistoryDayColorConverter, so the color can depend on any of the day's
                        // values; the NoData color above shows until this binding supplies a
                        // value.
                        _bar.SetBinding(VisualElement.BackgroundColorProperty, ".", mode: BindingMode.OneWay, converter: new DogHistoryDayColorConverter());

                        this.AddChild(_bar, 0, 0);
                        this.AddChild(_minutesHolder, 0, 0);
                }

                /// <summary>
                /// Goal, Exercise, Pottering and Resting are plain stored values with no change
                /// callbacks, so setting them does not redraw; DrawScaledBar takes its inputs as
                /// arguments instead.
                /// </summary>
                public static readonly BindableProperty GoalProperty =
                        BindableProperty.Create(nameof(Goal), typeof(int), typeof(HistoryBarView), default(int));

                public int Goal
                {
                        get { return (int)GetValue(GoalProperty); }
                        set { SetValue(GoalProperty, value); }
                }

                public static readonly BindableProperty ExerciseProperty =
                        BindableProperty.Create(nameof(Exercise), typeof(int), typeof(HistoryBarView), default(int));

                public int Exercise
                {
                        get { return (int)GetValue(ExerciseProperty); }
                        set { SetValue(ExerciseProperty, value); }
                }

                public static readonly BindableProperty PotteringProperty =
                        BindableProperty.Create(nameof(Pottering), typeof(int), typeof(HistoryBarView), default(int));

                public int Pottering
                {
                        get { return (int)GetValue(PotteringProperty); }
                        set { SetValue(PotteringProperty, value); }
                }

                public static readonly BindableProperty RestingProperty =
                        BindableProperty.Create(nameof(Resting), typeof(int), typeof(HistoryBarView), default(int));

                public int Resting
                {
                        get { return (int)GetValue(RestingProperty); }
                        set { SetValue(RestingProperty, value); }
                }

                public void DrawScaledBar(int exerciseMinutes, int goal)
                {
                        // On Android the width comes from the IDisplay service instead, dividing
                        // its Width by its Scale.
                        var screenWidth = Application.Current.MainPage.Width;
                        if (PlatformHelper.IsAndroid)
                        {
                                var display = AlviVelIoC.Resolve<IDisplay>();
                                screenWidth = display.Width / display.Scale;
                        }
                        // Half the screen width is the reference: below-goal bars grow toward it,
                        // at-goal bars reach it, and over-goal bars pass it.
                        var halfWidth = screenWidth / 2;

                        // A goal of zero or less gets no scaling and a fixed width of 150; the
                        // label holder is updated here because the early return skips the last
                        // line of the method.
                        if (goal < 1)
                        {
                                WidthRequest = MIN_BAR_WIDTH;
                                _bar.WidthRequest = WidthRequest;
                                _minutesHolder.WidthRequest = _bar.WidthRequest;
                                return;
                        }

                        // For a 360-wide screen, halfWidth is 180, so goalMax is 30 and
                        // overGoalMax is 130. On screens narrower than 300, goalMax is negative,
                        // and the clamp below keeps below-goal bars at 150 plus the bonus.
                        var goalMax = halfWidth - MIN_BAR_WIDTH;
                        var overGoalMax = halfWidth - 50;

                        if (exerciseMinutes < goal)
                        {
                                // Any exercise above zero adds 10 units, so a day with a little
                                // exercise is visibly longer than a day with none.
                                var bonusWidth = exerciseMinutes > 0 ? 10 : 0;

                                var maxWidth = goalMax - bonusWidth;
                                if (maxWidth < 0) maxWidth = 0;

                                // With halfWidth 180, a goal of 60 and 30 minutes: the bonus is
                                // 10, maxWidth is 20 and the ratio is 0.5, so the width is 150 +
                                // 10 + 10 = 170. At 0 minutes the width is 150, and just under the
                                // goal it nears 180.
                                var times = (double)exerciseMinutes / goal;
                                WidthRequest = MIN_BAR_WIDTH + bonusWidth + (times * maxWidth);
                                _bar.WidthRequest = WidthRequest;
                        }
                        else
                        {
                                var bonusWidth = 20;

                                // At exactly the goal, with halfWidth 180, the width is 20 + 180 =
                                // 200, and the 20-unit left shift puts the visible right end at
                                // 180.
                                if (goal == exerciseMinutes)
                                {
                                        WidthRequest = bonusWidth + halfWidth;
                                        _bar.WidthRequest = WidthRequest;
                                }
                                else
                                {
                                        // Above the goal, the extra length is overGoalMax × (1 −
                                        // goal/exercise), which grows more slowly as the ratio
                                        // rises. With halfWidth 180, a goal of 60 and 120 minutes:
                                        // the ratio is 2, barWidth is 65, the reduction is 65, and
                                        // the width is 20 + 180 + 65 = 265. As minutes grow
                                        // without bound, the width nears 20 + 180 + 130 = 330.
                                        var times = (double)exerciseMinutes / goal;
                                        var barWidth = overGoalMax / times;
                                        var barWidthReduction = overGoalMax - barWidth;

                                        WidthRequest = bonusWidth + halfWidth + barWidthReduction;
                                        _bar.WidthRequest = WidthRequest;
                                }
                        }
                        // Keeps the label holder at the bar's width so the minutes label follows
                        // the bar's right end.
                        _minutesHolder.WidthRequest = _bar.WidthRequest;
                }

                /// <summary>
                /// The base call runs first and passes the new context on to child views, so the
                /// label text and box color bindings update before the bar is resized.
                /// </summary>
                protected override void OnBindingContextChanged()
                {
                        base.OnBindingContextChanged();
                        try
                        {
                                // Any other context, including null, leaves the stored values and
                                // the current width unchanged.
                                if (BindingContext is DogHistoryDayViewModel vm)
                                {
                                        Goal = vm.ExerciseGoal;
                                        Exercise = vm.ExerciseMinutes;
                                        Pottering = vm.PotteringMinutes;
                                        Resting = vm.RestingMinutes;
                                        DrawScaledBar(vm.ExerciseMinutes, vm.ExerciseGoal);
                                }
                        }
                        catch (Exception ex)
                        {
                                // Any exception from reading the view model, resolving services or
                                // sizing is logged as a warning and not rethrown; the bar keeps
                                // whatever width it had.
                                AlviVelIoC.Resolve<ILogger>().Log(LogEntry.Warn(this, LogData.Create(ex,
                                                                                                    "Error mapping binding context for DogHistoryBarView")));

                                return;
                        }
                }
        }
}
