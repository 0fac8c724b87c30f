// Stand-in for the Unity engine: Screen (size, dpi, orientation and auto-rotation), a landscape 1280x720 phone by default.
namespace UnityEngine
{
    public enum ScreenOrientation
    {
        Unknown = 0,
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        Landscape = 3,
        LandscapeRight = 4,
        AutoRotation = 5
    }

    public sealed class Screen
    {
        static int screenWidth;
        static int screenHeight;
        static float screenDpi;
        static ScreenOrientation requested;
        static ScreenOrientation current;

        static Screen()
        {
            ResetState();
        }

        internal static void ResetState()
        {
            screenWidth = 1280;
            screenHeight = 720;
            screenDpi = 0f;
            requested = ScreenOrientation.LandscapeLeft;
            current = ScreenOrientation.LandscapeLeft;
            autorotateToPortrait = true;
            autorotateToPortraitUpsideDown = true;
            autorotateToLandscapeLeft = true;
            autorotateToLandscapeRight = true;
            fullScreen = true;
        }

        public static int width
        {
            get { return screenWidth; }
        }

        public static int height
        {
            get { return screenHeight; }
        }

        /// <summary>0 means unknown, as Unity reports when the display does not say.</summary>
        public static float dpi
        {
            get { return screenDpi; }
        }

        public static bool fullScreen { get; set; }

        public static bool autorotateToPortrait { get; set; }

        public static bool autorotateToPortraitUpsideDown { get; set; }

        public static bool autorotateToLandscapeLeft { get; set; }

        public static bool autorotateToLandscapeRight { get; set; }

        /// <summary>
        /// The screen's current orientation. Setting a fixed one turns the screen at once (width and height swap between
        /// portrait and landscape); setting AutoRotation lets the device's turns (EngineHost.SetDeviceOrientation) pick
        /// among the orientations its autorotateTo... flags allow.
        /// </summary>
        public static ScreenOrientation orientation
        {
            get { return current; }
            set
            {
                requested = value;
                if (value != ScreenOrientation.AutoRotation && value != ScreenOrientation.Unknown)
                {
                    Turn(value);
                }
                else if (value == ScreenOrientation.AutoRotation)
                {
                    Follow(Input.orientation);
                }
            }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            SetResolution(width, height, fullscreen, 0);
        }

        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            screenWidth = width;
            screenHeight = height;
            fullScreen = fullscreen;
        }

        internal static void SetSize(int width, int height, float dpi)
        {
            screenWidth = width;
            screenHeight = height;
            screenDpi = dpi;
            current = width >= height
                ? (IsLandscape(current) ? current : ScreenOrientation.LandscapeLeft)
                : (IsLandscape(current) ? ScreenOrientation.Portrait : current);
        }

        static bool IsLandscape(ScreenOrientation o)
        {
            return o == ScreenOrientation.LandscapeLeft || o == ScreenOrientation.LandscapeRight;
        }

        static void Turn(ScreenOrientation o)
        {
            current = o;
            bool landscape = IsLandscape(o);
            if (landscape != (screenWidth >= screenHeight) && screenWidth != screenHeight)
            {
                int w = screenWidth;
                screenWidth = screenHeight;
                screenHeight = w;
            }
        }

        /// <summary>Under auto-rotation, the screen follows the device into an allowed orientation.</summary>
        internal static void Follow(DeviceOrientation device)
        {
            if (requested != ScreenOrientation.AutoRotation)
            {
                return;
            }
            switch (device)
            {
                case DeviceOrientation.Portrait:
                    if (autorotateToPortrait)
                    {
                        Turn(ScreenOrientation.Portrait);
                    }
                    break;
                case DeviceOrientation.PortraitUpsideDown:
                    if (autorotateToPortraitUpsideDown)
                    {
                        Turn(ScreenOrientation.PortraitUpsideDown);
                    }
                    break;
                case DeviceOrientation.LandscapeLeft:
                    if (autorotateToLandscapeLeft)
                    {
                        Turn(ScreenOrientation.LandscapeLeft);
                    }
                    break;
                case DeviceOrientation.LandscapeRight:
                    if (autorotateToLandscapeRight)
                    {
                        Turn(ScreenOrientation.LandscapeRight);
                    }
                    break;
            }
        }
    }
}
