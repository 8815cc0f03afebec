/*
 * Declares a page model deriving from BasePageModel with nothing but a public parameterless
 * constructor.
 */
using AlviVel.Common.Domain;
using AlviVel.Mobile.Extensions;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.Services.State;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.PageModels.Dogs.Header
{
	public class WeightSelectorNavigationPageModel : BasePageModel
	{
		public WeightSelectorNavigationPageModel()
		{
		}
	}
}
