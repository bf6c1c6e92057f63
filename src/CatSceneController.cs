/*
 * Plays a timed overlay: on start it hides the listed objects; when length seconds pass or a child
 * Button is clicked, it shows them again, shows an ad and destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class CatSceneController : MonoBehaviour
{
    public Transform[] hideObjects;
    private float timeStart;
    public float length = 30;
    // Use this for initialization
    void Start()
    {
        timeStart = Time.time;
        foreach (var to in hideObjects)
        {
            if (to)
                to.gameObject.SetActive(false);
        }

        if(GetComponentInChildren<Button>())
            GetComponentInChildren<Button>().onClick.AddListener(DestroyCatScene);
    }

    // Update is called once per frame
    void Update()
    {
        // A length of zero or less turns the timer off, so only the button ends the scene.
        if(length > 0)
        if(Time.time - timeStart >= length)
        {
        DestroyCatScene();
        }
    }
    void DestroyCatScene()
    {
        foreach (var to in hideObjects)
        {
            if (to)
                to.gameObject.SetActive(true);
        }
		UnityEngine.Advertisements.Advertisement.Show();
        Destroy(gameObject);
    }
}
