using System.Collections.Generic;
using System.Reactive;
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Common.Domain.Badges;
using AlviVel.Common.Domain.ParameterSeries;
using AlviVel.Common.Shared.Monad;
using AlviVel.Sdk.Parts.Deprecated;

namespace AlviVel.Sdk.Parts
{
    /// <summary>
    /// Badge operations per dog; it also inherits the subscribe and unsubscribe calls.
    /// </summary>
    public interface IValvoLiodkBadgesPart : IValvoLiodkPart
    {
        /// <summary>
        /// Gets the next badge for each of the dog sorted by progression depending on the dog current badges.
        /// </summary>
        /// <param name="dog">The dog to get badge in progress</param>
        /// <param name="allBadgesSequences">The list of all badges available</param>
        /// <returns>A list of badges in progress to be completed.</returns>
        Task<BadgeInProgressSeries> GetInProgressFor(Dog dog, IEnumerable<BadgeSequence> allBadgesSequences);

        /// <summary>
        /// Updates the badges in progress for a given dog.
        /// </summary>
        /// <param name="dog">The dog to update badges for.</param>
        /// <param name="badgesInProgress">The new badges in progress.</param>
        Task<Result> UpdateInProgressFor(Dog dog, IEnumerable<BadgeInProgress> badgesInProgress);

        /// <summary>
        /// Get the badge formatter
        /// </summary>
        Task<BadgeFormatter> GetBadgeFormatter();

        /// <summary>
        /// Queues badges newly awarded to the dog so that a later dequeue can hand them out.
        /// </summary>
        void EnqueueNewAwardedBadgesFor(Dog dog, IEnumerable<Badge> badges);

        /// <summary>
        /// Returns the badges queued for the dog by EnqueueNewAwardedBadgesFor.
        /// </summary>
        IEnumerable<Badge> DequeueNewAwardedBadgesFor(Dog dog);
    }
}
