// Stand-in for the PlayStation Mobile SDK (Sce.PlayStation.Core.Input): the touch panel, fed frame by
// frame by the Director from the touch script.
using System.Collections.Generic;

namespace Sce.PlayStation.Core.Input
{
    // X, Y normalised to -0.5..0.5 across the panel, Y pointing down
    public struct TouchData
    {
        public float X;
        public float Y;
    }

    public static class Touch
    {
        private static TouchData[] current = new TouchData[0];

        // the finger of this frame: pressed at screen pixel (x, y) of the 960x544 panel, or none
        internal static void SetFrame(bool pressed, float x, float y)
        {
            current = pressed ? new[] { new TouchData { X = x / 960f - 0.5f, Y = y / 544f - 0.5f } } : new TouchData[0];
        }

        public static List<TouchData> GetData(int deviceIndex)
        {
            return new List<TouchData>(current);
        }
    }
}
