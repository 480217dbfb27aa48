#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using UtilityLib;
#endregion

namespace Particle
{
    /// <summary>
    /// One kind of particle, set up from the settings named after its ParticleSettingsEnum member.
    /// Each particle is one vertex that holds where, when and how fast it was born; the particle
    /// effect moves, grows and fades it from there, so the particles themselves never change.
    /// Update only lets old particles die. The Scene draws the system with SetCamera and
    /// DrawParticle once per eye, so Draw is left to the base class and draws nothing.
    /// </summary>
    public class ParticleSystem : DrawableGameComponent
    {
        #region Fields
        private ContentManager contentManager;

        private GraphicsDevice graphicsDevice;

        private string settingsName;

        private ParticleSettings settings;

        private Effect particleEffect;

        private VertexDeclaration vertexDeclaration;

        /// <summary>
        /// A ring of particles: the living ones run from firstActiveParticle up to, not including,
        /// firstFreeParticle, wrapping at the end of the array. One slot always stays empty, so
        /// equal indices mean that no particle is alive.
        /// </summary>
        private ParticleVertex[] particles;

        private int firstActiveParticle;

        private int firstFreeParticle;

        /// <summary>
        /// Seconds since the system started; a particle's Time is this clock at its birth.
        /// </summary>
        private float currentTime;

        private Matrix view = Matrix.Identity;

        private Matrix projection = Matrix.Identity;
        #endregion

        #region Methods
        /// <summary>
        /// Constructor. settingsName names the settings asset under "Particle\".
        /// </summary>
        public ParticleSystem(Game game, ref ContentManager contentManager, ref GraphicsDevice graphicsDevice, string settingsName)
            : base(game)
        {
            this.contentManager = contentManager;
            this.graphicsDevice = graphicsDevice;
            this.settingsName = settingsName;
        }

        protected override void LoadContent()
        {
            settings = contentManager.Load<ParticleSettings>("Particle\\" + settingsName);
            // All systems share the one effect; DrawParticle sets every parameter before drawing.
            particleEffect = contentManager.Load<Effect>("Effect\\Particle");

            particles = new ParticleVertex[settings.MaxParticles + 1];
            vertexDeclaration = new VertexDeclaration(graphicsDevice, ParticleVertex.VertexElements);
        }

        public override void Update(GameTime gameTime)
        {
            currentTime += (float)gameTime.ElapsedGameTime.TotalSeconds;

            // Particles are born in time order, so the oldest one is always first in the ring.
            while (firstActiveParticle != firstFreeParticle &&
                   currentTime - particles[firstActiveParticle].Time > settings.Duration)
            {
                firstActiveParticle = (firstActiveParticle + 1) % particles.Length;
            }

            base.Update(gameTime);
        }

        /// <summary>
        /// Adds one particle at the position. It keeps EmitterVelocitySensitivity of the velocity
        /// plus a random spread of up to RandomVelocity on each axis. When the ring is full the
        /// particle is dropped.
        /// </summary>
        public void AddParticle(Vector3 position, Vector3 velocity)
        {
            int nextFreeParticle = (firstFreeParticle + 1) % particles.Length;

            if (nextFreeParticle == firstActiveParticle)
                return;

            velocity *= settings.EmitterVelocitySensitivity;
            velocity += new Vector3(settings.RandomVelocity.X * (float)(Utility.Random.NextDouble() * 2.0 - 1.0),
                                    settings.RandomVelocity.Y * (float)(Utility.Random.NextDouble() * 2.0 - 1.0),
                                    settings.RandomVelocity.Z * (float)(Utility.Random.NextDouble() * 2.0 - 1.0));

            particles[firstFreeParticle].Position = position;
            particles[firstFreeParticle].Velocity = velocity;
            // Four random bytes the effect uses to vary size and spin from particle to particle.
            particles[firstFreeParticle].Random = new Color((byte)Utility.Random.Next(256), (byte)Utility.Random.Next(256),
                                                            (byte)Utility.Random.Next(256), (byte)Utility.Random.Next(256));
            particles[firstFreeParticle].Time = currentTime;

            firstFreeParticle = nextFreeParticle;
        }

        /// <summary>
        /// Sets the camera the next DrawParticle draws with.
        /// </summary>
        public void SetCamera(Matrix view, Matrix projection)
        {
            this.view = view;
            this.projection = projection;
        }

        /// <summary>
        /// Draws the living particles as point sprites over the scene. They are tested against the
        /// scene's depth but write none, so overlapping particles do not hide each other.
        /// </summary>
        public void DrawParticle(GameTime gameTime)
        {
            if (firstActiveParticle == firstFreeParticle)
                return;

            particleEffect.Parameters["View"].SetValue(view);
            particleEffect.Parameters["Projection"].SetValue(projection);
            // Point sizes are in pixels, so the effect scales them by the viewport height.
            particleEffect.Parameters["ViewportHeight"].SetValue((float)graphicsDevice.Viewport.Height);
            particleEffect.Parameters["CurrentTime"].SetValue(currentTime);
            particleEffect.Parameters["Duration"].SetValue(settings.Duration);
            particleEffect.Parameters["Gravity"].SetValue(settings.Gravity);
            particleEffect.Parameters["StartSize"].SetValue(settings.StartSize);
            particleEffect.Parameters["EndSize"].SetValue(settings.EndSize);
            particleEffect.Parameters["Color"].SetValue(settings.Color.ToVector3());
            particleEffect.Parameters["Texture"].SetValue(settings.Texture);

            graphicsDevice.VertexDeclaration = vertexDeclaration;

            graphicsDevice.RenderState.PointSpriteEnable = true;
            graphicsDevice.RenderState.AlphaBlendEnable = true;
            graphicsDevice.RenderState.SourceBlend = Blend.SourceAlpha;
            graphicsDevice.RenderState.DestinationBlend = settings.DestinationBlend;
            graphicsDevice.RenderState.DepthBufferEnable = true;
            graphicsDevice.RenderState.DepthBufferWriteEnable = false;

            particleEffect.Begin();
            particleEffect.CurrentTechnique.Passes[0].Begin();

            if (firstActiveParticle < firstFreeParticle)
            {
                graphicsDevice.DrawUserPrimitives<ParticleVertex>(PrimitiveType.PointList, particles, firstActiveParticle, firstFreeParticle - firstActiveParticle);
            }
            else
            {
                // The ring wraps: the end of the array first, then its start.
                graphicsDevice.DrawUserPrimitives<ParticleVertex>(PrimitiveType.PointList, particles, firstActiveParticle, particles.Length - firstActiveParticle);

                if (firstFreeParticle > 0)
                    graphicsDevice.DrawUserPrimitives<ParticleVertex>(PrimitiveType.PointList, particles, 0, firstFreeParticle);
            }

            particleEffect.CurrentTechnique.Passes[0].End();
            particleEffect.End();

            graphicsDevice.RenderState.PointSpriteEnable = false;
            graphicsDevice.RenderState.AlphaBlendEnable = false;
            graphicsDevice.RenderState.DepthBufferWriteEnable = true;
        }
        #endregion
    }
}
