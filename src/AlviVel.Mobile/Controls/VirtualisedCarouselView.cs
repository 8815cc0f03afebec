/*
 * Provides a Xamarin.Forms view that carries a carousel's bindable state: its item source,
 * template, position, insets, animation flag and commands. It holds no drawing logic of its own.
 * Its public Raise methods let the code that displays the items report taps, scrolls and position
 * changes, and each report is passed on to the matching event and, where one exists, a command.
 * Position is two-way bound and coerced into the index range of ItemsSource whenever it is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using AlviVel.Mobile.Utilities;
using Xamarin.Forms;

namespace AlviVel.Mobile.Controls
{
	public class VirtualisedCarouselView : View
	{
		public event EventHandler<ItemTappedEventArgs> ItemTapped;
		public event EventHandler<ScrolledEventArgs> Scrolled;
		public event EventHandler<SelectedPositionChangedEventArgs> PositionChanged;

		public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
			nameof(ItemsSource),
			typeof (IEnumerable),
			typeof (VirtualisedCarouselView),
			null,
			BindingMode.OneWay);

		/// <summary>
		/// The sixth argument is the validate callback, so ValidateItemTemplate decides whether an
		/// assignment is accepted.
		/// </summary>
		public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(
			nameof(ItemTemplate),
			typeof (DataTemplate),
			typeof (VirtualisedCarouselView),
			null,
			BindingMode.OneWay,
			(b, v) => ((VirtualisedCarouselView) b).ValidateItemTemplate((DataTemplate) v));

		public static readonly BindableProperty ItemTappedCommandProperty =
			BindableProperty.Create(
				nameof(ItemTappedCommand),
				typeof (ICommand),
				typeof (VirtualisedCarouselView),
				defaultBindingMode: BindingMode.OneWay);


		/// <summary>
		/// Both the plain default and the creator give 0.0, so an unset inset reads as zero.
		/// </summary>
		public static readonly BindableProperty RequestedPreItemInsetProperty = BindableProperty.Create(
			nameof(RequestedPreItemInset),
			typeof(double),
			typeof(VirtualisedCarouselView),
			0.0,
			defaultValueCreator: arg => 0.0,
			defaultBindingMode: BindingMode.OneWay
		);

		public static readonly BindableProperty RequestedPostItemInsetProperty = BindableProperty.Create(
			nameof(RequestedPostItemInset),
			typeof(double),
			typeof(VirtualisedCarouselView),
			0.0,
			defaultValueCreator: arg => 0.0,
			defaultBindingMode: BindingMode.OneWay
		);


		/// <summary>
		/// It is two-way so that a position change written here flows back to the bound source.
		/// CoercePosition runs on every assignment.
		/// </summary>
		public static readonly BindableProperty PositionProperty =
			BindableProperty.Create(
				nameof(Position),
				typeof(int),
				typeof(VirtualisedCarouselView),
				0,
				BindingMode.TwoWay,
				coerceValue: CoercePosition);

		/// <summary>
		/// Changes animate unless this is turned off.
		/// </summary>
		public static readonly BindableProperty IsPositionChangeAnimatedProperty =
			BindableProperty.Create(
				nameof(IsPositionChangeAnimated),
				typeof (bool),
				typeof (VirtualisedCarouselView),
				true,
				BindingMode.OneWay,
				defaultValueCreator: arg => true);

		public static readonly BindableProperty ScrolledCommandProperty =
			BindableProperty.Create(
				nameof(ScrolledCommand),
				typeof(ICommand),
				typeof(VirtualisedCarouselView));

		public ICommand ScrolledCommand
		{
			get => (ICommand) GetValue(ScrolledCommandProperty);
			set => SetValue(ScrolledCommandProperty,value);
		}

		public ICommand ItemTappedCommand
		{
			get => (ICommand) GetValue(ItemTappedCommandProperty);
			set => SetValue(ItemTappedCommandProperty, value);
		}

		public int Position
		{
			get => (int) GetValue(PositionProperty);
			set => SetValue(PositionProperty, value);
		}

		public bool IsPositionChangeAnimated
		{
			get => (bool) GetValue(IsPositionChangeAnimatedProperty);
			set => SetValue(IsPositionChangeAnimatedProperty, value);
		}

		public double RequestedPreItemInset
		{
			get => (double)GetValue(RequestedPreItemInsetProperty);
			set => SetValue(RequestedPreItemInsetProperty, value);
		}

		public double RequestedPostItemInset
		{
			get => (double)GetValue(RequestedPostItemInsetProperty);
			set => SetValue(RequestedPostItemInsetProperty, value);
		}

		public IEnumerable ItemsSource
		{
			get => (IEnumerable) GetValue(ItemsSourceProperty);
			set => SetValue(ItemsSourceProperty, value);
		}

		public DataTemplate ItemTemplate
		{
			get => (DataTemplate) GetValue(ItemTemplateProperty);
			set => SetValue(ItemTemplateProperty, value);
		}

		public void RaiseItemTapped(object sender, object item)
		{
			// A tap on a null item raises neither the event nor the command.
			if (item != null)
			{
				ItemTappedEventArgs e = new ItemTappedEventArgs(sender, item);
				ItemTapped?.Invoke(sender, e);
				// The event fires first. The command runs only if one is set and CanExecute
				// returns true; a null command yields false through the null-coalescing operator.
				if (ItemTappedCommand?.CanExecute(item) ?? false)
				{
					ItemTappedCommand.Execute(item);
				}
			}
		}

		public void RaisePositionChanged(object sender, int position)
		{
			// This only notifies listeners and does not write the Position property.
			SelectedPositionChangedEventArgs e = new SelectedPositionChangedEventArgs(position);
			PositionChanged?.Invoke(sender, e);
		} 

		public void RaiseScrolled(object sender, double x, double y)
		{
			ScrolledEventArgs e = new ScrolledEventArgs(x,y);
			Scrolled?.Invoke(sender, e);

			// The command receives null for both CanExecute and Execute, so the scroll offsets
			// reach only the Scrolled event.
			if (ScrolledCommand?.CanExecute(null)==true)
			{
				ScrolledCommand.Execute(null);
			}
		}

		/// <summary>
		/// Returning false rejects the assignment. The check reads the incoming template.
		/// </summary>
		private bool ValidateItemTemplate(DataTemplate template)
		{
			if (template is DataTemplateSelector)
			{
				return false;
			}
			return true;
		}

		public void SetupContent(View content, int position)
		{
			content.Parent = this;
		}

		/// <summary>
		/// With 5 items, 7 becomes 4 and -2 becomes 0. With no ItemsSource, the value passes
		/// through unchanged, negative values included.
		/// </summary>
		private static object CoercePosition(BindableObject bindable, object value)
		{
			if (bindable is VirtualisedCarouselView v && value is int pos)
			{
				if (v.ItemsSource == null)
				{
					return pos;
				}

				// Covariance means a list of a value type such as List<int> fails this check. That
				// case, like an empty source, falls to 0.
				if (v.ItemsSource is IEnumerable<object> listSource && listSource.Any())
				{
					// Any and Count each enumerate the source, and Count walks all of it.
					pos = ValueLimiter.Clamp(pos, 0, listSource.Count() - 1);
					return pos;
				}
				else
				{
					return 0;
				}
			}

			return value;
		}
	}
}
