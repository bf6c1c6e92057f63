/*
 * Makes this object trail the target each physics step, moving toward a point behind and above it
 * and easing a look point ahead of it, both by fixedDeltaTime times speed.
 */
using UnityEngine;

public class CameraFollowHum : MonoBehaviour
{
		public Transform target;
		DZHumContr myHum;
		Vector3 offset = new Vector3 (0.2f, 2.0f, -2.0f);
		Vector3 lookLocalTarget = new Vector3 (0.2f, 1.0f, 2.0f); 
		Vector3 pos, look, lastLook;
		const float speed = 5.0f;
		const float maxOtklon = 5.0f;

		void Start ()
		{
				myHum = target.GetComponent<DZHumContr> ();
		}

		void FixedUpdate ()
		{
				pos = target.TransformPoint (offset);
				look = target.TransformPoint (lookLocalTarget);


				// Each step closes a fixed share of the remaining gap: with 0.02 s steps, 10% per
				// step.
				transform.position += (pos - transform.position) * Time.fixedDeltaTime * speed;
				lastLook += (look - lastLook) * Time.fixedDeltaTime * speed;

				transform.LookAt (lastLook);
		}
}
