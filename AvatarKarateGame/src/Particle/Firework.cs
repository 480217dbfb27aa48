#region Using Statements
using System;
using Microsoft.Xna.Framework;
using UtilityLib;
#endregion

namespace Particle
{
    /// <summary>
    /// One firework rocket: it rises from behind the arena leaving a trail, and when its fuse has
    /// burnt down it bursts into a ball of stars.
    /// </summary>
    public class Firework
    {
        #region Fields
        private const float trailParticlesPerSecond = 60.0f;

        private const int starAmount = 80;

        /// <summary>
        /// Pulls the rocket down while it rises, in units per second squared.
        /// </summary>
        private static readonly Vector3 rocketGravity = new Vector3(0, -100, 0);

        private ParticleSystem starBurst;

        private ParticleEmitter trailEmitter;

        private Vector3 position;

        private Vector3 velocity;

        /// <summary>
        /// Seconds left until the burst.
        /// </summary>
        private float fuseTime;
        #endregion

        #region Methods
        /// <summary>
        /// Constructor. The rocket starts on the ground at a random place behind the arena with a
        /// random, mostly upward speed and a fuse of 1 to 2 seconds.
        /// </summary>
        public Firework(ParticleSystem rocketTrail, ParticleSystem starBurst)
        {
            this.starBurst = starBurst;

            position = new Vector3(Utility.Random.Next(-300, 301), 0, Utility.Random.Next(-450, -249));
            velocity = new Vector3(Utility.Random.Next(-30, 31), Utility.Random.Next(350, 451), Utility.Random.Next(-30, 31));
            fuseTime = 1.0f + (float)Utility.Random.NextDouble();

            trailEmitter = new ParticleEmitter(rocketTrail, trailParticlesPerSecond, position);
        }

        /// <summary>
        /// Moves the rocket one step and lays its trail. On the step its fuse runs out it bursts
        /// and returns false, so the caller drops it.
        /// </summary>
        public bool Update(GameTime gameTime)
        {
            float elapsedTime = (float)gameTime.ElapsedGameTime.TotalSeconds;

            velocity += rocketGravity * elapsedTime;
            position += velocity * elapsedTime;
            trailEmitter.Update(gameTime, position);

            fuseTime -= elapsedTime;
            if (fuseTime > 0)
                return true;

            for (int i = 0; i < starAmount; i++)
            {
                // An evenly spread direction: a random height from -1 to 1 and a random angle
                // around the vertical axis.
                float height = (float)(Utility.Random.NextDouble() * 2.0 - 1.0);
                float angle = (float)(Utility.Random.NextDouble() * MathHelper.TwoPi);
                float radius = (float)Math.Sqrt(1.0f - height * height);
                Vector3 direction = new Vector3(radius * (float)Math.Cos(angle), height, radius * (float)Math.Sin(angle));

                // The stars keep a fifth of the rocket's speed and fly out at 80 to 120.
                starBurst.AddParticle(position, velocity * 0.2f + direction * Utility.Random.Next(80, 121));
            }

            return false;
        }
        #endregion
    }
}
