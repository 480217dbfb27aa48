/*
 * Enumerations shared by the avatar, animation, input, AI, collision, stereo and camera code. Many
 * of them end in _EnumLength. By the language's default numbering, that last member equals the
 * count of the members before it, so it can size arrays and bound loops. Members must stay in
 * their current order. Some values are used as numbers elsewhere: Camera.Update turns
 * Stereo3EyeDistanceEnum into an eye offset, and HitRegionIndex takes its values from
 * BodilyBoundingSphere.
 */
namespace AvatarKarateGame
{
    #region AvatarType

    /// <summary>
    /// Defines the possible avatar types
    /// </summary>
    internal enum AvatarTypeEnum
    {
        boy,
        girl,
        costum
    }

    #endregion AvatarType

    #region BoundingSpheres

    /// <summary>
    /// Root is 0 and NearBy is 11, so _EnumLength is 12. A member added before _EnumLength raises
    /// that count.
    /// </summary>
    public enum BoundingSphereEnum
    {
        Root,
        BackLower,
        BackUpper,
        Head,
        SpecialLeft,
        SpecialRight,
        AnkleLeft,
        AnkleRight,
        Avatar,
        Position,
        PowerUp,
        NearBy,
        _EnumLength
    }

    #endregion BoundingSpheres

    #region CustomAnimationPresets

    /// <summary>
    /// The kick order here differs from AnimationType: KickUpRight comes before KickUpLeft here and
    /// after it there. Values therefore can't be cast between the two enums, and mapping must go by
    /// name.
    /// </summary>
    public enum CustomAnimationPreset
    {
        Walk, 
        Run,
        KickRight,
        KickLeft,
        KickUpRight,
        KickUpLeft,
        KickDownRight,
        KickDownLeft,
        KickFullRotate,
        KickHalfRotate,
        PunchLeft,
        PunchRight,
        Throw,
        Jump,
        Push, 
        Faint,
        StrafeLeft,
        StrafeRight,
        /// <summary>
        /// _EnumLength is 18, counting Walk (0) through StrafeRight (17).
        /// </summary>
        _EnumLength
    }

    #endregion CustomAnimationPresets

    #region Stereo3DGlassTypeEnum

    public enum Stereo3DGlassTypeEnum
    {
        RedCyan,
        RedGreen,
        RedBlue,
        GreenMagenta,
        _EnumLength
    }

    #endregion Stereo3DGlassTypeEnum

    #region Stereo3EyeDistance

    /// <summary>
    /// Camera.Update builds the eye offset as ((int)EyeDistance + 1) * 2 units. Small gives 2,
    /// Medium 4, Big 6 and Huge 8, so the order of these members sets the stereo separation.
    /// </summary>
    public enum Stereo3EyeDistanceEnum
    {
        Small,
        Medium,
        Big,
        Huge,
        _EnumLength
    }

    #endregion Stereo3EyeDistance

    #region AnimationType

    public enum AnimationType
    {
        Idle,
        Walk,
        StrafeLeft,
        StrafeRight,
        KickRight,
        KickLeft,
        KickUpLeft,
        KickUpRight,
        KickDownLeft,
        KickDownRight,
        KickHalfRotate,
        KickFullRotate,
        PunchRight,
        PunchLeft,
        Slap,
        Jump,
        Block,
        BlockEnd,
        Faint,
        Combined,
        Hitted,
        /// <summary>
        /// _EnumLength is 21, counting Idle (0) through Hitted (20).
        /// </summary>
        _EnumLength
    }

    #endregion AnimationType


    #region Button input

    public enum Button
    {
        /// <summary>
        /// AvatarInput produces BA and BY when B is paired with A or Y within one press window.
        /// None marks a frame where no press has been decided.
        /// </summary>
        A, B, X, Y, BA, BY, LeftShoulder, RightShoulder, Trigger, None
    }

    #endregion Button input

    #region Artificial Intelligence

    public enum AiAction
    {
        Block,
        Evade,
        Jump,
        DoNothing,
        Punch,
        Kick,
        TurnKick,
        _EnumLength
    }

    public enum ActionFrequency
    {
        Never,
        Few,
        Average,
        Often,
        _EnumLength
    }

    public enum AiLevel
    {
        Easy,
        Medium,
        Hard,
        VeryHard,
        _EnumLength
    }

    public enum TargetZone
    {
        Avatar,
        Head,
        Body,
        Legs,
        _EnumLength
    }

    #endregion Artificial Intelligence

    #region Collision

    /// <summary>
    /// Entries of a player's row in AvatarCollision.CollisionArray; MaximumMinusOne sizes the row,
    /// so new entries must go before it.
    /// </summary>
    public enum BoneIndex
    {
        Head,
        Stomach,
        Legs,
        Opponent,
        MaximumMinusOne
    }

    /// <summary>
    /// The bounding sphere of each striking limb, so the values are the slots of
    /// BodilyBoundingSphere for the same limbs.
    /// </summary>
    public enum HitRegionIndex
    {
        /// <summary>
        /// Each value is copied from BodilyBoundingSphere, so renumbering that enum changes these
        /// values too.
        /// </summary>
        LEFT_FOREARM = (int)BodilyBoundingSphere.LowerArmLeft,
        RIGHT_FOREARM = (int)BodilyBoundingSphere.LowerArmRight,
        LEFT_FOOT = (int)BodilyBoundingSphere.LowerLegLeft,
        RIGHT_FOOT = (int)BodilyBoundingSphere.LowerLegRight
    }

    #endregion Collision
}
