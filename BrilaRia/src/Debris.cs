/*
 * Flies debris from a random point on the edge of a 24 by 16 area inward, shrinking it on laser
 * contact and halting it on player contact. Start picks position and velocity once; Update moves
 * it, fades sound after a hit, and removes it after 30 seconds.
 */
using UnityEngine;

public class Debris : MonoBehaviour {

	bool _Hit;
	float _Size;
	float _X;
	float _Y;
	float _Dx;
	float _Dy;
	float _CreationTime;

	// Use this for initialization
	void Start () {
		_CreationTime = Time.time;

		_Hit = false;

		bool lIsRightOrLeft = Random.Range(0,2)==1;
		bool lIsUpOrDown = Random.Range(0,2)==1;
		bool lIsSideOrTopBottom = Random.Range(0,2)==1;

		_Size = 0.25f;
		transform.localScale = new Vector3(_Size, _Size);
		// Spawns on the left or right edge at a random height, or on the top or bottom edge at a
		// random x.
		if(lIsSideOrTopBottom) {
			_X = lIsRightOrLeft?-12.0f:12.0f;
			_Y = lIsUpOrDown?Random.Range(-8.0f, 0):Random.Range(0, 8.0f);
		} else {
			_X = lIsRightOrLeft?Random.Range(-12.0f, 0):Random.Range(12.0f, 0);
			_Y = lIsUpOrDown?-8.0f:8.0f;
		}

		transform.localPosition = new Vector3(_X, _Y, 0);

		// Speed on each axis points inward: starting at x -12 gives dx between 0.5 and 1.5.
		_Dx = _X<0?Random.Range(0.5f, 1.5f):Random.Range(-0.5f, -1.5f);
		_Dy = _Y<0?Random.Range(0.5f, 1.5f):Random.Range(-0.5f, -1.5f);
	}

	void OnCollisionStay2D(Collision2D pObject) {
		if(pObject.transform.tag=="Laser") {
			// From 0.25, two contact steps are needed, since size 0 is not yet below zero.
			_Size -= 0.25f;
			transform.localScale = new Vector3(_Size, _Size);
			if(_Size<0)
				Destroy(gameObject);
		}
	}

	void OnCollisionEnter2D(Collision2D pObject) {
		if(pObject.transform.tag=="Debris") {
			Debug.Log("Bounce");
		}
		if(pObject.transform.tag=="Player") {
			GetComponent<AudioSource>().Play();
			_Hit = true;
			GetComponent<Animator>().SetBool("StationHit", true);
			// Stops it in place while the hit animation plays until removal one second later.
			_Dx = 0;
			_Dy = 0;
			Destroy(gameObject, 1);
		}
		if(pObject.transform.tag=="Laser") {
			_Size -= 0.05f;
			transform.localScale = new Vector3(_Size, _Size);
			if(_Size<0)
				Destroy(gameObject);
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(_Hit) {
			// Volume falls by one per second, reaching silence around the one-second destroy
			// delay.
			GetComponent<AudioSource>().volume = GetComponent<AudioSource>().volume - Time.deltaTime;
		}
		_X += _Dx*Time.deltaTime;
		_Y += _Dy*Time.deltaTime;
		transform.localPosition = new Vector3(_X, _Y, 0);
		if(Time.time>_CreationTime+30) {
			Destroy(gameObject);
		}
	}
}
