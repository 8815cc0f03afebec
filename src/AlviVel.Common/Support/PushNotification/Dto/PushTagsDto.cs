using System;
using System.Collections.Generic;

namespace AlviVel.Common.Support.PushNotification.Dto
{
    /// <summary>
    ///     Encapsulates a set of push notification tags.
    /// </summary>
    public class PushTagsDto
    {
        private readonly List<string> _tags;
        
        /// <summary>
        ///     Constructor.
        /// </summary>
        /// <param name="tags">The tags to include.</param>
        /// <exception cref="ArgumentNullException">Thrown when the argument is null.</exception>
        public PushTagsDto(List<string> tags)
        {
            if (tags == null)
            {
                throw new ArgumentNullException(nameof(tags));
            }

            // The caller's list is kept as given, so changes the caller makes to it later show up
            // in Tags.
            _tags = tags;
        }

        /// <summary>
        ///     List of tags to update.
        /// </summary>
        public List<string> Tags => _tags ??
                                    throw new InvalidOperationException(
                                        "[NullGuard] Return value of property 'System.Collections.Generic.List`1<System.String> AlviVel.Common.Support.PushNotification.Dto.PushTagsDto::Tags()' is null.");
    }
}
