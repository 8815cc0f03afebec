/*
 * Defines a page model for the dog tabs that adds no state or behaviour to BasePageModel.
 */
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services;
using AlviVel.Mobile.Utilities;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.Dogs
{
    public class DogsTopTabbedPageModel : BasePageModel
    {
        /// <summary>
        /// Does no setup of its own.
        /// </summary>
        public DogsTopTabbedPageModel()
        {
        }
    }
}
