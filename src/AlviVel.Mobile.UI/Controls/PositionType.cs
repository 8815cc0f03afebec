namespace AlviVel.Mobile.UI.Controls
{
    /// <summary>
    /// Which end of a pair of toggle buttons a button sits at, which decides the corners it
    /// rounds.
    /// </summary>
    public enum PositionType
    {
        Left,
        Right
    }
}
