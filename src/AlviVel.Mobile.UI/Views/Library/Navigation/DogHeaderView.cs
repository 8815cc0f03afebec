/*
 * Shows a horizontally scrolling row of round dog photos in a header, with a title and optional
 * left and right slot views. The selected dog is drawn large and raised in the centre, and the
 * others are drawn small on either side. A pan of more than 25 units moves the selection one step.
 * A tap on a side photo jumps straight to it, and a tap on the centred photo is passed to that
 * image, at most once every 2 seconds. Selection changes set the two-way SelectedDog property, and
 * outside changes to SelectedDog or to the DogIcons collection rebuild the row. Pan start and end
 * also send side-menu messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Common.Logging;
using AlviVel.Common.Time;
using AlviVel.Mobile.DependencyInjection;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.UI.Behaviours;
using AlviVel.Mobile.UI.Theme;
using AlviVel.Mobile.UI.Utilities;
using AlviVel.Mobile.UI.ViewModels;
using AlviVel.Mobile.Utilities.Utilities;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PointF = Xamarin.Forms.Point;
using Device = Xamarin.Forms.Device;
using TapEventArgs = MR.Gestures.TapEventArgs;
using PanEventArgs = MR.Gestures.PanEventArgs;
using CircleImage = AlviVel.Mobile.UI.Controls.CircleImage;
using CustomCircleImage = AlviVel.Mobile.UI.Controls.CustomCircleImage;
using CustomLabel = AlviVel.Mobile.UI.Controls.CustomLabel;

namespace AlviVel.Mobile.UI.Views.Library.Navigation {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DogHeaderView : ContentView, IDisposable {
        /// <summary>
        /// Small photos sit at Y 55 with size 40 and the large one at Y 15 with size 80, so both
        /// bottoms end at 95. The 40-unit X and Y pads used below equal the 80 − 40 size
        /// difference.
        /// </summary>
        private static readonly Easing AnimationEasing = Easing.Linear;
        private static readonly double DogProfileImageYLarge = 15;
        private static readonly double DogProfileImageYSmall = 55;
        private static readonly int DogProfileImageWidthLarge = 80;
        private static readonly int DogProfileImageWidthSmall = 40;
        private static readonly int DogProfileImageSpacing = 50;

        /// <summary>
        /// Two-way, so selections made by swiping or tapping flow back to the bound view model.
        /// </summary>
        public static readonly BindableProperty SelectedDogProperty = BindableProperty.Create(
            nameof(SelectedDog),
            typeof(Id<Dog>),
            typeof(DogHeaderView),
            defaultValue: null,
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: OnSelectedDogChanged);

        /// <summary>
        /// Each new value is copied into Title, which trims it for display.
        /// </summary>
        public static readonly BindableProperty SelectedDogNameProperty = BindableProperty.Create(
            nameof(SelectedDogName),
            typeof(string),
            typeof(DogHeaderView),
            defaultValue: null,
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: OnSelectedDogNameChanged
        );

        /// <summary>
        /// The change callback only moves the CollectionChanged subscription from the old
        /// collection to the new one, and does not lay the row out itself.
        /// </summary>
        public static readonly BindableProperty DogIconsProperty = BindableProperty.Create(
            nameof(DogIcons),
            typeof(FastObservableCollection<DogIconViewModel>),
            typeof(DogHeaderView),
            defaultValue: null,
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: OnDogsChanged
        );

        public static readonly BindableProperty TitleProperty = BindableProperty.Create(
            nameof(Title),
            typeof(string),
            typeof(DogHeaderView),
            string.Empty,
            BindingMode.OneWay,
            propertyChanged: OnTitleChanged);

        public static readonly BindableProperty LeftViewProperty = BindableProperty.Create(
            nameof(LeftView),
            typeof(View),
            typeof(DogHeaderView),
            null,
            BindingMode.OneWay,
            propertyChanged: OnLeftViewChanged
        );

        public static readonly BindableProperty RightViewProperty = BindableProperty.Create(
            nameof(RightView),
            typeof(View),
            typeof(DogHeaderView),
            null,
            BindingMode.OneWay,
            propertyChanged: OnRightViewChanged
        );

        /// <summary>
        /// Horizontal distance of the last finished pan, read by PanDog.
        /// </summary>
        private double _totalX;
        /// <summary>
        /// Index in _profileImages of the centred, enlarged photo.
        /// </summary>
        private int _currentDogPos;
        /// <summary>
        /// Index that was centred before the last swipe, or -1 right after LayoutDogs.
        /// </summary>
        private int _previousDogPos;
        /// <summary>
        /// Always the negative of the steps moved from index 0. Each photo's X translation is −50 ×
        /// _offset plus any pad.
        /// </summary>
        private int _offset;
        /// <summary>
        /// True between the first Panning event and the Panned event, so Dim is sent once per
        /// gesture.
        /// </summary>
        private bool _isPanning;
        /// <summary>
        /// Mirror of SelectedDog, used by OnSelectedDogChanged to tell this control's own updates
        /// from outside ones.
        /// </summary>
        private Id<Dog> _selectedDog;
        private ITimeNow _timeNow;
        /// <summary>
        /// Kept in the same order as the DogIcons items and the DogImageHolder children, so a list
        /// index is also a dog position.
        /// </summary>
        private readonly List<CustomCircleImage> _profileImages = new List<CustomCircleImage>();
        /// <summary>
        /// Time of the last accepted tap on the centred photo, used for the 2-second debounce.
        /// </summary>
        private UtcTime _lastTappedAt = UtcTime.Undefined;

        public DogHeaderView() {
            _timeNow = StaticServiceProvider.GetRequiredService<ITimeNow>();
            // Gesture handlers are attached only after InitializeComponent, because
            // GestureContainer is created there.
            InitializeComponent();
            AddGestureRecognisers();
            HorizontalOptions = LayoutOptions.FillAndExpand;
        }

        /// <summary>
        /// The tap command binds to TapDogCommand on the header's BindingContext as it is at build
        /// time, with the dog id as its parameter. The image's own BindingContext is the dog view
        /// model, so Photo and Name bind to that dog.
        /// </summary>
        private CustomCircleImage BuildProfileImage(DogIconViewModel dogIconViewModel, int index) {
            var tapGesture = new TapGestureRecognizer() { CommandParameter = dogIconViewModel.Id };
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("TapDogCommand", BindingMode.Default, source: BindingContext));

            var image = new CustomCircleImage {
                BorderColor = Xamarin.Forms.Color.White,
                BorderThickness = Brand.ProfileImageBorderThickness,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = DogProfileImageWidthSmall,
                HeightRequest = DogProfileImageWidthSmall,
                Source = dogIconViewModel.Photo,
                Aspect = Aspect.AspectFill,
                BindingContext = dogIconViewModel,
                GestureRecognizers = { tapGesture }
            };

            image.SetBinding(CustomCircleImage.SourceProperty, "Photo");
            image.SetBinding(Behaviours.Descriptor.AccessibilityNameProperty, "Name");
            AutomationProperties.SetIsInAccessibleTree(image, true);
            image.SetTestId($"DogImage{index}");
            image.SetAccessibilityName(dogIconViewModel.Name);
            return image;
        }

        /// <summary>
        /// Rebuilds every photo from scratch, places each one relative to the parent's centre, then
        /// applies the selection without animation through TranslateLayout.
        /// </summary>
        public void LayoutDogs(IEnumerable<DogIconViewModel> dogIcons) {
            // The check is on the DogIcons property rather than the argument, so nothing is built
            // while no collection is bound.
            if (DogIcons == null) return;
            // All swipe state is reset because the old indexes do not apply to the new images.
            _previousDogPos = -1;
            _offset = 0;
            _currentDogPos = 0;

            if (_profileImages.Count > 0) {
                DogImageHolder.Children.Clear();
                _profileImages.Clear();
            }

            var images = dogIcons.ToList();

            for (int i = 0; i < images.Count; i++) {
                _profileImages.Add(BuildProfileImage(images[i], i));
            }

            var layoutPosition = 0;
            foreach (var image in _profileImages) {
                // Every photo starts small and low, so TranslateLayout's Y toggle always raises
                // the selected one.
                image.WidthRequest = image.HeightRequest = DogProfileImageWidthSmall;
                image.TranslationY = DogProfileImageYSmall;

                // A copy made for each pass, so each constraint lambda keeps its own index instead
                // of the loop counter's final value.
                int iCount = layoutPosition;
                // Base X is centre − 40 − 50 × index, so higher indexes start further left. With
                // width 400, index 0 is at 160, index 1 at 110 and index 2 at 60.
                Constraint constraint = Constraint.RelativeToParent((parent) => { return (-(DogProfileImageWidthLarge / 2) + ((parent.Width * 0.5) - (DogProfileImageSpacing * iCount))); });

                DogImageHolder.Children.Add(image, constraint, null, null, null);
                layoutPosition++;
            }

            TranslateLayout();
        }

        private void AddGestureRecognisers() {
            GestureContainer.Panned += HandlePan;
            GestureContainer.Panning += HandlePanning;
            GestureContainer.Tapping += HandleTap;
        }

        private void RemoveGestureRecognisers() {
            GestureContainer.Panned -= HandlePan;
            GestureContainer.Panning -= HandlePanning;
            GestureContainer.Tapping -= HandleTap;
        }

        /// <summary>
        /// The first photo whose bounds contain the tap decides the result, and later photos are
        /// not checked.
        /// </summary>
        private async void HandleTap(object sender, TapEventArgs tapEventArgs) {
            var pos = 0;
            foreach (var profileImage in _profileImages) {
                if (DidTapWithinBounds(tapEventArgs.Center, profileImage)) {
                    // Tapping a side photo recentres it by the signed difference in index, which
                    // can be more than one step.
                    if (pos != _currentDogPos) {
                        TranslateWhenTapped(pos);
                        break;
                    }

                    // A repeat tap on the centred photo within 2 seconds of the last accepted one
                    // is ignored.
                    if (_lastTappedAt.IsUndefined || _timeNow.UtcNow >= _lastTappedAt.AddSeconds(2)) {
                        _lastTappedAt = _timeNow.UtcNow;
                        Id<Dog> dogId = ((DogIconViewModel) profileImage.BindingContext).Id;
                        profileImage.Tapped(dogId);
                    }
                    break;
                }

                pos++;
            }
        }

        private void TranslateWhenTapped(int pos) {
            int offset = pos - _currentDogPos;
            SwipeLayout(offset);
        }

        /// <summary>
        /// Height is used for both axes, which works because width and height requests are always
        /// set together. Translation is added because the photos are moved by translation, not by
        /// layout position.
        /// </summary>
        private bool DidTapWithinBounds(PointF p, View v) {
            return p.X >= v.X + v.TranslationX && p.X <= v.X + v.TranslationX + v.Height &&
                   p.Y >= v.Y + v.TranslationY && p.Y <= v.Y + v.TranslationY + v.Height;
        }

        /// <summary>
        /// Panning fires repeatedly during a drag, and the flag limits the Dim message to its first
        /// event.
        /// </summary>
        private void HandlePanning(object sender, PanEventArgs e) {
            if (!_isPanning) {
                _isPanning = true;

                IMessenger messenger = StaticServiceProvider.GetRequiredService<IMessenger>();
                messenger.Send(new SideMenuMessage(SideMenuMessage.Status.Dim));
            }
        }

        /// <summary>
        /// Panned marks the end of a drag: the total X decides the swipe, then the panning flag is
        /// cleared.
        /// </summary>
        private void HandlePan(object sender, PanEventArgs e) {
            _totalX = e.TotalDistance.X;
            PanDog();

            if (_isPanning) {
                _isPanning = false;

                IMessenger messenger = StaticServiceProvider.GetRequiredService<IMessenger>();
                messenger.Send(new SideMenuMessage(SideMenuMessage.Status.OpenToggle));
            }
        }

        /// <summary>
        /// Only one step is taken per gesture, whatever the distance. Positive X moves to the next
        /// index, which lies to the left, and all photos shift right by 50.
        /// </summary>
        private void PanDog() {
            var interval = 25;
            double x = _totalX;

            if (x > interval) {
                SwipeLayoutRight();
            } else if (x < -interval) {
                SwipeLayoutLeft();
            }

            // Sent after every finished pan, in addition to the message HandlePan sends when the
            // panning flag was set.
            IMessenger messenger = StaticServiceProvider.GetRequiredService<IMessenger>();
            messenger.Send(new SideMenuMessage(SideMenuMessage.Status.OpenToggle));
        }

        /// <summary>
        /// Blocks moving below index 0.
        /// </summary>
        private void SwipeLayoutLeft() {
            if (_currentDogPos > 0) {
                SwipeLayout(-1);
            }
        }

        /// <summary>
        /// Blocks moving past the last photo. With no photos the maximum is −1, so nothing moves.
        /// </summary>
        private void SwipeLayoutRight() {
            var maxPosition = _profileImages.Count - 1;

            if (_currentDogPos < maxPosition) {
                SwipeLayout(1);
            }
        }

        /// <summary>
        /// Animates all photos to match the new selection. The target values are computed the same
        /// way as in TranslateLayout, but TranslateTo and ResizeWithAnimation are used instead of
        /// setting the values directly.
        /// </summary>
        private void SwipeLayout(int offset) {
            _previousDogPos = _currentDogPos;
            _currentDogPos += offset;
            // Example: moving from 0 to 2 gives _offset −2, so every photo's X translation becomes
            // 100 plus any pad.
            _offset -= offset;

            var image = _profileImages[_currentDogPos];
            // The setter updates _selectedDog before SetValue, so OnSelectedDogChanged sees no
            // change and does not rebuild the row during this animation.
            SelectedDog = ((DogIconViewModel) image.BindingContext).Id;

            for (int i = 0; i < _profileImages.Count; i++) {
                int spacing = -DogProfileImageSpacing;
                var img = _profileImages[i];

                if (i == _currentDogPos) {
                    // The new centre photo is raised by toggling its Y. It is also moved so that
                    // its base X plus translation comes back to centre − 40.
                    var imgY = (int) img.TranslationY == (int) DogProfileImageYSmall ? DogProfileImageYLarge : DogProfileImageYSmall;
                    img.TranslateTo(spacing * _offset, imgY, 100, AnimationEasing);
                    ResizeWithAnimation(img, DogProfileImageWidthLarge);
                } else if (i == _previousDogPos) {
                    // The photo that was centred drops back to Y 55 if it was raised. If it now
                    // sits to the right of the centre, it gets 40 extra X to clear the wider
                    // centre photo.
                    int yOffset = (int) img.TranslationY == (int) DogProfileImageYLarge ? 40 : 0;
                    int xOffset = i > _currentDogPos ? 0 : 40;
                    ResizeWithAnimation(img, DogProfileImageWidthSmall);
                    img.TranslateTo(spacing * _offset + xOffset, img.TranslationY + yOffset, 100, AnimationEasing);
                } else {
                    // Photos to the right of the centre, which have lower indexes, get the same
                    // 40-unit pad, so gaps stay 10 units on both sides of the 80-wide centre
                    // photo.
                    int xPadding = i > _currentDogPos ? 0 : 40;
                    int yPadding = (int) img.TranslationY == (int) DogProfileImageYLarge ? 40 : 0;
                    img.TranslateTo(spacing * _offset + xPadding, img.TranslationY + yPadding, 100, AnimationEasing);
                }
            }
        }

        /// <summary>
        /// Returns the index of the first matching id. It returns 0 for a null collection, a null
        /// id or no match, so the first dog is centred by default.
        /// </summary>
        private int CalculateDogPos(ICollection<DogIconViewModel> dogIconsCollection, Id<Dog> selectedDog) {
            // The object cast makes this a plain reference check that bypasses any == overload on
            // Id<Dog>.
            if (dogIconsCollection == null || (object)selectedDog == null) return 0;

            var position = 0;
            foreach (var d in dogIconsCollection) {
                if (d.Id.Equals(selectedDog)) return position;
                position++;
            }

            return 0;
        }

        /// <summary>
        /// Sets positions directly, with no animation. It is only called from LayoutDogs, where
        /// _previousDogPos is −1, so the previous-photo branch does not match.
        /// </summary>
        private void TranslateLayout() {
            var dogIconsCollection = DogIcons;
            var selectedDog = SelectedDog;
            if (dogIconsCollection == null) return;

            _currentDogPos = CalculateDogPos(dogIconsCollection, selectedDog);

            const int x = 0;
            // For position 0, _offset keeps the 0 that LayoutDogs set.
            if (_currentDogPos > 0) _offset = _currentDogPos * -1;

            for (var i = 0; i < _profileImages.Count; i++) {
                var spacing = -DogProfileImageSpacing;
                var img = _profileImages[i];

                if (i == _currentDogPos) {
                    double yImg = (int) img.TranslationY == (int) DogProfileImageYSmall ? DogProfileImageYLarge : DogProfileImageYSmall;
                    img.TranslationX = x + spacing * _offset;
                    img.TranslationY = yImg;
                    img.HeightRequest = img.WidthRequest = DogProfileImageWidthLarge;
                } else if (i == _previousDogPos) {
                    var yImg = (int) img.TranslationY == (int) DogProfileImageYLarge ? DogProfileImageYSmall : img.TranslationY;
                    var xPad = i > _currentDogPos ? 0 : 40;
                    img.TranslationX = x + spacing * _offset + xPad;
                    img.TranslationY = yImg;
                    img.HeightRequest = img.WidthRequest = DogProfileImageWidthSmall;
                } else {
                    var xPad = i > _currentDogPos ? 0 : 40;
                    img.TranslationX = x + spacing * _offset + xPad;
                }
            }
        }

        /// <summary>
        /// The resize runs in the first tenth of a 250 ms animation, about 25 ms, while TranslateTo
        /// moves the photo over 100 ms.
        /// </summary>
        private void ResizeWithAnimation(CircleImage dogProfileImage, double newSize) {
            double oldWidth = dogProfileImage.WidthRequest;

            Animation animation = new Animation();
            Animation resizeAnimation = new Animation(d => dogProfileImage.WidthRequest = dogProfileImage.HeightRequest = d, oldWidth, newSize, AnimationEasing);

            animation.Add(0, 0.1, resizeAnimation);
            animation.Commit(dogProfileImage, "ResizeDogProfile", 16, 250, finished: null);
        }

        /// <summary>
        /// A change made through the binding does not go through the CLR setter, so _selectedDog
        /// still holds the old id and the row is rebuilt around the new one.
        /// </summary>
        public static void OnSelectedDogChanged(BindableObject bindable, object oldValue, object newValue) {
            var control = (DogHeaderView) bindable;
            var newDog = (Id<Dog>) newValue;
            if ((object)control._selectedDog == null || !newDog.Equals(control._selectedDog)) {
                control._selectedDog = newDog;
                control.LayoutDogs(control.DogIcons);
            }
        }

        public Id<Dog> SelectedDog {
            get => (Id<Dog>) GetValue(SelectedDogProperty);
            set {
                _selectedDog = value;
                SetValue(SelectedDogProperty, value);
            }
        }

        public string SelectedDogName {
            get => (string) GetValue(SelectedDogNameProperty);
            set => SetValue(SelectedDogNameProperty, value);
        }

        public static void OnSelectedDogNameChanged(BindableObject bindable, object oldValue, object newValue) {
            var control = (DogHeaderView) bindable;
            control.Title = (string) newValue;
        }

        public FastObservableCollection<DogIconViewModel> DogIcons {
            get => (FastObservableCollection<DogIconViewModel>) GetValue(DogIconsProperty);
            set => SetValue(DogIconsProperty, value);
        }

        /// <summary>
        /// Collection changes may be raised on any thread, so the rebuild runs on the main thread.
        /// Exceptions there are logged instead of escaping.
        /// </summary>
        private void LayoutExistingDogs(Object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs args) {
            Device.BeginInvokeOnMainThread(() => {
                try {
                    LayoutDogs(DogIcons);
                } catch (Exception e) {
                    ILogger logger = StaticServiceProvider.GetRequiredService<ILogger>();
                    logger.Log(AlviVel.Common.Logging.LogEntry.Error(this, AlviVel.Common.Logging.LogData.Create(e)));
                }
            });
        }

        private static void OnDogsChanged(BindableObject bindable, object oldValue, object newValue) {
            var thisControl = (DogHeaderView) bindable;

            var newFastObservableCollection = newValue as FastObservableCollection<DogIconViewModel>;
            if (newFastObservableCollection != null) {
                // Subscribed before the old collection is released, and removed from the old one,
                // so only the current collection triggers rebuilds.
                newFastObservableCollection.CollectionChanged += thisControl.LayoutExistingDogs;
            }

            var oldFastObservableCollection = oldValue as FastObservableCollection<DogIconViewModel>;
            if (oldFastObservableCollection != null) {
                oldFastObservableCollection.CollectionChanged -= thisControl.LayoutExistingDogs;
            }
        }

        public string Title {
            get { return (string) GetValue(TitleProperty); }
            set {
                SetValue(TitleProperty, value);
            }
        }

        /// <summary>
        /// The label gets the trimmed text, while Title keeps the full value.
        /// </summary>
        private static void OnTitleChanged(BindableObject bindable, object oldValue, object newValue) {
            var thisControl = (DogHeaderView) bindable;
            thisControl.TitleLabel.Text = thisControl.TrimToElipsis((string) newValue);
        }

        /// <summary>
        /// Null or empty input is returned unchanged. Otherwise the text is trimmed, cut to 25
        /// characters on iOS or 20 elsewhere, trimmed again and given "…". For example, a
        /// 30-character name on Android shows its first 20 characters plus "…".
        /// </summary>
        public string TrimToElipsis(string value) {
            if (!string.IsNullOrEmpty(value)) {
                var trimmedDogNameLimitChars = PlatformHelper.IsIOS ? 25 : 20;
                value = value.Trim();
                if (value.Length > trimmedDogNameLimitChars)
                    value = value.Substring(0, trimmedDogNameLimitChars).Trim() + "…";
            }

            return value;
        }

        public View LeftView {
            get => (View)GetValue(LeftViewProperty);
            set => SetValue(LeftViewProperty, value);
        }

        private static void OnLeftViewChanged(BindableObject bindable, object oldValue, object newValue) {
            var thisControl = (DogHeaderView)bindable;
            thisControl.LeftContentView.Content = (View)newValue;
        }

        public View RightView {
            get => (View)GetValue(RightViewProperty);
            set => SetValue(RightViewProperty, value);
        }

        private static void OnRightViewChanged(BindableObject bindable, object oldValue, object newValue) {
            var thisControl = (DogHeaderView)bindable;
            thisControl.RightContentView.Content = (View)newValue;
        }

        /// <summary>
        /// Detaches the three gesture handlers that were attached in the constructor. It is an
        /// explicit interface member, so it is only reachable through IDisposable.
        /// </summary>
        void IDisposable.Dispose() {
            RemoveGestureRecognisers();
        }
        
        /// <summary>
        /// Returns an empty string for null or empty input, and otherwise removes every hyphen.
        /// </summary>
        private string StripDashes(string val) {
            return String.IsNullOrEmpty(val) ? string.Empty : val.Replace("-", "");
        }
    }
}
