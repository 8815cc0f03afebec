/*
 * Page model with no behavior beyond its AlviVelPageModel base; the constructor is empty.
 */
namespace AlviVel.Mobile.PageModels.Messages
{
    public class MessagesPageModel : AlviVelPageModel
    {
        public MessagesPageModel()
        {
        }
    }
}
