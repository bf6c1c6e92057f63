/*
 * Forwards input to the DZHumanController on the same object each frame. The axes set forward and
 * turn every frame, and MoveUp stays 1 from Jump press until release. Single key or mouse presses
 * toggle ragdoll and fighting mode, grab, and start or stop a kick.
 */
using UnityEngine;

public class DZUserHumanControll : MonoBehaviour
{
		DZHumanController dzhc;
		// Use this for initialization
		void Start ()
		{
				dzhc = GetComponent<DZHumanController> ();
		}
	
		// Update is called once per frame
		void Update ()
		{

				if (Input.GetKeyDown (KeyCode.R)) {
						dzhc.SetRagdol (!dzhc.GetRagdol ());
				}

				dzhc.MoveForward = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxis ("Vertical");
				dzhc.MoveTurn = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxis ("Horizontal");

				if (UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetButtonDown ("Jump")) {
					dzhc.MoveUp = 1;
				}

				if (UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetButtonUp ("Jump")) {
					dzhc.MoveUp = 0;
				}

				if (Input.GetKeyDown (KeyCode.E)) {
						dzhc.Grab ();
				}
	
				if (Input.GetKeyDown (KeyCode.Tab)) {
						dzhc.FightingMode = !dzhc.FightingMode;
				}
		
				if (Input.GetMouseButtonDown (0)) {
						dzhc.MakeKick ();
				}
				if (Input.GetMouseButtonUp (0)) {
						dzhc.StopKick ();
				}
		}
}
