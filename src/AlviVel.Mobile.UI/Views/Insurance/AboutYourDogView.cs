/*
 * Renders a panel of rating factors from either of two DTO shapes that share field names. One
 * comes from a quote and one from an insurance status, and they are aliased here to tell them
 * apart. Any change to RatingFactors or Gender, plus one call from the constructor, runs Update.
 * Update picks the heading by gender and copies the factor values into the five RatingFactor rows
 * through Show. Anything other than the two DTO types, null included, blanks every row and hides
 * the postcode. The edit link is wired to this view's own OpenDogProfileCommand property rather
 * than to the binding context.
 */
using System.Windows.Input;
using AlviVel.Common.Enums;
using AlviVel.Maybe;
using AlviVel.Mobile.UI.Controls;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Theme;
using AlviVel.Mobile.UI.Views.Layout;
using AlviVel.Mobile.UI.Views.Library;
using Xamarin.Forms;
using QuoteRatingFactors = AlviVel.InsuranceService.DataTransfer.Dtos.DisplayableRatingFactors;
using StatusRatingFactors = AlviVel.InsuranceService.DataTransfer.Dtos.InsuranceStatus.DisplayableRatingFactors;

namespace AlviVel.Mobile.UI.Views.Insurance
{
    /// <summary>
    /// A panel with the facts about the dog that its insurance price rests on: name, breed, date
    /// of birth, sex and home postcode, with a link to edit the dog's profile when
    /// OpenDogProfileCommand is set.
    /// </summary>
    public class AboutYourDogView : ContentView
    {
        /// <summary>
        /// Typed as object so either DTO shape can be bound; Update works out which one it is.
        /// </summary>
        public static readonly BindableProperty RatingFactorsProperty = BindableProperty.Create(
            nameof(RatingFactors), typeof(object), typeof(AboutYourDogView), null,
            propertyChanged: (bindable, oldValue, newValue) => ((AboutYourDogView)bindable).Update());

        /// <summary>
        /// Also re-runs Update, because the heading text depends on the gender.
        /// </summary>
        public static readonly BindableProperty GenderProperty = BindableProperty.Create(
            nameof(Gender), typeof(Gender), typeof(AboutYourDogView), Gender.Male,
            propertyChanged: (bindable, oldValue, newValue) => ((AboutYourDogView)bindable).Update());

        public static readonly BindableProperty OpenDogProfileCommandProperty = BindableProperty.Create(
            nameof(OpenDogProfileCommand), typeof(ICommand), typeof(AboutYourDogView), null);

        /// <summary>
        /// The five rows are built once with their fixed captions; after that, Show changes only
        /// their values and the postcode row's visibility.
        /// </summary>
        private readonly RatingFactor _name = new RatingFactor { FactorName = InsuranceResources.RatingFactorName };
        private readonly RatingFactor _breed = new RatingFactor { FactorName = InsuranceResources.RatingFactorBreed };
        private readonly RatingFactor _dateOfBirth = new RatingFactor { FactorName = InsuranceResources.RatingFactorDateOfBirth };
        private readonly RatingFactor _sex = new RatingFactor { FactorName = InsuranceResources.RatingFactorSex };
        private readonly RatingFactor _postcode = new RatingFactor { FactorName = InsuranceResources.RatingFactorPostcode };
        private readonly CustomLabel _heading;

        public AboutYourDogView()
        {
            _heading = new CustomLabel { FontFamily = Brand.UbuntuBold, TextColor = TextColours.NormalText };

            var editLink = new CustomLabel
            {
                Text = InsuranceResources.EditDogProfileLink,
                FontFamily = Brand.UbuntuRegular,
                TextColor = TextColours.OrangeText,
                TextDecorations = TextDecorations.Underline,
                AutomationId = "EditDogProfileLink"
            };
            var editTap = new TapGestureRecognizer();
            // The source is this view, so the tap follows OpenDogProfileCommand whatever the
            // binding context is.
            editTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(OpenDogProfileCommand), source: this));
            editLink.GestureRecognizers.Add(editTap);
            // The link shows only while a command is set, so a null command hides it instead of
            // leaving a link that does nothing.
            editLink.SetBinding(IsVisibleProperty, new Binding(nameof(OpenDogProfileCommand), source: this, converter: new Converters.IsNotNullConverter()));

            Content = new PanelLayout
            {
                Padding = new Thickness(20),
                Content = new StackLayout { Spacing = 10, Children = { _heading, _name, _breed, _dateOfBirth, _sex, _postcode, editLink } }
            };
            // Default values never fire the change callbacks, so this first call is what sets the
            // heading and clears the rows.
            Update();
        }

        /// <summary>
        /// The dog's displayable rating factors, from a quote or from an insurance status.
        /// </summary>
        public object RatingFactors
        {
            get => GetValue(RatingFactorsProperty);
            set => SetValue(RatingFactorsProperty, value);
        }

        public Gender Gender
        {
            get => (Gender)GetValue(GenderProperty);
            set => SetValue(GenderProperty, value);
        }

        public ICommand OpenDogProfileCommand
        {
            get => (ICommand)GetValue(OpenDogProfileCommandProperty);
            set => SetValue(OpenDogProfileCommandProperty, value);
        }

        private void Update()
        {
            // Only Female gets its own heading; Male and every other value use the general one.
            _heading.Text = Gender == Gender.Female ? InsuranceResources.AboutYourDogFemale : InsuranceResources.AboutYourDog;

            // Matches on the runtime type of the DTO; both cases read the same five fields, and
            // Postcode arrives as a Maybe.
            switch (RatingFactors)
            {
                case QuoteRatingFactors factors:
                    Show(factors.Name, factors.BreedName, factors.DateOfBirth, factors.Sex, factors.Postcode);
                    break;
                case StatusRatingFactors factors:
                    Show(factors.Name, factors.BreedName, factors.DateOfBirth, factors.Sex, factors.Postcode);
                    break;
                default:
                    // Clears earlier values, so switching RatingFactors to null or an unknown type
                    // does not leave the previous dog's facts on screen.
                    Show(null, null, null, null, Maybe<string>.Nothing);
                    break;
            }
        }

        private void Show(string name, string breed, string dateOfBirth, string sex, Maybe<string> postcode)
        {
            _name.FactorValue = name;
            _breed.FactorValue = breed;
            _dateOfBirth.FactorValue = dateOfBirth;
            _sex.FactorValue = sex;
            // A null Maybe is treated like Nothing: the value becomes empty and the row is hidden,
            // while a present postcode is shown as given.
            _postcode.FactorValue = postcode != null && postcode.HasValue ? postcode.Value : string.Empty;
            _postcode.IsVisible = postcode != null && postcode.HasValue;
        }
    }
}
