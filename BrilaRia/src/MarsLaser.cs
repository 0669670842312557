using UnityEngine;

public class MarsLaser : MonoBehaviour
{
    /// <summary>
    /// Point 1 of the line is set along the local z axis, so the beam runs straight ahead from this
    /// object.
    /// </summary>
    LineRenderer liner;

    // Use this for initialization
    void Start()
    {
        liner = GetComponent<LineRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        RaycastHit hit;

        // Cast a ray to see if laser is hitting collider
        if (Physics.Raycast(transform.position, transform.forward, out hit) && hit.collider)
        {
            // Added laser starting position on x-axis and distance of ray cast on z-axis to stop projection of laser beam from stopping at cameras pivot point
            liner.SetPosition(1, new Vector3(0, 0, hit.distance)); 
        }

        else
        {
            // Make laser part of beam infinite
            liner.SetPosition(1, new Vector3(0, 0, 5000)); 
        }
    }
}
