/*
 * Abstract ContentView base for post-fetch views; adds nothing beyond ContentView itself.
 */
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Views.Monitor.PostFetch
{
    public abstract class PostFetchContentView : ContentView
    {
        protected PostFetchContentView()
        {
        }
    }
}
