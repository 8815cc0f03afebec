// Stand-in for Xamarin.Forms.Maps (package Xamarin.Forms.Maps): a line through positions on a map.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Xamarin.Forms.Maps
{
    public class Polyline : MapElement
    {
        public IList<Position> Geopath { get; } = new ObservableCollection<Position>();
    }
}
