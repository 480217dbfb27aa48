// Stand-in for the outside CustomAvatarAnimation library: the content data of one keyframed avatar animation.
using System;
using System.Collections.Generic;

namespace CustomAvatarAnimation
{
    /// <summary>
    /// A keyframed avatar animation as it is loaded from content: its name, its length and the
    /// keyframes of its bones.
    /// </summary>
    public class CustomAvatarAnimationData
    {
        /// <summary>
        /// The name of the animation.
        /// </summary>
        public string Name;

        /// <summary>
        /// The length of the animation.
        /// </summary>
        public TimeSpan Length;

        /// <summary>
        /// The keyframes of all bones, in any order. An animation without keyframes keeps every
        /// bone in its bind pose.
        /// </summary>
        public List<AvatarKeyFrame> Keyframes = new List<AvatarKeyFrame>();
    }
}
