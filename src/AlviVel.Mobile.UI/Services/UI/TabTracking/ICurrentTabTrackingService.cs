/*
 * Tracks the current dog tab, pack tab and home area; through this contract, the area changes only
 * via UpdateCurrentArea.
 */
using AlviVel.Mobile.Models;

namespace AlviVel.Mobile.UI.Services.UI.TabTracking
{
    public interface ICurrentTabTrackingService
    {
        DogTabs CurrentDogTab { get; set; }
        PackTabs CurrentPackTab { get; set; }
        HomeTabArea CurrentArea { get; }
        void UpdateCurrentArea(HomeTabArea area);
    }
}
