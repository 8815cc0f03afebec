namespace AlviVel.Mobile.UI.Effects.Autofill
{
    public interface ICrossAutofillManager
    {
    }
}
