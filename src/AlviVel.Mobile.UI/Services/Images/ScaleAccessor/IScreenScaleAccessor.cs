/*
 * Declares an async GetScreenScale that returns a double.
 */
using System.Threading.Tasks;

namespace AlviVel.Mobile.UI.Services.Images.ScaleAccessor
{
    public interface IScreenScaleAccessor
    {
        Task<double> GetScreenScale();
    }
}
