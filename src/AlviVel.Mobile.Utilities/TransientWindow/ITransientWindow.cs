namespace AlviVel.Mobile.Utilities.TransientWindow
{
    /// <summary>
    /// A view onto a value that may change over time; read it at the moment it is needed.
    /// </summary>
    public interface ITransientWindow<out T>
    {
        T StateRightNow { get; }
    }
}
