using UnityEngine;

public class CameraCatSceneController : MonoBehaviour
{
    private Transform mainCam;
	// Use this for initialization
	void Start ()
    {
        GetComponent<Camera>().enabled = false;
        mainCam = Camera.main.transform;

    }
	
	// Update is called once per frame
	void Update ()
    {
        mainCam.position = transform.position;
        mainCam.rotation = transform.rotation;
    }
}
