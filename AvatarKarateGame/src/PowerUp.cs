/*
 * Describes one power-up: its type, a collision sphere and how long it lasts before expiring.
 * SetValues does all of the setup, so an instance can be reset in place as well as built fresh.
 */
using Microsoft.Xna.Framework;

namespace AvatarKarateGame
{
    public sealed class PowerUp
    {
        #region Enum

        public enum PowerUpTypeEnum
        {
            Health,
            Damage,
            Speed,
            _EnumLength
        }//PowerUpTypeEnum

        #endregion

        #region Fields
        public const float radius = 25;
        
        /// <summary>
        /// All durations and lifetimes are in milliseconds, so 20000 is 20 seconds.
        /// </summary>
        public const int speedPowerEffectUpDuration = 20000;//20 sec
        public const int strengthPowerEffectUpDuration = 20000;//20 sec

        public const int speedPowerUpLifeTime = 12000; //12 sec
        public const int strengthPowerUpLifeTime= 10000;//10 sec
        public const int healthPowerUpLifeTime = 8000;//8

        public Vector3 Position;
        public BoundingSphere powerUpBoundingSphere;

        public PowerUpTypeEnum PowerUpType;

        public int maxLifeTime;
        public int currentLifeTime;

        #endregion
 
        public PowerUp(Vector3 position, PowerUpTypeEnum powerUpType)
        {
            SetValues(position, powerUpType);
        }

        public void SetValues(Vector3 position, PowerUpTypeEnum powerUpType)
        {
            PowerUpType = powerUpType;

            // Every power-up sits at height 27 whatever Y is passed. The position parameter is a
            // copy, so the caller's vector is unchanged.
            position.Y = 27;
            Position = position;
            powerUpBoundingSphere.Center = position;
            // The sphere center sits 4 units higher, at 31, with radius 25.
            powerUpBoundingSphere.Center.Y += 4;
            powerUpBoundingSphere.Radius = radius;
            currentLifeTime = 0;

            // _EnumLength matches no case, so maxLifeTime keeps its previous value, or 0 on a
            // fresh instance.
            switch (PowerUpType)
            {
                case PowerUp.PowerUpTypeEnum.Health:
                    maxLifeTime = PowerUp.healthPowerUpLifeTime;
                    break;

                case PowerUp.PowerUpTypeEnum.Damage:
                    maxLifeTime = PowerUp.strengthPowerUpLifeTime;
                    break;

                case PowerUp.PowerUpTypeEnum.Speed:
                    maxLifeTime = PowerUp.speedPowerUpLifeTime;
                    break;
            }

        }
    }
}//namespace
