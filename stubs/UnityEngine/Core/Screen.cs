// Stand-in for Unity's Screen: the window size (1920x1080 unless the runner sets another).
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; private set; } = 1920;

        public static int height { get; private set; } = 1080;

        /// <summary>Sets the window size (the runner may call it too).</summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }

        internal static void Reset()
        {
            SetResolution(1920, 1080, false);
        }
    }
}
