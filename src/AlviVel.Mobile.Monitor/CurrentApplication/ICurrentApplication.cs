using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AlviVel.Mobile.CurrentApplication
{
    /// <summary>
    /// The running application's navigation, modal events and persisted properties.
    /// </summary>
    public interface ICurrentApplication
    {
        INavigation Navigation { get; }

        event EventHandler<ModalPoppedEventArgs> ModalPopped;
        event EventHandler<ModalPoppingEventArgs> ModalPopping;
        event EventHandler<ModalPushingEventArgs> ModalPushing;

        IDictionary<string, object> Properties { get; }

        Task SavePropertiesAsync();

        /// <summary>
        /// Removes every property and saves the empty set.
        /// </summary>
        Task WipeAllProperties();
    }
}
