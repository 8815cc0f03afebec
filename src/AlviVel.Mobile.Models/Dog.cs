using AutoMapper;
using AlviVel.Common.Interfaces.Storage;
using System;
using AlviVel.Common.Support.Life;
using AlviVel.Common.Time;
using AlviVel.Mobile.Models.Base;
using AlviVel.Mobile.Utilities.Utilities;
using SQLite;
using LegacyWeightUnit = AlviVel.Common.Legacy.Enums.WeightUnit;
using WeightUnit = AlviVel.Common.UnitOfMeasure.WeightUnit;

namespace AlviVel.Mobile.Models
{
    /// <summary>
    /// A stored dog. Its breed and monitor are saved in their own tables and kept here by id;
    /// DogBreed and Monitor hold the loaded objects. Each date is kept as a Date and saved through
    /// a DateTime column of the same name, with Date.Undefined saved as DateTime.MinValue.
    /// </summary>
    public class Dog : AlviVelBaseModel, IStorableEntity
    {
        private Date _birthDate = Date.Undefined;
        private Date _idealWeightSetAtDate = Date.Undefined;
        private Date _baselineWeightSetAtDate = Date.Undefined;
        private DogBreed _dogBreed;
        private Monitor _monitor;

        public string Name { get; set; }

        public Guid DogBreedId { get; set; }

        /// <summary>
        /// Setting a breed also sets DogBreedId; setting null leaves DogBreedId as it is.
        /// </summary>
        [Ignore]
        public DogBreed DogBreed
        {
            get => _dogBreed;
            set
            {
                _dogBreed = value;
                if (value != null)
                    DogBreedId = value.Id;
            }
        }

        public bool IsFemale { get; set; }

        public bool Neutered { get; set; }

        [Column("BirthDate")]
        public DateTime BirthDateDateTime
        {
            get => ToColumn(_birthDate);
            set => _birthDate = FromColumn(value);
        }

        [Ignore]
        public Date BirthDate
        {
            get => _birthDate;
            set => _birthDate = value;
        }

        /// <summary>
        /// True when the owner only knows roughly when the dog was born.
        /// </summary>
        public bool BirthDateGuess { get; set; }

        /// <summary>
        /// Held in WeightUnit, not always in kilograms.
        /// </summary>
        public double Weight { get; set; }

        public LegacyWeightUnit WeightUnit { get; set; }

        /// <summary>
        /// WeightUnit as the unit of measure used by the common weight types.
        /// </summary>
        [Ignore]
        public WeightUnit WeightUnit_Common => WeightHelper.ConvertLegacyWeightUnitToCommon(WeightUnit);

        public double IdealWeightKg { get; set; }

        [Column("IdealWeightSetAtDate")]
        public DateTime IdealWeightSetAtDateDateTime
        {
            get => ToColumn(_idealWeightSetAtDate);
            set => _idealWeightSetAtDate = FromColumn(value);
        }

        [Ignore]
        public Date IdealWeightSetAtDate
        {
            get => _idealWeightSetAtDate;
            set => _idealWeightSetAtDate = value;
        }

        public double BaselineWeightKg { get; set; }

        [Column("BaselineWeightSetAtDate")]
        public DateTime BaselineWeightSetAtDateDateTime
        {
            get => ToColumn(_baselineWeightSetAtDate);
            set => _baselineWeightSetAtDate = FromColumn(value);
        }

        [Ignore]
        public Date BaselineWeightSetAtDate
        {
            get => _baselineWeightSetAtDate;
            set => _baselineWeightSetAtDate = value;
        }

        public double InitialWeightKg { get; set; }

        public double ProportionalWeeklyChange { get; set; }

        public string IanaTimeZoneName { get; set; }

        /// <summary>
        /// Null or Guid.Empty when no monitor is attached.
        /// </summary>
        public Guid? MonitorId { get; set; }

        /// <summary>
        /// Setting a monitor also sets MonitorId; setting null leaves MonitorId as it is.
        /// </summary>
        [Ignore]
        public Monitor Monitor
        {
            get => _monitor;
            set
            {
                _monitor = value;
                if (value != null)
                    MonitorId = value.Id;
            }
        }

        public Guid? ProfilePhotoId { get; set; }

        /// <summary>
        /// The photo bytes once loaded; photos are kept in files, not in this table.
        /// </summary>
        [Ignore]
        public byte[] ProfilePhoto { get; set; }

        public Guid? AddressId { get; set; }

        public double OverriddenStrideLengthM { get; set; }

        public Guid? MembershipId { get; set; }

        public MembershipType MembershipType { get; set; }

        /// <summary>
        /// Zero or less means no override, so the guideline goal applies.
        /// </summary>
        public int OverridenGoal { get; set; }

        public bool IsVisibleInPack { get; set; }

        /// <summary>
        /// True while local changes have not yet been sent to the server.
        /// </summary>
        public bool IsDirty { get; set; }

        /// <summary>
        /// True while the breed settings still have to be written to the dog's monitor.
        /// </summary>
        public bool SettingsChanged { get; set; }

        public bool IsOverriden()
        {
            return OverridenGoal > 0;
        }

        private static DateTime ToColumn(Date date)
        {
            return date is null || date.IsUndefined ? DateTime.MinValue : TimeConvert.ToDateTime(date);
        }

        private static Date FromColumn(DateTime value)
        {
            return value == DateTime.MinValue ? Date.Undefined : value.ToDate();
        }

        [Ignore]
        [IgnoreMap]
        public UtcTime Stored { get => LastModified; set { } }

        [Ignore]
        [IgnoreMap]
        public UtcTime ModifiedAt { get => LastModified; set { } }

        [Ignore]
        [IgnoreMap]
        public bool IsDeleted { get => false; set { } }
    }
}
