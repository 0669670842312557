using System;
using System.Collections.Generic;
using UnityEngine;

namespace BrilaRia
{
    /// <summary>
    /// This script processes screenshot data streamed directly from the camera at the end of a frame render cycle.
    /// </summary>
    [RequireComponent(typeof(Camera))]
    public class ScreenshotProcessor : MonoBehaviour
    {
        /// <summary>
        /// Indicates the image type for saving screenshots
        /// </summary>
        public enum ImageType
        {
            PNG,
            JPG,
            EXR,
        }
        /// <summary>
        /// PNG is the default encoding.
        /// </summary>
        public ImageType ScreenshotImageType = ImageType.PNG;
        [HideInInspector]
        public bool IsSaving = false;
        /// <summary>The Unity camera object containing this script instance.</summary>
        private Camera _Camera;
        [HideInInspector]
        /// <summary>Callbacks that receive the screenshot data once it is encoded.</summary>
        public List<Action<byte []>> onFinish = new List<Action<byte[]>>();

        /// <summary>A byte array representing a screenshot data converted to the specified file type.</summary>
        [HideInInspector]
        public byte[] Screenshot { get; private set; }

        /// <summary>
        /// Gets the necessary components from the Unity GameObject
        /// </summary>
        void Start()
        {
            _Camera = GetComponent<Camera>();
        }

        /// <summary>
        /// Takes a screenshot at the end of the frame cycle if requested and converts image data to the a byte array
        /// representing the preferred file type.
        /// </summary>
        void OnPostRender()
        {
            // OnPostRender runs after this camera has rendered, so ReadPixels reads the finished
            // frame. Setting IsSaving requests exactly one capture.
            if (IsSaving)
            {
                // The texture is screen-sized with no mipmaps: RGB24 with no alpha, or RGBAFloat for
                // EXR, which needs a float format. The camera's pixelRect is copied into its lower-left corner.
                var tempTexture = new Texture2D(Screen.width, Screen.height,
                    ScreenshotImageType == ImageType.EXR ? TextureFormat.RGBAFloat : TextureFormat.RGB24, false);
                tempTexture.ReadPixels(_Camera.pixelRect, 0, 0, false);
                tempTexture.Apply();

                Debug.Log("Saved image!");

                switch (ScreenshotImageType)
                {
                    case ImageType.PNG:
                        Screenshot = ImageConversion.EncodeToPNG(tempTexture);
                        break;
                    case ImageType.JPG:
                        Screenshot = ImageConversion.EncodeToJPG(tempTexture);
                        break;
                    case ImageType.EXR:
                        Screenshot = ImageConversion.EncodeToEXR(tempTexture);
                        break;
                    default:
                        Debug.LogError("Unhandled image type!");
                        break;
                }

                // Callbacks run synchronously, in list order, with the same array. Screenshot
                // keeps that array until the next capture.
                foreach (Action<byte[]> action in onFinish)
                {
                    action.Invoke(Screenshot);
                }

                // The flag is cleared after the callbacks, so a callback that sets IsSaving again
                // is overridden.
                IsSaving = false;
            }
        }
    }
}
