// Stand-in for XNA Framework 3.1: avatars. Descriptions are 1021-byte blobs, renderers draw nothing over one made-up 71-bone skeleton, animations are blank clips.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum AvatarBodyType
    {
        Female,
        Male,
    }

    /// <summary>
    /// Presets the game names, all below 31 (the game creates one clip for each of 0 to 30).
    /// 0 to 7 are the idle stances (Stand0 and on) the menu casts.
    /// </summary>
    public enum AvatarAnimationPreset
    {
        Stand0,
        Clap = 8,
        Celebrate,
        FemaleAngry,
        FemaleLaugh,
        MaleAngry,
        MaleIdleLookAround,
        MaleSurprised,
        DefaultMale,
        Wide,
        SwatFiS,
        PointingThrillerFiS,
        Soldier01,
        DanceClapFiS,
        DanceHipHopFiS,
        Worm,
        Macarena,
    }

    public enum AvatarEye
    {
        Neutral,
        Angry,
        Confused,
        Happy,
        Shocked,
    }

    public enum AvatarEyebrow
    {
        Neutral,
        Angry,
        Confused,
        Raised,
    }

    public enum AvatarMouth
    {
        Neutral,
    }

    public struct AvatarExpression
    {
        public AvatarEye LeftEye { get; set; }

        public AvatarEye RightEye { get; set; }

        public AvatarEyebrow LeftEyebrow { get; set; }

        public AvatarEyebrow RightEyebrow { get; set; }

        public AvatarMouth Mouth { get; set; }
    }

    /// <summary>
    /// A 1021-byte blob. Byte 0 picks the body type, byte 1 the height (1.50 to 1.80 m).
    /// </summary>
    public class AvatarDescription
    {
        internal const int DescriptionSize = 1021;
        static readonly Random random = new Random(1021);

        byte[] description;

        public AvatarDescription(byte[] data)
        {
            description = data;
        }

        public static AvatarDescription CreateRandom()
        {
            byte[] data = new byte[DescriptionSize];
            lock (random)
            {
                random.NextBytes(data);
            }
            data[2] = 1;
            return new AvatarDescription(data);
        }

        /// <summary>The same avatar every time for a pad's stand-in profile.</summary>
        internal static AvatarDescription CreateForPad(PlayerIndex playerIndex)
        {
            byte[] data = new byte[DescriptionSize];
            new Random((int)playerIndex + 1).NextBytes(data);
            data[2] = 1;
            return new AvatarDescription(data);
        }

        public byte[] Description
        {
            get { return description; }
        }

        /// <summary>A blob of the right size that is not all zeros.</summary>
        public bool IsValid
        {
            get { return description != null && description.Length == DescriptionSize && Array.Exists(description, b => b != 0); }
        }

        public AvatarBodyType BodyType
        {
            get { return IsValid && (description[0] & 1) == 1 ? AvatarBodyType.Male : AvatarBodyType.Female; }
        }

        public float Height
        {
            get { return IsValid ? 1.5f + 0.3f * description[1] / 255f : 0f; }
        }
    }

    /// <summary>
    /// Loaded at once and draws nothing. Every renderer shares one made-up skeleton; World, View,
    /// Projection and the lights keep what is set.
    /// </summary>
    public class AvatarRenderer : IDisposable
    {
        public AvatarRenderer(AvatarDescription avatarDescription)
        {
            World = Matrix.Identity;
            View = Matrix.Identity;
            Projection = Matrix.Identity;
            AmbientLightColor = new Vector3(0.55f, 0.55f, 0.55f);
            LightColor = new Vector3(0.4f, 0.4f, 0.4f);
            LightDirection = Vector3.Normalize(new Vector3(-0.5f, -0.6f, -0.6f));
        }

        #region Properties
        public bool IsLoaded
        {
            get { return true; }
        }

        public ReadOnlyCollection<Matrix> BindPose
        {
            get { return AvatarSkeleton.BindPose; }
        }

        public ReadOnlyCollection<int> ParentBones
        {
            get { return AvatarSkeleton.ParentBones; }
        }

        public Matrix World { get; set; }

        public Matrix View { get; set; }

        public Matrix Projection { get; set; }

        public Vector3 AmbientLightColor { get; set; }

        public Vector3 LightColor { get; private set; }

        public Vector3 LightDirection { get; set; }
        #endregion

        public void Draw(IList<Matrix> bones, AvatarExpression expression)
        {
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// A blank clip: every bone transform is the identity, the expression neutral. Each preset has
    /// a length that covers the time windows the game plays from it.
    /// </summary>
    public class AvatarAnimation
    {
        TimeSpan currentPosition;

        public AvatarAnimation(AvatarAnimationPreset animationPreset)
        {
            Length = TimeSpan.FromMilliseconds(LengthInMilliseconds(animationPreset));
        }

        #region Properties
        public ReadOnlyCollection<Matrix> BoneTransforms
        {
            get { return AvatarSkeleton.IdentityTransforms; }
        }

        public AvatarExpression Expression
        {
            get { return new AvatarExpression(); }
        }

        public TimeSpan CurrentPosition
        {
            get { return currentPosition; }
            set { currentPosition = value; }
        }

        public TimeSpan Length { get; private set; }
        #endregion

        /// <summary>Advances the position; a looping clip wraps at Length, any other stops there.</summary>
        public void Update(TimeSpan elapsedAnimationTime, bool loop)
        {
            currentPosition += elapsedAnimationTime;
            if (currentPosition >= Length)
            {
                currentPosition = loop ? TimeSpan.FromTicks(currentPosition.Ticks % Length.Ticks) : Length;
            }
        }

        static double LengthInMilliseconds(AvatarAnimationPreset animationPreset)
        {
            switch (animationPreset)
            {
                case AvatarAnimationPreset.Wide: return 5500;
                case AvatarAnimationPreset.SwatFiS: return 6500;
                case AvatarAnimationPreset.PointingThrillerFiS: return 3500;
                case AvatarAnimationPreset.Soldier01: return 1500;
                case AvatarAnimationPreset.DanceClapFiS: return 5500;
                case AvatarAnimationPreset.DanceHipHopFiS: return 4500;
                case AvatarAnimationPreset.Worm: return 5500;
                case AvatarAnimationPreset.Macarena: return 2500;
                case AvatarAnimationPreset.Clap: return 3000;
                case AvatarAnimationPreset.Celebrate: return 4000;
                default: return 5000;
            }
        }
    }

    /// <summary>
    /// The made-up 71-bone skeleton, in metres, facing -Z (the avatar's Forward), +X to its right.
    /// Parents come before children. Left/right pairs are mirror images: (2,3) (6,8) (7,9) (11,15)
    /// (12,16) (13,17) (20,22) (21,23) (25,28) (26,29) (27,30) (31,35) (32,34) (33,36), 37-43/44-50,
    /// 51-55/56-60, 61-65/66-70. The spine is 0 root, 1 lower back, 5 upper back, 14 neck, 19 head.
    /// The figure stands with both fists thrust forward at chest height (39 and 46, 0.7 m ahead)
    /// and the lower legs (11, 15) bent back, so that at the distance where two avatars' collision
    /// pads meet, a fist reaches into the other's upper-back sphere: an attack at close range hits.
    /// </summary>
    static class AvatarSkeleton
    {
        const float X = 0.1f;

        /// <summary>Parent of each bone (-1 for the root) and its position in the bind pose.</summary>
        static readonly int[] parents = new int[71];
        static readonly Vector3[] positions = new Vector3[71];

        internal static readonly ReadOnlyCollection<int> ParentBones;
        internal static readonly ReadOnlyCollection<Matrix> BindPose;
        internal static readonly ReadOnlyCollection<Matrix> IdentityTransforms;

        static AvatarSkeleton()
        {
            Bone(0, -1, 0, 0.95f, 0);           // root (pelvis)
            Bone(1, 0, 0, 1.02f, 0);            // lower back
            Pair(2, 3, 0, 0, X, 0.92f, 0);      // hips
            Bone(4, 1, 0, 1.12f, -0.05f);       // belly
            Bone(5, 1, 0, 1.28f, 0);            // upper back
            Pair(6, 8, 2, 3, X, 0.75f, 0.12f);  // thighs
            Pair(7, 9, 5, 5, 0.08f, 1.40f, 0);  // collars
            Bone(10, 5, 0, 1.32f, -0.08f);      // chest
            Pair(11, 15, 6, 8, X, 0.50f, 0.30f);    // lower legs (knees)
            Pair(12, 16, 11, 15, X, 0.10f, 0.30f);  // ankles
            Pair(13, 17, 12, 16, X, 0.02f, 0.15f);  // toes
            Bone(14, 5, 0, 1.50f, 0);           // neck
            Bone(18, 14, 0, 1.53f, 0);          // neck twist
            Bone(19, 14, 0, 1.60f, 0);          // head
            Pair(20, 22, 7, 9, 0.18f, 1.42f, 0);        // shoulders
            Pair(21, 23, 19, 19, 0.04f, 1.66f, -0.09f); // eyes
            Bone(24, 19, 0, 1.56f, -0.06f);     // jaw
            Pair(25, 28, 20, 22, 0.17f, 1.41f, -0.05f);   // upper arms
            Pair(26, 29, 25, 28, 0.13f, 1.38f, -0.35f);   // elbows
            Pair(27, 30, 25, 28, 0.15f, 1.40f, -0.20f);   // upper arm twists
            Pair(31, 35, 26, 29, 0.09f, 1.35f, -0.62f);   // wrists
            Pair(32, 34, 26, 29, 0.11f, 1.365f, -0.48f);  // forearm twists
            Pair(33, 36, 31, 35, 0.085f, 1.35f, -0.66f);  // hands
            Pair(37, 44, 33, 36, 0.085f, 1.35f, -0.68f);  // palms
            Pair(38, 45, 33, 36, 0.06f, 1.36f, -0.66f);   // thumbs
            Pair(39, 46, 37, 44, 0.08f, 1.35f, -0.70f);   // fists
            for (int finger = 0; finger < 4; finger++)
            {
                // index, middle, ring and little finger: base joint, second joint, tip
                float x = 0.10f - finger * 0.01f;
                float y = 1.37f - finger * 0.015f;
                Pair(40 + finger, 47 + finger, 37, 44, x, y, -0.71f);
                Pair(52 + finger, 57 + finger, 40 + finger, 47 + finger, x, y - 0.02f, -0.70f);
                Pair(62 + finger, 67 + finger, 52 + finger, 57 + finger, x, y - 0.03f, -0.68f);
            }
            Pair(51, 56, 38, 45, 0.05f, 1.35f, -0.68f);   // thumb second joints
            Pair(61, 66, 51, 56, 0.05f, 1.34f, -0.70f);   // thumb tips

            Matrix[] bindPose = new Matrix[71];
            Matrix[] identity = new Matrix[71];
            for (int i = 0; i < 71; i++)
            {
                bindPose[i] = Matrix.CreateTranslation(parents[i] < 0 ? positions[i] : positions[i] - positions[parents[i]]);
                identity[i] = Matrix.Identity;
            }
            ParentBones = new ReadOnlyCollection<int>(parents);
            BindPose = new ReadOnlyCollection<Matrix>(bindPose);
            IdentityTransforms = new ReadOnlyCollection<Matrix>(identity);
        }

        static void Bone(int bone, int parent, float x, float y, float z)
        {
            parents[bone] = parent;
            positions[bone] = new Vector3(x, y, z);
        }

        /// <summary>A left bone at -x and its right mirror image at +x.</summary>
        static void Pair(int left, int right, int leftParent, int rightParent, float x, float y, float z)
        {
            Bone(left, leftParent, -x, y, z);
            Bone(right, rightParent, x, y, z);
        }
    }
}
