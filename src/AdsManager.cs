using UnityEngine;
using UnityEngine.Advertisements;


public class AdsManager : MonoBehaviour
{
public float startT = 5;
public float intervalT = 30;
public int count = 4;
    // Use this for initialization
    void Start()
    {
        InvokeRepeating("ShowAd",startT,intervalT);
    }

    // Update is called once per frame
    void Update()
    {
   
    }
private void ShowAd()
{
if(count <= 0)
return;
Advertisement.Show();
count--;
}
}
