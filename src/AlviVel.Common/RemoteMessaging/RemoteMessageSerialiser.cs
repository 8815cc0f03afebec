/*
 * Turns a RemoteMessage into a transport DTO. The id becomes a plain Guid, and the payload is
 * wrapped as a runtime-typed object. The injected typed-object serialiser then serialises it, so
 * the DTO carries a type name next to the payload's JSON.
 */
using AlviVel.Common.Serialisation;
using AlviVel.Common.Typing;
using System;

namespace AlviVel.Common.RemoteMessaging
{
    public class RemoteMessageSerialiser : IRemoteMessageSerialiser
    {
        private readonly ITypedObjectSerialiser _typedObjectSerialiser;

        public RemoteMessageSerialiser(ITypedObjectSerialiser typedObjectSerialiser)
        {
            _typedObjectSerialiser = typedObjectSerialiser
                ?? throw new ArgumentNullException(nameof(typedObjectSerialiser));
        }

        public RemoteMessageDto ToDto(RemoteMessage remoteMessage)
        {
            if (remoteMessage is null)
            {
                throw new ArgumentNullException(nameof(remoteMessage));
            }

            var typedObject = new RuntimeTypedObject(remoteMessage.Data);
            var typedDto = _typedObjectSerialiser.Serialise(typedObject);

            var dto = new RemoteMessageDto
            {
                Id = remoteMessage.Id.AsGuid,
                Data = typedDto
            };

            return dto ?? throw new InvalidOperationException();
        }
    }

    public class RemoteMessageDto
    {
        public Guid Id { get; set; }

        /// <summary>
        /// default! only silences the nullable warning; Data stays null until it is assigned.
        /// </summary>
        public TypedObjectDto Data { get; set; } = default!;
    }
}
