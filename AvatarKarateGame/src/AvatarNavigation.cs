/*
 * Declares an empty class with no members or behavior.
 */
namespace AvatarKarateGame
{
    class AvatarNavigation
    {
    }
}
