/*
 * Each Update first applies the pad toggles for automatic and fixed camera. The pad is
 * CaptureCameraPlayerIndex, and the toggles write Settings flags that AvatarInput also reads. Then
 * Arc, Rotation, Distance and Translation are set either from that pad's sticks and triggers or
 * from BoundingSphereAvatar.boundingSphereScene. Distance and Arc are clamped unless the camera is
 * fixed. Finally Position, View and the two stereo eye views are built from these values, and the
 * position and orientation go to SoundSystem. Projection uses the static AspectRatio together with
 * NearPlane and FarPlane, and is rebuilt only by the constructor and SetProjection.
 */
#region Using Directives

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

using UtilityLib;

#endregion Using Directives

namespace AvatarKarateGame
{
    /// <summary>
    /// Camera that either follows the avatars automatically or is controlled with the gamepad.
    /// </summary>
    public class Camera
    {
        public Vector3 Position = new Vector3();
        public Matrix View = new Matrix();
        public Matrix Projection = new Matrix();

        /// <summary>
        /// These are look-at matrices for the left and right eyes. They are offset along world X by
        /// the EyeDistance setting.
        /// </summary>
        public Matrix ViewLeft = new Matrix();
        public Matrix ViewRight = new Matrix();

        // The aspect ratio determines how to scale 3d to 2d projection.
        public static float AspectRatio = 1;

        /// <summary>
        /// The tilt around X, in radians. In automatic mode it is -(center Z - ArcOffset) *
        /// ArcFactor: a scene center at Z 0 gives 0.5, and one at Z 250 gives 0.
        /// </summary>
        public float Arc = ARC_DEFAULT;
        public float ArcFactor = 0.002f, ArcOffset = 250;

        /// <summary>
        /// In automatic mode the distance is radius * DistanceFactor + DistanceOffset. A radius of
        /// 300 gives 450; a radius of 100 gives 190, which is then clamped to 200.
        /// </summary>
        public float Distance = DISTANCE_DEFAULT;
        public float DistanceFactor = 1.3f, DistanceOffset = 60;

        /// <summary>
        /// The orbit around Y, in radians. In automatic mode it is pi - center X * RotationFactor,
        /// so a scene center at X 100 gives pi - 0.2.
        /// </summary>
        public float Rotation = ROTATION_DEFAULT;
        public float RotationFactor = 0.002f;

        /// <summary>
        /// The point the camera looks at. In automatic mode it is raised TranslationCenterFactor
        /// units above the scene center.
        /// </summary>
        public Vector3 Translation = Vector3.Zero;
        public float TranslationCenterFactor = 50;

        /// <summary>
        /// This frame's pan in camera-local axes, before it is turned by Rotation.
        /// </summary>
        Vector3 currentTranslation = Vector3.Zero;

        /// <summary>
        /// Changes to NearPlane or FarPlane take effect only after SetProjection.
        /// </summary>
        public float NearPlane = 100;
        public float FarPlane = 3000;

        public Matrix World = Matrix.Identity;

        /// <summary>
        /// These latch the pad toggles. While one is on, it forces its Settings flag on every
        /// frame, overriding other writers.
        /// </summary>
        private bool withAutomaticCameraControlGamePad = false, withWithFixedCameraGamePad = false;

        public Camera(ref GraphicsDeviceManager graphicsDeviceManager)
        {
            // AspectRatio is static, so it is shared by all cameras. A 1280 by 720 back buffer
            // gives 1.78.
            AspectRatio = (float)graphicsDeviceManager.PreferredBackBufferWidth / graphicsDeviceManager.PreferredBackBufferHeight;
            Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, AspectRatio, NearPlane, FarPlane);
        }

        /// <summary>
        /// Call this after changing AspectRatio, NearPlane or FarPlane.
        /// </summary>
        public void SetProjection()
        {
            Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, AspectRatio, NearPlane, FarPlane);
        }

        /// <summary>
        /// In multiples of pi, the default arc is pi/10, the arc limits are minus and plus pi/5,
        /// and the default rotation is pi.
        /// </summary>
        private const float ARC_DEFAULT = 0.31415927f;
        private const float ARC_LOW = -0.62831855f;
        private const float ARC_HIGH = 0.62831855f;
        private const float DISTANCE_DEFAULT = 250f;
        private const float DISTANCE_NEAR = 200f;
        private const float DISTANCE_FAR = 1200f;
        private const float ROTATION_DEFAULT = 3.1415927f;

        public void Update(GameTime gameTime, ref GamePlay gamePlay)
        {

            if (UtilityLib.Utility.InputState.IsButtonPress(Buttons.RightStick, Settings.CaptureCameraPlayerIndex) && Settings.UseCameraWithLeftStick)
            {
                withAutomaticCameraControlGamePad = !withAutomaticCameraControlGamePad;
                Settings.WithAutomaticCameraControl = !withAutomaticCameraControlGamePad;
            }
            // While the latch is on, automatic control stays off every frame.
            if (withAutomaticCameraControlGamePad) Settings.WithAutomaticCameraControl = !withAutomaticCameraControlGamePad;

            if (!Settings.WithAutomaticCameraControl && Settings.UseCameraWithLeftStick)
                if (UtilityLib.Utility.InputState.IsButtonPress(Buttons.LeftStick, Settings.CaptureCameraPlayerIndex))
                {
                    withWithFixedCameraGamePad = !withWithFixedCameraGamePad;
                    Settings.WithFixedCamera = withWithFixedCameraGamePad;
                }
            if (withWithFixedCameraGamePad) Settings.WithFixedCamera = withWithFixedCameraGamePad;

            
            // Manual control is frozen during the countdown and after game over.
            if (!Settings.WithAutomaticCameraControl && !GamePlay.ShowCountDown && !GamePlay.IsGameOver)
            {// Control the camera.
                if (!Settings.WithFixedCamera)
                {
                    // The factor scales each step. A full right stick changes Arc by 0.01 and
                    // Rotation by 0.02, and a full trigger changes Distance by 2. These amounts
                    // apply per Update call, regardless of elapsed time.
                    float factor = 0.2f;
                    // Let the player use the analog stick to roate the camera, zoom in, and pan.
                    Arc -= Utility.InputState.RightThumbStick(Settings.CaptureCameraPlayerIndex).Y * 0.05f * factor;
                    Rotation += Utility.InputState.RightThumbStick(Settings.CaptureCameraPlayerIndex).X * 0.1f * factor;
                    Distance += Utility.InputState.LeftTrigger(Settings.CaptureCameraPlayerIndex) * 10f * factor;
                    Distance -= Utility.InputState.RightTrigger(Settings.CaptureCameraPlayerIndex) * 10f * factor;


                    // Stick Y is negated, so pushing up moves toward local minus Z. The pan is
                    // then turned by Rotation, and a full stick moves one unit per call.
                    currentTranslation = new Vector3(Utility.InputState.LeftThumbStick(Settings.CaptureCameraPlayerIndex).X * 5f * factor, 0, -Utility.InputState.LeftThumbStick(Settings.CaptureCameraPlayerIndex).Y * 5f * factor);
                }
                else
                    currentTranslation = Vector3.Zero;
                // A fixed camera has no pan, so it stays where it is.
                Translation += Vector3.Transform(currentTranslation, Quaternion.CreateFromAxisAngle(Vector3.Up, Rotation));
            }

            if (Settings.WithAutomaticCameraControl && !Settings.WithFixedCamera)
            {// the camera follows the average position of the avatars and the focus changes wit the distance to the middle of the playground
                Arc = -(BoundingSphereAvatar.boundingSphereScene.Center.Z - ArcOffset) * ArcFactor;
                Distance = BoundingSphereAvatar.boundingSphereScene.Radius * DistanceFactor + DistanceOffset;

                Translation = BoundingSphereAvatar.boundingSphereScene.Center;

                Translation.Y += TranslationCenterFactor;

                // Rotation accumulates at 0.005 per call. Distance is recomputed each frame, so it
                // stays 60 below the value computed from the radius rather than shrinking further.
                if (gamePlay.LeaveGame && !Settings.IsFirework)
                {
                    Rotation += 0.005f;
                    Distance -= 60;
                }
                else
                    if (!Settings.WithStereo3D)
                        Rotation = ROTATION_DEFAULT - BoundingSphereAvatar.boundingSphereScene.Center.X * RotationFactor;
                    else
                        Rotation = ROTATION_DEFAULT - BoundingSphereAvatar.boundingSphereScene.Center.X * RotationFactor * 0.001f;
                
            }
            // A fixed camera keeps its values unclamped. Otherwise Distance stays within 200 to
            // 1200 and Arc within plus and minus pi/5.
            if (!Settings.WithFixedCamera)
            {
                if (Distance > DISTANCE_FAR)
                    Distance = DISTANCE_FAR;
                else if (Distance < DISTANCE_NEAR)
                    Distance = DISTANCE_NEAR;

                if (Arc > ARC_HIGH)
                    Arc = ARC_HIGH;
                else if (Arc < ARC_LOW)
                    Arc = ARC_LOW;
            }

            // Place the camera at its distance, zoomed out further when the game is over,
            // rotate it around the target and move it along with the translation.

            if (GamePlay.IsGameOver)
                Position = new Vector3(0, Distance + 80f, Distance + 80f);
            else
                Position = new Vector3(0, Distance, Distance);

            // The tilt comes first, then the orbit. With Arc 0 and Rotation pi, the start point
            // (0, 250, 250) becomes (0, 250, -250) before Translation is added.
            Position = Vector3.Transform(Position, Matrix.CreateRotationX(Arc));
            Position = Vector3.Transform(Position, Matrix.CreateRotationY(Rotation));
            Position += Translation;

            // Create the View matrix. This matrix transforms world space into
            // view space; in other words, it moves the whole world so that
            // the camera is at the origin.
            View = Matrix.CreateLookAt(Position, Translation + Vector3.One, Vector3.Up);
            // Medium gives a 4-unit offset along world X, and each eye's target moves by 4 *
            // EyeDistanceFactor, which is 2 at 0.5.
            Vector3 eyeDistance = new Vector3((((int)Settings.EyeDistance) + 1) * 2, 0, 0);
            ViewLeft = Matrix.CreateLookAt(Position - eyeDistance, Translation + Vector3.One - eyeDistance * Settings.EyeDistanceFactor, Vector3.Up);
            ViewRight = Matrix.CreateLookAt(Position + eyeDistance, Translation + Vector3.One + eyeDistance * Settings.EyeDistanceFactor, Vector3.Up);

            // X is negated only for the sound listener. Position keeps the negated X until the
            // next Update recomputes it.
            Position.X = -Position.X;
            SoundSystem.SetCameraPosition(Position, View.Forward, View.Up, Vector3.Zero);
        }
    }
}
