namespace AlviVel.Mobile.UI.Controls.SegmentedLabel
{
    /// <summary>
    /// The brand font faces a segment can be drawn in.
    /// </summary>
    public enum FontStyle
    {
        Regular,
        Bold,
        BoldItalic,
        Italic,
        Light,
        LightItalic,
        Medium,
        MediumItalic
    }
}
