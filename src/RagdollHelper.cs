using UnityEngine;

/// <summary>
/// Switches a character between its animation and a ragdoll. The bones are the rigidbodies below
/// the character's own; they stay kinematic until ragdolled is set.
/// </summary>
public class RagdollHelper : MonoBehaviour
{
		public float RagdoledTime = 0;
		bool isRagdolled = false;
		Rigidbody[] bones;
		Vector3[] bonePositions;
		Quaternion[] boneRotations;

		void Awake ()
		{
				Rigidbody own = GetComponent<Rigidbody> ();
				bones = System.Array.FindAll (GetComponentsInChildren<Rigidbody> (), rb => rb != own);
				bonePositions = new Vector3[bones.Length];
				boneRotations = new Quaternion[bones.Length];
				SetKinematic (true);
		}

		/// <summary>
		/// True lets the bones fall from the pose they had; false stands the character where its hips
		/// (the first bone) lie and puts the bones back in that pose.
		/// </summary>
		public bool ragdolled {
				get {
						return isRagdolled;
				}
				set {
						if (value == isRagdolled)
								return;
						isRagdolled = value;
						if (value) {
								for (int i = 0; i < bones.Length; i++) {
										bonePositions [i] = bones [i].transform.localPosition;
										boneRotations [i] = bones [i].transform.localRotation;
								}
								RagdoledTime = Time.time;
								SetKinematic (false);
						} else {
								SetKinematic (true);
								GetUp ();
						}
				}
		}

		void GetUp ()
		{
				if (bones.Length > 0) {
						Vector3 hips = bones [0].transform.position;
						transform.position = new Vector3 (hips.x, transform.position.y, hips.z);
				}
				for (int i = 0; i < bones.Length; i++) {
						bones [i].transform.localPosition = bonePositions [i];
						bones [i].transform.localRotation = boneRotations [i];
						bones [i].velocity = Vector3.zero;
				}
		}

		void SetKinematic (bool newValue)
		{
				foreach (Rigidbody rb in bones) {
						rb.isKinematic = newValue;
				}
		}
}
