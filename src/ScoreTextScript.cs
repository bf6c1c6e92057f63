using UnityEngine;

public class ScoreTextScript : MonoBehaviour {
	
	float startTime;
	public float fadeTime = 1.0f;
	
	// Use this for initialization
	void Start () {
		startTime = Time.time;
	}
	
	// Update is called once per frame
	void Update ()
	{
		transform.Translate(0, Time.deltaTime * 1.0f, 0);
		
		// Alpha falls linearly from 1 to 0 over fadeTime. With 1.0 it is 0.5 after half a second,
		// and the text is destroyed once it reaches 0.
		float alpha = 1.0f - (Time.time - startTime) / fadeTime;
		GetComponent<TextMesh>().color = new Color(1, 1, 1, alpha);
		
		if(alpha <= 0)
		{
			Destroy(gameObject);
		}
	
	}
}
