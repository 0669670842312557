/*
 * Moves this object smoothly from one parent transform to another over a given time, then
 * re-parents it to the new one. While it is attached it simply follows its current target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BrilaRia
{
    public class TransitionTarget : MonoBehaviour
    {
        public Transform initialTarget;

        private Transform currentTarget;
        private Transform nextTarget;

        // Use this for initialization
        void Start()
        {
            currentTarget = initialTarget;
            transform.parent = currentTarget;
        }

        /// <summary>
        /// Unparenting first lets the coroutine set world position freely. A time of zero or less
        /// skips the loop and snaps to the target at once.
        /// </summary>
        public void MoveToNewTarget(Transform newTarget, float time)
        {
            transform.parent = null;
            nextTarget = newTarget;
            StartCoroutine(MoveCoroutine(time));
        }

        IEnumerator MoveCoroutine(float timeToMove)
        {
            float currentTime = 0f;

            while (currentTime < timeToMove)
            {
                float currentDistance = (currentTime / timeToMove);
                // Both targets' positions are read every frame, so the blend follows targets that
                // are themselves moving.
                transform.position = Vector3.Lerp(currentTarget.position, nextTarget.position, currentDistance);
                transform.rotation = Quaternion.Slerp(currentTarget.rotation, nextTarget.rotation, currentDistance);
                currentTime += Time.deltaTime;
                yield return null;
            }

            currentTarget = nextTarget;
            nextTarget = null;

            // Snaps exactly to the target, because the loop ends at a fraction below 1.
            transform.position = currentTarget.position;
            transform.rotation = currentTarget.rotation;
            transform.parent = currentTarget;
        }
    }
}
