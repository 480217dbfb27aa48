/*
 * Drives a computer-controlled fighter by writing thumbstick and button values into its animator
 * and input, as if a pad were held. Update runs every frame: it clears the current button and
 * refreshes the action shares, and on every fourth frame it calls UpdateAvatarAi. That method
 * picks a state from the distance to the player, then moves, turns or fights. Each chosen action
 * increments a counter in pressedButtons, and those counts feed back into later choices.
 * SetPlayerAvatar and SetAiAvatar must both be called before the first Update.
 */
#region Using Statements
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;

using UtilityLib;
#endregion

namespace AvatarKarateGame
{
    public sealed class ArtificialIntelligence
    {
        #region Enums
        public enum AvatarAiState
        {
            Chasing,
            Caught,
            Wander,
            Evading,
            PowerUp,
        }
        #endregion

        #region Constants
        /// <summary>
        /// Distances between the two avatars' positions: beyond 450 the AI wanders, between 83 and
        /// 450 it chases, and within 83 it is caught and fights.
        /// </summary>
        private const float AiChaseDistance = 450.0f;
        private const float AiCaughtDistance = 83.0f;
        /// <summary>
        /// Width of the dead band around both limits. Half of it (4.5) shifts the limits depending
        /// on the current state, so the state does not flip on every update when the distance
        /// hovers at a limit.
        /// </summary>
        private const float AiHysteresis = 9.0f;
        #endregion 

        #region PublicVariables
        public AvatarAiState aiState;
        #endregion 

        #region privateVariables
        private Avatar aiControlledAvatar;
        private Avatar playerAvatar;

        private Vector3 moveDirection;

        private bool updateAi;
        /// <summary>
        /// With 4, UpdateAvatarAi runs on every fourth call of Update. Timers fed from it therefore
        /// see only one frame's elapsed time per four frames.
        /// </summary>
        private int framesBetweenUpdates = 4;
        private int framesSinceLastUpdate;

        private Vector3 previousAiPosition;
        /// <summary>
        /// Counts chasing updates in which the position did not change. It is not cleared when the
        /// AI moves again, only once it exceeds 5 or on ResetAi.
        /// </summary>
        private int positionCounter;

        /// <summary>
        /// Milliseconds collected in the Caught state until the level's action delay has passed.
        /// </summary>
        private int delayCounter;

        /// <summary>
        /// Indexed by a customAiSettings value (0 to 3). An action stays a candidate only while its
        /// share of the recorded actions is below this percent, so 0 turns it off.
        /// </summary>
        private readonly int[] actionPercentages = new int[] { 0, 10, 25, 75 };
        // in milliseconds
        private readonly int[] aiActionDelays = new int[] { 60, 40, 20, 10 };
        /// <summary>
        /// Like aiActionDelays, this is indexed by (int)Settings.currentAiLevel, so the level must
        /// map to 0 to 3. Each entry is the percent of attacked moments in which the AI strikes
        /// back instead of defending.
        /// </summary>
        private readonly int[] aiAttacksWhenAttackedRatio = new int[] { 10, 20, 30, 40 };
        #endregion

        #region public variables

        /// <summary>
        /// When true, the next FightBehaviour call uses the random routines and then clears the
        /// flag, so only that one call is random unless the flag is set again.
        /// </summary>
        public bool useRandomAi = true;

        // the first three are for blocking / evading, the others for attacking
        public int[] pressedButtons = new int[7];
        public float[] pressedButtonsPercentages = new float[7];

        // 0 = Attacked, 1 = Not Attacked
        private int[] AiAttacksWhenAttacked = new int[] { 0, 0 };
        private float[] AiAttacksWhenAttackedPercentages = new float[] { 0, 0 };

        private List<int> nextActions = new List<int>();

        /// <summary>
        /// One setting per action index, each 0 to 3, used as an index into actionPercentages; a
        /// value outside that range throws in CalculateNextAction.
        /// </summary>
        public int[] customAiSettings = new int[7];
        #endregion

        #region random settings

        /// <summary>
        /// Easy level only: milliseconds of walking before a pause, first drawn from 1000 to 2000
        /// inclusive, and the pause length, 150 to 600 inclusive.
        /// </summary>
        private int walkDelay = Utility.Random.Next(1000, 2000 + 1);
        private int stopDuration = Utility.Random.Next(150, 600 + 1);

        private bool stopMovement = false;
        private int walkDelayCounter = 0;
        private int stopDurationCounter = 0;
        #endregion

        public ArtificialIntelligence()
        {
            this.aiState = AvatarAiState.Wander;
        }

        public void SetPlayerAvatar(Avatar playerAvatar)
        {
            this.playerAvatar = playerAvatar;
        }

        public void SetAiAvatar(Avatar aiAvatar)
        {
            this.aiControlledAvatar = aiAvatar;
        }

        public void Update(GameTime gameTime)
        {
            this.updateAi = false;
            // prüft, wann die enemy AI aktualisiert werden soll
            this.framesSinceLastUpdate++;
            if (this.framesSinceLastUpdate >= this.framesBetweenUpdates)
            {
                this.updateAi = true;
                this.framesSinceLastUpdate = 0;
            }

            // The current button is cleared at the start of every frame, so a press set by the AI
            // lasts only until the next Update.
            this.aiControlledAvatar.AvatarInput.ButtonPressedCurrent = Button.None;
            aiControlledAvatar.AvatarInput.UpdateButtonQueue();

            // recalculate percentages for the players actions
            float sum = 0;
            for (int i = 0; i < pressedButtons.Length; i++)
            {
                sum += pressedButtons[i];
            }
            for (int i = 0; i < pressedButtonsPercentages.Length; i++)
            {
                // Example: counts {2,0,0,1,1,0,0} sum to 4, which gives shares of 50, 0, 0, 25,
                // 25, 0 and 0.
                pressedButtonsPercentages[i] = pressedButtons[i] / (sum / 100.0f);
            }

            // recalculate percentages for the players actions if he got attacked
            sum = 0;
            for (int i = 0; i < AiAttacksWhenAttacked.Length; i++)
            {
                sum += AiAttacksWhenAttacked[i];
            }
            for (int i = 0; i < AiAttacksWhenAttackedPercentages.Length; i++)
            {
                AiAttacksWhenAttackedPercentages[i] = AiAttacksWhenAttacked[i] / (sum / 100.0f);
            }

            if (this.updateAi && 
                !aiControlledAvatar.AvatarPlayer.IsFainting && 
                !GamePlay.IsGameOver)
            {
                UpdateAvatarAi(gameTime);
            }

            // Fainting resets the AI on every frame it lasts, so the AI resumes in Wander with
            // cleared counters. A reload request is also answered with a reset, and its shared
            // static flag is cleared here.
            if (aiControlledAvatar.AvatarPlayer.IsFainting)
            {
                ResetAi();
                return;
            }
            else if (AvatarPlayer.playReloadAnimation)
            {
                ResetAi();
                AvatarPlayer.playReloadAnimation = false;
            }
        }

        private void UpdateAvatarAi(GameTime gameTime)
        {
            float chaseDistance = AiChaseDistance;
            float caughtDistance = AiCaughtDistance;
            // Example: while Chasing the limits become 454.5 and 78.5, so a chasing AI at distance
            // 80 keeps chasing. While Caught the caught limit becomes 87.5, so a caught AI at 85
            // stays caught.
            if (aiState == AvatarAiState.Chasing)
            {
                chaseDistance += AiHysteresis / 2.0f;
                caughtDistance -= AiHysteresis / 2.0f;
            }
            else if (aiState == AvatarAiState.Caught)
            {
                caughtDistance += AiHysteresis / 2.0f;
            }

            float playerDistance = Vector3.Distance(this.aiControlledAvatar.AvatarMovement.Position,
                this.playerAvatar.AvatarMovement.Position);
            if (playerDistance > chaseDistance)
            {
                this.aiState = AvatarAiState.Wander;
            }
            else if (playerDistance > caughtDistance)
            {
                this.aiState = AvatarAiState.Chasing;
            }
            else
            {
                this.aiState = AvatarAiState.Caught;
            }

            if (this.aiState == AvatarAiState.Chasing)
            {
                ResetButtons();

                if (previousAiPosition == aiControlledAvatar.AvatarMovement.Position)
                {
                    positionCounter++;
                }

                previousAiPosition = aiControlledAvatar.AvatarMovement.Position;

                // Once six unchanged updates have been counted, the AI heads for the world origin
                // for one update instead of at the player, then resumes chasing.
                if (positionCounter > 5)
                {
                    positionCounter = 0;

                    this.moveDirection = Vector3.Normalize(Vector3.Zero - 
                        aiControlledAvatar.AvatarMovement.Position);

                    MoveAI(this.moveDirection, gameTime);
                }
                else
                {
                    this.moveDirection = Vector3.Normalize(playerAvatar.AvatarMovement.Position - 
                        aiControlledAvatar.AvatarMovement.Position);
                    MoveAI(this.moveDirection, gameTime);
                }
            }
            else if (this.aiState == AvatarAiState.Wander)
            {
                ResetButtons();

                this.moveDirection = Vector3.Normalize(Vector3.Zero - 
                    aiControlledAvatar.AvatarMovement.Position);
                
                MoveAI(this.moveDirection, gameTime);
            }
            else if (this.aiState == AvatarAiState.Evading)
            {
                ResetButtons();
                // check for walls
                if (aiControlledAvatar.AvatarPlayer.IsLeftBorderHit ||
                    aiControlledAvatar.AvatarPlayer.IsRightBorderHit ||
                    aiControlledAvatar.AvatarPlayer.IsLowerBorderHit ||
                    aiControlledAvatar.AvatarPlayer.IsUpperBorderHit)
                {
                    // Touching any arena border ends evading. No move is made on this update; the
                    // next update picks the state from the distance again.
                    this.aiState = AvatarAiState.Chasing;
                }
                else
                {
                    // moves the avatar away from the players avatar
                    Vector3 moveDirection = 2.0f * this.aiControlledAvatar.AvatarMovement.Position -
                        this.playerAvatar.AvatarMovement.Position;
                    moveDirection.Normalize();
                    this.MoveAI(moveDirection, gameTime);
                }
            }
            else // AiState == Caught 
            {
                // The AI stands still while caught and acts only once the level's delay has
                // passed. While the player faints or is hit, it takes no action and releases its
                // buttons.
                StopAI();
                if (!playerAvatar.AvatarPlayer.IsFainting && !playerAvatar.AvatarPlayer.IsHitted)
                {
                    // Only AI frames add time. At 16 ms per frame and level index 0 (60 ms), the
                    // counter reaches 64 after four AI updates, so the AI acts about every 16
                    // frames.
                    delayCounter += gameTime.ElapsedGameTime.Milliseconds;

                    if (delayCounter >
                        aiActionDelays[(int)Settings.currentAiLevel])
                    {
                        // turn towards the player
                        if (!CheckEnemyPlayerFacingAndPosition())
                        {
                            // Turning and fighting never happen on the same step; a step spent
                            // turning pushes the action to the next time the delay elapses.
                            TurnToEnemyPlayer();
                        }
                        else // do action against the enemy player
                        {
                            FightBehaviour();
                        }

                        delayCounter = 0;
                    }
                }
                else
                {
                    ResetButtons();
                }
            }
        }

        /// <summary>
        /// Returns the AI to its starting behaviour. It releases buttons, aims the stick from the
        /// start position toward the origin, and clears the state, the stuck counter, the action
        /// delay and the Easy-level pause timers.
        /// </summary>
        private void ResetAi()
        {
            ResetButtons();

            this.moveDirection = -Vector3.Normalize(aiControlledAvatar.AvatarMovement.StartPosition);
            aiControlledAvatar.AvatarAnimator.LeftThumbStickDirection =
                new Vector2(-this.moveDirection.X, this.moveDirection.Z);

            this.aiState = AvatarAiState.Wander;
            positionCounter = 0;
            delayCounter = 0;

            stopMovement = false;
            stopDurationCounter = 0;
            walkDelayCounter = 0;
        }

        /// <summary>
        /// Turns a world direction into stick input: Y is dropped and X is negated, the same (-X,
        /// Z) mapping ResetAi uses. Nothing moves until the avatar reports that it is fully loaded.
        /// </summary>
        private void MoveAI(Vector3 moveDirection, GameTime gameTime)
        {
            if (aiControlledAvatar.IsLoadedCompletly)
            {
                // On Easy, the AI walks for walkDelay ms and stands for stopDuration ms, then
                // draws new lengths: a pause of 150 to 600 ms and a walk of 1000 to 3000 ms. The
                // upper bound of Next is exclusive. Time only builds up on calls to MoveAI.
                if (Settings.currentAiLevel == AiLevel.Easy) // if ai level easy
                {
                    if (!stopMovement)
                    {
                        walkDelayCounter += gameTime.ElapsedGameTime.Milliseconds;

                        if (walkDelayCounter > walkDelay)
                        {
                            stopMovement = true;
                        }
                    }

                    if (stopMovement)
                    {
                        stopDurationCounter += gameTime.ElapsedGameTime.Milliseconds;

                        StopAI();

                        // Example: with stopDuration 300 and 16 ms added per call, 18 calls reach
                        // 288 ms, so the pause ends on the 19th call at 304 ms.
                        if (stopDurationCounter > stopDuration)
                        {
                            stopMovement = false;
                            stopDurationCounter = 0;
                            stopDuration = Utility.Random.Next(150, 601);

                            walkDelayCounter = 0;
                            walkDelay = Utility.Random.Next(1000, 3001);
                        }
                    }
                    else
                    {
                        aiControlledAvatar.AvatarAnimator.LeftThumbstickMoved = true;
                        aiControlledAvatar.AvatarAnimator.LeftThumbStickLength = 0.25f;
                        aiControlledAvatar.AvatarAnimator.LeftThumbStickDirection =
                            new Vector2(-moveDirection.X, moveDirection.Z);
                    }
                }
                else
                {
                    // Levels other than Easy walk without pauses, at the same stick length of
                    // 0.25.
                    aiControlledAvatar.AvatarAnimator.LeftThumbstickMoved = true;
                    aiControlledAvatar.AvatarAnimator.LeftThumbStickLength = 0.25f;
                    aiControlledAvatar.AvatarAnimator.LeftThumbStickDirection =
                        new Vector2(-moveDirection.X, moveDirection.Z);
                }
            }
            else
            {
                StopAI();
            }
        }

        private void StopAI()
        {
            aiControlledAvatar.AvatarAnimator.LeftThumbstickMoved = false;
            aiControlledAvatar.AvatarAnimator.LeftThumbStickLength = 0.0f;
        }

        /// <summary>
        /// A held trigger is signalled as released before TriggerPressed is cleared. The queued
        /// next button is also cleared.
        /// </summary>
        private void ResetButtons()
        {
            if (aiControlledAvatar.AvatarAnimator.TriggerPressed)
            {
                aiControlledAvatar.AvatarAnimator.TriggerReleased = true;
            }

            aiControlledAvatar.AvatarAnimator.TriggerPressed = false;
            aiControlledAvatar.AvatarInput.ButtonPressedNext = Button.None;
        }

        /// <summary>
        /// True when the two avatars' forward vectors are more than 90 degrees apart (negative dot
        /// product); where the avatars stand is not considered.
        /// </summary>
        private bool CheckEnemyPlayerFacing()
        {
            bool enemyPlayerFacing = false;

            float facing = Vector3.Dot(playerAvatar.AvatarMovement.WorldNormalized.Forward,
                aiControlledAvatar.AvatarMovement.WorldNormalized.Forward);

            if (facing < 0)
            {
                enemyPlayerFacing = true;
            }

            return enemyPlayerFacing;
        }

        /// <summary>
        /// Uses the flattened vector from the body sphere of boundingSpherePlayer[1] to that of
        /// [0]. Returns true when the AI's forward has a positive dot product with it.
        /// </summary>
        private bool CheckEnemyPlayerFacingAndPosition()
        {
            bool enemyPlayerFacing = false;

            Vector3 toTarget = BoundingSphereAvatar.boundingSpherePlayer[0][(int)ShortBoundingSphere.bodySummation].Center -
                BoundingSphereAvatar.boundingSpherePlayer[1][(int)ShortBoundingSphere.bodySummation].Center;

            toTarget.Y = 0;

            float CombinedFacing = Vector3.Dot(toTarget,
                aiControlledAvatar.AvatarMovement.WorldNormalized.Forward);

            if (CombinedFacing > 0)
            {
                enemyPlayerFacing = true;
            }

            return enemyPlayerFacing;
        }

        private void TurnToEnemyPlayer()
        {
            // turns avatar towards enemy
            Vector3 toTarget = Vector3.Normalize(playerAvatar.AvatarMovement.WorldNormalized.Translation -
                aiControlledAvatar.AvatarMovement.WorldNormalized.Translation);

            // Flattening happens before the offset below, so the stored forward ends up with Y =
            // 0.01 and a length slightly off 1.
            toTarget.Y = 0;

            // needed for the Leg animation to work correctly
            // otherwise a angle cannot be calculated correctly
            // by Vector3.Dot
            toTarget += Vector3.One * 0.01f;

            // assign this angle to aiController
            this.aiControlledAvatar.AvatarMovement.WorldNormalized.Forward = toTarget;
        }

        private void FightBehaviour()
        {
            if (useRandomAi)
            {
                RandomBehaviour();
                useRandomAi = false;
            }
            else
            {
                if (playerAvatar.AvatarPlayer.IsAttacking)
                {
                    // Example with ratio 20 (level index 1): after striking back in 1 of 10
                    // attacked moments (10 %), the AI strikes again and counts slot 0. At 2 of 8
                    // (25 %) it counts slot 1 instead.
                    if (AiAttacksWhenAttackedPercentages[0] < aiAttacksWhenAttackedRatio[(int)Settings.currentAiLevel])
                    {
                        AiAttacksWhenAttacked[0] += 1;

                        this.Attack((AiAction)CalculateNextAction(true));
                    }
                    else
                    {
                        AiAttacksWhenAttacked[1] += 1;

                        // Defence is tried only if one of the first three settings is above 0 and
                        // the facing test holds. Otherwise the AI attacks, even though the moment
                        // was counted as not striking back.
                        if (customAiSettings[0] > 0 || customAiSettings[1] > 0 || customAiSettings[2] > 0)
                        {
                            bool enemyplayerfacing = CheckEnemyPlayerFacing();

                            if (enemyplayerfacing)
                            {
                                this.Defence((AiAction)CalculateNextAction(false));
                            }
                            else
                            {
                                this.Attack((AiAction)CalculateNextAction(true));
                            }
                        }
                        else
                        {
                            this.Attack((AiAction)CalculateNextAction(true));
                        }
                    }
                }
                else
                {
                    this.Attack((AiAction)CalculateNextAction(true));
                }
            }
            // The chosen button enters the queue right away, in addition to the queue update at
            // the start of Update.
            aiControlledAvatar.AvatarInput.UpdateButtonQueue();
        }

        /// <summary>
        /// Attacking looks at indices 3 to 6 inclusive and defending at 0 to 3 inclusive, so index
        /// 3 is a candidate in both. Each index qualifies while its share is below
        /// actionPercentages[customAiSettings[i]]; one qualifying index is drawn at random,
        /// otherwise DoNothing.
        /// </summary>
        private int CalculateNextAction(bool active)
        {
            int start;
            int end;

            if (active)
            {
                start = 3;
                end = 6;
            }
            else
            {
                start = 0;
                end = 3;
            }

            nextActions.Clear();

            for (int i = start; i <= end; i++)
            {
                int act = customAiSettings[i];
                // Example: setting 2 gives a limit of 25, so an action at 20 % stays a candidate
                // and one at 30 % does not. Setting 0 never qualifies.
                if (pressedButtonsPercentages[i] < actionPercentages[act])
                {
                    nextActions.Add(i);
                }
            }
            if (nextActions.Count > 0)
            {
                return nextActions[Utility.Random.Next(nextActions.Count)];
            }
            else
            {
                return (int)AiAction.DoNothing;
            }
        }

        /// <summary>
        /// Performes the given attack
        /// </summary>
        private void Attack(AiAction aiAction)
        {
            // Any held block is released first. An action that the switch below does not list gets
            // only this release and is not counted.
            if (aiControlledAvatar.AvatarAnimator.TriggerPressed)
            {
                aiControlledAvatar.AvatarAnimator.TriggerReleased = true;
            }
            aiControlledAvatar.AvatarAnimator.TriggerPressed = false;

            switch (aiAction)
            {
                case AiAction.DoNothing:
                    // no Button pressed
                    aiControlledAvatar.AvatarInput.ButtonPressedCurrent = Button.None;

                    pressedButtons[(int)AiAction.DoNothing] += 1;

                    break;
                case AiAction.Punch:
                    // A Button press for punch
                    aiControlledAvatar.AvatarInput.ButtonPressedCurrent = Button.A;

                    pressedButtons[(int)AiAction.Punch] += 1;

                    break;
                case AiAction.Kick:
                    // B Button press for kick
                    aiControlledAvatar.AvatarInput.ButtonPressedCurrent = Button.B;
                    
                    pressedButtons[(int)AiAction.Kick] += 1;

                    break;
                case AiAction.TurnKick:
                    // X Button press for turn kick
                    aiControlledAvatar.AvatarInput.ButtonPressedCurrent = Button.X;
                    
                    pressedButtons[(int)AiAction.TurnKick] += 1;
                    
                    break;
            }
        }

        private void Defence(AiAction aiAction)
        {
            switch (aiAction)
            {
                case AiAction.DoNothing:
                    aiControlledAvatar.AvatarInput.ButtonPressedCurrent = Button.None;
                    
                    pressedButtons[(int)AiAction.DoNothing] += 1;
                    
                    break;
                case AiAction.Block:
                    this.Block();

                    break;
                case AiAction.Evade:
                    this.SideStep();

                    break;
                case AiAction.Jump:
                    aiControlledAvatar.AvatarInput.ButtonPressedCurrent = Button.Y;
                    
                    pressedButtons[(int)AiAction.Jump] += 1;
                    
                    break;
            }
        }

        /// <summary>
        /// Performes a blocking
        /// </summary>
        private void Block()
        {
            // Blocking is a held trigger rather than a button press. Within this class it is
            // released by Attack, RandomAttack or ResetButtons.
            aiControlledAvatar.AvatarAnimator.TriggerPressed = true;

            pressedButtons[(int)AiAction.Block] += 1;
        }

        /// <summary>
        /// Performes a sidestep evade
        /// </summary>
        private void SideStep()
        {
            switch (Utility.Random.Next(2))
            {
                case 0:
                    aiControlledAvatar.AvatarInput.ButtonPressedCurrent = Button.LeftShoulder;
                    pressedButtons[(int)AiAction.Evade] += 1;
                    break;
                case 1:
                    aiControlledAvatar.AvatarInput.ButtonPressedCurrent = Button.RightShoulder;
                    pressedButtons[(int)AiAction.Evade] += 1;
                    break;
            }
        }


        // The following methodes are used to test a random behaviour

        private void RandomBehaviour()
        {
            if (playerAvatar.AvatarPlayer.IsAttacking)
            {
                bool enemyplayerfacing = CheckEnemyPlayerFacing();

                if (enemyplayerfacing)
                {
                    // Next(3) yields 0, 1 or 2: a block with chance 1/3 and a random evade with
                    // chance 2/3.
                    switch (Utility.Random.Next(3))
                    {
                        case 0:
                            this.Block();
                            break;
                        case 1:
                        case 2:
                            this.RandomEvade();
                            break;
                    }
                }
                else
                {
                    this.RandomAttack();
                }
            }
            else
            {
                this.RandomAttack();
            }
        }

        /// <summary>
        /// Performes a random attack
        /// </summary>
        private void RandomAttack()
        {
            if (aiControlledAvatar.AvatarAnimator.TriggerPressed)
            {
                aiControlledAvatar.AvatarAnimator.TriggerReleased = true;
            }
            aiControlledAvatar.AvatarAnimator.TriggerPressed = false;

            // Punch, kick or nothing, each with chance 1/3; the random attack never uses a turn
            // kick.
            switch (Utility.Random.Next(3))
            {
                case 0:
                    // A Button - Punch
                    aiControlledAvatar.AvatarInput.ButtonPressedCurrent = Button.A;
                    pressedButtons[(int)AiAction.Punch] += 1;
                    break;
                case 1:
                    // B Button - Kick
                    aiControlledAvatar.AvatarInput.ButtonPressedCurrent = Button.B;
                    pressedButtons[(int)AiAction.Kick] += 1;
                    break;
                case 2:
                    // no Button
                    aiControlledAvatar.AvatarInput.ButtonPressedCurrent = Button.None;
                    pressedButtons[(int)AiAction.DoNothing] += 1;
                    break;
            }
        }

        private void RandomEvade()
        {
            // Four equal outcomes, each with chance 1/4: step left, step right, jump or nothing.
            switch (Utility.Random.Next(4))
            {
                case 0:
                    // Left Should Button - SideStep left
                    aiControlledAvatar.AvatarInput.ButtonPressedCurrent = Button.LeftShoulder;
                    pressedButtons[(int)AiAction.Evade] += 1;
                    break;
                case 1:
                    // Right Should Button - Sidestep right
                    aiControlledAvatar.AvatarInput.ButtonPressedCurrent = Button.RightShoulder;
                    pressedButtons[(int)AiAction.Evade] += 1;
                    break;
                case 2:
                    // Y Button - Jump
                    aiControlledAvatar.AvatarInput.ButtonPressedCurrent = Button.Y;
                    pressedButtons[(int)AiAction.Jump] += 1;
                    break;
                case 3:
                    // no Button
                    aiControlledAvatar.AvatarInput.ButtonPressedCurrent = Button.None;
                    pressedButtons[(int)AiAction.DoNothing] += 1;
                    break;
            }
        }
    }
}
