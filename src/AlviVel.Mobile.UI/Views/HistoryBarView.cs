/*
 * Shows one day of activity history as a rounded bar with the day's exercise minutes and date
 * drawn over it, all three stacked in grid cell 0,0. When the binding context becomes an
 * ActivityDayDto, its figures are copied into the bindable properties and DrawScaledBar sizes the
 * bar from exercise minutes against the goal, using half the screen width as the scale. The label
 * texts, minutes opacity and bar colour come from bindings to the same DTO through converters.
 */
using Xamarin.Forms;

using AlviVel.Mobile.UI.Converters;
using AlviVel.Mobile.UI.Controls;
using AlviVel.Mobile.UI.Extensions;
using AlviVel.Mobile.UI.Theme;
using AlviVel.Mobile.UI.Utilities;
using AlviVel.Mobile.Interfaces.DeviceDisplay;
using AlviVel.Mobile.DependencyInjection;

using AlviVel.Activity.AppService.DataTransfer.Dtos;

using FFImageLoading.Forms;

namespace AlviVel.Mobile.UI.Views
{
	public class HistoryBarView : Grid
	{
		public static readonly BindableProperty GoalProperty = BindableProperty.Create(nameof(Goal), typeof(int), typeof(HistoryBarView), default(int), BindingMode.TwoWay);
		public static readonly BindableProperty ExerciseProperty = BindableProperty.Create(nameof(Exercise), typeof(int), typeof(HistoryBarView), default(int), BindingMode.TwoWay);
		public static readonly BindableProperty PotteringProperty = BindableProperty.Create(nameof(Pottering), typeof(int), typeof(HistoryBarView), default(int), BindingMode.TwoWay);
		public static readonly BindableProperty RestingProperty = BindableProperty.Create(nameof(Resting), typeof(int), typeof(HistoryBarView), default(int), BindingMode.TwoWay);
		public static readonly BindableProperty FormattedDateProperty = BindableProperty.Create(nameof(FormattedDate), typeof(string), typeof(HistoryBarView), default(string), BindingMode.TwoWay);

		public const int MIN_BAR_WIDTH = 150;

		private readonly RoundedBoxView _bar;
		private readonly ContentView _minutesHolder;
		private readonly ContentView _dayHolder;

		public HistoryBarView()
		{
			WidthRequest = MIN_BAR_WIDTH;
			HeightRequest = 34;
			TranslationX = -20;

			_bar = new RoundedBoxView()
			{
				HeightRequest = 34,
				CornerRadius = (34d / 2d),
				WidthRequest = MIN_BAR_WIDTH,
				BackgroundColor = Brand.DogHistoryBarNoData,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				HorizontalOptions = LayoutOptions.StartAndExpand,
			};

			_minutesHolder = new ContentView
			{
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				InputTransparent = true
			};

			var minutesLabel = new CustomLabel
			{
				HorizontalOptions = LayoutOptions.End,
				FontSize = Brand.DogHistoryBarMinutesFontSize,
				FontFamily = Brand.UbuntuMedium,
				TextColor = Color.White,
				Text = string.Empty,
				TranslationX = -10
			};
			minutesLabel.SetBinding(Label.TextProperty, nameof(ActivityDayDto.ExerciseMinutes));
			// OneTime means later property-change notifications from the DTO do not update the
			// opacity.
			minutesLabel.SetBinding(OpacityProperty, nameof(ActivityDayDto.HasMetExerciseGoal), BindingMode.OneTime, new DogHistoryMinuteOpacityColourConverter(0.75));

			_minutesHolder.Content = minutesLabel;

			_dayHolder = new ContentView
			{
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				InputTransparent = true
			};

			var dayLabel = new CustomLabel
			{
				HorizontalOptions = LayoutOptions.Start,
				FontSize = Brand.DogHistoryBarFontSize,
				FontFamily = Brand.DogHistoryBarFontFamily,
				TextColor = Color.White,
				Text = string.Empty,
				Margin = new Thickness(30, 0, 0, 0)
			};
			dayLabel.SetBinding(Label.TextProperty, nameof(ActivityDayDto.FormattedDate));

			_dayHolder.Content = dayLabel;
			// The "." path hands the whole DTO to the converter, so the colour can depend on any
			// of its fields.
			_bar.SetBinding(BackgroundColorProperty, ".", BindingMode.OneWay, new DogHistoryDayColorConverter());

			// The order of adding sets the stacking: the bar is at the back and the two label
			// holders sit on top of it. The holders are input transparent, so they do not take
			// touches.
			this.AddChild(_bar, 0, 0);
			this.AddChild(_minutesHolder, 0, 0);
			this.AddChild(_dayHolder, 0, 0);
		}

		public int Goal
		{
			get => (int)GetValue(GoalProperty);
			set => SetValue(GoalProperty, value);
		}

		public int Exercise
		{
			get => (int)GetValue(ExerciseProperty);
			set => SetValue(ExerciseProperty, value);
		}

		public int Pottering
		{
			get => (int)GetValue(PotteringProperty);
			set => SetValue(PotteringProperty, value);
		}

		public int Resting
		{
			get => (int)GetValue(RestingProperty);
			set => SetValue(RestingProperty, value);
		}

		public string FormattedDate
		{
			get => (string)GetValue(FormattedDateProperty);
			set => SetValue(FormattedDateProperty, value);
		}

		public void DrawScaledBar(int exerciseMinutes, int goal)
		{
			// On Android this width is replaced by the display's pixel width divided by its scale.
			var screenWidth = Application.Current.MainPage.Width;

			if (PlatformHelper.IsAndroid)
			{
				IDeviceDisplay deviceDisplay = StaticServiceProvider.GetRequiredService<IDeviceDisplay>();
				screenWidth = deviceDisplay.Width / deviceDisplay.Scale;
			}

			var halfScreenWidth = screenWidth / 2;

			// A goal below 1 would make the ratios below divide by zero or go negative, so the bar
			// stays at the minimum width.
			if (goal < 1)
			{
				WidthRequest = MIN_BAR_WIDTH;
				_bar.WidthRequest = WidthRequest;
				_minutesHolder.WidthRequest = _bar.WidthRequest;
				_dayHolder.WidthRequest = _bar.WidthRequest;
				return;
			}

			// For example, a 400-wide screen gives halfScreenWidth 200, spaceLeftOver 50 and
			// availableToScale 150.
			var spaceLeftOver = halfScreenWidth - MIN_BAR_WIDTH; // second half-screen minus 150
			var availableToScale = halfScreenWidth - 50;

			// Under the goal, the bar grows from 150 toward the half-screen width. With half 200
			// and 30 of 60 minutes: addForMinBar 10, minusToEncompass 40, 0.5 * 40 = 20, so the
			// width is 180. With zero minutes the width stays at 150.
			if (exerciseMinutes < goal)
			{
				var addForMinBar = exerciseMinutes > 0 ? 10 : 0;
				var minusToEncompass = spaceLeftOver - addForMinBar;

				// Clamping stops a screen narrower than the minimum bar from shrinking the bar
				// below 150 plus the offset.
				if (minusToEncompass < 0)
					minusToEncompass = 0;

				var percentOfGoal = (double)exerciseMinutes / (double)goal;

				WidthRequest = (double)MIN_BAR_WIDTH + addForMinBar + (percentOfGoal * minusToEncompass);
				_bar.WidthRequest = WidthRequest;
			}
			else
			{
				var startWithMinBar = 20; // 20, yes, not 10. Why? Sometimes design just throws a wobbly

				if (goal == exerciseMinutes)
				{
					// With half 200 this gives 220, which is wider than any under-goal bar (at
					// most 200 here).
					WidthRequest = startWithMinBar + halfScreenWidth;
					_bar.WidthRequest = WidthRequest;
				}
				else
				{
					// Over the goal, the extra width is availableToScale * (1 - goal / minutes).
					// With half 200 and 120 of 60 minutes: ratio 2, scaledBack 75, scaleAmount 75,
					// so the width is 295. As the ratio grows, the width approaches 20 + 200 + 150
					// = 370 but never reaches it.
					var percentOfMinutesApplicable = ((double)exerciseMinutes / (double)goal);
					var scaledBack = availableToScale / percentOfMinutesApplicable;
					var scaleAmount = availableToScale - scaledBack;
					WidthRequest = startWithMinBar + halfScreenWidth + scaleAmount;
					_bar.WidthRequest = WidthRequest;
				}
			}

			// The holders take the bar's width so the right-aligned minutes label sits at the
			// bar's right end.
			_minutesHolder.WidthRequest = _bar.WidthRequest;
			_dayHolder.WidthRequest = _bar.WidthRequest;
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();

			// Any other kind of context leaves the properties and the width as they were.
			if (BindingContext is ActivityDayDto activityDayDto)
			{
				Goal = activityDayDto.ExerciseGoal;
				Exercise = activityDayDto.ExerciseMinutes;
				Pottering = activityDayDto.PotteringMinutes;
				Resting = activityDayDto.RestingMinutes;
				DrawScaledBar(activityDayDto.ExerciseMinutes, activityDayDto.ExerciseGoal);
			}
		}
	}
}
