using System;
using System.Collections.Generic;

namespace AlviVel.Mobile.UI.Services.Notification.Handlers.FetchNudges
{
    /// <summary>
    /// Handles a fetch nudge; the data is the ids of the dogs whose monitors should be fetched.
    /// </summary>
    public interface IFetchNudgeHandler : IExternalNotificationHandler<List<Guid>>
    {
    }
}
