/*
 * Wraps the running Xamarin.Forms Application so callers can reach its navigation, modal events
 * and persisted properties. The constructor needs Application.Current to exist already, because it
 * hooks the app's modal events then and re-raises them from this object.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Mobile.CurrentApplication;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Services.CurrentApplication
{
    public class CurrentApplication : ICurrentApplication
    {
        public CurrentApplication()
        {
            Xamarin.Forms.Application.Current.ModalPopped += (s, e) => ModalPopped?.Invoke(s, e); 
            Xamarin.Forms.Application.Current.ModalPopping += (s, e) => ModalPopping?.Invoke(s, e); 
            Xamarin.Forms.Application.Current.ModalPushing += (s, e) => ModalPushing?.Invoke(s, e); 
        }
        
        /// <summary>
        /// Read through MainPage on each access, so it follows whichever main page is current.
        /// </summary>
        public INavigation Navigation => Xamarin.Forms.Application.Current.MainPage.Navigation;
        public event System.EventHandler<ModalPoppedEventArgs> ModalPopped;
        public event System.EventHandler<ModalPoppingEventArgs> ModalPopping;
        public event System.EventHandler<ModalPushingEventArgs> ModalPushing;

        public IDictionary<string, object> Properties => Xamarin.Forms.Application.Current.Properties;

        public Task SavePropertiesAsync() => Xamarin.Forms.Application.Current.SavePropertiesAsync();

        /// <summary>
        /// Clears the in-memory dictionary first and then saves it, so the empty state is
        /// persisted; without the save the old values would come back on the next launch.
        /// </summary>
        public async Task WipeAllProperties()
        {
            Properties.Clear();
            await SavePropertiesAsync();
        }
    }
}
