/*
 * Formats an Age, a type from the food DTO namespace, as a string.
 */
using AlviVel.Common.DataTransferObjects.Food;

namespace AlviVel.Mobile.UI.Services.Languages
{
    public interface IAgeFormatter
    {
        string Format(Age age);
    }
}
