/*
 * Describes one body condition question page for binding: its id, its title, whether a back button
 * is offered, a titled description block, the answer choices and the chosen answer. Each property
 * reads and writes through the inherited GetField and SetField.
 */
using AlviVel.Mobile.Utilities;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.ViewModels
{
    /// <summary>
    /// One question page. Answers is null until it is assigned. SelectedAnswer is expected to be
    /// one of Answers, but nothing here enforces that.
    /// </summary>
    public class BodyConditionQuestionViewModel : BasePageModel
    {
        public int Id
        {
            get => GetField<int>();
            set => SetField(value);
        }

        public bool HasBackButton
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public string Title
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public string DescriptionTitle
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public BodyConditionDescriptionViewModel Description
        {
            get => GetField<BodyConditionDescriptionViewModel>();
            set => SetField(value);
        }

        /// <summary>
        /// Only replacing the whole collection goes through SetField. Adding or removing items
        /// inside it does not pass through this setter.
        /// </summary>
        public FastObservableCollection<BodyConditionAnswerViewModel> Answers
        {
            get => GetField<FastObservableCollection<BodyConditionAnswerViewModel>>();
            set => SetField(value);
        }

        public BodyConditionAnswerViewModel SelectedAnswer
        {
            get => GetField<BodyConditionAnswerViewModel>();
            set => SetField(value);
        }
    }
}
