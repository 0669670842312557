using System.Collections;
using UnityEngine;

namespace BrilaRia
{
    /*
     * NewShepardLensFlare
     * This script controls the behavior of one lens flare. This is not meant to be used for all lens flares, simply the New
     * Shepard's.
     * 
     * TO USE THIS SCRIPT YOU MUST CREATE A LENSFLARE GAME OBJECT AND ADD THIS SCRIPT AS A COMPONENT.
     */
    [RequireComponent(typeof(LensFlare))]
    public class NewShepardLensFlare : MonoBehaviour
    {
        public float DestroyTimer = 3.0f;

        public RocketLaunchController RocketLauncher; // The Rocket Launch controller script is public so we can access the bool for "Lens Flare On"

        public GameObject NewShepardCableOne;
        public GameObject NewShepardCableTwo;
        public GameObject NewShepardCableThree;
        public GameObject NewShepardCableFour;
        private LensFlare FalconLensFlare;
        private bool _GetDimmer;

        private Rigidbody rigidbody1;
        private Rigidbody rigidbody2;
        private Rigidbody rigidbody3;
        private Rigidbody rigidbody4;

        private Mesh skinnedMesh2;

        void Awake()
        {
            // Each cable must have a Rigidbody, because DelayFlare later switches gravity on for
            // all four.
            rigidbody1 = NewShepardCableOne.GetComponent<Rigidbody>();
            rigidbody2 = NewShepardCableTwo.GetComponent<Rigidbody>();
            rigidbody3 = NewShepardCableThree.GetComponent<Rigidbody>();
            rigidbody4 = NewShepardCableFour.GetComponent<Rigidbody>();
        }

        // Use this for initialization
        void Start()
        {
            FalconLensFlare = GetComponent<LensFlare>(); 
            FalconLensFlare.enabled = false; // For some reason when editing the flare script it enabled the flare before all effects are active, user generated script to enable it here properly
            if (!RocketLauncher)
                this.enabled = false; // Check that we are actually getting information from the rocket launch script, if we are not disable this script
        }

        // Update is called once per frame
        void Update()
        {
            // Every frame that LensFlareOn stays true starts another DelayFlare coroutine, and
            // each one runs the full timeline.
            if (RocketLauncher.LensFlareOn == true)
            {
                BendRope(); // Bending the cables so gravity affects them properly as connected to the ship
                StartCoroutine(DelayFlare()); // Delay the flare so that the cables and wind particles effect are still running when the flare starts            
            }

            if (_GetDimmer)
            {
                // Brightness keeps falling every frame with nothing to stop it, until Destroy
                // removes this script.
                FalconLensFlare.brightness -= Time.deltaTime * 10; // Dim lens flare
            }

        }

        IEnumerator DelayFlare()
        {
            // The two waits add up to 0.21 + 0.65 = 0.86 s after launch before the cables drop.
            yield return new WaitForSeconds(0.210f); // Delay time for starting the lens flare effect after rocket has launched

            yield return new WaitForSeconds(0.65f); // Drop cables away from rocket after rocket has launched     

            rigidbody1.useGravity = true;
            rigidbody2.useGravity = true;
            rigidbody3.useGravity = true;
            rigidbody4.useGravity = true;

            // The flare comes on 2.86 s after the coroutine starts.
            yield return new WaitForSeconds(2f); // Wait 2 seconds before enabling the lens flare

            FalconLensFlare.enabled = true;
            StartCoroutine(DimFlare()); // Start the dim function to dim the flare since while the rocket is launching the flare will only fade after rocket is gone

            // Both Destroy calls count from the moment the flare turns on. At the default of 3 s,
            // the script and the flare are removed at about 5.86 s.
            Destroy(this, DestroyTimer); // Destroy script at end of lens flare
            Destroy(FalconLensFlare, DestroyTimer); // Destroy the lens flare component helps with stray flares
        }

        IEnumerator DimFlare()
        {
            // With the default of 3 s, dimming starts 2 s after the flare turns on and runs for
            // the last second, at 10 brightness units per second.
            yield return new WaitForSeconds(DestroyTimer - 1f); // Wait time based on destroy timer for when to fade lens flare, so DestroyTimer - Some waiting time = time it takes to fade lens flare          
            _GetDimmer = true;
        }

        void BendRope()
        {
        }
    }
}
