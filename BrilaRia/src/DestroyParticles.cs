using UnityEngine;

public class DestroyParticles : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Removes the particle object 5 seconds after it spawns.
		Destroy (gameObject, 5f);
	}
}
