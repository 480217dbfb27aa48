#region Using Directives

using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using UtilityLib;
using Particle;

#endregion Using Directives

namespace AvatarKarateGame
{
    #region Light

    /// <summary>
    /// types of the light sources
    /// </summary>
    public enum LightSourceEnum
    {
        //Three basic effect light sources
        BasicEffectDefault0,
        /// <summary>
        /// Default0–2 keep their order, so their values stay 0–2 and can be used as matching
        /// indices.
        /// </summary>
        BasicEffectDefault1,
        BasicEffectDefault2,

        //A deactivated light source
        Disabled,

        //Two colored lights
        BasicEffectYellow,
        BasicEffectRed
    }

    /// <summary>
    /// presets for setting the light
    /// </summary>
    public enum LightSettingEnum
    {
        Roof_at_Daytime,
        Roof_by_Night,
        Dojo,
        Playground,
        BasicEffectDefaultLight0,
        BasicEffectDefaultLight1,
        BasicEffectDefaultLight2,
        BasicEffectDefaultLights,
        /// <summary>
        /// The trailing comma is allowed; _EnumLength still equals the number of presets.
        /// </summary>
        _EnumLength,
    }

    #endregion Light

    #region Shapes

    /// <summary>
    /// a compressed forrm of shapes that will be generated
    /// </summary>
    public enum ShapeEnum
    {
        Cube,
        Quad
    }

    #endregion

    #region Time Span in µs

    /// <summary>
    /// Time Spans for all the modules of the game
    /// </summary>
    public enum TimeSpanGpuEnum
    {
        Start,
        SceneShadowMap,
        Skydome,
        Scene,
        SceneTransparency, 
        PowerUps,
        SceneShadow,
        Avatar,
        Particle,
        AvatarShadow,
        BoundingSpheres,
        Bloom,
        /// <summary>
        /// Each entry indexes a timing slot, and _EnumLength sizes that table.
        /// </summary>
        _EnumLength
    }

    #endregion Time Span

    #region Skydome

    /// <summary>
    /// presets for skydomes
    /// </summary>
    public enum SkydomeEnum
    {
        Dubai_Morning,
        Dubai_Night,
        Forest_Dark,
        Sunset,
        _EnumLength
    }

    #endregion Skydome

    #region Scene

    /// <summary>
    /// presets for scenes
    /// </summary>
    public enum SceneEnum
    {
        Urban_City,
        Playground,
        Ancient_Dojo,
        City_Lights,
        _EnumLength
    }


    #endregion Scene
}
