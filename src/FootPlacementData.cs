using UnityEngine;

/// <summary>
/// One foot of a DZCharController. Each fixed step a ray from a little above the foot, on layer
/// mask 1, finds the ground under it: onGraund is 0 with the foot in the air, 1 on the ground and
/// 2 sunk below the ground surface.
/// </summary>
public class FootPlacementData : MonoBehaviour
{
		public int onGraund = 0;
		float rayOffset = 0.5f;
		float groundTolerance = 0.05f;

		void FixedUpdate ()
		{
				RaycastHit hit;
				onGraund = 0;
				if (Physics.Raycast (transform.position + Vector3.up * rayOffset, Vector3.down, out hit, rayOffset + groundTolerance, 1)) {
						if (transform.position.y < hit.point.y - groundTolerance) {
								onGraund = 2;
						} else {
								onGraund = 1;
						}
				}
		}

		/// <summary>
		/// 1 while the foot stands on the ground, 0 in the air.
		/// </summary>
		public float GetCurrentFootWeight ()
		{
				return onGraund != 0 ? 1 : 0;
		}
}
