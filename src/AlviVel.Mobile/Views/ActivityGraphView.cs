/*
 * Draws one day of activity as a filled spline area. The x-axis runs over minutes 0 to 1440 and
 * the y-axis over -2 to 212, with fixed hour lines at 6, 12 and 18, a drag-controlled selection
 * marker and a "now" marker. Changing any of the three bindable properties rebuilds the series
 * through UpdateGraph. The touch handlers move the selection marker and pass the selected minute
 * to a BindingContext that implements ITouchableGraph. They also send messages that disable the
 * side menu while a touch is active and re-enable it afterwards. _touchDown is shared between the
 * touch handlers and the side-menu handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OxyPlot;
using AlviVel.Mobile.Controls;
using AlviVel.Mobile.Extensions;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.Services.Device;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.Theme;
using AlviVel.Mobile.Utilities;
using AlviVel.Mobile.ViewModels;
using Xamarin.Forms;
using OxyPlot.Annotations;
using OxyPlot.Axes;
using OxyPlot.Series;
using AlviVel.Mobile.Resources;
using Color = Xamarin.Forms.Color;

namespace AlviVel.Mobile.Views
{
	public class ActivityGraphView : ContentView, IDisposable
	{
		/// <summary>
		/// Every new Data value rebuilds the series with the current FillColor.
		/// </summary>
		public static readonly BindableProperty DataProperty =
			BindableProperty.Create<ActivityGraphView, IList<ActivityBlockIncludingCumulativeDayValues>>(p => p.Data, default(IList<ActivityBlockIncludingCumulativeDayValues>), BindingMode.OneWay, default(BindableProperty.ValidateValueDelegate<IList<ActivityBlockIncludingCumulativeDayValues>>), OnDataChanged);

		/// <summary>
		/// A change redraws from the current Data and FillColor, but UpdateGraph only moves the now
		/// marker when Data has at least one block.
		/// </summary>
		public static readonly BindableProperty NowMarkerTimeProperty =
			BindableProperty.Create<ActivityGraphView, Common.Time.TimeOfDay>(p => p.NowMarkerTime, default(Common.Time.TimeOfDay), BindingMode.OneWay, default(BindableProperty.ValidateValueDelegate<Common.Time.TimeOfDay>), OnNowMarkerTimeChanged);

		public static readonly BindableProperty FillColorProperty =
			BindableProperty.Create<ActivityGoalView, Color>(p => p.FillColor, Color.Black, BindingMode.OneWay, default(BindableProperty.ValidateValueDelegate<Color>), OnFillColorChanged);


		/// <summary>
		/// The now marker, positioned in minutes by UpdateGraph; an X of -10 lies left of the
		/// x-axis minimum of 0, so the line is off the plot.
		/// </summary>
		LineAnnotation _nowAnnotation;

		/// <summary>
		/// The y-axis bounds; MaxY is also the base height for the hour labels and the top of the
		/// selection marker.
		/// </summary>
		private const int MaxY = 212;
		private const int MinY = -2;
		/// <summary>
		/// True from the first TouchStarted until TouchCompleted; it blocks repeated start handling
		/// and tells HandleSideMenuMessage that a touch is still open.
		/// </summary>
		bool _touchDown;


		readonly PlotModel _model;
		readonly IDisplay _display;
		readonly IMessenger _messenger;

		/// <summary>
		/// Only this constructor subscribes to side-menu messages; the two-argument constructor
		/// used directly does not.
		/// </summary>
		public ActivityGraphView() : this(AlviVelIoC.Resolve<IDisplay>(), AlviVelIoC.Resolve<IMessenger>())
		{
			_messenger.Subscribe<SideMenuMessage>(this, HandleSideMenuMessage);
		}

		private void HandleSideMenuMessage(object sender, SideMenuMessage message)
		{
			// On Android, toggling the side menu mid-touch raises a synthetic TouchCompleted,
			// which hides the marker, clears the selected minute and re-enables the side menu.
			if (PlatformHelper.IsAndroid && message.PresentationStatus == SideMenuMessage.Status.Toggle && _touchDown)
			{
				try
				{
					_model?.HandleTouchCompleted(new object(), new OxyTouchEventArgs());
				}
				catch (Exception e)
				{
					var innerException = e.InnerException;
				}
			}
		}

		public ActivityGraphView(IDisplay display, IMessenger messenger)
		{
			_display = display;
			_messenger = messenger;

			_model = new PlotModel();

			// 24 * 60 minutes, so one x unit is one minute of the day.
			const int maxX = 1440;
			_model.PlotAreaBorderColor = Color.Transparent.ToOxyColor();
			_model.Axes.Add(new LinearAxis
			{
				Position = AxisPosition.Left,
				Minimum = MinY,
				Maximum = MaxY,
				IsAxisVisible = false
			});
			_model.Axes.Add(new LinearAxis
			{
				Position = AxisPosition.Bottom,
				Minimum = 0,
				Maximum = maxX,
				IsAxisVisible = false
			});

			// Converts the hour to minutes, e.g. 18 gives 1080. The label sits at MaxY plus the
			// offset: 216 on iOS, 212 on Android. The Android font scales with the display, e.g. 7
			// * 2 = 14. Any other platform throws, so the constructor fails there.
			void AddHourLineAnnotation(int hour, string text)
			{
				var time = hour * 60;
				var col = Brand.LightGrey.ToOxyColor();

				double fonstSize;
				int yoffSet;
				switch (Device.RuntimePlatform)
				{
					case Device.Android:
						fonstSize = 7 * _display.Scale;
						yoffSet = 0;
						break;
					case Device.iOS:
						fonstSize = 11;
						yoffSet = 4;
						break;
					default:
						throw new PlatformNotSupportedException();
				}

				// Drawn below the series, and the line stops at 182 so the label above it stays
				// clear.
				_model.Annotations.Add(new LineAnnotation
				{
					Layer = AnnotationLayer.BelowSeries,
					Type = LineAnnotationType.Vertical,
					LineStyle = LineStyle.Solid,
					X = time,
					MaximumY = 182,
					Color = col,
					Text = text,
					TextColor = col,
					Font = _model.DefaultFont,
					FontSize = fonstSize,
					TextPosition = new DataPoint(time, MaxY + yoffSet),
					TextOrientation = AnnotationTextOrientation.Horizontal,
					TextHorizontalAlignment = HorizontalAlignment.Center
				});
			}

			AddHourLineAnnotation(6, CommonResources.SixAm);
			AddHourLineAnnotation(12, CommonResources.TwelveMidDay);
			AddHourLineAnnotation(18, CommonResources.SixPm);

			// The selection marker, captured by the three touch handlers; it starts at -10, off
			// the plot.
			var customAnnotation = new LineAnnotation
			{
				Layer = AnnotationLayer.AboveSeries,
				Type = LineAnnotationType.Vertical,
				LineStyle = LineStyle.Solid,
				X = -10,
				MaximumY = MaxY,
				StrokeThickness = 3,
				Color = Brand.DarkGreyBlue.ToOxyColor(),
				Text = "",
				TextColor = Brand.LightGrey.ToOxyColor(),
				Font = Brand.OpenSansRegular,
				TextPosition = new DataPoint(1080, 216),
				TextOrientation = AnnotationTextOrientation.Horizontal,
				TextHorizontalAlignment = HorizontalAlignment.Center
			};
			_model.Annotations.Add(customAnnotation);

			// Shorter (196) and thinner than the selection marker, so the two stay distinguishable
			// when they overlap.
			_nowAnnotation = new LineAnnotation
			{
				Layer = AnnotationLayer.AboveSeries,
				Type = LineAnnotationType.Vertical,
				LineStyle = LineStyle.Solid,
				X = -10,
				MaximumY = 196,
				StrokeThickness = 1,
				Color = Brand.DarkGreyBlue.ToOxyColor(),
				Text = "",
				FontSize = 10,
				TextOrientation = AnnotationTextOrientation.Vertical,
				TextVerticalAlignment = VerticalAlignment.Top,

			};
			_model.Annotations.Add(_nowAnnotation);

			_model.PlotAreaBorderThickness = new OxyThickness(0);
			_model.Padding = new OxyThickness(0);


			// TouchStarted acts only on the first start. The disable and touch-start messages go
			// out before the series check, so with no series yet they are still sent and
			// _touchDown stays true until completion.
			_model.TouchStarted += (sender, e) =>
			{
				try
				{
					if (_touchDown == false)
					{

						_touchDown = true;
						_messenger.Send(new SideMenuMessage(SideMenuMessage.Status.Disable), null);
						_messenger.Send(new OxyPlotMessage(OxyPlotMessage.Status.TouchStart), null);

						// The first series is the AreaSeries added by UpdateGraph; before any
						// update there is none.
						var graphArea = _model.Series.FirstOrDefault() as AreaSeries;
						if (graphArea == null || e?.Position == null)
						{
							return;
						}
						// Converts the screen position into data coordinates, so X is a minute
						// value.
						var chartValue = graphArea.InverseTransform(e.Position);

						// Positions with X above 9999 are ignored and leave the marker where it
						// was.
						if (chartValue.X > 9999)
						{
							return;
						}

						customAnnotation.X = chartValue.X;
						// The cast truncates, e.g. 734.8 becomes minute 734.
						var xValue = (int)customAnnotation.X;

						// false redraws without re-reading series data, which has not changed.
						_model.InvalidatePlot(false);
						var touchable = BindingContext as ITouchableGraph;
						if (touchable != null)
						{
							touchable.SelectedMinute = xValue;
						}

						e.Handled = true;

					}
				}
				catch (Exception exception)
				{
					var message = exception.InnerException;
				}
			};

			// Same mapping as TouchStarted, except that negative minutes move the marker but are
			// not passed to the binding context.
			_model.TouchDelta += (sender, e) =>
			{
				try
				{
					var graphArea = _model.Series.FirstOrDefault() as AreaSeries;
					if (graphArea == null || e?.Position == null)
					{
						return;
					}


					var chartValue = graphArea.InverseTransform(e.Position);
					if (chartValue.X > 9999)
					{
						return;
					}

					customAnnotation.X = chartValue.X;
					var xValue = (int)customAnnotation.X;

					var touchable = BindingContext as ITouchableGraph;
					if (touchable != null && xValue > -1)
					{
						touchable.SelectedMinute = xValue;
					}

					_model.InvalidatePlot(false);
					e.Handled = true;

				}
				catch (Exception exception)
				{
					var message = exception.InnerException;
				}
			};

			// Always clears _touchDown and re-enables the side menu, returns the marker to -10 and
			// sets SelectedMinute to -1.
			_model.TouchCompleted += (sender, e) =>
			{
				try
				{
					_touchDown = false;
					_messenger.Send(new SideMenuMessage(SideMenuMessage.Status.Enable), null);
					_messenger.Send(new OxyPlotMessage(OxyPlotMessage.Status.TouchEnd), null);
					customAnnotation.X = -10;

					var touchable = BindingContext as ITouchableGraph;
					if (touchable != null)
					{
						touchable.SelectedMinute = -1;
					}

					_model.InvalidatePlot(false);

					e.Handled = true;

				}
				catch (Exception exception)
				{
					var message = exception.InnerException;
				}
			};


			// Hosts the model and fills all the space this view is given.
			var graph = new OxyPlotView
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Model = _model
			};

			Padding = 0;
			Content = graph;
		}

		public IList<ActivityBlockIncludingCumulativeDayValues> Data
		{
			get { return (IList<ActivityBlockIncludingCumulativeDayValues>)GetValue(DataProperty); }
			set { SetValue(DataProperty, value); }
		}

		static void OnDataChanged(BindableObject bindable,
								   IList<ActivityBlockIncludingCumulativeDayValues> oldValue,
								   IList<ActivityBlockIncludingCumulativeDayValues> newValue)
		{
			var activityGraph = (ActivityGraphView)bindable;
			activityGraph?.UpdateGraph(newValue, activityGraph.FillColor);
		}

		public Common.Time.TimeOfDay NowMarkerTime
		{
			get { return (Common.Time.TimeOfDay)GetValue(NowMarkerTimeProperty); }
			set { SetValue(NowMarkerTimeProperty, value); }
		}

		static void OnNowMarkerTimeChanged(BindableObject bindable,
								  Common.Time.TimeOfDay oldValue,
								  Common.Time.TimeOfDay newValue)
		{
			var activityGraph = (ActivityGraphView)bindable;
			activityGraph?.UpdateGraph(activityGraph.Data, activityGraph.FillColor);
		}

		static void OnFillColorChanged(BindableObject bindable,
								  Color oldValue,
								  Color newValue)
		{
			var activityGraph = (ActivityGraphView)bindable;
			activityGraph?.UpdateGraph(activityGraph.Data, newValue);
		}

		public Color FillColor
		{
			get { return (Color)GetValue(FillColorProperty); }
			set { SetValue(FillColorProperty, value); }
		}

		/// <summary>
		/// Replaces the series with one spline area whose line and fill share the colour. With
		/// data, the points are framed by (0,0) and (1440,0) so the fill closes down to zero at
		/// both ends. Each block is placed at its minute plus 5, e.g. 8:30 becomes x 515, with
		/// Effort as y. Null or empty data still adds an empty series and leaves the now marker
		/// where it was.
		/// </summary>
		void UpdateGraph(IList<ActivityBlockIncludingCumulativeDayValues> dataValues, Color color)
		{
			_model.Series.Clear();

			var chartArea = new AreaSeries
			{
				InterpolationAlgorithm = InterpolationAlgorithms.CanonicalSpline,
				Color = color.ToOxyColor(),
				Fill = color.ToOxyColor(),
			};

			if (dataValues != null && dataValues.Count > 0)
			{
				chartArea.Points.Add(new DataPoint(0, 0));
				chartArea.Points.AddRange(dataValues.Select(dv =>
				{
					const int graphAxisMidPoint = 5;
					return new DataPoint(dv.TotalMinutesSinceMidnight + graphAxisMidPoint, dv.Effort);
				}));
				chartArea.Points.Add(new DataPoint(24 * 60, 0));

				if (NowMarkerTime != null)
				{
					// Minutes since midnight, e.g. 14:45 gives 885.
					var time = NowMarkerTime.Hour * 60 + NowMarkerTime.Minute;
					_nowAnnotation.X = time;
				}
				else
				{
					_nowAnnotation.X = -10;
				}

			}

			_model.Series.Add(chartArea);

			// Replaces the axes with new ones that have the same bounds set in the constructor.
			_model.Axes.Clear();
			_model.Axes.Add(new LinearAxis
			{
				Position = AxisPosition.Left,
				Minimum = MinY,
				Maximum = MaxY,
				IsAxisVisible = false
			});
			var maxX = 1440;
			_model.Axes.Add(new LinearAxis
			{
				Position = AxisPosition.Bottom,
				Minimum = 0,
				Maximum = maxX,
				IsAxisVisible = false
			});

			try
			{
				// true makes the plot re-read the series points. An ObjectDisposedException from
				// the redraw is swallowed, so the property change completes without throwing.
				_model.InvalidatePlot(true);
			}
			catch (ObjectDisposedException)
			{
			}

		}

		/// <summary>
		/// Only removes the side-menu subscription; the plot model and its touch handlers are left
		/// in place.
		/// </summary>
		public void Dispose()
		{
			_messenger?.Unsubscribe<SideMenuMessage>(this);
		}

	}
}
