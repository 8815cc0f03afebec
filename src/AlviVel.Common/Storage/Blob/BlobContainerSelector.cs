/*
 * Maps an image category to the name of the blob container that holds its images, using a fixed
 * static table.
 */
using System;
using System.Collections.Generic;
using AlviVel.Common.Image;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Support.Naming;

namespace AlviVel.Common.Storage.Blob {
    public class BlobContainerSelector : IConditionalSelector<ImageCategory, NonEmptyString> {
        private static readonly IReadOnlyDictionary<ImageCategory, NonEmptyString> ContainerNames =
            new Dictionary<ImageCategory, NonEmptyString> {
                {ImageCategory.PartnerLogo, new IdentifierString("partnerlogo")}
            };

        /// <summary>
        /// Only PartnerLogo has an entry, returning "partnerlogo"; any other category throws
        /// NotImplementedException naming the category.
        /// </summary>
        public NonEmptyString SelectUsing(ImageCategory selector) {
            if (ContainerNames.TryGetValue(selector, out var containerName)) {
                return containerName;
            }
            
            throw new NotImplementedException($"Unable to select container name for '{selector}'");
        }
    }
}
