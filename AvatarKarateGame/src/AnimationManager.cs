/*
 * Loads the avatar animations once and hands out animation players per player slot, looked up by
 * name. Initialize builds the name list from CustomAnimationPreset and a bone-index swap map, and
 * it must run before LoadContent. LoadContent loads each animation, mirrors the keyframes of five
 * moves in place and stores four players per animation. The static mirrorBones uses the same swap
 * map, plus a shared static output array, to mirror a full bone pose at runtime. GetAnimation and
 * GetAnimationNumber find an animation's column index through a hashtable keyed by name.
 */
#region Using Statements
using System.Collections;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using CustomAvatarAnimation;
#endregion

namespace AvatarKarateGame
{
    public class AnimationManager : Microsoft.Xna.Framework.DrawableGameComponent
    {
        public ContentManager contentManager;
        /// <summary>
        /// Filled in Initialize from the first 18 CustomAnimationPreset values; each name is both
        /// the asset name under Animation and the hashtable key.
        /// </summary>
        string[] animationNames;
        int animationAmount;
        CustomAvatarAnimationData customAvatarAnimationData;
        /// <summary>
        /// Shared output buffer of mirrorBones, one slot per bone index 0–70; each call overwrites
        /// it and returns this same array, so a result from an earlier call changes too.
        /// </summary>
        static Matrix[] currentBoneMatrix = new Matrix[71];

        /// <summary>
        /// Pairs of left and right bone indices that are swapped when an animation is mirrored.
        /// </summary>
        static int[,] swapBones = new int[,] { 
            { 2 ,3 }, 
            { 6 ,8 },
            { 7 ,9 }, 
            { 11 ,15 }, 
            { 12 ,16 }, 
            { 13 ,17 },
            { 20 ,22 }, 
            { 21 ,23 }, 
            { 25 ,28 }, 
            { 26 ,29 }, 
            { 27 ,30 }, 
            { 31 ,35 }, 
            { 32 ,34 }, 
            { 33 ,36 },
            { 37 ,44 }, 
            { 38 ,45 }, 
            { 39 ,46 }, 
            { 40 ,47 }, 
            { 41 ,48 }, 
            { 42 ,49 }, 
            { 43 ,50 },
            { 51 ,56 }, 
            { 52 ,57 }, 
            { 53 ,58 }, 
            { 54 ,59 }, 
            { 55 ,60 }, 
            { 61 ,66 }, 
            { 62 ,67 }, 
            { 63 ,68 }, 
            { 64 ,69 }, 
            { 65 ,70 } };

        /// <summary>
        /// Indexed [player slot 0–3, animation index]; each slot gets its own player object built
        /// from the same loaded data.
        /// </summary>
        public CustomAvatarAnimationPlayer[,] customAnimations;
        Hashtable animationHashtable;
        /// <summary>
        /// Maps each bone index to its mirror partner, or to itself when unpaired; built in
        /// Initialize and read by LoadContent and by the static mirrorBones.
        /// </summary>
        static int[] swapBonesArray;
        public AnimationManager(Game game, ContentManager contentManager)
            : base(game)
        {
            this.contentManager = contentManager;
        }
        public override void Initialize()
        {            
            // If CustomAnimationPreset has fewer than 18 values, ToString on a missing one yields
            // a number string such as "17", and LoadContent would look for an asset by that name.
            animationNames = new string[18];
            animationAmount = animationNames.Length;

            for(int i=0;i<animationNames.Length;i++)
                animationNames[i] = ((CustomAnimationPreset)i).ToString();

            customAnimations = new CustomAvatarAnimationPlayer[4, animationAmount];
            animationHashtable = new Hashtable(animationAmount * 10, 0.1f);

            swapBonesArray = new int[71];
            // Start from identity so bones not listed in swapBones map to themselves.
            for (int i = 0; i < swapBonesArray.Length; i++)
                swapBonesArray[i] = i;

            for (int i = 0; i < swapBones.GetLength(0); i++)
            {
                // Both directions are written, so pair {2, 3} gives swapBonesArray[2] = 3 and
                // swapBonesArray[3] = 2.
                swapBonesArray[swapBones[i, 0]] = swapBones[i, 1];
                swapBonesArray[swapBones[i, 1]] = swapBones[i, 0];
            }
            base.Initialize();
        }

        /// <summary>
        /// Animations are loaded and stored in customAnimations array.
        /// </summary>
        protected override void LoadContent()
        {
            Quaternion newBoneRotation = Quaternion.Identity;
            Vector3 newBoneTranslation = Vector3.Zero;
            
            
            for (int j = 0; j < animationAmount; j++)
            {
                // ContentManager returns its cached instance when the same asset is loaded again,
                // so the in-place keyframe edits below change that cached asset.
                customAvatarAnimationData = contentManager.Load<CustomAvatarAnimationData>("Animation\\" + animationNames[j]);
                // The value is column j of customAnimations; Add throws if a name repeats.
                animationHashtable.Add(animationNames[j], j);

                if (animationNames[j] == CustomAnimationPreset.KickLeft.ToString() ||
                     animationNames[j] == CustomAnimationPreset.KickDownLeft.ToString() ||
                     animationNames[j] == CustomAnimationPreset.KickUpLeft.ToString() ||
                    animationNames[j] == CustomAnimationPreset.PunchLeft.ToString() ||
                    animationNames[j] == CustomAnimationPreset.Throw.ToString())
                {
                    for (int k = 0; k < customAvatarAnimationData.Keyframes.Count; k++)
                    {
                        AvatarKeyFrame keyFrame = customAvatarAnimationData.Keyframes[k];
                        // Quaternion (x, y, z, w) becomes (-x, y, z, -w), which is the same
                        // rotation as (x, -y, -z, w): the rotation reflected across the plane
                        // perpendicular to X. The translation is carried over unchanged.
                        newBoneRotation = new Quaternion(-Quaternion.CreateFromRotationMatrix(keyFrame.Transform).X,
                                                            Quaternion.CreateFromRotationMatrix(keyFrame.Transform).Y,
                                                            Quaternion.CreateFromRotationMatrix(keyFrame.Transform).Z,
                                                            -Quaternion.CreateFromRotationMatrix(keyFrame.Transform).W);


                        newBoneTranslation = new Vector3(keyFrame.Transform.Translation.X,
                                                              keyFrame.Transform.Translation.Y,
                                                              keyFrame.Transform.Translation.Z);

                        // Rotation and translation were taken from keyFrame before these writes;
                        // the bone moves to its mirror partner, so a keyframe for bone 6 becomes
                        // one for bone 8.
                        customAvatarAnimationData.Keyframes[k].Bone = swapBonesArray[keyFrame.Bone];
                        customAvatarAnimationData.Keyframes[k].Transform = Matrix.CreateFromQuaternion(newBoneRotation) * Matrix.CreateTranslation(newBoneTranslation);
                        customAvatarAnimationData.Keyframes[k].Time = keyFrame.Time;
                    }
                }

                for (int i = 0; i < 4; i++)
                    customAnimations[i, j] = new CustomAvatarAnimationPlayer(customAvatarAnimationData.Name, customAvatarAnimationData.Length, customAvatarAnimationData.Keyframes);

            }
        }

        /// <summary>
        /// Initialize must have run, because swapBonesArray is built there; sourceBones is only
        /// read. Each source bone i gets the same quaternion rule as LoadContent and lands in slot
        /// swapBonesArray[i], so more than 71 source bones would run past the array.
        /// </summary>
        public static void mirrorBones(ref IList<Matrix> sourceBones, out IList<Matrix> targetBones)
        {
            Matrix sourceBoneMatrix = Matrix.Identity;
            Quaternion newBoneRotation = Quaternion.Identity;
            Vector3 newBoneTranslation = Vector3.Zero;
            for (int i = 0; i < sourceBones.Count; i++)
            {
                sourceBoneMatrix = sourceBones[i];
                newBoneRotation = new Quaternion(-Quaternion.CreateFromRotationMatrix(sourceBoneMatrix).X,
                                                    Quaternion.CreateFromRotationMatrix(sourceBoneMatrix).Y,
                                                    Quaternion.CreateFromRotationMatrix(sourceBoneMatrix).Z,
                                                    -Quaternion.CreateFromRotationMatrix(sourceBoneMatrix).W);
                newBoneTranslation = new Vector3(sourceBoneMatrix.Translation.X,
                                                      sourceBoneMatrix.Translation.Y,
                                                      sourceBoneMatrix.Translation.Z);
                currentBoneMatrix[swapBonesArray[i]] = Matrix.CreateFromQuaternion(newBoneRotation) * Matrix.CreateTranslation(newBoneTranslation);
            }
            targetBones = currentBoneMatrix;
        }

        /// <summary>
        /// Returns false and a null player for an unknown name; playerIndex must be 0–3 or the
        /// array access throws.
        /// </summary>
        public bool GetAnimation(string name, int playerIndex, out CustomAvatarAnimationPlayer animationPlayer)
        {
            bool contains = animationHashtable.ContainsKey(name);
            if (contains)
                animationPlayer = customAnimations[playerIndex, (int)animationHashtable[name]];
            else
                animationPlayer = null;
            return contains;
        }

        public int GetAnimationNumber(string name)
        {
            // Unboxes the stored index; for an unknown name the indexer returns null and the cast
            // throws NullReferenceException.
            return (int)animationHashtable[name];
        }
    }
}
