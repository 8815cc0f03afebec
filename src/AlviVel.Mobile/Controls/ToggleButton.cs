using Xamarin.Forms;

namespace AlviVel.Mobile.Controls
{
    /// <summary>
    /// One half of a two-button toggle. Position tells which side of the pair it is, so a
    /// renderer can round only the outer corners.
    /// </summary>
    public class ToggleButton : CustomButton
    {
        public static readonly BindableProperty PositionProperty = BindableProperty.Create(
            nameof(Position),
            typeof(PositionType),
            typeof(ToggleButton),
            PositionType.Left);

        public PositionType Position
        {
            get => (PositionType)GetValue(PositionProperty);
            set => SetValue(PositionProperty, value);
        }
    }
}
