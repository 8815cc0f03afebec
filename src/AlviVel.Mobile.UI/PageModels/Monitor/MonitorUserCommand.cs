/*
 * Two user commands, Click and ClickAgain; default(MonitorUserCommand) is Click, the zero value.
 */
namespace AlviVel.Mobile.UI.PageModels.Monitor
{
    public enum MonitorUserCommand
    {
        Click,
        ClickAgain
    }
}
