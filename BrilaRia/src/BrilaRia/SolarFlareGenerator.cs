/*
 * Spawns batches of flare prefabs at random points on a disc around this object, on a timer. Start
 * schedules SpawnTime to run repeatedly. Each run takes several random points and casts a ray down
 * and a ray up from each one. A flare is placed, as a child of the generator, wherever a ray hits
 * a collider.
 */
using UnityEngine;

namespace BrilaRia
{
    public class SolarFlareGenerator : MonoBehaviour
    {
        public int numberOfObjects = 10;
        public float spawnRadius = 10f;
        public GameObject[] objectsToSpawn;
        public bool randomOrientation;
        public bool orientToSurface;
        public float SpawnTimer;

        private void Start()
        {
            // SpawnTimer is used as both the first delay and the repeat interval, in seconds.
            InvokeRepeating("SpawnTime", SpawnTimer, SpawnTimer);
        }

        private void SpawnTime()
        {
            for (int i = 0; i < numberOfObjects; i++)
            {
                // Integer Random.Range excludes the upper bound, so every index of objectsToSpawn
                // can be picked and none falls outside it.
                GameObject flarePrefab = objectsToSpawn[UnityEngine.Random.Range(0, objectsToSpawn.Length)];
                // 2D coordinates on the circle
                Vector2 randomCirclePoint = UnityEngine.Random.insideUnitCircle * spawnRadius;
                // convert to 3D coordinates on the xz plane
                Vector3 randomSpherePoint = new Vector3(randomCirclePoint.x, 0.0f, randomCirclePoint.y);

                // The offset lies flat in the generator's xz plane, so the start point has the
                // generator's height and is at most spawnRadius away horizontally.
                Vector3 spawnPosition = transform.position + randomSpherePoint;

                RaycastHit hit;

                // instantiate on bottom
                if (Physics.Raycast(spawnPosition, Vector3.down * 800, out hit))
                {
                    Vector3 spawnPos = hit.point;
                    Quaternion spawnRot;
                    if (orientToSurface)
                    {
                        // LookRotation points the flare's forward axis along the surface normal at
                        // the hit point.
                        spawnRot = Quaternion.LookRotation(hit.normal);
                    }
                    else
                    {
                        // Without surface alignment, the flare keeps the rotation stored on its
                        // prefab.
                        spawnRot = flarePrefab.transform.rotation;
                    }

                    GameObject lSolarFlare = Instantiate(flarePrefab, spawnPos, spawnRot);
                    // Parenting the flare to the generator makes it move with the generator.
                    lSolarFlare.transform.parent = transform;
                }
                // instantiate on top
                if (
                    Physics.Raycast(spawnPosition, Vector3.up * 800, out hit))
                {
                    // This upward cast starts from the same point as the downward one, so one
                    // sample can produce up to two flares, one below and one above.
                    Vector3 spawnPos = hit.point;
                    Quaternion spawnRot;
                    if (orientToSurface)
                    {
                        spawnRot = Quaternion.LookRotation(hit.normal);
                    }
                    else
                    {
                        spawnRot = flarePrefab.transform.rotation;
                    }

                    GameObject lSolarFlare = Instantiate(flarePrefab, spawnPos, spawnRot);
                    lSolarFlare.transform.parent = transform;
                }
            }
        }
    }
}
