/*
 * Declares an empty marker interface; implementing it is the whole contract.
 */
namespace AlviVel.Mobile.UI.PageModels
{
    public interface IPerformantTabChild
    {
    }
}
