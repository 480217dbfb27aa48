#region File Description
//-----------------------------------------------------------------------------
// Gameplay mechanics for Karate (Avatar) game using the new Avatar models for XNA.
//-----------------------------------------------------------------------------
#endregion
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
#endregion
namespace AvatarKarateGame
{
    /// <summary>
    /// Picks a facial expression from the player's state and holds timed ones for a fixed duration.
    /// </summary>
    public sealed class AvatarExpressions
    {
        private Avatar avatar;

        private bool useTimer;

        private int timer;

        private int duration;

        public AvatarExpressions(Avatar avatar)
        {
            this.avatar = avatar;
        }

        public void Update(GameTime gameTime)
        {
            // Priority is fainting, then hit, then attacking. While a timed expression is held, no
            // new state is checked, so a hit during the 200 ms attack face waits until it expires.
            if (!useTimer)
            {
                if (avatar.AvatarPlayer.IsFaintingStart || avatar.AvatarPlayer.IsFainting)
                {
                    // Player is fainting: start timer and set expression do unconsciousness
                    avatar.CustomExpression = Settings.customExpressionIsFainting;
                    useTimer = true;
                    duration = 400;
                    return;
                }

                if (avatar.AvatarPlayer.IsHitted)
                {
                    // Player is hit: start timer and set expression do pain
                    avatar.CustomExpression = Settings.customExpressionIsHitted;
                    useTimer = true;
                    duration = 400;
                    return;
                }

                if (avatar.AvatarPlayer.IsAttacking)
                {
                    // Player is attacking: start timer and set expression do attacking
                    avatar.CustomExpression = Settings.customExpressionHasAttacked;
                    useTimer = true;
                    duration = 200;
                    return;
                }

                // While walking, the current expression is left as it is.
                if (avatar.AvatarAnimator.CurrentAnimationType != AnimationType.Walk)
                {
                    // Player is not walking: set expression to neutral
                    avatar.CustomExpression = Settings.customExpressionNeutral;
                    return;
                }
            }
            else
            {
                timer += gameTime.ElapsedGameTime.Milliseconds;

                // Expires on the first frame past the duration. At 16 ms frames, 400 ms ends on
                // frame 26 (416 ms). Leftover time is discarded, not carried over.
                if (timer > duration)
                {
                    useTimer = false;
                    timer = 0;
                }
            }
        }
    }
}
