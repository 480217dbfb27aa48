#region Using Statements
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using UtilityLib;
#endregion


namespace AvatarKarateMenu {
    /// <summary>
    /// A screen is a single layer that has update and draw logic, and which
    /// can be combined with other layers to build up a complex menu system.
    /// For instance the main menu, the options menu, the "are you sure you
    /// want to quit" message box, and the main game itself are all implemented
    /// as screens.
    /// </summary>
    public abstract class GameScreen : ObserverSubject {
        /// <summary>
        /// This title is static, so setting it from one screen changes it for every screen.
        /// </summary>
        public static string MenuTitle {
            get;
            set;
        }

        // whether the screen is removed from the screen manager once it has transitioned off
        private bool removeScreen = true;
        // flag which indicates that the screen can be removed
        bool isScreenRemoved;
        /// <summary>
        /// This becomes true only when an exit finishes while removeScreen is false. The screen
        /// then stays in the manager, flagged instead of removed.
        /// </summary>
        public bool ScreenRemoved {
            get {
                return isScreenRemoved;
            }
            protected set {
                isScreenRemoved = value;
            }
        }

        /// <summary>
        /// Indicates whether this screen is a popup shown on top of other screens
        /// </summary>
        public bool IsPopup {
            get {
                return isPopup;
            }
            protected set {
                isPopup = value;
            }
        }
        bool isPopup = false;

        /// <summary>
        /// A zero duration makes the transition finish within a single update.
        /// </summary>
        TimeSpan transitionOnTime = TimeSpan.Zero;
        /// <summary>
        /// Gets the amount of time it will take for this screen
        /// to transition on onto the main game screen.
        /// </summary>
        public TimeSpan TransitionOnTime {
            get {
                return transitionOnTime;
            }
            protected set {
                transitionOnTime = value;
            }
        }

        TimeSpan transitionOffTime = TimeSpan.Zero;
        /// <summary>
        /// Gets the amount of time it will take for the screen
        /// to transition off to another screen.
        /// </summary>
        public TimeSpan TransitionOffTime {
            get {
                return transitionOffTime;
            }
            protected set {
                transitionOffTime = value;
            }
        }

        /// <summary>
        /// The position starts at 1, fully off, so every new screen fades in from transparent.
        /// </summary>
        float transitionPosition = 1;
        /// <summary>
        /// Gets the current position of the screen transition, ranging
        /// from zero (fully active, no transition) to one (transitioned
        /// fully off to nothing).
        /// </summary>
        public float TransitionPosition {
            get {
                return transitionPosition;
            }
            protected set {
                transitionPosition = value;
            }
        }

        /// <summary>
        /// Gets the current alpha of the screen transition, ranging
        /// from 0xff (no transition) to 0 (transition fully off).
        /// </summary>
        public byte TransitionAlpha {
            get {
                // The cast truncates the value. A position of 0.25 gives 255 - 63.75 = 191.25,
                // which becomes 191, while 0 gives 255 and 1 gives 0.
                return (byte)(0xff - TransitionPosition * 0xff);
            }
        }

        /// <summary>
        /// Gets the current screen transition state, which indicates the
        /// visibility status of the current screen and determines the last
        /// step the screen took
        /// </summary>
        public ScreenState ScreenState {
            get {
                return screenState;
            }
            protected set {
                screenState = value;
            }
        }
        ScreenState screenState = ScreenState.TransitionOn;

        /// <summary>
        /// Whether the screen is exiting. When set, the screen transitions off
        /// and is removed afterwards.
        /// </summary>
        public bool IsExiting {
            get {
                return isExiting;
            }
            protected internal set {
                isExiting = value;
            }
        }
        bool isExiting;

        /// <summary>
        /// Whether or not this screen is active and can respond to user input.
        /// </summary>
        public bool IsActive {
            get {
                // Input is accepted while the screen is still fading in, but not while it fades
                // off or is hidden.
                return !otherScreenHasFocus &&
                       (screenState == ScreenState.TransitionOn ||
                        screenState == ScreenState.Active);
            }
        }
        bool otherScreenHasFocus;

        /// <summary>
        /// Gets the manager that this screen belongs to.
        /// </summary>
        public ScreenManager ScreenManager {
            get {
                return screenManager;
            }
            internal set {
                screenManager = value;
            }
        }
        ScreenManager screenManager;

        /// <summary>
        /// Gets the index of the player who is currently controlling this screen,
        /// or null if it is accepting input from any player.
        /// Setting a value also stores it as the controlling player of the game.
        /// </summary>
        public PlayerIndex? ControllingPlayer {
            get {
                return controllingPlayer;
            }
            internal set {
                controllingPlayer = value;
                // A null value leaves the game-wide controlling player unchanged. A non-null value
                // goes to GlobalSettings first and is then copied into the game settings.
                if (value.HasValue) {
                    GlobalSettings.controllingPlayerIndex = value.Value;
                    AvatarKarateGame.Settings.controllingPlayerIndex = GlobalSettings.controllingPlayerIndex;
                }
            }
        }
        PlayerIndex? controllingPlayer;

        /// <summary>
        /// Load graphics content for the screen.
        /// </summary>
        public virtual void LoadContent() {
        }

        /// <summary>
        /// Unload content for the screen.
        /// </summary>
        public virtual void UnloadContent() {
        }

        /// <summary>
        /// Allows the screen to run logic, such as updating the transition position.
        /// Unlike HandleInput, this method is called regardless of whether the screen
        /// is active, hidden, or in the middle of a transition.
        /// </summary>
        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen) {
            // The focus flag is stored before the state changes, so IsActive reflects this frame.
            this.otherScreenHasFocus = otherScreenHasFocus;

            if (isExiting) {
                // the screen is going away, so it should transition off
                screenState = ScreenState.TransitionOff;

                // While exiting, the screen only ever fades towards 1, even if it is also covered.
                if (!UpdateTransition(gameTime, transitionOffTime, 1)) {
                    // the transition has finished
                    // A screen flagged on an earlier frame stays until ExitScreen asks again.
                    if (removeScreen && !isScreenRemoved) {
                        // The return is needed because the screen has left the manager and nothing
                        // after this may touch it.
                        ScreenManager.RemoveScreen(this);
                        return;
                    }
                    isScreenRemoved = true;
                    // The flag is reset so that a later plain ExitScreen() removes the screen
                    // again.
                    removeScreen = true;
                }
            } else if (coveredByOtherScreen) {
                // another screen is covering this one, so it should transition off
                if (UpdateTransition(gameTime, transitionOffTime, 1)) {
                    // A covered screen fades out but stays in the manager, and it ends up Hidden
                    // rather than removed.
                    screenState = ScreenState.TransitionOff;
                } else {
                    screenState = ScreenState.Hidden;
                }
            } else {
                // the screen should transition on and become active
                if (UpdateTransition(gameTime, transitionOnTime, -1)) {
                    screenState = ScreenState.TransitionOn;
                } else {
                    screenState = ScreenState.Active;
                }
            }
        }

        /// <summary>
        /// Helper for updating the screen transition position.
        /// Returns true while the transition is still running.
        /// </summary>
        private bool UpdateTransition(GameTime gameTime, TimeSpan time, int direction) {
            float transitionDelta;

            if (time == TimeSpan.Zero) {
                transitionDelta = 1;
            } else {
                // For example, a 16.67 ms frame against a 500 ms transition gives a delta of about
                // 0.033, so the fade takes roughly 30 frames.
                transitionDelta = (float)(gameTime.ElapsedGameTime.TotalMilliseconds / time.TotalMilliseconds);
            }

            transitionPosition += transitionDelta * direction;

            // reached the end of the transition?
            if ((direction < 0 && transitionPosition <= 0) || (direction > 0 && transitionPosition >= 1)) {
                // The last step can overshoot; for example 0.98 + 0.033 = 1.013 is clamped to 1.
                // Clamping keeps the position in 0 to 1 and TransitionAlpha inside the byte range.
                transitionPosition = MathHelper.Clamp(transitionPosition, 0, 1);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Allows the screen to handle user input. This is only called when
        /// the screen is active.
        /// </summary>
        public virtual void HandleInput(InputState input) {
        }

        /// <summary>
        /// This is called when the screen should draw itself.
        /// </summary>
        public virtual void Draw(GameTime gameTime) {
        }

        /// <summary>
        /// Tells the screen to go away. The screen transitions off first
        /// when it has a transition off time.
        /// </summary>
        public void ExitScreen() {
            // A screen that is only to be flagged goes through Update, which flags it on the
            // next frame; one already flagged has finished its transition.
            if ((TransitionOffTime == TimeSpan.Zero || isScreenRemoved) && removeScreen) {
                // no transition time, so remove the screen immediately
                ScreenManager.RemoveScreen(this);
                return;
            }
            isExiting = true;
        }

        /// <summary>
        /// Tells the screen to go away, choosing whether it is removed from
        /// the screen manager or only flagged as removed.
        /// </summary>
        public void ExitScreen(bool removeScreen) {
            // The flag is stored before the exit starts, so Update reads it when the off
            // transition ends.
            this.removeScreen = removeScreen;
            ExitScreen();
        }
    }
}
