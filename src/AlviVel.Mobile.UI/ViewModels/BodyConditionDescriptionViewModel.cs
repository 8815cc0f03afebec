/*
 * Holds a body condition description page's two content lines and image filename; each property
 * goes through the base class's GetField and SetField.
 */
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.ViewModels
{
    public class BodyConditionDescriptionViewModel : BasePageModel
    {
        public string ContentLine1
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public string ContentLine2
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public string ImageFilename
        {
            get => GetField<string>();
            set => SetField(value);
        }
    }
}
