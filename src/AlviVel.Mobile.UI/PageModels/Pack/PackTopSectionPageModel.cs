/*
 * Page model that derives from AlviVelPageModel and adds no members of its own.
 */
namespace AlviVel.Mobile.UI.PageModels.Pack
{
    public class PackTopSectionPageModel : AlviVelPageModel
    {
    }
}
