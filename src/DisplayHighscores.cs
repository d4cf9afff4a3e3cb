/*
 * Declares an empty component whose Start and Update do nothing.
 */
using UnityEngine;
using UnityEngine.UI;


public class DisplayHighscores : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }


}
