/*
 * Handles button callbacks for scene changes, pausing through the time scale, the paid continue
 * and the coin store. It reads and writes the coin balance under the "currency" PlayerPrefs key,
 * toggles panels on a UI_Manager on the same object, and resets round state on
 * GameManager.Instance.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

//Little disclaimer this class seems to be for UI, Menu, and in-game functions
public class ButtonManager : MonoBehaviour
{
    public static ButtonManager Instance;

    void Start()
    {
        // Assigned in Start, so Instance stays null until this object's Start has run.
        Instance = this;
    }

    void Update()
    {

    }
    public void RestartGame()
    {
        SceneManager.LoadScene("Main");
        gameObject.GetComponent<UI_Manager>().CheckAds();
    }

    public void StopTime()
    {
        // Time scale 0 freezes scaled time and physics, but Update keeps being called.
        Time.timeScale = 0;
      
    }

    public void PlayTime()
    {
        Time.timeScale = 1;
    }

    public void MainMenu()
    {
        SceneManager.LoadScene("MainMenu");
    }

    public void StartGame()
    {
        Time.timeScale = 1;
        PlayerPrefs.SetInt("firstGame", 1);

    }

    public void ContinuePressed()
    {
       gameObject.GetComponent<UI_Manager>().areYouSureCard.SetActive(true);
       gameObject.GetComponent<UI_Manager>().currency.text = "YuCoins: " + PlayerPrefs.GetInt("currency").ToString();
    }

    public void ClickedYes()
    {
       // A continue costs 400 coins, so a balance of 1000 becomes 600. With fewer coins only the
       // buy-coins card opens.
       if (PlayerPrefs.GetInt("currency") >= 400)
       {
        PlayerPrefs.SetInt("currency", PlayerPrefs.GetInt("currency") -400);
        gameObject.GetComponent<UI_Manager>().EndBoard.SetActive(false);
        gameObject.GetComponent<UI_Manager>().areYouSureCard.SetActive(false);
        Time.timeScale = 1;
        // Sets the round time to 20 and clears both flags before restarting the routine, so the
        // continued round starts from that state.
        GameManager.Instance.time = 20;
        GameManager.Instance.gameover = false;
        GameManager.Instance.gameStarted = false;
        GameManager.Instance.StartRoutine();
        GameManager.Instance.StartGameAgain();
       }
       else
       {
        gameObject.GetComponent<UI_Manager>().BuyYuCoinCard.SetActive(true);
       }
    }

    public void Buy1000()
    {
        // The purchase object is looked up by name on every press.
        GameObject.Find("IAP(Clone)").GetComponent<IAPManager>().Buy1000YuCoin();
    }

    public void Buy2500()
    {
        GameObject.Find("IAP(Clone)").GetComponent<IAPManager>().Buy2500YuCoin();
    }

    public void Buy6000()
    {
        GameObject.Find("IAP(Clone)").GetComponent<IAPManager>().Buy6000YuCoin();
    }


}
