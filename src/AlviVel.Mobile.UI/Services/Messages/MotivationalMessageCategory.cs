/*
 * Five message categories; default(MotivationalMessageCategory) is Default, the zero value.
 */
namespace AlviVel.Mobile.UI.Services.Messages
{
    public enum MotivationalMessageCategory
    {
            Default,
            ActivityUnder,
            ActivityNearly,
            ActivityOptimal,
            ActivityOver
    }
}
