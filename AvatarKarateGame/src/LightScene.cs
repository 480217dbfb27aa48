/*
 * Builds a lookup table of lighting setups, one LightSetting per LightSettingEnum value. The
 * constructor fills a table of six raw light sources, each row holding diffuse color, specular
 * color and direction as integer triples divided by 256, then calls initializeLightSetting for
 * every enum index. Each setting combines the same material values with three rows of that table
 * as its three lights. LightSourceSetting marks a light as enabled only when its diffuse color is
 * nonzero, so row 3, which is all zeros, acts as a switched-off light.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using UtilityLib;

namespace AvatarKarateGame
{
    public class LightScene
    {
        /// <summary>
        /// Rows are light sources 0–5; columns are diffuse, specular and direction. Row 1 has zero
        /// specular but nonzero diffuse, so it is still enabled.
        /// </summary>
        Vector3[,] LightSourceSetting;
        /// <summary>
        /// Indexed by (int)LightSettingEnum and filled once in the constructor.
        /// </summary>
        public LightSetting[] lightSettings;

        public LightScene()
        {
            LightSourceSetting = new Vector3[,]
            {
                { new Vector3(255, 255, 230)/256, new Vector3(255, 255, 230)/256, new Vector3(-135 , -147,  -161)/256 },
                { new Vector3(247, 195, 104)/256, new Vector3(0, 0, 0)/256, new Vector3( 184,	 87, 	155 )/256 },
                { new Vector3(82, 92, 100)/256, new Vector3(82, 92, 100)/256, new Vector3(  75	,-196,  	75)/256 },
                { new Vector3(0, 0, 0)/256, new Vector3(0, 0, 0)/256, new Vector3(0,0,0)/256 },
                { new Vector3(51, 46, 13)/256, new Vector3(51, 46, 13)/256, new Vector3(184 , 87,155)/256 },
                { new Vector3(82, 25, 0)/256, new Vector3(82, 25, 0)/256, new Vector3(184 , 87,155)/256 } 
            };

            // The array length comes from LightSettingEnum._EnumLength, so any new enum value needs
            // a case in initializeLightSetting or its slot keeps the default struct.
            lightSettings = new LightSetting[(int)LightSettingEnum._EnumLength];

            for (int i = 0; i < (int)LightSettingEnum._EnumLength; i++)
                initializeLightSetting((LightSettingEnum)i);
        }

        private void initializeLightSetting(LightSettingEnum lightSettingEnum)
        {
            // The material values below are shared by every setting; only the three light sources
            // differ.
            Vector3 diffuseColor = new Vector3(0.588235f, 0.588235f, 0.588235f);// 150 150 150
            Vector3 emissiveColor = new Vector3(0, 0, 0);
            Vector3 specularColor = new Vector3(0, 0, 0);
            float specularPower = 128f;
            // Dividing by 255 gives roughly (0.053, 0.099, 0.182).
            Vector3 fogColor = new Vector3(13.599997f, 25.199989f, 46.399982f)/255;
            switch (lightSettingEnum)
            {
                case LightSettingEnum.Roof_at_Daytime: lightSettings[(int)lightSettingEnum] = 
                    new LightSetting(diffuseColor, emissiveColor, specularColor, specularPower, fogColor, 
                        getLigthSourceSetting(0), 
                        getLigthSourceSetting(1), 
                        getLigthSourceSetting(2)
                    ); break;
                // Same as daytime, except that the second light uses row 4.
                case LightSettingEnum.Roof_by_Night: lightSettings[(int)lightSettingEnum] =
                    new LightSetting(diffuseColor, emissiveColor, specularColor, specularPower, fogColor, 
                        getLigthSourceSetting(0), 
                        getLigthSourceSetting(4), 
                        getLigthSourceSetting(2)
                    ); break;
                case LightSettingEnum.Dojo: lightSettings[(int)lightSettingEnum] =
                    new LightSetting(diffuseColor, emissiveColor, specularColor, specularPower, fogColor, 
                        getLigthSourceSetting(0), 
                        getLigthSourceSetting(1), 
                        getLigthSourceSetting(2)
                    ); break;
                case LightSettingEnum.Playground: lightSettings[(int)lightSettingEnum] =
                    new LightSetting(diffuseColor, emissiveColor, specularColor, specularPower, fogColor, 
                        getLigthSourceSetting(0), 
                        getLigthSourceSetting(5), 
                        getLigthSourceSetting(2)
                    ); break;
        
                // Rows 0, 3, 3 leave only the first light enabled, since row 3 has a zero diffuse
                // color.
                case LightSettingEnum.BasicEffectDefaultLight0: lightSettings[(int)lightSettingEnum] =
                    new LightSetting(diffuseColor, emissiveColor, specularColor, specularPower, fogColor, 
                        getLigthSourceSetting(0), 
                        getLigthSourceSetting(3), 
                        getLigthSourceSetting(3)
                    ); break;
                // Rows 3, 1, 3 leave only the second light enabled.
                case LightSettingEnum.BasicEffectDefaultLight1: lightSettings[(int)lightSettingEnum] =
                    new LightSetting(diffuseColor, emissiveColor, specularColor, specularPower, fogColor, 
                        getLigthSourceSetting(3), 
                        getLigthSourceSetting(1), 
                        getLigthSourceSetting(3)
                    ); break;
                // Rows 3, 3, 2 leave only the third light enabled.
                case LightSettingEnum.BasicEffectDefaultLight2: lightSettings[(int)lightSettingEnum] =
                    new LightSetting(diffuseColor, emissiveColor, specularColor, specularPower, fogColor, 
                        getLigthSourceSetting(3), 
                        getLigthSourceSetting(3), 
                        getLigthSourceSetting(2)
                    ); break;
                // Same three rows as Roof_at_Daytime and Dojo, with all three lights enabled.
                case LightSettingEnum.BasicEffectDefaultLights:
                    lightSettings[(int)lightSettingEnum] = new LightSetting(diffuseColor, emissiveColor, specularColor, specularPower, fogColor, 
                        getLigthSourceSetting(0), 
                        getLigthSourceSetting(1), 
                        getLigthSourceSetting(2)
                    ); break;
            }
        }
        /// <summary>
        /// ligthSourceNumber must be 0–5, the row count of LightSourceSetting, or the array access
        /// throws; passing 3 returns zero vectors with Enabled false.
        /// </summary>
        LightSourceSetting getLigthSourceSetting(int ligthSourceNumber)
        {
            Vector3 diffuseColor = LightSourceSetting[ligthSourceNumber, 0];
            Vector3 specularColor = LightSourceSetting[ligthSourceNumber, 1];
            Vector3 direction = LightSourceSetting[ligthSourceNumber, 2];
            return new LightSourceSetting(diffuseColor, specularColor, direction);
        }
    }

    public struct LightSourceSetting
    {
        public Vector3 DiffuseColor;
        public Vector3 SpecularColor;
        public Vector3 Direction;
        public bool Enabled;

        public LightSourceSetting(Vector3 diffuseColor, Vector3 specularColor, Vector3 direction)
        {
            this.DiffuseColor = diffuseColor;
            this.SpecularColor = specularColor;
            this.Direction = direction;
            // Enabled depends only on diffuse, so a light with zero diffuse and nonzero specular
            // is still disabled.
            if (DiffuseColor != Vector3.Zero)
                Enabled = true;
            else
                Enabled = false;
        }
    }
}
