/*
 * Pairs a remote-message id with its payload, and groups one payload that is sent to several
 * users, each with their own message id. RemoteMessageGroup.RemoteMessageForUser finds the user's
 * pair and builds a RemoteMessage from that id and the shared payload. Every recipient gets a
 * distinct id, but all of them reference the same data object. Both constructors reject null
 * arguments, so after construction the getters never take their InvalidOperationException paths.
 */
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Common.RemoteMessaging.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlviVel.Common.RemoteMessaging
{
    public class RemoteMessage
    {
        private readonly Id<RemoteMessage> _id;
        private readonly RemoteMessageData _data;

        public RemoteMessage(Id<RemoteMessage> id, RemoteMessageData data)
        {
            if (id is null)
            {
                throw new ArgumentNullException(nameof(id));
            }
            if (data is null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            _id = id;
            _data = data;
        }

        public Id<RemoteMessage> Id => _id ?? throw new InvalidOperationException();

        public RemoteMessageData Data => _data ?? throw new InvalidOperationException();
    }

    public class RemoteMessageGroup
    {
        private readonly List<(Id<User> UserId, Id<RemoteMessage> RemoteMessageId)> _ids;
        private readonly RemoteMessageData _data;

        public RemoteMessageGroup(
            List<(Id<User> UserId, Id<RemoteMessage> RemoteMessageId)> users,
            RemoteMessageData data)
        {
            if (users is null)
            {
                throw new ArgumentNullException(nameof(users));
            }
            if (data is null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            // The list reference is stored as given, not copied, so changes the caller makes later
            // are visible through IdPairs.
            _ids = users;
            _data = data;
        }

        public List<(Id<User> UserId, Id<RemoteMessage> RemoteMessageId)> IdPairs =>
            _ids ?? throw new InvalidOperationException();

        public RemoteMessageData Data => _data ?? throw new InvalidOperationException();

        public RemoteMessage RemoteMessageForUser(Id<User> userId)
        {
            if (userId is null)
            {
                throw new ArgumentNullException(nameof(userId));
            }

            // Single throws InvalidOperationException when the user has no pair, or when the user
            // appears in more than one pair.
            var notification = new RemoteMessage(
                IdPairs.Single(ids => ids.UserId == userId).RemoteMessageId, Data);

            return notification ?? throw new InvalidOperationException();
        }
    }
}
