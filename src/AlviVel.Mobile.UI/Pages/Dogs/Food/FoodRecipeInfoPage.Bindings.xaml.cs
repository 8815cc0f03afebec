/*
 * Exposes the page's bindable values as small static functions that each take one
 * FoodRecipeInfoPageModel. Each Get method walks a property path from the model and stops at the
 * first null step. It returns a (value, set) pair, where set tells whether the whole path was
 * reached. Source methods return the object at each step of the same path, and the three Set
 * methods write a value back to the model. Several groups read the same model members under
 * different names, such as the dog's name and the weight navigation commands for each
 * weight-explanation case, so they change together when the model does.
 */
namespace AlviVel.Mobile.UI.Pages.Dogs.Food {
    using System.Collections.Generic;
    using System.Windows.Input;
    using AlviVel.Common.Support;
    using AlviVel.Mobile.UI.Controls.SegmentedLabel;
    using AlviVel.Mobile.UI.PageModels.Dogs.Food;
    using Xamarin.Forms;
    using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
    using Xamarin.Forms.Xaml;


    public partial class FoodRecipeInfoPage : AlviVel.Mobile.UI.Pages.AlviVelBasePage<AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel>  {

        /// <summary>
        /// Loads the XAML markup for FoodRecipeInfoPage onto this instance at runtime. The type is
        /// passed explicitly, so the lookup is tied to this page's markup even when the instance is
        /// of a subclass.
        /// </summary>
        private void __InitComponentRuntime() {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(global::AlviVel.Mobile.UI.Pages.Dogs.Food.FoodRecipeInfoPage));
        }

        /// <summary>
        /// Returns (null, false) when there is no model. A caller can then tell a missing model
        /// apart from a model whose CancelCommand is itself null, which comes back as (null, true).
        /// </summary>
        static private (System.Windows.Input.ICommand value, bool set) GetCancelCommand(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) {
            if (model is null) return (default(System.Windows.Input.ICommand), false);
            return (model.CancelCommand, true);
        }
        /// <summary>
        /// Returns the object whose CancelCommand the getter reads. For a one-step path this is the
        /// model itself.
        /// </summary>
        static private object CancelCommandSource(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) => model;
        /// <summary>
        /// Walks model, RecipeRecommendation, FoodRecipe, BinomialName and gives up at the first
        /// null step. Example: a recommendation whose FoodRecipe is null gives (null, false). A
        /// recipe whose BinomialName is null gives (null, true), because the path was reached and
        /// only the final value is empty.
        /// </summary>
        static private (string value, bool set) GetRecipeBinomialName(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) {
            if (model is null) return (default(string), false);
            var recommendation = model.RecipeRecommendation;
            if (recommendation is null) return (default(string), false);
            var recipe = recommendation.FoodRecipe;
            if (recipe is null) return (default(string), false);
            return (recipe.BinomialName, true);
        }
        /// <summary>
        /// First of three Source methods for the binomial-name path, one for each object on it: the
        /// model, its recommendation and the recipe.
        /// </summary>
        static private object RecipeBinomialNameModelSource(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) => model;
        /// <summary>
        /// Dereferences model with no null check, so it needs a non-null model. It returns null
        /// when the model holds no recommendation.
        /// </summary>
        static private object RecipeBinomialNameRecommendationSource(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) => model.RecipeRecommendation;
        /// <summary>
        /// Reads two steps without checks, so both the model and its RecipeRecommendation must be
        /// non-null. GetRecipeBinomialName, by contrast, tolerates a break anywhere on the path.
        /// </summary>
        static private object RecipeBinomialNameRecipeSource(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) => model.RecipeRecommendation.FoodRecipe;
        /// <summary>
        /// Reads MarketingMessages, the carousel items, from the model. A null model gives (null,
        /// false), and a model with no collection gives (null, true).
        /// </summary>
        static private (AlviVel.Mobile.Utilities.Utilities.FastObservableCollection<AlviVel.Mobile.UI.Views.Library.CarouselItem> value, bool set) GetMarketingMessages(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) {
            if (model is null) return (default(AlviVel.Mobile.Utilities.Utilities.FastObservableCollection<AlviVel.Mobile.UI.Views.Library.CarouselItem>), false);
            return (model.MarketingMessages, true);
        }
        /// <summary>
        /// Assigns a new collection to the model. With a null model the value is dropped and
        /// nothing is raised, which matches the getter reporting a null model as not set.
        /// </summary>
        static private void SetMarketingMessages(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model, AlviVel.Mobile.Utilities.Utilities.FastObservableCollection<AlviVel.Mobile.UI.Views.Library.CarouselItem> value) {
            if (model is null) return;
            model.MarketingMessages = value;
        }
        /// <summary>
        /// Returns the model, the only object on this one-step path.
        /// </summary>
        static private object MarketingMessagesSource(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) => model;
        /// <summary>
        /// BuyNowCommand follows the same one-step pattern as CancelCommand: a null model yields
        /// (null, false), and the Source returns the model.
        /// </summary>
        static private (System.Windows.Input.ICommand value, bool set) GetBuyNowCommand(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) {
            if (model is null) return (default(System.Windows.Input.ICommand), false);
            return (model.BuyNowCommand, true);
        }
        static private object BuyNowCommandSource(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) => model;
        /// <summary>
        /// Same rule for BuyOtherCommand: (null, false) without a model, otherwise whatever command
        /// the model holds, null included, with set true.
        /// </summary>
        static private (System.Windows.Input.ICommand value, bool set) GetBuyOtherCommand(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) {
            if (model is null) return (default(System.Windows.Input.ICommand), false);
            return (model.BuyOtherCommand, true);
        }
        static private object BuyOtherCommandSource(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) => model;
        /// <summary>
        /// Reads the SegmentDefinition list that backs the age explanation. A null model gives
        /// (null, false), while a model with a null list gives (null, true).
        /// </summary>
        static private (System.Collections.Generic.List<AlviVel.Mobile.UI.Controls.SegmentedLabel.SegmentDefinition> value, bool set) GetAgeExplanationSegments(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) {
            if (model is null) return (default(System.Collections.Generic.List<AlviVel.Mobile.UI.Controls.SegmentedLabel.SegmentDefinition>), false);
            return (model.AgeExplanationSegments, true);
        }
        /// <summary>
        /// Replaces the whole list on the model rather than editing its entries. A null model makes
        /// this a no-op.
        /// </summary>
        static private void SetAgeExplanationSegments(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model, System.Collections.Generic.List<AlviVel.Mobile.UI.Controls.SegmentedLabel.SegmentDefinition> value) {
            if (model is null) return;
            model.AgeExplanationSegments = value;
        }
        static private object AgeExplanationSegmentsSource(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) => model;
        /// <summary>
        /// One-step read of the command that opens the dog's profile, with the same null-model rule
        /// as the other commands.
        /// </summary>
        static private (System.Windows.Input.ICommand value, bool set) GetNavigateToDogProfileCommand(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) {
            if (model is null) return (default(System.Windows.Input.ICommand), false);
            return (model.NavigateToDogProfileCommand, true);
        }
        static private object NavigateToDogProfileCommandSource(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) => model;
        /// <summary>
        /// Because bool defaults to false, only the set flag separates a real false from a missing
        /// model. A null model gives (false, false), and a model with ShowWeightExplanation off
        /// gives (false, true).
        /// </summary>
        static private (bool value, bool set) GetShowWeightExplanation(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) {
            if (model is null) return (default(bool), false);
            return (model.ShowWeightExplanation, true);
        }
        /// <summary>
        /// Writes the flag back to the model. A null model is ignored.
        /// </summary>
        static private void SetShowWeightExplanation(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model, bool value) {
            if (model is null) return;
            model.ShowWeightExplanation = value;
        }
        static private object ShowWeightExplanationSource(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) => model;

        /// <summary>
        /// Reads the Ideal flag through model.WeightExplanationOptions. Example: options present
        /// with Ideal true gives (true, true), and options null gives (false, false), so a caller
        /// sees the path as unset rather than as a false flag.
        /// </summary>
        static private (bool value, bool set) GetIdealVisible(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) {
            if (model is null) return (default(bool), false);
            var options = model.WeightExplanationOptions;
            if (options is null) return (default(bool), false);
            return (options.Ideal, true);
        }
        static private object IdealVisibleModelSource(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) => model;
        /// <summary>
        /// Returns the options object itself, not the flag. It dereferences model without a check
        /// and returns null when the model holds no options.
        /// </summary>
        static private object IdealVisibleOptionsSource(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) => model.WeightExplanationOptions;
        /// <summary>
        /// Reads model.Dog.Name, the same path every weight-explanation group reads for its name,
        /// so all of them yield the same name for one model. A null model or dog gives
        /// default(NonEmptyString) with set false.
        /// </summary>
        static private (AlviVel.Common.Support.Naming.NonEmptyString value, bool set) GetIdealDogName(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) {
            if (model is null) return (default(AlviVel.Common.Support.Naming.NonEmptyString), false);
            var dog = model.Dog;
            if (dog is null) return (default(AlviVel.Common.Support.Naming.NonEmptyString), false);
            return (dog.Name, true);
        }
        static private object IdealDogNameModelSource(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) => model;
        /// <summary>
        /// Returns model.Dog, which may be null. It needs a non-null model.
        /// </summary>
        static private object IdealDogNameDogSource(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) => model.Dog;
        /// <summary>
        /// Same two-step walk as the name getter, but returns Gender. When the path breaks, the
        /// result carries default(Gender) with set false, so that default must not be read as the
        /// dog's real gender.
        /// </summary>
        static private (AlviVel.Common.Enums.Gender value, bool set) GetIdealDogGender(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) {
            if (model is null) return (default(AlviVel.Common.Enums.Gender), false);
            var dog = model.Dog;
            if (dog is null) return (default(AlviVel.Common.Enums.Gender), false);
            return (dog.Gender, true);
        }
        static private object IdealDogGenderModelSource(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) => model;
        static private object IdealDogGenderDogSource(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) => model.Dog;
        /// <summary>
        /// Reads model.NavigateToCurrentWeightCommand. The OverIdealButClose, OverIdealButFar and
        /// UnderIdeal groups read the same member, so these four getters hand out one command per
        /// model.
        /// </summary>
        static private (System.Windows.Input.ICommand value, bool set) GetIdealNavigateToCurrentWeightCommand(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) {
            if (model is null) return (default(System.Windows.Input.ICommand), false);
            return (model.NavigateToCurrentWeightCommand, true);
        }
        static private object IdealNavigateToCurrentWeightCommandSource(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) => model;
        /// <summary>
        /// Reads model.NavigateToIdealWeightCommand. All five weight-explanation groups,
        /// IdealWeightNotSet included, read this same member under their own names.
        /// </summary>
        static private (System.Windows.Input.ICommand value, bool set) GetIdealNavigateToIdealWeightCommand(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) {
            if (model is null) return (default(System.Windows.Input.ICommand), false);
            return (model.NavigateToIdealWeightCommand, true);
        }
        static private object IdealNavigateToIdealWeightCommandSource(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) => model;

        /// <summary>
        /// Same options walk as GetIdealVisible, but reads OverIdealButClose. Each group's
        /// visibility comes from its own flag on the one shared options object, so which groups
        /// show together depends on how the model sets those flags.
        /// </summary>
        static private (bool value, bool set) GetOverIdealButCloseVisible(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) {
            if (model is null) return (default(bool), false);
            var options = model.WeightExplanationOptions;
            if (options is null) return (default(bool), false);
            return (options.OverIdealButClose, true);
        }
        static private object OverIdealButCloseVisibleModelSource(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) => model;
        /// <summary>
        /// Returns the same options object as IdealVisibleOptionsSource for a given model, and
        /// needs a non-null model in the same way.
        /// </summary>
        static private object OverIdealButCloseVisibleOptionsSource(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) => model.WeightExplanationOptions;
        /// <summary>
        /// Follows the same model.Dog.Name path as GetIdealDogName and returns the same pair for
        /// any model.
        /// </summary>
        static private (AlviVel.Common.Support.Naming.NonEmptyString value, bool set) GetOverIdealButCloseDogName(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) {
            if (model is null) return (default(AlviVel.Common.Support.Naming.NonEmptyString), false);
            var dog = model.Dog;
            if (dog is null) return (default(AlviVel.Common.Support.Naming.NonEmptyString), false);
            return (dog.Name, true);
        }
        static private object OverIdealButCloseDogNameModelSource(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) => model;
        static private object OverIdealButCloseDogNameDogSource(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) => model.Dog;
        /// <summary>
        /// Same walk and same default-on-break rule as GetIdealDogGender.
        /// </summary>
        static private (AlviVel.Common.Enums.Gender value, bool set) GetOverIdealButCloseDogGender(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) {
            if (model is null) return (default(AlviVel.Common.Enums.Gender), false);
            var dog = model.Dog;
            if (dog is null) return (default(AlviVel.Common.Enums.Gender), false);
            return (dog.Gender, true);
        }
        static private object OverIdealButCloseDogGenderModelSource(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) => model;
        static private object OverIdealButCloseDogGenderDogSource(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) => model.Dog;
        /// <summary>
        /// Reads the same member as GetIdealNavigateToCurrentWeightCommand, so both return the same
        /// command for a given model.
        /// </summary>
        static private (System.Windows.Input.ICommand value, bool set) GetOverIdealButCloseNavigateToCurrentWeightCommand(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) {
            if (model is null) return (default(System.Windows.Input.ICommand), false);
            return (model.NavigateToCurrentWeightCommand, true);
        }
        static private object OverIdealButCloseNavigateToCurrentWeightCommandSource(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) => model;
        static private (System.Windows.Input.ICommand value, bool set) GetOverIdealButCloseNavigateToIdealWeightCommand(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) {
            if (model is null) return (default(System.Windows.Input.ICommand), false);
            return (model.NavigateToIdealWeightCommand, true);
        }
        static private object OverIdealButCloseNavigateToIdealWeightCommandSource(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) => model;

        /// <summary>
        /// Reads the OverIdealButFar flag from the shared options. A null model or null options
        /// gives (false, false).
        /// </summary>
        static private (bool value, bool set) GetOverIdealButFarVisible(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) {
            if (model is null) return (default(bool), false);
            var options = model.WeightExplanationOptions;
            if (options is null) return (default(bool), false);
            return (options.OverIdealButFar, true);
        }
        static private object OverIdealButFarVisibleModelSource(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) => model;
        static private object OverIdealButFarVisibleOptionsSource(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) => model.WeightExplanationOptions;
        /// <summary>
        /// Name for the far-over-ideal case, read through model.Dog like the other groups.
        /// </summary>
        static private (AlviVel.Common.Support.Naming.NonEmptyString value, bool set) GetOverIdealButFarDogName(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) {
            if (model is null) return (default(AlviVel.Common.Support.Naming.NonEmptyString), false);
            var dog = model.Dog;
            if (dog is null) return (default(AlviVel.Common.Support.Naming.NonEmptyString), false);
            return (dog.Name, true);
        }
        static private object OverIdealButFarDogNameModelSource(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) => model;
        static private object OverIdealButFarDogNameDogSource(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) => model.Dog;
        static private (AlviVel.Common.Enums.Gender value, bool set) GetOverIdealButFarDogGender(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) {
            if (model is null) return (default(AlviVel.Common.Enums.Gender), false);
            var dog = model.Dog;
            if (dog is null) return (default(AlviVel.Common.Enums.Gender), false);
            return (dog.Gender, true);
        }
        static private object OverIdealButFarDogGenderModelSource(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) => model;
        static private object OverIdealButFarDogGenderDogSource(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) => model.Dog;
        /// <summary>
        /// Current-weight command for the far-over-ideal case. It is the same model member as in
        /// the Ideal, OverIdealButClose and UnderIdeal groups.
        /// </summary>
        static private (System.Windows.Input.ICommand value, bool set) GetOverIdealButFarNavigateToCurrentWeightCommand(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) {
            if (model is null) return (default(System.Windows.Input.ICommand), false);
            return (model.NavigateToCurrentWeightCommand, true);
        }
        static private object OverIdealButFarNavigateToCurrentWeightCommandSource(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) => model;
        static private (System.Windows.Input.ICommand value, bool set) GetOverIdealButFarNavigateToIdealWeightCommand(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) {
            if (model is null) return (default(System.Windows.Input.ICommand), false);
            return (model.NavigateToIdealWeightCommand, true);
        }
        static private object OverIdealButFarNavigateToIdealWeightCommandSource(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) => model;

        /// <summary>
        /// Reads UnderIdeal from whatever object WeightExplanationOptions holds at call time.
        /// Replacing that object changes this result, and the matching options Source then returns
        /// the new object.
        /// </summary>
        static private (bool value, bool set) GetUnderIdealVisible(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) {
            if (model is null) return (default(bool), false);
            var options = model.WeightExplanationOptions;
            if (options is null) return (default(bool), false);
            return (options.UnderIdeal, true);
        }
        static private object UnderIdealVisibleModelSource(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) => model;
        static private object UnderIdealVisibleOptionsSource(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) => model.WeightExplanationOptions;
        /// <summary>
        /// Name for the under-ideal case, through the same null-checked model.Dog walk.
        /// </summary>
        static private (AlviVel.Common.Support.Naming.NonEmptyString value, bool set) GetUnderIdealDogName(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) {
            if (model is null) return (default(AlviVel.Common.Support.Naming.NonEmptyString), false);
            var dog = model.Dog;
            if (dog is null) return (default(AlviVel.Common.Support.Naming.NonEmptyString), false);
            return (dog.Name, true);
        }
        static private object UnderIdealDogNameModelSource(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) => model;
        static private object UnderIdealDogNameDogSource(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) => model.Dog;
        /// <summary>
        /// Gender for the under-ideal case. A missing dog gives default(Gender) with set false.
        /// </summary>
        static private (AlviVel.Common.Enums.Gender value, bool set) GetUnderIdealDogGender(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) {
            if (model is null) return (default(AlviVel.Common.Enums.Gender), false);
            var dog = model.Dog;
            if (dog is null) return (default(AlviVel.Common.Enums.Gender), false);
            return (dog.Gender, true);
        }
        static private object UnderIdealDogGenderModelSource(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) => model;
        static private object UnderIdealDogGenderDogSource(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) => model.Dog;
        /// <summary>
        /// Current-weight command for the under-ideal case. A null model gives (null, false).
        /// </summary>
        static private (System.Windows.Input.ICommand value, bool set) GetUnderIdealNavigateToCurrentWeightCommand(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) {
            if (model is null) return (default(System.Windows.Input.ICommand), false);
            return (model.NavigateToCurrentWeightCommand, true);
        }
        static private object UnderIdealNavigateToCurrentWeightCommandSource(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) => model;
        static private (System.Windows.Input.ICommand value, bool set) GetUnderIdealNavigateToIdealWeightCommand(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) {
            if (model is null) return (default(System.Windows.Input.ICommand), false);
            return (model.NavigateToIdealWeightCommand, true);
        }
        static private object UnderIdealNavigateToIdealWeightCommandSource(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) => model;

        /// <summary>
        /// Reads IdealWeightNotSet. Among the weight-explanation groups here, this one reads no
        /// gender and no current-weight command, only the name and the ideal-weight command.
        /// </summary>
        static private (bool value, bool set) GetIdealWeightNotSetVisible(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) {
            if (model is null) return (default(bool), false);
            var options = model.WeightExplanationOptions;
            if (options is null) return (default(bool), false);
            return (options.IdealWeightNotSet, true);
        }
        static private object IdealWeightNotSetVisibleModelSource(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) => model;
        static private object IdealWeightNotSetVisibleOptionsSource(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) => model.WeightExplanationOptions;
        /// <summary>
        /// Same model.Dog.Name walk as the other groups. The result is (default, false) when either
        /// the model or the dog is null.
        /// </summary>
        static private (AlviVel.Common.Support.Naming.NonEmptyString value, bool set) GetIdealWeightNotSetDogName(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) {
            if (model is null) return (default(AlviVel.Common.Support.Naming.NonEmptyString), false);
            var dog = model.Dog;
            if (dog is null) return (default(AlviVel.Common.Support.Naming.NonEmptyString), false);
            return (dog.Name, true);
        }
        static private object IdealWeightNotSetDogNameModelSource(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) => model;
        static private object IdealWeightNotSetDogNameDogSource(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) => model.Dog;
        /// <summary>
        /// The one command in this group. It reads the same NavigateToIdealWeightCommand as the
        /// four groups above.
        /// </summary>
        static private (System.Windows.Input.ICommand value, bool set) GetIdealWeightNotSetNavigateToIdealWeightCommand(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) {
            if (model is null) return (default(System.Windows.Input.ICommand), false);
            return (model.NavigateToIdealWeightCommand, true);
        }
        static private object IdealWeightNotSetNavigateToIdealWeightCommandSource(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) => model;
        /// <summary>
        /// Reads ShowPreviouslyFed directly from the model with the same rule as the other one-step
        /// flags: (false, false) for no model, otherwise the model's value with set true.
        /// </summary>
        static private (bool value, bool set) GetShowPreviouslyFed(AlviVel.Mobile.UI.PageModels.Dogs.Food.FoodRecipeInfoPageModel model) {
            if (model is null) return (default(bool), false);
            return (model.ShowPreviouslyFed, true);
        }
    }
}
