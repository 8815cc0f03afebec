/*
 * Turns a DataPackage holding a request into a query that reads one syncable object by Id. The
 * package is unpacked with the converter and deserialiser, and only a SingleItemRequest is
 * accepted. Its data type qualifier is converted to a Type, and an ObjectQuery is built from that
 * type, the request's Id and a selector that picks a repository by type. A null package throws
 * ArgumentNullException, and any other request throws InvalidOperationException.
 */
using System;
using AlviVel.Common.CommandQuery;
using AlviVel.Common.DataSync.Queries;
using AlviVel.Common.DataSync.Requests;
using AlviVel.Common.DataTransfer;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Interfaces.Storage.Async;
using AlviVel.Common.Logging;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Shared.Serialisation;

namespace AlviVel.Common.DataSync
{
    /// <summary>
    /// Selector for selecting <see cref="IResultQuery"/> given <see cref="DataPackage"/> instances
    /// </summary>
    public class DataSyncObjectQuerySelector : IConditionalSelector<DataPackage, IResultQuery<ISyncable>>
    {
        private readonly IConvert<TypeQualifier, Type> _typeQualifierConverter;
        private readonly IDeserialise _deserialiser;
        /// <summary>
        /// Handed unchanged to each ObjectQuery; given a Type, it selects a repository that reads
        /// syncables by Guid Id.
        /// </summary>
        private readonly IConditionalSelector<Type, IAsyncSpecifiedIdReadableRepository<Guid, ISyncable>> _repositorySelector;

        public DataSyncObjectQuerySelector(
            IConvert<TypeQualifier, Type> typeQualifierConverter,
            IDeserialise deserialiser,
            IConditionalSelector<Type, IAsyncSpecifiedIdReadableRepository<Guid, ISyncable>> repositorySelector)
        {
            _typeQualifierConverter = typeQualifierConverter ?? throw new ArgumentNullException(nameof(typeQualifierConverter));
            _deserialiser = deserialiser ?? throw new ArgumentNullException(nameof(deserialiser));
            _repositorySelector = repositorySelector ?? throw new ArgumentNullException(nameof(repositorySelector));
        }

        public IResultQuery<ISyncable> SelectUsing(DataPackage selector)
        {
            if (selector == null)
            {
                throw new ArgumentNullException(nameof(selector));
            }

            var request = selector.Unpack(_typeQualifierConverter, _deserialiser);

            switch (request)
            {
                case SingleItemRequest singleItemRequest:
                    // The converter is used twice: once inside Unpack for the package itself, and
                    // again here for the type of the requested object, which the request carries
                    // as its own qualifier.
                    var type = _typeQualifierConverter.Convert(singleItemRequest.DataTypeQualifier);
                    return new ObjectQuery(type, singleItemRequest.Id, _repositorySelector)
                        ?? throw new InvalidOperationException("Failed to create Query.");
                // Any unpacked request other than SingleItemRequest ends here, with no logging.
                default:
                    throw new InvalidOperationException("Cannot Select Query");
            }
        }
    }
}
