/*
 * Derives a dog's weight by subtraction: the user enters their own weight and their weight while
 * holding the dog, so 80 and 92.5 give 12.5. Every input change reruns CalculateCombinedWeight,
 * which also sets IsValid. Save puts the result into the WeightSelectorPageModel from the
 * application's page cache and lets that model validate and save it.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Converters;
using AlviVel.Common.Legacy.Enums;
using AlviVel.Mobile.Extensions;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Resources;
using AlviVel.Mobile.Utilities;
using Xamarin.Forms;
using AlviVel.Xamvvm.Core;
using AlviVel.Xamvvm.Forms;

namespace AlviVel.Mobile.PageModels.Dogs.Header
{
	public class WeightWizardPageModel : AlviVelPageModel
	{
		string _pageTitle;

		string _validationMessage;

		double _youWeightValue;

		double _youAndDogWeightValue;

		double _combinedWeightValue;

		string _combinedWeightValueString;

		WeightUnit _weightUnit;

		bool _isValid;

		public WeightWizardPageModel()
		{
			PageTitle = DogsResources.WeightSelectorWeightWizardTitle;

			BackCommand = FromTask(t => Back());

			SaveCommand = FromTask(t => Save());
		}

		public void Init(WeightUnit weightUnit)
		{
			// The unit is only stored; the subtraction doesn't use it. Calculating here re-checks
			// any values left in the fields from earlier use of this instance.
			WeightUnit = weightUnit;

			CalculateCombinedWeight();
		}

		public string PageTitle
		{
			get => _pageTitle;

			set => SetField(ref _pageTitle, value);
		}

		public string ValidationMessage
		{
			get => _validationMessage;

			set => SetField(ref _validationMessage, value);
		}

		public double YouWeightValue => WeightHelper.RoundToOneDecimalPlace(_youWeightValue);

		public string YouWeightValueString
		{
			get => YouWeightValue > 0 ? YouWeightValue.ToString() : "";
			set
			{
				// The unrounded parsed value is kept; only the getter rounds it for display.
				_youWeightValue = WeightHelper.ConvertStringToDouble(value);
				CalculateCombinedWeight();
			}
		}

		public double YouAndDogWeightValue => WeightHelper.RoundToOneDecimalPlace(_youAndDogWeightValue);

		public string YouAndDogWeightValueString
		{
			get => YouAndDogWeightValue > 0 ? YouAndDogWeightValue.ToString() : "";

			set
			{
				_youAndDogWeightValue = WeightHelper.ConvertStringToDouble(value);

				CalculateCombinedWeight();
			}
		}

		public double CombinedWeightValue
		{
			get => _combinedWeightValue;

			set => SetField(ref _combinedWeightValue, value);
		}

		public string CombinedWeightValueString
		{
			get => _combinedWeightValueString;

			set => SetField(ref _combinedWeightValueString, value);
		}

		public WeightUnit WeightUnit
		{
			get => _weightUnit;

			set => SetField(ref _weightUnit, value);
		}

		public bool IsValid
		{
			get => _isValid;

			set => SetField(ref _isValid, value);
		}

		public ICommand BackCommand
		{
			get => GetField<ICommand>();

			set => SetField(value);
		}

		private async Task Back()
		{
			await this.PopPageAsync();
		}

		public ICommand SaveCommand
		{
			get => GetField<ICommand>();

			set => SetField(value);
		}

		private async Task Save()
		{
			if (IsValid)
			{
				var currentWeightSelectorPage = Application.Current.GetPageFromCache<WeightSelectorPageModel>().GetPageModel();
				// The selector's weight is kept so it can be restored if the wizard's result is
				// rejected.
				var originalWeightSelectorWeightValue = currentWeightSelectorPage.WeightValue;

				// Set the selected weight in WeightSelector PageModel's property
				currentWeightSelectorPage.WeightValue = CombinedWeightValue;

				// Validate the selected weight
				if (currentWeightSelectorPage.IsValidWeight())
				{
					// SaveWeight sends the weight message and closes the selector's modal, then
					// the wizard pops itself without animation.
					await currentWeightSelectorPage.SaveWeight();

					await this.PopPageAsync(false);
				}
				else
				{
					// The message moves onto this page and is cleared on the selector, and the old
					// weight is restored, so the selector isn't left with a rejected value.
					ValidationMessage = currentWeightSelectorPage.ValidationMessage;

					currentWeightSelectorPage.ValidationMessage = null;
					currentWeightSelectorPage.WeightValue = originalWeightSelectorWeightValue;
				}
			}
		}

		private void CalculateCombinedWeight()
		{
			// Both inputs must lie strictly between 0 and 1000 and the reading with the dog must
			// exceed the user's own, so 80 and 75 is rejected; the unrounded fields are compared.
			IsValid = _youAndDogWeightValue > 0 && _youWeightValue > 0 && _youAndDogWeightValue < 1000 && _youWeightValue < 1000 && _youAndDogWeightValue > _youWeightValue;

			if (IsValid)
			{
				CombinedWeightValue = WeightHelper.RoundToOneDecimalPlace(_youAndDogWeightValue - _youWeightValue);

				CombinedWeightValueString = CombinedWeightValue.ToString();
			}
			else
			{
				CombinedWeightValue = 0;
				// The view shows "?" for an impossible result while the numeric value drops to 0.
				CombinedWeightValueString = "?";
			}
		}
	}
}
