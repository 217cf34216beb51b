/*
 * Sends messages to the engine Logger only while the static VerboseLogging flag, off by default,
 * is set.
 */
using Engine;

namespace Collapsing
{
    public class CollapsingLogger
    {
        public static bool VerboseLogging = false;
        public static void Log(string message)
        {
            if (VerboseLogging)
            {
                Logger.Log(message);
            }
        }
    }
}
