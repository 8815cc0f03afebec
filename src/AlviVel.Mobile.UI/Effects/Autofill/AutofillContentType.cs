namespace AlviVel.Mobile.UI.Effects.Autofill
{
    /// <summary>
    /// What kind of value an entry holds, so the platform can offer saved values for it.
    /// Email is the name the XAML uses for EmailAddress.
    /// </summary>
    public enum AutofillContentType
    {
        None,
        EmailAddress,
        Email = EmailAddress,
        Username,
        Password,
        NewPassword,
        Name,
        PhoneNumber,
        PostalCode
    }
}
