// Stand-in for XNA Framework 3.1: where everything the stand-in prints goes (standard output and a list the tests read).
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// Everything the stand-in prints goes through here. Loading screens draw from a second thread, so the list is locked.
    /// </summary>
    internal static class HostOutput
    {
        /// <summary>Every line printed since the last ResetHost, in order, while KeepLines is on.</summary>
        public static List<string> Lines = new List<string>();

        /// <summary>Only the tests read Lines and turn this on: a program run keeps no lines, however long it runs.</summary>
        public static bool KeepLines;

        /// <summary>The number of the frame being run (Game.Tick counts it up).</summary>
        public static long Frame;

        public static void WriteLine(string line)
        {
            lock (Lines)
            {
                if (KeepLines)
                {
                    Lines.Add(line);
                }
                Console.Out.WriteLine(line);
                Console.Out.Flush();
            }
        }

        public static void ResetHost()
        {
            lock (Lines)
            {
                Lines.Clear();
            }
            Frame = 0;
        }
    }
}
