using AlviVel.Sdk.Parts.Deprecated;
using AlviVel.Common.Domain;
using AlviVel.Sdk.Parts;

namespace AlviVel.Sdk
{
    /// <summary>
    /// Entry point of the SDK; each part groups the operations for one area.
    /// </summary>
    public interface IValvoLiodk
    {
        IDataSyncPart DataSync { get; }
        /// <summary>
        /// Domain replaces the deprecated per-type parts returned by Users and Dogs.
        /// </summary>
        IDomainSdkPart Domain { get; }

        /// <summary>
        /// Provides access to occurrences.
        /// </summary>
        IOccurrenceSdkPart Occurrences { get; }

        /// <summary>
        /// Interface to perform operations on User objects.
        /// </summary>
        /// <see cref="User" />
        IValvoLiodkPart<User> Users();

        /// <summary>
        /// Interface to perform operations on Dog objects.
        /// </summary>
        /// <see cref="Dog"/>
        IValvoLiodkPart<Dog> Dogs { get; }

        /// <summary>
        /// Provides access to Badges.
        /// </summary>
        IValvoLiodkBadgesPart Badges();

        /// <summary>
        /// Reports the SDK version and whether the app must upgrade.
        /// </summary>
        IVersionSdkPart Version { get; }

    }
}
