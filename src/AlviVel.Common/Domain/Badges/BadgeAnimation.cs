/*
 * Holds the key-frame timings for a badge's animation; the constructor rejects null key frames, so
 * KeyFrames returns the stored instance.
 */
using System;

namespace AlviVel.Common.Domain.Badges
{
    public class BadgeAnimation
    {
        private readonly BadgeAnimationKeyFrames _keyFrames;

        /// <summary>
        /// Only the key frames are stored; no other animation settings exist here.
        /// </summary>
        public BadgeAnimation(
            BadgeAnimationKeyFrames keyFrames)
        {
            if (keyFrames == null)
            {
                throw new ArgumentNullException(nameof(keyFrames));
            }

            _keyFrames = keyFrames;
        }

        public BadgeAnimationKeyFrames KeyFrames
        {
            get
            {
                return _keyFrames ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Domain.Badges.BadgeAnimationKeyFrames AlviVel.Common.Domain.Badges.BadgeAnimation::KeyFrames()' is null.");
            }
        }
    }
}
