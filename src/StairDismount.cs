using UnityEngine;

/// <summary>
/// The stair-dismount score. Each RagdollPartScript adds its hits to score and shows them with a
/// copy of scoreTextTemplate.
/// </summary>
public class StairDismount : MonoBehaviour
{
		public int score = 0;
		public GameObject scoreTextTemplate;
}
