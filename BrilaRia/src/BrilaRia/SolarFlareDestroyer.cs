/*
 * Destroys its own game object a few seconds after it starts, using a coroutine that Start
 * launches.
 */
using UnityEngine;

namespace BrilaRia
{
    public class SolarFlareDestroyer : MonoBehaviour
    {
        private void Start()
        {
            StartCoroutine(WaitTimer());
        }

        System.Collections.IEnumerator WaitTimer()
        {
            // Integer Random.Range excludes its upper bound, so this is always 7.
            int lWaitTime = UnityEngine.Random.Range(7, 8);
            yield return new WaitForSeconds(lWaitTime);
            Destroy(gameObject);
        }
    }
}
