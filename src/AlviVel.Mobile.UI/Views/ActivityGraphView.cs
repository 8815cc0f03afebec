/*
 * Draws a day of activity as a filled curve, with minutes since midnight (0 to 1440) across and
 * effort up. Users can drag a cursor line across it to pick a minute. Changes to the bindable
 * properties Data, NowMarkerTime and FillColor each rebuild the series through UpdateGraph. Touch
 * events on the OxyPlot model move the cursor, write the picked minute to an ITouchableGraph
 * binding context, and send messages that close the side menu during a drag and reopen it
 * afterwards. The _touchDown flag is shared between the touch handlers and the side-menu handler,
 * so a drag is started only once and its cleanup can be forced.
 */
using OxyPlot.Annotations;
using OxyPlot.Axes;
using OxyPlot.Series;
using AlviVel.Common.Time;
using AlviVel.Mobile.DependencyInjection;
using AlviVel.Mobile.Interfaces.DeviceDisplay;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.UI.Controls;
using AlviVel.Mobile.UI.Extensions;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Activity;
using AlviVel.Mobile.UI.Services.Helpers;
using AlviVel.Mobile.UI.Theme;
using AlviVel.Mobile.UI.Utilities;
using AlviVel.Mobile.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Views
{
	/// <summary>
	/// Dispose should be called to drop the side-menu subscription made by the parameterless
	/// constructor.
	/// </summary>
	public class ActivityGraphView : ContentView, IDisposable
    {
        /// <summary>
        /// This one model is kept for the control's whole life; UpdateGraph only swaps its series
        /// and axes.
        /// </summary>
        private readonly OxyPlot.PlotModel _model;
        /// <summary>
        /// This is the thin vertical "now" line, which UpdateGraph moves. An X of -10 lies left of
        /// the axis minimum of 0, so the line is hidden.
        /// </summary>
        private LineAnnotation _nowAnnotation;
        /// <summary>
        /// The vertical axis runs from MinY to MaxY. Hour-marker labels are drawn at MaxY or just
        /// above it.
        /// </summary>
        private const int MaxY = 212;
        private const int MinY = -2;
        
        /// <summary>
        /// This is true from the first TouchStarted until TouchCompleted. It keeps repeated start
        /// events from sending the side-menu and zoom messages again.
        /// </summary>
        private bool _touchDown = false;
        
        private readonly IDeviceDisplay _display;
        private readonly IMessenger _messenger;

        /// <summary>
        /// Only this constructor subscribes to side-menu messages. A view built with the
        /// two-argument constructor gets no forced touch cleanup.
        /// </summary>
        public ActivityGraphView() : this(StaticServiceProvider.GetRequiredService<IDeviceDisplay>(), StaticServiceProvider.GetRequiredService<IMessenger>())
        {
            _messenger.Subscribe<SideMenuMessage>(this, HandleSideMenuMessage);
        }

        private void HandleSideMenuMessage(object sender, SideMenuMessage message)
        {
            // On Android, if the side menu opens while a drag is in progress, the handler fakes a
            // completed touch. That runs the TouchCompleted handler, which resets the cursor, the
            // flags and the selected minute.
            if (PlatformHelper.IsAndroid && message.PresentationStatus == SideMenuMessage.Status.Opened)
            {
                if (_touchDown)
                {
                    try
                    {
                        _model?.HandleTouchCompleted(new object(), new OxyPlot.OxyTouchEventArgs());
                    }
                    catch (Exception e)
                    {
                        if (e.InnerException != null)
                        {
                            
                        }
                    }
                }
            }
        }

        public ActivityGraphView(IDeviceDisplay display, IMessenger messenger)
        {
            _display = display;
            _messenger = messenger;
            
            _model = new OxyPlot.PlotModel();
            var minutesInADay = 24 * 60;
            _model.PlotAreaBorderColor = Color.Transparent.ToOxyColor();
                       
            // The axes are fixed and hidden, so plot coordinates are minutes on X and effort on Y.
            // UpdateGraph rebuilds these same two axes.
            _model.Axes.Add(new LinearAxis { Position = OxyPlot.Axes.AxisPosition.Left, Minimum = MinY, Maximum = MaxY, IsAxisVisible = false });
            _model.Axes.Add(new LinearAxis { Position = OxyPlot.Axes.AxisPosition.Bottom, Minimum = 0, Maximum = minutesInADay, IsAxisVisible = false });

            // Markers are added once, at construction, so they stay when UpdateGraph clears the
            // series.
            AddHourMarker(6, CommonResources.SixAm);
            AddHourMarker(12, CommonResources.TwelveMidDay);
            AddHourMarker(18, CommonResources.SixPm);

            // This is the thick drag cursor. It starts at X = -10, off the visible range, and the
            // touch handlers move it to the touched minute.
            var customAnnotation = new LineAnnotation()
            {
                Layer = AnnotationLayer.AboveSeries,
                Type = LineAnnotationType.Vertical,
                LineStyle = OxyPlot.LineStyle.Solid,
                X = -10,
                MaximumY = MaxY,
                StrokeThickness = 3,
                Color = Brand.DarkGreyBlue.ToOxyColor(),
                Text = "",
                TextColor = Brand.LightGrey.ToOxyColor(),
                Font = Brand.UbuntuRegular,
                TextPosition = new OxyPlot.DataPoint(1080, 216),
                TextOrientation = AnnotationTextOrientation.Horizontal,
                TextHorizontalAlignment = OxyPlot.HorizontalAlignment.Center
            };
            _model.Annotations.Add(customAnnotation);

            _nowAnnotation = new LineAnnotation()
            {
                Layer = AnnotationLayer.AboveSeries,
                Type = LineAnnotationType.Vertical,
                LineStyle = OxyPlot.LineStyle.Solid,
                X = -10,
                MaximumY = 196,
                StrokeThickness = 1,
                Color = Brand.DarkGreyBlue.ToOxyColor(),
                Text = "",
                FontSize = 10,
                TextOrientation = AnnotationTextOrientation.Vertical,
                TextVerticalAlignment = OxyPlot.VerticalAlignment.Top
            };
            _model.Annotations.Add(_nowAnnotation);

            _model.PlotAreaBorderThickness = new OxyPlot.OxyThickness(0);
            _model.Padding = new OxyPlot.OxyThickness(0);

            // TouchStarted begins a drag. It places the cursor and reports the first selected
            // minute.
            _model.TouchStarted += (sender, e) => {
                try
                {
                    if (_touchDown == false)
                    {
                        _touchDown = true;
                        this.TouchInProgress = true;
                        _messenger.Send(new SideMenuMessage(SideMenuMessage.Status.Close));
                        _messenger.Send(new OxyPlotMessage(OxyPlotMessage.Status.PanZoomActivity));
                        var areaSeries = _model.Series.FirstOrDefault() as AreaSeries;

                        // Before UpdateGraph has added a series, there is nothing to map against,
                        // so the handler returns. Even then, _touchDown and the sent messages have
                        // already been set.
                        if (areaSeries == null || e == null) return;

                        // This turns the screen position into data coordinates, so X is a minute
                        // of the day.
                        var xAxisValue = areaSeries.InverseTransform(e.Position).X;
                        // X values above 9999 are ignored, and the cursor stays where it was.
                        if (xAxisValue > 9999) return;

                        customAnnotation.X = xAxisValue;
                        // The cast truncates toward zero, so 359.8 becomes minute 359 and -0.4
                        // becomes 0.
                        int xvalue = (int)customAnnotation.X;

                        _model.InvalidatePlot(false);

                        // The selected minute is only pushed when the binding context implements
                        // ITouchableGraph; with any other context, only the cursor moves.
                        if (this.BindingContext is ITouchableGraph context)
                        {
                            context.SelectedMinute = xvalue;
                        }
                        e.Handled = true;
                    }
                }
                catch (Exception ex)
                {
                    if (ex.InnerException != null)
                    {
                        
                    }
                }
            };

            // TouchDelta tracks the finger during a drag. It does nothing while StopDragAction is
            // true.
            _model.TouchDelta += (sender, e) => {
                try
                {
                    var areaSeries = _model.Series.FirstOrDefault() as AreaSeries;
                    if (areaSeries == null || e == null || this.StopDragAction) return;

                    var xAxisValue = areaSeries.InverseTransform(e.Position).X;
                    if (xAxisValue > 9999) return;

                    customAnnotation.X = xAxisValue;
                    int xvalue = (int)customAnnotation.X;

                    // Negative minutes from dragging left of the plot are not sent. The cursor
                    // still moves there, though.
                    if (this.BindingContext is ITouchableGraph context && xvalue > -1 && !this.StopDragAction)
                    {
                        context.SelectedMinute = xvalue;
                    }
                    _model.InvalidatePlot(false);
                    e.Handled = true;
                }
                catch (Exception ex)
                {
                    if (ex.InnerException != null)
                    {
                        
                    }
                }
                };

            // TouchCompleted ends a drag. It reopens the side menu, zooms out, hides the cursor
            // and clears the selection.
            _model.TouchCompleted += (sender, e) =>
                  {
                      try
                      {
                          _touchDown = false;
                          this.TouchInProgress = false;
                          _messenger.Send(new SideMenuMessage(SideMenuMessage.Status.Open));
                          _messenger.Send(new OxyPlotMessage(OxyPlotMessage.Status.ZoomOutActivity));

                          customAnnotation.X = -10;
                          if (this.BindingContext is ITouchableGraph context)
                          {
                              if (!this.StopDragAction)
                              {
                                  // -1 marks "no minute selected". It is skipped while
                                  // StopDragAction is true, so the last selection stays.
                                  context.SelectedMinute = -1;
                              }
                          }
                          _model.InvalidatePlot(false);
                          e.Handled = true;
                      }
                      catch (Exception ex)
                      {
                          if (ex.InnerException != null)
                          {
                              
                          }
                      }
                  };

            var plotView = new OxyPlotView()
            {
                Model = _model,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            Padding = 0;
            Content = plotView;
        }
        
        /// <summary>
        /// This is two-way, so a binding can watch whether the user is dragging on the graph.
        /// </summary>
        public static readonly BindableProperty TouchInProgressProperty =
            BindablePropertyCreator.Create<ActivityGraphView, bool>(p => p.TouchInProgress,
                defaultBindingMode: BindingMode.TwoWay);

        public bool TouchInProgress
        {
            get => (bool)GetValue(TouchInProgressProperty);
            set => SetValue(TouchInProgressProperty, value);
        }

        /// <summary>
        /// While this is true, drag movement is ignored and the selection is kept when the touch
        /// ends.
        /// </summary>
        public static readonly BindableProperty StopDragActionProperty =
            BindablePropertyCreator.Create<ActivityGraphView, bool>(p => p.StopDragAction,
                defaultBindingMode: BindingMode.OneWay);

        public bool StopDragAction
        {
            get => (bool)GetValue(StopDragActionProperty);
            set => SetValue(StopDragActionProperty, value);
        }
        
        public static readonly BindableProperty DataProperty =
            BindablePropertyCreator.Create<ActivityGraphView, IList<ActivityBlockIncludingCumulativeDayValues>>(
                p => p.Data,
                defaultValue: null,
                defaultBindingMode: BindingMode.OneWay,
                propertyChanged: OnDataChanged);

        public IList<ActivityBlockIncludingCumulativeDayValues> Data
        {
            get => (IList<ActivityBlockIncludingCumulativeDayValues>)GetValue(DataProperty);
            set => SetValue(DataProperty, value);
        }

        private static void OnDataChanged(BindableObject bindable,
            IList<ActivityBlockIncludingCumulativeDayValues> oldValue,
            IList<ActivityBlockIncludingCumulativeDayValues> newValue)
        {
            var control = (ActivityGraphView)bindable;
            // Each of the three property callbacks calls UpdateGraph with the latest Data,
            // NowMarkerTime and FillColor. A change to any one of them redraws everything.
            control?.UpdateGraph(newValue, control.FillColor);
        }
        
        public static readonly BindableProperty NowMarkerTimeProperty =
            BindablePropertyCreator.Create<ActivityGraphView, TimeOfDay>(
                p => p.NowMarkerTime,
                defaultValue: null,
                defaultBindingMode: BindingMode.OneWay,
                propertyChanged: OnNowMarkerTimeChanged);

        public TimeOfDay NowMarkerTime
        {
            get => (TimeOfDay)GetValue(NowMarkerTimeProperty);
            set => SetValue(NowMarkerTimeProperty, value);
        }

        private static void OnNowMarkerTimeChanged(BindableObject bindable,
            TimeOfDay oldValue,
            TimeOfDay newValue)
        {
            var control = (ActivityGraphView)bindable;
            control?.UpdateGraph(control.Data, control.FillColor);
        }
        
        public static readonly BindableProperty FillColorProperty =
            BindablePropertyCreator.Create<ActivityGoalView, Color>(
                p => p.FillColor,
                defaultValue: Color.Black,
                defaultBindingMode: BindingMode.OneWay,
                propertyChanged: OnFillColorChanged);

        private static void OnFillColorChanged(BindableObject bindable,
            Color oldValue,
            Color newValue)
        {
            var control = (ActivityGraphView)bindable;
            control?.UpdateGraph(control.Data, newValue);
        }
        
        public Color FillColor
        {
            get => (Color)GetValue(FillColorProperty);
            set => SetValue(FillColorProperty, value);
        }

        /// <summary>
        /// UpdateGraph rebuilds the single area series that the touch handlers read through
        /// Series.FirstOrDefault. It also repositions the now marker and forces a data refresh.
        /// </summary>
        private void UpdateGraph(IList<ActivityBlockIncludingCumulativeDayValues> dataValues, Color color)
        {
            _model.Series.Clear();
            
            var lineSeries = new OxyPlot.Series.AreaSeries()
            {
                InterpolationAlgorithm = OxyPlot.InterpolationAlgorithms.CanonicalSpline,
                Color = color.ToOxyColor(),
                Fill = color.ToOxyColor()
            };

            // If the data is null or empty, the series is added with no points and the now marker
            // keeps its previous X.
            if (dataValues?.Count > 0)
            {
                // The leading (0,0) point and the trailing (1440,0) point pin the filled area to
                // the baseline at both ends of the day.
                lineSeries.Points.Add(new OxyPlot.DataPoint(0, 0));
                // Each block is plotted 5 minutes after its start. For example, a block at 600
                // minutes with effort 80 becomes the point (605, 80).
                lineSeries.Points.AddRange(
                    dataValues.Select<ActivityBlockIncludingCumulativeDayValues, OxyPlot.DataPoint>(dv =>
                        new OxyPlot.DataPoint(dv.TotalMinutesSinceMidnight + 5, dv.Effort)));
                lineSeries.Points.Add(new OxyPlot.DataPoint(1440, 0));

                if (NowMarkerTime != null)
                {
                    var now = NowMarkerTime;
                    // For example, 14:30 gives 14*60+30 = 870.
                    int nowTotalMinutesIntoDay = (now.Hour * 60) + now.Minute;
                    _nowAnnotation.X = nowTotalMinutesIntoDay;
                }
                else
                {
                    // Without a now time, the marker is moved off the visible range.
                    _nowAnnotation.X = -10;
                }
            }

            _model.Series.Add(lineSeries);
            
            // The axes are recreated with the same ranges as in the constructor.
            _model.Axes.Clear();
            _model.Axes.Add(new LinearAxis { Position = OxyPlot.Axes.AxisPosition.Left, Minimum = MinY, Maximum = MaxY, IsAxisVisible = false });
            var minutesInADay = 24 * 60;
            _model.Axes.Add(new LinearAxis { Position = OxyPlot.Axes.AxisPosition.Bottom, Minimum = 0, Maximum = minutesInADay, IsAxisVisible = false });

            // If the plot is invalidated after the platform view is disposed, it can throw
            // ObjectDisposedException. That exception is swallowed here, so a late property change
            // does nothing.
            try
            {
                _model.InvalidatePlot(true);
            }
            catch (ObjectDisposedException) { }
        }

        /// <summary>
        /// This adds a faint vertical line and a centred label at the given hour.
        /// </summary>
        private void AddHourMarker(int hour, string text)
        {
            // The hour is converted to minutes on the X axis, so 6 becomes 360 and 18 becomes
            // 1080.
            var iAmSix = hour * 60;

            var color = Brand.LightGrey.ToOxyColor();
            double fontSize;
            int deltaY;

            // Any platform other than Android or iOS throws, and because this is called from the
            // constructor, the control cannot be built there.
            switch (Device.RuntimePlatform)
            {
                case Device.Android:
                    // The Android font size scales with the display density. iOS uses a fixed size
                    // and raises the label 4 units above MaxY, to 216.
                    fontSize = 7 * _display.Scale;
                    deltaY = 0;
                    break;
                case Device.iOS:
                    fontSize = 11;
                    deltaY = 4;
                    break;
                default:
                    throw new PlatformNotSupportedException();
            }

            _model.Annotations.Add(new LineAnnotation()
            {
                Layer = AnnotationLayer.BelowSeries,
                Type = LineAnnotationType.Vertical,
                LineStyle = OxyPlot.LineStyle.Solid,
                X = iAmSix,
                MaximumY = 182,
                Color = color,
                Text = text,
                TextColor = color,
                Font = _model.DefaultFont,
                FontSize = fontSize,
                TextPosition = new OxyPlot.DataPoint(iAmSix, MaxY + deltaY),
                TextOrientation = AnnotationTextOrientation.Horizontal,
                TextHorizontalAlignment = OxyPlot.HorizontalAlignment.Center
            });
        }
        
        /// <summary>
        /// Unsubscribing here stops the messenger from calling HandleSideMenuMessage on this
        /// instance after it is disposed.
        /// </summary>
        public void Dispose()
        {
            _messenger?.Unsubscribe<SideMenuMessage>(this);
        }
    }
}
