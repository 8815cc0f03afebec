/*
 * Carries the container name and optional name prefix of a blob lookup; both are null-checked on
 * construction, and the getters repeat the check when read.
 */
using AlviVel.Common.Support.Naming;
using AlviVel.Maybe;
using System;

namespace AlviVel.Common.Storage
{
    public class BlobQuery
    {
        private readonly NonEmptyString _containerNameName;
        private readonly Maybe<NonEmptyString> _prefix;

        /// <summary>
        /// An absent prefix is passed as an empty Maybe, not as null; a null for either argument
        /// throws ArgumentNullException.
        /// </summary>
        public BlobQuery(NonEmptyString containerNameName, Maybe<NonEmptyString> prefix)
        {
            if (containerNameName == null)
            {
                throw new ArgumentNullException(nameof(containerNameName), "[NullGuard] containerNameName is null.");
            }
            if ((Object)prefix == null)
            {
                throw new ArgumentNullException(nameof(prefix), "[NullGuard] prefix is null.");
            }
            this._containerNameName = containerNameName;
            this._prefix = prefix;
        }

        public NonEmptyString ContainerName
        {
            get
            {
                return this._containerNameName ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Support.Naming.NonEmptyString AlviVel.Common.Storage.BlobQuery::ContainerName()' is null.");
            }
        }

        public Maybe<NonEmptyString> Prefix
        {
            get
            {
                return this._prefix ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Maybe.Maybe`1<AlviVel.Common.Support.Naming.NonEmptyString> AlviVel.Common.Storage.BlobQuery::Prefix()' is null.");
            }
        }
    }

}
