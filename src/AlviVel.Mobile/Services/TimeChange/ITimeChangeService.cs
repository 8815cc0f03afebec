/*
 * Exposes a significant-time-change event alongside a method to signal one.
 */
using System;

using AlviVel.Common.Time;


namespace AlviVel.Mobile.Services.TimeChange
{
	public interface ITimeChangeService
	{
		event EventHandler SignificantTimeChangeOccurred;
    
    void OnSignificantTimeChange();
	}
}
