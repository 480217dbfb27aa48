// Stand-in for the outside CustomAvatarAnimation library: one keyframe of one avatar bone.
using System;
using Microsoft.Xna.Framework;

namespace CustomAvatarAnimation
{
    /// <summary>
    /// The transform of one bone at one time of an animation. The transform is relative to the
    /// bone's bind pose, so identity leaves the bone in its bind pose.
    /// </summary>
    public class AvatarKeyFrame
    {
        /// <summary>
        /// The index of the bone in the avatar skeleton, 0 to 70.
        /// </summary>
        public int Bone;

        /// <summary>
        /// The time of the keyframe from the start of the animation.
        /// </summary>
        public TimeSpan Time;

        /// <summary>
        /// The bone transform at that time.
        /// </summary>
        public Matrix Transform;
    }
}
