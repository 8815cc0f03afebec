/*
 * Shows a header carousel of round dog profile images, with a title label and optional left and
 * right views. LayoutDogs builds one image per dog and anchors each in DogImageHolder at a fixed
 * step from the centre. TranslateLayout then shifts the row so SelectedDog sits centred and
 * enlarged. Pans past 25 units, or taps on a side image, step the row one dog at a time through
 * SwipeLayout, which animates positions and sizes and writes SelectedDog back. Setting SelectedDog
 * or Dogs re-runs LayoutDogs. The side menu is disabled through the messenger while a pan is in
 * progress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MR.Gestures;
using AlviVel.Common.Logging;
using AlviVel.Common.Time;
using AlviVel.Mobile.Controls;
using AlviVel.Mobile.Helpers;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.Theme;
using AlviVel.Mobile.Utilities;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TapEventArgs = MR.Gestures.TapEventArgs;

namespace AlviVel.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DogHeaderView : IDisposable
    {
        private static readonly Easing AnimationEasing = Easing.Linear;
        /// <summary>
        /// Vertical translation of the centred, enlarged image; the small images sit at
        /// DogProfileImageYSmall.
        /// </summary>
        private static readonly double DogProfileImageYLarge = 15;
        private static readonly double DogProfileImageYSmall = 55;
        private static readonly int DogProfileImageWidthLarge = 80;
        private static readonly int DogProfileImageWidthSmall = 40;
        /// <summary>
        /// Horizontal distance between neighbouring image anchors; it is also the per-step amount
        /// the whole row shifts when the centred dog changes.
        /// </summary>
        private static readonly int DogProfileImageSpacing = 50;
        /// <summary>
        /// One image per dog, in the same order as the dogs passed to LayoutDogs; list indices are
        /// the positions used by every other method.
        /// </summary>
        private readonly List<CustomCircleImage<Dog>> _profileImages = new List<CustomCircleImage<Dog>>();
        private readonly ILogger _logger;
        private double _totalX;
        /// <summary>
        /// Index of the dog currently centred; SwipeLayoutLeft and SwipeLayoutRight keep it within
        /// 0 to Count - 1.
        /// </summary>
        private int _currentDogPos;
        private int _previousDogPos;
        /// <summary>
        /// Row shift in steps, kept at the negative of _currentDogPos: TranslateLayout sets it
        /// directly, and each swipe moves both by one in opposite directions.
        /// </summary>
        private int _offset;
        private bool _isPanning;
        /// <summary>
        /// Position of a tapped side image that a multi-step move is heading to, or -1 when no tap
        /// is pending.
        /// </summary>
        private int _lastTappedPos = -1;
        private ITimeNow _timeNow;
        /// <summary>
        /// Time of the last accepted tap on the centred image, used to ignore repeats within 2
        /// seconds.
        /// </summary>
        private UtcTime _lastTappedAt = UtcTime.Undefined;

        public DogHeaderView()
        {
            // Services are resolved from the container rather than injected, since the view is
            // constructed from XAML.
            _logger = AlviVelIoC.Resolve<ILogger>();
            _timeNow = AlviVelIoC.Resolve<ITimeNow>();
            InitializeComponent();
            // Must follow InitializeComponent, which creates GestureContainer.
            AddGestureRecognisers();
            HorizontalOptions = LayoutOptions.FillAndExpand;
        }

        private CustomCircleImage<Dog> BuildProfileImage(Dog dog)
        {
            var tapGestureRecogniser = new TapGestureRecognizer { CommandParameter = dog };
            // The command is resolved from the image's inherited BindingContext, and the dog is
            // passed as its parameter.
            tapGestureRecogniser.SetBinding(TapGestureRecognizer.CommandProperty, "TapDogCommand");
            return new CustomCircleImage<Dog>
            {
                AutomationId = "DogImage" + StripDashes(dog.Id.ToString()),
                BorderColor = Color.White,
                BorderThickness = (int)PlatformHelper.ForPlatform<double>(Brand.ProfileImageBorderThicknessIos, Brand.ProfileImageBorderThicknessAndroid),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 40,
                HeightRequest = 40,
                Source = DogProfileImageHelper.LoadAlviVelImageSource(this, dog, _logger),
                Aspect = Aspect.AspectFill,
                Model = dog,
                GestureRecognizers = { tapGestureRecogniser }
            };
        }

        public void LayoutDogs(IEnumerable<Dog> dogs)
        {
            // Returns when the bound Dogs property is null; otherwise it lays out the dogs passed
            // in.
            if (Dogs == null)
            {
                return;
            }

            // Resets carousel state before rebuilding; TranslateLayout then recomputes the centred
            // position from SelectedDog.
            _previousDogPos = -1;
            _offset = 0;
            _currentDogPos = 0;

            if (_profileImages.Count > 0)
            {
                DogImageHolder.Children.Clear();
                _profileImages.Clear();
            }

            foreach (var dog in dogs)
            {
                _profileImages.Add(BuildProfileImage(dog));
            }
            
            var iCount = 0;
            foreach (var element in _profileImages)
            {
                // Every image starts small and low; TranslateLayout enlarges and raises only the
                // centred one.
                element.WidthRequest = element.HeightRequest = DogProfileImageWidthSmall;
                element.TranslationY = DogProfileImageYSmall;

                // Copies the loop counter so each constraint closure keeps its own position rather
                // than the final count.
                var position = iCount;
                // Anchors position p at parent.Width / 2 - 40 - 50p, so later dogs sit further
                // left. For example, with a 400 wide parent, positions 0, 1 and 2 are anchored at
                // 160, 110 and 60.
                var xConstraint = Constraint.RelativeToParent(parent =>
                    -(DogProfileImageWidthLarge / 2) + parent.Width * 0.5 - DogProfileImageSpacing * position);
                DogImageHolder.Children.Add(element, xConstraint);
                iCount += 1;
            }

            TranslateLayout();
        }

        private void AddGestureRecognisers()
        {
            GestureContainer.Panned += HandlePan;
            GestureContainer.Panning += HandlePanning;
            GestureContainer.Tapping += HandleTap;
        }

        private void RemoveGestureRecognisers()
        {
            GestureContainer.Panned -= HandlePan;
            GestureContainer.Panning -= HandlePanning;
            GestureContainer.Tapping -= HandleTap;
        }

        private void HandlePanning(object sender, PanEventArgs e)
        {
            // Sends the Disable message only once per gesture, on the first Panning event.
            if (!_isPanning)
            {
                _isPanning = true;
                AlviVelIoC.Resolve<IMessenger>().Send(new SideMenuMessage(SideMenuMessage.Status.Disable));
            }
        }

        private void HandlePan(object sender, PanEventArgs e)
        {
            // Panned fires when the gesture ends, so this is the total horizontal travel of the
            // whole pan.
            _totalX = e.TotalDistance.X;
            PanDog();
            if (_isPanning)
            {
                _isPanning = false;
                AlviVelIoC.Resolve<IMessenger>().Send(new SideMenuMessage(SideMenuMessage.Status.Enable));
            }
        }

        private void PanDog()
        {
            // Minimum travel, in either direction, that counts as a swipe; shorter pans leave the
            // carousel where it is.
            const int isFastDistanceValue = 25;
            var total = _totalX;

            // A rightward pan brings in the next higher index, because higher positions are
            // anchored further left.
            if (total > isFastDistanceValue)
            {
                SwipeLayoutRight();
            }
            else if (total < -isFastDistanceValue)
            {
                SwipeLayoutLeft();
            }

            AlviVelIoC.Resolve<IMessenger>().Send(new SideMenuMessage(SideMenuMessage.Status.Enable));
        }

        private void HandleTap(object sender, TapEventArgs tapEventArgs)
        {
            var pos = 0;
            // Finds the first image whose bounds contain the tap; a tap outside every image does
            // nothing.
            foreach (var element in _profileImages)
            {
                if (DidTapWithinBounds(tapEventArgs.Center, element))
                {
                    // Recorded so SwipeLayout only sets SelectedDog once the row reaches this
                    // image.
                    _lastTappedPos = pos;
                    if (pos != _currentDogPos)
                    {
                        TranslateWhenTapped(pos);
                        return;
                    }

                    // A tap on the centred image fires its Tapped action at most once every 2
                    // seconds.
                    if (_lastTappedAt.IsUndefined ||
                        _timeNow.UtcNow >= _lastTappedAt.AddSeconds(2))
                    {
                        _lastTappedAt = _timeNow.UtcNow;
                        element.Tapped();
                    }

                    return;
                }
                pos++;
            }
        }

        /// <summary>
        /// Moves one step per swipe call, so a tap three positions away runs SwipeLayout three
        /// times.
        /// </summary>
        private void TranslateWhenTapped(int pos)
        {
            if (pos > _currentDogPos)
            {
                var distance = pos - _currentDogPos;
                for (var i = 0; i < distance; i++)
                {
                    SwipeLayoutRight();
                }
            }
            else if (pos < _currentDogPos)
            {
                var distance = _currentDogPos - pos;
                for (var i = 0; i < distance; i++)
                {
                    SwipeLayoutLeft();
                }
            }
        }

        /// <summary>
        /// Treats the image as a square of side Height, positioned at its layout origin plus its
        /// current translation.
        /// </summary>
        private bool DidTapWithinBounds(Point p, View v)
        {
            return p.X >= v.X + v.TranslationX &&
                p.X <= v.X + v.TranslationX + v.Height &&
                p.Y >= v.Y + v.TranslationY &&
                p.Y <= v.Y + v.TranslationY + v.Height;
        }

        /// <summary>
        /// Does nothing when the first dog is already centred.
        /// </summary>
        private void SwipeLayoutLeft()
        {
            if (_currentDogPos <= 0)
            {
                return;
            }
            
            _previousDogPos = _currentDogPos;
            _currentDogPos -= 1;
            SwipeLayout(true);
        }

        private void SwipeLayoutRight()
        {
            // Does nothing when the last dog is already centred.
            if (_currentDogPos >= _profileImages.Count - 1)
            {
                return;
            }
            
            _previousDogPos = _currentDogPos;
            _currentDogPos += 1;
            SwipeLayout(false);
        }

        private void SwipeLayout(bool swipeLeft)
        {
            if (swipeLeft)
            {
                // Left swipes lower the centred index, so _offset rises to stay its negative.
                _offset += 1;
            }
            else
            {
                _offset -= 1;
            }

            for (var iCount = 0; iCount < _profileImages.Count; iCount++)
            {
                // With _offset equal to minus the centred index, each image is shifted by 50 times
                // that index. This undoes the anchor step of the centred image, so it lands at
                // parent.Width / 2 - 40.
                var translationFactor = -DogProfileImageSpacing;
                var element = _profileImages[iCount];

                if (iCount == _currentDogPos)
                {
                    // During a tap-driven move, intermediate steps skip this, so SelectedDog is
                    // set only on the target position. Plain swipes, where nothing is pending, set
                    // it every step.
                    if (_lastTappedPos == iCount || _lastTappedPos < 0)
                    {
                        // Setting SelectedDog raises OnSelectedDogChanged, which rebuilds the
                        // images through LayoutDogs.
                        SelectedDog = element.Model;
                        _lastTappedPos = -1;
                    }

                    // Toggles between the two fixed heights, so an image sitting low is raised to
                    // DogProfileImageYLarge.
                    var moveToAmountY = (int)element.TranslationY == (int)DogProfileImageYSmall ? DogProfileImageYLarge : DogProfileImageYSmall;
                    element.TranslateTo(translationFactor * _offset, moveToAmountY, 100, AnimationEasing);
                    ResizeWithAnimation(element, DogProfileImageWidthLarge);
                }
                else if (iCount == _previousDogPos)
                {
                    var moveToAmountY = (int)element.TranslationY == (int)DogProfileImageYLarge ? 40 : 0;
                    // Images below the centred index sit to its right and get 40 extra, the width
                    // difference between large and small, to clear the enlarged image.
                    var smallWidthAdjustment = iCount > _currentDogPos ? 0 : 40;

                    ResizeWithAnimation(element, DogProfileImageWidthSmall);
                    element.TranslateTo(translationFactor * _offset + smallWidthAdjustment, element.TranslationY + moveToAmountY, 100, AnimationEasing);
                }
                else
                {
                    var smallWidthAdjustment = iCount > _currentDogPos ? 0 : 40;
                    // An image still at the large height is moved down by 40 to rejoin the small
                    // row.
                    var largeWidthAdjustment = (int)element.TranslationY == (int)DogProfileImageYLarge ? 40 : 0;
                    element.TranslateTo(translationFactor * _offset + smallWidthAdjustment, element.TranslationY + largeWidthAdjustment, 100, AnimationEasing);
                }
            }
        }

        /// <summary>
        /// Matches by Id rather than reference. Returns 0 when either argument is null or the dog
        /// is not in the collection.
        /// </summary>
        private int CalculateDogPos(ICollection<Dog> dogsCollection, Dog selectedDog)
        {
            if (dogsCollection == null || selectedDog == null)
            {
                return 0;
            }

            var pos = 0;
            foreach (var item in dogsCollection)
            {
                if (item.Id == selectedDog.Id)
                {
                    return pos;
                }

                pos++;
            }

            return 0;
        }

        private void TranslateLayout()
        {
            var dogsCollection = Dogs;
            var selectedDog = SelectedDog;

            if (dogsCollection == null)
            {
                return;
            }

            _currentDogPos = CalculateDogPos(dogsCollection, selectedDog);
            // The title is updated on the main thread because this can run from property-change
            // callbacks.
            var dogFromList = dogsCollection.ElementAtOrDefault(_currentDogPos);

            if(dogsCollection.Count > 0 && _currentDogPos >= 0 && _currentDogPos < dogsCollection.Count && dogFromList != null)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    Title = dogFromList.Name;
                });
            }

            var translationFactor = 0;
            // When the centred index is 0, _offset keeps the value LayoutDogs reset it to.
            if (_currentDogPos > 0)
            {
                _offset = _currentDogPos * -1;
            }

            for (var iCount = 0; iCount < _profileImages.Count; iCount++)
            {
                var spacing = -DogProfileImageSpacing;
                var element = _profileImages[iCount];

                // Applies the same placement as SwipeLayout, but sets translations and sizes
                // directly without animation. For example, with the centred index at 1, image 0
                // moves 50 + 40 right and image 2 moves 50 right.
                if (iCount == _currentDogPos)
                {
                    var translationY = (int) element.TranslationY == (int) DogProfileImageYSmall ? DogProfileImageYLarge : DogProfileImageYSmall;
                    element.TranslationX = translationFactor + spacing * _offset;
                    element.TranslationY = translationY;
                    element.WidthRequest = element.HeightRequest = DogProfileImageWidthLarge;
                }
                else
                {
                    // After LayoutDogs, _previousDogPos is -1, so this branch only applies when
                    // the previous position has been set.
                    if (iCount == _previousDogPos)
                    {
                        var translationY = (int) element.TranslationY == (int) DogProfileImageYLarge ? DogProfileImageYSmall : element.TranslationY;
                        var smallWidthAdjustment = iCount > _currentDogPos ? 0 : 40;
                        element.TranslationX = translationFactor + spacing * _offset + smallWidthAdjustment;
                        element.TranslationY = translationY;
                        element.WidthRequest = element.HeightRequest = DogProfileImageWidthSmall;
                    }
                    else
                    {
                        var smallWidthAdjustment = iCount > _currentDogPos ? 0 : 40;
                        element.TranslationX = translationFactor + spacing * _offset + smallWidthAdjustment;
                    }
                }
            }
        }

        private void ResizeWithAnimation(CustomCircleImage<Dog> dogProfileImage, double newSize)
        {
            var currentSize = dogProfileImage.WidthRequest;
            var animationSet = new Animation();
            // Animates WidthRequest and HeightRequest together so the circle stays round.
            var fadeInAnimation = new Animation(d => dogProfileImage.WidthRequest = dogProfileImage.HeightRequest = d, currentSize, newSize, AnimationEasing);

            // The child spans the first tenth of the 250 ms animation, so the size changes in
            // about 25 ms.
            animationSet.Add(0, .1, fadeInAnimation);
            animationSet.Commit(dogProfileImage, "ResizeDogProfile", rate: 16, length: 250);
        }

        public static readonly BindableProperty SelectedDogProperty = BindableProperty.Create(
            nameof(SelectedDog),
            typeof(Dog),
            typeof(DogHeaderView),
            null,
            propertyChanged: OnSelectedDogChanged,
            defaultBindingMode: BindingMode.TwoWay);
        
        public Dog SelectedDog
        {
            get => (Dog)GetValue(SelectedDogProperty);
            set => SetValue(SelectedDogProperty, value);
        }

        private static void OnSelectedDogChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var headerView = (DogHeaderView)bindable;
            headerView.Title = newValue == null ? string.Empty : ((Dog)newValue).Name;
            // Re-lays out the whole row, which also recentres it on the new dog.
            headerView.LayoutDogs(headerView.Dogs);
        }

        public void SetSelectedDogAsTitle()
        {
            Title = SelectedDog?.Name;
        }

        public static readonly BindableProperty DogsProperty = BindableProperty.Create(
            nameof(Dogs), 
            typeof(FastObservableCollection<Dog>),
            typeof(DogHeaderView),
            new FastObservableCollection<Dog>(),
            propertyChanged: OnDogsChanged,
            defaultBindingMode: BindingMode.OneWay);

        public FastObservableCollection<Dog> Dogs
        {
            get { return (FastObservableCollection<Dog>)GetValue(DogsProperty); }
            set { SetValue(DogsProperty, value); }
        }

        private static void OnDogsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue == null)
            {
                return;
            }

            var origin = (DogHeaderView)bindable;
            // Only acts on a FastObservableCollection of dogs; any other value is ignored.
            if (!(newValue is FastObservableCollection<Dog> dogs))
            {
                return;
            }

            // Layout runs on the main thread, and any exception is logged instead of propagating.
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    origin.LayoutDogs(dogs);
                    origin.SetSelectedDogAsTitle();
                }
                catch (Exception e)
                {
                    AlviVelIoC.Resolve<ILogger>().Log(LogEntry.Error(origin, LogData.Create(e)));
                }
            });
        }

        public static readonly BindableProperty TitleProperty = BindableProperty.Create(
            nameof(Title),
            typeof(string),
            typeof(DogHeaderView),
            "",
            propertyChanged: OnTitleChanged,
            defaultBindingMode: BindingMode.OneWay);
        
        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        private static void OnTitleChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var headerView = (DogHeaderView)bindable;
            // Shown text is shortened, while Title itself keeps the full value.
            headerView.TitleLabel.Text = headerView.TrimToElipsis((string)newValue);
        }

        public string TrimToElipsis(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                // Names longer than 25 characters on iOS, or 20 elsewhere, are cut. For example, a
                // 23-character name on Android keeps its first 20 characters, trimmed, followed by
                // an ellipsis.
                var maxNameLengthBeforeTrim = PlatformHelper.IsIOS ? 25 : 20;
                value = value.Trim();

                if (value.Length > maxNameLengthBeforeTrim)
                {
                    value = value.Substring(0, maxNameLengthBeforeTrim).Trim() + "…";
                }
            }

            return value;
        }

        public static readonly BindableProperty LeftViewProperty = BindableProperty.Create(
            nameof(LeftView),
            typeof(View),
            typeof(DogHeaderView),
            null,
            propertyChanged: OnLeftViewChanged,
            defaultBindingMode: BindingMode.OneWay);

        public View LeftView
        {
            get => (View)GetValue(LeftViewProperty);
            set => SetValue(LeftViewProperty, value);
        }

        private static void OnLeftViewChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (DogHeaderView)bindable;
            // Replaces the content of the left slot; a null value empties it.
            view.LeftContentView.Content = (View)newValue;
        }

        public static readonly BindableProperty RightViewProperty = BindableProperty.Create(
            nameof(RightView),
            typeof(View),
            typeof(DogHeaderView),
            null,
            propertyChanged: OnRightViewChanged,
            defaultBindingMode: BindingMode.OneWay);
        
        public View RightView
        {
            get => (View)GetValue(RightViewProperty);
            set => SetValue(RightViewProperty, value);
        }

        private static void OnRightViewChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (DogHeaderView)bindable;
            // Replaces the content of the right slot; a null value empties it.
            view.RightContentView.Content = (View)newValue;
        }

        void IDisposable.Dispose()
        {
            // Detaches the gesture handlers attached in the constructor.
            RemoveGestureRecognisers();
        }

        private string StripDashes(string val)
        {
            // Null or empty input returns an empty string.
            if (!string.IsNullOrEmpty(val))
            {
                return val.Replace("-", "");
            }
            return string.Empty;
        }
    }
}
