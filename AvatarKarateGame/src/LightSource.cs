/*
 * Holds a light's position, direction and view and projection matrices. Update moves the light
 * around a circle above the scene and rebuilds the view each frame, while the projection is built
 * once, in the constructor.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
#endregion

namespace AvatarKarateGame
{
    public class LightSource
    {
        public Vector3 Position;
        public Vector3 Direction;
        public Matrix View;
        public Matrix Projection;
        public float NearPlane = 1000f;
        public float FarPlane = 4000f;
        public float AspectRatio = 1f;

        private TimeSpan lightTimer = TimeSpan.Zero; // Timer used for updating the light source

        public LightSource()
        {
            Position = new Vector3(-600, 1900, 400);
            Direction = Vector3.Normalize(Position);
            View = Matrix.CreateLookAt(Position, Vector3.Down * 1, Vector3.Up);
            // NearPlane, FarPlane and AspectRatio are read only here, so changing them later does
            // not alter Projection.
            Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(60f), AspectRatio, NearPlane, FarPlane);
        }

        public void Update(GameTime gameTime)
        {
            lightTimer += gameTime.ElapsedGameTime;

            // Light source circles above the scene
            Position = new Vector3(0, 1800, 0);
            // One lap every 30000 ms on a radius of 1000. At 7500 ms the sine is 1 and the cosine
            // 0, giving X 1000 and Z 0.
            Position.X += (float)(Math.Sin(lightTimer.TotalMilliseconds / 30000 * Math.PI * 2) * 1000f);
            Position.Z += (float)(Math.Cos(lightTimer.TotalMilliseconds / 30000 * Math.PI * 2) * 1000f);
            Direction = Vector3.Normalize(Position);
            View = Matrix.CreateLookAt(Position, Vector3.Down * 1, Vector3.Up);
        }
    }
}
