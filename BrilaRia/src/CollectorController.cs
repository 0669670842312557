using UnityEngine;

public class CollectorController : MonoBehaviour
{
    Animator mAnimator;

    // Start is called before the first frame update
    void Start()
    {
        mAnimator = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        // The blade animates only while C is held. The release check runs second, so a press and
        // release in one frame leave it off.
        if (Input.GetKeyDown(KeyCode.C))
        {
            mAnimator.SetBool("TurnBladeOn", true);
        }
        if (Input.GetKeyUp(KeyCode.C))
        {
            mAnimator.SetBool("TurnBladeOn", false);
        }
    }
}
