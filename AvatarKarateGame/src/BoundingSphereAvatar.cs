#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

// Bounding Spheres are attached to the matrices of each bodily part of Avatar Bind Pose !

namespace AvatarKarateGame
{
    // Note: Do not change order because of access by index !
    enum BodilyBoundingSphere
    {
        Root = 0,           // Root
        Head,               // Head
        Stomach,            // Stomach
        Legs,               // Legs
        LowerArmLeft,       // Left Lower Arm
        LowerArmRight,      // Right Lower Arm
        LowerLegLeft,       // Left Lower Leg
        LowerLegRight,      // Right Lower Leg
        Total               // Used for totally summed up part of bodily boundingsphere
    }
                            // Note: Do not change order because of access by index !
    enum ShortBoundingSphere
    {
        /// <summary>
        /// These entries continue after the bodily spheres in the same array, so Maximum gives its
        /// total length.
        /// </summary>
        bodySummation = (int)BodilyBoundingSphere.Total, // Body Part Summation
        padRestricted,      // Pad Restricted
        padCalculated,      // Pad Calculated
        padCollision,       // Pad Collision near x, y, z Uniform Ball, Avatar released !
        Maximum             // Number of bounding spheres of an avatar
    }

    /// <summary>
    /// Builds every player's spheres from the animated bones. The static arrays are shared with
    /// AvatarCollision through the player index.
    /// </summary>
    class BoundingSphereAvatar
    {
        const float boundingSphereNearByFactor = 0.45f;

        private GraphicsDevice graphicsDevice;
        public static BoundingSphere boundingSphereScene;
        public static BoundingSphere[][] boundingSpherePlayer;

        /// <summary>
        /// Each entry is a bone index for the sphere at the same position in BodilyBoundingSphere;
        /// it must stay below the 71-entry bone buffers.
        /// </summary>
        static int[] boundingSphereNumber =                 { 0, 1, 5, 19,
                                                              39, 46,
                                                              11, 15 }; // Bone of each bodily bounding sphere
       static float[] boundingSphereRadius = { (30f  * 0.9f),(20f * 0.9f),         (20f  * 0.9f), (25f  * 0.9f),
                                                              (10f  * 0.9f), (10f * 0.9f),
                                                              (15f  * 0.9f), (15f  * 0.9f)
                                                             };

        Matrix[] boundingSphereBones;              // Position of each bone for a unique posture
        Matrix[] worldTransforms;
        Vector3 worldTranslation;
        BoundingSphere boundingSphere; 
        BoundingSphere boundingSphereTemp;
        BoundingSphereEnum boundingSphereEnum;

        // ------------------------------------------------------------------
        // Bounding Sphere Avatar
        public BoundingSphereAvatar(ref GraphicsDevice graphicsDevice)
        {
            this.graphicsDevice = graphicsDevice;

            boundingSphereScene = new BoundingSphere();
            boundingSpherePlayer = new BoundingSphere[(int)PlayerIndex.Four + 1][];

            // Fixed buffers for 71 bones; a skeleton with more bone transforms would overflow
            // them.
            boundingSphereBones = new Matrix[71];
            worldTransforms = new Matrix[71];
        }

       public void AddAvatarBoundingsSphere(PlayerIndex playerIndex)
        {
            boundingSpherePlayer[(int)playerIndex] = new BoundingSphere[(int)ShortBoundingSphere.Maximum];
        }

       public void AddAvatarBoundingsSphere(int playerIndex)
       {
           boundingSpherePlayer[playerIndex] = new BoundingSphere[(int)ShortBoundingSphere.Maximum];
       }

       public void RemoveAvatarBoundingSphere(PlayerIndex playerIndex)
       {
           boundingSpherePlayer[(int)playerIndex] = null; // Remove unneeded bounding sphere
       }

        // Calculate world matrix for each bone for a unique posture
        private void CalculateBoundingSphereBones(ref Avatar avatar)
        {
            for (int transformIndex = 0; transformIndex < avatar.AvatarAnimator.CurrentBoneTransforms.Count; transformIndex++)
            {
                // The bone transform is composed with the bind pose in this order before it is
                // chained to its parent.
                boundingSphereBones[transformIndex] = avatar.AvatarAnimator.CurrentBoneTransforms[transformIndex] * avatar.BindPose[transformIndex];
            }

            //Start of loop on index 1, because Bossman_Root is no bone !
            worldTransforms[0] = boundingSphereBones[0] * avatar.AvatarRenderer.World; // Transform Root with World Matrix (XNA Coordinates)
            for (int transformIndex = 1; transformIndex < avatar.AvatarAnimator.CurrentBoneTransforms.Count; transformIndex++)
            {
                // Parents must come before their children in the list, because each parent's world
                // matrix is read here.
                worldTransforms[transformIndex] = boundingSphereBones[transformIndex] * worldTransforms[avatar.ParentBones[transformIndex]];
            }
        }

        public void UpdateAvatar(Avatar avatar)
        {
            CalculateBoundingSphereBones(ref avatar);

            // Head, Stomach, LowerLegLeft &RightLegRight, Feet Left & Right, Whist Left & Right
            for (int index = 0; index < boundingSphereNumber.Length; index++)
            {
                worldTranslation = worldTransforms[boundingSphereNumber[index]].Translation;

                boundingSphere.Center = worldTranslation; // BoundingSphere World X, Y, Z (XNA Coordinates)

                boundingSphere.Radius = boundingSphereRadius[index]; // Bounding Sphere Radius of avatar !

                // Head must be translated of one the Y axis, due to good positioning !
                if (index == 1)
                {
                    // These offsets move the head, stomach and legs centres up or down from the
                    // bone position. They are applied only to the per-part spheres, not to the
                    // merged body below.
                    boundingSphere.Center.Y -= 9;
                }
                // Stomach must be translated of one the Y axis, due to good positioning !
                else if (index == 2)
                {
                    boundingSphere.Center.Y += 4.5f;
                }
                // Legs must be translated of one the Y axis, due to good positioning !
                else if (index == 3)
                {
                    boundingSphere.Center.Y += 9;
                }

                // Save sphere model for rendering:
                boundingSpherePlayer[(int)avatar.PlayerIndex][index] = boundingSphere;
            }

            // Teile zusammen fassen:
            // Body: Head, Stomach, Legs and else
            boundingSphere.Center = worldTransforms[boundingSphereNumber[1]].Translation;
            boundingSphere.Radius = boundingSphereRadius[1];
            for (int index = 2; index < boundingSphereNumber.Length; index++)
            {
                // Calculate merged sphere from index one with bodily sphere index two on wards !
                boundingSphereTemp.Center = worldTransforms[boundingSphereNumber[index]].Translation;
                boundingSphereTemp.Radius = boundingSphereRadius[index];

                BoundingSphere.CreateMerged(ref boundingSphere, ref boundingSphereTemp, out boundingSphere);
            }
            boundingSpherePlayer[(int)avatar.PlayerIndex][(int)ShortBoundingSphere.bodySummation] = boundingSphere;

            // Bounding Sphere - NearBy:        
            boundingSphere.Radius *= boundingSphereNearByFactor;
            boundingSpherePlayer[(int)avatar.PlayerIndex][(int)ShortBoundingSphere.padCollision] = boundingSphere;

            // The pad-restricted and pad-calculated spheres move to the avatar's movement position
            // in X and Z. The Y value is still the one left by the body sphere.
            boundingSphere.Center.X = avatar.AvatarMovement.Position.X;
            boundingSphere.Center.Z = avatar.AvatarMovement.Position.Z;

            boundingSphere.Radius = 70;
            boundingSpherePlayer[(int)avatar.PlayerIndex][(int)ShortBoundingSphere.padRestricted] = boundingSphere;

            boundingSphere.Center.Y = 10f;
            boundingSphere.Radius = 20f;
            boundingSpherePlayer[(int)avatar.PlayerIndex][(int)ShortBoundingSphere.padCalculated] = boundingSphere;
        }

        // ---------------------------------
        public static void UpdateScene()
        {
            if (boundingSpherePlayer[(int)PlayerIndex.One] != null)
            {
                // The scene sphere encloses the 70-radius pad of every active avatar; player one
                // is required as the starting sphere.
                boundingSphereScene = boundingSpherePlayer[(int)PlayerIndex.One][(int)ShortBoundingSphere.padRestricted]; // BoundingSphere contains all avatars !

                for (int index = 1; index < Settings.AvatarAmount; index++)
                {
                    if (boundingSpherePlayer[index] != null)
                    {
                        BoundingSphere.CreateMerged(ref boundingSphereScene, ref boundingSpherePlayer[index][(int)ShortBoundingSphere.padRestricted], out boundingSphereScene);
                    }
                }
            }
        }
        // ---------------------------------
    }
}
