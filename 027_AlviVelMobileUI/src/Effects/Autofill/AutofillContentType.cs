namespace AlviVel.Mobile.UI.Effects.Autofill
{
    /// <summary>
    /// What kind of value an entry holds, so the platform can offer saved values for it.
    /// </summary>
    public enum AutofillContentType
    {
        None,
        Email,
        Username,
        Password,
        NewPassword,
        Name,
        PhoneNumber,
        PostalCode
    }
}
