/*
 * Hit-tests touches against a grid of dog items and reports them to the panel view model. Down and
 * pan events from a shared gesture proxy take the last touch. Each child's bounds are shifted by
 * this view's accumulated ancestor offsets, and FingerOn is called for every child whose item view
 * model's area contains the point. An up event calls FingerOff. Nothing is reported until a
 * NewestDogPanelViewModel binding context has arrived.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MR.Gestures;
using AlviVel.Maybe;
using AlviVel.Mobile.UI.PageModels.Pack.Statistics.Panels.NewestDogs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Grid = MR.Gestures.Grid;

namespace AlviVel.Mobile.UI.Views.Pack.Statistics.NewestDogs
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NewestDogParallax
	{
		public static List<ParallaxPosition> DogPositions = new()
		{
			new ParallaxPosition(0, 60, 3), 
			new ParallaxPosition(45, 48, 3), 
			new ParallaxPosition(82, 36, 2), 
			new ParallaxPosition(111, 24, 1), 
			new ParallaxPosition(133, 12, 1)
		};
		private readonly Lazy<(double xOffset, double yOffset)> _offsets;
		private Maybe<NewestDogPanelViewModel> _newestDogPanelViewModelMaybe = Maybe<NewestDogPanelViewModel>.Nothing;

		public NewestDogParallax ()
		{
			InitializeComponent();
			// The column count is the last entry's Column plus its ColumnSpan, and each column
			// gets an equal-width star share.
			for (var i = 0; i < DogPositions.Last().Column + DogPositions.Last().ColumnSpan; ++i) DogHolder.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

			var gestureParentProxy = Mobile.DependencyInjection.StaticServiceProvider.GetRequiredService<IGestureParentProxy>();
			gestureParentProxy.DownEvent += DogHolder_OnDown;
			gestureParentProxy.UpEvent += DogHolder_OnUp;
			gestureParentProxy.PanEvent += DogHolder_OnPanning;

			// Because the offsets are lazy, they are measured once, on the first touch, and are
			// not refreshed if the view later moves.
			_offsets = new Lazy<(double xOffset, double yOffset)>(FindOffsets);
		}

		protected override void OnBindingContextChanged()
		{
			// A binding context of another type keeps the previously stored view model.
			if (BindingContext is NewestDogPanelViewModel newestDogPanelViewModel) _newestDogPanelViewModelMaybe = newestDogPanelViewModel.ToMaybe();
			base.OnBindingContextChanged();
		}

		private void DogHolder_OnPanning(object sender, PanEventArgs e) => FingerOnIfBoundsMatch(e.Touches.Last());

		private void DogHolder_OnUp(object sender, DownUpEventArgs e) => _newestDogPanelViewModelMaybe.Do(newestDogPanelViewModel => { newestDogPanelViewModel.FingerOff(); });

		private void DogHolder_OnDown(object sender, DownUpEventArgs e)
		{
			FingerOnIfBoundsMatch(e.Touches.Last());
		}
		private void FingerOnIfBoundsMatch(Point lastTouch)
		{
			_newestDogPanelViewModelMaybe.Do(dogPanelViewModel =>
			{
				foreach (var child in DogHolder.Children)
				{
					var newestDogItemViewModel = (child as VisualElement)?.BindingContext as NewestDogItemViewModel;
					// The loop does not stop at a match, so overlapping children can each receive
					// FingerOn for the same touch.
					if ((newestDogItemViewModel is not null && CorrectedBounds(child.Bounds).Contains(lastTouch))) dogPanelViewModel.FingerOn(newestDogItemViewModel);
				}
			});
		}

		private (double xOffset, double yOffset) FindOffsets()
		{
			VisualElement visualElement = this;
			var xOffset = X;
			var yOffset = Y;

			// Sums the positions of this view and each ancestor, up to and including the first
			// MR.Gestures.StackLayout, or to the root if there is none.
			while (visualElement.Parent is not null)
			{
				var visualElementParent = (VisualElement)visualElement.Parent;
				yOffset += visualElementParent.Y;
				xOffset += visualElementParent.X;
				visualElement = visualElementParent;
				if (visualElementParent is MR.Gestures.StackLayout) break;

			}

			return (xOffset, yOffset);
		}

		private Rectangle CorrectedBounds(Rectangle bounds)
		{
			// Shifting both edges moves the rectangle without resizing it. For example, Y 10 with
			// height 20 and offset 5 gives Top 15, then Bottom 35, so Y 15 and height 20.
			// Rectangle is a struct, so the child's own bounds are left unchanged.
			bounds.Top += _offsets.Value.yOffset;
			bounds.Bottom += _offsets.Value.yOffset;
			bounds.Left += _offsets.Value.xOffset;
			bounds.Right += _offsets.Value.xOffset;
			return bounds;
		}

	}
}
