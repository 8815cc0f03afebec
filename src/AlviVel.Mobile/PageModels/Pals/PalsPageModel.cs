/*
 * Empty page model for the Pals page; all its behaviour comes from the shared base.
 */
namespace AlviVel.Mobile.PageModels.Pals
{
    public class PalsPageModel : AlviVelPageModel
    {
    }
}
