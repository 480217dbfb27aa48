using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace AvatarKarateMenu
{
    /// <summary>
    /// Popup screen that asks for a profile sign-in and raises an event
    /// once a profile has signed in for the controlling player.
    /// </summary>
    class ProfileSignInScreen : GameScreen
    {
        #region Variables and events
        // True, if the guide has been shown
        private bool haveShownGuide;

        public event EventHandler<EventArgs> ProfileSignedIn;
        #endregion

        #region Constructor
        /// <summary>
        /// A popup screen: it asks for a sign-in and closes either after success or after a second
        /// chance is declined.
        /// </summary>
        public ProfileSignInScreen()
        {
            IsPopup = true;
        }
        #endregion

        #region Update 
        /// <summary>
        /// The update method that checks whether the game screens are active and updates them accordingly.
        /// </summary>
        /// <param name="gameTime"></param>
        /// <param name="otherScreenHasFocus"></param>
        /// <param name="coveredByOtherScreen"></param>
        public override void Update(GameTime gameTime,
                                bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Always call the base update so that the animation can continue.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // If a valid profile has signed in then fire event and exit this screen
            if (ValidProfileSignedIn())
            {
                // The event is raised before the screen exits. The null check covers the case
                // where there are no subscribers.
                if (ProfileSignedIn != null)
                    ProfileSignedIn(this, EventArgs.Empty);
                ExitScreen();
            }
            else
            {
                // This runs only while this screen has focus and the guide is closed. The first
                // time, the sign-in dialog is shown. The next time the guide is closed without a
                // sign-in, the screen exits without raising ProfileSignedIn.
                if (IsActive && !Guide.IsVisible)
                {
                    // some players may have cancelled the last message box
                    // the first time we see it, try the message box again;
                    // otherwise allow them to continue playing without signing
                    // in on the machine
                    if (!haveShownGuide)
                    {
                        UtilityLib.XboxManger.ShowSignInDialog(1, false);
                        haveShownGuide = true;
                    }
                    else
                        ExitScreen();
                }
            }
        }
        #endregion

        #region Methods
        private bool ValidProfileSignedIn()
        {
            // Only the controlling player's slot counts, so a sign-in on another controller does
            // not satisfy this check. The indexer gives null for an empty slot.
            SignedInGamer gamer = Gamer.SignedInGamers[(PlayerIndex)ControllingPlayer];
            if (gamer == null)
                return false;

            return true;
        }
        #endregion
    }
}
