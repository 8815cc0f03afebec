using AlviVel.Mobile.ArticlesAndNews;
using AlviVel.Mobile.Awards.Triggers;
using AlviVel.Mobile.Client;
using AlviVel.Mobile.DataAccess.Database;
using AlviVel.Mobile.Interfaces.Connections.API;
using AlviVel.Mobile.Maps;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Monitor;
using AlviVel.Mobile.Purchasing;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Facades.Breeds;
using AlviVel.Mobile.UI.Helpers;
using AlviVel.Mobile.UI.PageModels.Advert;
using AlviVel.Mobile.UI.PageModels.Dashboard;
using AlviVel.Mobile.UI.PageModels.Menu.Drawers;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Analytics;
using AlviVel.Mobile.UI.Services.Media;
using AlviVel.Mobile.UI.Services.Navigation;
using AlviVel.Mobile.UI.Services.Notification.Push;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.Signing;
using AlviVel.Mobile.UI.Services.Timer;
using AlviVel.Mobile.UI.Views.Dashboard;
using System.Threading.Tasks;
using static AlviVel.Mobile.LatestMessageIds;

namespace AlviVel.Mobile.UI.Services.AdvertLaunching
{
    /// <summary>
    /// Decides whether an advert should be shown and shows it when needed.
    /// </summary>
    public interface IAdvertLaunchingService
    {
        Task ShowAdvertIfRequired();
    }
}
