/*
 * When matchedYuerfs is ticked, fills this object's Text once at start with the stored
 * matchedYuerFs count.
 */
using UnityEngine;
using UnityEngine.UI;

public class Stats : MonoBehaviour
{

    public bool matchedYuerfs;

    void Start()
    {

        if (matchedYuerfs)
            GetComponent<Text>().text = "MATCHED YuerFs: " + PlayerPrefs.GetInt("matchedYuerFs").ToString();
    }

    void Update()
    {

    }
}
