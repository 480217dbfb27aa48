// Stand-in for the outside CustomAvatarAnimation library: plays a keyframed avatar animation.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework;

namespace CustomAvatarAnimation
{
    /// <summary>
    /// Plays the keyframes of a custom animation like an AvatarAnimation: Update moves the
    /// position and BoneTransforms holds the pose of the 71 avatar bones at that position.
    /// </summary>
    public class CustomAvatarAnimationPlayer
    {
        #region Fields

        /// <summary>
        /// Number of bones in the avatar skeleton.
        /// </summary>
        private const int BoneCount = 71;

        private TimeSpan length;
        private TimeSpan currentPosition = TimeSpan.Zero;

        /// <summary>
        /// The keyframe list is read on every Update, so keyframes changed after construction
        /// are played as changed.
        /// </summary>
        private List<AvatarKeyFrame> keyframes;

        private Matrix[] boneTransforms = new Matrix[BoneCount];
        private ReadOnlyCollection<Matrix> boneTransformsCollection;

        /// <summary>
        /// Per bone, the last keyframe at or before the position and the first one after it.
        /// </summary>
        private AvatarKeyFrame[] keyFrameBefore = new AvatarKeyFrame[BoneCount];
        private AvatarKeyFrame[] keyFrameAfter = new AvatarKeyFrame[BoneCount];

        #endregion

        #region Properties

        /// <summary>
        /// The length of the animation.
        /// </summary>
        public TimeSpan Length
        {
            get { return length; }
        }

        /// <summary>
        /// The position in the animation; BoneTransforms follows it on the next Update.
        /// </summary>
        public TimeSpan CurrentPosition
        {
            get { return currentPosition; }
            set { currentPosition = value; }
        }

        /// <summary>
        /// The transform of each bone relative to its bind pose; identity for a bone without
        /// keyframes.
        /// </summary>
        public ReadOnlyCollection<Matrix> BoneTransforms
        {
            get { return boneTransformsCollection; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Constructor. The name only identifies the animation.
        /// </summary>
        public CustomAvatarAnimationPlayer(string name, TimeSpan length, List<AvatarKeyFrame> keyframes)
        {
            this.length = length;
            this.keyframes = keyframes;

            for (int i = 0; i < boneTransforms.Length; i++)
                boneTransforms[i] = Matrix.Identity;

            boneTransformsCollection = new ReadOnlyCollection<Matrix>(boneTransforms);
        }

        /// <summary>
        /// Moves the position by the elapsed time and computes the pose there. With loop the
        /// position wraps around at Length, otherwise it stops at Length.
        /// </summary>
        public void Update(TimeSpan elapsedAnimationTime, bool loop)
        {
            currentPosition += elapsedAnimationTime;

            if (loop)
            {
                if (length > TimeSpan.Zero)
                {
                    while (currentPosition >= length)
                        currentPosition -= length;
                }
                else
                {
                    currentPosition = TimeSpan.Zero;
                }
            }
            else if (currentPosition > length)
            {
                currentPosition = length;
            }

            updateBoneTransforms();
        }

        /// <summary>
        /// Interpolates every bone between its keyframes around the position: the rotation is
        /// slerped and the translation lerped. Before a bone's first keyframe and after its last
        /// one the bone holds that keyframe.
        /// </summary>
        private void updateBoneTransforms()
        {
            for (int i = 0; i < BoneCount; i++)
            {
                keyFrameBefore[i] = null;
                keyFrameAfter[i] = null;
            }

            for (int k = 0; k < keyframes.Count; k++)
            {
                AvatarKeyFrame keyFrame = keyframes[k];

                if (keyFrame.Time <= currentPosition)
                {
                    if (keyFrameBefore[keyFrame.Bone] == null || keyFrame.Time >= keyFrameBefore[keyFrame.Bone].Time)
                        keyFrameBefore[keyFrame.Bone] = keyFrame;
                }
                else
                {
                    if (keyFrameAfter[keyFrame.Bone] == null || keyFrame.Time < keyFrameAfter[keyFrame.Bone].Time)
                        keyFrameAfter[keyFrame.Bone] = keyFrame;
                }
            }

            for (int i = 0; i < BoneCount; i++)
            {
                if (keyFrameBefore[i] == null && keyFrameAfter[i] == null)
                {
                    boneTransforms[i] = Matrix.Identity;
                }
                else if (keyFrameAfter[i] == null)
                {
                    boneTransforms[i] = keyFrameBefore[i].Transform;
                }
                else if (keyFrameBefore[i] == null)
                {
                    boneTransforms[i] = keyFrameAfter[i].Transform;
                }
                else
                {
                    // For example, keyframes at 100 ms and 300 ms give a weight of 0.25 at 150 ms.
                    float amount = (float)((currentPosition - keyFrameBefore[i].Time).TotalMilliseconds /
                                           (keyFrameAfter[i].Time - keyFrameBefore[i].Time).TotalMilliseconds);

                    Quaternion rotationBefore = Quaternion.CreateFromRotationMatrix(keyFrameBefore[i].Transform);
                    Quaternion rotationAfter = Quaternion.CreateFromRotationMatrix(keyFrameAfter[i].Transform);
                    Vector3 translationBefore = keyFrameBefore[i].Transform.Translation;
                    Vector3 translationAfter = keyFrameAfter[i].Transform.Translation;

                    Quaternion rotation;
                    Vector3 translation;
                    Quaternion.Slerp(ref rotationBefore, ref rotationAfter, amount, out rotation);
                    Vector3.Lerp(ref translationBefore, ref translationAfter, amount, out translation);

                    boneTransforms[i] = Matrix.CreateFromQuaternion(rotation) * Matrix.CreateTranslation(translation);
                }
            }
        }

        #endregion
    }
}
