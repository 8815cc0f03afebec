// Stand-in for Xamarin.FFImageLoading.Transformations (assembly FFImageLoading.Transformations): crops an image to a circle.
using FFImageLoading.Work;

namespace FFImageLoading.Transformations
{
    public class CircleTransformation : ITransformation
    {
        /// <summary>
        /// Width of the ring drawn around the circle.
        /// </summary>
        public double BorderSize { get; set; }
    }
}
