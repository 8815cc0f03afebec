/*
 * Screen size, density and scale, plus helpers that turn a physical length in inches into a width
 * or height request value.
 */
namespace AlviVel.Mobile.Services.Device
{
    public interface IDisplay
    {
        int Height { get; }

        int Width { get; }

        double Xdpi { get; }

        double Ydpi { get; }

        double Scale { get; }

        double WidthRequestInInches(double inches);

        double HeightRequestInInches(double inches);
    }
}
