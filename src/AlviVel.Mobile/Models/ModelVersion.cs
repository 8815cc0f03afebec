/*
 * Model versions backed by int, where zero is UnknownModel, the default value.
 */
namespace AlviVel.Mobile.Models
{
    public enum ModelVersion : int
    {
        UnknownModel = 0,
        PP01 = 1,
        PP02 = 2
    }
}
