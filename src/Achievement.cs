using UnityEngine;
using UnityEngine.UI;

public class Achievement : MonoBehaviour
{
    public string whichAchievement;
    public Sprite unlockedImage;
    // Start is called before the first frame update
    void Start()
    {
        if (PlayerPrefs.GetInt(whichAchievement) == 1)
        {
            transform.GetChild(0).transform.GetChild(1).GetComponent<Image>().sprite = unlockedImage;
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
