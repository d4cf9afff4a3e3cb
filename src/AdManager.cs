using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

public class AdManager : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        Advertisement.Initialize("YOUR_GAME_ID"); 
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void PlayAd()
    {
        if (PlayerPrefs.GetInt("howManyTimesPlayed") % 3 == 0 && PlayerPrefs.GetInt("howManyTimesPlayed") != 0)
        {
            StartCoroutine(playAdRoutine());
        }
    }
    IEnumerator playAdRoutine()
    {
        while (!Advertisement.isInitialized || !Advertisement.IsReady("regularad"))
        {
            yield return new WaitForSeconds(.5f);
        }

        //Once both of these are true, we know our ad is ready to be shown and we can proceed to the next line.
        Advertisement.Show("regularad");
    }
}
