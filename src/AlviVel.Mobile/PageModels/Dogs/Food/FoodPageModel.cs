/*
 * Declares a page model that adds nothing to AlviVelPageModel beyond a public parameterless
 * constructor.
 */
using AlviVel.Common.Domain;
using AlviVel.Common.Logging;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Mobile.Extensions;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Resources;
using AlviVel.Mobile.Services.API;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.Services.State;
using AlviVel.Mobile.Utilities;
using AlviVel.Mobile.ViewModels;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.PageModels.Dogs.Food
{
	public class FoodPageModel : AlviVelPageModel
	{
		public FoodPageModel()
		{
		}
	}
}
