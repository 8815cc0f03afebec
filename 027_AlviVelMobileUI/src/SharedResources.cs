using AlviVel.Mobile.UI.Theme;
using AlviVel.Mobile.UI.Theme.Library;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI
{
    /// <summary>
    /// The application-wide resources: converters, typography, styles, buttons, blocks and
    /// modal styles, merged in that order so that later dictionaries can rely on earlier ones.
    /// </summary>
    public class SharedResources : ResourceDictionary
    {
        public SharedResources()
        {
            MergedDictionaries.Add(new Converters.Converters());
            MergedDictionaries.Add(new Typography());
            MergedDictionaries.Add(new Styles());
            MergedDictionaries.Add(new Theme.Library.Button());
            MergedDictionaries.Add(new Block());
            MergedDictionaries.Add(new Modal());
            MergedDictionaries.Add(new ModalStyles());
        }
    }
}
