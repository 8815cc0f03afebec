/*
 * Runs a modal page where the user enters a dog's weight in kilograms or pounds. Init sets the
 * titles, the starting weight or a breed average, and the unit. Typed text flows through
 * DisplayWeightString into the stored value, the unit commands convert it, and SaveWeight
 * validates it and sends a DogWeightModalMessage with Changed status before closing. Cancel sends
 * the starting weight with Cancelled status instead. The weight wizard writes its result into this
 * model's WeightValue and calls SaveWeight itself.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Converters;
using AlviVel.Common.Legacy.Enums;
using AlviVel.Common.Logging;
using AlviVel.Common.Time;
using AlviVel.Mobile.Extensions;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Resources;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.Utilities;
using AlviVel.Mobile.Validators;
using Xamarin.Forms;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.PageModels.Dogs.Header
{
	public class WeightSelectorPageModel : AlviVelPageModel
	{
		/// <summary>
		/// Weights below this count as absent in Init, which then falls back to the breed average.
		/// </summary>
		private const double PRECISION = 0.1;

		string _pageTitle;

		string _prompt;

		double _weightValue;

		double _initialWeight;

		WeightUnit _unit;

		WeightUnit _initialUnit;

		Dog _dog;

		string _validationMessage;

		bool _isEnabled;

		string _displayWeightString;

		public WeightSelectorPageModel()
		{
			PageTitle = DogsResources.WeightSelectorEnterWeightPageTitle;
			Prompt = DogsResources.WeightSelectorEnterWeightPrompt;

			KgCommand = FromAction(p => SwitchToKg());

			LbCommand = FromAction(p => SwitchToLb());

			SaveCommand = FromTask(t => SaveWeight());

			CancelCommand = FromTask(t => Cancel());

			ShowWeightWizardCommand = FromTask(t => ShowWeightWizard());
		}

		public async Task Cancel()
		{
			var messenger = AlviVelIoC.Resolve<IMessenger>();

			// The starting weight is converted into the current unit, so the message pairs value
			// and unit correctly after the user switched units.
			var initialWeight = WeightHelper.ConvertOldWeightValueToNewUnit(_initialWeight, _initialUnit, WeightUnit);

			messenger.Send(new DogWeightModalMessage(_dog, initialWeight, WeightUnit, DogWeightModalMessage.Status.Cancelled));

			try
			{
				await this.PopModalPageAsync();
			}
			catch
			{
			}
		}

		public void Init(Dog dog, DogBreed dogBreed, double dogWeight, WeightUnit dogWeightUnit, bool showExistingWeight = true, bool useAverageBreedWeightIfZero = true)
		{
			ValidationMessage = null;

			// Both branches set the titles, so those from an earlier Init on the same instance are
			// replaced.
			if (dog.CreatedAt != UtcTime.Undefined)
			{
				PageTitle = DogsResources.WeightSelectorUpdateWeightPageTitle;
				Prompt = DogsResources.WeightSelectorEnterNewWeightPrompt;
			}
			else
			{
				PageTitle = DogsResources.WeightSelectorEnterWeightPageTitle;
				Prompt = DogsResources.WeightSelectorEnterWeightPrompt;
			}

			_dog = dog;

			// With showExistingWeight false the starting weight is 0, which Cancel then reports.
			_initialWeight = showExistingWeight ? dogWeight : 0;

			_initialUnit = dogWeightUnit;

			var displayWeight = _initialWeight;

			// The check uses dogWeight, and the average never goes into _initialWeight, so Cancel
			// still reports the original value; a breed of 20 to 30 kg starts at 25 kg, converted
			// when the unit is pounds.
			if (useAverageBreedWeightIfZero && dogBreed != null && dogWeight < PRECISION)
			{
				displayWeight = (dogBreed.MinimumWeightKg + dogBreed.MaximumWeightKg) * 0.5;

				if (_initialUnit == WeightUnit.Pound)
				{
					displayWeight = global::AlviVel.Common.UnitOfMeasure.Weight
						.From(global::AlviVel.Common.UnitOfMeasure.WeightUnit.Kilogram, displayWeight)
						.In(global::AlviVel.Common.UnitOfMeasure.WeightUnit.Pound);
				}
			}

			WeightUnit = _initialUnit;

			WeightValue = displayWeight;

			// Passing false checks without showing a message, while IsValidWeight still clears any
			// earlier one.
			IsEnabled = IsValidWeight(false);
		}

		public string PageTitle
		{
			get => _pageTitle;

			set => SetField(ref _pageTitle, value);
		}

		public string Prompt
		{
			get => _prompt;

			set => SetField(ref _prompt, value);
		}

		public double WeightValue
		{
			get => _weightValue;

			set
			{
				if (SetField(ref _weightValue, value))
				{
					// The backing string is written directly, so it is not parsed back into
					// _weightValue; zero or less shows as an empty field.
					_displayWeightString = DisplayWeight > 0
						? DisplayWeight.ToString()
						: string.Empty;

					OnPropertyChanged(nameof(DisplayWeightString));
				}
			}
		}

		public double DisplayWeight => WeightHelper.RoundToOneDecimalPlace(WeightValue);

		public string DisplayWeightString
		{
			get => _displayWeightString;
			set
			{
				if (SetField(ref _displayWeightString, value))
				{
					// The TryParse success flag is ignored, so whatever value it outputs becomes
					// the weight; writing the field directly keeps the typed text from being
					// reformatted mid-entry.
					StringToDoubleConverter.TryParse(value, out var outvalue);
					_weightValue = outvalue;
					IsEnabled = IsValidWeight(false);
				}
			}
		}

		public string ValidationMessage
		{
			get => _validationMessage;

			set => SetField(ref _validationMessage, value);
		}

		public WeightUnit WeightUnit
		{
			get => _unit;

			set
			{
				SetField(ref _unit, value);

				OnPropertyChanged(nameof(DisplayWeightString));
				OnPropertyChanged(nameof(DisplayWeight));

				OnPropertyChanged(nameof(IsKgSelected));
				OnPropertyChanged(nameof(IsLbSelected));
			}
		}

		public bool IsKgSelected => WeightUnit == WeightUnit.Kilogram;

		public bool IsLbSelected => WeightUnit == WeightUnit.Pound;

		public ICommand KgCommand
		{
			get => GetField<ICommand>();

			set => SetField(value);
		}

		public ICommand LbCommand
		{
			get => GetField<ICommand>();

			set => SetField(value);
		}

		public ICommand SaveCommand
		{
			get => GetField<ICommand>();

			set => SetField(value);
		}

		public void SwitchToKg()
		{
			if (WeightUnit == WeightUnit.Kilogram)
			{
				return;
			}

			// Only positive values are converted, and the value changes before the unit, so the
			// rebuilt display string is ready when the unit notifications fire.
			if (WeightValue > 0)
			{
				WeightValue = WeightHelper.ConvertOldWeightValueToNewUnit(
					WeightValue,
					WeightUnit.Pound,
					WeightUnit.Kilogram);
			}

			WeightUnit = WeightUnit.Kilogram;
		}

		public void SwitchToLb()
		{
			if (WeightUnit == WeightUnit.Pound)
			{
				return;
			}

			if (WeightValue > 0)
			{
				WeightValue = WeightHelper.ConvertOldWeightValueToNewUnit(
					WeightValue,
					WeightUnit.Kilogram,
					WeightUnit.Pound);
			}

			WeightUnit = WeightUnit.Pound;
		}

		public async Task SaveWeight()
		{
			try
			{
				if (IsValidWeight())
				{
					var messenger = AlviVelIoC.Resolve<IMessenger>();
					// The full-precision WeightValue is sent, not the rounded DisplayWeight; any
					// exception, including a failed pop, is swallowed.
					var msg = new DogWeightModalMessage(_dog, WeightValue, WeightUnit, DogWeightModalMessage.Status.Changed);

					messenger.Send(msg);

					await this.PopModalPageAsync();
				}
			}
			catch
			{
			}
		}

		public bool IsValidWeight(bool showValidationMessage = true)
		{
			ValidationMessage = null;

			var validator = new DogValidator();
			var weightValidator = validator.ValidateWeight(WeightValue, WeightUnit);

			if (showValidationMessage && !weightValidator.IsValid)
			{
				ValidationMessage = weightValidator.Message;
			}

			// The result comes from the DogValidator instance's Valid, while the message comes
			// from the ValidateWeight result.
			return validator.Valid;
		}

		public bool IsEnabled
		{
			get => _isEnabled;

			set => SetField(ref _isEnabled, value);
		}

		public ICommand ShowWeightWizardCommand
		{
			get => GetField<ICommand>();

			set => SetField(value);
		}

		async Task ShowWeightWizard()
		{
			var initialWeightWizardPage = new WeightWizardPageModel();
			// The wizard gets the current unit through Init, so it works in the same unit as this
			// page.
			var weightWizardPage = this.GetPageFromCache<WeightWizardPageModel>(initialWeightWizardPage);

			await this.PushPageAsync(weightWizardPage, pm =>
			{
				pm.Init(WeightUnit);
			});
		}
	}
}
