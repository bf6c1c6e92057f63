/*
 * Scores any hit from outside this part's own root at over 4 m/s relative speed. It adds 100 per
 * rounded m/s to mainScript's score, so 6.4 m/s gives 600. Each scoring hit also spawns a copy of
 * the template text one unit up from the part.
 */
using UnityEngine;

public class RagdollPartScript : MonoBehaviour {
		public StairDismount mainScript;

		// Use this for initialization
		void Start () {
		}
		
		void OnCollisionEnter (Collision collision) 
		{
				if(transform.root != collision.transform.root) //not self
				{
						if(collision.relativeVelocity.magnitude > 4)
						{
								int score = 100 * Mathf.RoundToInt(collision.relativeVelocity.magnitude);
								print(gameObject.name + " collided with " + collision.gameObject.name + ", giving score " + score);

								mainScript.score += score;
								GameObject text = (GameObject) Instantiate(mainScript.scoreTextTemplate);
								text.GetComponent<TextMesh>().text = score.ToString();
								text.transform.position = transform.position;
								text.transform.Translate(0, 1, 0);
						}
				}
		
		}

		// Update is called once per frame
		void Update ()
		{	
		
		}
}
