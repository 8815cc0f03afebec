/*
 * Applies one property value from an occurrence record onto a stored basic object. ExecuteAsync
 * resolves the record's parent qualifier to a runtime Type and uses that Type to pick both a
 * readable and a writable repository. It loads the parent by id, sets the named property by
 * reflection, and writes the object back. The read and the write are separate awaited calls, with
 * only the property assignment between them.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Basic;
using AlviVel.Common.CommandQuery;
using AlviVel.Common.DataSync.Records;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Interfaces.Storage.Async;
using AlviVel.Common.Support;
using AlviVel.Common.Serialisation;
using System.Reflection;
using AlviVel.Common.Interfaces.Mapping;

namespace AlviVel.Common.DataSync.Commands
{
    public class BasicObjectUpdateCommand : IResultCommand, IRollback
    {
        private readonly IOccurrenceCreationRecord<object> _occurrenceRecord;
        private readonly IConditionalSelector<Type, IAsyncReadableRepository<BasicObject>> _readableRepositorySelector;
        private readonly IConditionalSelector<Type, IAsyncWritableRepository<BasicObject>> _writableRepositorySelector;
        private readonly IConvert<TypeQualifier, Type> _typeCache;

        public BasicObjectUpdateCommand(
            IOccurrenceCreationRecord<object> occurrenceRecord,
            IConditionalSelector<Type, IAsyncReadableRepository<BasicObject>> readableRepositorySelector,
            IConditionalSelector<Type, IAsyncWritableRepository<BasicObject>> writableRepositorySelector,
            IConvert<TypeQualifier, Type> typeCache)
        {
            if (occurrenceRecord == null) throw new ArgumentNullException(nameof(occurrenceRecord));
            if (readableRepositorySelector == null) throw new ArgumentNullException(nameof(readableRepositorySelector));
            if (writableRepositorySelector == null) throw new ArgumentNullException(nameof(writableRepositorySelector));
            if (typeCache == null) throw new ArgumentNullException(nameof(typeCache));

            this._occurrenceRecord = occurrenceRecord;
            this._typeCache = typeCache;
            this._readableRepositorySelector = readableRepositorySelector;
            this._writableRepositorySelector = writableRepositorySelector;
        }

        public async Task<CommandResult> ExecuteAsync()
        {
            // The same Type drives both repository selections and the property lookup, so the
            // property name must exist on the type the qualifier resolves to.
            var type = this._typeCache.Convert(this._occurrenceRecord.ParentQualifier);
            var readableRepository = this._readableRepositorySelector.SelectUsing(type);
            var writableRepository = this._writableRepositorySelector.SelectUsing(type);

            var basicObject = await readableRepository.FindById(this._occurrenceRecord.ParentId);

            var propertyInfo = this.GetPropertyInfo(type, this._occurrenceRecord.PropertyName);
            // The value is assigned as an object, so its runtime type must be assignable to the
            // property's type or SetValue throws.
            propertyInfo.SetValue(basicObject.Value, this._occurrenceRecord.Data.Value);

            // The object passed to Update is the same instance that was loaded and modified, so
            // the write carries every other property exactly as read.
            await writableRepository.Update(basicObject.Value);

            return CommandResult.ExecutionCompleted()
                ?? throw new InvalidOperationException("Return value of ExecuteAsync is null.");
        }

        public Result RollBack()
        {
            return Result.Success() ?? throw new InvalidOperationException("Return value of RollBack is null.");
        }

        /// <summary>
        /// Type.GetProperty(string) searches public instance and static properties by exact,
        /// case-sensitive name. A name it cannot find becomes an InvalidOperationException here
        /// rather than a null.
        /// </summary>
        private PropertyInfo GetPropertyInfo(Type parentType, PropertyName propertyName)
        {
            var propertyInfo = parentType.GetProperty(propertyName.Value) ??
                               throw new InvalidOperationException("Cannot get property");

            return propertyInfo;
        }
    }
}
