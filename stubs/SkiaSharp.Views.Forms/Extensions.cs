// Stand-in for SkiaSharp.Views.Forms (package SkiaSharp.Views.Forms): conversions between Xamarin.Forms and SkiaSharp types.
namespace SkiaSharp.Views.Forms
{
    public static class Extensions
    {
        public static SKColor ToSKColor(this Xamarin.Forms.Color color) =>
            new SKColor(ToByte(color.R), ToByte(color.G), ToByte(color.B), ToByte(color.A));

        // Xamarin.Forms keeps each channel as 0..1; SkiaSharp as 0..255.
        private static byte ToByte(double channel) => (byte)System.Math.Round(System.Math.Clamp(channel, 0, 1) * 255);
    }
}
