// Stand-in for UnityEngine.Screen (a fixed phone-sized screen), Resolution and SleepTimeout; own code written from the game's calls.
namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }

        public override string ToString()
        {
            return width + " x " + height + " @ " + refreshRate + "Hz";
        }
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public const int DefaultWidth = 1920;
        public const int DefaultHeight = 1080;

        public static int width { get; private set; } = DefaultWidth;
        public static int height { get; private set; } = DefaultHeight;
        public static bool fullScreen { get; set; } = true;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        public static float dpi
        {
            get { return 320f; }
        }

        public static Resolution currentResolution
        {
            get
            {
                Resolution r = new Resolution();
                r.width = DefaultWidth;
                r.height = DefaultHeight;
                r.refreshRate = 60;
                return r;
            }
        }

        public static Rect safeArea
        {
            get { return new Rect(0f, 0f, width, height); }
        }

        /// <summary>
        /// Unlike Unity, which applies a resolution change only after the current frame ends, this
        /// stub sets width, height and fullScreen at once, and currentResolution stays a fixed 1920
        /// x 1080 at 60 Hz.
        /// </summary>
        public static void SetResolution(int w, int h, bool fullscreen)
        {
            width = w;
            height = h;
            fullScreen = fullscreen;
        }

        internal static void ResetState()
        {
            width = DefaultWidth;
            height = DefaultHeight;
            fullScreen = true;
            sleepTimeout = SleepTimeout.SystemSetting;
        }
    }
}
