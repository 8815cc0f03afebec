/*
 * Page model for a modal where the user sets one dog's distance correction as a percentage
 * increase or decrease. Initialise must be called with the dog's id before Load, and before
 * closing, or nothing is saved. Load reads the dog's stored adjustments through the SDK and uses
 * the last one as the starting value, remembering it for comparison. Closing the modal or pressing
 * back saves and then pops the modal, and the save writes only when the chosen value differs from
 * the starting one.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.DistanceCalculation;
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Common.Logging;
using AlviVel.Common.Support;
using AlviVel.Common.Time;
using AlviVel.Common.Timestamp;
using AlviVel.Common.UpdateTracking;
using AlviVel.Maybe;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Sdk;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Activity
{
    public class DistanceCalibrationPageModel : ViewModels.ViewModel
    {
        /// <summary>
        /// Choices offered to the view: 0 to 50 in steps of 5.
        /// </summary>
        public List<int> PercentageValues { get; } = new List<int>() { 0, 5, 10, 15, 20, 25, 30, 35, 40, 45, 50 };

        private readonly IValvoLiodk _sdk;
        private readonly IModalService _modalService;

        private Id<Dog> _dogId;
        /// <summary>
        /// Stays None when Load finds no stored adjustment, so the save compares the user's choice
        /// against None.
        /// </summary>
        private DistanceAdjustment _initialAdjustment = DistanceAdjustment.None;

        public DistanceCalibrationPageModel(
            IValvoLiodk sdk,
            IModalService modalService)
        {
            _sdk = sdk;
            _modalService = modalService;

            IsIncrease = true;
            Percentage = 0;

            // The commands only change the direction; nothing is saved until the modal closes.
            IncreaseCommand = new BaseCommand(p => IsIncrease = true);
            DecreaseCommand = new BaseCommand(p => IsIncrease = false);
            CloseModalCommand = new BaseCommand(t => SaveAndClose());
            BackButtonPressCommand = new BaseCommand(t => SaveAndClose());
        }

        public void Initialise(Id<Dog> dogId)
        {
            _dogId = dogId;
        }

        public async Task Load()
        {
            // If the dog has no record or its series is empty, neither Do callback runs and the
            // constructor defaults (increase, 0 percent) remain.
            await _sdk.Domain
                .Get<DogDistanceAdjustments>(_dogId.AsGuid)
                .Do(dogDistanceAdjustments => dogDistanceAdjustments.DistanceAdjustments
                    .LastMaybe()
                    .Do(distanceAdjustmentOccurrence =>
                    {
                        var distanceAdjustment = distanceAdjustmentOccurrence.Value;
                        _initialAdjustment = distanceAdjustment;
                        Percentage = distanceAdjustment.Percentage;
                        IsIncrease = distanceAdjustment.IsIncrease;
                    }));
        }

        public ICommand CloseModalCommand { get; }
        public ICommand BackButtonPressCommand { get; }

        public ICommand IncreaseCommand { get; }
        public ICommand DecreaseCommand { get; }

        public int Percentage
        {
            get => GetField<int>();
            set => SetField<int>(value);
        }

        public bool IsIncrease
        {
            get => GetField<bool>();
            set => SetField<bool>(value);
        }

        private async Task SaveAndClose()
        {
            await Save();
            await Close();
        }

        private async Task Save()
        {
            // Without a prior Initialise there is no dog to attach the adjustment to, so the close
            // goes ahead without saving.
            if (_dogId is null)
            {
                return;
            }

            var adjustment = IsIncrease
                ? DistanceAdjustment.Increase(Percentage)
                : DistanceAdjustment.Decrease(Percentage);

            // Example: Load found Increase(10) and the user left it, so the new Increase(10) is
            // equal and no update is written.
            if (adjustment.Equals(_initialAdjustment))
            {
                return;
            }

            // The parent has an empty series and a fixed timestamp; Update is given it along with
            // a callback that adds the new adjustment through the supplied tracking updater.
            var parent = MakeParent(_dogId);

            await _sdk.Domain.Update(parent, (DogDistanceAdjustments dogDistanceAdjustments, TrackingUpdater trackingUpdater) =>
                dogDistanceAdjustments.Add(adjustment, trackingUpdater));
        }

        /// <summary>
        /// Builds a placeholder DogDistanceAdjustments for the dog, with no occurrences and the
        /// same created and updated timestamp at midday on a fixed date.
        /// </summary>
        private static DogDistanceAdjustments MakeParent(Id<Dog> dogId)
        {
            var date = new Date(2020, 1, 1);

            var timestamp = new TraceableTimestamp(AlviVel.Common.Shared.ApplicationComponent.MobileClientState, new UtcTime(date, TimeOfDay.Midday));

            return new DogDistanceAdjustments(
                dogId: dogId,
                distanceAdjustmentSeries: new DistanceAdjustmentSeries(new Occurrence<DistanceAdjustment>[] { }),
                createdTimestamp: timestamp,
                updatedTimestamp: timestamp);
        }

        /// <summary>
        /// Closing never throws to the caller: ArgumentOutOfRangeException from Pop is ignored
        /// silently, and any other exception is logged.
        /// </summary>
        private async Task Close()
        {
            try
            {
                await _modalService.Pop(true);
            }
            catch (ArgumentOutOfRangeException)
            {
            }
            catch (Exception e)
            {
                L.Log(LogEntry.Error(this, LogData.Create(e)));
            }
        }
    }
}
