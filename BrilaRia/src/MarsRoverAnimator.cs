/*
 * On a G press, while no scan is running, sets the Animator's DiscoveryFound bool to start the arm
 * animation. After one second it casts a 30-unit ray from the arm and shows the discovery text if
 * the ray hits a Rock-tagged collider. Two seconds later it clears the bool and hides the text.
 * armCheck blocks new scans until then.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MarsRoverAnimator : MonoBehaviour
{
    private Animator anim;
    public bool DiscoveryFound;

    //Cast ray from the arm
    public GameObject RoverArm;
    public bool armCheck;
    public GameObject DiscoverText;

    // Use this for initialization
    void Start()
    {
        anim = gameObject.GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.G) && armCheck == false)
        {
            checkforDiscovery();
        }
           
    }

    void checkforDiscovery()
    {
        StartCoroutine(MoveDiscoverArm());
    }

    //Use IEnumerator for custom WaitForSeconds
    IEnumerator MoveDiscoverArm()
    {
        // Set before the first wait, so pressing G during the three-second sequence does not start
        // a second coroutine.
        armCheck = true;

        anim.SetBool("DiscoveryFound", true);

        yield return new WaitForSeconds(1);

        CastRoverArmGo();

        yield return new WaitForSeconds(2);

        CastRoverArmBack();

    }

    void CastRoverArmGo()
    {
        if (armCheck == true)
        {
            //Debug Ray
            Debug.DrawRay(RoverArm.transform.position, RoverArm.transform.forward * 30, Color.red);
            RaycastHit hit;
            if (Physics.Raycast(RoverArm.transform.position, RoverArm.transform.forward, out hit, 30))
            {
                if (hit.collider.gameObject.tag == "Rock")
                {
                    DiscoverText.SetActive(true);
                }
            }
        }
    }

    void CastRoverArmBack()
    {
        anim.SetBool("DiscoveryFound", false);

        // Hidden whether or not the ray found a rock.
        DiscoverText.SetActive(false);

        armCheck = false;
    }
}
