namespace AlviVel.Mobile.UI.Effects.Autofill
{
    /// <summary>
    /// The platform's autofill service, implemented by each platform head.
    /// </summary>
    public interface ICrossAutofillManager
    {
        /// <summary>
        /// Tells the platform the entered form values were accepted, so it can offer to save them.
        /// </summary>
        void Commit();
    }
}
