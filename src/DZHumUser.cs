using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// The user's control of the DZHumContr on this object, which has no AI. DZHumAI characters steer
/// toward it.
/// </summary>
public class DZHumUser : MonoBehaviour
{
		DZHumContr myHum;
		bool ragdolled = false;

		void Start ()
		{
				myHum = GetComponent<DZHumContr> ();
		}

		void Update ()
		{
				myHum.moveForward = CrossPlatformInputManager.GetAxis ("Vertical");
				myHum.moveTurn = CrossPlatformInputManager.GetAxis ("Horizontal");

				if (CrossPlatformInputManager.GetButtonDown ("Jump")) {
						myHum.Jump ();
				}
				if (Input.GetMouseButtonDown (0)) {
						myHum.KickByHand ();
				}
				if (Input.GetMouseButtonDown (1)) {
						myHum.KickByLeg ();
				}
				// R toggles the ragdoll; DZHumContr keeps no state to read back.
				if (Input.GetKeyDown (KeyCode.R)) {
						ragdolled = !ragdolled;
						myHum.SetRagdol (ragdolled);
				}
		}
}
