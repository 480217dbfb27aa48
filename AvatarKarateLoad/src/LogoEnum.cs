/*
 * Names the two logos; each value's ordinal indexes the loaded logo textures.
 */
namespace AvatarKarateLoad
{
    enum LogoEnum
    { 
        PriroFen,
        Bradeto
    }
}
