/*
 * Holds one dog shown in the newest-dogs panel. Its display texts are fixed at construction, and
 * the touched state changes afterwards.
 */
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.Pack.Statistics.Panels.NewestDogs
{
    public class NewestDogItemViewModel : BasePageModel
    {
        public NewestDogItemViewModel(string name, string imageUri, string breed, string joinTime)
        {
            Name = name;
            ImageUri = imageUri;
            Breed = breed;
            JoinTime = joinTime;
        }

        public string Name { get; }

        public string ImageUri { get; }

        public string Breed { get; }

        public string JoinTime { get; }

        /// <summary>
        /// Set and cleared by the panel's FingerOn and Reset, so that at most one item is marked as
        /// touched.
        /// </summary>
        public bool HasFingerOn { get => GetField<bool>(); set => SetField<bool>(value); }
    }
}
