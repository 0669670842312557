using UnityEngine;
using BrilaRia;

public class DustTrailEffect : MonoBehaviour {
	public GameObject dustparticle;


	public Rigidbody rb;


	// Use this for initialization
	void Start () {
		rb = GetComponent<Rigidbody> ();
	}
	
	// Update is called once per frame
	void FixedUpdate () {
		turnofEffect ();
	}

	void turnofEffect ()
	{
		// At exactly 25 neither branch runs and the dust keeps its previous state.
		if (rb.velocity.magnitude < 25) {
			dustparticle.SetActive (false);
		} else if (rb.velocity.magnitude > 25) {
			dustparticle.SetActive (true);
		}
	}


}
