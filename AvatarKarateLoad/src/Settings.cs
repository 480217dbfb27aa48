/*
 * Static flags read during start-up and the first Update. By default the game runs full screen at
 * 1280x720 with anti-aliasing and stencil on, vertical sync off and every overlay hidden.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;

namespace AvatarKarateLoad
{
    public static class Settings
    {
        public static bool WithTrialMode = false;

        public static bool showFPS = false;
        public static bool showGC = false;
        public static bool showMemory = false;
        public static bool showSafeArea = false;
 
        public static bool WithFullscreen = true;

        public static bool withAntiAliasing = true;
        public static bool withStencilMode = true;
        public static bool withFullHD = false;
        public static bool withVertSyncOn = false;
    }
}
