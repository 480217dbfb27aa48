/*
 * Holds material colours and three directional lights in one value type, so a whole lighting setup
 * is copied and passed as a single value; the field names match the lighting properties of XNA's
 * BasicEffect. It has three constructors: one builds fixed defaults around a diffuse colour, one
 * takes every value explicitly with all lights on, and one takes LightSourceSetting values that
 * can switch each light off.
 */
using System;
using Microsoft.Xna.Framework;

namespace AvatarKarateGame
{
    // Our Structure of the commonly used LightSettings
    // This Will Allow us to change all elements at once in a common Class/Function
    public struct LightSetting
    {
        /// <summary>
        /// Material colours, as RGB vectors with components usually in 0–1.
        /// </summary>
        public Vector3 DiffuseColor;
        public Vector3 EmissiveColor;
        public Vector3 SpecularColor;
        public float SpecularPower;
        public Vector3 AmbientLightColor;

        /// <summary>
        /// Each of the three lights has the same four fields, kept flat rather than nested.
        /// </summary>
        public Boolean DirectionalLight0_Enabled;
        public Vector3 DirectionalLight0_DiffuseColor;
        public Vector3 DirectionalLight0_SpecularColor;
        public Vector3 DirectionalLight0_Direction;

        public Boolean DirectionalLight1_Enabled;
        public Vector3 DirectionalLight1_DiffuseColor;
        public Vector3 DirectionalLight1_SpecularColor;
        public Vector3 DirectionalLight1_Direction;

        public Boolean DirectionalLight2_Enabled;
        public Vector3 DirectionalLight2_DiffuseColor;
        public Vector3 DirectionalLight2_SpecularColor;
        public Vector3 DirectionalLight2_Direction;

        // Makes a LightSetting class with a Standard light
        public LightSetting(Vector3 diffuseColor)
        {
            // Defaults: no emissive or specular colour, specular power 128 and full white ambient.
            // All three lights are on with white diffuse and no specular, and every light shares
            // direction (1,1,1), which is not unit length.
            DiffuseColor = diffuseColor;
            EmissiveColor = Vector3.Zero;
            SpecularColor = Vector3.Zero;
            SpecularPower = 128;
            AmbientLightColor = Vector3.One;

            DirectionalLight0_Enabled = true;
            DirectionalLight0_DiffuseColor = Vector3.One;
            DirectionalLight0_SpecularColor = Vector3.Zero;
            DirectionalLight0_Direction = Vector3.One;

            DirectionalLight1_Enabled = true;
            DirectionalLight1_DiffuseColor = Vector3.One;
            DirectionalLight1_SpecularColor = Vector3.Zero;
            DirectionalLight1_Direction = Vector3.One;

            DirectionalLight2_Enabled = true;
            DirectionalLight2_DiffuseColor = Vector3.One;
            DirectionalLight2_SpecularColor = Vector3.Zero;
            DirectionalLight2_Direction = Vector3.One;
        }

        // Makes a Lightsetting class with specific settings
        public LightSetting(
            Vector3 DiffuseColor,
            Vector3 EmissiveColor,
            Vector3 SpecularColor,
            float SpecularPower,
            Vector3 AmbientLightColor,
            Vector3 DirectionalLight0_DiffuseColor,
            Vector3 DirectionalLight0_SpecularColor,
            Vector3 DirectionalLight0_Direction,
            Vector3 DirectionalLight1_DiffuseColor,
            Vector3 DirectionalLight1_SpecularColor,
            Vector3 DirectionalLight1_Direction,
            Vector3 DirectionalLight2_DiffuseColor,
            Vector3 DirectionalLight2_SpecularColor,
            Vector3 DirectionalLight2_Direction
            )
        {
            // The parameters share the field names, so this. is needed; without it each parameter
            // would be assigned to itself and the field left unset.
            this.DiffuseColor = DiffuseColor;
            this.EmissiveColor = EmissiveColor;
            this.SpecularColor = SpecularColor;
            this.SpecularPower = SpecularPower;
            this.AmbientLightColor = AmbientLightColor;

            // This overload always enables all three lights; use the LightSourceSetting overload
            // to turn one off.
            this.DirectionalLight0_Enabled = true;
            this.DirectionalLight0_DiffuseColor = DirectionalLight0_DiffuseColor;
            this.DirectionalLight0_SpecularColor = DirectionalLight0_SpecularColor;
            this.DirectionalLight0_Direction = DirectionalLight0_Direction;

            this.DirectionalLight1_Enabled = true;
            this.DirectionalLight1_DiffuseColor = DirectionalLight1_DiffuseColor;
            this.DirectionalLight1_SpecularColor = DirectionalLight1_SpecularColor;
            this.DirectionalLight1_Direction = DirectionalLight1_Direction;

            this.DirectionalLight2_Enabled = true;
            this.DirectionalLight2_DiffuseColor = DirectionalLight2_DiffuseColor;
            this.DirectionalLight2_SpecularColor = DirectionalLight2_SpecularColor;
            this.DirectionalLight2_Direction = DirectionalLight2_Direction;
        }

        // Makes a LightSetting class with specific settings and light sources
        public LightSetting(
            Vector3 DiffuseColor,
            Vector3 EmissiveColor,
            Vector3 SpecularColor,
            float SpecularPower,
            Vector3 AmbientLightColor,
            LightSourceSetting DirectionalLight0,
            LightSourceSetting DirectionalLight1,
            LightSourceSetting DirectionalLight2)
        {
            this.DiffuseColor = DiffuseColor;
            this.EmissiveColor = EmissiveColor;
            this.SpecularColor = SpecularColor;
            this.SpecularPower = SpecularPower;
            this.AmbientLightColor = AmbientLightColor;
            

            // A disabled source's colours and direction are ignored and replaced with the
            // single-colour constructor's defaults: diffuse one, specular zero, direction (1,1,1).
            // Both branches assign all four fields for the light.
            if (DirectionalLight0.Enabled == true)
            {
                DirectionalLight0_Enabled = true;
                DirectionalLight0_DiffuseColor = DirectionalLight0.DiffuseColor;
                DirectionalLight0_SpecularColor = DirectionalLight0.SpecularColor;
                DirectionalLight0_Direction = DirectionalLight0.Direction;
            }
            else
            {
                DirectionalLight0_Enabled = false;
                DirectionalLight0_DiffuseColor = Vector3.One;
                DirectionalLight0_SpecularColor = Vector3.Zero;
                DirectionalLight0_Direction = Vector3.One;
            }

            // Same rule as light 0, applied to light 1.
            if (DirectionalLight1.Enabled == true)
            {
                DirectionalLight1_Enabled = true;
                DirectionalLight1_DiffuseColor = DirectionalLight1.DiffuseColor;
                DirectionalLight1_SpecularColor = DirectionalLight1.SpecularColor;
                DirectionalLight1_Direction = DirectionalLight1.Direction;
            }
            else
            {
                DirectionalLight1_Enabled = false;
                DirectionalLight1_DiffuseColor = Vector3.One;
                DirectionalLight1_SpecularColor = Vector3.Zero;
                DirectionalLight1_Direction = Vector3.One;
            }

            // Same rule as light 0, applied to light 2.
            if (DirectionalLight2.Enabled == true)
            {
                DirectionalLight2_Enabled = true;
                DirectionalLight2_DiffuseColor = DirectionalLight2.DiffuseColor;
                DirectionalLight2_SpecularColor = DirectionalLight2.SpecularColor;
                DirectionalLight2_Direction = DirectionalLight2.Direction;
            }
            else
            {
                DirectionalLight2_Enabled = false;
                DirectionalLight2_DiffuseColor = Vector3.One;
                DirectionalLight2_SpecularColor = Vector3.Zero;
                DirectionalLight2_Direction = Vector3.One;
            }
        }

    }
}
