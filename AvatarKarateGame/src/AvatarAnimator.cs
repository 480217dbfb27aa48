/*
 * Drives one karate avatar's skeletal pose each frame. Update turns controller input, or for a
 * network player the animation type read from AvatarMovement, into an AnimationType, advances the
 * matching clip and leaves the pose in CurrentBoneTransforms and the frame's movement in
 * Translation. Clips live in two places: IdleAnimations, one per AvatarAnimationPreset and owned
 * here, serve Idle and Hitted, while row playerIndex of animationManager.customAnimations serves
 * every other type, and getAnimationPreset plus the time helpers choose between them by the same
 * rule. While isAnimationPlaying is set, an action owns the avatar and input is ignored until its
 * clip nears its end. Callers fill the public input fields before Update and read the pose and
 * Translation after it.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using UtilityLib;
using CustomAvatarAnimation;

namespace AvatarKarateGame
{
	public sealed class AvatarAnimator
	{
		/// <summary>
		/// Static, so shared by every animator; mirrors isAnimationPlaying of the animator that
		/// last consumed ToggleCombined.
		/// </summary>
		public static bool IsCombined = false;
		/// <summary>
		/// One-shot request read by the first non-network animator to update, which clears it, so a
		/// single request flips Combined mode on exactly one animator.
		/// </summary>
		public static bool ToggleCombined = false;

		/// <summary>
		/// Static blend settings read only in the Combined case of Update; BlendingFactorRotation
		/// and BlendingFactorTranslation are the slerp and lerp amounts, 0 giving the start pose
		/// and 1 the end pose.
		/// </summary>
		public static bool IsBlendingFactorsCombined = true;
		public static float BlendingFactorRotation = 0.0f;
		public static float BlendingFactorTranslation = 0.0f;

		/// <summary>
		/// When this stays Idle, the Combined case blends from the IdleAnimations clip of
		/// BlendingAvatarAnimationPreset instead of from an AnimationType clip.
		/// </summary>
		public static AnimationType BlendingAnimationTypeStart = AnimationType.Idle;
		public static CustomAnimationPreset BlendingCustomAnimationPresetEnd = CustomAnimationPreset.Walk;
		public static AvatarAnimationPreset BlendingAvatarAnimationPreset = AvatarAnimationPreset.DefaultMale;
		
		/// <summary>
		/// Base playback rates indexed by (int)AnimationType; SetAvatarSpecificSpeed always
		/// rebuilds animationSpeed from these, so repeated calls do not compound.
		/// </summary>
		float[] animationSpeedOriginal = { 1.0f, 1.5f, 2.5f, 2.5f, 1.5f, 1.5f, 2.0f, 2.0f, 2.0f, 2.0f, 1.5f, 1.5f, 1.2f, 1.2f, 1.5f, 1.2f, 1.5f, 2.5f, 1.0f, 1.0f, 1.0f }; //keep it
		/// <summary>
		/// Effective per-type rates, scaled from animationSpeedOriginal and used as the multiplier
		/// on elapsed time in the AnimationType overload of updateAnimation.
		/// </summary>
		float[] animationSpeed;
		/// <summary>
		/// Per-type window in milliseconds, indexed by (int)AnimationType: a new clip blends from
		/// the previous one during its first blendTime ms, and most actions end once fewer than
		/// blendTime ms remain.
		/// </summary>
		float[] blendTime = { 250.0f, 250.0f, 250.0f, 250.0f, 250.0f, 250.0f, 250.0f, 250.0f, 250.0f, 250.0f, 250.0f, 250.0f, 250.0f, 250.0f, 250.0f, 500.0f, 250.0f, 250.0f, 500.0f, 250.0f, 250.0f }; //keep it

		/// <summary>
		/// Normalized in place by calculateWalkDirection, so after Update this holds a unit vector
		/// whenever the stick was off centre.
		/// </summary>
		public Vector2 LeftThumbStickDirection = Vector2.Zero;
		public bool LeftThumbstickMoved = false;
		public float LeftThumbStickLength = 0.0f;
		/// <summary>
		/// Movement for this frame only; Update zeroes it first and the walk, strafe and jump paths
		/// fill it in.
		/// </summary>
		public Vector3 Translation = Vector3.Zero;
		public bool IsMoving = true;
		public Button ButtonPressed = Button.None;
		public bool TriggerPressed = false;
		public bool TriggerReleased = false;
		/// <summary>
		/// Index of the hit reaction drawn when a Hitted animation starts; selects one of the nine
		/// cases in Update.
		/// </summary>
		public int HittedAnimation = 0;

		public AvatarAnimationPreset AvatarAnimationPreset = AvatarAnimationPreset.DefaultMale;
		/// <summary>
		/// Idle-table preset playing the current hit reaction; kept across frames because the
		/// reaction is chosen only once per hit.
		/// </summary>
		AvatarAnimationPreset CurrentHittedAvatarAnimationPreset = AvatarAnimationPreset.DefaultMale;
		AvatarAnimationPreset PreviousHittedAvatarAnimationPreset = AvatarAnimationPreset.DefaultMale;
		/// <summary>
		/// One clip per AvatarAnimationPreset, filled in the constructor for presets 0 to 30;
		/// indexed directly by the preset value.
		/// </summary>
		public AvatarAnimation[] IdleAnimations;

		/// <summary>
		/// May point to a clip's own BoneTransforms list or to one of the shared buffers
		/// currentBoneMatrix or newBoneTransforms, so its contents can change on the next Update.
		/// </summary>
		public IList<Matrix> CurrentBoneTransforms;
		IList<Matrix> tempBoneTransforms;
		/// <summary>
		/// Output buffer of interpolateAnimation, sized to the bone count once; every blend result
		/// is this same array.
		/// </summary>
		Matrix[] currentBoneMatrix;

		TimeSpan currentAnimationTimer = TimeSpan.Zero;
		TimeSpan currentAnimationDuration = TimeSpan.Zero;

		public AnimationType CurrentAnimationType = AnimationType.Idle;
		/// <summary>
		/// The type at the end of the previous Update; comparing it with CurrentAnimationType
		/// detects a change of animation.
		/// </summary>
		public AnimationType CurrentPreviousAnimationType = AnimationType.Idle;
		/// <summary>
		/// The last type different from the current one; it is what a new clip blends from and what
		/// gets rewound when an action finishes.
		/// </summary>
		public AnimationType PreviousAnimationType = AnimationType.Idle;
		AnimationManager animationManager;
		AvatarMovement avatarMovement;
		AvatarPlayer avatarPlayer;
		Avatar avatar;
		Camera camera;

		/// <summary>
		/// True while an action or Combined mode owns the avatar; Update picks a new type from
		/// input only while this is false.
		/// </summary>
		public bool isAnimationPlaying = false;
		/// <summary>
		/// Set when the type changes and cleared once the blend from PreviousAnimationType has run
		/// for blendTime ms.
		/// </summary>
		public bool isAnimationStarting = false;

		/// <summary>
		/// Window and rate of the current hit reaction, in clip milliseconds; the reaction plays
		/// between start and end at half of hittedSpeed.
		/// </summary>
		float hittedStartPosition = 0.0f;
		float hittedEndPosition = 0.0f;
		float hittedSpeed = 0.0f;

		/// <summary>
		/// Ensures a hit reaction is drawn only on the first Hitted frame; cleared whenever the
		/// type is not Hitted.
		/// </summary>
		bool isHittedAnimationSelected = false;

		/// <summary>
		/// Row of animationManager.customAnimations that belongs to this avatar.
		/// </summary>
		int playerIndex;
		
		Vector3 moveForward = Vector3.Zero;

		/// <summary>
		/// Walk and strafe speeds are rewritten by SetAvatarSpecificSpeed; 250 at multiplier 1
		/// moves the avatar about 3.75 units in a 16.67 ms frame through
		/// calculateAvatarTranslation.
		/// </summary>
		float speedMovementWalk = 250.0f; //keep it (250.0)/
		float speedMovementStrafe = 250.0f; //keep it (250.0)
		/// <summary>
		/// Per-millisecond forward step during the airborne part of a jump: a 16 ms frame adds 16 ×
		/// 0.3 = 4.8 units along Forward. Neither jump value is scaled by SetAvatarSpecificSpeed.
		/// </summary>
		float speedMovementJumpForward = 0.3f; //keep it (0.3)
		/// <summary>
		/// Peak height of the jump arc, reached halfway through the airborne window where the sine
		/// equals 1.
		/// </summary>
		float speedMovementJumpHeight = 160.0f; //keep it (160)

		/// <summary>
		/// Rates for the Push clip: the normal one is passed by Block and BlockEnd, the block one
		/// by calculateCurrentBlockAnimation.
		/// </summary>
		float speedAnimationNormal = 1.0f;
		float speedAnimationBlock = 1.5f;

		/// <summary>
		/// Fixed 71-slot buffer that calculateCurrentBlockAnimation merges two poses into; the bone
		/// count copied into it must not exceed 71.
		/// </summary>
		Matrix[] newBoneTransforms = new Matrix[71];

		/// <summary>
		/// The ref parameters are only read and stored; the animator keeps references to the shared
		/// manager, movement, player and camera objects.
		/// </summary>
		public AvatarAnimator(Avatar avatar, ref AnimationManager animationManager, ref AvatarMovement avatarMovement,
			ref AvatarPlayer avatarPlayer, ref PlayerIndex playerIndex, ref Camera camera)
		{
			this.animationManager = animationManager;
			this.avatarMovement = avatarMovement;
			this.avatarPlayer = avatarPlayer;
			this.camera = camera;
			this.avatar = avatar;
			this.playerIndex = (int)playerIndex;
			// Builds the idle table for presets 0 to 30, so AvatarAnimationPreset must always hold
			// a value below 31 to index it.
			IdleAnimations = new AvatarAnimation[31];
		
			for (int i = 0; i < IdleAnimations.Length; i++)
			{
				IdleAnimations[i] = new AvatarAnimation((AvatarAnimationPreset)i);
			}

			// Advancing by zero time yields the starting pose, so CurrentBoneTransforms holds a
			// valid pose before the first Update and its Count sizes currentBoneMatrix.
			IdleAnimations[(int)AvatarAnimationPreset].Update(TimeSpan.Zero, false);
			CurrentBoneTransforms = IdleAnimations[(int)AvatarAnimationPreset].BoneTransforms;

			currentBoneMatrix = new Matrix[CurrentBoneTransforms.Count];

			// animationSpeed must exist before SetAvatarSpecificSpeed fills it, and the call at
			// power-up 1 gives the avatar's base speed.
			animationSpeed = new float[animationSpeedOriginal.Length];
			SetAvatarSpecificSpeed(1.0f);
		}

		/// <summary>
		/// Scales animation rates and walk, strafe and Push speeds by avatarPlayer.Speed /
		/// Settings.AvatarSlowMotionFactor and by speedPowerUp. Example: Speed equal to the factor
		/// and speedPowerUp 2 gives multiplier 1, so a base rate of 1.5 becomes 3.0 and walking
		/// becomes 500.
		/// </summary>
		public void SetAvatarSpecificSpeed(float speedPowerUp)
		{
			float speedMultiplier = avatarPlayer.Speed / Settings.AvatarSlowMotionFactor;
			for (int i = 0; i < animationSpeed.Length; i++)
			{
				animationSpeed[i] = animationSpeedOriginal[i] * speedMultiplier * speedPowerUp;
			}

			speedMovementWalk = 250.0f * speedMultiplier * speedPowerUp;
			speedMovementStrafe = 250.0f * speedMultiplier * speedPowerUp;

			speedAnimationNormal = 1.0f * speedMultiplier * speedPowerUp;
			speedAnimationBlock = 1.5f * speedMultiplier * speedPowerUp;
		}

		/// <summary>
		/// Converts the stick into a world heading relative to the camera. Stick (0, 1) with camera
		/// rotation 0 gives (0, 0, -1), forward in XNA's right-handed space. A centred stick leaves
		/// moveForward and the avatar's facing unchanged.
		/// </summary>
		void calculateWalkDirection()
		{
			if (this.LeftThumbStickDirection.LengthSquared() > 0)
			{
				this.LeftThumbStickDirection.Normalize();

				moveForward.X = this.LeftThumbStickDirection.X;
				moveForward.Y = 0.0f;
				// Stick up must map to negative Z, since screen Y grows upward while XNA's forward
				// is -Z.
				moveForward.Z = -this.LeftThumbStickDirection.Y;

				// Rotating by the camera's yaw makes pushing up move away from the camera whatever
				// way it faces.
				moveForward = Vector3.Transform(moveForward, Matrix.CreateRotationY(camera.Rotation));
				moveForward.Normalize();

				// Writing the facing here turns the avatar toward its walk direction, which the
				// strafe and jump code then reuse.
				avatarMovement.WorldNormalized.Forward = moveForward;				
			}
		}

		/// <summary>
		/// Any type other than StrafeLeft yields the avatar's right vector.
		/// </summary>
		Vector3 calculateStrafeDirection(AnimationType animationType)
		{
			Vector3 strafeDirection = Vector3.Zero;

			if (animationType == AnimationType.StrafeLeft)
			{
				strafeDirection = avatarMovement.WorldNormalized.Left;
			}
			else
			{
				strafeDirection = avatarMovement.WorldNormalized.Right;
			}

			strafeDirection.Normalize();

			return strafeDirection;
		}

		/// <summary>
		/// Distance is direction × elapsed ms × 0.0009 × speed; at 16.67 ms and speed 250 that is
		/// 16.67 × 0.0009 × 250 ≈ 3.75 units.
		/// </summary>
		void calculateAvatarTranslation(GameTime gameTime, Vector3 direction, float speed)
		{
			Translation = direction * ((float)gameTime.ElapsedGameTime.TotalMilliseconds * 0.0009f) * speed;
		}

		/// <summary>
		/// Each frame runs four stages in order: clean up state of animations that are not current,
		/// take a network type or raise a faint, pick a new local type from input when free, then
		/// play the chosen type. The order matters because the play stage relies on the cleanup
		/// having rewound clips and cleared flags.
		/// </summary>
		public void Update(GameTime gameTime)
		{
			// Translation reflects this frame only, so a frame that does not move leaves it zero.
			Translation = Vector3.Zero;
			
			/*
			 * Inizio sezione delegata alle animazioni di questo Avatar.
			 * */
			#region Animation Section
			if (CurrentAnimationType != AnimationType.Combined)
			{
				// Attacking stays true only while an attack type is current.
				if (CurrentAnimationType != AnimationType.KickRight && CurrentAnimationType != AnimationType.KickLeft &&
					CurrentAnimationType != AnimationType.KickUpLeft && CurrentAnimationType != AnimationType.KickUpRight &&
					CurrentAnimationType != AnimationType.KickDownLeft && CurrentAnimationType != AnimationType.KickDownRight &&
					CurrentAnimationType != AnimationType.KickHalfRotate && CurrentAnimationType != AnimationType.KickFullRotate &&
					CurrentAnimationType != AnimationType.PunchRight && CurrentAnimationType != AnimationType.PunchLeft &&
					CurrentAnimationType != AnimationType.Slap)
				{
					avatarPlayer.IsAttacking = false;
				}

				// Rewinding every attack clip that is not current means the next attack starts at
				// 0 ms, which the blend window and the remaining-time checks depend on. Slap plays
				// the Throw clip, so Throw is rewound for it.
				if (CurrentAnimationType != AnimationType.KickRight)
				{
					resetCurrentPosition(CustomAnimationPreset.KickRight);
				}

				if (CurrentAnimationType != AnimationType.KickLeft)
				{
					resetCurrentPosition(CustomAnimationPreset.KickLeft);
				}

				if (CurrentAnimationType != AnimationType.KickUpLeft)
				{
					resetCurrentPosition(CustomAnimationPreset.KickUpLeft);
				}

				if (CurrentAnimationType != AnimationType.KickUpRight)
				{
					resetCurrentPosition(CustomAnimationPreset.KickUpRight);
				}

				if (CurrentAnimationType != AnimationType.KickDownLeft)
				{
					resetCurrentPosition(CustomAnimationPreset.KickDownLeft);
				}

				if (CurrentAnimationType != AnimationType.KickDownRight)
				{
					resetCurrentPosition(CustomAnimationPreset.KickDownRight);
				}

				if (CurrentAnimationType != AnimationType.KickHalfRotate)
				{
					resetCurrentPosition(CustomAnimationPreset.KickHalfRotate);
				}

				if (CurrentAnimationType != AnimationType.KickFullRotate)
				{
					resetCurrentPosition(CustomAnimationPreset.KickFullRotate);
				}

				if (CurrentAnimationType != AnimationType.PunchRight)
				{
					resetCurrentPosition(CustomAnimationPreset.PunchRight);
				}

				if (CurrentAnimationType != AnimationType.PunchLeft)
				{
					resetCurrentPosition(CustomAnimationPreset.PunchLeft);
				}

				if (CurrentAnimationType != AnimationType.Slap)
				{
					resetCurrentPosition(CustomAnimationPreset.Throw);
				}

				// Spinning kicks drive rotation and offset through calculateKickRotateAnimation;
				// for any other type both are cleared, except that the translation is kept once
				// the game is over.
				if (CurrentAnimationType != AnimationType.KickHalfRotate && CurrentAnimationType != AnimationType.KickFullRotate)
				{
					if (avatarMovement.GetRotation() != Vector3.Zero)
					{
						avatarMovement.SetRotation(Vector3.Zero);
					}

					if (!GamePlay.IsGameOver)
					{
						avatarMovement.SetTranslation(Vector3.Zero);
					}
				}

				if (CurrentAnimationType != AnimationType.StrafeLeft && CurrentAnimationType != AnimationType.StrafeRight)
				{
					avatarPlayer.IsSidestep = false;
				}

				// Block and BlockEnd share the Push clip, so it is rewound only when neither is
				// current.
				if (CurrentAnimationType != AnimationType.Block && CurrentAnimationType != AnimationType.BlockEnd)
				{
					avatarPlayer.IsBlocking = false;
					avatarPlayer.CanBlock = false;

					resetCurrentPosition(CustomAnimationPreset.Push);
				}

				if (CurrentAnimationType != AnimationType.Faint)
				{
					avatarPlayer.IsFainting = false;
					avatarPlayer.IsFaintingEnd = false;

					resetCurrentPosition(CustomAnimationPreset.Faint);
				}

				// Outside a jump the avatar is put back on the ground at height 0.
				if (CurrentAnimationType != AnimationType.Jump)
				{
					avatarMovement.WorldNormalized.Translation = new Vector3(avatarMovement.WorldNormalized.Translation.X, 0.0f, avatarMovement.WorldNormalized.Translation.Z);
					Translation = Vector3.Zero;

					avatarPlayer.IsJumping = false;

					resetCurrentPosition(CustomAnimationPreset.Jump);
				}

				if (CurrentAnimationType != AnimationType.Hitted)
				{
					isHittedAnimationSelected = false;
				}
			}

			//Gestione delle animazioni degli Avatar di rete
			if (avatarMovement.isNetworkPlayer)
			{
				// A network avatar mirrors the type sent by its owner, and the Start flags below
				// are raised only on the first frame of each action so AvatarPlayer sees a single
				// start.
				CurrentAnimationType = avatarMovement.GetAnimationTypeNetwork();

				if (CurrentAnimationType == AnimationType.KickRight || CurrentAnimationType == AnimationType.KickLeft ||
					CurrentAnimationType == AnimationType.KickUpLeft || CurrentAnimationType == AnimationType.KickUpRight ||
					CurrentAnimationType == AnimationType.KickDownLeft || CurrentAnimationType == AnimationType.KickDownRight ||
					CurrentAnimationType == AnimationType.KickHalfRotate || CurrentAnimationType == AnimationType.KickFullRotate ||
					CurrentAnimationType == AnimationType.PunchRight || CurrentAnimationType == AnimationType.PunchLeft ||
					CurrentAnimationType == AnimationType.Slap)
				{
					if (!avatarPlayer.IsAttacking)
					{
						avatarPlayer.IsAttackingStart = true;
					}
				}

				if (CurrentAnimationType == AnimationType.StrafeLeft || CurrentAnimationType == AnimationType.StrafeRight)
				{
					if (!avatarPlayer.IsSidestep)
					{
						avatarPlayer.IsSidestepStart = true;
						avatarPlayer.IsSidestep = true;
					}
				}

				if (CurrentAnimationType == AnimationType.Block && !avatarPlayer.IsBlocking)
				{
					avatarPlayer.IsBlockingStart = true;
				}

				if (CurrentAnimationType == AnimationType.Jump && !avatarPlayer.IsJumping)
				{
					avatarPlayer.IsJumpingStart = true;
					avatarPlayer.IsJumping = true;
				}

				if (CurrentAnimationType == AnimationType.Faint && !avatarPlayer.IsFainting && !avatarPlayer.IsFaintingEnd)
				{
					avatarPlayer.IsFaintingStart = true;
				}

				// Picks one of the first five idle presets for the idle that follows this action.
				if (CurrentAnimationType != AnimationType.Idle && CurrentAnimationType != AnimationType.Block && CurrentAnimationType != AnimationType.BlockEnd)
				{
					AvatarAnimationPreset = (AvatarAnimationPreset)Utility.Random.Next(0, 5);
				}
			}

			//Se sono appena stato colpito facendo perdere l'avatar, questo deve disanimarsi.
			if (avatarPlayer.IsFaintingStart && !avatarPlayer.IsFaintingEnd)
			{
				// A faint overrides any other state; setting FaintingEnd as well stops this block
				// from restarting the faint on later frames.
				CurrentAnimationType = AnimationType.Faint;
				isAnimationPlaying = true;
				avatarPlayer.IsFainting = true;
				avatarPlayer.IsFaintingEnd = true;
			}

			//Se non siamo di rete, allora le animazioni le calcoliamo noi.
			if (!avatarMovement.isNetworkPlayer)
			{
				// Flips Combined mode: turning it on marks the animator busy so input is ignored,
				// turning it off frees the animator so input picks a new type in this same Update.
				if (ToggleCombined)
				{
					CurrentAnimationType = AnimationType.Combined;
 					isAnimationPlaying = !isAnimationPlaying;
 					IsCombined = isAnimationPlaying;
					ToggleCombined = false;
				
				}
				// Branch order sets priority: a hit beats the shoulders, then A, B, X, BA, BY, Y,
				// the trigger, and the stick. Every branch assigns a type, so a frame with no
				// input always lands on Idle.
				if (!isAnimationPlaying)
				{
					//Direzione di movimento in avanti.
					calculateWalkDirection();

					//Calcolo dell'animazione
					if (avatarPlayer.IsHitted)
					{
						// Hitted keeps the avatar busy until the reaction window ends in the play
						// stage.
						CurrentAnimationType = AnimationType.Hitted;
						isAnimationPlaying = true;
					}
					else if (this.ButtonPressed == Button.LeftShoulder)
					{
						CurrentAnimationType = AnimationType.StrafeLeft;
 						isAnimationPlaying = true;
						avatarPlayer.IsSidestepStart = true;
					}
					else if (this.ButtonPressed == Button.RightShoulder)
					{
						CurrentAnimationType = AnimationType.StrafeRight;
 						isAnimationPlaying = true;
						avatarPlayer.IsSidestepStart = true;
					}
					else if (this.ButtonPressed == Button.A)
					{
						// Because a free frame without input always sets Idle, PunchLeft follows
						// PunchRight only when A is pressed on the first free frame after a right
						// punch; the same alternation applies to B, X, BA, BY and Y.
						if (CurrentAnimationType != AnimationType.PunchRight)
						{
							CurrentAnimationType = AnimationType.PunchRight;
						}
						else
						{
							CurrentAnimationType = AnimationType.PunchLeft;
						}

 						isAnimationPlaying = true;
						avatarPlayer.IsAttackingStart = true;
					}
					else if (this.ButtonPressed == Button.B)
					{
						if (CurrentAnimationType != AnimationType.KickRight)
						{
							CurrentAnimationType = AnimationType.KickRight;
						}
						else
						{
							CurrentAnimationType = AnimationType.KickLeft;
						}

 						isAnimationPlaying = true;
						avatarPlayer.IsAttackingStart = true;
					}
					else if (this.ButtonPressed == Button.X)
					{
						if (CurrentAnimationType != AnimationType.KickFullRotate)
						{
							CurrentAnimationType = AnimationType.KickFullRotate;
						}
						else
						{
							CurrentAnimationType = AnimationType.Slap;
						}

 						isAnimationPlaying = true;
						avatarPlayer.IsAttackingStart = true;
					}
					else if (this.ButtonPressed == Button.BA)
					{
						if (CurrentAnimationType != AnimationType.KickDownLeft)
						{
							CurrentAnimationType = AnimationType.KickDownLeft;
						}
						else
						{
							CurrentAnimationType = AnimationType.KickDownRight;
						}

 						isAnimationPlaying = true;
						avatarPlayer.IsAttackingStart = true;
					}
					else if (this.ButtonPressed == Button.BY)
					{
						if (CurrentAnimationType != AnimationType.KickUpLeft)
						{
							CurrentAnimationType = AnimationType.KickUpLeft;
						}
						else
						{
							CurrentAnimationType = AnimationType.KickUpRight;
						}

 						isAnimationPlaying = true;
						avatarPlayer.IsAttackingStart = true;
					}
					else if (this.ButtonPressed == Button.Y)
					{
						// Pressing Y again right after a jump ends gives a half-spin kick instead
						// of a second jump.
						if (CurrentAnimationType != AnimationType.Jump)
						{
							CurrentAnimationType = AnimationType.Jump;
							avatarPlayer.IsJumpingStart = true;
						}
						else
						{
							CurrentAnimationType = AnimationType.KickHalfRotate;
							avatarPlayer.IsAttackingStart = true;
						}

						isAnimationPlaying = true;
					}
					else if (this.TriggerPressed)
					{
						// Block holds the avatar until the trigger is released, which switches to
						// BlockEnd.
						CurrentAnimationType = AnimationType.Block;
						isAnimationPlaying = true;
						avatarPlayer.IsBlockingStart = true;
					}
					else if (LeftThumbStickLength > 0.2f)
					{
						// A stick past 0.2 moves the avatar even when IsMoving is false; only the
						// animation falls back to Idle.
						calculateAvatarTranslation(gameTime, moveForward, speedMovementWalk);

						if (this.IsMoving)
						{
							CurrentAnimationType = AnimationType.Walk;
						}
						else
						{
							CurrentAnimationType = AnimationType.Idle;
						}
					}
					else
					{
						CurrentAnimationType = AnimationType.Idle;

						// Picks a new idle preset only on the first Idle frame after another type,
						// so an idle clip is not swapped while it plays.
						if (CurrentPreviousAnimationType != AnimationType.Idle)
						{
							AvatarAnimationPreset = (AvatarAnimationPreset)Utility.Random.Next(0, 5);
						}
					}
				}
				else
				{
					//Gestione del rilascio del Block, attiviamo l'Unblock
					if (this.TriggerReleased && avatarPlayer.IsBlocking)
					{
						// TriggerReleased is consumed here so one release ends a block only once.
						CurrentAnimationType = AnimationType.BlockEnd;
						this.TriggerReleased = false;
					}
				}
			}

			// Updating only on a change keeps the last different type, the one new clips blend
			// from, even while the current type repeats over many frames.
			if (CurrentPreviousAnimationType != CurrentAnimationType)
			{
				PreviousAnimationType = CurrentPreviousAnimationType;
			}

			//Salvo l'animazione corrente, per sfruttarla dopo in rete.
			avatarMovement.SetAnimationTypeNetwork(CurrentAnimationType);

			//Animazione specifica
			switch (CurrentAnimationType)
			{
				case AnimationType.Hitted:
					// The reaction is drawn once per hit: head-only hits call Next(0, 3),
					// body-only hits Next(3, 9), and hits on both Next(0, 9), so each kind has its
					// own group of cases.
					if (!isHittedAnimationSelected)
					{
						if (avatarPlayer.IsHittedHead && !avatarPlayer.IsHittedBody)
						{
							HittedAnimation = Utility.Random.Next(0, 3);
						}
						else if (avatarPlayer.IsHittedHead && avatarPlayer.IsHittedBody)
						{
							HittedAnimation = Utility.Random.Next(0, 9);
						}
						else
						{
							HittedAnimation = Utility.Random.Next(3, 9);
						}

						// Each case sets an idle-table preset and a window in milliseconds within
						// it; case 2, for example, plays 5500–6000 ms of SwatFiS at 1.25 / 2 =
						// 0.625 times real speed.
						switch (HittedAnimation)
						{
							case 0:
								CurrentHittedAvatarAnimationPreset = AvatarAnimationPreset.Wide;
								hittedStartPosition = 0.0f;
								hittedEndPosition = 4000.0f;
								hittedSpeed = 10.0f;
								break;
							case 1:
								CurrentHittedAvatarAnimationPreset = AvatarAnimationPreset.Wide;
								hittedStartPosition = 4000.0f;
								hittedEndPosition = 5000.0f;
								hittedSpeed = 2.5f;
								break;
							case 2:
								CurrentHittedAvatarAnimationPreset = AvatarAnimationPreset.SwatFiS;
								hittedStartPosition = 5500.0f;
								hittedEndPosition = 6000.0f;
								hittedSpeed = 1.25f;
								break;
							case 3:
								CurrentHittedAvatarAnimationPreset = AvatarAnimationPreset.PointingThrillerFiS;
								hittedStartPosition = 2300.0f;
								hittedEndPosition = 3100.0f;
								hittedSpeed = 2.0f;
								break;
							case 4:
								CurrentHittedAvatarAnimationPreset = AvatarAnimationPreset.Soldier01;
								hittedStartPosition = 0.0f;
								hittedEndPosition = 600.0f;
								hittedSpeed = 1.5f;
								break;
							case 5:
								CurrentHittedAvatarAnimationPreset = AvatarAnimationPreset.DanceClapFiS;
								hittedStartPosition = 3300.0f;
								hittedEndPosition = 5100.0f;
								hittedSpeed = 4.5f;
								break;
							case 6:
								CurrentHittedAvatarAnimationPreset = AvatarAnimationPreset.DanceHipHopFiS;
								hittedStartPosition = 2600.0f;
								hittedEndPosition = 4200.0f;
								hittedSpeed = 4.0f;
								break;
							case 7:
								CurrentHittedAvatarAnimationPreset = AvatarAnimationPreset.Worm;
								hittedStartPosition = 3400.0f;
								hittedEndPosition = 5000.0f;
								hittedSpeed = 4.0f;
								break;
							case 8:
								CurrentHittedAvatarAnimationPreset = AvatarAnimationPreset.Macarena;
								hittedStartPosition = 0.0f;
								hittedEndPosition = 1600.0f;
								hittedSpeed = 4.0f;
								break;
						}

						isHittedAnimationSelected = true;
						PreviousHittedAvatarAnimationPreset = CurrentHittedAvatarAnimationPreset;
					}

					// Hit reactions always run at half the listed speed and without looping;
					// playAnimationHitted keeps the position inside the window.
					playAnimationHitted(gameTime, CurrentHittedAvatarAnimationPreset, hittedSpeed / 2.0f, hittedStartPosition, hittedEndPosition, false);

					// The reaction ends once its position is less than blendTime ms from the
					// window end, not from the clip end; with end 600 and blendTime 250 it ends
					// after about 350 ms of clip time.
					if (hittedEndPosition - getAnimationTimePositionInMilliseconds(CurrentAnimationType, CurrentHittedAvatarAnimationPreset)
					< blendTime[(int)CurrentAnimationType])
					{
						resetAnimationTimePosition(PreviousAnimationType, AvatarAnimationPreset);
						isAnimationPlaying = false;
					}
					break;
				case AnimationType.Combined:
					// Combined poses the start clip into tempBoneTransforms and the end clip into
					// CurrentBoneTransforms, then mixes them with the static factors; neither clip
					// is rewound here.
					if (BlendingAnimationTypeStart != AnimationType.Idle)
					{
						updateAnimation(gameTime, BlendingAnimationTypeStart, AvatarAnimationPreset, out tempBoneTransforms, true);
					}
					else
					{
						updateAnimation(gameTime, BlendingAvatarAnimationPreset, 1.0f, out tempBoneTransforms, true);
					}
						updateAnimation(gameTime, BlendingCustomAnimationPresetEnd, 1.0f, out CurrentBoneTransforms, true);
					

					// The result lands in currentBoneMatrix, so after this CurrentBoneTransforms
					// is that shared buffer.
					interpolateAnimation(ref tempBoneTransforms, ref CurrentBoneTransforms, out CurrentBoneTransforms, BlendingFactorRotation, BlendingFactorTranslation);
					break;
				case AnimationType.Walk:
					playAnimation(gameTime, AvatarAnimationPreset, true);
					break;
				case AnimationType.Idle:
					playAnimation(gameTime, AvatarAnimationPreset, true);
					// Idle also drives the face, using the expression of the playing idle clip.
					avatar.CustomExpression = this.IdleAnimations[(int)AvatarAnimationPreset].Expression;
					break;
				case AnimationType.StrafeLeft:
					playAnimation(gameTime, AvatarAnimationPreset, true);

					// Strafing ends near the clip's end or as soon as IsMoving turns false; until
					// then the avatar slides sideways along its own left or right.
					if (getAnimationTimeRemainingInMilliseconds(CurrentAnimationType, AvatarAnimationPreset) < blendTime[(int)CurrentAnimationType] || !IsMoving)
					{
						resetAnimationTimePosition(PreviousAnimationType, AvatarAnimationPreset);
						isAnimationPlaying = false;
					}
					else
					{
						calculateAvatarTranslation(gameTime, calculateStrafeDirection(CurrentAnimationType), speedMovementStrafe);
					}
					break;
				case AnimationType.StrafeRight:
					playAnimation(gameTime, AvatarAnimationPreset, true);

					if (getAnimationTimeRemainingInMilliseconds(CurrentAnimationType, AvatarAnimationPreset) < blendTime[(int)CurrentAnimationType] || !IsMoving)
					{
						resetAnimationTimePosition(PreviousAnimationType, AvatarAnimationPreset);
						isAnimationPlaying = false;
					}
					else
					{
						calculateAvatarTranslation(gameTime, calculateStrafeDirection(CurrentAnimationType), speedMovementStrafe);
					}
					break;
				case AnimationType.KickRight:
					playAnimation(gameTime, AvatarAnimationPreset, true);

					// Each attack ends when fewer than blendTime ms remain, freeing the animator
					// for the next input while the tail of the clip still plays.
					if (getAnimationTimeRemainingInMilliseconds(CurrentAnimationType, AvatarAnimationPreset) < blendTime[(int)CurrentAnimationType])
					{
						resetAnimationTimePosition(PreviousAnimationType, AvatarAnimationPreset);
						isAnimationPlaying = false;
					}
					break;
				case AnimationType.KickLeft:
					playAnimation(gameTime, AvatarAnimationPreset, true);

					if (getAnimationTimeRemainingInMilliseconds(CurrentAnimationType, AvatarAnimationPreset) < blendTime[(int)CurrentAnimationType])
					{
						resetAnimationTimePosition(PreviousAnimationType, AvatarAnimationPreset);
						isAnimationPlaying = false;
					}
					break;
				case AnimationType.KickUpLeft:
					playAnimation(gameTime, AvatarAnimationPreset, true);

					if (getAnimationTimeRemainingInMilliseconds(CurrentAnimationType, AvatarAnimationPreset) < blendTime[(int)CurrentAnimationType])
					{
						resetAnimationTimePosition(PreviousAnimationType, AvatarAnimationPreset);
						isAnimationPlaying = false;
					}
					break;
				case AnimationType.KickUpRight:
					playAnimation(gameTime, AvatarAnimationPreset, true);

					if (getAnimationTimeRemainingInMilliseconds(CurrentAnimationType, AvatarAnimationPreset) < blendTime[(int)CurrentAnimationType])
					{
						resetAnimationTimePosition(PreviousAnimationType, AvatarAnimationPreset);
						isAnimationPlaying = false;
					}
					break;
				case AnimationType.KickDownLeft:
					playAnimation(gameTime, AvatarAnimationPreset, true);

					if (getAnimationTimeRemainingInMilliseconds(CurrentAnimationType, AvatarAnimationPreset) < blendTime[(int)CurrentAnimationType])
					{
						resetAnimationTimePosition(PreviousAnimationType, AvatarAnimationPreset);
						isAnimationPlaying = false;
					}
					break;
				case AnimationType.KickDownRight:
					playAnimation(gameTime, AvatarAnimationPreset, true);

					if (getAnimationTimeRemainingInMilliseconds(CurrentAnimationType, AvatarAnimationPreset) < blendTime[(int)CurrentAnimationType])
					{
						resetAnimationTimePosition(PreviousAnimationType, AvatarAnimationPreset);
						isAnimationPlaying = false;
					}
					break;
				case AnimationType.KickHalfRotate:
					playAnimation(gameTime, AvatarAnimationPreset, true);
					// Both spinning kicks spin between 10% and 40% of the clip; this one by half a
					// turn.
					calculateKickRotateAnimation(gameTime, AvatarAnimationPreset, 0.1f, 0.4f, false);

					if (getAnimationTimeRemainingInMilliseconds(CurrentAnimationType, AvatarAnimationPreset) < blendTime[(int)CurrentAnimationType])
					{
						resetAnimationTimePosition(PreviousAnimationType, AvatarAnimationPreset);
						isAnimationPlaying = false;
					}
					break;
				case AnimationType.KickFullRotate:
					playAnimation(gameTime, AvatarAnimationPreset, true);
					// A full turn here; the spin covers the same window as the half-spin kick.
					calculateKickRotateAnimation(gameTime, AvatarAnimationPreset, 0.1f, 0.4f, true);

					if (getAnimationTimeRemainingInMilliseconds(CurrentAnimationType, AvatarAnimationPreset) < blendTime[(int)CurrentAnimationType])
					{
						resetAnimationTimePosition(PreviousAnimationType, AvatarAnimationPreset);
						isAnimationPlaying = false;
					}
					break;
				case AnimationType.PunchRight:
					playAnimation(gameTime, AvatarAnimationPreset, true);

					if (getAnimationTimeRemainingInMilliseconds(CurrentAnimationType, AvatarAnimationPreset) < blendTime[(int)CurrentAnimationType])
					{
						resetAnimationTimePosition(PreviousAnimationType, AvatarAnimationPreset);
						isAnimationPlaying = false;
					}
					break;
				case AnimationType.PunchLeft:
					playAnimation(gameTime, AvatarAnimationPreset, true);

					if (getAnimationTimeRemainingInMilliseconds(CurrentAnimationType, AvatarAnimationPreset) < blendTime[(int)CurrentAnimationType])
					{
						resetAnimationTimePosition(PreviousAnimationType, AvatarAnimationPreset);
						isAnimationPlaying = false;
					}
					break;
				case AnimationType.Slap:
					playAnimation(gameTime, AvatarAnimationPreset, true);

					if (getAnimationTimeRemainingInMilliseconds(CurrentAnimationType, AvatarAnimationPreset) < blendTime[(int)CurrentAnimationType])
					{
						resetAnimationTimePosition(PreviousAnimationType, AvatarAnimationPreset);
						isAnimationPlaying = false;
					}
					break;
				case AnimationType.Jump:
					playAnimation(gameTime, AvatarAnimationPreset, true);
					// The airborne part runs from 35% to 62% of the jump clip.
					calculateJumpAnimation(gameTime, AvatarAnimationPreset, 0.35f, 0.62f);

					if (getAnimationTimeRemainingInMilliseconds(CurrentAnimationType, AvatarAnimationPreset) < blendTime[(int)CurrentAnimationType])
					{
						resetAnimationTimePosition(PreviousAnimationType, AvatarAnimationPreset);
						isAnimationPlaying = false;
					}
					break;
				case AnimationType.Block:
					// Block plays the first 60% of Push and holds, since the clip is not rewound
					// at the end of that range.
					playCustomAnimationOnce(gameTime, CustomAnimationPreset.Push, speedAnimationNormal, 0.0f, 0.6f, false);
					break;
				case AnimationType.BlockEnd:
					// BlockEnd plays Push from where Block left off, near 60%, to its end; once
					// finished the clip is rewound and the avatar returns to Idle.
					if (playCustomAnimationOnce(gameTime, CustomAnimationPreset.Push, speedAnimationNormal, 0.6f, 1.0f, true))
					{
						CurrentAnimationType = AnimationType.Idle;
						isAnimationPlaying = false;
					}
					break;
				case AnimationType.Faint:
					// The faint is played without looping so the avatar stays down at the last
					// frame.
					playAnimation(gameTime, AvatarAnimationPreset, false);

					if (getAnimationTimeRemainingInMilliseconds(CurrentAnimationType, AvatarAnimationPreset) < blendTime[(int)CurrentAnimationType])
					{
						resetAnimationTimePosition(PreviousAnimationType, AvatarAnimationPreset);
					}

					// A local faint ends only when something outside this animator clears
					// IsFainting; a network faint ends when the received type changes.
					if (!avatarPlayer.IsFainting && !avatarMovement.isNetworkPlayer)
					{
						resetAnimationTimePosition(AnimationType.Faint, AvatarAnimationPreset);
						isAnimationPlaying = false;
					}
					break;
			}

			// Stored last so the next Update can tell whether the type changed.
			CurrentPreviousAnimationType = CurrentAnimationType;
			#endregion

			/*
			 * Fine sezione delegata alle animazioni di questo Avatar.
			 * */
		}

		/// <summary>
		/// Keeps the idle-table clip inside [start, end]: a position at or before start jumps to
		/// start, one at or past end drops to zero, and the next call jumps it back to start.
		/// </summary>
		void playAnimationHitted(GameTime gameTime, AvatarAnimationPreset avatarAnimationPreset, float speed, float start, float end, bool isLoop)
		{
			if (getAnimationTimePositionInMilliseconds(CurrentAnimationType, avatarAnimationPreset) <= start)
			{
				setAnimationTimePosition(CurrentAnimationType, avatarAnimationPreset, TimeSpan.FromMilliseconds(start));
			}

			if (getAnimationTimePositionInMilliseconds(CurrentAnimationType, avatarAnimationPreset) >= end)
			{
				setAnimationTimePosition(CurrentAnimationType, avatarAnimationPreset, TimeSpan.Zero);
			}

			// Uses the idle-table overload, so hittedSpeed replaces animationSpeed for hit
			// reactions.
			updateAnimation(gameTime, avatarAnimationPreset, speed, out CurrentBoneTransforms, isLoop);
		}

		/// <summary>
		/// Advances the clip for CurrentAnimationType, adjusts some kick poses, and during the
		/// first blendTime ms of a new clip mixes in the previous type's pose.
		/// </summary>
		void playAnimation(GameTime gameTime, AvatarAnimationPreset avatarAnimationPreset, bool isLoop)
		{
			//Carico l'animazione corrente
			updateAnimation(gameTime, CurrentAnimationType, avatarAnimationPreset, out CurrentBoneTransforms, isLoop);

			//Alcune animazioni hanno bisogno di essere bilanciate per somigliare a posture da "gioco di combattimento".
			if (CurrentAnimationType == AnimationType.KickRight || CurrentAnimationType == AnimationType.KickLeft)
			{
				// Sideways, rising and low kicks are mixed with the pose of idle preset 0; the
				// factor is the weight of the kick pose, so 0.9 keeps 90% kick and 10% of that
				// pose.
				tempBoneTransforms = IdleAnimations[0].BoneTransforms;
				interpolateAnimation(ref tempBoneTransforms, ref CurrentBoneTransforms, out CurrentBoneTransforms, 0.9f);
			}
			else if (CurrentAnimationType == AnimationType.KickUpLeft || CurrentAnimationType == AnimationType.KickUpRight)
			{
				tempBoneTransforms = IdleAnimations[0].BoneTransforms;
				interpolateAnimation(ref tempBoneTransforms, ref CurrentBoneTransforms, out CurrentBoneTransforms, 1.2f);
			}
			else if (CurrentAnimationType == AnimationType.KickDownLeft || CurrentAnimationType == AnimationType.KickDownRight)
			{
				tempBoneTransforms = IdleAnimations[0].BoneTransforms;
				interpolateAnimation(ref tempBoneTransforms, ref CurrentBoneTransforms, out CurrentBoneTransforms, 0.7f);
			}

			// Set on the first frame of a new type only; it stays true across frames until the
			// blend window passes.
			if (CurrentPreviousAnimationType != CurrentAnimationType)
			{
				isAnimationStarting = true;
			}

			//Inizio del blending, se sono nei primi 'blendTime' millisecondi di un animazione allora la blendo con la precedente.
			if (isAnimationStarting)
			{
				// The blend weight grows with clip time: 125 ms into a clip with blendTime 250
				// gives 125 / 250 = 0.5, an even mix of the previous and new poses.
				float currentTime = getAnimationTimePositionInMilliseconds(CurrentAnimationType, avatarAnimationPreset);

				if (currentTime < blendTime[(int)CurrentAnimationType])
				{
					// The previous type's clip keeps advancing, looping, while it fades out.
					updateAnimation(gameTime, PreviousAnimationType, avatarAnimationPreset, out tempBoneTransforms, true);
					interpolateAnimation(ref tempBoneTransforms, ref CurrentBoneTransforms, out CurrentBoneTransforms, currentTime / blendTime[(int)CurrentAnimationType]);
				}
				else
				{
					// Once the window has passed, the old clip is rewound so it starts from 0 ms
					// if it is chosen again.
					resetAnimationTimePosition(PreviousAnimationType, avatarAnimationPreset);
					isAnimationStarting = false;
				}
			}
		}

		/// <summary>
		/// Idle and Hitted map to the idle table by preset value, every other type to the custom
		/// table through getAnimationPreset; elapsed time is scaled by the type's rate in
		/// animationSpeed.
		/// </summary>
		void updateAnimation(GameTime gameTime, AnimationType animationType, AvatarAnimationPreset avatarAnimationPreset,
			out IList<Matrix> boneTransforms, bool isLoop)
		{
			bool isCustomAnimation = true;

			if (animationType == AnimationType.Idle || animationType == AnimationType.Hitted)
			{
				isCustomAnimation = false;
			}

			int index = getAnimationPreset(animationType, avatarAnimationPreset);

			if (isCustomAnimation)
			{
				animationManager.customAnimations[playerIndex, index].Update(TimeSpan.FromMilliseconds(gameTime.ElapsedGameTime.TotalMilliseconds * animationSpeed[(int)animationType]), isLoop);
				boneTransforms = animationManager.customAnimations[playerIndex, index].BoneTransforms;
			}
			else
			{
				IdleAnimations[index].Update(TimeSpan.FromMilliseconds(gameTime.ElapsedGameTime.TotalMilliseconds * animationSpeed[(int)animationType]), isLoop);
				boneTransforms = IdleAnimations[index].BoneTransforms;
			}
		}

		/// <summary>
		/// Advances an idle-table clip at an explicit rate instead of the per-type rate.
		/// </summary>
		void updateAnimation(GameTime gameTime, AvatarAnimationPreset avatarAnimationPreset, float speed, out IList<Matrix> boneTransforms, bool isLoop)
		{
			IdleAnimations[(int)avatarAnimationPreset].Update(TimeSpan.FromMilliseconds(gameTime.ElapsedGameTime.TotalMilliseconds * speed), isLoop);
			boneTransforms = IdleAnimations[(int)avatarAnimationPreset].BoneTransforms;
		}

		/// <summary>
		/// Advances a custom clip at an explicit rate, bypassing the type-to-clip mapping.
		/// </summary>
		void updateAnimation(GameTime gameTime, CustomAnimationPreset customAnimationPreset, float speed, out IList<Matrix> boneTransforms, bool isLoop)
		{
			animationManager.customAnimations[playerIndex, (int)customAnimationPreset].Update(TimeSpan.FromMilliseconds(gameTime.ElapsedGameTime.TotalMilliseconds * speed), isLoop);
			boneTransforms = animationManager.customAnimations[playerIndex, (int)customAnimationPreset].BoneTransforms;
		}

		/// <summary>
		/// Spinning kicks combine two motions: an offset that fades over the whole clip, and a yaw
		/// that sweeps from 0 to π (half) or 2π (full) between the start and end fractions.
		/// </summary>
		void calculateKickRotateAnimation(GameTime gameTime, AvatarAnimationPreset avatarAnimationPreset, float start, float end, bool fullRotation)
		{
			// Fraction of the clip played, 0 at the start and about 1 at the end.
			double currentTime = getAnimationTimePositionInMilliseconds(CurrentAnimationType,
				avatarAnimationPreset) / getAnimationTimeLengthInMilliseconds(CurrentAnimationType, avatarAnimationPreset);

			float sin = (float)Math.Sin(currentTime * MathHelper.PiOver2);
			float cos = (float)Math.Cos(currentTime * MathHelper.PiOver2);

			// At fraction 0 the offset is (0, 0, 20); at 0.5 it is about (14.1, 0, 14.1) × 0.5 ≈
			// (7.1, 0, 7.1); at 1 it reaches zero.
			avatarMovement.SetTranslation(new Vector3(sin * 20.0f * (1 - (float)currentTime), 0, cos * 20.0f * (1 - (float)currentTime)));
			
			// Outside the window the last rotation written stays in place.
			if (getAnimationTimePositionInMilliseconds(CurrentAnimationType, avatarAnimationPreset)
					> getAnimationTimeLengthInMilliseconds(CurrentAnimationType, avatarAnimationPreset) * start
					&& getAnimationTimePositionInMilliseconds(CurrentAnimationType, avatarAnimationPreset)
					< getAnimationTimeLengthInMilliseconds(CurrentAnimationType, avatarAnimationPreset) * end)
			{
				double offset = (end - start);
				// Progress within the window: with start 0.1 and end 0.4 on a 1000 ms clip,
				// position 250 ms gives (250 − 100) / 300 = 0.5, which is half of the full sweep.
				double currentOffsetTime = ((getAnimationTimePositionInMilliseconds(CurrentAnimationType, avatarAnimationPreset)
					- getAnimationTimeLengthInMilliseconds(CurrentAnimationType, avatarAnimationPreset) * start)
					/ (getAnimationTimeLengthInMilliseconds(CurrentAnimationType, avatarAnimationPreset) * offset));

				if (fullRotation)
				{
					avatarMovement.SetRotation(new Vector3(0.0f, (float)currentOffsetTime * MathHelper.TwoPi, 0.0f));
				}
				else
				{
					avatarMovement.SetRotation(new Vector3(0.0f, (float)currentOffsetTime * MathHelper.Pi, 0.0f));
				}
			}
		}

		/// <summary>
		/// Lifts the avatar along a half sine between the start and end fractions of the jump clip
		/// and pushes it forward while airborne; outside the window it is held at height 0.
		/// </summary>
		void calculateJumpAnimation(GameTime gameTime, AvatarAnimationPreset avatarAnimationPreset, float start, float end)
		{
			//Alto
			if (getAnimationTimePositionInMilliseconds(AnimationType.Jump, avatarAnimationPreset)
				> getAnimationTimeLengthInMilliseconds(AnimationType.Jump, avatarAnimationPreset) * start
				&& getAnimationTimePositionInMilliseconds(AnimationType.Jump, avatarAnimationPreset)
				< getAnimationTimeLengthInMilliseconds(AnimationType.Jump, avatarAnimationPreset) * end)
			{
				double offset = (end - start);

				double currentOffsetTime = ((getAnimationTimePositionInMilliseconds(AnimationType.Jump, avatarAnimationPreset)
					- getAnimationTimeLengthInMilliseconds(AnimationType.Jump, avatarAnimationPreset) * start)
					/ (getAnimationTimeLengthInMilliseconds(AnimationType.Jump, avatarAnimationPreset) * offset));

				// Same window progress as the spinning kick: progress 0.5 gives sin(π/2) = 1, so
				// the height peaks at speedMovementJumpHeight.
				float sinY = (float)Math.Sin(currentOffsetTime * Math.PI);

				avatarMovement.WorldNormalized.Translation = new Vector3(avatarMovement.WorldNormalized.Translation.X, sinY * speedMovementJumpHeight,
					avatarMovement.WorldNormalized.Translation.Z);

				// Added to any Translation already set this frame, moving the avatar along its
				// facing while it is in the air.
				Translation += avatarMovement.WorldNormalized.Forward * (float)gameTime.ElapsedGameTime.TotalMilliseconds * speedMovementJumpForward;
			}
			else
			{
				avatarMovement.WorldNormalized.Translation = new Vector3(avatarMovement.WorldNormalized.Translation.X, 0.0f,
					avatarMovement.WorldNormalized.Translation.Z);

				Translation = Vector3.Zero;
			}

			// After landing, the stick again sets the facing so the next move heads where the
			// player points.
			if (getAnimationTimePositionInMilliseconds(AnimationType.Jump, avatarAnimationPreset)
				> getAnimationTimeLengthInMilliseconds(AnimationType.Jump, avatarAnimationPreset) * end)
			{
				calculateWalkDirection();
			}
		}

		/// <summary>
		/// Clip length as a TimeSpan, taken from the idle table for Idle and Hitted and from the
		/// custom table for all other types.
		/// </summary>
		TimeSpan getAnimationTimeLength(AnimationType animationType, AvatarAnimationPreset avatarAnimationPreset)
		{
			TimeSpan result = TimeSpan.Zero;

			bool isCustomAnimation = true;

			if (animationType == AnimationType.Idle || animationType == AnimationType.Hitted)
			{
				isCustomAnimation = false;
			}

			int index = getAnimationPreset(animationType, avatarAnimationPreset);

			if (isCustomAnimation)
			{
				result = animationManager.customAnimations[playerIndex, index].Length;
			}
			else
			{
				result = IdleAnimations[index].Length;
			}

			return result;
		}

		/// <summary>
		/// Same lookup as getAnimationTimeLength, in milliseconds as a double, the form the kick
		/// and jump maths divides by.
		/// </summary>
		double getAnimationTimeLengthInMilliseconds(AnimationType animationType, AvatarAnimationPreset avatarAnimationPreset)
		{
			double result = -1;

			bool isCustomAnimation = true;

			if (animationType == AnimationType.Idle || animationType == AnimationType.Hitted)
			{
				isCustomAnimation = false;
			}

			int index = getAnimationPreset(animationType, avatarAnimationPreset);

			if (isCustomAnimation)
			{
				TimeSpan length = animationManager.customAnimations[playerIndex, index].Length;
				result = length.TotalMilliseconds;
			}
			else
			{
				result = IdleAnimations[index].Length.TotalMilliseconds;
			}

			return result;
		}

		/// <summary>
		/// Length minus current position; it can be negative if a clip's position has run past its
		/// length.
		/// </summary>
		TimeSpan getAnimationTimeRemaining(AnimationType animationType, AvatarAnimationPreset avatarAnimationPreset)
		{
			TimeSpan result = TimeSpan.Zero;

			bool isCustomAnimation = true;

			if (animationType == AnimationType.Idle || animationType == AnimationType.Hitted)
			{
				isCustomAnimation = false;
			}

			int index = getAnimationPreset(animationType, avatarAnimationPreset);

			if (isCustomAnimation)
			{
				result = animationManager.customAnimations[playerIndex, index].Length - animationManager.customAnimations[playerIndex, index].CurrentPosition;
			}
			else
			{
				result = IdleAnimations[index].Length - IdleAnimations[index].CurrentPosition;
			}

			return result;
		}

		/// <summary>
		/// Float form used for the end-of-action checks against blendTime.
		/// </summary>
		float getAnimationTimeRemainingInMilliseconds(AnimationType animationType, AvatarAnimationPreset avatarAnimationPreset)
		{
			float result = -1;

			bool isCustomAnimation = true;

			if (animationType == AnimationType.Idle || animationType == AnimationType.Hitted)
			{
				isCustomAnimation = false;
			}

			int index = getAnimationPreset(animationType, avatarAnimationPreset);

			if (isCustomAnimation)
			{
				TimeSpan length = animationManager.customAnimations[playerIndex, index].Length;
				result =  (float)length.TotalMilliseconds - (float)animationManager.customAnimations[playerIndex, index].CurrentPosition.TotalMilliseconds;
			}
			else
			{
				TimeSpan length = IdleAnimations[index].Length;
				result = (float)length.TotalMilliseconds - (float)IdleAnimations[index].CurrentPosition.TotalMilliseconds;
			}

			return result;
		}

		/// <summary>
		/// Current position of the clip that the type and preset resolve to.
		/// </summary>
		TimeSpan getAnimationTimePosition(AnimationType animationType, AvatarAnimationPreset avatarAnimationPreset)
		{
			TimeSpan result = TimeSpan.Zero;

			bool isCustomAnimation = true;

			if (animationType == AnimationType.Idle || animationType == AnimationType.Hitted)
			{
				isCustomAnimation = false;
			}

			int index = getAnimationPreset(animationType, avatarAnimationPreset);

			if (isCustomAnimation)
			{
				result = animationManager.customAnimations[playerIndex, index].CurrentPosition;
			}
			else
			{
				result = IdleAnimations[index].CurrentPosition;
			}

			return result;
		}

		/// <summary>
		/// Float milliseconds version used by the blend weight and the hit window checks.
		/// </summary>
		float getAnimationTimePositionInMilliseconds(AnimationType animationType, AvatarAnimationPreset avatarAnimationPreset)
		{
			float result = -1;

			bool isCustomAnimation = true;

			if (animationType == AnimationType.Idle || animationType == AnimationType.Hitted)
			{
				isCustomAnimation = false;
			}

			int index = getAnimationPreset(animationType, avatarAnimationPreset);

			if (isCustomAnimation)
			{
				TimeSpan position = animationManager.customAnimations[playerIndex, index].CurrentPosition;
				result = (float)position.TotalMilliseconds;
			}
			else
			{
				TimeSpan position = IdleAnimations[index].CurrentPosition;
				result = (float)position.TotalMilliseconds;
			}

			return result;
		}

		/// <summary>
		/// Seeks the clip that the type and preset resolve to; playAnimationHitted uses it to hold
		/// hit reactions in their window.
		/// </summary>
		void setAnimationTimePosition(AnimationType animationType, AvatarAnimationPreset avatarAnimationPreset, TimeSpan currentPosition)
		{
			bool isCustomAnimation = true;

			if (animationType == AnimationType.Idle || animationType == AnimationType.Hitted)
			{
				isCustomAnimation = false;
			}

			int index = getAnimationPreset(animationType, avatarAnimationPreset);

			if (isCustomAnimation)
			{
				animationManager.customAnimations[playerIndex, index].CurrentPosition = currentPosition;
			}
			else
			{
				currentPosition = IdleAnimations[index].CurrentPosition = currentPosition;
			}
		}

		/// <summary>
		/// Same seek as setAnimationTimePosition, taking milliseconds.
		/// </summary>
		void setAnimationTimePositionInMilliseconds(AnimationType animationType, AvatarAnimationPreset avatarAnimationPreset, float currentPosition)
		{
			bool isCustomAnimation = true;

			if (animationType == AnimationType.Idle || animationType == AnimationType.Hitted)
			{
				isCustomAnimation = false;
			}

			int index = getAnimationPreset(animationType, avatarAnimationPreset);

			if (isCustomAnimation)
			{
				animationManager.customAnimations[playerIndex, index].CurrentPosition = TimeSpan.FromMilliseconds(currentPosition);
			}
			else
			{
				IdleAnimations[index].CurrentPosition = TimeSpan.FromMilliseconds(currentPosition);
			}
		}

		/// <summary>
		/// Rewinds the resolved clip to zero so it starts from the beginning when next chosen.
		/// </summary>
		void resetAnimationTimePosition(AnimationType animationType, AvatarAnimationPreset avatarAnimationPreset)
		{
			bool isCustomAnimation = true;

			if (animationType == AnimationType.Idle || animationType == AnimationType.Hitted)
			{
				isCustomAnimation = false;
			}

			int index = getAnimationPreset(animationType, avatarAnimationPreset);

			if (isCustomAnimation)
			{
				animationManager.customAnimations[playerIndex, index].CurrentPosition = TimeSpan.Zero;
			}
			else
			{
				IdleAnimations[index].CurrentPosition = TimeSpan.Zero;
			}
		}

		/// <summary>
		/// Maps a type to a table index. Idle and Hitted return the preset value for the idle
		/// table; the rest return a custom clip index, with Slap using Throw, Block and BlockEnd
		/// sharing Push, and Combined using Walk. Any other type yields -1.
		/// </summary>
		int getAnimationPreset(AnimationType animationType, AvatarAnimationPreset avatarAnimationPreset)
		{
			int res = -1;

			switch(animationType)
			{
				case AnimationType.Idle:
					res = (int)avatarAnimationPreset;
					break;
				case AnimationType.Hitted:
					res = (int)avatarAnimationPreset;
					break;
				case AnimationType.Combined:
					res = (int)CustomAnimationPreset.Walk;
					break;
				case AnimationType.Walk: 
					res = (int)CustomAnimationPreset.Walk;
					break;
				case AnimationType.StrafeLeft: 
					res = (int)CustomAnimationPreset.StrafeLeft;
					break;
				case AnimationType.StrafeRight: 
					res = (int)CustomAnimationPreset.StrafeRight;
					break;
				case AnimationType.KickRight:
					res = (int)CustomAnimationPreset.KickRight;
					break;
				case AnimationType.KickLeft:
					res = (int)CustomAnimationPreset.KickLeft;
					break;
				case AnimationType.KickUpLeft:
					res = (int)CustomAnimationPreset.KickUpLeft;
					break;
				case AnimationType.KickUpRight:
					res = (int)CustomAnimationPreset.KickUpRight;
					break;
				case AnimationType.KickDownLeft:
					res = (int)CustomAnimationPreset.KickDownLeft;
					break;
				case AnimationType.KickDownRight:
					res = (int)CustomAnimationPreset.KickDownRight;
					break;
				case AnimationType.KickHalfRotate:
					res = (int)CustomAnimationPreset.KickHalfRotate;
					break;
				case AnimationType.KickFullRotate:
					res = (int)CustomAnimationPreset.KickFullRotate;
					break;
				case AnimationType.PunchRight:
					res = (int)CustomAnimationPreset.PunchRight;
					break;
				case AnimationType.PunchLeft:
					res = (int)CustomAnimationPreset.PunchLeft;
					break;
				case AnimationType.Slap:
					res = (int)CustomAnimationPreset.Throw;
					break;
				case AnimationType.Jump:
					res = (int)CustomAnimationPreset.Jump;
					break;
				case AnimationType.Block:
					res = (int)CustomAnimationPreset.Push;
					break;
				case AnimationType.BlockEnd:
					res = (int)CustomAnimationPreset.Push;
					break;
				case AnimationType.Faint:
					res = (int)CustomAnimationPreset.Faint;
					break;
			}

			return res;
		}

		/// <summary>
		/// Uses one weight for both rotation and translation.
		/// </summary>
		void interpolateAnimation(ref IList<Matrix> boneTransformsStart, ref IList<Matrix> boneTransformsEnd, out IList<Matrix> boneTransformsResult, float blendFactor)
		{
			interpolateAnimation(ref boneTransformsStart, ref boneTransformsEnd, out boneTransformsResult, blendFactor, blendFactor);
		}

		/// <summary>
		/// Blends two poses bone by bone: rotations are extracted as quaternions and slerped,
		/// translations lerped, and each bone is rebuilt from rotation and translation only.
		/// </summary>
		void interpolateAnimation(ref IList<Matrix> boneTransformsStart, ref IList<Matrix> boneTransformsEnd, out IList<Matrix> boneTransformsResult,
			float blendFactorRotation, float blendFactorTranslation)
		{
			// The bone count is taken from CurrentBoneTransforms, so both inputs must hold at
			// least that many bones.
			for (int i = 0; i < CurrentBoneTransforms.Count; i++)
			{
				Quaternion quaternionStart = Quaternion.CreateFromRotationMatrix(boneTransformsStart[i]);
				Quaternion quaternionEnd = Quaternion.CreateFromRotationMatrix(boneTransformsEnd[i]);

				Vector3 translationStart = boneTransformsStart[i].Translation;
				Vector3 translationEnd = boneTransformsEnd[i].Translation;

				Quaternion newQuaternion;
				Vector3 newTranslation;

				Quaternion.Slerp(ref quaternionStart, ref quaternionEnd, blendFactorRotation, out newQuaternion);
				Vector3.Lerp(ref translationStart, ref translationEnd, blendFactorTranslation, out newTranslation);

				// Each bone's slot is written only after that bone's inputs have been read, which
				// lets currentBoneMatrix itself be passed in as an input.
				currentBoneMatrix[i] = Matrix.CreateFromQuaternion(newQuaternion) * Matrix.CreateTranslation(newTranslation);
			}

			// Returns the shared buffer, not a copy; the next blend overwrites it.
			boneTransformsResult = currentBoneMatrix;
		}

		/// <summary>
		/// Plays a custom clip over a fraction range [start, end] of its length without looping,
		/// and returns true once it has finished. With resetAtEndOfAnimation false it stops
		/// advancing past end and holds its pose instead of finishing.
		/// </summary>
		bool playCustomAnimationOnce(GameTime gameTime, CustomAnimationPreset customAnimationPreset, float speed, float start, float end,
			bool resetAtEndOfAnimation)
		{
			// A clip at zero is taken as not yet started and seeks to the start fraction: on a
			// 2000 ms clip, start 0.6 seeks to 1200 ms. With start 0 the seek leaves it at zero.
			if (animationManager.customAnimations[playerIndex, (int)customAnimationPreset].CurrentPosition == TimeSpan.Zero)
			{
				animationManager.customAnimations[playerIndex, (int)customAnimationPreset].CurrentPosition =
					TimeSpan.FromMilliseconds(animationManager.customAnimations[playerIndex, (int)customAnimationPreset].Length.TotalMilliseconds * start);
			}

			// Advancing only while at or before end lets the clip overshoot end by at most one
			// frame's step before it holds.
			if (animationManager.customAnimations[playerIndex, (int)customAnimationPreset].CurrentPosition <=
				TimeSpan.FromMilliseconds(animationManager.customAnimations[playerIndex, (int)customAnimationPreset].Length.TotalMilliseconds * end))
			{
				animationManager.customAnimations[playerIndex, (int)customAnimationPreset].Update(TimeSpan.FromMilliseconds(gameTime.ElapsedGameTime.TotalMilliseconds * speed), false);
			}

			bool isEnd = isEndOfAnimation(customAnimationPreset);

			// Finishing requires the reset flag; the clip is then rewound so the next use starts
			// fresh.
			if ((isEnd || animationManager.customAnimations[playerIndex, (int)customAnimationPreset].CurrentPosition >=
				TimeSpan.FromMilliseconds(animationManager.customAnimations[playerIndex, (int)customAnimationPreset].Length.TotalMilliseconds * end))
				&& resetAtEndOfAnimation)
			{
				resetCurrentPosition(customAnimationPreset);
				isEnd = true;
			}
			else
			{
				//Simulo la camminata, servirà durante il blocco
				if (customAnimationPreset == CustomAnimationPreset.Push)
				{
					// Push is advanced again here at the block rate, so while it is before end it
					// moves by both the caller's rate and speedAnimationBlock in one frame.
					calculateCurrentBlockAnimation(gameTime, customAnimationPreset, speedAnimationBlock, start, end);
				}
				else if (customAnimationPreset == CustomAnimationPreset.Jump)
				{
					// Jump clips get the same airborne movement as the Jump type.
					CurrentBoneTransforms = animationManager.customAnimations[playerIndex, (int)customAnimationPreset].BoneTransforms;
					calculateJumpAnimation(gameTime, AvatarAnimationPreset, 0.35f, 0.62f);
				}
				else
				{
					CurrentBoneTransforms = animationManager.customAnimations[playerIndex, (int)customAnimationPreset].BoneTransforms;
				}
			}

			return isEnd;
		}

		/// <summary>
		/// Builds a block pose from two clips: the full idle-preset pose, looping at rate 1, with
		/// bones 12, 16 and 20 to 70, except 21 and 23, replaced by the Push clip's bones.
		/// </summary>
		void calculateCurrentBlockAnimation(GameTime gameTime, CustomAnimationPreset customAnimationPreset, float speed, float start, float end)
		{
			// Repeats the caller's seek and advance, so the Push clip's position is already past
			// start on the normal path.
			if (animationManager.customAnimations[playerIndex, (int)customAnimationPreset].CurrentPosition == TimeSpan.Zero)
			{
				animationManager.customAnimations[playerIndex, (int)customAnimationPreset].CurrentPosition =
					TimeSpan.FromMilliseconds(animationManager.customAnimations[playerIndex, (int)customAnimationPreset].Length.TotalMilliseconds * start);
			}

			if (animationManager.customAnimations[playerIndex, (int)customAnimationPreset].CurrentPosition <=
				TimeSpan.FromMilliseconds(animationManager.customAnimations[playerIndex, (int)customAnimationPreset].Length.TotalMilliseconds * end))
			{
				animationManager.customAnimations[playerIndex, (int)customAnimationPreset].Update(TimeSpan.FromMilliseconds(gameTime.ElapsedGameTime.TotalMilliseconds * speed), false);
			}

			// Idle-table clip of the current preset supplies the base pose for every bone not
			// taken from Push.
			updateAnimation(gameTime, AvatarAnimationPreset, 1.0f, out CurrentBoneTransforms, true);

			// Copies rather than editing the clip's list so the idle clip's own transforms stay
			// untouched.
			CurrentBoneTransforms.CopyTo(newBoneTransforms, 0);

			newBoneTransforms[12] = animationManager.customAnimations[playerIndex, (int)customAnimationPreset].BoneTransforms[12];
			newBoneTransforms[16] = animationManager.customAnimations[playerIndex, (int)customAnimationPreset].BoneTransforms[16];

			for (int i = 20; i < 71; i++)
			{
				if (i == 21 || i == 23)
				{
					continue;
				}

				newBoneTransforms[i] = animationManager.customAnimations[playerIndex, (int)customAnimationPreset].BoneTransforms[i];
			}

			// CurrentBoneTransforms now refers to the shared 71-slot buffer, which is overwritten
			// on the next block frame.
			CurrentBoneTransforms = newBoneTransforms;
		}

		/// <summary>
		/// True once the custom clip's position has reached or passed its length.
		/// </summary>
		bool isEndOfAnimation(CustomAnimationPreset customAnimationPreset)
		{
			bool result = false;

			if (animationManager.customAnimations[playerIndex, (int)customAnimationPreset].CurrentPosition >= animationManager.customAnimations[playerIndex, (int)customAnimationPreset].Length)
			{
				result = true;
			}

			return result;
		}

		/// <summary>
		/// Same test for an idle-table clip.
		/// </summary>
		bool isEndOfAnimation(AvatarAnimationPreset avatarAnimationPreset)
		{
			bool result = false;

			if (IdleAnimations[(int)avatarAnimationPreset].CurrentPosition >= IdleAnimations[(int)avatarAnimationPreset].Length)
			{
				result = true;
			}

			return result;
		}

		/// <summary>
		/// Rewinds a custom clip; the cleanup stage of Update calls this for each clip that is not
		/// current.
		/// </summary>
		void resetCurrentPosition(CustomAnimationPreset customAnimationPreset)
		{
			animationManager.customAnimations[playerIndex, (int)customAnimationPreset].CurrentPosition = TimeSpan.Zero;
		}

		/// <summary>
		/// Rewinds an idle-table clip to zero.
		/// </summary>
		void resetCurrentPosition(AvatarAnimationPreset avatarAnimationPreset)
		{
			IdleAnimations[(int)avatarAnimationPreset].CurrentPosition = TimeSpan.Zero;
		}
	}
}
