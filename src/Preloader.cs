/*
 * Caps the frame rate at 60, spawns the purchase object, then loads the main menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Preloader : MonoBehaviour
{   
    public GameObject IAP;

    void Awake()
    {
        Application.targetFrameRate = 60;
    }

    // Start is called before the first frame update
    void Start()
    {
        Instantiate(IAP);
        SceneManager.LoadScene("MainMenu");
    }

}
