/*
 * Steers a DZHumContr toward the DZHumUser object by setting its moveForward and moveTurn inputs
 * along a navmesh path. The controller calls UpdateAi with the elapsed time, and the path is
 * rebuilt whenever the countdown runs out.
 */
using UnityEngine;

public class DZHumAI : MonoBehaviour
{
		DZHumContr myHum;
		Transform target;

		NavMeshPath path;
		int curCorner = 0;
		float pathRecalcLast = 0;
		const float pathRecalcInterval = 3.0f;


		// Use this for initialization
		void Start ()
		{
				myHum = GetComponent<DZHumContr> ();
				target = FindObjectOfType<DZHumUser> ().transform;
				path = new NavMeshPath ();

				// Registering here is what makes the controller's FixedUpdate call UpdateAi.
				myHum.AiHum = this;
		}


		void CalculatePath ()
		{
				path.ClearCorners ();
				curCorner = 0;
				NavMesh.CalculatePath (transform.position, target.position, -1, path);
		}

		public void UpdateAi (float timeInterval)
		{
				pathRecalcLast -= timeInterval;
		
				// pathRecalcLast starts at 0, so the first update already plans a path, then every
				// 3 s of summed intervals.
				if (pathRecalcLast < 0) {
						CalculatePath ();
						pathRecalcLast = pathRecalcInterval;
				}
				UpdateAction ();
		}


		void UpdateAction ()
		{
				// update Action (keys, targets...)
				if (path.corners.Length > 0 && curCorner < path.corners.Length) {
						Vector3 nextPoint = transform.InverseTransformPoint (path.corners [curCorner]);
				
						if (nextPoint.magnitude < 1.0f) {
								curCorner++;
						} else {
								if (nextPoint.z > 0) {
										myHum.moveForward = 1.0f;
								} else {
										myHum.moveForward = 0.0f;
								}
								if (Vector3.Distance (target.position, transform.position) < 5.0f) {
										myHum.moveForward = myHum.moveForward / 2.0f;		

								}
				
								myHum.moveTurn = 0.0f;
								if (nextPoint.x > 0) {
										// The local x offset becomes the turn value: a corner 0.4
										// m to the right gives 0.4, beyond 1 m it saturates.
										myHum.moveTurn = Mathf.Clamp (nextPoint.x, 0.0f, 1.0f);
								}
								if (nextPoint.x < 0) {
										myHum.moveTurn = Mathf.Clamp (nextPoint.x, -1.0f, 0.0f);
								}
						}
				} else {
						myHum.moveForward = 0;
			 
						myHum.moveTurn = 0;
				}
		}
}
