using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework;
using UtilityLib;

namespace AvatarKarateGame
{
    /// <summary>
    /// Represents the active round of the game, including input and rule processing, and 
    /// game statistics that have to be updated during game play. After a gameround is
    /// finished, the player will be presented with the player statistics in the GameOverScreen.
    /// </summary>
    public sealed class GamePlay
    {
        #region Templates
        public static int PreferredBackBufferWidth                  = Utility.GraphicsDeviceManager.PreferredBackBufferWidth;
        public static int PreferredBackBufferHeight                 = Utility.GraphicsDeviceManager.PreferredBackBufferHeight;
        /// <summary>
        /// The scale factors compare the actual back buffer size with the 1280x720 layout. For
        /// example, a 1920 wide buffer gives 1920 / 1280 = 1.5. The constants are compile-time
        /// values, so the order of these declarations does not matter.
        /// </summary>
        public static float PreferredBackBufferScaleWidth           = PreferredBackBufferWidth / ((float)defaultResolutionWidth);
        public static float PreferredBackBufferScaleHeight          = PreferredBackBufferHeight / ((float)defaultResolutionHeight);

        public const int defaultResolutionWidth                     = 1280;
        public const int defaultResolutionHeight                    = 720;
        #endregion

        #region Class variables

        // Count down timer
        TimeSpan countDownTimer                                     = TimeSpan.Zero;
        TimeSpan countDownTimeSpan                                  = TimeSpan.FromSeconds(1);
        TimeSpan countDownTimeSpanShowNumbers                       = TimeSpan.FromSeconds(1);
        TimeSpan countDownTimeSpanTotal                             = TimeSpan.FromSeconds(3);
        TimeSpan countDownTimeSpanBegin                             = TimeSpan.FromSeconds(1.7);

        // Current count down
        public int CurrentCountDownTimer                            = 3;
        public static bool StartCountDown;
        public static bool ShowCountDown                            = false;

        // Used for changing number during count down
        string displayCountDownValue                                = "3";

        int currentRoundCounter                                     = 1;
        public string roundString;
        int previousRoundCounter                                    = 0;

        // Excellent rounds
        TimeSpan excellentRoundTimer                                = TimeSpan.Zero;
        TimeSpan excellentRoundTimeEnd                              = TimeSpan.FromSeconds(2);
        bool excellentRound;
        int excellentRoundPlayerHitPoints                           = 0;
        int excellentRoundOpponentHitPoints                         = 0;
        int excellentRoundAmount                                    = 0;

        // Leaving the game screen
        TimeSpan leaveGameTimer                                     = TimeSpan.Zero;
        TimeSpan leaveGameTimeSpan                                  = TimeSpan.FromSeconds(2);
        TimeSpan startFireworkTimeSpan                              = TimeSpan.FromSeconds(7);
        public bool LeaveGame;

        // Message in case the game ends because of time limit, round limit or knock out limit
        string gameOverMessage                                      = "Timelimit reached";

        // Get round and knock limit
        string roundLimitText                                       = "";
        string knockoutLimitText                                    = "";

        // Excellent round text
        string excellentRoundText                                   = "EXCELLENT ROUND!";

        // Start timer
        TimeSpan startGameTimer;
        TimeSpan startGameTimeBeginRounds                           = TimeSpan.FromSeconds(1);
        TimeSpan startGameTimeBeginKnockouts                        = TimeSpan.FromSeconds(3);
        TimeSpan startGameTimeEndKnockouts                          = TimeSpan.FromSeconds(5);
        public bool StartGame;

        // Power up manager, for resetting purposes
        PowerUpManager powerUpManager                               = null;

        // the game can be won by the player by reaching the
        // last Ai opponent
        public static int finalOpponentNumber                       = 19;

        #region Game play statistics
        /// <summary>
        /// The four avatar players will be stored in a list. The avatar
        /// at index 0, will always be assigned to the controlling player.
        /// </summary>
        List<Avatar> avatarList;

        /// <summary>
        /// During the range of the game play, the time left for the game round will
        /// be increased. E.g. when the game has been running for 12 seconds, 12000
        /// will been stored in elapsedGameTime.
        /// </summary>
        int elapsedGameTime                                         = 0;

        /// <summary>
        /// The total game time elapsed while the time limit is running.
        /// </summary>
        TimeSpan elapsedGameTimeSpan                                = TimeSpan.Zero;

        /// <summary>
        /// The list is used for storing the avatar scores. The score will be retrieved
        /// from the knockout points of the AvatarPlayer class in this class. By putting the
        /// knockout points in a list, the points can be sorted easily per avatar. When the
        /// game is over, avatar with the most knockout points will be the first in the list to show. 
        /// The list will be cleared after the game over screen. 
        /// </summary>
        List<PlayerScore> playerScores                              = new List<PlayerScore>(4);

        /// <summary>
        /// currentTimeMinutes holds the minutes left in the game round.
        /// </summary>
        int currentTimeMinutes;

        /// <summary>
        /// Is set to true if the game stopped by the round limit, knock out limit or time limit.       
        /// </summary>
        public static bool IsGameOver;

        /// <summary>
        /// When the game over events have run, the bool will be set to false, so that the game over events
        /// run just once in the Update method of this class.
        /// </summary>
        bool runOnceAtGameOver                                      = true;

        /// <summary>
        /// Text bubble for AI characters
        /// </summary>
        Texture2D textBubble;
        public static bool HighscoreStored                          = false;
        
        /// <summary>
        /// This number will be used as a timer to set the seconds of the game.
        /// </summary>
        int previousTimeSeconds                                     = 0;
        int currentTimeSeconds                                      = 0;

        /// <summary>
        /// A timer will be set for the use of Downs and KnockOuts, so that the game play
        /// remains after points from a player have been scored. After the timer has elapsed 
        /// the game round is set back. This boolean is set when a knockout point has been scored.
        /// </summary>
        public bool resetStartPosition                              = false;

        /// <summary>
        /// The in-game gui strings
        /// </summary>
        public string timeString;

        //Vector2 to store position of the statistics in the middle of the screen
        Vector2 currentStatisticPosition                            = new Vector2();
        Vector2 previousStatisticPosition;
        string gamerMotto;
        bool getMotto                                               = true;
        Vector2 center;

        Vector2 countDownPosition;

        // Fonts
        SpriteFont fontController;
        SpriteFont fontMiramonteBoldMedium;
        SpriteFont fontMiramonteBoldLarge;
        SpriteFont fontMiramonteRegularLarge;
        SpriteFont fontKarateHuge;
        
        // Textures
        Texture2D textureScoreboard;
        Texture2D textureYouWinYouLose;

        int scoreCount;
        int previousScoreCount;

        public static string currentAiMessage                       = string.Empty;

        // Networking
        NetworkSession networkSession;

        #endregion
        #endregion
        #region Constructor
        /// <summary>
        /// The GamePlay class is a subclass of the WindowsGame,  affecting 
        /// also the Update and Draw methods.
        /// </summary>
        public GamePlay(List<Avatar> avatarList, FontManager fontManager, TextureManager textureManager, PowerUpManager powerUpManager)
        {
            // The target is to get the avatars in the WindowsGame class
            this.avatarList = avatarList;

            // Giving access to the PowerUpManager class, for resetting purposes
            this.powerUpManager = powerUpManager;


            // Store fonts
            fontController = fontManager.fontSprite[fontManager.GetFontNumber("Controller")];
            fontMiramonteBoldMedium = fontManager.fontSprite[fontManager.GetFontNumber("Miramonte_Bold_Medium")];
            fontMiramonteBoldLarge = fontManager.fontSprite[fontManager.GetFontNumber("Miramonte_Bold_Large")];
            fontMiramonteRegularLarge = fontManager.fontSprite[fontManager.GetFontNumber("Miramonte_Regular_Large")];
            fontKarateHuge = fontManager.fontSprite[fontManager.GetFontNumber("Karate_huge")];
            
            //Store textures
            textureManager.GetTexture("Scoreboard", out textureScoreboard);
            textureManager.GetTexture("YouWinYouLose",out textureYouWinYouLose);
            textureManager.GetTexture("Text_Bubble", out textBubble);

            if(!Settings.UseGamePlay)
            {
                ShowCountDown = false;
            }

            // Calculate center
            center.X = Utility.GraphicsDevice.Viewport.Width / 2;
            center.Y = Utility.GraphicsDevice.Viewport.Height / 2;

            // Calculate countdown position
            countDownPosition = center - fontKarateHuge.MeasureString(displayCountDownValue) / 2;

            // Init highscore variables
            Settings.HighscoreValue = 0;
            Settings.HighscoreGamertag = "";
            Settings.HighscoreOpponent = 0;
            Settings.StoreHighscore = false;
            HighscoreStored = false;

            // Initlize the text strings for round,knockout,time and point score
            RefreshGuiDisplay();
        }
        #endregion

        /// <summary>
        /// The gameplay for the controlling player can reset by selecting 'New Round'
        /// from the pause screen. When choosing 'New Round', this method will be called
        /// and several other methods called from the subclasses. The point score will be
        /// reset to 0 points for the controlling player ans power ups will be removed.
        /// </summary>
        public void ResetGamePlay()
        {
            IsGameOver = false;
            LeaveGame = false;
            leaveGameTimer = TimeSpan.Zero;
            StartGame = false;
            startGameTimer = TimeSpan.Zero;
            Settings.IsUnlockNextOpponent = false;
            HighscoreStored = false;
            Settings.UseGameGui = true;
            Settings.IsFirework = false;
            runOnceAtGameOver = true;
            excellentRoundAmount = 0;

            // Get amount of game minutes
            currentTimeMinutes = Settings.timeLimit;
            previousTimeSeconds = 0;
            currentTimeSeconds = 0;
            elapsedGameTimeSpan = TimeSpan.Zero;

            // start round 1
            currentRoundCounter = 1;
            previousRoundCounter = 0;

            // Reset score count
            scoreCount = 0;
            previousScoreCount = 0;

            // Reset countdown
            countDownTimer = TimeSpan.Zero;
            countDownTimeSpan = countDownTimeSpanShowNumbers;
            CurrentCountDownTimer = 3;
            displayCountDownValue = "3";
            countDownPosition = center - fontKarateHuge.MeasureString(displayCountDownValue) / 2;

            // Refresh gui texts
            RefreshGuiDisplay();

            // Remove all power ups
            powerUpManager.RemoveAllPowerUps();

            // Reset all avatars
            foreach (Avatar avatar in avatarList)
            {
                // Reset avatars
                avatar.AvatarPlayer.Reset();

                // Avatar needs to be set into starting position again
                avatar.IsStartAnimationInitialized = false;
            }

            // Get gamer motto for AI
            getMotto = true;
        }

        #region Refresh GUI
        /// <summary>
        /// This method contains the game play statistics, which will be displayed during
        /// the game play. TimeString will contain the round time left in a specific string, that
        /// will be displayed for the controlling player. When the ConfigurationScreen was loaded
        /// with configuration options, the game round time will be set to the number of minutes
        /// that were left in the Settings.timeLimit class. When the game is being played, the
        /// timeString will be reloaded for every second.
        /// </summary>
        public void RefreshGuiDisplay()
        {
            if (currentTimeMinutes < 10)
            {
                timeString = "0" + currentTimeMinutes + ":00";
            }
            else
            {
                timeString = currentTimeMinutes + ":00";
            }
            
            roundString = "Round 01";
        }
        #endregion

        #region Game Play Update
        public void Update(GameTime gameTime, NetworkSession networkSession)
        {
            this.networkSession = networkSession;

            // Add the ellapsed game time to the local variable in the
            // GamePlay class; needs to store the total time
            elapsedGameTime += gameTime.ElapsedGameTime.Milliseconds;

            //-----------------------------------------------------------
            // Start timer
            //-----------------------------------------------------------
            if (StartGame)
            {
                startGameTimer += gameTime.ElapsedGameTime;
                if (startGameTimer > startGameTimeEndKnockouts)
                {
                    StartGame = false;
                }
            }

            //-----------------------------------------------------------
            // Check excellent rounds
            //-----------------------------------------------------------
            if (excellentRound)
            {
                excellentRoundTimer += gameTime.ElapsedGameTime;
                if (excellentRoundTimer > excellentRoundTimeEnd)
                {
                    excellentRound = false;
                }
            }

            #region-------------------Start Count Down-------------------
            //-----------------------------------------------------------
            // Start Count Down
            //-----------------------------------------------------------
            if (StartCountDown)
            {
                ShowCountDown = true;
                if (CurrentCountDownTimer == 3)
                {

                    if (Settings.useArtificialIntelligence)
                    {
                        // Against the AI the first step waits the full 3 seconds, which leaves
                        // room for the text bubbles. Otherwise it waits 1 second.
                        countDownTimeSpan = countDownTimeSpanTotal;
                    }                   
                }
                if (CurrentCountDownTimer > 0)
                {
                    countDownTimer += gameTime.ElapsedGameTime;
                    if (countDownTimer > countDownTimeSpan)
                    {
                        CurrentCountDownTimer--;
                        // The countdown timer is not reset between steps, so each threshold is
                        // cumulative. Against the AI, 3 turns to 2 at 3.0 s, 2 turns to 1 at 4.7
                        // s, and 1 turns to "Fight!" at 6.4 s.
                        countDownTimeSpan += countDownTimeSpanBegin;

                        if (CurrentCountDownTimer > 0)
                        {
                            displayCountDownValue = CurrentCountDownTimer.ToString();
                        }
                        else
                        {                            
                            Settings.WithAutomaticCameraControl = true;
                            displayCountDownValue = "Fight!";                            
                            // Restarting the timer here keeps "Fight!" on screen for
                            // countDownTimeSpanShowNumbers (1 second) in the else branch below.
                            countDownTimer = TimeSpan.Zero;
                            SoundSystem.Play2DCue("sfx_gong");
                            // StartGame starts the timer that drives the fading round limit and
                            // knockout limit texts in Draw.
                            StartGame = true;
                        }
                        countDownPosition = center - fontKarateHuge.MeasureString(displayCountDownValue) / 2;
                    }
                }
                else
                {
                    // This branch runs only after the count has reached 0. It hides "Fight!" and
                    // restores every countdown field to its starting values so the next countdown
                    // begins at "3".
                    countDownTimer += gameTime.ElapsedGameTime;
                    if (countDownTimer > countDownTimeSpanShowNumbers)
                    {
                        // disable unlock if set
                        Settings.IsUnlockNextOpponent = false;
                        ShowCountDown = false;
                        StartCountDown = false;
                        countDownTimer = TimeSpan.Zero;
                        countDownTimeSpan = countDownTimeSpanShowNumbers;
                        CurrentCountDownTimer = 3;
                        displayCountDownValue = "3";
                        countDownPosition = center - fontKarateHuge.MeasureString(displayCountDownValue) / 2;

                        #region Round limit text
                        // Zero means no limit, in line with the checks further down. A value of 1
                        // uses the singular wording.
                        if (Settings.numberOfRounds == 0)
                        {
                            roundLimitText = "NO ROUND LIMIT";
                        }
                        else if (Settings.numberOfRounds == 1)
                        {
                            roundLimitText = Settings.numberOfRounds + " ROUND TO FIGHT";
                        }
                        else
                        {
                            roundLimitText = Settings.numberOfRounds + " ROUNDS TO FIGHT";
                        }
                        #endregion
                        #region Knock out limit text
                        if (Settings.numberOfKnockouts == 0)
                        {
                            knockoutLimitText = "NO KNOCKOUT LIMIT";
                        }
                        else
                        {
                            knockoutLimitText = "KNOCKOUT LIMIT IS " + Settings.numberOfKnockouts;
                        }
                        #endregion
                    }
                }

            }
            #endregion

            //-----------------------------------------------------------
            // Time limit
            //-----------------------------------------------------------
            #region Check if the time has ended for the game play
            // Check if the game was played with time limit
            if (Settings.timeLimit != 0 && !ShowCountDown && !IsGameOver)
            {
                // Has the time elapsed?
                if (currentTimeMinutes == 0 && currentTimeSeconds == 0)
                {
                    gameOverMessage = "Time limit reached!";

                    // When the game is over, the ellapsed time will stop, so that
                    // snapshots containing the wrong in game time, isn't be update anymore.
                    IsGameOver = true;
                }
                // The round clock advances only while a time limit is set, the countdown is hidden
                // and the game is not over. The countdown therefore does not use up fight time.
                elapsedGameTimeSpan += gameTime.ElapsedRealTime;
                // Update time elapsed
                currentTimeMinutes = (Settings.timeLimit - 1) - elapsedGameTimeSpan.Minutes;
                currentTimeSeconds = 59 - elapsedGameTimeSpan.Seconds;
                // Only update when seconds have changed
                if (previousTimeSeconds != currentTimeSeconds)
                {
                    if (currentTimeMinutes < 10)
                    {
                        if (currentTimeSeconds < 10)
                        {
                            timeString = "0" + currentTimeMinutes + ":0" + currentTimeSeconds;
                        }
                        else
                        {
                            timeString = "0" + currentTimeMinutes + ":" + currentTimeSeconds;
                        }
                    }
                    else
                    {
                        if (currentTimeSeconds < 10)
                        {
                            timeString = currentTimeMinutes + ":0" + currentTimeSeconds;
                        }
                        else
                        {
                            timeString = currentTimeMinutes + ":" + currentTimeSeconds;
                        }
                    }
                    previousTimeSeconds = currentTimeSeconds;
                }

            }
            #endregion

            //-----------------------------------------------------------
            // Round limit
            //-----------------------------------------------------------
            if (Settings.numberOfRounds != 0)
            {
                // The total of all knockout points is rebuilt each frame, and a change in it marks
                // the end of a round. The round limit check only runs when numberOfRounds is not
                // zero.
                previousScoreCount = scoreCount;
                scoreCount = 0;
                // Calculate scoreCount by summing the scores of the players
                for (int i = 0; i < avatarList.Count; i++)
                {
                    scoreCount += avatarList[i].AvatarPlayer.KnockoutPoints;
                }
                //--------------------------------------
                // Check if scoreCount has changed
                //--------------------------------------
                if (scoreCount != previousScoreCount && scoreCount > 0)
                {
                    currentRoundCounter++;

                    // Reset the start position of both both avatars
                    resetStartPosition = true;

                }
                //------------------------------------------
                // Set initial position avatars at new round
                //------------------------------------------
                if (resetStartPosition && Settings.useArtificialIntelligence)
                {
                    if (!avatarList[0].AvatarPlayer.IsFainting && !avatarList[1].AvatarPlayer.IsFainting)
                    {
                        avatarList[0].SetStartPositionAndForward();
                        avatarList[1].SetStartPositionAndForward();

                        resetStartPosition = false;
                    }
                }
                //-----------------------------
                // Set round text
                //-----------------------------
                if (currentRoundCounter != previousRoundCounter)
                {
                    if (currentRoundCounter < 10)
                    {
                        roundString = "Round 0" + currentRoundCounter;
                    }
                    else
                    {
                        roundString = "Round " + currentRoundCounter;
                    }

                    //---------------------------
                    // Check excellent round
                    //---------------------------
                    if (Settings.useArtificialIntelligence)
                    {
                        // An excellent round is awarded when the player's HitPointsTotal rose by
                        // no more than ExcellentRoundDifference percent of AvatarHitPointsMax
                        // since the last snapshot, the opponent's snapshot was 0, the player has a
                        // knockout, and the opponent is fainting. For example, with a maximum of
                        // 100 and a difference of 10, the player's value may be at most 10 above
                        // the snapshot.
                        if (avatarList[0].AvatarPlayer.HitPointsTotal - (Settings.AvatarHitPointsMax * Settings.ExcellentRoundDifference) / 100f <= excellentRoundPlayerHitPoints && 
                            excellentRoundOpponentHitPoints == 0 && 
                            avatarList[0].AvatarPlayer.KnockoutPoints > 0)
                        {
                            if (avatarList[1].AvatarPlayer.IsFaintingStart ||
                                avatarList[1].AvatarPlayer.IsFainting)
                            {
                                excellentRound = true;
                                excellentRoundTimer = TimeSpan.Zero;
                                excellentRoundAmount++;
                            }
                        }
                        excellentRoundPlayerHitPoints = avatarList[0].AvatarPlayer.HitPointsTotal;
                        // Values at or above the maximum are stored as 0 in the snapshots.
                        if(excellentRoundPlayerHitPoints >= Settings.AvatarHitPointsMax)
                        {
                            excellentRoundPlayerHitPoints = 0;
                        }
                        excellentRoundOpponentHitPoints = avatarList[1].AvatarPlayer.HitPointsTotal;
                        if(excellentRoundOpponentHitPoints >= Settings.AvatarHitPointsMax)
                        {
                            excellentRoundOpponentHitPoints = 0;
                        }
                    }

                    previousRoundCounter = currentRoundCounter;
                }


                //-----------------------------
                // Round limit reached
                //-----------------------------
                if (currentRoundCounter > Settings.numberOfRounds)
                {
                    gameOverMessage = "Round limit reached!";
                    IsGameOver = true;
                }
            }
            //-----------------------------------------------------------
            // Knockout limit
            //-----------------------------------------------------------
            if (Settings.numberOfKnockouts != 0)
            {
                int knockoutPointsTotal = 0;
                int numberOfKicksInFirstPlace = 0;
                int numberOfKicksInSecondPlace = 0;
                int roundsLeft = 0;
                // Determine if the game has ended due to a win with
                // knock out limit
                for (int i = 0; i < avatarList.Count; i++)
                {
                    // Any single avatar that reaches the knockout limit ends the game. The loop
                    // still runs to the end to collect the first and second place totals.
                    if (avatarList[i].AvatarPlayer.KnockoutPoints >=
                        Settings.numberOfKnockouts)
                    {
                        gameOverMessage = "Knockout limit reached!";
                        IsGameOver = true;
                    }
                    
                    knockoutPointsTotal += avatarList[i].AvatarPlayer.KnockoutPoints;
                    if (avatarList[i].AvatarPlayer.KnockoutPoints >
                        numberOfKicksInFirstPlace)
                    {
                        // The old leader moves down to second place only when it was above the
                        // current second place. This keeps the two highest knockout counts, and
                        // ties can fill both places.
                        if (numberOfKicksInFirstPlace > numberOfKicksInSecondPlace)
                        {
                            numberOfKicksInSecondPlace =
                            numberOfKicksInFirstPlace;
                        }
                        numberOfKicksInFirstPlace =
                            avatarList[i].AvatarPlayer.KnockoutPoints;
                    }
                    else if (avatarList[i].AvatarPlayer.KnockoutPoints >
                            numberOfKicksInSecondPlace &&
                            avatarList[i].AvatarPlayer.KnockoutPoints <=
                            numberOfKicksInFirstPlace)
                    {
                        numberOfKicksInSecondPlace =
                            avatarList[i].AvatarPlayer.KnockoutPoints;
                    }
                }
                // Because every knockout ends a round, rounds minus total knockouts is the number
                // of rounds left.
                roundsLeft = Settings.numberOfRounds - knockoutPointsTotal;
                // The game ends early when the leader can no longer be caught, even if the
                // runner-up won every remaining round. For example, with 5 rounds and scores of 3
                // and 0, 2 rounds are left, and 3 > 0 + 2 ends the game.
                if (Settings.numberOfRounds != 0 &&
                    numberOfKicksInFirstPlace >
                    numberOfKicksInSecondPlace +
                     roundsLeft)
                {
                    gameOverMessage = "Knockout limit reached!";
                    IsGameOver = true;
                }
            }
            //-----------------------------------------------------------
            // End game
            //-----------------------------------------------------------
            if (IsGameOver)
            {
                // GameOver runs on every frame while the game is over. The timers and victory
                // poses in it depend on that.
                GameOver(gameTime);
            }
        }
        #endregion

        #region GameOver
        /// <summary>
        /// This method advances the leave timer, runs the one-time game over events behind
        /// runOnceAtGameOver, and re-applies the victory pose and position of each avatar every
        /// frame.
        /// </summary>
        void GameOver(GameTime gameTime)
        {
            leaveGameTimer += gameTime.ElapsedGameTime;

            // Is it the last opponent and did the player win against the last opponent?
            if (Settings.useArtificialIntelligence && avatarList[0].AvatarPlayer.FinalPlacing == 0 &&
                Settings.HighscoreOpponent == finalOpponentNumber)
            {
                // Is it time to start fireworks?
                if (leaveGameTimer > startFireworkTimeSpan)
                {
                    Settings.IsFirework = true;
                }

                // Wait two seconds after the fireworks to leave the losing screen
                if (leaveGameTimer > (startFireworkTimeSpan + leaveGameTimeSpan))
                {
                    LeaveGame = true;
                }
            }
            else
            {
                if (leaveGameTimer > leaveGameTimeSpan)
                {
                    LeaveGame = true;
                }
            }
            #region Game over events
            //-----------------------------------------------------------
            // Game over events
            //-----------------------------------------------------------
            if (runOnceAtGameOver)
            {
                // Clearing the flag first means the gong, the power-up removal and the ranking
                // happen exactly once per game.
                runOnceAtGameOver = false;

                SoundSystem.Play2DCue("sfx_gong");

                // clear all powerups
                powerUpManager.RemoveAllPowerUps();
                
                
                Settings.UseGameGui = false;

                playerScores.Clear();

                for (int i = 0; i < avatarList.Count; i++)
                    playerScores.Add(new PlayerScore(
                                     avatarList[i].PlayerIndex,
                                     avatarList[i].AvatarPlayer.KnockoutPoints,
                                     avatarList[i].AvatarPlayer.DownsTotal,
                                     avatarList[i].AvatarPlayer.HitPointsTotal));

                // After sorting, an avatar's index in playerScores is its final placing, with 0 as
                // the winner. The ordering rule belongs to ScoreComparer.
                playerScores.Sort(new ScoreComparer());

                // Scores are matched back to avatars by PlayerIndex, so each avatar's PlayerIndex
                // must be unique in the list.
                for (int i = 0; i < avatarList.Count; i++)
                    for (int j = 0; j < playerScores.Count; j++)
                        if (avatarList[i].PlayerIndex == playerScores[j].playerIndex)
                        {
                            avatarList[i].AvatarPlayer.FinalPlacing = j;
                            break;
                        }


                if (Settings.useArtificialIntelligence)
                {
                    if (avatarList[0].AvatarPlayer.FinalPlacing == 0)
                    {
                        SoundSystem.Play2DCue("sfx_you_win");
                    }
                    else
                    {
                        SoundSystem.Play2DCue("sfx_you_loose");
                    }
                }
                else
                {
                    // Without AI opponents the win sound always plays, whatever the placing.
                    SoundSystem.Play2DCue("sfx_you_win");
                }
            }

            // Kill any rumble effects left over from gameplay
            RumbleComponent.DisposeAll();

            for (int i = 0; i < avatarList.Count; i++)
            {
                // Placings 0 to 3 each get a pose. Any other placing keeps its current animation
                // preset.
                switch (avatarList[i].AvatarPlayer.FinalPlacing)
                {
                    case 0:
                        avatarList[i].AvatarAnimator.AvatarAnimationPreset = AvatarAnimationPreset.Celebrate;
                        break;
                    case 1:

                        if (Settings.useArtificialIntelligence)
                        {
                            avatarList[i].AvatarAnimator.AvatarAnimationPreset = AvatarAnimationPreset.FemaleLaugh;
                        }
                        else
                        {
                            avatarList[i].AvatarAnimator.AvatarAnimationPreset = AvatarAnimationPreset.Clap;
                        }
                        break;
                    case 2:
                        avatarList[i].AvatarAnimator.AvatarAnimationPreset = AvatarAnimationPreset.MaleIdleLookAround;
                        break;
                    case 3:
                        avatarList[i].AvatarAnimator.AvatarAnimationPreset = AvatarAnimationPreset.MaleSurprised;
                        break;
                }

                // Place the animation on the correct victory position
                if (!avatarList[i].networkPlayer)
                {
                    avatarList[i].AvatarInput.ResetInput();
                }
                avatarList[i].AvatarAnimator.CurrentAnimationType = AnimationType.Idle;
                // victoryPositions is indexed by placing. X and Z set the ground position, and Y
                // is applied separately as a vertical translation, so it needs an entry for each
                // placing in use.
                avatarList[i].AvatarMovement.SetStartPositionAndForward(
                                         new Vector3(Settings.victoryPositions[avatarList[i].AvatarPlayer.FinalPlacing].X, 0,
                                         Settings.victoryPositions[avatarList[i].AvatarPlayer.FinalPlacing].Z),
                                         Vector3.Forward);
                avatarList[i].AvatarMovement.SetTranslation(new Vector3(0, Settings.victoryPositions[avatarList[i].AvatarPlayer.FinalPlacing].Y, 0));
                // The movement update is called directly so the new position takes effect in the
                // same frame.
                avatarList[i].AvatarMovement.Update(gameTime);
            }
            #endregion
        }
        #endregion

        #region Draw GUI
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Game start text
            if (StartGame && !Settings.useArtificialIntelligence)
            {
                float gameRoundTextScale;
                byte gameRoundTextAlpha;
                Vector2 gameRoundTextDimensions;

                if (startGameTimer > startGameTimeBeginRounds && startGameTimer < startGameTimeBeginKnockouts)
                {
                    // The text starts large and shrinks over the 1 to 3 second window. At 2 s the
                    // scale is 2000 / 1000 / 1.5 + 1 ≈ 2.33, and at 3 s it is about 1.67. The
                    // alpha drops by 1 for every 12 ms, reaching about 89 at the end of the
                    // window.
                    gameRoundTextScale = (float)((startGameTimeBeginKnockouts - startGameTimeBeginRounds).TotalMilliseconds / (float)((startGameTimer - startGameTimeBeginRounds).TotalMilliseconds)) / 1.5f + 1;
                    gameRoundTextAlpha = (byte)(255.0f - (((float)(startGameTimer - startGameTimeBeginRounds).TotalMilliseconds / 12.0f)));
                    if (gameRoundTextAlpha < 0)
                    {
                        gameRoundTextAlpha = 0;
                    }

                    gameRoundTextDimensions = fontMiramonteBoldLarge.MeasureString(roundLimitText);

                    // Draw shadow
                    spriteBatch.DrawString(fontMiramonteBoldLarge, roundLimitText, 
                        new Vector2((Utility.GraphicsDeviceManager.PreferredBackBufferWidth / 2 - (gameRoundTextDimensions.X / 2) * gameRoundTextScale), Utility.GraphicsDeviceManager.PreferredBackBufferHeight / 2 - (gameRoundTextDimensions.Y / 2) * gameRoundTextScale) - Vector2.One, 
                        new Color(0, 0, 0, gameRoundTextAlpha), 0, Vector2.Zero, gameRoundTextScale, 
                        SpriteEffects.None, 0);
                    
                    // Draw shadow
                    spriteBatch.DrawString(fontMiramonteBoldLarge, roundLimitText,
                        new Vector2((Utility.GraphicsDeviceManager.PreferredBackBufferWidth / 2 - (gameRoundTextDimensions.X / 2) * gameRoundTextScale), Utility.GraphicsDeviceManager.PreferredBackBufferHeight / 2 - (gameRoundTextDimensions.Y / 2) * gameRoundTextScale) + Vector2.One,
                        new Color(0, 0, 0, gameRoundTextAlpha), 0, Vector2.Zero, gameRoundTextScale, 
                        SpriteEffects.None, 0);

                    // Draw text
                    spriteBatch.DrawString(fontMiramonteBoldLarge, roundLimitText,
                        new Vector2((Utility.GraphicsDeviceManager.PreferredBackBufferWidth / 2 - (gameRoundTextDimensions.X / 2) * gameRoundTextScale), Utility.GraphicsDeviceManager.PreferredBackBufferHeight / 2 - (gameRoundTextDimensions.Y / 2) * gameRoundTextScale), 
                        new Color(255, 255, 255, (gameRoundTextAlpha)), 0, Vector2.Zero, gameRoundTextScale, 
                        SpriteEffects.None, 0);
                }
                else if (startGameTimer > startGameTimeBeginKnockouts && startGameTimer < startGameTimeEndKnockouts)
                {
                    // This uses the same scale and fade as the round limit text, shifted to the 3
                    // to 5 second window.
                    gameRoundTextScale = (float)((startGameTimeEndKnockouts - startGameTimeBeginKnockouts).TotalMilliseconds / (float)((startGameTimer - startGameTimeBeginKnockouts).TotalMilliseconds)) / 1.5f + 1;
                    gameRoundTextAlpha = (byte)(255.0f - (((float)(startGameTimer - startGameTimeBeginKnockouts).TotalMilliseconds / 12.0f)));
                    if (gameRoundTextAlpha < 0)
                    {
                        gameRoundTextAlpha = 0;
                    }

                    gameRoundTextDimensions = fontMiramonteBoldLarge.MeasureString(knockoutLimitText);

                    // Draw shadow
                    spriteBatch.DrawString(fontMiramonteBoldLarge, knockoutLimitText,
                        new Vector2((Utility.GraphicsDeviceManager.PreferredBackBufferWidth / 2 - (gameRoundTextDimensions.X / 2) * gameRoundTextScale), Utility.GraphicsDeviceManager.PreferredBackBufferHeight / 2 - (gameRoundTextDimensions.Y / 2) * gameRoundTextScale) - Vector2.One,
                        new Color(0, 0, 0, gameRoundTextAlpha), 0, Vector2.Zero, gameRoundTextScale,
                        SpriteEffects.None, 0);

                    // Draw shadow
                    spriteBatch.DrawString(fontMiramonteBoldLarge, knockoutLimitText,
                        new Vector2((Utility.GraphicsDeviceManager.PreferredBackBufferWidth / 2 - (gameRoundTextDimensions.X / 2) * gameRoundTextScale), Utility.GraphicsDeviceManager.PreferredBackBufferHeight / 2 - (gameRoundTextDimensions.Y / 2) * gameRoundTextScale) + Vector2.One,
                        new Color(0, 0, 0, gameRoundTextAlpha), 0, Vector2.Zero, gameRoundTextScale,
                        SpriteEffects.None, 0);

                    // Draw text
                    spriteBatch.DrawString(fontMiramonteBoldLarge, knockoutLimitText,
                        new Vector2((Utility.GraphicsDeviceManager.PreferredBackBufferWidth / 2 - (gameRoundTextDimensions.X / 2) * gameRoundTextScale), Utility.GraphicsDeviceManager.PreferredBackBufferHeight / 2 - (gameRoundTextDimensions.Y / 2) * gameRoundTextScale),
                        new Color(255, 255, 255, (gameRoundTextAlpha)), 0, Vector2.Zero, gameRoundTextScale,
                        SpriteEffects.None, 0);
                }
            }

            // Excellent round!
            if (excellentRound)
            {
                float excellentRoundScale = 2.0f;
                // The alpha follows half a sine wave over excellentRoundTimeEnd. It peaks at 255
                // after 1 second and returns to 0 at 2 seconds.
                byte excellentRoundTextAlpha = (byte)((255) * System.Math.Sin(((float)excellentRoundTimer.TotalMilliseconds / (float)excellentRoundTimeEnd.TotalMilliseconds) * Math.PI));

                if (excellentRoundTextAlpha < 0)
                {
                    excellentRoundTextAlpha = 0;
                }

                Vector2 excellentRoundTextDimensions = fontMiramonteBoldLarge.MeasureString(excellentRoundText);

                // Draw shadow
                spriteBatch.DrawString(fontMiramonteBoldLarge, excellentRoundText,
                    new Vector2((Utility.GraphicsDeviceManager.PreferredBackBufferWidth / 2 - (excellentRoundTextDimensions.X / 2) * excellentRoundScale), Utility.GraphicsDeviceManager.PreferredBackBufferHeight / 2 - (excellentRoundTextDimensions.Y / 2) * excellentRoundScale) - Vector2.One,
                    new Color(0, 0, 0, excellentRoundTextAlpha), 0, Vector2.Zero, excellentRoundScale,
                    SpriteEffects.None, 0);

                // Draw shadow
                spriteBatch.DrawString(fontMiramonteBoldLarge, excellentRoundText,
                    new Vector2((Utility.GraphicsDeviceManager.PreferredBackBufferWidth / 2 - (excellentRoundTextDimensions.X / 2) * excellentRoundScale), Utility.GraphicsDeviceManager.PreferredBackBufferHeight / 2 - (excellentRoundTextDimensions.Y / 2) * excellentRoundScale) + Vector2.One,
                    new Color(0, 0, 0, excellentRoundTextAlpha), 0, Vector2.Zero, excellentRoundScale,
                    SpriteEffects.None, 0);

                // Draw text
                spriteBatch.DrawString(fontMiramonteBoldLarge, excellentRoundText,
                    new Vector2((Utility.GraphicsDeviceManager.PreferredBackBufferWidth / 2 - (excellentRoundTextDimensions.X / 2) * excellentRoundScale), Utility.GraphicsDeviceManager.PreferredBackBufferHeight / 2 - (excellentRoundTextDimensions.Y / 2) * excellentRoundScale),
                    new Color(255, 128, 64, (excellentRoundTextAlpha)), 0, Vector2.Zero, excellentRoundScale,
                    SpriteEffects.None, 0);
            }

            // The AI message bubble is shown only while "3" is displayed, and the player's motto
            // bubble below only while "2" is displayed.
            if (CurrentCountDownTimer > 2 && !IsGameOver && ShowCountDown && Settings.useArtificialIntelligence)
            {
                Vector2 currentPos = new Vector2(230f, 135f);
                spriteBatch.Draw(textBubble, currentPos, Color.White);

                currentPos = currentPos + new Vector2((textBubble.Width - fontMiramonteRegularLarge.MeasureString(currentAiMessage).X)/2f + 10.0f, 40f);
                spriteBatch.DrawString(fontMiramonteRegularLarge, currentAiMessage, currentPos, Color.Black);
            }
            if (getMotto)
            {
                // The motto is fetched once after construction or ResetGamePlay, not on every
                // frame.
                getMotto = false;
                gamerMotto = XboxManger.GetGamerMotto(Settings.controllingPlayerIndex);
            }

            if (gamerMotto != string.Empty && CurrentCountDownTimer == 2 && !IsGameOver && ShowCountDown && Settings.useArtificialIntelligence)
            {
                Vector2 currentPos = new Vector2(400f, 135f);
                spriteBatch.Draw(textBubble, currentPos, null, Color.White, 0f, Vector2.Zero, 1f, SpriteEffects.FlipHorizontally, 0f);
                
                currentPos = currentPos + new Vector2((textBubble.Width - fontMiramonteRegularLarge.MeasureString(gamerMotto).X) / 2f , 55f);
                spriteBatch.DrawString(fontMiramonteRegularLarge, gamerMotto, currentPos, Color.Black);
            }

            if (!IsGameOver && ShowCountDown)
            {
                // Draw shadow
                spriteBatch.DrawString(fontKarateHuge, displayCountDownValue, countDownPosition - Vector2.One, Color.Black);
                spriteBatch.DrawString(fontKarateHuge, displayCountDownValue, countDownPosition + Vector2.One, Color.Black);

                // Draw text
                spriteBatch.DrawString(fontKarateHuge, displayCountDownValue, countDownPosition, Color.White);
            }
            
            // Draw scoreboard data (note that there are be two scoreboard columns)
            if (IsGameOver)
            {
                // Store highscore locally, if AI
                if (Settings.useArtificialIntelligence && !HighscoreStored)
                {
                    // The high score weights each term by a power of two: seconds left, plus 64
                    // per minute left, plus 256 per down below 2, plus 1024 per knockout, plus
                    // 4096 per excellent round. For example, 30 s, 1 min, 0 downs, 2 knockouts and
                    // 1 excellent round give 30 + 64 + 512 + 2048 + 4096 = 6750.
                    Settings.HighscoreValue = currentTimeSeconds + 64 * currentTimeMinutes + 256 * (2 - avatarList[0].AvatarPlayer.DownsTotal) + 1024 * avatarList[0].AvatarPlayer.KnockoutPoints + 4096 * excellentRoundAmount;
                    Settings.HighscoreGamertag = Gui.gamerTag[0];
                    Settings.HighscoreOpponent = AiManager.CurrentAiIndex;
                    // This is set from Draw, so the high score is taken on the first drawn frame
                    // after the game ends and then kept until a reset clears the flag.
                    HighscoreStored = true;
                }

                // The scoreboard is hidden while the fireworks are running.
                if (!Settings.IsFirework)
                {
                    // Game over screen is located in the middle of the screen
                    currentStatisticPosition.X = Utility.GraphicsDeviceManager.PreferredBackBufferWidth/2;
                    currentStatisticPosition.Y = Utility.GraphicsDeviceManager.PreferredBackBufferHeight/12;

                    currentStatisticPosition.X -= (fontMiramonteBoldLarge.MeasureString(gameOverMessage).X / 2);
                    spriteBatch.Draw(textureScoreboard, new Vector2(Utility.GraphicsDeviceManager.PreferredBackBufferWidth / 2 - textureScoreboard.Width / 2, currentStatisticPosition.Y - 10), Color.White);
                    
                    // Draw game over message only when playing with 4 human player
                    if (!Settings.useArtificialIntelligence)
                    {
                        // Draw shadow
                        spriteBatch.DrawString(fontMiramonteBoldLarge, gameOverMessage, currentStatisticPosition - Vector2.One, Color.Black);
                        spriteBatch.DrawString(fontMiramonteBoldLarge, gameOverMessage, currentStatisticPosition + Vector2.One, Color.Black);

                        // Draw text
                        spriteBatch.DrawString(fontMiramonteBoldLarge, gameOverMessage, currentStatisticPosition, Color.White);

                        //Add vertical spasing for the next statistic
                        currentStatisticPosition.Y += fontMiramonteBoldLarge.MeasureString(gameOverMessage).Y;
                    }

                    // Write the statistics column-headers
                    string statisticHeaders = "Player                   Knockouts   Downs";
                    currentStatisticPosition.X = Utility.GraphicsDeviceManager.PreferredBackBufferWidth / 2 - fontMiramonteBoldLarge.MeasureString(statisticHeaders).X / 2;

                    // Draw shadow
                    spriteBatch.DrawString(fontMiramonteBoldLarge, statisticHeaders, currentStatisticPosition - Vector2.One, Color.Black);
                    spriteBatch.DrawString(fontMiramonteBoldLarge, statisticHeaders, currentStatisticPosition + Vector2.One, Color.Black);

                    // Draw text
                    spriteBatch.DrawString(fontMiramonteBoldLarge, statisticHeaders, currentStatisticPosition, Color.White);

                    // Add vertical spacing so the statistic won't overlap the headers
                    currentStatisticPosition.Y += fontMiramonteBoldLarge.MeasureString(statisticHeaders).Y;
                    // Store the Y value of the current X,Y postion, so that when the avatars
                    // are iterated through the drawing will start again at the last Y 
                    // position  - will prevent overlapping of statistic columns.
                    previousStatisticPosition = currentStatisticPosition;

                    int lineHeight = fontMiramonteBoldLarge.LineSpacing - 2;
                    string playerKicksString = string.Empty;
                    string playerDownsString = string.Empty;
                    for (int i = 0; i < avatarList.Count; i++)
                    {
                        // Add Vertical spacing per avatar
                        currentStatisticPosition.Y = previousStatisticPosition.Y + avatarList[i].AvatarPlayer.FinalPlacing * lineHeight;

                        // Draw shadow
                        spriteBatch.DrawString(fontMiramonteBoldLarge, Gui.gamerTag[i], currentStatisticPosition - Vector2.One, Color.Black);
                        spriteBatch.DrawString(fontMiramonteBoldLarge, Gui.gamerTag[i], currentStatisticPosition + Vector2.One, Color.Black);

                        // Draw text
                        spriteBatch.DrawString(fontMiramonteBoldLarge, Gui.gamerTag[i], currentStatisticPosition, Color.White);



                        playerKicksString = avatarList[i].AvatarPlayer.KnockoutPoints.ToString();
                        // Measuring the header prefixes puts the values in the Knockouts and Downs
                        // columns. Changing the header spacing requires changing these prefixes as
                        // well.
                        currentStatisticPosition.X += fontMiramonteBoldLarge.MeasureString("Player                   Knoc").X;

                        // Draw shadow
                        spriteBatch.DrawString(fontMiramonteBoldLarge, playerKicksString, currentStatisticPosition - Vector2.One, Color.Black);
                        spriteBatch.DrawString(fontMiramonteBoldLarge, playerKicksString, currentStatisticPosition + Vector2.One, Color.Black);

                        // Draw text
                        spriteBatch.DrawString(fontMiramonteBoldLarge, playerKicksString, currentStatisticPosition, Color.White);



                        playerDownsString = avatarList[i].AvatarPlayer.DownsTotal.ToString();
                        currentStatisticPosition.X += fontMiramonteBoldLarge.MeasureString("kouts   Do").X;

                        // Draw shadow
                        spriteBatch.DrawString(fontMiramonteBoldLarge, playerDownsString, currentStatisticPosition - Vector2.One, Color.Black);
                        spriteBatch.DrawString(fontMiramonteBoldLarge, playerDownsString, currentStatisticPosition + Vector2.One, Color.Black);

                        // Draw text
                        spriteBatch.DrawString(fontMiramonteBoldLarge, playerDownsString, currentStatisticPosition, Color.White);

                        // X is reset so the next avatar's row starts at the left edge of the
                        // header.
                        currentStatisticPosition.X = previousStatisticPosition.X;
                    }

                    if (Settings.useArtificialIntelligence)
                    {
                        float scaleWinLoseImg = 1.0f;
                        // The first image shrinks to its normal size during the first second. The
                        // scale is 1000 / ms, so at 500 ms it is 2. After that it stays at 1.
                        if (leaveGameTimer.TotalMilliseconds < 1000)
                        {
                            scaleWinLoseImg = 1000.0f / (float)leaveGameTimer.TotalMilliseconds;
                        }
                        float scaleWinLoseImg2 = 0.0f;
                        // The second image is hidden for the first second, shrinks into place
                        // between 1 and 2 seconds, and stays at scale 1 after that.
                        if (leaveGameTimer.TotalMilliseconds > 1000 && leaveGameTimer.TotalMilliseconds < 2000)
                        {
                            scaleWinLoseImg2 = 1000.0f / ((float)leaveGameTimer.TotalMilliseconds - 1000);
                        }
                        else if (leaveGameTimer.TotalMilliseconds > 2000)
                        {
                            scaleWinLoseImg2 = 1.0f;
                        }
                        // The texture is split into four rows of equal height. The player uses row
                        // 0 for a win and row 1 for a loss. Beating the final opponent draws rows
                        // 2 and 3 together.
                        if (avatarList[0].AvatarPlayer.FinalPlacing == 0)
                        {
                            if (Settings.HighscoreOpponent != finalOpponentNumber)
                            {
                                spriteBatch.Draw(textureYouWinYouLose, new Vector2(Utility.GraphicsDeviceManager.PreferredBackBufferWidth / 2 - (float)textureYouWinYouLose.Width / 2 * scaleWinLoseImg,
                                            previousStatisticPosition.Y + 135 - (float)textureYouWinYouLose.Height / 4 / 2 * scaleWinLoseImg), new Rectangle(0, 0, textureYouWinYouLose.Width, textureYouWinYouLose.Height / 4), Color.White, 0f, Vector2.Zero, scaleWinLoseImg, SpriteEffects.None, 0);
                            }
                            else
                            {
                                spriteBatch.Draw(textureYouWinYouLose, new Vector2((float)Utility.GraphicsDeviceManager.PreferredBackBufferWidth / 2 - (float)textureYouWinYouLose.Width / 2 * scaleWinLoseImg,
                                             previousStatisticPosition.Y + 135f + ((float)textureYouWinYouLose.Height / 16) - (float)textureYouWinYouLose.Height / 4 / 2 * scaleWinLoseImg), new Rectangle(0, textureYouWinYouLose.Height / 4 * 2, textureYouWinYouLose.Width, textureYouWinYouLose.Height / 4), Color.White, 0f, Vector2.Zero, scaleWinLoseImg, SpriteEffects.None, 0);
                                spriteBatch.Draw(textureYouWinYouLose, new Vector2((float)Utility.GraphicsDeviceManager.PreferredBackBufferWidth / 2 - (float)textureYouWinYouLose.Width / 2 * scaleWinLoseImg2,
                                             previousStatisticPosition.Y + 135f + ((float)textureYouWinYouLose.Height / 4) - (float)textureYouWinYouLose.Height / 4 / 2 * scaleWinLoseImg2), new Rectangle(0, textureYouWinYouLose.Height / 4 * 3, textureYouWinYouLose.Width, textureYouWinYouLose.Height / 4), Color.White, 0f, Vector2.Zero, scaleWinLoseImg2, SpriteEffects.None, 0);
                            }
                        }
                        else
                        {
                            spriteBatch.Draw(textureYouWinYouLose, new Vector2(Utility.GraphicsDeviceManager.PreferredBackBufferWidth / 2 - (float)textureYouWinYouLose.Width / 2 * scaleWinLoseImg,
                                         previousStatisticPosition.Y + 135 - (float)textureYouWinYouLose.Height / 4 / 2 * scaleWinLoseImg), new Rectangle(0, textureYouWinYouLose.Height / 4, textureYouWinYouLose.Width, textureYouWinYouLose.Height / 4), Color.White, 0f, Vector2.Zero, scaleWinLoseImg, SpriteEffects.None, 0);
                        }
                    }
                }
            }        
            if (IsGameOver && LeaveGame)
            {
                // In local games the continue prompt is always shown. In networked games only the
                // host sees it, and clients are told to wait.
                if (networkSession == null)
                {

                    if (Settings.useArtificialIntelligence)
                    {
                        DrawPressAtoContinue(spriteBatch);
                    }
                    else
                    {
                        DrawPressAtoContinue(spriteBatch);
                    }
                }
                else
                {
                    if (networkSession.IsHost)
                    {
                        DrawPressAtoContinue(spriteBatch);
                    }
                    else
                    {
                        string clientWaitText = "Wait for host to return to lobby";
                        Vector2 clientWaitTextPos = new Vector2(Utility.GraphicsDeviceManager.PreferredBackBufferWidth / 2 - fontMiramonteBoldMedium.MeasureString(clientWaitText).X / 2, Utility.GraphicsDeviceManager.PreferredBackBufferHeight * 0.825f);
                        // Draw shadow
                        spriteBatch.DrawString(fontMiramonteBoldMedium, clientWaitText, clientWaitTextPos - Vector2.One, Color.Black);
                        spriteBatch.DrawString(fontMiramonteBoldMedium, clientWaitText, clientWaitTextPos + Vector2.One, Color.Black);

                        // Draw text
                        spriteBatch.DrawString(fontMiramonteBoldMedium, clientWaitText, clientWaitTextPos, Color.White);
                    }
                }
            }
        }

        public void DrawPressAtoContinue(SpriteBatch spriteBatch)
        {
            // The vertical position is given in the 1280x720 layout and multiplied by the width
            // scale factor; the horizontal one uses the preferred back buffer size read at startup.
            Vector2 pressAtoContinuePos = new Vector2(PreferredBackBufferWidth * 0.65f, defaultResolutionHeight * 0.825f);
            int buttonImgSpasing = 36;
            int pressAtoContinueYOffset = 15;
            float shadowScale = 1.0f;
            float scaleButtonImg = 0.36f;
            Color textColor = Color.White;
            Color buttonLittleShadowColor = Color.White;
            Color shadowColor = Color.Black;
            #region Display "Please select options to continue!"
            // Draw "Press" <Button Icon>
            spriteBatch.DrawString(
                fontController,
                "'",
                new Vector2(PreferredBackBufferWidth / 2 -                                                    // Position horizontal (left half of the screen)
                                       fontMiramonteBoldMedium.MeasureString("Press    to Continue").X / 2 +  // Start position text "Press"
                                       fontMiramonteBoldMedium.MeasureString("Press ").X,                    // Position "A" Button
                                       (pressAtoContinuePos.Y * PreferredBackBufferScaleWidth)),           // Position vertical (baseline)
                textColor,
                0,
                Vector2.Zero,
                scaleButtonImg,
                SpriteEffects.None,
                0);

            // These adjusted positions are used for the text below the button.
            pressAtoContinuePos.X += buttonImgSpasing;  // Add buttonImgSpasing to correct (tof of the 'A' button -> true X pos)
            pressAtoContinuePos.Y += pressAtoContinueYOffset;   // Add pressAtoContinueYOffset to correct (button centered in board)



            //-------Draw "Press to Continue" shadow-------
            //Left shadow
            spriteBatch.DrawString(
                fontMiramonteBoldMedium,
                "Press",
                new Vector2(PreferredBackBufferWidth / 2 -                                                        // Position horizontal (left half of the screen)
                                       fontMiramonteBoldMedium.MeasureString("Press    to Continue").X / 2,           // Start position text
                                       (pressAtoContinuePos.Y * PreferredBackBufferScaleWidth) - shadowScale),      // Move top of
                shadowColor,                                                                                     // the original
                0,                                                                                               // text
                Vector2.Zero,
                shadowScale,
                SpriteEffects.None,
                0);
            //Right shadow
            spriteBatch.DrawString(
                fontMiramonteBoldMedium,
                "Press",
                new Vector2(PreferredBackBufferWidth / 2 -                          
                                       fontMiramonteBoldMedium.MeasureString("Press    to Continue").X / 2,           
                                       (pressAtoContinuePos.Y * PreferredBackBufferScaleWidth) + shadowScale),      // Move down of
                shadowColor,                                                                                     // the original 
                0,                                                                                               // text
                Vector2.Zero,
                shadowScale,
                SpriteEffects.None,
                0);
            // Draw "Press" of "Press to Continue"
            spriteBatch.DrawString(
                fontMiramonteBoldMedium,
                "Press",
                new Vector2(PreferredBackBufferWidth / 2 -                        
                                       fontMiramonteBoldMedium.MeasureString("Press    to Continue").X / 2,           
                                       (pressAtoContinuePos.Y * PreferredBackBufferScaleWidth)),
                buttonLittleShadowColor,
                0,
                Vector2.Zero,
                shadowScale,
                SpriteEffects.None,
                0);
            // Draw "to Continue" shadow
            // Left shadow
            spriteBatch.DrawString(
                fontMiramonteBoldMedium,
                "to Continue",
                new Vector2(PreferredBackBufferWidth / 2 -                                                        // Position horizontal (left half of the screen)
                                       fontMiramonteBoldMedium.MeasureString("Press    to Continue").X / 2  +         // Start position text
                                       fontMiramonteBoldMedium.MeasureString("Press    ").X,                          // Correction used length "Press" + "   " (spacing)
                                       (pressAtoContinuePos.Y * PreferredBackBufferScaleWidth) - shadowScale),      // Move top of
                shadowColor,                                                                                     // the original
                0,                                                                                               // text
                Vector2.Zero,
                shadowScale,
                SpriteEffects.None,
                0);
            // Right shadow
            spriteBatch.DrawString(
                fontMiramonteBoldMedium,
                "to Continue",
                new Vector2(PreferredBackBufferWidth / 2 -
                                       fontMiramonteBoldMedium.MeasureString("Press    to Continue").X / 2 +       
                                       fontMiramonteBoldMedium.MeasureString("Press    ").X,
                                       (pressAtoContinuePos.Y * PreferredBackBufferScaleWidth) + shadowScale),      // Move down of
                shadowColor,                                                                                     // the original
                0,                                                                                               // text
                Vector2.Zero,
                shadowScale,
                SpriteEffects.None,
                0);
            // Draw "to Continue"
            spriteBatch.DrawString(
                fontMiramonteBoldMedium,
                "to Continue",
                new Vector2(PreferredBackBufferWidth / 2 -                        
                                       fontMiramonteBoldMedium.MeasureString("Press    to Continue").X / 2 +
                                       fontMiramonteBoldMedium.MeasureString("Press    ").X,         
                                       (pressAtoContinuePos.Y * PreferredBackBufferScaleWidth)),
                textColor,
                0,
                Vector2.Zero,
                shadowScale,
                SpriteEffects.None,
                0);
            #endregion
        }
        #endregion
    }
}
