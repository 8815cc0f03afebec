/*
 * Push notification carrying a list of Guids, resolving to the FetchNudge resource key. The list
 * is stored by reference, so later changes by the caller show through Ids.
 */
using System;
using System.Collections.Generic;
using AlviVel.Common.Serialisation;

namespace AlviVel.Common.PushNotifications
{
    [TypeQualifierAlias("FetchNudge")]
    public sealed class FetchNudgePushNotification : PushNotification
    {
        private readonly List<Guid> _ids;

        public FetchNudgePushNotification(List<Guid> ids)
        {
            if (ids == null)
            {
                throw new ArgumentNullException(nameof(ids));
            }

            _ids = ids;
        }

        public List<Guid> Ids => _ids;

        protected override string ResourceKey => "FetchNudge";
    }
}
