/*
 * Names the particle effect presets: firework, fire and smoke, dust, and one attack and one hit
 * preset for each of four players. _EnumLength is 14, the count of presets.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace Particle
{
    public enum ParticleSettingsEnum
    { 
        FireworkTrail,
        FireworkExplosion,
        BarrelFire,
        BarrelSmoke,
        ChimneySmoke,
        AttackPlayer1,
        AttackPlayer2,
        AttackPlayer3,
        AttackPlayer4,
        Dust,
        Hit_Player_1,
        Hit_Player_2,
        Hit_Player_3,
        Hit_Player_4,
        _EnumLength
    }
}
