/*
 * Each frame the Button is enabled when the NeedWhat key is 1 and disabled when it is 0 or
 * missing. Any other value leaves it unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class disableMe : MonoBehaviour
{
    public string NeedWhat;
    
    // Update is called once per frame
    void Update()
    {
        if (PlayerPrefs.GetInt(NeedWhat) == 0)
        {
            this.GetComponent<Button>().interactable = false;
        }
        else if (PlayerPrefs.GetInt(NeedWhat) == 1)
        {
            this.GetComponent<Button>().interactable = true;
        }
    }
}
