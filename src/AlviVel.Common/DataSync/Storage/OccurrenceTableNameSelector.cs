/*
 * Maps a type qualifier to the name of the table that stores its occurrences, using a fixed list
 * of built-in types that callers may extend with their own entries. Lookup is an exact dictionary
 * match, and an unknown qualifier throws NotImplementedException instead of falling back to a
 * default.
 */
namespace AlviVel.Common.DataSync.Storage
{
    using AlviVel.Common.Domain;
    using AlviVel.Common.Domain.Fetching;
    using AlviVel.Common.Domain.Life;
    using AlviVel.Common.Domain.Notification;
    using AlviVel.Common.DistanceCalculation;
    using AlviVel.Common.FoodAudit;
    using AlviVel.Common.Interfaces.Mapping;
    using AlviVel.Common.LowBatteryWarnings;
    using AlviVel.Common.MonitorErrorLogs;
    using AlviVel.Common.Serialisation;
    using AlviVel.Common.Support.Naming;
    using System;
    using System.Collections.Generic;

    public class OccurrenceTableNameSelector : IConditionalSelector<TypeQualifier, NonEmptyString>
    {
        /// <summary>
        /// Filled this way for the parameterless constructor; the other constructor replaces it
        /// with a fresh dictionary.
        /// </summary>
        private readonly Dictionary<TypeQualifier, NonEmptyString> _tableNames = new Dictionary<TypeQualifier, NonEmptyString>();

        public OccurrenceTableNameSelector()
        {
            CreateTableNames();
        }

        public OccurrenceTableNameSelector(Dictionary<TypeQualifier, NonEmptyString> additionalTables)
        {
            if (additionalTables == null)
            {
                throw new ArgumentNullException(nameof(additionalTables), "[NullGuard] additionalTables is null.");
            }

            _tableNames = new Dictionary<TypeQualifier, NonEmptyString>();

            // Caller entries are copied in before the built-in ones, so an entry whose qualifier
            // equals a built-in one makes CreateTableNames throw from Dictionary.Add. Later
            // changes to the caller's dictionary do not reach this selector.
            foreach (var entry in additionalTables)
            {
                _tableNames.Add(entry.Key, entry.Value);
            }

            CreateTableNames();
        }

        private void CreateTableNames()
        {
            // Dog and DogBasic both map to the table Dog, which is allowed because their keys
            // differ; listing the same type twice would throw.
            AddTable<Dog>("Dog");
            AddTable<Basic.DogBasic>("Dog");
            AddTable<Affiliations>("Affiliations");
            AddTable<Fetches>("Fetches");
            AddTable<Basic.WebMembershipBasic>("Membership");
            AddTable<Basic.SubscriptionPlanMembershipBasic>("SubscriptionPlanMembership");
            AddTable<DogNotifications>("DogNotifications");
            AddTable<DogDistanceAdjustments>("DogDistanceAdjustments");
            AddTable<Monitor>("Monitor");
            AddTable<global::AlviVel.Common.MonitorErrorLogs.MonitorErrorLogs>("MonitorErrors");
            AddTable<global::AlviVel.Common.LowBatteryWarnings.LowBatteryWarnings>("LowBatteryWarnings");
            AddTable<FoodResponseAudits>("FoodResponseAudits");
        }

        public NonEmptyString SelectUsing(TypeQualifier selector)
        {
            if (selector == null)
            {
                throw new ArgumentNullException(nameof(selector), "[NullGuard] selector is null.");
            }

            if (_tableNames.TryGetValue(selector, out var tableName))
            {
                return tableName ?? throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.Common.Support.Naming.NonEmptyString AlviVel.Common.DataSync.Storage.OccurrenceTableNameSelector::SelectUsing(AlviVel.Common.Serialisation.TypeQualifier)' is null.");
            }

            throw new NotImplementedException($"Unable to select table name for '{selector}'");
        }

        private void AddTable<T>(string name)
        {
            // Each key is a qualifier built from the Type, so SelectUsing finds a name only for a
            // qualifier equal to new TypeQualifier(typeof(T)).
            _tableNames.Add(new TypeQualifier(typeof(T)), new IdentifierString(name));
        }
    }
}
