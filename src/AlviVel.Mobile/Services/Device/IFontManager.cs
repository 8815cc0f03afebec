/*
 * Lists the available font names, measures the height of a Xamarin.Forms Font, and finds the
 * closest font for a given name and height.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace AlviVel.Mobile.Services.Device
{
    public interface IFontManager
    {
        IEnumerable<string> AvailableFonts { get; }

        double GetHeight(Font font);
        Font FindClosest(string name, double desiredHeight);
    }
}
