/*
 * Adds or subtracts two Thickness values side by side, returning a new value.
 */
using Xamarin.Forms;

namespace AlviVel.Mobile.Extensions
{
    public static class ThicknessExtensions
    {
        public static Thickness CombineThickness(this Thickness originalThickness, Thickness additionalThickness)
        {
            // Thickness is a struct, so the parameter is a copy and the caller's value is
            // unchanged. For example, (10,20,10,0) combined with (0,44,0,34) gives (10,64,10,34).
            originalThickness.Left += additionalThickness.Left;
            originalThickness.Top += additionalThickness.Top;
            originalThickness.Right += additionalThickness.Right;
            originalThickness.Bottom += additionalThickness.Bottom;

            return originalThickness;
        }

        public static Thickness SubtractThickness(this Thickness originalThickness, Thickness subtractionThickness)
        {
            // The result is not clamped, so subtracting a Top of 20 from a Top of 10 gives -10.
            originalThickness.Left -= subtractionThickness.Left;
            originalThickness.Top -= subtractionThickness.Top;
            originalThickness.Right -= subtractionThickness.Right;
            originalThickness.Bottom -= subtractionThickness.Bottom;

            return originalThickness;
        }
    }
}
