/*
 * Tracks an avatar's placement as an audio emitter and plays the sound cues that match its current
 * animation. Each Update copies forward and position from the world matrix, with X negated, and
 * derives velocity as the change since the previous call. It then picks cues from the animation
 * type and the avatar's start and hit flags. One-shot cues go through
 * SoundSystem.Play2DCueAndForget; only the footsteps cue is kept, so that its playing state can be
 * checked.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using UtilityLib;

namespace AvatarKarateGame
{
    public class AvatarSound : IAudioEmitter
    {
        TimeSpan timer = TimeSpan.Zero;
        Vector3 forward = Vector3.Zero;
        Vector3 velocity = Vector3.Zero;
        Vector3 position = Vector3.Zero;
        Vector3 upVector = Vector3.Up;
        /// <summary>
        /// Position from the previous Update; it starts at zero, so the first velocity equals the
        /// first position.
        /// </summary>
        Vector3 previousPosition = Vector3.Zero;
        /// <summary>
        /// Null until the first Walk update.
        /// </summary>
        Cue footsteps;
        
        public Vector3 Position { get { return position; } set { position = value; } }
        public Vector3 Forward { get { return forward; } set { forward = value; } }
        public Vector3 UpVector { get { return upVector; } set { upVector = value; } }
        public Vector3 Velocity { get { return velocity; } set { velocity = value; } }

        public void Update(GameTime gameTime, ref AvatarPlayer avatarPlayer, PlayerIndex playerIndex, Matrix world, AnimationType animationType)
        {
            forward = world.Forward;
            position = world.Translation;
            // X is flipped before it is stored, so Position and Velocity both carry the negated X.
            position.X = -position.X;
            // This is displacement per Update call, not per second: moving from (0, 0, 5) to (0,
            // 0, 6) gives (0, 0, 1) whatever the frame time.
            velocity = position - previousPosition;
            previousPosition = position;
            playAnimationTypeSound(animationType, ref avatarPlayer, playerIndex);
        }

        /// <summary>
        /// Animation types not listed in the switch play nothing.
        /// </summary>
        private void playAnimationTypeSound(AnimationType animationType, ref AvatarPlayer avatarPlayer, PlayerIndex playerIndex)
        {
            switch (animationType)
            {
                case AnimationType.Walk:
                    {
                        // Walk has no start flag, so a new footsteps cue is started only once the
                        // previous one has ended, while the walk animation stays active.
                        if (footsteps == null || !footsteps.IsPlaying)
                            footsteps = SoundSystem.Play2DCue("sfx_footsteps_soft");
                        break;
                    }
                case AnimationType.StrafeLeft:
                    {
                        // Clearing the flag through the ref parameter makes the sidestep sound
                        // play once per sidestep start.
                        if (avatarPlayer.IsSidestepStart)
                        {
                            SoundSystem.Play2DCueAndForget("sfx_sidestep");
                            avatarPlayer.IsSidestepStart = false;
                        }
                        break;
                    }
                case AnimationType.StrafeRight:
                    {
                        if (avatarPlayer.IsSidestepStart)
                        {
                            SoundSystem.Play2DCueAndForget("sfx_sidestep");
                            avatarPlayer.IsSidestepStart = false;
                        }
                        break;
                    }
                case AnimationType.KickRight:
                case AnimationType.KickLeft:
                case AnimationType.KickUpLeft:
                case AnimationType.KickUpRight:
                case AnimationType.KickDownLeft:
                case AnimationType.KickDownRight:
                case AnimationType.KickHalfRotate:
                case AnimationType.KickFullRotate:
                    {
                        // A hit cue and a miss cue can both play in one call if both flags are
                        // set; neither flag is cleared here, so each cue repeats on every Update
                        // while its flag stays set.
                        if (avatarPlayer.HasAttacked)
                            SoundSystem.Play2DCueAndForget("sfx_kick_hit");
                        if (avatarPlayer.IsAttackingStart)
                            SoundSystem.Play2DCueAndForget("sfx_kick_miss");
                        break;
                    }
                case AnimationType.PunchRight:
                case AnimationType.PunchLeft:
                case AnimationType.Slap:
                    {
                        if (avatarPlayer.HasAttacked)
                            SoundSystem.Play2DCueAndForget("sfx_punch_hit");
                        if (avatarPlayer.IsAttackingStart)
                            SoundSystem.Play2DCueAndForget("sfx_punch_miss");
                        break;
                    }
                case AnimationType.Block:
                    {
                        // Same rule as attacks: HasBlocked and IsBlockingStart are not cleared
                        // here.
                        if (avatarPlayer.HasBlocked)
                            SoundSystem.Play2DCueAndForget("sfx_block_hit");
                        if (avatarPlayer.IsBlockingStart)
                            SoundSystem.Play2DCueAndForget("sfx_block_miss");
                        break;
                    }
                case AnimationType.Jump:
                    {
                        // Cleared after playing, so the jump sound fires once per jump start;
                        // Faint below works the same way.
                        if (avatarPlayer.IsJumpingStart)
                        {
                            SoundSystem.Play2DCueAndForget("sfx_jump");
                            avatarPlayer.IsJumpingStart = false;
                        }
                        break;
                    }
                case AnimationType.Faint:
                    {
                        if (avatarPlayer.IsFaintingStart)
                        {
                            SoundSystem.Play2DCueAndForget("sfx_avatar_drop");
                            avatarPlayer.IsFaintingStart = false;
                        }
                        break;
                    }
            }
        }
    }
}
