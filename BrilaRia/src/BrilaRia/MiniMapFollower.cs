using UnityEngine;

namespace BrilaRia
{
    /// <summary>
    /// Keeps a minimap marker at a fixed height, directly above or below its target.
    /// </summary>
    public class MiniMapFollower : MonoBehaviour
    {
        /// <summary>The set y coordinate value for the minimap object follower to track.</summary>
        private float _initYCoordinate;
        /// <summary>
        /// Target is hidden in the inspector, so it must be set from code before the first Update.
        /// </summary>
        [HideInInspector]
        /// <summary>The Unity transform target of this object.</summary>
        public Transform Target;

        /// <summary>
        /// set the starting y coordinate of this minimap object
        /// </summary>
        void Start()
        {
            // The height is read once here. Only x and z follow the target afterwards.
            _initYCoordinate = transform.position.y;
        }

        /// <summary>
        /// Lock the minimap object under the object the minimap and this object are following.
        /// </summary>
        void Update()
        {
            // Sets the position of minimap object to the targeted object position by x and z coordinates but not y
            transform.position = new Vector3(Target.position.x, _initYCoordinate, Target.position.z);
        }

    }
}
