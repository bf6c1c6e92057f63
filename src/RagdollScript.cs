/*
 * Keeps all child rigidbodies kinematic until Space is pressed. The press frees them and disables
 * the Animator, leaving the body to physics.
 */
using UnityEngine;

public class RagdollScript : MonoBehaviour {

	void SetKinematic(bool newValue) {
		Rigidbody[] bodies = GetComponentsInChildren<Rigidbody>();
		foreach (Rigidbody rb in bodies)
		{
				rb.isKinematic = newValue;
		}
	}
	void Start () {
		SetKinematic(true);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(Input.GetKeyDown(KeyCode.Space))
		{
				SetKinematic(false);
				GetComponent<Animator>().enabled = false;
		}
	}
}
