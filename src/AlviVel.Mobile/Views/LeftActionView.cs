/*
 * Builds a horizontal row with an icon followed by a text label, and exposes two bindable
 * properties whose change callbacks copy each new value into the matching child control. The
 * children are created in the constructor, so the callbacks only update controls that already
 * exist, and both properties default to two-way binding.
 */
using Xamarin.Forms;
using AlviVel.Mobile.Controls;
using AlviVel.Mobile.Theme;
using MR.Gestures;

using StackLayout = MR.Gestures.StackLayout;
using Image = Xamarin.Forms.Image;

namespace AlviVel.Mobile.Views
{
	public class LeftActionView : StackLayout
	{

		public Image ActionImage;

		public CustomLabel ActionLabel;

		public LeftActionView()
		{
			// At construction ActionText still holds its registered default, an empty string, so
			// the label starts blank until the property is set.
			ActionLabel = new CustomLabel{
				AutomationId = "LeftActionLabel",
				Text = ActionText ?? "",
				TextColor = Color.White,
				BackgroundColor = Color.Transparent,
				FontFamily = Brand.NavActionFontFamily,
				FontSize = Brand.NavActionFontSize,
				HorizontalOptions = LayoutOptions.Start,
				HorizontalTextAlignment = TextAlignment.Start,
				VerticalOptions = LayoutOptions.Center 
			};
			ActionImage = new Image
			{
				AutomationId = "LeftActionImage",
				BackgroundColor = Color.Transparent,
				Source = ActionImageSource,
				WidthRequest = 20,
				HeightRequest = 20,
				Aspect = Aspect.AspectFit,
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.Center
			};
			// Padding is left 0, top 12, right 5, bottom 12, and spacing 5 separates the 20-unit
			// icon from the label.
			Spacing = 5;
			Padding = new Thickness(0,12,5,12);
			Margin = 0;
			Orientation = StackOrientation.Horizontal;
			// Adding the image first places it to the left of the label.
			Children.Add (ActionImage);
			Children.Add (ActionLabel);
		}

		public ImageSource ActionImageSource
		{
			get { return (ImageSource)GetValue(RightViewProperty); }
			set { SetValue(RightViewProperty, value); }
		}

		static void OnActionImageSourceChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var control = (LeftActionView)bindable;
			// With no image child yet, the change is a no-op.
			if (control.ActionImage == null)
				return;
			control.ActionImage.Source = (ImageSource)newValue;
		}

		public string ActionText
		{
			get { return (string)GetValue(ActionTextProperty); }
			set { SetValue(ActionTextProperty, value); }
		}

		static void OnTitleChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var control = (LeftActionView)bindable;
			if (control.ActionLabel == null)
				return;
			control.ActionLabel.Text = (string)newValue;
		}

		/// <summary>
		/// The registered name is ActionImageSource; markup looks up the field named
		/// ActionImageSourceProperty, which refers to the same property.
		/// </summary>
		public static readonly BindableProperty RightViewProperty =
			BindableProperty.Create("ActionImageSource", typeof(ImageSource), typeof(LeftActionView), default(ImageSource),
				BindingMode.TwoWay, propertyChanged: OnActionImageSourceChanged);

		/// <summary>
		/// Static fields initialize in declaration order, so this alias must stay below
		/// RightViewProperty or it would hold null.
		/// </summary>
		public static readonly BindableProperty ActionImageSourceProperty = RightViewProperty;

		public static readonly BindableProperty ActionTextProperty =
			BindableProperty.Create("ActionText", typeof(string), typeof(LeftActionView), string.Empty,
				BindingMode.TwoWay, propertyChanged: OnTitleChanged);
	}
}
