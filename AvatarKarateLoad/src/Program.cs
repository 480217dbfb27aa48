using System;
using UtilityLib;

namespace AvatarKarateLoad
{
#if WINDOWS || XBOX360
    static class Program
    {
        static void Main(string[] args)
        {
            try
            {
                using (AvatarKarateLoad game = new AvatarKarateLoad())
                {
                    game.Run();
                }
            }
            catch (Exception e)
            {
                using (ShowCrashInformation crash = new ShowCrashInformation(e)) crash.Run();
            }
        }
    }
#endif
}
