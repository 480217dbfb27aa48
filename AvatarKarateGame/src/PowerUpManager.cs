/*
 * Spawns, collects, expires and shares power-ups in the arena, with at most three present. In a
 * network session every peer checks pickups and lifetimes but only the host spawns; offline, all
 * three steps run only while IsActive. New spawns are queued for WritePowerUpToNetwork, and
 * clients add what ReadPowerUpFromNetwork receives. Removed power-ups go onto a stack and are
 * reused by later local spawns.
 */
#region Using Statements
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;

using UtilityLib;
#endregion

namespace AvatarKarateGame
{
    public sealed class PowerUpManager
    {
        #region private Variables

        /// <summary>
        /// Margin in world units kept between a spawn position and the arena border.
        /// </summary>
        private float distanceFromBorder = 20.0f;

        private Stack<PowerUp> powerUpPool = new Stack<PowerUp>();

        /// <summary>
        /// Per-slot spawn timers in milliseconds. Slot i only ticks on frames whose random spawn
        /// count is greater than i.
        /// </summary>
        private int[] powerUpRespawnCounter = new int[3] { 0, 0, 0 };
        private int[] currentRespawnTimer = new int[3] { 0, 0, 0 };

        private int powerUpIndex = 0;

        private const int powerUpHealthPoints = 400;
        private const int powerUpStrength = 3;
        private const float powerUpSpeed = 1.25f;
        private const int maxNumberOfPowerUps = 3;

        /// <summary>
        /// Set when the current power-up has been taken, so the index does not advance and no
        /// second avatar can take the same power-up.
        /// </summary>
        private bool powerUpCollision = false;

        private List<Avatar> avatarList;
        private PowerUp currentPowerUp;

        private List<PowerUp> networkPowerUps = new List<PowerUp>();
        #endregion

        #region public Variables
        public List<PowerUp> allPowerUps = new List<PowerUp>(3);
        #endregion

        public PowerUpManager(List<Avatar> avatarList)
        {
            this.avatarList = avatarList;
        }

        public void Update(GameTime gameTime, NetworkSession networkSession, bool IsActive)
        {
            if (networkSession != null) // networkgame
            {
                this.CheckCollisions(gameTime);
                this.CheckLifeTime(gameTime);

                if (networkSession.IsHost)
                {
                    this.SpawnNewPowerUps(gameTime);
                }
            }
            else if (IsActive) // Artificial intelligence game
            {
                this.CheckCollisions(gameTime);
                this.CheckLifeTime(gameTime);
                this.SpawnNewPowerUps(gameTime);
            }
        }

        /// <summary>
        /// Tests every power-up against each avatar's pad sphere, looked up by the avatar's list
        /// index; avatars with a null sphere array are skipped. The index advances only when
        /// nothing was taken, because RemoveAt shifts the next power-up into the same slot.
        /// </summary>
        public void CheckCollisions(GameTime gameTime)
        {
            powerUpIndex = 0;

            while (powerUpIndex < allPowerUps.Count)
            {
                // set powerUpCollision initial to false
                this.powerUpCollision = false;

                // check each player agains powerup
                for (int i = 0; i < avatarList.Count; i++)
                {
                    if (BoundingSphereAvatar.boundingSpherePlayer[i] != null)
                    {
                        if (!this.powerUpCollision &&
                            allPowerUps[powerUpIndex].powerUpBoundingSphere.Intersects(
                            BoundingSphereAvatar.boundingSpherePlayer[i][(int)ShortBoundingSphere.padCalculated]))
                        {
                            PowerUpCollision(i, avatarList[i].networkPlayer);
                        }
                    }
                }
                if (!this.powerUpCollision)
                {
                    this.powerUpIndex++;
                }
            }
        }

        private void PowerUpCollision(int index, bool networkPlayer)
        {
            PickPowerUp(index, allPowerUps[powerUpIndex].PowerUpType, networkPlayer);
            RemovePowerUp(powerUpIndex);
            this.powerUpCollision = true;
        }

        private void PickPowerUp(int playerIndex, PowerUp.PowerUpTypeEnum powerUpType, bool networkPlayer)
        {
            switch (powerUpType)
            {
                case PowerUp.PowerUpTypeEnum.Health:
                    // Health changes values only for local avatars. Every entry of the nested
                    // HitPoints arrays is lowered by 100 and floored at 0, so 250 becomes 150 and
                    // 60 becomes 0. The sound plays in either case.
                    if (!networkPlayer)
                    {
                        for (int i = 0; i < avatarList[playerIndex].AvatarPlayer.HitPoints.Length; i++)
                        {
                            for (int j = 0; j < avatarList[playerIndex].AvatarPlayer.HitPoints[i].Length; j++)
                            {
                                avatarList[playerIndex].AvatarPlayer.HitPoints[i][j] -= 100;
                                if (avatarList[playerIndex].AvatarPlayer.HitPoints[i][j] < 0)
                                {
                                    avatarList[playerIndex].AvatarPlayer.HitPoints[i][j] = 0;
                                }
                            }
                        }
                    }
                    SoundSystem.Play2DCueAndForget("powerup_health");
                    break;
                case PowerUp.PowerUpTypeEnum.Damage:
                    // Damage and speed also apply to network avatars, and their timers restart at
                    // 0 on each pickup.
                    avatarList[playerIndex].AvatarPlayer.HasStrengthPowerUp = true;
                    avatarList[playerIndex].AvatarPlayer.StrengthPowerUp = powerUpStrength;
                    avatarList[playerIndex].AvatarPlayer.strengthPowerUpTimer = 0;
                    SoundSystem.Play2DCueAndForget("powerup_power");
                    break;
                case PowerUp.PowerUpTypeEnum.Speed:
                    avatarList[playerIndex].AvatarPlayer.HasSpeedPowerUp = true;
                    avatarList[playerIndex].AvatarAnimator.SetAvatarSpecificSpeed(powerUpSpeed);
                    avatarList[playerIndex].AvatarPlayer.speedPowerUpTimer = 0;
                    SoundSystem.Play2DCueAndForget("powerup_speed");
                    break;
            }
        }

        /// <summary>
        /// Adds the frame's milliseconds to each power-up and removes it once its lifetime has
        /// passed. It uses the same no-advance-after-removal loop as CheckCollisions.
        /// </summary>
        private void CheckLifeTime(GameTime gameTime)
        {
            powerUpIndex = 0;

            while (powerUpIndex < allPowerUps.Count)
            {
                // update LifeTime counter
                allPowerUps[powerUpIndex].currentLifeTime +=
                    gameTime.ElapsedGameTime.Milliseconds;

                // check LifeTime counter of each PowerUp
                if (allPowerUps[powerUpIndex].currentLifeTime >
                    allPowerUps[powerUpIndex].maxLifeTime)
                {
                    RemovePowerUp(powerUpIndex);
                }
                else
                {
                    powerUpIndex++;
                }
            }
        }

        private void SpawnNewPowerUps(GameTime gameTime)
        {
            // Example: with one power-up present, Next(3) gives 0, 1 or 2 slots to tick this
            // frame. Each ticked slot whose counter passes its timer spawns one power-up.
            if (allPowerUps.Count < maxNumberOfPowerUps)
            {
                int spawnPowerUps = Utility.Random.Next(
                    maxNumberOfPowerUps - allPowerUps.Count + 1);
                for (int i = 0; i < spawnPowerUps; i++)
                {
                    powerUpRespawnCounter[i] += gameTime.ElapsedGameTime.Milliseconds;
                    // Timers start at 0, so a slot spawns on its first tick with nonzero elapsed
                    // time. Later timers run from 10000 to 14999 ms.
                    if (powerUpRespawnCounter[i] > currentRespawnTimer[i])
                    {
                        if (powerUpPool.Count > 0)
                        {
                            // A pooled power-up is given a new position and a random type drawn
                            // from all values below _EnumLength.
                            currentPowerUp = powerUpPool.Pop();
                            currentPowerUp.SetValues(GetPowerUpSpawnPosition(),
                                (PowerUp.PowerUpTypeEnum)Utility.Random.Next((int)PowerUp.PowerUpTypeEnum._EnumLength));
                        }
                        else
                        {
                            currentPowerUp = new PowerUp(GetPowerUpSpawnPosition(),
                                (PowerUp.PowerUpTypeEnum)Utility.Random.Next((int)PowerUp.PowerUpTypeEnum._EnumLength));
                        }

                        // Checked again because earlier slots in this loop may already have
                        // reached the cap.
                        if (allPowerUps.Count < maxNumberOfPowerUps)
                        {
                            this.allPowerUps.Add(currentPowerUp);
                            this.networkPowerUps.Add(currentPowerUp);
                        }

                        this.powerUpRespawnCounter[i] = 0;
                        this.currentRespawnTimer[i] = Utility.Random.Next(10000, 15000);
                    }
                }
            }
        }

        /// <summary>
        /// Determines if there are powerUps to SEND
        /// </summary>
        public bool PowerUpsToSend()
        {
            return networkPowerUps.Count > 0;
        }

        /// <summary>
        /// Method for Servers To Write PowerUps and to SEND
        /// </summary>
        public void WritePowerUpToNetwork(PacketWriter packetWriter)
        {
            if (networkPowerUps.Count > 0)
            {
                // Layout: the count as one byte, then a position and a type byte for each
                // power-up. ReadPowerUpFromNetwork reads the same layout.
                packetWriter.Write((byte)networkPowerUps.Count);
                for (int i = 0; i < networkPowerUps.Count; i++)
                {
                    packetWriter.Write(this.networkPowerUps[i].Position);
                    packetWriter.Write((byte)this.networkPowerUps[i].PowerUpType);
                }
            }
            // The queue is emptied after writing, so each spawn is sent once.
            networkPowerUps.Clear();
        }

        /// <summary>
        /// Method for Clients to READ powerUps after arrival from Server
        /// </summary>
        public void ReadPowerUpFromNetwork(PacketReader packetReader)
        {
            // Must be called where WritePowerUpToNetwork placed its count in the packet. Received
            // power-ups are created new rather than taken from the pool.
            byte amount = packetReader.ReadByte();

            for (int i = 0; i < amount; i++)
            {
                Vector3 position = packetReader.ReadVector3();
                PowerUp.PowerUpTypeEnum type = (PowerUp.PowerUpTypeEnum)packetReader.ReadByte();

                this.allPowerUps.Add(new PowerUp(position, type));
            }
        }

        private void RemovePowerUp(PowerUp powerUp)
        {
            powerUpPool.Push(powerUp);
            allPowerUps.Remove(powerUp);
        }

        private void RemovePowerUp(int index)
        {
            powerUpPool.Push(allPowerUps[index]);
            allPowerUps.RemoveAt(index);
        }

        public void RemoveAllPowerUps()
        {
            // Walks backwards so that RemoveAt does not shift entries still to be visited; each
            // removed power-up goes back to the pool.
            for (int i = allPowerUps.Count - 1; i >= 0; i--)
            {
                RemovePowerUp(i);
            }
            allPowerUps.Clear();
        }

        private Vector3 GetPowerUpSpawnPosition()
        {
            Vector3 newPosition = Vector3.Zero;
            // Every power-up sits at Y = 27, so the spacing check below compares at that height.
            newPosition.Y = 27.0f;

            bool spawnPowerUp = true;

            // Draws positions until none lies within 25 units of an existing power-up (625 is 25
            // squared). X is inset by 20 from the corners, and Z uses the corners' Y values; for
            // example, corners at X -300 and 300 give X from -280 to 279.
            do
            {
                spawnPowerUp = true;

                newPosition.X = Utility.Random.Next(
                    (int)(Settings.UpperLeftCorner.X + this.distanceFromBorder),
                    (int)(Settings.LowerRightCorner.X - this.distanceFromBorder));
                newPosition.Z = Utility.Random.Next(
                    (int)(Settings.UpperLeftCorner.Y + this.distanceFromBorder),
                    (int)(Settings.LowerRightCorner.Y - this.distanceFromBorder));

                for (int i = 0; i < allPowerUps.Count; i++)
                {
                    if (Vector3.DistanceSquared(allPowerUps[i].Position, newPosition) <
                        625.0f)
                    {
                        spawnPowerUp = false;
                    }
                }
            }
            while (!spawnPowerUp);

            return newPosition;
        }
    }
}
