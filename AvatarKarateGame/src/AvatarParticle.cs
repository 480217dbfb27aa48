#region File Description
//-----------------------------------------------------------------------------
// Gameplay mechanics for Karate (Avatar) game using the new Avatar models for XNA.
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio; 
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using UtilityLib;
using Particle;
#endregion

namespace AvatarKarateGame
{
    /// <summary>
    /// Builds two particle effects for one player: a trail that follows the striking limb during an
    /// attack, and dust puffs under the lower foot while walking. The trail path reads the center
    /// of a limb's sphere from BoundingSphereAvatar.boundingSpherePlayer at playerIndex, records
    /// each new center on a Curve3D, and once the attack has run long enough emits particles along
    /// a time window of that curve. Each attack's trail depends on a call made while
    /// IsAttackingStart is set, which clears the curve and timers and returns without emitting.
    /// Both methods add particles with zero velocity to the caller's ParticleSystem.
    /// </summary>
    public class AvatarParticle
    {
        #region Field
        /// <summary>
        /// Limb center sampled on this call; it keeps its last value when the animation matches
        /// none of the listed attack types.
        /// </summary>
        private Vector3 currentBoundingBoxCenter = Vector3.Zero;

        /// <summary>
        /// Last center added to the curve, compared with the current one so an unmoved limb adds no
        /// duplicate point; zeroed at each attack start.
        /// </summary>
        private Vector3 previousBoundingBoxCenter = Vector3.Zero;

        /// <summary>
        /// Curve time up to which points have been recorded; each added point advances it by 20, so
        /// it equals 20 times the number of points since the reset.
        /// </summary>
        private float timeTailAddPoint;

        /// <summary>
        /// Curve time the trail has reached; it grows by 20 per call only while below
        /// timeTailAddPoint, so the trail never runs ahead of the recorded points.
        /// </summary>
        private float currentTimeTailAddParticle;

        /// <summary>
        /// Value of currentTimeTailAddParticle on the previous step, used as the left edge of the
        /// next emission window.
        /// </summary>
        private float previousTimeTailAddParticle;

        /// <summary>
        /// Path of the limb center during the current attack, in the same 20-units-per-point time
        /// scale.
        /// </summary>
        private Curve3D curve3DBoundingBoxCenter;

        private AvatarAnimator avatarAnimator;

        private AvatarPlayer avatarPlayer;

        private int playerIndex;

        /// <summary>
        /// Milliseconds since the last dust particle, summed on every CalculateDust call whatever
        /// the animation.
        /// </summary>
        private float timeDustAddParticle;

        /// <summary>
        /// Multiplier of 100 ms for the dust interval; it starts at 0, so the first walking call
        /// emits at once, then it is redrawn with Utility.Random.Next(2, 4).
        /// </summary>
        private float timeDustRandomValue;
        #endregion
        
        #region Methods
        /// <summary>
        /// Constructor.
        /// </summary>
        public AvatarParticle(ref AvatarPlayer avatarPlayer, ref AvatarAnimator avatarAnimator, int playerIndex)
        {
            this.playerIndex = playerIndex;
            // Keeps the animator and player objects so every call reads their current animation
            // and attack state.
            this.avatarAnimator = avatarAnimator;
            this.avatarPlayer = avatarPlayer;

            // Starts empty; it is emptied again at every attack start.
            curve3DBoundingBoxCenter = new Curve3D();
        }

        /// <summary>
        /// Calculates the tail particles for a player's punch and kick.
        /// </summary>
        public void CalculateParticleTray(ref ParticleSystem particleSystem, GameTime gameTime)
        {
            // Does nothing until this player's spheres exist, since both the limb centers and the
            // body center used below come from that array.
            if (BoundingSphereAvatar.boundingSpherePlayer[playerIndex] != null)
            {
                // The first attack frame only resets state and returns, so no point is sampled on
                // that call.
                if (avatarPlayer.IsAttackingStart)
                {
                    // Reset values for new attack
                    previousBoundingBoxCenter = Vector3.Zero;
                    curve3DBoundingBoxCenter.RemoveAllPoints();

                    timeTailAddPoint = 0;
                    currentTimeTailAddParticle = 0;
                    previousTimeTailAddParticle = 0;
                    return;
                }

                if (avatarPlayer.IsAttacking)
                {
                    // Samples a point only when the trail has caught up with the recorded points;
                    // right after a reset both are 0, so the first attacking call samples.
                    if (currentTimeTailAddParticle <= timeTailAddPoint)
                    {
                        // Right-side kicks, including both rotating kicks, follow the right lower
                        // leg.
                        if (avatarAnimator.CurrentAnimationType == AnimationType.KickRight ||
                            avatarAnimator.CurrentAnimationType == AnimationType.KickUpRight ||
                            avatarAnimator.CurrentAnimationType == AnimationType.KickDownRight ||
                            avatarAnimator.CurrentAnimationType == AnimationType.KickHalfRotate ||
                            avatarAnimator.CurrentAnimationType == AnimationType.KickFullRotate)
                        {
                            currentBoundingBoxCenter = BoundingSphereAvatar.boundingSpherePlayer[playerIndex][(int)BodilyBoundingSphere.LowerLegRight].Center;
                        }
                        else if (avatarAnimator.CurrentAnimationType == AnimationType.PunchRight)
                        {
                            currentBoundingBoxCenter = BoundingSphereAvatar.boundingSpherePlayer[playerIndex][(int)BodilyBoundingSphere.LowerArmRight].Center;
                        }
                        else if (avatarAnimator.CurrentAnimationType == AnimationType.KickLeft ||
                                avatarAnimator.CurrentAnimationType == AnimationType.KickUpLeft ||
                                avatarAnimator.CurrentAnimationType == AnimationType.KickDownLeft)
                        {
                            currentBoundingBoxCenter = BoundingSphereAvatar.boundingSpherePlayer[playerIndex][(int)BodilyBoundingSphere.LowerLegLeft].Center;
                        }
                        else if (avatarAnimator.CurrentAnimationType == AnimationType.PunchLeft ||
                                avatarAnimator.CurrentAnimationType == AnimationType.Slap)
                        {
                            // Left punch and slap both follow the left lower arm.
                            currentBoundingBoxCenter = BoundingSphereAvatar.boundingSpherePlayer[playerIndex][(int)BodilyBoundingSphere.LowerArmLeft].Center;
                        }

                        // Only a moved center becomes a point; while the limb is still,
                        // timeTailAddPoint stays put and the trail cannot pass it. The first
                        // sample after a reset always differs from the zeroed previous center
                        // unless the limb sits exactly at the origin.
                        if (currentBoundingBoxCenter != previousBoundingBoxCenter)
                        {
                            // Add new point to the curve
                            curve3DBoundingBoxCenter.AddPointAndSetTangent(currentBoundingBoxCenter);
                            // Each point spans 20 units of curve time, matching the 20-unit step
                            // of currentTimeTailAddParticle below.
                            timeTailAddPoint += 20;

                            // Update previous center (used to check so that no duplicates are added to the curve)
                            previousBoundingBoxCenter = currentBoundingBoxCenter;
                        }
                    }

                    // Advances the trail one step only while a point lies ahead; e.g. after the
                    // first point timeTailAddPoint is 20 and current is 0, so this runs and
                    // current becomes 20.
                    if (currentTimeTailAddParticle < timeTailAddPoint)
                    {
                        // Extrapolate new particles on the curve movement
                        float timeAnimation = 0;

                        // Trail time each attack type must exceed before particles appear; an
                        // unlisted animation keeps 0, so emission starts as soon as current passes
                        // 0.
                        switch (avatarAnimator.CurrentAnimationType)
                        {
                            case AnimationType.KickRight:
                                timeAnimation = 250f;
                                break;
                            case AnimationType.KickLeft:
                                timeAnimation = 250f;
                                break;
                            case AnimationType.KickUpLeft:
                                timeAnimation = 200f;
                                break;
                            case AnimationType.KickUpRight:
                                timeAnimation = 200f;
                                break;
                            case AnimationType.KickDownLeft:
                                timeAnimation = 200;
                                break;
                            case AnimationType.KickDownRight:
                                timeAnimation = 200;
                                break;
                            case AnimationType.KickHalfRotate:
                                timeAnimation = 100;
                                break;
                            case AnimationType.KickFullRotate:
                                timeAnimation = 100;
                                break;
                            case AnimationType.PunchRight:
                                timeAnimation = 150;
                                break;
                            case AnimationType.PunchLeft:
                                timeAnimation = 150;
                                break;
                            case AnimationType.Slap:
                                timeAnimation = 270;
                                break;
                        }

                        // Example: a right punch needs current above 150; current moves in steps
                        // of 20, so the first emitting call is at 160, after eight steps.
                        if (currentTimeTailAddParticle > timeAnimation)
                        {
                            // Fifty particles are spread across the window on each emitting call.
                            float noOfTails = 50.0f;
                            Vector3 point = Vector3.Zero;

                            // Distribute the extrapolated particles between the time "(left time) -->(right time)".
                            // The left and right time are points on the curve. The particles are distributed on
                            // the curve using a linear interpolation between the left full time and the right 
                            // full time. The behaviour is like a super pen stroke with a ballpoint pen. 
                            // "(previousTimeTailAddParticle - 40.0f)" means that there will be an overlap with existing 
                            // particles and that will remove dead (old) particles and create new ones with the right position.

                            for (int i = 0; i < noOfTails; i++)
                            {
                                // Blends from previous minus 40 at i = 0 toward current; i stops
                                // at 49, so the right end is not reached. With previous 160 and
                                // current 180, times run from 120 + i/50 × 60, i.e. 120 up to
                                // 178.8.
                                float timeCurve = (1.0f - i / noOfTails) * (previousTimeTailAddParticle - 40.0f) + i / noOfTails * currentTimeTailAddParticle;
                                
                                // Get a new position for the particle
                                point = curve3DBoundingBoxCenter.GetPointOnCurve(timeCurve);
                                
                                // Check height so that no particle is under the floor
                                if (point.Y > 10.0f)
                                {
                                    // Check distance and no particle should not be created if the distance is too long
                                    if ((BoundingSphereAvatar.boundingSpherePlayer[playerIndex][(int)ShortBoundingSphere.bodySummation].Center - point).LengthSquared() < 8000.0f)
                                    {
                                        // Each axis is jittered by a quarter of
                                        // Utility.Random.Next(-1, 2).
                                        particleSystem.AddParticle(point + new Vector3((float)Utility.Random.Next(-1, 2) / 4.0f, (float)Utility.Random.Next(-1, 2) / 4.0f,
                                                                (float)Utility.Random.Next(-1, 2) / 4.0f), Vector3.Zero);
                                    }                                                                      
                                }
                            }
                        }

                        // The next window starts where this one ended.
                        previousTimeTailAddParticle = currentTimeTailAddParticle;
                        // The trail moves forward whether or not particles were emitted, so the
                        // attack threshold is eventually passed.
                        currentTimeTailAddParticle += 20;
                    }
                }
            }
   
        }

        /// <summary>
        /// Calculate dust particles created by the player's movements.
        /// </summary>
        public void CalculateDust(ref ParticleSystem particleSystem, GameTime gameTime)
        {
            // Time accumulates even when not walking, so the first walking frame after a pause can
            // emit immediately.
            timeDustAddParticle += (float)gameTime.ElapsedGameTime.Milliseconds;
            Vector3 boundingBoxFootLeft = Vector3.Zero;
            Vector3 boundingBoxFootRight = Vector3.Zero;

            if (avatarAnimator.CurrentAnimationType == AnimationType.Walk)
            {
                // Interval is 100 ms times the random multiplier; with the initial multiplier of 0
                // the very first walking call emits.
                if (timeDustAddParticle > 100.0f * timeDustRandomValue)
                {
                    timeDustAddParticle = 0;
                    timeDustRandomValue = (float)Utility.Random.Next(2, 4); // Add more particles randomly (with this value)

                    // Swap feet (or the feet that is at the bottom)
                    boundingBoxFootLeft = BoundingSphereAvatar.boundingSpherePlayer[playerIndex][(int)BodilyBoundingSphere.LowerLegLeft].Center;
                    boundingBoxFootRight = BoundingSphereAvatar.boundingSpherePlayer[playerIndex][(int)BodilyBoundingSphere.LowerLegRight].Center;

                    // Dust comes from the lower of the two lower-leg centers; on equal heights the
                    // right leg is used.
                    if (boundingBoxFootLeft.Y < boundingBoxFootRight.Y)
                    {
                        // Spreads the puff by Utility.Random.Next(-5, 6) on X and Z while keeping
                        // the leg center's height.
                        particleSystem.AddParticle(boundingBoxFootLeft + new Vector3((float)Utility.Random.Next(-5, 6), 0.0f, (float)Utility.Random.Next(-5, 6)), Vector3.Zero);
                    }
                    else
                    {
                        particleSystem.AddParticle(boundingBoxFootRight + new Vector3((float)Utility.Random.Next(-5, 6), 0.0f, (float)Utility.Random.Next(-5, 6)), Vector3.Zero);
                    }
                }
            }
        }
        #endregion
    }
}
