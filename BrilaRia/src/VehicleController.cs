using UnityEngine;

/// <summary>
/// since everything else is generated and destroyed, we make this script so that the cars, you can move.
/// </summary>
public class VehicleController : MonoBehaviour
{
    //Need to link to for car movement
    public float VehicleSpeed;

    /// <summary>
    /// Moves along -x at VehicleSpeed units per second, independent of frame rate.
    /// </summary>
    private void Update()
    {
        //get current position, 
        Vector3 pos = transform.position;

        //decrease the position over speed by time
        pos.x -= VehicleSpeed * Time.deltaTime;
        // Self-destruct below -50 keeps spawned objects from piling up.
        transform.position = pos;

        //if we are out of screen on x axis, dont have too many cars floating around, let a lot of cars spawn.

        if (pos.x < -50f)
        {
            //Destroy this gameobject
            Destroy(gameObject);
        }
    }

}
