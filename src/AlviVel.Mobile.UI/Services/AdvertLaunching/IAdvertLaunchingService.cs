/*
 * Declares one asynchronous operation that both decides on an advert and shows it, so a caller
 * awaits a single Task.
 */
using AlviVel.Mobile.Client;
using AlviVel.Mobile.DataAccess.Database;
using AlviVel.Mobile.Interfaces.Connections.API;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Monitor;
using AlviVel.Mobile.Purchasing;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Facades.Breeds;
using AlviVel.Mobile.UI.PageModels.Advert;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Analytics;
using AlviVel.Mobile.UI.Services.Media;
using AlviVel.Mobile.UI.Services.Pages;
using System.Threading.Tasks;

namespace AlviVel.Mobile.UI.Services.AdvertLaunching
{
    /// <summary>
    /// Decides whether an advert should be shown and shows it when needed.
    /// </summary>
    public interface IAdvertLaunchingService
    {
        /// <summary>
        /// The method takes no arguments, so the decision rests on whatever the implementation
        /// holds. The plain Task result doesn't report whether an advert was shown.
        /// </summary>
        Task ShowAdvertIfRequired();
    }
}
