/*
 * Draws a horizontal row of dot images, one per page, with the dot at the selected index larger
 * and orange and the rest smaller and grey. Changing either bindable property clears the row and
 * rebuilds every dot through DrawDots, which calls BuildIndicatorImage once per index.
 */
using System.Collections.Generic;
using System.Linq;
using AlviVel.Mobile.UI.Services.Helpers;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Views
{
  public class PageIndicatorView : MR.Gestures.StackLayout
  {
    public static readonly BindableProperty IndicatorTotalProperty = BindablePropertyCreator.Create<PageIndicatorView, int>(p => p.IndicatorTotal, 0, defaultBindingMode: BindingMode.TwoWay, propertyChanged: OnIndicatorTotalChanged);

    private static void OnIndicatorTotalChanged(BindableObject bindable, int oldValue, int newValue)
    {
      var control = (PageIndicatorView)bindable;
      control.IndicatorTotal = newValue;
      control.DrawDots(true);
    }

    public int IndicatorTotal
    {
      get => (int)GetValue(IndicatorTotalProperty);
      set => SetValue(IndicatorTotalProperty, value);
    }

    public static readonly BindableProperty IndicatorSelectedProperty = BindablePropertyCreator.Create<PageIndicatorView, int>(p => p.IndicatorTotal, 0, defaultBindingMode: BindingMode.TwoWay, propertyChanged: OnIndicatorSelectedChanged);

    private static void OnIndicatorSelectedChanged(BindableObject bindable, int oldValue, int newValue)
    {
      var control = (PageIndicatorView)bindable;
      control.IndicatorSelected = newValue;
      control.DrawDots(true);
    }

    public int IndicatorSelected
    {
      get => (int)GetValue(IndicatorSelectedProperty);
      set => SetValue(IndicatorSelectedProperty, value);
    }


    public PageIndicatorView()
    {
      Orientation = StackOrientation.Horizontal;
      Spacing = 10;
      Margin = 0;
      Padding = 0;
      // IndicatorTotal still holds its default of 0 here, so this call adds no dots; they appear
      // once a total is set.
      DrawDots(false);
    }


    public void DrawDots(bool clearFirst)
    {
      if (clearFirst)
      {
        // Copied to a list first, since removing items while enumerating the live Children
        // collection would fail.
        var children = Children.ToList();
        foreach (var c in children)
          Children.Remove(c);
      }

      if (IndicatorTotal > 0)
      {
        for (var i = 0; i < IndicatorTotal; i++)
          Children.Add(BuildIndicatorImage(i));
      }
    }

    Image BuildIndicatorImage(int i)
    {
      // With a total of 3 and a selection of 1, the dots come out 8, 10 and 8 in size; a selection
      // outside 0 to total minus 1 highlights none.
      var isSelected = i == IndicatorSelected;
      var me = new Image
      {
        WidthRequest = isSelected ? 10 : 8,
        HeightRequest = isSelected ? 10 : 8,
        Source = isSelected ? "Tour/tourOrangeDot.png" : "Tour/tourGreyDot.png",
        AutomationId = $"PageIndicatorImage{i}"
      };

      return me;
    }

  }
}
