/*
 * Immutable description of one image to request: its category, its identifying Guid and the wanted
 * size, all fixed at construction.
 */
using System;
using AlviVel.Common.Image;

namespace AlviVel.Common.Client
{
    public class ImageRequest
    {
        public ImageRequest(ImageCategory category, Guid imageGuid, ImageSize size)
        {
            ImageGuid = imageGuid;
            Size = size;
            Category = category;
        }

        public ImageCategory Category { get; }
        public Guid ImageGuid { get; }
        public ImageSize Size { get; }
    }
}
