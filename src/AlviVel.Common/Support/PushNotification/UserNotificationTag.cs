using System;
using AlviVel.Common.Domain;
using AlviVel.Common.Error;
using AlviVel.Common.Identification;
using AlviVel.Common.Shared.Error;
using AlviVel.Common.Shared.Monad;

namespace AlviVel.Common.Support.PushNotification
{
    /// <summary>
    ///     Tagging class instance used for associating notifications to user accounts.
    /// </summary>
    public class UserNotificationTag : INotificationTag
    {
        /// <summary>
        ///     Error definition for an invalid tag.
        /// </summary>
        public static readonly ErrorDefinition InvalidTag = E.Define("InvalidTag", "Tag is not valid");

        private const string Prefix = "user_";

        private readonly string _tag;

        /// <summary>
        ///     Constructor.
        /// </summary>
        /// <param name="userId">The id of the user for whom tag should be applied.</param>
        /// <exception cref="ArgumentNullException">Thrown when param is null.</exception>
        public UserNotificationTag(Id<User> userId)
        {
            if (userId is null)
            {
                throw new ArgumentNullException(nameof(userId));
            }

            // The GUID is lowercased in its default hyphenated form so that tags for the same user
            // always match, and so the tag passes Validate.
            _tag = Prefix + userId.AsGuid.ToString().ToLower();
        }

        /// <inheritdoc />
        public string Tag => _tag ??
                             throw new InvalidOperationException(
                                 "[NullGuard] Return value of property 'System.String AlviVel.Common.Support.PushNotification.UserNotificationTag::Tag()' is null.");

        /// <summary>
        ///     Given validates the given tag by the rules applied for user tag objects.
        /// </summary>
        /// <param name="tag">The tag to test.</param>
        /// <returns>True if tag passes validation.</returns>
        public static Result Validate(string tag)
        {
            if (tag == null)
            {
                throw new ArgumentNullException(nameof(tag));
            }

            // Validation needs the exact lowercase prefix and a GUID that parses and is not all
            // zeros. Guid.TryParse also accepts other GUID layouts and uppercase, so Validate
            // accepts more than the constructor produces.
            return tag.StartsWith(Prefix) && Guid.TryParse(tag.Substring(Prefix.Length), out var result) &&
                   !result.Equals(Guid.Empty)
                ? Result.Success() ??
                  throw new InvalidOperationException(
                      "[NullGuard] Return value of method 'AlviVel.Common.Shared.Monad.Result AlviVel.Common.Support.PushNotification.UserNotificationTag::Validate(System.String)' is null.")
                : Result.Failure(InvalidTag) ??
                  throw new InvalidOperationException(
                      "[NullGuard] Return value of method 'AlviVel.Common.Shared.Monad.Result AlviVel.Common.Support.PushNotification.UserNotificationTag::Validate(System.String)' is null.");
        }
    }
}
