/*
 * Wraps a store category slug, built by appending -prizes to a given part, with equality and
 * hashing based on the slug alone.
 */
using System;
using JetBrains.Annotations;

namespace AlviVel.Common.Domain.Life
{
    public class StoreProductCategory
    {
        private readonly string _slug;

        /// <summary>
        /// Each access builds a new instance, here with the slug alvivel-prizes, so compare
        /// categories with Equals rather than ==.
        /// </summary>
        public static StoreProductCategory Default => new StoreProductCategory("alvivel");

        public static StoreProductCategory MoreThan => new StoreProductCategory("more-than");

        public StoreProductCategory([NotNull]string customSlugPart)
        {
            if (customSlugPart == null)
            {
                throw new ArgumentNullException(nameof(customSlugPart));
            }

            _slug = MakeSlug(customSlugPart);
        }

        [NotNull]
        public string Slug => _slug;

        [NotNull]
        private static string MakeSlug([NotNull]string customSlugPart) => $"{customSlugPart}-prizes";
    
        public override bool Equals(object obj)
        {
            // A null argument throws rather than returning false, and an object of any other type
            // compares unequal.
            if (obj == null)
            {
                throw new ArgumentNullException(nameof(obj));
            }

            return (obj as StoreProductCategory)?.Slug == Slug;
        }

        public override int GetHashCode()
        {
            return Slug?.GetHashCode() ?? 0;
        }
    }
}
