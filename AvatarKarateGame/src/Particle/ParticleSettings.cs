#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace Particle
{
    /// <summary>
    /// The look and motion of one kind of particle, loaded from content under the name of its
    /// ParticleSettingsEnum member. Values a settings asset leaves out keep these defaults.
    /// </summary>
    public class ParticleSettings
    {
        /// <summary>
        /// The sprite drawn for every particle.
        /// </summary>
        public Texture2D Texture;

        /// <summary>
        /// How many particles can be alive at once; more are dropped until old ones die.
        /// </summary>
        public int MaxParticles = 2000;

        /// <summary>
        /// Lifetime of a particle in seconds.
        /// </summary>
        public float Duration = 1.5f;

        /// <summary>
        /// Share of the velocity given to AddParticle that the particle keeps, from 0 to 1.
        /// </summary>
        public float EmitterVelocitySensitivity = 1.0f;

        /// <summary>
        /// Largest random speed added on each axis, so particles spread from where they are born.
        /// </summary>
        public Vector3 RandomVelocity = new Vector3(10, 10, 10);

        /// <summary>
        /// Acceleration of every particle, in units per second squared.
        /// </summary>
        public Vector3 Gravity = Vector3.Zero;

        /// <summary>
        /// Size of a particle at birth and at death; it grows or shrinks evenly in between.
        /// </summary>
        public float StartSize = 4.0f;
        public float EndSize = 8.0f;

        /// <summary>
        /// Tint of the sprite.
        /// </summary>
        public Color Color = Color.White;

        /// <summary>
        /// One adds the particles onto the scene so that they glow; InverseSourceAlpha lays them
        /// over it like smoke or dust.
        /// </summary>
        public Blend DestinationBlend = Blend.One;
    }
}
