/*
 * Gathers the activity blocks changed since the saved interchange time into CloudData payloads of
 * at most 750 entries each, the Version entry included. All the work happens in the constructor.
 * Acknowledge later stores the construction time as LastInterchangeTime, which the next bundle
 * passes to GetChangedActivityBlocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlviVel.Mobile.Models.Legacy;
using AlviVel.Mobile.Services.Database;

namespace AlviVel.Mobile.Services.LegacyIotHub
{
    public class CloudDataBundle : List<CloudData>
    {
        private const int MAX_ITEMS_PER_BUNDLE = 750;

        public int TotalActivityBlocks { get; set; }
        private DateTime _dataTime;
        public string UserId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        private readonly AlviVelLegacyDatabase _database;

        public CloudDataBundle(AlviVelLegacyDatabase database)
        {
            _database = database;

            var owner = _database.GetOwner();
            // With no owner, or with terms not agreed, the bundle stays empty and _dataTime keeps
            // its default value.
            if (owner == null || !_database.GetOwner().TermsAgreed) return;

            _dataTime = DateTime.UtcNow;

            var status = _database.GetCloudStatus();
            var lastSync = status?.LastInterchangeTime ?? DateTime.MinValue;

            var cloudData = new CloudData();
            // Starts at 1 because the new CloudData already holds its Version entry.
            var itemCount = 1;

            var activityBlocks = _database.GetChangedActivityBlocks(lastSync);
            AddParameter(ref cloudData, ref itemCount, "ActivityBlocks", activityBlocks);
            // The last payload is added only if it holds blocks beyond Version.
            if (itemCount > 1)
            {
                Add(cloudData);
            }
            if (activityBlocks != null && activityBlocks.Count > 0)
            {
                TotalActivityBlocks += activityBlocks.Count;
            }

            UserId = owner.UserId;
            FirstName = owner.FirstName;
            LastName = owner.LastName;
            Email = owner.Email;
        }

        private void AddParameter(ref CloudData cloudData, ref int itemCount, string name, IEnumerable<object> parameter)
        {
            if (parameter != null && parameter.Count() > 0)
            {
                // Trace with itemCount 1 and 1000 blocks: 1001 > 750, so 749 go into a full
                // payload and a fresh one starts at 1. The remaining 251 then skip the loop and
                // leave itemCount at 252. Because cloudData is passed by ref, the caller adds that
                // last payload.
                while (itemCount + parameter.Count() > MAX_ITEMS_PER_BUNDLE)
                {
                    var take = MAX_ITEMS_PER_BUNDLE - itemCount;
                    cloudData.Add(name, parameter.Take(take).ToList());
                    Add(cloudData);
                    cloudData = new CloudData();
                    itemCount = 1;
                    parameter = parameter.Skip(take).ToList();
                }
                cloudData.Add(name, parameter);
                itemCount += parameter.Count();
            }
        }

        public void Acknowledge()
        {
            _database.SaveCloudStatus(new CloudStatus {LastInterchangeTime = _dataTime});
        }
    }
}
