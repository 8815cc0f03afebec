using Xamarin.Forms;

namespace AlviVel.Mobile.Models
{
    /// <summary>
    /// The banner picture of a tier and the colour of the tier name written on it.
    /// </summary>
    public class TierBannerImage
    {
        public TierBannerImage(string filename, Color textColour)
        {
            Filename = filename;
            TextColour = textColour;
        }

        public string Filename { get; }

        public Color TextColour { get; }
    }
}
