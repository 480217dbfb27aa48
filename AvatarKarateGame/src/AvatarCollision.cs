/*
 * Resolves each frame's contact between up to four fighting avatars, using the spheres that
 * BoundingSphereAvatar keeps in its static boundingSpherePlayer table. Update drives everything in
 * a fixed order. It refreshes the pairwise pad gaps, then turns attack and block start flags into
 * ongoing states while turning toward or checking the nearest opponent. Next it scores
 * limb-on-body hits and detects pad overlaps against each avatar's pending translation. Finally it
 * pushes overlapping avatars apart and applies or withholds each avatar's movement inside the
 * arena bounds. Results are shared through the static CollisionArray and through flags written on
 * each avatar's AvatarPlayer and AvatarAnimator.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
#endregion

namespace AvatarKarateGame
{
    /// <summary>
    /// Keeps a reference to the caller's list, so later changes to that list are seen on the next
    /// Update. Every per-player array here uses the avatar's list position as its slot, both in
    /// CollisionArray and in BoundingSphereAvatar.boundingSpherePlayer.
    /// </summary>
    internal class AvatarCollision
    {
        /// <summary>
        /// Static, so all instances share one table. Rows are player slots and columns are
        /// BoneIndex flags. A null row marks an inactive slot, which the detection and movement
        /// loops skip.
        /// </summary>
        public static bool[][] CollisionArray; // For each collision with an index of the bodily part is there a Bool true => collision detected between player and opponent
        /// <summary>
        /// collisionMatrix[p, o] is true when p's pad sphere, shifted by p's pending translation,
        /// overlaps o's pad sphere. Only p is shifted, so the matrix need not be symmetric.
        /// </summary>
        private bool[,] collisionMatrix;
        /// <summary>
        /// distanceMatrix[p, o] is the gap between the two pad spheres and is negative on overlap.
        /// float.MaxValue marks pairs never measured, and the nearest-opponent searches never pick
        /// those.
        /// </summary>
        private float[,] distanceMatrix;
        private List<Avatar> avatarList;

        /// <summary>
        /// Scratch sphere that IsAvatarNearByCollision overwrites for each player; its value
        /// between calls is not read.
        /// </summary>
        private BoundingSphere boundingSphereAvatarNearByCollision;

        // Index of the bodily part in the hit region and hit points of a player
        private const int hitRegionLegs = 1;
        /// <summary>
        /// These are column indexes into the per-attacker rows of AvatarPlayer.HitRegion and
        /// HitPoints. Column 0 is never written by this class.
        /// </summary>
        private const int hitRegionStomach = 2;
        private const int hitRegionHead = 3;

        // -------------------------------------------------------
        // Collision
        //
        public AvatarCollision(ref List<Avatar> avatarList)
        {
            // Save reference to avatar list in this class
            this.avatarList = avatarList;

            // PlayerIndex.Four is 3, so there are four slots. Only the first avatarList.Count
            // slots get a flag row here; the rest stay null until AddAvatarCollision. Assigning
            // the static field replaces any table built by an earlier instance.
            CollisionArray = new bool[(int)PlayerIndex.Four + 1][];
            for (int avatarListIndex = 0; avatarListIndex < avatarList.Count; avatarListIndex++)
            {
                CollisionArray[avatarListIndex] = new bool[(int)BoneIndex.MaximumMinusOne];
            }

            // Collision Matrix of all collision avatars
            collisionMatrix = new bool[(int)PlayerIndex.Four + 1, (int)PlayerIndex.Four + 1];
            distanceMatrix = new float[(int)PlayerIndex.Four + 1, (int)PlayerIndex.Four + 1];
            // Every pair starts as not colliding and infinitely far apart. Until the first
            // distance pass, no avatar finds a nearest opponent.
            for (int avatarListIndex = 0; avatarListIndex < collisionMatrix.GetLength(0); avatarListIndex++)
            {
                for (int collisionIndex = 0; collisionIndex < collisionMatrix.GetLength(1); collisionIndex++)
                {
                    collisionMatrix[avatarListIndex, collisionIndex] = false;
                    distanceMatrix[avatarListIndex, collisionIndex] = float.MaxValue;
                }
            }
        }

        /// <summary>
        /// Gives the slot a fresh all-false flag row, replacing any old one, so the slot joins
        /// detection and movement on the next Update.
        /// </summary>
        public void AddAvatarCollision(PlayerIndex playerIndex)
        {
            CollisionArray[(int)playerIndex] = new bool[(int)BoneIndex.MaximumMinusOne];
        }

        /// <summary>
        /// Same as the PlayerIndex overload, but takes a plain slot number. A value outside 0 to 3
        /// throws IndexOutOfRangeException.
        /// </summary>
        public void AddAvatarCollision(int playerIndex)
        {
            CollisionArray[playerIndex] = new bool[(int)BoneIndex.MaximumMinusOne];
        }

        /// <summary>
        /// Nulling the row removes the slot from hit detection, near-by detection and movement. Its
        /// distanceMatrix and collisionMatrix entries are left unchanged.
        /// </summary>
        public void RemoveAvatarCollision(PlayerIndex playerIndex)
        {
            CollisionArray[(int)playerIndex] = null; // Remove uused collision array
        }

        // -------------------------------------------------------
        // Update
        //
        public void Update(GameTime gameTime)
        {
            // Must run first: the direction checks below read distanceMatrix, and
            // DistanceTwoCollidingAvatars later uses it as the push length.
            CalculateAllAvatarDistances(); // Calculate distances between (padCollision) of Players

            // Condition: 1.2.2
            //     Avatar (player or other) changes its PlayerState and IsAttackingStart = true OR IsBlockingStart = true
            //            it is not possible to change the direction anymore, process its forthcoming animation fluently
            for (int indexPlayer = 0; indexPlayer < avatarList.Count; indexPlayer++)
            {
                // Each start flag is consumed once: the avatar turns toward its nearest opponent
                // and the flag becomes the ongoing IsAttacking or IsBlocking state. This must
                // happen before the hit pass, which only counts opponents whose IsAttacking is
                // already true.
                if (avatarList[indexPlayer].AvatarPlayer.IsAttackingStart == true || avatarList[indexPlayer].AvatarPlayer.IsBlockingStart == true)
                {
                    // Change direction of movement towards to opponent
                    if (ChangeDirectionToOpponent(indexPlayer) == false)
                    {
                        // ChangeDirectionToOpponent fails only when the bodies overlap and the
                        // opponent is behind, so the block is refused in that case. On success,
                        // CanBlock is left as it was.
                        avatarList[indexPlayer].AvatarPlayer.CanBlock = false;
                    }

                    if (avatarList[indexPlayer].AvatarPlayer.IsAttackingStart == true)
                    {
                        avatarList[indexPlayer].AvatarPlayer.IsAttackingStart = false;
                        avatarList[indexPlayer].AvatarPlayer.IsAttacking = true;
                    }
                    if (avatarList[indexPlayer].AvatarPlayer.IsBlockingStart == true)
                    {
                        avatarList[indexPlayer].AvatarPlayer.IsBlockingStart = false;
                        avatarList[indexPlayer].AvatarPlayer.IsBlocking = true;
                    }
                }
                else if (avatarList[indexPlayer].AvatarPlayer.IsBlocking == true)
                {
                    // While a block lasts, CanBlock is recomputed every frame. Turning away from
                    // the nearest opponent therefore makes the block stop protecting.
                    if (CheckDirectionToOpponent(indexPlayer) == true)
                    {
                        avatarList[indexPlayer].AvatarPlayer.CanBlock = true;
                    }
                    else
                    {
                        avatarList[indexPlayer].AvatarPlayer.CanBlock = false;
                    }
                }
            }

            // Check if there are collisions between boneBuitling pieces of the 4 avatars ?
            IsAvatarBodilyPartsCollision();

            // Condition: 1.2.1.1 & 1.2.1.2
            //     Is there a collision ?
            if (IsAvatarNearByCollision() == true)
            {
                // Condition: 1.2.1.2
                //     Is there a collision between two avatars, but one of them was in an Attack motion but could not hit other ?
                for (int indexPlayer = 0; indexPlayer < avatarList.Count; indexPlayer++)
                {
                    // Push-apart runs only for avatars not in a live attack: idle, blocking,
                    // already hit or jumping avatars are moved out of overlap. An attacker that is
                    // neither hit nor jumping holds its ground.
                    if (avatarList[indexPlayer].AvatarPlayer.IsAttacking == false ||
                        avatarList[indexPlayer].AvatarPlayer.IsHitted == true    ||
                        avatarList[indexPlayer].AvatarPlayer.IsJumping == true)
                    {
                        for (int indexOpponent = 0; indexOpponent < avatarList.Count; indexOpponent++)
                        {
                            // Self pairs are skipped inside. Each overlapping opponent adds its
                            // own push, so two overlaps in one frame move the avatar twice.
                            DistanceTwoCollidingAvatars(indexPlayer, indexOpponent);
                        }
                    }
                }
            }

            //Condition: 1.2.1.3
            //     Move avatar to translation, if possible ?
            for (int indexPlayer = 0; indexPlayer < avatarList.Count; indexPlayer++)
            {
                // Reset every frame, so an avatar with a null row, or whose step Move refuses,
                // reads as idle.
                avatarList[indexPlayer].AvatarAnimator.IsMoving = false; // Is used to determine idle animation, means no movement !

                if (CollisionArray[indexPlayer] != null)
                {
                    // Only avatars with no pad overlap apply their animator translation, and Move
                    // can still refuse it at the arena edge.
                    if (CollisionArray[indexPlayer][(int)BoneIndex.Opponent] == false)
                    {
                        if (Move(avatarList[indexPlayer].AvatarAnimator.Translation, indexPlayer) == true)
                        {
                            avatarList[indexPlayer].AvatarAnimator.IsMoving = true;
                        }
                    }
                    else
                    {
                        // Overlapping avatars skip their translation here; any displacement they
                        // get this frame comes from the push step.
                        avatarList[indexPlayer].AvatarAnimator.IsMoving = true; // No movement but an animation for processing
                    }
                }
            }
        }

        /// <summary>
        /// Fills every ordered pair, self pairs included, for which both sphere rows exist; pairs
        /// involving a null row keep their previous value. A self entry comes out as minus twice
        /// the pad radius, which is why both nearest-opponent searches exclude self pairs: that
        /// entry would otherwise always win.
        /// </summary>
        public void CalculateAllAvatarDistances()
        {
            for (int indexPlayer = 0; indexPlayer < avatarList.Count; indexPlayer++)
            {
                for (int indexOpponent = 0; indexOpponent < avatarList.Count; indexOpponent++)
                {
                    if (BoundingSphereAvatar.boundingSpherePlayer[indexPlayer] != null &&
                        BoundingSphereAvatar.boundingSpherePlayer[indexOpponent] != null)
                    {
                        // The gap between the pads: radii 10 and 12 with centres 15 apart give
                        // -(22 - 15) = -7, an overlap; centres 30 apart give 8, so the nearest
                        // opponent has the smallest value.
                        distanceMatrix[indexPlayer, indexOpponent] = -(BoundingSphereAvatar.boundingSpherePlayer[indexOpponent][(int)ShortBoundingSphere.padCollision].Radius +
                                                                               BoundingSphereAvatar.boundingSpherePlayer[indexPlayer][(int)ShortBoundingSphere.padCollision].Radius -
                                                                              (BoundingSphereAvatar.boundingSpherePlayer[indexOpponent][(int)ShortBoundingSphere.padCollision].Center -
                                                                               BoundingSphereAvatar.boundingSpherePlayer[indexPlayer][(int)ShortBoundingSphere.padCollision].Center).Length());
                    }
                }
            }
        }

        /// <summary>
        /// Pushes player p straight away from opponent o by the size of their pad gap. It runs only
        /// when p's shifted pad overlaps o and o itself is flagged as overlapping someone. Example:
        /// centres along +X with a gap of -7 give translation (-7, 0, 0).
        /// </summary>
        public void DistanceTwoCollidingAvatars(int indexPlayer, int indexOpponent)
        {
            // Check for collision between PlayerOne and Two
            if (indexPlayer != indexOpponent)
            {
                if (collisionMatrix[indexPlayer, indexOpponent] == true)
                {
                    if (CollisionArray[indexOpponent][(int)BoneIndex.Opponent] == true)
                    {
                        Vector3 translation = Vector3.Normalize(BoundingSphereAvatar.boundingSpherePlayer[indexOpponent][(int)ShortBoundingSphere.padCollision].Center -
                                                                BoundingSphereAvatar.boundingSpherePlayer[indexPlayer][(int)ShortBoundingSphere.padCollision].Center);

                        translation.Y = 0f; // Y value not needed in 3D translation of avatar !

                        // Math.Abs makes the push point away from the opponent whatever the gap's
                        // sign. The direction was normalized before Y was zeroed, so a height
                        // difference between the centres shortens the horizontal push.
                        translation *= (-Math.Abs(distanceMatrix[indexPlayer, indexOpponent]) / 1f);

                        // The push is added to the animator translation before Move runs, and
                        // Move's result is not checked. The animator value therefore grows even
                        // when Move refuses at a border.
                        avatarList[indexPlayer].AvatarAnimator.Translation += translation;

                        Move(translation, indexPlayer);
                    }
                }
            }
        }

        // Use Bounding Sphere "padCollision" for collision detection
        public bool IsAvatarNearByCollision()
        {
            // Tests each active player's pad sphere, moved by its pending
            // AvatarAnimator.Translation, against each other player's unmoved pad sphere. Overlaps
            // are recorded in both CollisionArray's Opponent flag and collisionMatrix.
            bool CollisionFound = false;

            for (int indexPlayer = 0; indexPlayer < avatarList.Count; indexPlayer++)
            {
                if (CollisionArray[indexPlayer] != null &&
                    BoundingSphereAvatar.boundingSpherePlayer[indexPlayer] != null)
                {
                    // Cleared only for slots that have both a flag row and spheres; other slots
                    // keep last frame's flag.
                    CollisionArray[indexPlayer][(int)BoneIndex.Opponent] = false;

                    // Get Bounding Sphere of Player
                    boundingSphereAvatarNearByCollision.Center = BoundingSphereAvatar.boundingSpherePlayer[indexPlayer][(int)ShortBoundingSphere.padCollision].Center + avatarList[indexPlayer].AvatarAnimator.Translation;
                    boundingSphereAvatarNearByCollision.Radius = BoundingSphereAvatar.boundingSpherePlayer[indexPlayer][(int)ShortBoundingSphere.padCollision].Radius;

                    // Check against any other player
                    for (int indexOpponent = 0; indexOpponent < avatarList.Count; indexOpponent++)
                    {
                        if (indexPlayer != indexOpponent)
                        {
                            if (BoundingSphereAvatar.boundingSpherePlayer[indexOpponent] != null)
                            {
                                collisionMatrix[indexPlayer, indexOpponent] = false; // Reset to false

                                // BoundingSphere.Contains returns Contains rather than Intersects
                                // when the opponent sphere lies wholly inside the player's, so
                                // that case is not recorded here.
                                if (boundingSphereAvatarNearByCollision.Contains(BoundingSphereAvatar.boundingSpherePlayer[indexOpponent][(int)ShortBoundingSphere.padCollision]) == ContainmentType.Intersects)
                                {
                                    CollisionArray[indexPlayer][(int)BoneIndex.Opponent] = true; // Collision with opponent !
                                    CollisionFound = true;
                                    collisionMatrix[indexPlayer, indexOpponent] = true; // Save the collision in collision matrix for later processing !
                                }
                            }
                        }
                    }
                }
            }

            // True if any pair overlapped; Update uses it to decide whether to run the push step.
            return CollisionFound;
        }

        // Use the Bounding Spheres of Player and Opponent for collision detection
        public bool IsAvatarBodilyPartsCollision()
        {
            // Scores hits for each active, non-fainting player against each other opponent that is
            // attacking. The player's Head, Stomach and Legs spheres are each tested against the
            // opponent's two lower arms and two lower legs. The three regions are independent, so
            // one frame can mark and damage several of them. Damage is added again on every frame
            // the overlap lasts.
            bool isCollision = false;

            for (int indexPlayer = 0; indexPlayer < avatarList.Count; indexPlayer++)
            {
                // ==================================================================
                // Collision bodily parts: Player <=> Opponent
                //
                if (CollisionArray[indexPlayer] != null)
                {
                    CollisionArray[indexPlayer][(int)BoneIndex.Head] = false;
                    CollisionArray[indexPlayer][(int)BoneIndex.Stomach] = false;
                    CollisionArray[indexPlayer][(int)BoneIndex.Legs] = false;

                    for (int indexOpponent = 0; indexOpponent < avatarList.Count; indexOpponent++)
                    {
                        if (indexPlayer != indexOpponent &&
                            avatarList[indexPlayer] != null  && avatarList[indexOpponent] != null &&
                            BoundingSphereAvatar.boundingSpherePlayer[indexPlayer] != null && BoundingSphereAvatar.boundingSpherePlayer[indexOpponent] != null &&
                            !avatarList[indexPlayer].AvatarPlayer.IsFainting &&
                            avatarList[indexOpponent].AvatarPlayer.IsAttacking)
                        {
                            // Damage per region hit is the attacker's Strength plus
                            // StrengthPowerUp, narrowed to a byte. For example, 12 plus 5 adds 17.
                            byte strength = (byte)(avatarList[indexOpponent].AvatarPlayer.Strength + avatarList[indexOpponent].AvatarPlayer.StrengthPowerUp);

                            if (BoundingSphereAvatar.boundingSpherePlayer[indexPlayer][(int)BodilyBoundingSphere.Head].Contains(BoundingSphereAvatar.boundingSpherePlayer[indexOpponent][(int)BodilyBoundingSphere.LowerLegLeft])  == ContainmentType.Intersects ||
                                BoundingSphereAvatar.boundingSpherePlayer[indexPlayer][(int)BodilyBoundingSphere.Head].Contains(BoundingSphereAvatar.boundingSpherePlayer[indexOpponent][(int)BodilyBoundingSphere.LowerLegRight]) == ContainmentType.Intersects ||
                                BoundingSphereAvatar.boundingSpherePlayer[indexPlayer][(int)BodilyBoundingSphere.Head].Contains(BoundingSphereAvatar.boundingSpherePlayer[indexOpponent][(int)BodilyBoundingSphere.LowerArmLeft]) == ContainmentType.Intersects ||
                                BoundingSphereAvatar.boundingSpherePlayer[indexPlayer][(int)BodilyBoundingSphere.Head].Contains(BoundingSphereAvatar.boundingSpherePlayer[indexOpponent][(int)BodilyBoundingSphere.LowerArmRight]) == ContainmentType.Intersects)
                            {
                                // The flag is set whether or not the hit is blocked, so it marks
                                // contact, not damage.
                                CollisionArray[indexPlayer][(int)BoneIndex.Head] = true;

                                isCollision = true;
                                // A player whose CanBlock is true takes no damage and is marked
                                // HasBlocked instead.
                                if (avatarList[indexPlayer].AvatarPlayer.CanBlock == false)
                                {
                                    // Network-controlled avatars still get the contact and block
                                    // flags, but no HitRegion or HitPoints entries.
                                    if (avatarList[indexPlayer].networkPlayer == false) // We save data for local players only
                                    {
                                        // Indexed first by attacker slot, then by region, so
                                        // damage from each attacker is kept apart.
                                        avatarList[indexPlayer].AvatarPlayer.HitRegion[indexOpponent][hitRegionHead] = true; // Remember the bodily part that was hit !
                                        avatarList[indexPlayer].AvatarPlayer.HitPoints[indexOpponent][hitRegionHead] += strength; // Damage points: depending on power up !
                                    }
                                }
                                else
                                {
                                    avatarList[indexPlayer].AvatarPlayer.HasBlocked = true; //  Avatar has successfully blocked opponents attack !

                                }
                            }

                            if (BoundingSphereAvatar.boundingSpherePlayer[indexPlayer][(int)BodilyBoundingSphere.Stomach].Contains(BoundingSphereAvatar.boundingSpherePlayer[indexOpponent][(int)BodilyBoundingSphere.LowerLegLeft])  == ContainmentType.Intersects ||
                                BoundingSphereAvatar.boundingSpherePlayer[indexPlayer][(int)BodilyBoundingSphere.Stomach].Contains(BoundingSphereAvatar.boundingSpherePlayer[indexOpponent][(int)BodilyBoundingSphere.LowerLegRight]) == ContainmentType.Intersects ||
                                BoundingSphereAvatar.boundingSpherePlayer[indexPlayer][(int)BodilyBoundingSphere.Stomach].Contains(BoundingSphereAvatar.boundingSpherePlayer[indexOpponent][(int)BodilyBoundingSphere.LowerArmLeft]) == ContainmentType.Intersects ||
                                BoundingSphereAvatar.boundingSpherePlayer[indexPlayer][(int)BodilyBoundingSphere.Stomach].Contains(BoundingSphereAvatar.boundingSpherePlayer[indexOpponent][(int)BodilyBoundingSphere.LowerArmRight]) == ContainmentType.Intersects)
                            {
                                // Same rule as the head test, using the Stomach sphere and region
                                // column 2.
                                CollisionArray[indexPlayer][(int)BoneIndex.Stomach] = true;

                                isCollision = true;
                                if (avatarList[indexPlayer].AvatarPlayer.CanBlock == false)
                                {
                                    if (avatarList[indexPlayer].networkPlayer == false) // We save data for local players only
                                    {
                                        avatarList[indexPlayer].AvatarPlayer.HitRegion[indexOpponent][hitRegionStomach] = true; // Remember the bodily part that was hit !
                                        avatarList[indexPlayer].AvatarPlayer.HitPoints[indexOpponent][hitRegionStomach] += strength; // Damage points: depending on power up !
                                    }
                                }
                                else
                                {
                                    avatarList[indexPlayer].AvatarPlayer.HasBlocked = true; //  Avatar has successfully blocked opponents attack !
                                }
                            }

                            if (BoundingSphereAvatar.boundingSpherePlayer[indexPlayer][(int)BodilyBoundingSphere.Legs].Contains(BoundingSphereAvatar.boundingSpherePlayer[indexOpponent][(int)BodilyBoundingSphere.LowerLegLeft])  == ContainmentType.Intersects ||
                                BoundingSphereAvatar.boundingSpherePlayer[indexPlayer][(int)BodilyBoundingSphere.Legs].Contains(BoundingSphereAvatar.boundingSpherePlayer[indexOpponent][(int)BodilyBoundingSphere.LowerLegRight]) == ContainmentType.Intersects ||
                                BoundingSphereAvatar.boundingSpherePlayer[indexPlayer][(int)BodilyBoundingSphere.Legs].Contains(BoundingSphereAvatar.boundingSpherePlayer[indexOpponent][(int)BodilyBoundingSphere.LowerArmLeft]) == ContainmentType.Intersects ||
                                BoundingSphereAvatar.boundingSpherePlayer[indexPlayer][(int)BodilyBoundingSphere.Legs].Contains(BoundingSphereAvatar.boundingSpherePlayer[indexOpponent][(int)BodilyBoundingSphere.LowerArmRight]) == ContainmentType.Intersects)
                            {
                                // Same rule again, for the Legs sphere and region column 1.
                                CollisionArray[indexPlayer][(int)BoneIndex.Legs] = true;

                                isCollision = true;
                                if (avatarList[indexPlayer].AvatarPlayer.CanBlock == false)
                                {
                                    if (avatarList[indexPlayer].networkPlayer == false) // We save data for local players only
                                    {
                                        avatarList[indexPlayer].AvatarPlayer.HitRegion[indexOpponent][hitRegionLegs] = true; // Remember the bodily part that was hit !
                                        avatarList[indexPlayer].AvatarPlayer.HitPoints[indexOpponent][hitRegionLegs] += strength; // Damage points: depending on power up !
                                    }
                                }
                                else
                                {
                                    avatarList[indexPlayer].AvatarPlayer.HasBlocked = true; //  The player has blocked the attack of the opponent !
                                }
                            }
                        }
                    } // for index opponent
                }
            }

            // Update ignores this result; the per-region outcome lives in CollisionArray.
            return isCollision;
        }

        // Check if we can move the player to the new translation
        private bool Move(Vector3 translation, int indexPlayer)
        {
            // Checks the avatar's world position after the step against the arena rectangle, whose
            // Z bounds come from the corners' Y components. Crossing any bound sets the matching
            // border flag and rejects the whole step. Example: if LowerRightCorner.X were 500, X
            // 495 plus a step of +10 gives 505, so IsLeftBorderHit is set and nothing moves.
            bool success = true;

            Vector3 avatarTranslation = avatarList[indexPlayer].AvatarMovement.WorldNormalized.Translation + translation;

            if (avatarTranslation.X >= Settings.LowerRightCorner.X)
            {
                // This class only ever sets the border flags, never clears them.
                avatarList[indexPlayer].AvatarPlayer.IsLeftBorderHit = true;
                success = false;
            }

            if (avatarTranslation.X <= Settings.UpperLeftCorner.X)
            {
                avatarList[indexPlayer].AvatarPlayer.IsRightBorderHit = true;
                success = false;
            }

            if (avatarTranslation.Z >= Settings.LowerRightCorner.Y)
            {
                avatarList[indexPlayer].AvatarPlayer.IsUpperBorderHit = true;
                success = false;
            }

            if (avatarTranslation.Z <= Settings.UpperLeftCorner.Y)
            {
                avatarList[indexPlayer].AvatarPlayer.IsLowerBorderHit = true;
                success = false;
            }

            // The step is applied all or nothing, with no sliding along the edge.
            if (success == true)
            {
                // Ok to move
                avatarList[indexPlayer].AvatarMovement.WorldNormalized.Translation += translation;
            }

            return success;
        }

        // Is Player directed towards Opponent ?
        private bool CheckDirectionToOpponent(int indexPlayer)
        {
            // Finds the nearest other avatar by pad gap and reports whether it lies in front. The
            // test is a positive dot product between the player's Forward and the horizontal
            // vector between the two body-summation centres. With no measured opponent, the search
            // keeps the player's own index and the result is false.
            bool CheckOk = false;

            // Find Opponent to Player
            float minimalDistance = float.MaxValue;
            int  positionIndex = indexPlayer;

            for (int indexOpponent = 0; indexOpponent < avatarList.Count; indexOpponent++)
            {
                if (indexPlayer != indexOpponent)
                {
                    if (distanceMatrix[indexPlayer, indexOpponent] < minimalDistance)
                    {
                        minimalDistance = distanceMatrix[indexPlayer, indexOpponent];
                        positionIndex  = indexOpponent;
                    }
                }
            }

            if (indexPlayer != positionIndex)
            {
                Vector3 direction = BoundingSphereAvatar.boundingSpherePlayer[positionIndex][(int)ShortBoundingSphere.bodySummation].Center -
                                    BoundingSphereAvatar.boundingSpherePlayer[indexPlayer][(int)ShortBoundingSphere.bodySummation].Center;

                direction.Y = 0f; // Not needed for 3D rotation

                // Check if direction is aligned forward to opponent
                if (Vector3.Dot(direction, avatarList[indexPlayer].AvatarMovement.WorldNormalized.Forward) > 0f)
                {
                    CheckOk = true;
                }
            }

            return CheckOk;
        }

        // Change direction of Player to Opponent
        private bool ChangeDirectionToOpponent(int indexPlayer)
        {
            // Defaults to true, so a missing opponent, missing spheres or non-overlapping bodies
            // all count as success without turning.
            bool successfulRotatingToOpponent = true;

            // Find Opponent to Player
            float minimalDistance = float.MaxValue;
            int positionIndex = indexPlayer;

            for (int indexOpponent = 0; indexOpponent < avatarList.Count; indexOpponent++)
            {
                if (indexPlayer != indexOpponent)
                {
                    if (distanceMatrix[indexPlayer, indexOpponent] < minimalDistance)
                    {
                        minimalDistance = distanceMatrix[indexPlayer, indexOpponent];
                        positionIndex = indexOpponent;
                    }
                }
            }

            // Check if Body Sphere of Player intersects Body Sphere of Opponent
            if (indexPlayer != positionIndex &&
                BoundingSphereAvatar.boundingSpherePlayer[indexPlayer] != null &&
                BoundingSphereAvatar.boundingSpherePlayer[positionIndex] != null)
            {
                // The avatar turns only when the body-summation spheres overlap; opponents farther
                // away are ignored.
                if (BoundingSphereAvatar.boundingSpherePlayer[indexPlayer][(int)ShortBoundingSphere.bodySummation].Contains(BoundingSphereAvatar.boundingSpherePlayer[positionIndex][(int)ShortBoundingSphere.bodySummation]) == ContainmentType.Intersects)
                {
                    Vector3 direction = BoundingSphereAvatar.boundingSpherePlayer[positionIndex][(int)ShortBoundingSphere.bodySummation].Center -
                                        BoundingSphereAvatar.boundingSpherePlayer[indexPlayer][(int)ShortBoundingSphere.bodySummation].Center;

                    direction.Y = 0f; // Not needed for 3D rotation

                    // Check if direction is aligned forward to opponent
                    if (Vector3.Dot(direction, avatarList[indexPlayer].AvatarMovement.WorldNormalized.Forward) > 0f)
                    {
                        // When the opponent is already in front, Forward snaps to face it exactly.
                        // Adding 0.01 to every component before normalizing leaves a slight tilt,
                        // including a small Y part.
                        avatarList[indexPlayer].AvatarMovement.WorldNormalized.Forward = Vector3.Normalize(direction + Vector3.One * 0.01f);
                    }
                    else
                    {
                        // An opponent behind the player is not turned toward, and Update then
                        // clears CanBlock.
                        successfulRotatingToOpponent = false;
                    }
                }
            }

            return successfulRotatingToOpponent;
        }
    }
}
