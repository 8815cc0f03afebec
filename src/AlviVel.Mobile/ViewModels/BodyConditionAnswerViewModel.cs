/*
 * Holds one answer choice for a body condition question: an id, the score it carries, and a short
 * and a full text. A question's Answers collection holds these, and its SelectedAnswer points at
 * one of them.
 */
using AlviVel.Mobile.PageModels.Dogs.Weight.IdealWeight;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.ViewModels
{
    /// <summary>
    /// One selectable answer. Setting a property through SetField raises change notification for
    /// bindings.
    /// </summary>
    public class BodyConditionAnswerViewModel : BasePageModel
    {
        public int Id
        {
            get => GetField<int>();
            set => SetField(value);
        }

        public BodyConditionScore Score
        {
            get => GetField<BodyConditionScore>();
            set => SetField(value);
        }

        public string ContentSummary
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public string ContentFull
        {
            get => GetField<string>();
            set => SetField(value);
        }
    }
}
