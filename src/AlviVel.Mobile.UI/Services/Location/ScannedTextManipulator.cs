/*
 * Returns the segment after the last slash: "a/b/c" gives "c", and slash-free text comes back
 * whole.
 */
using System;
using System.Linq;

namespace AlviVel.Mobile.UI.Services.Location
{
    public static class ScannedTextManipulator
    {
        public static string StripRedirectUrl(string scannedText)
        {
            var splittedText = scannedText.Split("/");
            var uuid = splittedText.Last();

            return uuid;
        }
    }
}
