/*
 * Runs the mouse-held laser. While the button is held and power remains, it grows, follows the
 * cursor, raises its sound pitch and drains power. Otherwise it shrinks to zero and moves far
 * away. Power regenerates toward its maximum every frame and sets the bar fill.
 */
using UnityEngine;
using UnityEngine.UI;

using BrilaRia;

public class Laser : MonoBehaviour 
{
    public UISprite PowerBarFill;
    public bool RanOutOfPower;
    public Camera UICamera;

    public float PowerRegenerationRate = 0.05f;
    public float PowerUsageRate = 0.25f;
    public float LaserIncreaseSpeed = 0.3f;

    private float _SizeOfLaser;
    private float _Power = 1;
    private float _MaxPower = 1;
    
	void Update () 
	{
		if(Camera.main.GetComponent<BrilaRia.SceneController>().MoviePlaying)
			return;

        if (Input.GetMouseButton(0) && !RanOutOfPower)
        {
            if (!GetComponent<AudioSource>().isPlaying)
                GetComponent<AudioSource>().Play();
			GetComponent<AudioSource>().pitch += Time.deltaTime * 2;

            _SizeOfLaser += LaserIncreaseSpeed * Time.deltaTime;
			// Sets position of world object
            transform.position = UICamera.ScreenToWorldPoint(Input.mousePosition) - Vector3.back;

            _Power -= PowerUsageRate * Time.deltaTime;
            if(_Power < 0)
                RanOutOfPower = true;
        }
        else
        {
			GetComponent<AudioSource>().pitch = 1.5f;
            _SizeOfLaser = 0;
            transform.position = new Vector3(1000,1000,1000);
        }

		transform.localScale = new Vector3(_SizeOfLaser, _SizeOfLaser, 0);
		// The radius is half the x scale, so the collider's diameter matches the scale.
		GetComponent<CircleCollider2D>().radius = transform.localScale.x / 2;

        // Regeneration also runs while firing, so the net drain is 0.2 per second. A full bar
        // empties in about 5 seconds.
        if (_Power < _MaxPower)
        {
            _Power += Time.deltaTime * PowerRegenerationRate;
        }

        // After running out, firing resumes only once regeneration lifts power above 0.05, which
        // takes about one second.
        if (_Power > 0.05)
            RanOutOfPower = false;

        PowerBarFill.fillAmount = _Power;
    }
}
