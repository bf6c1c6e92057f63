/*
 * Defines QuestItem markers and a detector that moves a quest forward through PlayerPrefs flags
 * and CatSceneManager scenes. The detector plays scene 0 once and ends the game when its object
 * drops too low. Once per second it checks each QuestItem within that item's radius.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestItem:MonoBehaviour
{
    public int state = 0;
    public string name = "Key";
    public float radius = 2;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
public class QuestItemDetect : MonoBehaviour
{
    float timestamp = 0;
    float inter = 1;
    public Transform gameOverPanel;
    // Use this for initialization
    void Start()
    {
        // Once Live_Island is set, all saved flags are wiped so the sequence starts over. Keys
        // that are missing read as 0.
        if(PlayerPrefs.GetInt("Live_Island")==1)
        {
            PlayerPrefs.DeleteAll();
        }
        if(PlayerPrefs.GetInt("Scene_1_Showed")==0)
        {
            CatSceneManager.Play(0);
            PlayerPrefs.SetInt("Scene_1_Showed",1);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Below y 3.3 the save is wiped, the game-over panel is shown and time is frozen; this
        // repeats every frame while the object stays below.
        if(transform.position.y< 3.3f)
        {
           PlayerPrefs.DeleteAll();
            gameOverPanel.gameObject.SetActive(true);
            Time.timeScale = 0;
        }
        if(Time.time - timestamp > inter)
        {
            SearchQuestItem();


            timestamp = Time.time;
        }
    }
    void SearchQuestItem()
    {
        foreach (var qi in FindObjectsOfType<QuestItem>())
        {
            if(Vector3.Distance(transform.position, qi.transform.position) < qi.radius)
            {

                // Matching uses the QuestItem's name field, so only "Key", "Boat" and "Case" have
                // any effect.
                switch (qi.name)
                {
                    case "Key":
                        if (PlayerPrefs.GetInt("Key_finded") == 0)
                        {
                            CatSceneManager.Play(2);
                            PlayerPrefs.SetInt("Key_finded",1);
                        }
                    break;
                    case "Boat":
                        if (PlayerPrefs.GetInt("Case_opened") == 1 && PlayerPrefs.GetInt("Live_Island") == 0)
                            {
                            	CatSceneManager.Play(4);
                                PlayerPrefs.SetInt("Live_Island",1);
                            }
                        	break;
                    // Example order: Case before the key plays scene 1, Key plays 2, going back to
                    // Case plays 3, and only after that does Boat play 4.
                    case "Case":
                        // Если ключ не получен, взят сундук
                        if (PlayerPrefs.GetInt("Key_finded")==0 && PlayerPrefs.GetInt("Case_finded")==0)
                            {
                                CatSceneManager.Play(1);
                                PlayerPrefs.SetInt("Case_finded",1);
                            }
                        
                        // Если ключ получен и 
                        if (PlayerPrefs.GetInt("Key_finded")==1 && PlayerPrefs.GetInt("Case_opened")==0)
                        {
                            CatSceneManager.Play(3);
                            PlayerPrefs.SetInt("Case_opened",1);

                        }
                        break;
                }
            }
        }
    }
}
