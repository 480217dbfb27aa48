#region Using Directives

using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

#endregion Using Directives

namespace Particle
{
    /// <summary>
    /// Emits particles along the path of a moving position.
    /// </summary>
    public class ParticleEmitter
    {
        private ParticleSystem particleSystem;
        private float timeBetweenParticles;
        private Vector3 previousPosition;
        private float timeLeftOver;
        /// <summary>
        /// Constructs a new particle emitter object.
        /// The particlesPerSecond parameter controls how many particles per second
        /// will be produced by this emitter. The initialPosition parameter indicates
        /// the emitter's starting location.
        /// </summary>
        public ParticleEmitter(ParticleSystem particleSystem, float particlesPerSecond, Vector3 initialPosition)
        {
            this.particleSystem = particleSystem;
            // particlesPerSecond must be non-zero; zero gives an infinite interval, so this
            // emitter never emits.
            this.timeBetweenParticles = 1.0f / particlesPerSecond;
            this.previousPosition = initialPosition;
        }


        /// <summary>
        /// Updates the emitter so particles will be created properly along the line between where
        /// the emitter was and where it is now.
        /// </summary>
        public void Update(GameTime gameTime, Vector3 newPosition)
        {
            if (gameTime == null)
                throw new ArgumentNullException("gameTime");

            // This local hides the field of the same name: here it is only this frame's elapsed
            // time.
            float timeLeftOver = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // A zero-length frame emits nothing, which also avoids dividing by zero below, but the
            // position is still updated.
            if (timeLeftOver > 0)
            {
                // Work out the direction by comparing the new particle emitter position
                // with where it was in the previous frame.
                Vector3 particleEmitDirection = (newPosition - previousPosition) / timeLeftOver;

                // Time carried over from earlier frames is included so that low emission rates
                // still fire across frames.
                float currentTime = timeLeftOver + this.timeLeftOver;
                // The counter starts negative by the carry-over, so mu measures from the start of
                // this frame. For example, a carry of 0.01 s with an interval of 0.02 s puts the
                // first particle at 0.01 s into the frame.
                float currentTimeAlreadyProcessed = -this.timeLeftOver;

                // Keep emitting particles until we run out of time.
                while (currentTime > timeBetweenParticles)
                {
                    currentTimeAlreadyProcessed += timeBetweenParticles;
                    currentTime -= timeBetweenParticles;

                    // mu runs from 0 to 1 across the frame, placing each particle where the
                    // emitter was at that moment.
                    float mu = currentTimeAlreadyProcessed / timeLeftOver;

                    // Work out where the particle should go. Rather than simply spawning them
                    // all at the new particle emitter position, we spawn them at intermediate
                    // points along the line between where the emitter was and where it now is.                
                    Vector3 particlePosition = Vector3.Lerp(previousPosition, newPosition, mu);

                    particleSystem.AddParticle(particlePosition, particleEmitDirection);
                }
            
                // Only the remainder below one interval is carried forward.
                this.timeLeftOver = currentTime;
            }
            // Store the current position, so we can work out
            // which way the emitter was facing next frame.
            previousPosition = newPosition;
        }
    }
}
