/*
 * Empty page model for the Pack page; all its behaviour comes from the shared base.
 */
namespace AlviVel.Mobile.PageModels.Pack
{
    public class PackPageModel : AlviVelPageModel
    {
    }
}
