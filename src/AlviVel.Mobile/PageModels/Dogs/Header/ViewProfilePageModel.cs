/*
 * Declares a page model adding only a public parameterless constructor to ProfileBasePageModel.
 */
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.Services.State;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.PageModels.Dogs.Header
{
	public class ViewProfilePageModel : ProfileBasePageModel
	{
		public ViewProfilePageModel()
		{
		}
	}
}
