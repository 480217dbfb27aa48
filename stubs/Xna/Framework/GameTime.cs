// Stand-in for XNA Framework 3.1: GameTime (3.1 shape: game time and real time).
using System;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// The game keeps one instance and updates it every frame, as XNA does, so a kept reference sees the latest times.
    /// </summary>
    public class GameTime
    {
        public GameTime() { }
        public GameTime(TimeSpan totalRealTime, TimeSpan elapsedRealTime, TimeSpan totalGameTime, TimeSpan elapsedGameTime)
        {
            TotalRealTime = totalRealTime;
            ElapsedRealTime = elapsedRealTime;
            TotalGameTime = totalGameTime;
            ElapsedGameTime = elapsedGameTime;
        }

        public TimeSpan ElapsedGameTime { get; internal set; }
        public TimeSpan TotalGameTime { get; internal set; }
        public TimeSpan ElapsedRealTime { get; internal set; }
        public TimeSpan TotalRealTime { get; internal set; }
    }
}
