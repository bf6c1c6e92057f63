/*
 * Awake stores the last-awakened instance, and the static Play(i) activates scenes[i] through it.
 */
using UnityEngine;
public class CatSceneManager : MonoBehaviour
{
    public Transform[] scenes;
    static public CatSceneManager inst;
    void Awake()
    {
        inst = this;
    }

    // Update is called once per frame
    void Update()
    {

    }
    static public void Play(int i)
    {
        print("" + i);
        inst.scenes[i].gameObject.SetActive(true);
    }
}
