/*
 * Places four buttons in four fixed slots along y = -0.49. Each time the object starts or is
 * re-enabled, it picks one of four cyclic rotations of B1..B4.
 */
using UnityEngine;

namespace BrilaRia
{
    public class TriviaButtonsPositions : MonoBehaviour
    {
        public int RandomVal;

        public GameObject B1;
        public GameObject B2;
        public GameObject B3;
        public GameObject B4;

        /// <summary>
        /// Unity calls OnEnable before Start on first activation, so the layout is picked twice
        /// then; each later re-enable picks a new one.
        /// </summary>
        void OnEnable()
        {
            Start();
        }

        // Start is called before the first frame update
        void Start()
        {
            RandomButtonPosition();
        }

        /// <summary> 
        /// Random button positions
        /// </summary>
        public void RandomButtonPosition()
        {
            // Integer Random.Range excludes 4, so each of 0..3 matches a case. Every case keeps
            // the cycle B1, B2, B3, B4 and only starts it at a different slot.
            RandomVal = Random.Range(0, 4);
            switch (RandomVal)
            {
                case 0:
                    B1.transform.localPosition = new Vector3(-1.1f, -0.49f, 0);
                    B2.transform.localPosition = new Vector3(-0.3f, -0.49f, 0);
                    B3.transform.localPosition = new Vector3(0.5f, -0.49f, 0);
                    B4.transform.localPosition = new Vector3(1.3f, -0.49f, 0);
                    break;

                // B4 takes the leftmost slot at x -1.1, and B1, B2 and B3 follow to the right.
                case 1:
                    B4.transform.localPosition = new Vector3(-1.1f, -0.49f, 0);
                    B1.transform.localPosition = new Vector3(-0.3f, -0.49f, 0);
                    B2.transform.localPosition = new Vector3(0.5f, -0.49f, 0);
                    B3.transform.localPosition = new Vector3(1.3f, -0.49f, 0);
                    break;

                case 2:
                    B3.transform.localPosition = new Vector3(-1.1f, -0.49f, 0);
                    B4.transform.localPosition = new Vector3(-0.3f, -0.49f, 0);
                    B1.transform.localPosition = new Vector3(0.5f, -0.49f, 0);
                    B2.transform.localPosition = new Vector3(1.3f, -0.49f, 0);
                    break;

                case 3:
                    B2.transform.localPosition = new Vector3(-1.1f, -0.49f, 0);
                    B3.transform.localPosition = new Vector3(-0.3f, -0.49f, 0);
                    B4.transform.localPosition = new Vector3(0.5f, -0.49f, 0);
                    B1.transform.localPosition = new Vector3(1.3f, -0.49f, 0);
                    break;
                default:
                    break;
            }
        }
    }
}
