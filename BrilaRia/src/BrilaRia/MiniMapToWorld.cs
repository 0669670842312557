using UnityEngine;
/// <summary>
/// This script translates the mini map x and y coordinates to world coordinates.
/// </summary>

namespace BrilaRia
{
    /// <summary>
    /// The event trigger is required because Start registers the click handler on it.
    /// </summary>
    [RequireComponent(typeof(UIEventTrigger))]
    public class MiniMapToWorld : MonoBehaviour
    {
        /// <summary>The Unity camera object containing the mini map.</summary>
        public Camera MiniMapCamera;
        /// <summary>The Unity camea object containing the overlay camera.</summary>
        public Camera NGUICamera;
        /// <summary>The Unity UITexture object that the mini map will display on.</summary>
        public UITexture MapTexture;
        /// <summary>The Unity UIRoot object containing the character menu.</summary>
        public UIRoot MenuRoot;
        /// <summary>
        /// sets the texture to be displayed to a renderTexture.
        /// </summary>
        private void Start()
        {
            // The handler is registered by method name, so renaming SetMiniMapTarget breaks the
            // click binding.
            GetComponent<UIEventTrigger>().Add("onClick", this, "SetMiniMapTarget", null);

            // The render texture matches the widget's size in pixels and has a 24-bit depth
            // buffer, so the minimap is drawn one to one.
            RenderTexture miniMapRenderTexture = new RenderTexture(MapTexture.width, MapTexture.height, 24);
            miniMapRenderTexture.name = "MiniMapRenderTexture";
            MiniMapCamera.GetComponent<Camera>().targetTexture = miniMapRenderTexture;
            MapTexture.mainTexture = miniMapRenderTexture;

            if (NGUICamera == null)
            {
                // This gets the NGUICamera from the menucontroller, but not the best way to assign
                // NGUICamera should be assigned in the inspector instead
                NGUICamera = MenuController.Instance.GetComponentInChildren<UICamera>().GetComponent<Camera>();
            }
        }

        /// <summary>
        /// Translates the x and z coordinates of the mini map camera and sets the value to be the position of the clicked mini map object.
        /// </summary>
        public void SetMiniMapTarget()
        {
            // Scaling by half the root's active height converts world positions into UI pixels.
            // The mouse point below is scaled the same way, so both share units. For example, with
            // an activeHeight of 1080, a position of 0.5 becomes 270.
            float offX = transform.position.x * MenuRoot.activeHeight / 2f;
            float offY = transform.position.y * MenuRoot.activeHeight / 2f;

            Vector3 cPositionMiniMap = NGUICamera.ScreenToWorldPoint(Input.mousePosition) * MenuRoot.activeHeight / 2f;
            // The pixel offset from the map centre is divided by half the texture size, then
            // multiplied by the orthographic size, giving world units from the minimap camera.
            // Screen x maps to world x and screen y to world z. For example, on a 256 by 256
            // texture with size 50, a click 64 pixels right of centre lands 25 units along x.
            Vector3 wPositionMiniMap = new Vector3((cPositionMiniMap.x - offX) / (MapTexture.height / 2) * MiniMapCamera.orthographicSize, 0f,
                        (cPositionMiniMap.y - offY) / (MapTexture.width / 2) * MiniMapCamera.orthographicSize) + MiniMapCamera.transform.position; //MapPostion * OrthgraphicSize + CameraOffset
            RaycastHit hit;
            // The ray is cast straight down. Only hits on the MiniMap layer retarget the camera,
            // and the hit object must carry a MiniMapFollower.
            if (Physics.Raycast(wPositionMiniMap, Vector3.down, out hit) && hit.transform.gameObject.layer == LayerMask.NameToLayer("MiniMap"))
            {
                UnityEngine.Camera.main.transform.GetComponent<CameraController>().SetTarget(hit.transform.GetComponent<MiniMapFollower>().Target, false);
            }
        }
    }
}
