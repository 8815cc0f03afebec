/*
 * Declares an event for application lifecycle status changes, and a flag telling whether the
 * current user may upload.
 */
using System;

namespace AlviVel.Mobile.State
{
    public interface IFormsApplicationLifecycle
    {
        event EventHandler<FormsApplicationLifecycleEventArgs> ApplicationLifecycleStatusChanged;
    }

    public interface IAlviVelApplicationLifecycle
    {
        bool CurrentUserCanUpload { get; }
    }
}
