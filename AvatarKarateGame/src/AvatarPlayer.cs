using Microsoft.Xna.Framework;
using System;


namespace AvatarKarateGame
{
    /// <summary>
    /// Class to represent the player information of avatar karate.
    /// Stores stuff such as HitPoints, Strength, Speed, etc...
    /// </summary>
    public sealed class AvatarPlayer
    {
        private static int MaxAvatarAmount = 4; //maximum amount of avatars in the game
        private Avatar avatar; //reference to the avatar
        public static bool playReloadAnimation = false; //common bool for all avatars in the game
        public static bool storeAvatarInformation = false; //common bool for all avatars in the game
        public int StrengthPowerUp; //field used for temporarily increasing the strength
        public int HitPointsMax; //the maximum number of HitPoints for an avatar
        public byte[] Downs; //keeps track of the amount of downs this player has received
        public byte KnockoutPoints; //number of knockouts for this avatar
        public int FinalPlacing; //placing at the end of the match
        public int DownsTotal; //total amount of downs the avatar has gotten    
        public short[][] HitPoints; //hitpoints per aggressor... [agressor][total/head/body/legs]
        public bool[][] HitRegion; //hit region of whether the avatar has been hit in certain areas
        public bool IsHittedHead; //whether the avatar has been hit in the head
        public bool IsHittedBody; //whether the avatar has been hit in the body
        public bool IsHittedLegs; //whether the avatar has been hit in the legs
        public int HitPointsTotal; //total hitpoints from all aggressors
        public int HitPointsDelay; //delay time when taking HitPoints
        public TimeSpan FaintTimer = TimeSpan.Zero; //timer for when doing the fainting animation
        public bool IsFaintingStart; //whether the fainting has started
        public bool IsFaintingEnd; //whether the fainting has ended
        public bool IsFainting; //whether the avatar is fainting
        public bool IsAttackingStart; //whether the avatar is attacking
        public bool IsAttacking; //whether the avatar is attacking
        public bool HasAttacked; //whether the avatar has attacked
        public bool IsBlockingStart; //whether the avatar is blocking
        public bool IsBlocking; //whether the avatar is blocking
        public bool CanBlock; //whether the avatar is able to block
        public bool HasBlocked; //whether the avatar has blocked
        public bool IsHitted; //whether the avatar has been hit during a attackmove
        public int HitCombo; //hitcombo during an attack
        public bool IsJumpingStart; //whether the avatar should start jumping
        public bool IsJumping; //whether the avatar is jumping
        public bool IsSidestepStart; //whether the avatar should start sidestepping
        public bool IsSidestep; //whether the avatar is sidestepping
        public bool IsLeftBorderHit; //whether the avatar hits the left border
        public bool IsRightBorderHit; //whether the avatar hits the right border
        public bool IsUpperBorderHit; //whether the avatar hits the upper border
        public bool IsLowerBorderHit; //whether the avatar hits the lower border

        public bool HasStrengthPowerUp; //whether the avatar has a strength power up
        public int strengthPowerUpTimer; //timer for the strenght powerup
        public bool HasSpeedPowerUp; //whether the avatar has a speed power up
        public int speedPowerUpTimer; //timer for the speed power up
        public float Speed = 1.0f; //speed of the avatar
        public int Strength = 5; //strength of the avatar

        public byte PreviousKnockoutPoints = 1; //previous number of knockouts that the avatar did
        public string KnockoutPointsString = "00"; //knockout string data for storing purposes

        /// <summary>
        /// Constructor that sets basic parameters.
        /// </summary>
        /// <param name="avatar">Avatar object.</param>
        /// <param name="hitPointsMax">Total hitpoints.</param>
        public AvatarPlayer(Avatar avatar, int hitPointsMax)
        {
            this.avatar = avatar;
            this.HitPointsMax = hitPointsMax;

            this.HitRegion = new bool[MaxAvatarAmount][]; //initialize array
            this.HitPoints = new short[MaxAvatarAmount][]; //initialize array
            this.Downs = new byte[MaxAvatarAmount]; //initialize array

            for (int i = 0; i < HitRegion.Length; i++)
            {
                this.HitRegion[i] = new bool[4]; //total,head,body,legs //initialize array
                this.HitPoints[i] = new short[4]; //total,head,body,legs //initialize array
            }
        }

        /// <summary>
        /// Method for updating certain aspects of the player.
        /// </summary>
        /// <param name="gameTime">GameTime object.</param>
        public void Update(GameTime gameTime)
        {
            // Fainting takes priority: while it runs, the pending shared reload-store branch below
            // is skipped for this avatar, so a shared store request waits until the faint is over.
            if (this.IsFainting)
            {
                this.FaintTimer += gameTime.ElapsedGameTime;

                //reset hitpoints and timer -- the fainting has stopped
                if (this.FaintTimer > Settings.FaintDuration)
                {
                    this.FaintTimer = TimeSpan.Zero;

                    //clear region and hitpoints
                    for (int i = 0; i < this.HitRegion.Length; i++)
                    {
                        for (int j = 0; j < 4; j++)
                        {
                            this.HitRegion[i][j] = false;
                            this.HitPoints[i][j] = 0;
                        }
                    }

                    this.IsFainting = false;
                    this.avatar.StoreAvatarInformation(this.avatar.AvatarDescription);
                    this.HitPointsDelay = 0;
                    this.ResetStrengthPowerUp();
                    this.ResetSpeedPowerUp();

                    // Both shared flags are static, so one avatar's recovery asks every avatar to
                    // store its information once; the first non-fainting avatar to run the branch
                    // below clears storeAvatarInformation for all of them.
                    if (Settings.useArtificialIntelligence)
                    {
                        AvatarPlayer.playReloadAnimation = true;
                        AvatarPlayer.storeAvatarInformation = true;
                    }
                }
            }
            else if (AvatarPlayer.playReloadAnimation && AvatarPlayer.storeAvatarInformation)
            {
                this.avatar.StoreAvatarInformation(this.avatar.AvatarDescription);
                AvatarPlayer.storeAvatarInformation = false;
            }

            this.HitPointsTotal = 0;
            this.IsHittedHead = false;
            this.IsHittedBody = false;
            this.IsHittedLegs = false;

            //update hitregion for each player
            for (int i = 0; i < this.HitRegion.Length; i++)
            {
                // Slot 0 of each row is derived, never set directly: it is true when any of head,
                // body or legs was hit by that aggressor, and it is rebuilt every frame.
                this.HitRegion[i][0] = this.HitRegion[i][1] || this.HitRegion[i][2] || this.HitRegion[i][3];

                // The region flags are OR-ed across all aggressors, so being hit in the head by
                // any one of them sets IsHittedHead.
                this.IsHittedHead |= this.HitRegion[i][1];
                this.IsHittedBody |= this.HitRegion[i][2];
                this.IsHittedLegs |= this.HitRegion[i][3];

                // The sum is computed in int and cast back to short, so a total above 32767 wraps
                // to a negative value. For example, head 10, body 20 and legs 5 give 35 in slot 0.
                this.HitPoints[i][0] = (short)(this.HitPoints[i][1] + this.HitPoints[i][2] + this.HitPoints[i][3]);
                // HitPointsTotal is cleared above and rebuilt from slot 0 of every aggressor each
                // frame, so any value written to it between frames is overwritten.
                this.HitPointsTotal += this.HitPoints[i][0];
            }

            this.DownsTotal = 0;
            // This loop is bounded by MaxAvatarAmount rather than Downs.Length. It relies on Downs
            // having been created with exactly that many slots in the constructor.
            for (int i = 0; i < AvatarPlayer.MaxAvatarAmount; i++)
            {
                this.DownsTotal += this.Downs[i];
            }

            //power ups expired?
            if (this.HasStrengthPowerUp)
            {
                // Adds only the Milliseconds component of the frame time (0 to 999), so a frame of
                // one second or longer adds less than its real length.
                this.strengthPowerUpTimer += gameTime.ElapsedGameTime.Milliseconds;
                // At about 60 frames a second (roughly 16 ms a frame), the boost expires after
                // roughly 1250 frames.
                if (this.strengthPowerUpTimer > PowerUp.strengthPowerEffectUpDuration)
                    this.ResetStrengthPowerUp();
            }

            if (this.HasSpeedPowerUp)
            {
                this.speedPowerUpTimer += gameTime.ElapsedGameTime.Milliseconds;
                if (this.speedPowerUpTimer > PowerUp.speedPowerEffectUpDuration)
                    this.ResetSpeedPowerUp();
            }
        }

        /// <summary>
        /// Method to reset the strength powerup after the time has expired.
        /// </summary>
        private void ResetStrengthPowerUp()
        {
            // StrengthPowerUp is zeroed here, but Strength itself is not changed, so any bonus is
            // expected to be held in StrengthPowerUp alone.
            this.HasStrengthPowerUp = false;
            this.strengthPowerUpTimer = 0;
            this.StrengthPowerUp = 0;
        }

        /// <summary>
        /// Method to reset the speed powerup after the time has expired.
        /// </summary>
        private void ResetSpeedPowerUp()
        {
            this.HasSpeedPowerUp = false;
            this.speedPowerUpTimer = 0;
            // Speed is restored through the animator at 1.0; the Speed field of this class is not
            // touched here.
            this.avatar.AvatarAnimator.SetAvatarSpecificSpeed(1.0f);
        }

        /// <summary>
        /// Method for resetting the player data.
        /// </summary>
        public void Reset()
        {
            // Reset clears the match statistics as well as the faint state: downs, knockouts and
            // the knockout string. Unlike the end of a faint, it does not store avatar information
            // or set the shared flags.
            this.FaintTimer = TimeSpan.Zero;

            //clear region and hitpoints
            for (int i = 0; i < this.HitRegion.Length; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    this.HitRegion[i][j] = false;
                    this.HitPoints[i][j] = 0;
                }
            }

            this.IsFainting = false;
            this.HitPointsDelay = 0;
            this.ResetStrengthPowerUp();
            this.ResetSpeedPowerUp();

            this.HitPointsTotal = 0;
            this.IsHittedHead = false;
            this.IsHittedBody = false;
            this.IsHittedLegs = false;
            this.DownsTotal = 0;
            this.KnockoutPoints = 0;
            // Goes back to 1 rather than 0, so a later comparison with KnockoutPoints (which is 0)
            // differs at once.
            this.PreviousKnockoutPoints = 1;
            this.KnockoutPointsString = "00";

            for (int i = 0; i < this.Downs.Length; i++)
                this.Downs[i] = 0;

            this.IsHitted = false;

            this.IsFaintingStart = false;
            this.IsFaintingEnd = false;
        }
    }
}
