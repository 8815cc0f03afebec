/*
 * Converts a display's pixel size to inches by dividing by the per-axis dpi, and gets the diagonal
 * by Pythagoras: 3 by 4 inches gives 5.
 */
using System;

namespace AlviVel.Mobile.Services.Device
{
    public static class DisplayExtensions
    {
        public static double ScreenSizeInches(this IDisplay screen)
        {
            return Math.Sqrt(Math.Pow(screen.ScreenWidthInches(), 2) +
                             Math.Pow(screen.ScreenHeightInches(),2));
        }

        public static double ScreenWidthInches(this IDisplay screen)
        {
            return screen.Width / screen.Xdpi;
        }

        public static double ScreenHeightInches(this IDisplay screen)
        {
            return screen.Height / screen.Ydpi;
        }
    }
}
