/*
 * Maps a MotivationalMessageCategory to a message string.
 */
using AlviVel.Mobile.Models;

namespace AlviVel.Mobile.UI.Services.Messages
{
    public interface IMessageStrategy
    {
        string GetMessage(
            MotivationalMessageCategory messageCategory);
    }
}
