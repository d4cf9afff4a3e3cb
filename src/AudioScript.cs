using UnityEngine;

public class AudioScript : MonoBehaviour
{
    AudioListener myAL;
    // Start is called before the first frame update
    void Start()
    {
        myAL = GetComponent<AudioListener>();
        CheckMuteStatus();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void CheckMuteStatus()
    {
        if (PlayerPrefs.GetInt("Mute") == 1)
        {
            AudioListener.volume = 0; 
        }
        else if (PlayerPrefs.GetInt("Mute") == 0)
        {
            AudioListener.volume = 1; 
        }
    }
}
