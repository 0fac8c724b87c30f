// Stand-in for the Unity engine: Screen (size, dpi, orientation), a landscape 1280x720 phone.
namespace UnityEngine
{
    public enum ScreenOrientation
    {
        LandscapeLeft,
        LandscapeRight,
        AutoRotation
    }

    public sealed class Screen
    {
        static ScreenOrientation current;

        internal static void ResetState()
        {
            current = ScreenOrientation.LandscapeLeft;
        }

        public static int width
        {
            get { return 1280; }
        }

        public static int height
        {
            get { return 720; }
        }

        /// <summary>0 means unknown, as Unity reports when the display does not say.</summary>
        public static float dpi
        {
            get { return 0f; }
        }

        public static bool autorotateToPortrait { get; set; }

        public static bool autorotateToPortraitUpsideDown { get; set; }

        public static bool autorotateToLandscapeLeft { get; set; }

        public static bool autorotateToLandscapeRight { get; set; }

        /// <summary>
        /// The screen's current orientation. A fixed one is taken at once (both are landscape, so the size stays);
        /// under AutoRotation the screen keeps the one it has, as the stand-in's device does not turn.
        /// </summary>
        public static ScreenOrientation orientation
        {
            get { return current; }
            set
            {
                if (value != ScreenOrientation.AutoRotation)
                {
                    current = value;
                }
            }
        }
    }
}
