/*
 * Tracks where an avatar stands and which way it faces, and turns that into a render matrix each
 * frame. WorldNormalized holds the facing and position, with its axes rebuilt against world up.
 * Update either copies that pose into the network fields (local player) or rebuilds WorldNetwork
 * from them (network player). It then wraps WorldNetwork with the model's pivot rotation, scale
 * and lift. Set facing or position first, then call Update before reading World, Position or
 * Forward.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarKarateGame
{
    using System;

    public class AvatarMovement
    {
        public bool isNetworkPlayer;

        /// <summary>
        /// Network pose. For a local player, Update fills these from WorldNormalized. For a network
        /// player nothing here writes TranslationNetwork or QuaternionNetwork, so they must be set
        /// before Update.
        /// </summary>
        public Matrix WorldNetwork = Matrix.Identity;
        public Vector3 TranslationNetwork = Vector3.Zero;
        public Quaternion QuaternionNetwork = Quaternion.Identity;

        public Vector3 Forward;
        public Vector3 Position;

        public Vector3 StartPosition;

        public Matrix World;
        public Matrix WorldNormalized;

        private Vector3 translation = Vector3.Zero;
        private Vector3 rotation = Vector3.Zero;

        private AnimationType animationTypeNetwork;


        public AvatarMovement(ref Camera camera)
        {
            WorldNormalized = camera.World;
            Forward = WorldNormalized.Forward;
        }

        public AvatarMovement(ref Camera camera, Vector3 startPosition, bool isNetworkPlayer)
        {
            StartPosition = startPosition;

            WorldNormalized = camera.World;

            SetStartPositionAndForward(startPosition);

            this.isNetworkPlayer = isNetworkPlayer;
        }

        public void SetAnimationTypeNetwork(AnimationType animationTypeNetwork)
        {
            this.animationTypeNetwork = animationTypeNetwork;
        }

        public AnimationType GetAnimationTypeNetwork()
        {
            return animationTypeNetwork;
        }

        public void SetPosition(Vector3 position)
        {
            WorldNormalized.Translation = position;
        }

        public void SetStartPositionAndForward(Vector3 position)
        {
            // Points the avatar at the world origin: a start at (0,0,10) gets forward (0,0,-1).
            // The position must not be the origin, because the direction comes from it.
            WorldNormalized.Forward = -Vector3.Normalize(position);
            normalizeWorldMatrix();
            Forward = WorldNormalized.Forward;
            SetPosition(position);
        }

        public void SetStartPositionAndForward(Vector3 position, Vector3 forwardDirection)
        {
            WorldNormalized.Forward = Vector3.Normalize(forwardDirection);
            normalizeWorldMatrix();
            Forward = WorldNormalized.Forward;
            SetPosition(position);
        }

        public void SetTranslation(Vector3 translation)
        {
            this.translation = translation;
        }

        public void SetRotation(Vector3 rotation)
        {
            this.rotation = rotation;
        }

        public Vector3 GetRotation()
        {
            return rotation;
        }

        public void Update(GameTime gameTime)
        {
            normalizeWorldMatrix();
            Forward = WorldNormalized.Forward;

            if (!isNetworkPlayer)
            {
                WorldNetwork = WorldNormalized;
                TranslationNetwork = WorldNetwork.Translation;
                QuaternionNetwork = Quaternion.CreateFromRotationMatrix(WorldNetwork);
            }
            else
            {
                WorldNetwork = Matrix.CreateFromQuaternion(QuaternionNetwork);
                WorldNetwork.Translation = TranslationNetwork;
            }

            // Rotation turns about a pivot 0.40 model units up: shift down, rotate, shift back.
            // The model is then scaled by 90, raised 8 and placed by WorldNetwork. With zero
            // rotation the shifts cancel, so Position is WorldNetwork's translation plus (0,8,0)
            // rotated by WorldNetwork.
            World = (Matrix.CreateTranslation(-Vector3.Up * 0.40f)) * (Matrix.CreateRotationX(rotation.X)) * (Matrix.CreateRotationY(rotation.Y)) * (Matrix.CreateRotationZ(rotation.Z)) *
                    (Matrix.CreateTranslation(Vector3.Up * 0.40f)) * (Matrix.CreateScale(90)) * (Matrix.CreateTranslation(Vector3.Up * 8)) * (WorldNetwork);

            Position = World.Translation;

            // Multiplied in last, so this offset moves the model along world axes and is left out
            // of Position.
            World *= Matrix.CreateTranslation(translation);
        }

        public void normalizeWorldMatrix()
        {
            // Forward must not be parallel to world up, or this cross product is zero. Forward
            // itself is not renormalized here.
            WorldNormalized.Right = Vector3.Cross(WorldNormalized.Forward, Vector3.Up);
            WorldNormalized.Right = Vector3.Normalize(WorldNormalized.Right);

            WorldNormalized.Up = Vector3.Cross(WorldNormalized.Right, WorldNormalized.Forward);
            WorldNormalized.Up = Vector3.Normalize(WorldNormalized.Up);
        }
    }

}
