using UnityEngine;

/// <summary>
/// Holds one rock health value that every tagged rock shares, so damage carries over from one rock
/// to the next.
/// </summary>
public class LaserShootAlt : MonoBehaviour
{
    public GameObject laserBarrel;
    public GameObject Laser;
    /// <summary>
    /// At the default values, 100 / 10 = 10 hits bring the health to 0.
    /// </summary>
    public float RHealth = 100;
    public float RDamage = 10;

    // Use this for initialization
    void Start()
    {
        // Turn off the beam
        Laser.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        //Shoot
        if (Input.GetKeyDown(KeyCode.F))
        {
            // GetKeyDown fires only on the frame the key goes down, so each press of F fires one
            // ray and does one hit of damage, however long the key is held.
            Laser.SetActive(true);
            ShootLaser();
        }

        if (Input.GetKeyUp(KeyCode.F))
        {
            Laser.SetActive(false);
        }
    }

    //Create a ShootLaser function
    void ShootLaser()
    {
        //Debug Ray
        Debug.DrawRay(laserBarrel.transform.position, laserBarrel.transform.forward * 30, Color.blue);
        RaycastHit hit;
        if (Physics.Raycast(laserBarrel.transform.position, laserBarrel.transform.forward, out hit, 30))
        {

            if (hit.collider.gameObject.tag == "Rock")
            {
                applyDamage();
            }
        }

        // This check also runs when the ray missed. Then hit.transform is null, which guards
        // against destroying nothing.
        if (RHealth <= 0 && hit.transform != null && hit.collider.gameObject.tag == "Rock")
        {
            Destroy(hit.transform.gameObject);
        }
    }

    //Create an function called applyDamage 
    void applyDamage()
    {        
        //Reduce the health by damage amount
        RHealth = RHealth - RDamage;

        //log the amount of damage
        Debug.Log("Rock Health: " + RHealth + "%");

    }

}
