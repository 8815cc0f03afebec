/*
 * Maps an indicator state plus an on/off flag to an image path, so callers can alternate between
 * two images per state. A static dictionary holds one image pair for each of three states, and
 * GetImageSource looks up the pair and picks one half by the flag.
 */
using AlviVel.Mobile.UI.PageModels.Dogs.Location.FindMyDog;
using System.Collections.Generic;

namespace AlviVel.Mobile.UI.Services.Location
{
    public static class IndicatorDisplayService
    {
        private class ImageToggleSet
        {
            public string Active { get; }
            public string Inactive { get; }

            public ImageToggleSet(string active, string inactive)
            {
                Active = active;
                Inactive = inactive;
            }
        }

        private static readonly Dictionary<IndicatorState, ImageToggleSet> _findMyDogImageSet = new Dictionary<IndicatorState, ImageToggleSet>
        {
            { IndicatorState.TurningOn, new ImageToggleSet("Location/Find_Progress_A.png","Location/Find_Progress_B.png") },
            { IndicatorState.WaitingForFix, new ImageToggleSet("Location/Find_Progress_C.png","Location/Find_Progress_D.png") },
            { IndicatorState.FixFound, new ImageToggleSet("Location/Find_Progress_E.png","Location/Find_Progress_F.png") }
        };

        public static string GetImageSource(IndicatorState displayMode, bool isOn)
        {
            // States not in the dictionary yield an empty string instead of throwing; for example,
            // TurningOn with isOn false gives Find_Progress_B.
            return _findMyDogImageSet.TryGetValue(displayMode, out var imageset)
                ? (isOn ? imageset.Active : imageset.Inactive)
                : string.Empty;
        }
    }
}
