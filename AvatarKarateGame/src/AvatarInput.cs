/*
 * Turns one player's gamepad into the fields the avatar's animator reads each frame. Update sets
 * movement from the left stick or D-pad, and trigger state from either trigger. It then collects
 * face and shoulder presses over a 50 ms window, so that B pressed together with A or Y becomes BA
 * or BY. UpdateButtonQueue passes the decided press to the animator. While an animation plays, it
 * holds the press in a one-slot queue instead. ResetInput clears both this class's state and the
 * animator fields it writes.
 */
#region Using Directives

using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using UtilityLib;

#endregion Using Directives

namespace AvatarKarateGame
{
    /// <summary>
    /// Reads the gamepad input of a player and passes it to the avatar's animator.
    /// </summary>
    public class AvatarInput
    {
        /// <summary>
        /// This default is replaced by the constructor's argument.
        /// </summary>
        private PlayerIndex playerIndex = PlayerIndex.One;

        private Avatar avatar;

        /// <summary>
        /// The press decided this frame. It is None on every frame on which the window has not yet
        /// closed.
        /// </summary>
        public  Button ButtonPressedCurrent = Button.None;
        /// <summary>
        /// A one-slot queue for a press made while an animation plays. A later press overwrites an
        /// earlier one.
        /// </summary>
        public  Button ButtonPressedNext = Button.None;

        /// <summary>
        /// The single button taken this frame, or None.
        /// </summary>
        private Button buttonPressedTemp = Button.None;
        /// <summary>
        /// The first and second different buttons seen within the current window. The second stays
        /// None when only one button was pressed.
        /// </summary>
        private Button buttonPressedFirst = Button.None;
        private Button buttonPressedSecond = Button.None;
        /// <summary>
        /// The time gathered since the first press of the window. It is compared with
        /// buttonPressedDuration.
        /// </summary>
        private TimeSpan buttonPressedTime = TimeSpan.Zero;
        private TimeSpan buttonPressedDuration = TimeSpan.FromMilliseconds(50);


        /// <summary>
        /// Update and ResetInput dereference avatar without a check, so it must not be null.
        /// </summary>
        public AvatarInput(Avatar avatar, PlayerIndex playerIndex)
        {
            this.avatar = avatar;
            this.playerIndex = playerIndex;
        }
        
        public void Update(GameTime gameTime)
        {

            // Movement is read only once the avatar has finished loading. The trigger and button
            // handling further down runs either way.
            if (avatar.IsLoadedCompletly)
            {

                // Read the current state of the GamePad and store it.
                if (Settings.WithAutomaticCameraControl || Settings.WithFixedCamera || (!Settings.WithAutomaticCameraControl && playerIndex != Settings.CaptureCameraPlayerIndex))
                {
                    // The stick counts as moved only past a length of 0.2. Any held D-pad
                    // direction counts as movement as well.
                    if (Utility.InputState.LeftThumbStick(playerIndex).Length() > 0.2f || Utility.InputState.IsButtonDown(Buttons.DPadDown , playerIndex) || Utility.InputState.IsButtonDown(Buttons.DPadUp, playerIndex) || Utility.InputState.IsButtonDown(Buttons.DPadLeft, playerIndex) || Utility.InputState.IsButtonDown(Buttons.DPadRight, playerIndex))
                    {
                        // When the stick is past the dead zone, it takes precedence over the
                        // D-pad.
                        if ( Utility.InputState.LeftThumbStick(playerIndex).Length() > 0.2f )
                        {
                            avatar.AvatarAnimator.LeftThumbstickMoved = true;
                            avatar.AvatarAnimator.LeftThumbStickLength = Utility.InputState.LeftThumbStick(playerIndex).Length();
                            avatar.AvatarAnimator.LeftThumbStickDirection = Utility.InputState.LeftThumbStick(playerIndex);
                        }
                        else
                        {
                            avatar.AvatarAnimator.LeftThumbstickMoved = true;
                            // The D-pad always reports length 1. Its direction is a sum of unit
                            // vectors: Up plus Right gives (1, 1), and Up plus Down cancels to (0,
                            // 0) while LeftThumbstickMoved stays true.
                            avatar.AvatarAnimator.LeftThumbStickLength = 1;

                            Vector2 direction = Vector2.Zero;

                            if (Utility.InputState.IsButtonDown(Buttons.DPadDown, playerIndex))
                                direction -= Vector2.UnitY;
                            if (Utility.InputState.IsButtonDown(Buttons.DPadUp, playerIndex))
                                direction += Vector2.UnitY;
                            if (Utility.InputState.IsButtonDown(Buttons.DPadLeft, playerIndex))
                                direction -= Vector2.UnitX;
                            if (Utility.InputState.IsButtonDown(Buttons.DPadRight, playerIndex))
                                direction += Vector2.UnitX;

                            avatar.AvatarAnimator.LeftThumbStickDirection = direction;
                        }
                    }
                    else
                    {
                        avatar.AvatarAnimator.LeftThumbstickMoved = false;
                        avatar.AvatarAnimator.LeftThumbStickLength = 0;
                        avatar.AvatarAnimator.LeftThumbStickDirection = Vector2.Zero;
                    }
                }
                else
                {
                    // Reached when the camera is neither automatic nor fixed and this pad is
                    // CaptureCameraPlayerIndex. Camera.Update then reads this pad's sticks, so the
                    // avatar stands still.
                    avatar.AvatarAnimator.LeftThumbstickMoved = false;
                    avatar.AvatarAnimator.LeftThumbStickLength = 0;
                    avatar.AvatarAnimator.LeftThumbStickDirection = Vector2.Zero;
                }
            }
            else
            {
                avatar.AvatarAnimator.LeftThumbstickMoved = false;
                avatar.AvatarAnimator.LeftThumbStickLength = 0;
                avatar.AvatarAnimator.LeftThumbStickDirection = Vector2.Zero;
            }



            // Either trigger past 0.2 counts as pressed.
            if (Utility.InputState.LeftTrigger(playerIndex) > 0.2f || Utility.InputState.RightTrigger(playerIndex) > 0.2f)
            {
                avatar.AvatarAnimator.TriggerPressed = true;
            }
            else
            {
                // TriggerReleased is set only on the frame the trigger goes from pressed to
                // released. Nothing in this class sets it back to false.
                if (avatar.AvatarAnimator.TriggerPressed)
                    avatar.AvatarAnimator.TriggerReleased = true;
                avatar.AvatarAnimator.TriggerPressed = false;
            }


            // Only one button is taken per frame, checked in the order A, B, X, Y, LeftShoulder,
            // RightShoulder.
            if (Utility.InputState.IsButtonPress(Buttons.A, playerIndex))
            {
                buttonPressedTemp = Button.A;
            }
            else if (Utility.InputState.IsButtonPress(Buttons.B, playerIndex))
            {
                buttonPressedTemp = Button.B;
            }
            else if (Utility.InputState.IsButtonPress(Buttons.X, playerIndex))
            {
                buttonPressedTemp = Button.X;
            }
            else if (Utility.InputState.IsButtonPress(Buttons.Y, playerIndex))
            {
                buttonPressedTemp = Button.Y;
            }
            else if (Utility.InputState.IsButtonPress(Buttons.LeftShoulder, playerIndex))
            {
                buttonPressedTemp = Button.LeftShoulder;
            }
            else if (Utility.InputState.IsButtonPress(Buttons.RightShoulder, playerIndex))
            {
                buttonPressedTemp = Button.RightShoulder;
            }
            else
            {
                buttonPressedTemp = Button.None;
            }

           // When a window opens, a second face button pressed on the same frame replaces temp so
           // that it can still pair. For example, A and B on one frame give first A and temp B,
           // which leads to BA. Shoulder buttons are not rechecked here.
           if (buttonPressedFirst == Button.None && buttonPressedTemp != Button.None)
               {
                   buttonPressedFirst = buttonPressedTemp;

                   if (Utility.InputState.IsButtonPress(Buttons.A, playerIndex) && buttonPressedFirst != Button.A)
                        {
                            buttonPressedTemp = Button.A;
                        }
                        else if (Utility.InputState.IsButtonPress(Buttons.B, playerIndex) && buttonPressedFirst != Button.B)
                        {
                            buttonPressedTemp = Button.B;
                        }
                        else if (Utility.InputState.IsButtonPress(Buttons.X, playerIndex) && buttonPressedFirst != Button.X)
                        {
                            buttonPressedTemp = Button.X;
                        }
                        else if (Utility.InputState.IsButtonPress(Buttons.Y, playerIndex) && buttonPressedFirst != Button.Y)
                        {
                            buttonPressedTemp = Button.Y;
                        }
                }

           // The second button must differ from the first. Repeats of the first button are
           // ignored, and so is any third button once second is set.
           if (buttonPressedSecond == Button.None && buttonPressedTemp != Button.None && buttonPressedFirst != buttonPressedTemp)
            {
                buttonPressedSecond = buttonPressedTemp;
            }

           // The timer runs only while a first press is waiting. It includes the frame of the
           // press itself.
           if (buttonPressedFirst != Button.None)
           {
               buttonPressedTime += gameTime.ElapsedGameTime;
               // A press is decided only after the window passes. Pairs other than BA or BY act
               // as the first button alone. The next press gets a whole window of its own.
               if (buttonPressedTime > buttonPressedDuration)
               {
                   // With 16 ms frames the timer reads 16, 32, 48, then 64. The press is therefore
                   // decided on the fourth frame, counting the frame of the press.
                   buttonPressedTime = TimeSpan.Zero;
                   if (buttonPressedSecond == Button.None)
                   {
                       ButtonPressedCurrent = buttonPressedFirst;
                   }
                   else if (buttonPressedFirst == Button.A && buttonPressedSecond == Button.B || buttonPressedFirst == Button.B && buttonPressedSecond == Button.A)
                   {
                       ButtonPressedCurrent = Button.BA;
                   }
                   else if (buttonPressedFirst == Button.Y && buttonPressedSecond == Button.B || buttonPressedFirst == Button.B && buttonPressedSecond == Button.Y)
                   {
                       ButtonPressedCurrent = Button.BY;
                   }
                   else
                   {
                       // Any other pair keeps only the first button; for example, A then X gives
                       // A.
                       ButtonPressedCurrent = buttonPressedFirst;
                   }
                   buttonPressedSecond = Button.None;
                   buttonPressedFirst = Button.None;
               }
               else
                ButtonPressedCurrent = Button.None;
           }
           else
               ButtonPressedCurrent = Button.None;

            // This must run after the decision above, so that a press decided this frame can be
            // delivered or queued.
            UpdateButtonQueue();
        }

        /// <summary>
        /// stores a button input while an animation is playing, so that it
        /// is triggered after the animation is done.
        /// </summary>
        public void UpdateButtonQueue()
        {
            // Presses are delivered when no animation plays, or when the Combined animation plays.
            if (!avatar.AvatarAnimator.isAnimationPlaying || avatar.AvatarAnimator.CurrentAnimationType == AnimationType.Combined)
            {
                // A queued press is used only on a frame with no new press. If both exist, the new
                // press is delivered and the queued one waits for a later frame.
                if (ButtonPressedCurrent == Button.None && ButtonPressedNext != Button.None)
                {
                    ButtonPressedCurrent = ButtonPressedNext;
                    ButtonPressedNext = Button.None;
                }
                // The animator is written on every free frame, so it receives None when nothing
                // was decided.
                avatar.AvatarAnimator.ButtonPressed = ButtonPressedCurrent;
            }
            else
            {
                // During an animation the animator's ButtonPressed is left as it was, and the
                // newest press goes into the queue.
                if (ButtonPressedCurrent != Button.None)
                    ButtonPressedNext = ButtonPressedCurrent;
            }

            if (avatar.AvatarPlayer.IsFainting)
            {
                // A fainting avatar loses its queued press. A press delivered this frame above is
                // not taken back.
                ButtonPressedNext = Button.None;
            }
        }

        /// <summary>
        /// resets the input
        /// </summary>
        public void ResetInput()
        {
            ButtonPressedCurrent = Button.None;
            ButtonPressedNext = Button.None;

            // internal
            buttonPressedTemp = Button.None;
            buttonPressedFirst = Button.None;
            buttonPressedSecond = Button.None;
            buttonPressedTime = TimeSpan.Zero;
            // Restores the 50 ms window, the same value as the field initializer.
            buttonPressedDuration = TimeSpan.FromMilliseconds(50);


            avatar.AvatarAnimator.LeftThumbstickMoved = false;
            avatar.AvatarAnimator.LeftThumbStickLength = 0;
            avatar.AvatarAnimator.LeftThumbStickDirection = Vector2.Zero;

            avatar.AvatarAnimator.TriggerPressed = false;
            // Setting TriggerReleased to true lets the animator see a release after a reset, even
            // if no trigger was held.
            avatar.AvatarAnimator.TriggerReleased = true;

            avatar.AvatarAnimator.ButtonPressed = Button.None;

            avatar.AvatarAnimator.Translation = Vector3.Zero;

            avatar.AvatarAnimator.IsMoving = false;
        }
    }
}
