/*
 * Drives a dog profile create-and-edit screen. Edited values live in private fields, apart from
 * the Dog object. They are copied onto it only when SaveProfile sends the profile to the API or
 * SaveProfileOffline writes it to the local database. Init() or Init(Dog) fills those fields
 * first. The breed, birth date and weight setters recompute the exercise goal through GetGuideline
 * when a recommendation exists without an override. They also raise events that the constructor
 * wires to OnEditableFieldChanged, so an existing dog is saved offline as it is edited. Weight,
 * breed, photo and monitor results come back as messenger messages, handled near the end.
 */
using AlviVel.Common.Legacy.Algorithms.Exercise;
using AlviVel.Common.Legacy.Enums;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared.Extensions;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Time;
using AlviVel.Common.UpdateTracking;
using AlviVel.Mobile.Facades.Breeds;
using AlviVel.Mobile.Facades.Dogs;
using AlviVel.Mobile.Facades.Monitor;
using AlviVel.Mobile.Extensions;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Models.Extensions;
using AlviVel.Mobile.PageModels.Monitor;
using AlviVel.Mobile.Resources;
using AlviVel.Mobile.Services.API;
using AlviVel.Mobile.Services.Awards.Triggers;
using AlviVel.Mobile.Services.Database;
using AlviVel.Mobile.Services.Localize.Time;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.Services.State;
using AlviVel.Mobile.Services.TimeZoneProvider;
using AlviVel.Mobile.Utilities;
using AlviVel.Mobile.Validators;
using AlviVel.Sdk;
using AlviVel.Sdk.Parts;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.PageModels.Dogs.Header
{
    /// <summary>
    /// Provides a base page model for use with dog profile edit based PageModels
    /// </summary>
    public class ProfileBasePageModel : AlviVelPageModel
    {
        #region Private Fields

        /// <summary>
        /// Photo bytes picked while the dog is not saved yet, or is not the dog being edited.
        /// SaveTempProfilePhoto uploads them once the dog has been saved and has no ProfilePhotoId,
        /// then clears this field.
        /// </summary>
        private byte[] _tempProfilePhoto;
        /// <summary>
        /// Index of the goal recommended with no override. IndexFromGoal maps a goal of 30 to index
        /// 5, and ReCalculateOverriddenGoal ignores any request for this index.
        /// </summary>
        private int _recommendedIndex;
        /// <summary>
        /// Guideline from the latest CalculateAndUpdateGoal call; WhyExerciseGoal reads its Stage.
        /// </summary>
        private ExerciseGuidelineResult _guideline;
        /// <summary>
        /// Becomes true once UpdateGoal has run. Only after that do breed, birth date and weight
        /// changes reset a goal that is not overridden.
        /// </summary>
        private bool _recommendedGoalSet;
        private bool _modelChanged;
        /// <summary>
        /// Set by RecommendGoal and consumed by HandleChangeGoalMessage, which scrolls to the
        /// bottom once and then clears it.
        /// </summary>
        private bool _needsPostGoalScroll;
        /// <summary>
        /// Until a weight selector reply has arrived, DisplayWeight hides a weight below 0.1
        /// instead of showing a zero value.
        /// </summary>
        private bool _hasShownWeightSelector;
        /// <summary>
        /// Goal chosen by the user, with 0 meaning no override. This value is passed to
        /// GetGuideline and saved as Dog.OverridenGoal.
        /// </summary>
        private int _dogOverriddenGoal;

        /// <summary>
        /// The dog being edited. SaveProfile replaces it with the dog returned by the API, while
        /// SaveProfileOffline updates it in place.
        /// </summary>
        protected Dog _dog;
        protected DogBreed _dogBreed;

        /// <summary>
        /// Monitor known for the dog on this screen. SaveProfile and SaveProfileOffline copy it
        /// onto _dog, and UpdateMonitor sets HasAlviVelMonitor from whether it is null.
        /// </summary>
        protected Models.Monitor _dogMonitor;

        protected IMessenger _messenger;
        protected IApplicationState _state;

        protected readonly ITimeNow _timeNow;
        /// <summary>
        /// Used only by CreateDogWeightOccurrence, to record the current weight after an online
        /// save.
        /// </summary>
        protected readonly IValvoLiodk _sdk;
        protected readonly IPlatformTimeZone _platformTimeZone;
        protected readonly ITimeZoneProvider _timeZoneProvider;
        protected readonly ILocalisedDateTimeProvider _dateTimeProvider;
        protected readonly ProfilePhotoTrigger _profilePhotoTrigger;
        private readonly Common.Interfaces.Mapping.IMap _mapper;

        /// <summary>
        /// Edited profile values, kept apart from _dog until a save copies them across. Comparing
        /// them with _dog is how SaveProfileOffline decides whether anything changed.
        /// </summary>
        private string _dogName;
        private bool? _dogIsFemale;
        /// <summary>
        /// Picker parts of the birth date, where 0 means not selected. SetBirthDate builds
        /// _dogBirthDate only when all three are above zero.
        /// </summary>
        private int _birthDay;
        private int _birthMonth;
        private int _birthYear;
        private Date _dogBirthDate;
        /// <summary>
        /// True when the birth day part is 1, the value the pickers use for an unknown day.
        /// </summary>
        private bool _dogBirthDateGuess;
        private double _dogWeight;
        private WeightUnit _dogWeightUnit;
        private bool? _dogNeutered;

        #endregion

        #region Constructors

        /// <summary>
        /// Services come from the container rather than from constructor parameters, so the page
        /// model is built with no arguments.
        /// </summary>
        public ProfileBasePageModel() : base()
        {
            // resolve dependencies
            _state = AlviVelIoC.Resolve<IApplicationState>();
            _messenger = AlviVelIoC.Resolve<IMessenger>();
            _timeNow = AlviVelIoC.Resolve<ITimeNow>();
            _platformTimeZone = AlviVelIoC.Resolve<IPlatformTimeZone>();
            _timeZoneProvider = AlviVelIoC.Resolve<ITimeZoneProvider>();
            _dateTimeProvider = AlviVelIoC.Resolve<ILocalisedDateTimeProvider>();
            _profilePhotoTrigger = AlviVelIoC.Resolve<ProfilePhotoTrigger>();
            _sdk = AlviVelIoC.Resolve<IValvoLiodk>();
            _mapper = AlviVelIoC.Resolve<Common.Interfaces.Mapping.IMap>();

            // initialise commands
            SelectWeightCommand = BaseCommand.FromTask((f) => SelectWeight());
            SelectBreedCommand = BaseCommand.FromTask((f) => SelectBreed());
            RecommendGoalCommand = BaseCommand.FromTask((f) => RecommendGoal());
            ResetGoalCommand = BaseCommand.FromAction((f) => ResetExerciseGoal());
            WhyGoalCommand = BaseCommand.FromAction((f) => WhyExerciseGoal());
            AttachAlviVelMonitorCommand = BaseCommand.FromTask((f) => AttachAlviVelMonitor());
            ReplaceAlviVelMonitorCommand = BaseCommand.FromTask((f) => ReplaceAlviVelMonitor());
            DetachAlviVelMonitorCommand = BaseCommand.FromTask((f) => DetachAlviVelMonitor());
            NeedAlviVelMonitorCommand = BaseCommand.FromAction((f) => NeedAlviVelMonitor());
            AttachValvoLiokipCommand = BaseCommand.FromAction((f) => SkipAttachAlviVelMonitor());
            SelectPhotoCommand = BaseCommand.FromTask((f) => SelectPhoto());

            // attach event handlers
            GenderChanged += OnEditableFieldChanged;
            BirthDateChanged += OnEditableFieldChanged;
            WeightChanged += OnEditableFieldChanged;
            BreedChanged += OnEditableFieldChanged;
            NeuteredChanged += OnEditableFieldChanged;
            ExcerciseGoalChanged += OnEditableFieldChanged;

            // set default profile photo
            ProfilePhoto = ImageSource.FromFile("DogProfile/cameraPlusLargeOrange.png");
        }
        #endregion

        #region Dispose

        /// <summary>
        /// SelectWeight subscribes this instance to weight modal messages. Unsubscribing here drops
        /// that subscription if the page goes away before a reply arrives.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            _messenger?.Unsubscribe<DogWeightModalMessage>(this);
        }

        #endregion

        #region Initialise methods

        /// <summary>
        /// Prepares a blank profile for a new dog. The fresh Guid lets the message handlers tell
        /// this dog apart from others before it is saved. Fields are set directly, which skips the
        /// setters and their events, and NotifyChanged then refreshes every binding at once.
        /// </summary>
        public void Init()
        {
            _dog = new Dog()
            {
                Id = Guid.NewGuid()
            };

            _dogBreed = null;
            _dogName = null;
            _dogBirthDate = null;
            _dogIsFemale = null;
            _dogNeutered = null;
            _dogOverriddenGoal = 0;
            _dogWeight = 0;
            _dogWeightUnit = WeightUnit.Kilogram;
            _dogMonitor = null;

            _hasShownWeightSelector = false;
            _recommendedGoalSet = false;

            _birthYear = 0;
            _birthMonth = 0;
            _birthDay = 0;

            ExistingDog = false;
            CompletedDog = false;
            HasExerciseGoal = false;
            HasAlviVelMonitor = false;
            ExerciseGoalOverridden = false;

            ProfilePhoto = ImageSource.FromFile("DogProfile/cameraPlusLargeOrange.png");
            _tempProfilePhoto = null;
            NotifyChanged();
        }

        /// <summary>
        /// Loads an existing dog into the edit fields. It throws when the dog or its breed is null.
        /// </summary>
        public async Task Init(Dog dog)
        {
            _dog = dog ?? throw new ArgumentNullException("dog");

            // Set this early so we are not doing basic validation
            // but running our full inc editable validation
            ExistingDog = true;

            // A breed is required here because GetGuideline uses it for the goal and
            // SaveProfileOffline compares it with Equals.
            _dogBreed = dog.DogBreed ?? throw new AlviVelException("Dog breed is null when editing dog profile", AlviVelException.ExternalCode.DogBreedCannotBeNull);
            _dogName = _dog.Name;
            _dogBirthDate = _dog.BirthDate;
            _dogBirthDateGuess = dog.BirthDateGuess;
            _dogIsFemale = _dog.IsFemale;
            _dogNeutered = _dog.Neutered;
            _dogOverriddenGoal = _dog.OverridenGoal;
            _dogWeight = _dog.Weight;
            _dogWeightUnit = _dog.WeightUnit;

            // The monitor is taken from the dog so that UpdateMonitor can set HasAlviVelMonitor
            // below.
            _dogMonitor = _dog.Monitor;

            // An undefined birth date leaves the picker parts untouched, so SetBirthDate has
            // nothing complete to rebuild from.
            if (_dog.BirthDate != Date.Undefined)
            {
                _birthYear = _dog.BirthDate.Year;
                _birthMonth = _dog.BirthDate.Month;

                // A guessed date is shown with day part 1, which SetBirthDate reads back as a
                // guess.
                if (_dogBirthDateGuess)
                    _birthDay = 1;
                else
                    _birthDay = _dog.BirthDate.Day + 1; // backend always -1 of dog selected birthday. In Dog Profile we "add" it on to convert back to visual birthday
            }

            // Order matters here. CalculateRecommendedGoal sets _recommendedIndex from a guideline
            // with no override before UpdateGoal computes the shown goal with any saved override,
            // so the index keeps the recommendation even when the shown goal is an override.
            // UpdateGoal raises no goal event, so loading never starts an offline save.
            UpdateMonitor();
            CalculateRecommendedGoal();
            UpdateGoal();
            await UpdateProfilePhoto();
            NotifyChanged();

            // Overrides an existing goal - must happen after NotifyChanged
            if (_dog.OverridenGoal > 0)
            {
                ExerciseGoalOverridden = true;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Picks the photo source in order: bytes already on the dog, then the stored photo found
        /// through ProfilePhotoId, then the default camera image. When a ProfilePhotoId finds no
        /// local photo, the current ProfilePhoto is left as it is.
        /// </summary>
        private async Task UpdateProfilePhoto()
        {
            if (_dog.ProfilePhoto != null && _dog.ProfilePhoto.Length > 0)
            {
                try
                {
                    // FromStream keeps the factory and builds a new MemoryStream over the dog's
                    // bytes each time the image loads, so no stream is read twice.
                    ProfilePhoto = ImageSource.FromStream(() => new System.IO.MemoryStream(_dog.ProfilePhoto));
                }
                catch (Exception error)
                {
                    L.Log(LogEntry.Error(this, LogData.Create(error, $"Error converting profile photo bytes to stream when calling update profile photo")));
                }
            }
            else
            {
                if (_dog.ProfilePhotoId != null)
                {
                    var localPhoto = await _dog.GetProfilePhoto();

                    if (localPhoto != null)
                    {
                        ProfilePhoto = ImageSource.FromStream(() => new System.IO.MemoryStream(localPhoto));
                    }    
                }
                else
                {
                    ProfilePhoto = ImageSource.FromFile("DogProfile/cameraPlusLargeOrange.png");
                }
            }
        }

        /// <summary>
        /// Saves the profile offline when an editable field of an existing dog changes and the profile is valid.
        /// </summary>
        public async void OnEditableFieldChanged()
        {
            // This is async void, so callers cannot await the save; SaveProfileOffline catches its
            // own errors and shows an error page. When the profile is invalid, IsValid(true) shows
            // the field errors and no save happens.
            if (ExistingDog && IsValid(true))
            {
                await SaveProfileOffline();
            }
        }

        #endregion

        #region Existing Dog

        /// <summary>
        /// Set by Init(Dog) and after RecommendGoal's successful online save. While it is true,
        /// setters skip CheckValidAttributes and the change events can lead to offline saves.
        /// </summary>
        public bool ExistingDog
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }

        #endregion

        #region Valid Attributes

        /// <summary>
        /// Runs IsValid without writing any field error text, so a new dog's overall validity
        /// updates quietly as fields change.
        /// </summary>
        private void CheckValidAttributes()
        {
            HasValidAttributes = IsValid(showErrors: false);
        }

        /// <summary>
        /// Recomputed only for new dogs, by the setters and by the DisplayWeight getter.
        /// </summary>
        public bool HasValidAttributes
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }

        #endregion

        #region Completed Dog

        /// <summary>
        /// Set when a monitor is paired or the monitor step is skipped, and reset by Init().
        /// </summary>
        public bool CompletedDog
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }

        #endregion

        #region Photo

        public ICommand SelectPhotoCommand
        {
            get { return GetField<ICommand>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// The picker gets the dog, the current temp bytes and the ExistingDog flag.
        /// HandleDogPhotoMessage applies a successful result.
        /// </summary>
        private async Task SelectPhoto()
        {
            var pickPhotoPageModel = new PickProfilePhotoPageModel(_dog, _tempProfilePhoto, ExistingDog);
            await pickPhotoPageModel.UpdateProfilePhoto();

            var page = this.GetPageFromCache(pickPhotoPageModel);
            await this.PushPageAsync(page, null, true);
        }

        public ImageSource ProfilePhoto
        {
            get { return GetField<ImageSource>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Subscribed to Messenger. It updates the ProfilePhoto if sent from PickProfilePhotoPageModel after selecting a new photo.
        /// </summary>
        protected async void HandleDogPhotoMessage(object sender, DogPhotoMessage message)
        {
            // Any result other than success leaves both the shown photo and the temp bytes
            // unchanged.
            if (message.Result != DogPhotoMessage.Status.Success)
                return;

            // This is null when the message has no dog. Null never equals _dog.Id, so such a photo
            // takes the temp branch below.
            var messageDogId = message.Dog?.Id;

            // If the dog exists already and is the same one as the one we are editing
            // update it instead of saving to the temp image storage.
            if (ExistingDog && (_dog.Id == messageDogId))
            {
                try
                {
                    // The id and bytes are copied onto _dog before SaveProfileOffline runs, so the
                    // saved dog carries the new photo.
                    _dog.ProfilePhotoId = message.Dog.ProfilePhotoId;
                    _dog.ProfilePhoto = message.Dog.ProfilePhoto;
                    ProfilePhoto = ImageSource.FromStream(() => new System.IO.MemoryStream(_dog.ProfilePhoto));

                    await SaveProfileOffline();
                }
                catch (Exception error)
                {
                    L.Log(LogEntry.Error(this, LogData.Create(error, $"Error saving/setting dog profile photo after dog profile photo changed")));
                }

                // This sits outside the try, so the award trigger still runs after a failed
                // offline save. messageDogId has a value here because it matched _dog.Id.
                await _profilePhotoTrigger.ManualTriggerForDogs(messageDogId.Value.ToSingleItemEnumerable());
            }
            else
            {
                try
                {
                    // Kept for SaveTempProfilePhoto, which uploads it once the profile exists on
                    // the server.
                    _tempProfilePhoto = message.Photo;
                    ProfilePhoto = ImageSource.FromStream(() => new System.IO.MemoryStream(message.Photo));
                }
                catch (Exception error)
                {
                    L.Log(LogEntry.Error(this, LogData.Create(error, $"Error setting temp dog profile photo after dog profile photo changed")));
                }
            }
        }

        #endregion

        #region Name

        public string Name
        {
            get { return _dogName; }
            set
            {
                _modelChanged = true;
                SetField(ref _dogName, value);

                // Only new dogs recheck HasValidAttributes on each edit; existing dogs are checked
                // with visible errors through IsValid(true).
                if (!ExistingDog)
                {
                    CheckValidAttributes();
                }
            }
        }

        public string NameError
        {
            get { return GetField<string>(); }
            set { SetField(value); }
        }

        #endregion

        #region Breed

        /// <summary>
        /// Event triggered when Breed property is set
        /// </summary>
        public event BreedChangedHandler BreedChanged;

        public DogBreed Breed
        {
            get { return _dogBreed; }
            // breedHasBeenSet is false for the first selection, when no breed was set, and when
            // the same breed is chosen again. So only a real switch raises BreedChanged and resets
            // the goal. BreedChanged subscribers run before the reset, and the reset then raises
            // ExcerciseGoalChanged as well.
            set
            {
                //  if Breed has changed and is not the first entry, trigger UI updates
                bool breedHasBeenSet = _dogBreed != null && !_dogBreed.Equals(value);

                // Update property
                SetField(ref _dogBreed, value);
                _modelChanged = true;

                // Work out things relative to the changed property.
                OnPropertyChanged(nameof(BreedName));

                // Act on this if we had a set breed before.
                if (breedHasBeenSet)
                {
                    // Inform global subscribers of the fact the breed has been changed
                    BreedChanged?.Invoke();

                    // Reset the recommended goal after a breed change event has been conducted if its
                    // already been previously recommended, goal isn't overridden and new state is not default.
                    // Doesn't apply to initial screen state on first value set.
                    if (_recommendedGoalSet && _dogOverriddenGoal == 0)
                    {
                        // Reset the goal using breed ( as defined above mobile code must be performed first ! )
                        ResetExerciseGoal();
                    }
                }

                if (!ExistingDog)
                {
                    CheckValidAttributes();
                }
            }
        }

        /// <summary>
        /// Derived from Breed, which is why the setter raises its change notification by hand.
        /// </summary>
        public string BreedName
        {
            get { return Breed?.Name; }
        }

        public string BreedError
        {
            get { return GetField<string>(); }
            set { SetField(value); }
        }

        public ICommand SelectBreedCommand
        {
            get { return GetField<ICommand>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// The selector loads its breed list after it is pushed. HandleDogBreedMessage applies a
        /// Selected result through the Breed setter.
        /// </summary>
        public async Task SelectBreed()
        {
            var pageModel = new BreedSelectorPageModel(AlviVelIoC.Resolve<IBreedFacade>(), _dog, _dogBreed);
            var page = this.GetPageFromCache(pageModel);

            await this.PushPageAsync(page, async pm => await pm.LoadBreeds(), PlatformHelper.IsIOS);
        }

        #endregion

        #region Gender

        /// <summary>
        /// Event triggered when Gender property is set
        /// </summary>
        public event GenderChangedHandler GenderChanged;

        /// <summary>
        /// Provides mapped string from the bool field _dogIsFemale
        /// </summary>
        public string Gender
        {
            // Null when the gender is unset, otherwise the localised female or male label. These
            // are the same labels the setter expects back.
            get
            {
                string gender = null;

                if (!_dogIsFemale.HasValue)
                    return gender;

                if (_dogIsFemale.Value)
                    gender = DogsResources.CreateProfileEditViewFemale;

                if (!_dogIsFemale.Value)
                    gender = DogsResources.CreateProfileEditViewMale;

                return gender;
            }
            // Any string other than the two labels, null included, clears the gender to unset. The
            // change check is made before SetField, because afterwards the old value is gone.
            set
            {
                bool? gender = null;
                bool genderChanged = false;

                if (value == DogsResources.CreateProfileEditViewFemale)
                {
                    gender = true;
                }

                if (value == DogsResources.CreateProfileEditViewMale)
                {
                    gender = false;
                }

                if (_dogIsFemale != gender)
                {
                    genderChanged = true;
                }

                SetField(ref _dogIsFemale, gender);

                // We need to do this after as it needs to event fire after the _dogIsFemale has been set
                if (genderChanged)
                {
                    GenderChanged?.Invoke();
                }

                _modelChanged = true;

                if (!ExistingDog)
                {
                    CheckValidAttributes();
                }
            }
        }

        public string GenderError
        {
            get { return GetField<string>(); }
            set { SetField(value); }
        }

        #endregion

        #region Birthday

        /// <summary>
        /// Event triggered when BirthDate property is set
        /// </summary>
        public event BirthDateChangedHandler BirthDateChanged;

        /// <summary>
        /// Each part setter stores its value and calls SetBirthDate, so the date is rebuilt as soon
        /// as the last missing part arrives.
        /// </summary>
        public int BirthDay
        {
            get { return _birthDay; }
            set
            {
                _birthDay = value;
                SetBirthDate();
            }
        }

        public int BirthMonth
        {
            get { return _birthMonth; }
            set
            {
                _birthMonth = value;
                SetBirthDate();
            }
        }

        public int BirthYear
        {
            get { return _birthYear; }
            set
            {
                _birthYear = value;
                SetBirthDate();
            }
        }

        public void SetBirthDate()
        {
            // Nothing changes until all three parts are above zero, so partial picker input keeps
            // the previous date.
            if (_birthDay > 0 && _birthMonth > 0 && _birthYear > 0)
            {
                // Picker via guess is either today (no selection made) - unknown day, or a birthday with 15 middle day to match original code!
                // Should be readjusted on Client Update call.
                _dogBirthDateGuess = _birthDay == 1;

                // DateTimeHelpers builds the stored date from the picker parts, with 1 and 15 as
                // its extra arguments. For non-guessed dates, Init(Dog) adds one to the stored day
                // to get the picker day back.
                var birthdate = DateTimeHelpers.CreateDateWithDayOffset(_birthYear, _birthMonth, _birthDay, 1, 15);
                // This compares with the dog's stored date, not with the previous edit. For
                // example, if the stored date differs from the edited one, setting BirthYear again
                // to the same year rebuilds the same date and fires the event again.
                bool birthDateChanged = _dog != null && (_dog.BirthDate != birthdate);

                SetField(ref _dogBirthDate, birthdate);
                _modelChanged = true;

                if (birthDateChanged)
                {
                    BirthDateChanged?.Invoke();    

                    if (_recommendedGoalSet && _dogOverriddenGoal == 0)
                    {
                        ResetExerciseGoal();
                    }
                }

                // For new dogs, overall validity is rechecked only when the date itself is valid.
                // IsValidBirthdate writes or clears BirthDateError along the way.
                if (!ExistingDog && IsValidBirthdate())
                {
                    CheckValidAttributes();
                }
            }
        }

        public string BirthDateError
        {
            get { return GetField<string>(); }
            set { SetField(value); }
        }

        #endregion

        #region Weight

        /// <summary>
        /// Event triggered when Weight property is set
        /// </summary>
        public event WeightChangedHandler WeightChanged;

        public double Weight
        {
            get { return _dogWeight; }
            set
            {
                // The value is compared before SetField, so the event and goal reset follow only a
                // real change; DisplayWeight is refreshed either way.
                bool changed = _dogWeight != value;

                SetField(ref _dogWeight, value);
                _modelChanged = true;

                if (changed)
                {
                    WeightChanged?.Invoke();

                    // A reset happens only once a recommendation exists and no override is set, so
                    // a goal the user picked survives weight edits.
                    if (_recommendedGoalSet
                        && _dogOverriddenGoal == 0)
                    {
                        ResetExerciseGoal();
                    }
                }

                OnPropertyChanged(nameof(DisplayWeight));
            }
        }


        /// <summary>
        /// Changing the unit raises no WeightChanged and no goal reset; it only refreshes
        /// DisplayWeight.
        /// </summary>
        public WeightUnit WeightUnit
        {
            get { return _dogWeightUnit; }
            set
            {
                SetField(ref _dogWeightUnit, value);
                _modelChanged = true;

                OnPropertyChanged(nameof(DisplayWeight));
            }
        }

        /// <summary>
        /// Sets the weight with no event, no goal reset and no _modelChanged; only the Weight and
        /// DisplayWeight bindings are refreshed.
        /// </summary>
        public void SetDogWeight(double dogWeight)
        {
            _dogWeight = dogWeight;
            OnPropertyChanged(nameof(Weight));
            OnPropertyChanged(nameof(DisplayWeight));
        }

        /// <summary>
        /// Like SetDogWeight, but for the unit, and no notification is raised for WeightUnit
        /// itself.
        /// </summary>
        public void SetDogWeightUnit(WeightUnit dogWeightUnit)
        {
            _dogWeightUnit = dogWeightUnit;
            OnPropertyChanged(nameof(DisplayWeight));
        }

        public string DisplayWeight
        {
            // This getter has side effects. It refreshes WeightError and, for a new dog,
            // HasValidAttributes, so every read by a binding re-validates.
            get
            {
                // For example, a new dog with weight 0 shows nothing until the selector has
                // replied once; after that it shows 0 with the unit.
                if (Weight < 0.1 && !_hasShownWeightSelector)
                    return null;

                IsValidWeight();

                if (!ExistingDog)
                {
                    CheckValidAttributes();
                }

                // The 0.# format drops a trailing zero, so 12.0 shows as 12 and 12.3 as 12.3. Any
                // unit other than Kilogram is shown with the pound label.
                double weight = WeightHelper.RoundToOneDecimalPlace(Weight);
                var unit = WeightUnit == WeightUnit.Kilogram ? CommonResources.UnitsKilogram : CommonResources.UnitsPound;

                return $"{weight:0.#}{unit}";
            }
        }

        public string WeightError
        {
            get { return GetField<string>(); }
            set { SetField(value); }
        }

        public ICommand SelectWeightCommand
        {
            get { return GetField<ICommand>(); }
            set { SetField(value); }
        }

        public async Task SelectWeight(bool showExistingWeight = true, bool useAverageBreedWeightIfZero = true)
        {
            // The selector receives this dog, its breed and the current weight and unit. The two
            // flags are passed to its Init unchanged.
            var pageModel = new WeightSelectorPageModel();
            pageModel.Init(_dog, _dogBreed, Weight, WeightUnit, showExistingWeight, useAverageBreedWeightIfZero);
            this.GetPageFromCache(pageModel);

            // Subscribing before the modal opens ensures its reply is caught.
            // HandleDogWeightModalMessage unsubscribes after handling a reply, and Dispose also
            // unsubscribes.
            _messenger.Subscribe<DogWeightModalMessage>(this, HandleDogWeightModalMessage);
            await this.PushModalPageFromCacheAsync<WeightSelectorNavigationPageModel>();
        }

        #endregion

        #region Neutered

        /// <summary>
        /// Event triggered when Neutered property is set
        /// </summary>
        public event NeuteredChangedHandler NeuteredChanged;

        public string Neutered
        {
            get
            {
                string neutered = null;

                if (!_dogNeutered.HasValue)
                    return neutered;

                if (_dogNeutered.Value)
                    neutered = DogsResources.CreateProfileEditViewSnipped;

                if (!_dogNeutered.Value)
                    neutered = DogsResources.CreateProfileEditViewIntact;

                return neutered;
            }
            // Uses the same mapping as Gender, with the snipped and intact labels; any other text
            // clears the value. SaveProfile stores an unset value as false.
            set
            {
                bool? neutered = null;
                bool neuteredChanged = false;

                if (value == DogsResources.CreateProfileEditViewSnipped)
                {
                    neutered = true;
                }

                if (value == DogsResources.CreateProfileEditViewIntact)
                {
                    neutered = false;
                }

                if (_dogNeutered != neutered)
                {
                    neuteredChanged = true;
                }

                SetField(ref _dogNeutered, neutered);

                if (neuteredChanged)
                {
                    NeuteredChanged?.Invoke();
                }

                _modelChanged = true;

                if (!ExistingDog)
                {
                    CheckValidAttributes();
                }
            }
        }

        public string NeuteredError
        {
            get { return GetField<string>(); }
            set { SetField(value); }
        }

        #endregion

        #region ExcerciseGoal

        /// <summary>
        /// Event triggered when ExcerciseGoal 
        /// </summary>
        public event GoalChangedHandler ExcerciseGoalChanged;

        public int ExerciseGoal
        {
            get { return GetField<int>(); }
            set
            {
                _modelChanged = true;
                SetField(value);
            }
        }

        public string ExerciseGoalError
        {
            get { return GetField<string>(); }
            set { SetField(value); }
        }

        public bool HasExerciseGoal
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Set to true by ReCalculateOverriddenGoal and Init(Dog), and back to false by
        /// ResetExerciseGoal.
        /// </summary>
        public bool ExerciseGoalOverridden
        {
            get { return GetField<bool>(); }
            set
            {
                _modelChanged = true;
                SetField(value);
            }
        }

        /// <summary>
        /// Reading converts the current goal to an index; writing may turn the index into an
        /// overridden goal.
        /// </summary>
        public int ExerciseGoalOverriddenIndex
        {
            get => IndexFromGoal(ExerciseGoal);
            set => ReCalculateOverriddenGoal(value);
        }

        private void ReCalculateOverriddenGoal(int val)
        {
            // For example, with a recommended goal of 30 (index 5), setting index 7 gives 40,
            // which is applied as an override. Setting index 5, or the index of the current goal,
            // does nothing, so moving back to the recommended index keeps an existing override
            // until ResetExerciseGoal runs.
            var newVal = GoalFromIndex(val);

            if (val != _recommendedIndex && ExerciseGoal != newVal)
            {
                ChangeGoal(newVal);
                ExerciseGoalOverridden = true;
            }
        }

        public ICommand RecommendGoalCommand
        {
            get { return GetField<ICommand>(); }
            set { SetField(value); }
        }

        public async Task RecommendGoal()
        {
            // The name is trimmed first so that validation and the save see the trimmed value.
            // After a successful save the dog counts as existing, the goal is computed, the
            // explanation page opens and any temp photo is uploaded.
            Trim();

            if (!IsValid(true)) return;

            // IsValid does not touch ExerciseGoalError, so it is cleared here separately.
            ExerciseGoalError = null;

            // ensure we have a dog profile before working out recommended goal
            // also catches situations where user attempted to search guidelines
            // if they were unauthenticated
            if (await SaveProfile())
            {
                // From here on, edits lead to offline saves through OnEditableFieldChanged.
                ExistingDog = true;

                _needsPostGoalScroll = true;

                UpdateGoal();
                // WhyExerciseGoal reads the _guideline that UpdateGoal has just computed.
                WhyExerciseGoal();

                // Profile saved, attempt to save an existing profile photo
                await SaveTempProfilePhoto();
            }
        }

        /// <summary>
        /// Computes the goal without raising ExcerciseGoalChanged, so it never starts an offline
        /// save. _recommendedIndex is filled from the computed goal only while it is still 0.
        /// </summary>
        private void UpdateGoal()
        {
            CalculateAndUpdateGoal(false);

            if (_recommendedIndex == 0)
            {
                _recommendedIndex = IndexFromGoal(ExerciseGoal);
            }

            OnPropertyChanged(nameof(ExerciseGoalOverriddenIndex));
            _recommendedGoalSet = true;
        }

        public ICommand ResetGoalCommand
        {
            get { return GetField<ICommand>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Clears the override and recomputes the goal. Unlike UpdateGoal, this raises
        /// ExcerciseGoalChanged, so an existing dog is saved offline. The recommended index is then
        /// taken from the new goal.
        /// </summary>
        private void ResetExerciseGoal()
        {
            _dogOverriddenGoal = 0;
            CalculateAndUpdateGoal();
            ExerciseGoalOverridden = false;
            _recommendedIndex = IndexFromGoal(ExerciseGoal);

            OnPropertyChanged(nameof(ExerciseGoalOverriddenIndex));
        }

        /// <summary>
        /// Stores the override and recomputes through GetGuideline with it, which raises
        /// ExcerciseGoalChanged.
        /// </summary>
        public void ChangeGoal(int value)
        {
            _dogOverriddenGoal = value;
            CalculateAndUpdateGoal();
        }

        public ICommand WhyGoalCommand
        {
            get { return GetField<ICommand>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Shows the page explaining the current exercise goal.
        /// </summary>
        private void WhyExerciseGoal()
        {
            // Posted to the main thread and pushed after a short delay. An unset gender is passed
            // on as false, and the stage comes from the guideline of the latest goal calculation.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Task.Delay(10);

                var goalPageModel = new GoalPageModel(Name, ExerciseGoal, _dogIsFemale.HasValue && _dogIsFemale.Value, _guideline.Stage);
                var page = this.GetPageFromCache(goalPageModel);

                try
                {
                    await this.PushModalPageAsync(page, null, true);
                }
                catch
                {
                    // ignore the error when the navigation is already in progress
                }
            });
        }

        /// <summary>
        /// Calculates a goal by given overridenGoal using input from a temporary dog profile
        /// </summary>
        /// <param name="overridenGoal">Simulated overridden goal</param>
        private ExerciseGuidelineResult GetGuideline(int overridenGoal)
        {
            // The dog's own IANA zone is used when it is set, so today for the guideline is the
            // dog's date rather than the device's.
            var timeZone = _dog.IanaTimeZoneName != null 
                ? _timeZoneProvider.CreateTimeZoneInfo(_dog.IanaTimeZoneName)
                  : _platformTimeZone.PlatformTimeZone;

            // A throwaway Dog carries the unsaved edits, so the guideline reflects them without
            // changing _dog.
            var tempDog = new Dog
            {
                BirthDate = _dogBirthDate,
                OverridenGoal = overridenGoal,
                DogBreed = _dogBreed,
                Weight = _dogWeight,
                WeightUnit = _dogWeightUnit
            };

            // Near midnight this date can differ from the device's date when the two zones differ.
            var today = _timeNow.DateNow(timeZone);

            // The guideline works on the legacy DTO, so the temporary dog is mapped before the
            // call.
            return ExerciseGuidelines.GetGuideline(_mapper.MapTo<AlviVel.Common.Legacy.DTO.Dog>(tempDog), today);
        }

        private void CalculateRecommendedGoal()
        {
            // Passing 0 gives the guideline with no override, which is the recommendation itself.
            var result = GetGuideline(overridenGoal: 0);

            _recommendedIndex = IndexFromGoal(result.Goal());
        }

        /// <summary>
        /// Modifies the goal (if needed) then updates related app state using ChangeGoal.
        /// </summary>
        /// <param name="notifyUpdated">Should the changed callback fire</param>
        private void CalculateAndUpdateGoal(bool notifyUpdated = true)
        {
            _guideline = GetGuideline(_dogOverriddenGoal);

            this.ExerciseGoal = _guideline.Goal();
            // Set to true from the first calculation on; only Init() sets it back to false.
            this.HasExerciseGoal = true;

            if (notifyUpdated)
            {
                this.ExcerciseGoalChanged?.Invoke();
            }
        }

        /// <summary>
        /// For example, a goal of 30 gives index 5, and GoalFromIndex(5) gives 30 back. Integer
        /// division also maps 32 and 34 to index 5, so goals between multiples of 5 round down.
        /// </summary>
        public int IndexFromGoal(int goal) => goal / 5 - 1;

        public int GoalFromIndex(int index) => (index * 5 + 5);

        protected async void HandleChangeGoalMessage(object sender, ChangeGoalMessage message)
        {
            // Flipping the flag turns every goal change into a property change, even though the
            // value only alternates.
            if (message.Result == ChangeGoalMessage.Status.GoalChanged)
            {
                RequestGoalChange = !RequestGoalChange;
            }

            // Only the first goal message after RecommendGoal scrolls the page to the bottom, and
            // it does so after a short wait.
            if (_needsPostGoalScroll)
            {
                await Task.Delay(166);
                _messenger.Send(new ScrollMessage(ScrollMessage.To.Bottom));
                _needsPostGoalScroll = false;
            }
        }

        public bool RequestGoalChange
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }

        #endregion

        #region monitor

        /// <summary>
        /// Delegate Event handler for detecting changes to the Monitor state on the dog.
        /// </summary>
        public event MonitorChangedHandler MonitorChanged;

        private void UpdateMonitor()
        {
            HasAlviVelMonitor = _dogMonitor != null ? true : false;
        }

        #endregion

        #region has monitor

        public bool HasAlviVelMonitor
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }

        #endregion

        #region monitor pairing

        /// <summary>
        /// Supports the paring of a AlviVel monitor to the dog.
        /// </summary>
        public ICommand AttachAlviVelMonitorCommand
        {
            get { return GetField<ICommand>(); }
            set { SetField(value); }
        }

        public bool SkippedAlviVelMonitor
        {
            get { return GetField<bool>(); }
            // Setting true completes the dog and scrolls to the bottom; setting false only stores
            // the value.
            set
            {
                SetField(value);

                if (value)
                {
                    CompletedDog = true;

                    _messenger.Send(new ScrollMessage(ScrollMessage.To.Bottom));
                }
            }
        }

        /// <summary>
        /// Needs a network connection and returns quietly when offline. A new pairing page model
        /// holding this dog is pushed as a modal for each attempt.
        /// </summary>
        public async Task AttachAlviVelMonitor()
        {
            // Currently should never be allowed offline but historically was
            // the error was in the transition from Create Page to Edit Morph.
            if (!await NetworkConnectionAvailable()) return;

            var pm = new PairPageModel
            {
                Dog = _dog,
                IsModal = true
            };

            pm.SetPairTitle(isReplace: false);

            var page = this.GetPageAsNewInstance(pm);

            try
            {
                await this.PushModalPageAsync(page, null, true);
            }
            catch
            {
                // ignore the error when the navigation is already in progress
            }
        }

        /// <summary>
        /// Supports the paring of a AlviVel monitor to the dog.
        /// </summary>
        public ICommand ReplaceAlviVelMonitorCommand
        {
            get { return GetField<ICommand>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Follows the same flow as AttachAlviVelMonitor, but with the replace title.
        /// </summary>
        public async Task ReplaceAlviVelMonitor()
        {
            // Currently should never be allowed offline but historically was
            // the error was in the transition from Create Page to Edit Morph.
            if (!await NetworkConnectionAvailable()) return;

            var pm = new PairPageModel
            {
                Dog = _dog,
                IsModal = true
            };

            pm.SetPairTitle(isReplace: true);

            var page = this.GetPageAsNewInstance(pm);

            try
            {
                await this.PushModalPageAsync(page, null, true);
            }
            catch
            {
                // ignore the error when the navigation is already in progress
            }
        }

        /// <summary>
        /// Supports the paring of a AlviVel monitor to the dog.
        /// </summary>
        public ICommand DetachAlviVelMonitorCommand
        {
            get { return GetField<ICommand>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// The checks run in order: network, then the dog, then a confirmation dialog. Declining
        /// returns with nothing changed.
        /// </summary>
        protected async Task DetachAlviVelMonitor()
        {
            Exception unexpected = null;

            // Currently should never be allowed offline but historically was
            // the error was in the transition from Create Page to Edit Morph.
            if (!await NetworkConnectionAvailable()) return;

            if (_dog == null) return;

            if (!await Dialogs.DisplayAlert(DogsResources.EditProfilePageDetachAlviVelTitle, string.Format(DogsResources.EditProfilePageDetachAlviVelContent, _dog?.Name), DogsResources.EditProfilePageDetachAlviVel, CommonResources.DialogCancel))
                return;

            try
            {
                IsBusy = true;

                var facade = AlviVelIoC.Resolve<IDogFacade>();
                var monitorFacade = AlviVelIoC.Resolve<IMonitorFacade>();

                // At StartPage nav stage
                if (_dog.Monitor == null)
                    _dog.Monitor = _dogMonitor;

                // _dog.Monitor was filled from _dogMonitor above when it was empty, so the facade
                // sees the monitor this screen knows about.
                var result = await monitorFacade.DetachMonitor(facade, _dog);

                // On success the flag, event, cached monitor and dog monitor are updated together,
                // then an Erased monitor result and a Detached profile message are sent.
                if (result.Success)
                {
                    HasAlviVelMonitor = false;

                    MonitorChanged?.Invoke();

                    _dogMonitor = null;
                    _dog.Monitor = _dogMonitor;

                    _messenger.Send(new MonitorResultMessage { Dog = _dog, From = MonitorResultMessage.Trigger.Default, Result = MonitorResultMessage.Status.Erased });
                    _messenger.Send(new DogProfileMessage(_dog, DogProfileMessage.Status.Detached));
                }
                else
                {
                    // A failed result is thrown so it reaches the same catch and error page as
                    // unexpected exceptions.
                    throw new AlviVelException($"{result.Status} - {result.Message}", AlviVelException.ExternalCode.DetachMonitorFailure);
                }
            }
            catch (Exception e)
            {
                // The error is logged here; the error page is pushed in finally, after IsBusy is
                // cleared.
                L.Log(LogEntry.Error(this, LogData.Create(e)));
                unexpected = e;
            }
            finally
            {
                IsBusy = false;
                if (unexpected != null)
                {
                    // create a report error page on top of the current one
                    await this.PushModalPageAsNewInstanceAsync<ErrorPageModel>((m) =>
                    {
                        var code = 4004;
                        if (unexpected is AlviVelException pe)
                            code = (int)pe.Code;

                        m.Report(unexpected.Message, code, true);
                    });
                }
            }
        }
        #endregion

        #region skip

        /// <summary>
        /// Provides the user with the option to skip adding a AlviVel monitor.
        /// </summary>
        public ICommand AttachValvoLiokipCommand
        {
            get { return GetField<ICommand>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Asks whether the user needs a monitor; a yes opens the link through NeedAlviVelMonitor.
        /// Either answer marks the monitor step as skipped, which completes the dog.
        /// </summary>
        public void SkipAttachAlviVelMonitor()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (await Dialogs.DisplayAlert(DogsResources.CreateProfileAttachValvoLiokipTitle, DogsResources.CreateProfileAttachValvoLiokipContent,
                    CommonResources.DialogYes, CommonResources.DialogNo))
                {
                    NeedAlviVelMonitor();
                }
                SkippedAlviVelMonitor = true;
            }); ;
        }

        #endregion

        #region need link monitor

        /// <summary>
        /// Opens the AlviVel monitor URL to give the user the ability to find out more and buy a AlviVel monitor.
        /// </summary>
        public ICommand NeedAlviVelMonitorCommand
        {
            get { return GetField<ICommand>(); }
            set { SetField(value); }
        }

        protected void NeedAlviVelMonitor()
        {
           OpenUrlHelper.NeedAAlviVelMonitor();
        }
        #endregion

        #region Membership

        public bool HasMembership
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }

        public string MembershipSinceMessage
        {
            get { return GetField<string>(); }
            set { SetField(value); }
        }

        #endregion

        #region save button

        public ICommand SaveAndDismissCommand
        {
            get { return GetField<ICommand>(); }
            set { SetField(value); }
        }

        public ICommand SaveCommand
        {
            get { return GetField<ICommand>(); }
            set { SetField(value); }
        }

        #endregion

        #region Notify Changed (Refresh UI)

        private void NotifyChanged()
        {
            // Used after fields have been set directly, bypassing the setters, to refresh every
            // bound profile value at once.
            NotifyPropertyChanged(() => this.Name);
            NotifyPropertyChanged(() => this.Breed);
            NotifyPropertyChanged(() => this.BreedName);
            NotifyPropertyChanged(() => this.Gender);
            NotifyPropertyChanged(() => this.BirthDay);
            NotifyPropertyChanged(() => this.BirthMonth);
            NotifyPropertyChanged(() => this.BirthYear);
            NotifyPropertyChanged(() => this.Weight);
            NotifyPropertyChanged(() => this.WeightUnit);
            NotifyPropertyChanged(() => this.DisplayWeight);
            NotifyPropertyChanged(() => this.Neutered);
            NotifyPropertyChanged(() => this.ExerciseGoal);
            NotifyPropertyChanged(() => ExerciseGoalOverriddenIndex);
        }

        #endregion

        #region Validation

        /// <summary>
        /// Validates against today in the dog's zone, or the device zone when the dog has none, and
        /// writes BirthDateError when the date is invalid.
        /// </summary>
        protected bool IsValidBirthdate()
        {
            BirthDateError = null;

            DogValidator validator = new DogValidator(0);
            ValidationResult breedResult = validator.ValidateBirthdate(_birthDay, _birthMonth, _birthYear,
                                                                       _timeNow.LocalNow(_dog?.GetTimeZoneInfo(_timeZoneProvider, L) ?? _platformTimeZone.PlatformTimeZone).Date);

            if (!breedResult.IsValid)
                BirthDateError = breedResult.Message;

            return validator.Valid;
        }

        protected bool IsValidWeight()
        {
            WeightError = null;

            DogValidator validator = new DogValidator(0);
            ValidationResult weigthResult = validator.ValidateWeight(_dogWeight, _dogWeightUnit);

            if (!weigthResult.IsValid)
                WeightError = weigthResult.Message;

            return validator.Valid;
        }

        /// <summary>
        /// With showErrors false, no error property is touched, so this can run quietly for
        /// HasValidAttributes. Every field is validated either way, so all rules count towards the
        /// result.
        /// </summary>
        protected bool IsValid(bool showErrors)
        {
            if (showErrors)
            {
                // All errors are cleared at the start and set again below for invalid fields.
                BreedError = NameError = BirthDateError = WeightError = null;
                GenderError = NeuteredError = null;
            }

            int errors = 0;

            if (_dogBreed == null)
            {
                if (showErrors)
                    BreedError = ValidatorResources.DogBreedError;

                errors++;
            }

            // The breed error count becomes the validator's starting count, and the final result
            // comes from validator.Valid.
            DogValidator validator = new DogValidator(errors);
            ValidationResult nameResult = validator.ValidateName(Name);

            if (showErrors)
            {
                if (!nameResult.IsValid)
                    NameError = nameResult.Message;
            }

            ValidationResult genderResult = validator.ValidateGender(_dogIsFemale);

            if (showErrors)
            {
                if (!genderResult.IsValid)
                    GenderError = genderResult.Message;
            }

            ValidationResult neuteredResult = validator.ValidateNeutered(_dogNeutered);

            if (showErrors)
            {
                if (!neuteredResult.IsValid)
                    NeuteredError = neuteredResult.Message;
            }

            // Today comes from the dog's zone when it has one, as in IsValidBirthdate.
            ValidationResult birthResult = validator.ValidateBirthdate(
                _birthDay,
                _birthMonth,
                _birthYear,
                _timeNow.LocalNow(_dog?.GetTimeZoneInfo(_timeZoneProvider, L) ?? _platformTimeZone.PlatformTimeZone).Date);
            
            if (showErrors)
            {
                if (!birthResult.IsValid)
                    BirthDateError = birthResult.Message;
            }

            ValidationResult weigthResult = validator.ValidateWeight(_dogWeight, _dogWeightUnit);

            if (showErrors)
            {
                if (!weigthResult.IsValid)
                    WeightError = weigthResult.Message;
            }

            return validator.Valid;
        }
        #endregion

        #region helpers

        /// <summary>
        /// Blank or null names are left as they are. Trimming goes through the Name setter, so it
        /// counts as an edit.
        /// </summary>
        protected void Trim()
        {
            if (!string.IsNullOrWhiteSpace(Name))
                Name = Name.Trim();
        }

        #endregion

        #region Message Handling

        protected async void HandleDogWeightModalMessage(object sender, DogWeightModalMessage dogWeightModalMessage)
        {
            // Marked even for a reply with no dog or no change, so DisplayWeight stops hiding a
            // zero weight once the selector has been shown.
            _hasShownWeightSelector = true;

            if (dogWeightModalMessage?.Dog == null)
                return;

            if (dogWeightModalMessage.Dog.Equals(_dog) && dogWeightModalMessage.Result == DogWeightModalMessage.Status.Changed)
            {
                // The unit is set before the weight, so WeightChanged subscribers and the goal
                // reset see the new unit together with the new weight.
                WeightUnit = dogWeightModalMessage.Unit;
                Weight = dogWeightModalMessage.Weight;
                
                // Only an EditProfilePageModel holding a valid existing dog announces the new
                // weight.
                if (ExistingDog && IsValid(true) && this is EditProfilePageModel editModel)
                {
                    _messenger.Send(new UpdatedDogWeightMessage { Weight = editModel.Weight, WeightUnit = editModel.WeightUnit });
                }
            }

            _messenger?.Unsubscribe<DogWeightModalMessage>(this);
        }

        protected void HandleDogBreedMessage(object sender, DogBreedMessage dogBreedMessage)
        {
            if (dogBreedMessage?.Dog == null)
                return;

            if (dogBreedMessage.Dog.Equals(_dog) && dogBreedMessage.Result == DogBreedMessage.Status.Selected)
            {
                // Going through the setter raises BreedChanged and may reset the goal, just as a
                // manual selection would.
                Breed = dogBreedMessage.Breed;
            }
        }

        protected void HandleMonitorResultMessage(object sender, MonitorResultMessage monitorMessage)
        {
            // Messages for other dogs, or with no dog, are ignored.
            if (monitorMessage?.Dog == null || !monitorMessage.Dog.Equals(_dog))
                return;

            if (monitorMessage.Result == MonitorResultMessage.Status.Paired)
            {
                HasAlviVelMonitor = true;

                _messenger.Send(new ScrollMessage(ScrollMessage.To.Bottom));

                MonitorChanged?.Invoke();

                CompletedDog = true;

                // The paired monitor is taken from the dog in the message and copied onto _dog, so
                // a later save keeps it.
                _dogMonitor = monitorMessage.Dog.Monitor;
                _dog.Monitor = _dogMonitor;

                _messenger.Send(new DogProfileMessage(_dog, DogProfileMessage.Status.Paired));
            }

            // DetachAlviVelMonitor sends this same Erased status after its own detach.
            if (monitorMessage.Result == MonitorResultMessage.Status.Erased)
            {
                HasAlviVelMonitor = false;
                
                MonitorChanged?.Invoke();

                _dogMonitor = null;
                _dog.Monitor = _dogMonitor;

                _messenger.Send(new DogProfileMessage(_dog, DogProfileMessage.Status.Detached));
            }
        }

        #endregion

        #region Save Profile

        /// <summary>
        /// Runs only when the dog has no stored photo id and non-empty temp bytes exist. The dog
        /// must already be saved, because the upload is keyed by user id and dog id.
        /// </summary>
        public async Task SaveTempProfilePhoto()
        {
            if (_dog.ProfilePhotoId == null && _tempProfilePhoto != null && _tempProfilePhoto.Length > 0)
            {
                Exception unexpected = null;

                try
                {
                    var sv = AlviVelIoC.Resolve<IApplicationState>();

                    var result = await AlviVelIoC.Resolve<IAlviVelApiService>().UploadDogPhoto(sv.UserId, _dog.Id, new System.IO.MemoryStream(_tempProfilePhoto));

                    // A null response is treated as a failure, so it takes the same alert path as
                    // an exception.
                    if (result == null)
                        throw new AlviVelException("Dog object null when uploading photo via API (initial profile save)", AlviVelException.ExternalCode.UploadDogProfilePhoto);

                    // Discard the temp profile photo now.
                    _tempProfilePhoto = null;
                    _dog.ProfilePhotoId = result.ProfilePhotoId;

                    _messenger.Send(new DogProfileMessage(_dog, DogProfileMessage.Status.Changed));
                }
                catch (Exception e)
                {
                    L.Log(LogEntry.Error(this, LogData.Create(e)));
                    unexpected = e;
                }
                finally
                {
                    // On failure the temp bytes are kept and _dog.ProfilePhoto is cleared, and the
                    // user sees an alert rather than the error page.
                    if (unexpected != null)
                    {
                        _dog.ProfilePhoto = null;
                        // create a report error dialogue
                        await Dialogs.DisplayAlert(DogsResources.PickPhotoUploadFailureTitle, DogsResources.PickPhotoUploadFailureContent, CommonResources.DialogOk);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when the API returns a dog. Every failure, being offline included,
        /// returns false.
        /// </summary>
        public async Task<bool> SaveProfile()
        {
            Exception unexpected = null;

            // The API service saves via API first hence this being here
            // all other save flags need this too as does default monitor
            // back button detach.
            if (!await NetworkConnectionAvailable())
                return false;

            try
            {
                IsBusy = true;

                // Worked out before the fields are copied, because afterwards the two values would
                // always match. New dogs never report a goal change here.
                var goalChanged = (ExistingDog && _dog.OverridenGoal != _dogOverriddenGoal);

                _dog.BirthDateGuess = _dogBirthDateGuess;
                _dog.BirthDate = _dogBirthDate;
                _dog.IsFemale = _dogIsFemale.HasValue && _dogIsFemale.Value;
                _dog.Name = _dogName;
                _dog.Neutered = _dogNeutered.HasValue && _dogNeutered.Value;
                _dog.OverridenGoal = _dogOverriddenGoal;
                _dog.Weight = _dogWeight;
                _dog.WeightUnit = _dogWeightUnit;
                _dog.DogBreed = _dogBreed;

                _dog.Monitor = _dogMonitor;

                if (ExistingDog)
                {
                    // Only existing dogs get a LastModified stamp here.
                    _dog.LastModified = _timeNow.UtcNow;
                }

                // Sets TimeZone if its null ( its not updated as this is locked into using bd timezone offsets )
                CheckAndSetNullIanaTimeZone();

                var api = AlviVelIoC.Resolve<IAlviVelApiService>();
                var appState = AlviVelIoC.Resolve<IApplicationState>();

                //make api call and capture return object as a dog.
                var result = await api.SaveDog(appState.UserId, _dog);

                if (result != null)
                {
                    // The API result is stored locally first, then the current weight is recorded
                    // through the SDK.
                    await AlviVelIoC.Resolve<IAlviVelDatabase>().DogRepository.InsertOrUpdateDog(result);
                    await CreateDogWeightOccurrence();

                    if (goalChanged)
                    {
                        // This message carries the dog object from before the API result replaces
                        // it below.
                        _messenger.Send(new DogGoalMessage
                        {
                            Dog = _dog,
                            Result = DogGoalMessage.Status.Changed,
                            ExerciseGoal = ExerciseGoal,
                            HasOverridden = !(_dogOverriddenGoal == 0)
                        });
                    }

                    // From here on, _dog is the dog returned by the API.
                    _dog = result;

                    // override the default for any edit morph profile activity.
                    _messenger.Send(new DogProfileMessage(_dog, ExistingDog ? DogProfileMessage.Status.Updated : DogProfileMessage.Status.Created));

                    return true;
                }

                // Reached only when the API returned null; the catch below turns it into an error
                // page and a false result.
                throw new AlviVelException("Dog object null when saving via API", AlviVelException.ExternalCode.SaveDogFailure);
            }
            catch (Exception e)
            {
                L.Log(LogEntry.Error(this, LogData.Create(e)));
                unexpected = e;
            }
            finally
            {
                // IsBusy is cleared before any error page is pushed, and the method then returns
                // false.
                IsBusy = false;
                if (unexpected != null)
                {
                    // create a report error page on top of the current one
                    await this.PushModalPageAsNewInstanceAsync<ErrorPageModel>((m) =>
                    {
                        // 4001 is the fallback report code for failures that are not
                        // AlviVelException, and the offline save and detach use 4002 and 4004 in
                        // the same way. A AlviVelException reports its own code instead.
                        var code = 4001;
                        if (unexpected is AlviVelException pe)
                            code = (int)pe.Code;

                        m.Report(unexpected.Message, code, true);
                    });
                }
            }
            return false;
        }

        /// <summary>
        /// Writes edits of an existing dog to the local database, with no network check and no
        /// IsBusy. A new dog throws and ends on the error page.
        /// </summary>
        public async Task SaveProfileOffline()
        {
            Exception unexpected = null;

            // note unlike SaveProfile we do not have network connection gate.
            try
            {
                if (!ExistingDog)
                {
                    throw new Exception("Cannot offline save a non existent dog within Dog Profile");
                }

                bool occhanged;
                if (ExistingDog)
                {
                    // Nothing is written unless one of these fields differs from _dog. An unset
                    // neutered value counts as false in the comparison.
                    occhanged = !(  _dog.OverridenGoal == _dogOverriddenGoal
                                 && _dog.DogBreed.Equals(_dogBreed)
                                 && _dog.BirthDate == _dogBirthDate
                                 && _dog.Weight == _dogWeight
                                 && _dog.WeightUnit == _dogWeightUnit
                                 && _dog.BirthDateGuess == _dogBirthDateGuess
                                 && _dog.BirthDate == _dogBirthDate
                                 && _dog.IsFemale == _dogIsFemale
                                 && _dog.Neutered == (_dogNeutered.HasValue && _dogNeutered.Value)
                                 && _dog.Monitor == _dogMonitor
                                 && _dog.Name == _dogName);
                }
                else
                {
                    occhanged = false;
                }

                // Only save if we need to
                if (occhanged)
                {
                    // Only the inputs to GetGuideline count as a goal change; edits to name,
                    // gender, neutered or monitor do not.
                    var goalChanged = (ExistingDog && 
                                       (_dog.OverridenGoal != _dogOverriddenGoal
                                        || !_dog.DogBreed.Equals(_dogBreed)
                                        || _dog.BirthDate != _dogBirthDate
                                        || _dog.Weight != _dogWeight
                                        || _dog.WeightUnit != _dogWeightUnit));

                    _dog.BirthDateGuess = _dogBirthDateGuess;
                    _dog.BirthDate = _dogBirthDate;
                    _dog.IsFemale = _dogIsFemale.HasValue && _dogIsFemale.Value;
                    _dog.Name = _dogName;
                    _dog.Neutered = _dogNeutered.HasValue && _dogNeutered.Value;
                    _dog.OverridenGoal = _dogOverriddenGoal;
                    _dog.Weight = _dogWeight;
                    _dog.WeightUnit = _dogWeightUnit;

                    _dog.Monitor = _dogMonitor;

                    _dog.LastModified = _timeNow.UtcNow;
                   // Every offline save stamps LastModified and sets IsDirty on the local record.
                   _dog.IsDirty = true;
                                                            
                    // The breed is replaced only when its Id differs, and only then is
                    // SettingsChanged set.
                    if(_dogBreed.Id != _dog.DogBreed.Id)
                    {
                        _dog.DogBreed = _dogBreed;
                        _dog.SettingsChanged = true;
                    }

                    // Sets TimeZone if its null ( its not updated as this is locked into using bd timezone offsets )
                    CheckAndSetNullIanaTimeZone();

                    // Runs after the time zone is filled, because it reads today in the dog's
                    // zone.
                    SetEmptyBaselineWeightIfAdult();

                    // The same _dog object is written, so it stays the reference for the next
                    // change comparison.
                    await AlviVelIoC.Resolve<IAlviVelDatabase>().DogRepository.InsertOrUpdateDog(_dog);

                    if (goalChanged)
                    {
                        _messenger.Send(new DogGoalMessage
                        {
                            Dog = _dog,
                            Result = DogGoalMessage.Status.Changed,
                            ExerciseGoal = ExerciseGoal,
                            HasOverridden = !(_dogOverriddenGoal == 0)
                        });
                    }

                    // Note: offline database adding gives no cloud feedback so any user saves perform
                    // are a full success not in the cloud.
                    _messenger.Send(new DogProfileMessage(_dog, DogProfileMessage.Status.Changed));
                }
            }
            catch (Exception e)
            {
                L.Log(LogEntry.Error(this, LogData.Create(e)));
                unexpected = e;
            }
            finally
            {
                if (unexpected != null)
                {
                    // create a report error page on top of the current one
                    await this.PushModalPageAsNewInstanceAsync<ErrorPageModel>((m) =>
                    {
                        var code = 4002;
                        if (unexpected is AlviVelException pe)
                            code = (int)pe.Code;

                        m.Report(unexpected.Message, code, true);
                    });
                }
            }
        }
            
        #endregion

        #region Domain converter methods

        /// <summary>
        /// Updates the current weight of the dog after the dog profile update is successful
        /// </summary>
        private async Task CreateDogWeightOccurrence()
        {
            // The profile weight is applied through the SDK update flow, where UpdateCurrentWeight
            // records it with a tracking updater. Only a successful result sends the
            // OccurrenceMessage; a failed one is not reported.
            var domainObj = GetDomainDog(_dog);

            var result = await _sdk.Dogs.Update(
                domainObj,
                (dog, trackingUpdater) => new Result<Update<Common.Domain.Dog>>(dog.UpdateCurrentWeight(domainObj.Weight, trackingUpdater)),
                default(UpdateOptions));

            if (result.Succeeded)
            {
                //be sure to clear the cache so that the assessments are freshed when loading
                _messenger.Send(new OccurrenceMessage(), this); //just send the generic message so it'll reload everything
            }
        }

        /// <summary>
        /// Fills the baseline weight once: only when the domain dog has none and is an adult today.
        /// It is stored in kilograms, with today's date.
        /// </summary>
        private void SetEmptyBaselineWeightIfAdult()
        {
            var domainDog = GetDomainDog(_dog);

            var timeZone = _dog?.GetTimeZoneInfo(_timeZoneProvider, L) ?? _platformTimeZone.PlatformTimeZone;
            var today = _timeNow.DateNow(timeZone);

            if (!domainDog.BaselineWeight.HasValue && domainDog.IsAdultOn(today))
            {
                _dog.BaselineWeightKg = domainDog.Weight.In(Common.UnitOfMeasure.WeightUnit.Kilogram);
                _dog.BaselineWeightSetAtDate = today;
            }
        }

        /// <summary>
        /// Never replaces an existing zone. On failure it logs the platform and the dog, and the
        /// save carries on.
        /// </summary>
        private void CheckAndSetNullIanaTimeZone()
        {
            var timeZoneProvider = AlviVelIoC.Resolve<ITimeZoneProvider>();

            try
            {
                if (_dog.IanaTimeZoneName == null)
                {
                    _dog.IanaTimeZoneName = timeZoneProvider.LocalTimeZoneIdentifier;
                }
            }
            catch (Exception e)
            {
                L.Log(LogEntry.Error(this, LogData.Create(e, $"Could not set IanaTimeZoneName on {Device.RuntimePlatform}", new { _dog, timeZoneProvider })));
            }
        }

        #endregion

        #region Delegate/Event Handlers

        /// <summary>
        /// Every change event uses a parameterless delegate, so handlers such as
        /// OnEditableFieldChanged read the new values from this page model's fields, not from event
        /// arguments.
        /// </summary>
        public delegate void BirthDateChangedHandler();

        public delegate void BreedChangedHandler();

        public delegate void GenderChangedHandler();

        public delegate void GoalChangedHandler();

        public delegate void MonitorChangedHandler();

        public delegate void NeuteredChangedHandler();

        public delegate void WeightChangedHandler();

        #endregion
    }
}
