/*
 * Displays a PDF given its path; the call is synchronous and returns nothing.
 */
namespace AlviVel.Mobile.UI.Utilities
{
    public interface IPdfDisplayHelper
    {
        void Display(string path);
    }
}
