using UnityEngine;

namespace BrilaRia
{
    /// <summary>
    /// Fixes a camera's viewport so its picture keeps the screen's proportions at any resolution:
    /// the viewport's width follows its height, so a secondary display is a scaled copy of the
    /// screen.
    /// </summary>
    public static class FixResolution
    {
        public static void SetCamera(Camera camera)
        {
            Rect lRect = camera.rect;
            camera.rect = new Rect(lRect.x, lRect.y, lRect.height, lRect.height);
        }
    }
}
