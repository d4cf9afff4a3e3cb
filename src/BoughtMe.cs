using UnityEngine;
using UnityEngine.UI;

public class BoughtMe : MonoBehaviour
{
    public string myName;
    public bool deleteButton;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (PlayerPrefs.GetInt(myName) == 1 && this.gameObject.activeSelf)
        {
            if (deleteButton)
            {
                this.gameObject.SetActive(false); 
            }
            else
            {
                this.GetComponent<Button>().interactable = false; 
            }
        }
    }
}
