/*
 * Handles the main-menu buttons and keeps their settings in PlayerPrefs. Start shows the mute or
 * unmute button to match "Mute", shows UpdateBoard only once under the "update2" flag, and shows
 * the swiping or tapping button to match "selectingMode". The other methods flip these keys, store
 * "GameMode", load a scene, or pass purchase and restore requests on to IAPManager.Instance.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class MainMenuButtons : MonoBehaviour
{
    public GameObject swipingButton;
    public GameObject tappingButton;
    public GameObject MuteButton;
    public GameObject UnmuteButton;
    public GameObject UpdateBoard;
    // Start is called before the first frame update
    void Start()
    {
        if (PlayerPrefs.GetInt("Mute") == 0)
        {
            MuteButton.SetActive(true);
            UnmuteButton.SetActive(false);
        }
        else if (PlayerPrefs.GetInt("Mute") == 1)
        {
            MuteButton.SetActive(false);
            UnmuteButton.SetActive(true);
        }

        // A missing key reads as 0, so the board appears on the first run. Setting the key to 1
        // hides it on every later Start.
        if (PlayerPrefs.GetInt("update2") == 0)
        {
            UpdateBoard.SetActive(true);
            PlayerPrefs.SetInt("update2", 1); 
        }
        else
        {
            UpdateBoard.SetActive(false); 
        }

        if (PlayerPrefs.GetInt("selectingMode") == 0)
        {
            swipingButton.SetActive(true);
            tappingButton.SetActive(false);
        }
        else
        {
            swipingButton.SetActive(false);
            tappingButton.SetActive(true);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void BuyNoAds()
    {
        IAPManager.Instance.BuyNoAds(); 
    }
    public void SelectArcade()
    {
        SceneManager.LoadScene("Main");
    }

    public void SelectChillMode()
    {
        SceneManager.LoadScene("ChillMode");
    }

    /// <summary>
    /// Switches "Mute" between 0 and 1; any other stored value is left as is. It needs an
    /// AudioScript on the same object so the new volume applies right away.
    /// </summary>
    public void MuteFunction()
    {
        if (PlayerPrefs.GetInt("Mute") == 1)
        {
            PlayerPrefs.SetInt("Mute", 0); 
            GetComponent<AudioScript>().CheckMuteStatus();
        }
        else if (PlayerPrefs.GetInt("Mute") == 0)
        {
            PlayerPrefs.SetInt("Mute", 1);
            GetComponent<AudioScript>().CheckMuteStatus();
        }
    }

    /// <summary>
    /// Only the stored value flips. swipingButton and tappingButton are set from this key in Start,
    /// not here.
    /// </summary>
    public void SwitchSelectingMode()
    {
        if (PlayerPrefs.GetInt("selectingMode") == 0)
        {
            PlayerPrefs.SetInt("selectingMode", 1);
        }
        else if (PlayerPrefs.GetInt("selectingMode") == 1)
        {
            PlayerPrefs.SetInt("selectingMode", 0);
        }
    }

    public void RestorePurchase()
    {
        IAPManager.Instance.RestorePurchases(); 
    }

    public void SetMode_Regular()
    {
        // SetMode_Regular stores 0 and SetMode_Angry stores 1 under the same "GameMode" key.
        PlayerPrefs.SetInt("GameMode", 0); 
    }

    public void SetMode_Angry()
    {
        PlayerPrefs.SetInt("GameMode", 1); 
    }


}
