using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace UtilityLib
{
    /// <summary>
    /// Game component that runs one timed vibration per pad through GamePad.SetVibration. The
    /// rumbles are static, so StartRumble works on the type and the one instance times them in
    /// Update.
    /// </summary>
    public class RumbleComponent : GameComponent
    {
        /// <summary>
        /// One pad's vibration: motor speeds, how long it runs, how long it has run.
        /// </summary>
        struct Rumble
        {
            public bool IsRunning;
            public float LeftMotor;
            public float RightMotor;
            public TimeSpan Duration;
            public TimeSpan Elapsed;
            public bool FadeOut;
        }

        #region Fields

        /// <summary>
        /// One rumble per pad, indexed by PlayerIndex.
        /// </summary>
        static Rumble[] rumbles = new Rumble[4];

        /// <summary>
        /// While false the motors are off and the rumbles wait; they go on when it is true again.
        /// </summary>
        public static bool IsActive = true;

        #endregion

        public RumbleComponent(Game game)
            : base(game)
        {
        }

        /// <summary>
        /// Starts a vibration on the pad, replacing the one it had. With fadeOut the motors ease
        /// down to zero over the duration; without it they keep their speed until it ends.
        /// </summary>
        public static void StartRumble(PlayerIndex playerIndex, float leftMotor, float rightMotor, int durationMilliseconds, bool fadeOut)
        {
            int i = (int)playerIndex;
            rumbles[i].IsRunning = true;
            rumbles[i].LeftMotor = leftMotor;
            rumbles[i].RightMotor = rightMotor;
            rumbles[i].Duration = TimeSpan.FromMilliseconds(durationMilliseconds);
            rumbles[i].Elapsed = TimeSpan.Zero;
            rumbles[i].FadeOut = fadeOut;
        }

        /// <summary>
        /// Stops every pad's motors and drops all rumbles.
        /// </summary>
        public static void DisposeAll()
        {
            for (int i = 0; i < rumbles.Length; i++)
            {
                if (rumbles[i].IsRunning)
                {
                    GamePad.SetVibration((PlayerIndex)i, 0, 0);
                }
                rumbles[i] = new Rumble();
            }
        }

        /// <summary>
        /// Advances each running rumble and sets its pad's motors; a rumble that has run its
        /// duration turns the motors off.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            for (int i = 0; i < rumbles.Length; i++)
            {
                if (!rumbles[i].IsRunning)
                {
                    continue;
                }

                if (!IsActive)
                {
                    GamePad.SetVibration((PlayerIndex)i, 0, 0);
                    continue;
                }

                rumbles[i].Elapsed += gameTime.ElapsedGameTime;

                if (rumbles[i].Elapsed >= rumbles[i].Duration)
                {
                    GamePad.SetVibration((PlayerIndex)i, 0, 0);
                    rumbles[i].IsRunning = false;
                }
                else
                {
                    // With fade out the speed falls linearly, so half way through a 0.8 rumble
                    // the motors run at 0.4.
                    float strength = 1f;
                    if (rumbles[i].FadeOut)
                    {
                        strength = 1f - (float)(rumbles[i].Elapsed.TotalMilliseconds / rumbles[i].Duration.TotalMilliseconds);
                    }
                    GamePad.SetVibration((PlayerIndex)i, rumbles[i].LeftMotor * strength, rumbles[i].RightMotor * strength);
                }
            }

            base.Update(gameTime);
        }
    }
}
