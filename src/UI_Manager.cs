/*
 * Drives the in-game HUD and the game-over board from GameManager's level, score and time. Update
 * copies those values into the texts every frame. Gameover shows and animates the end board and
 * keeps the local high score for the current mode in PlayerPrefs. It submits a new best through
 * the Highscores component on the same object, then hands over to CheckAds.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Manager : MonoBehaviour
{
    public static UI_Manager Instance;
    public Text Level;
    public Text Score;
    public Text Time;
    public GameObject EndBoard;

    public Text endLevel, endScore, endHighscore;

    public GameObject areYouSureCard;
    public GameObject BuyYuCoinCard;
    public GameObject ThankYouCard;
    public Text currency;

    void Start()
    {
        // Assigned in Start, so other scripts that read Instance before this object's Start runs
        // get null.
        Instance = this;
    }

    void Update()
    {
        // Time is rounded to a whole number for display, so 12.6 shows as 13.
        Time.text = Mathf.Round(GameManager.Instance.time).ToString();
        Level.text = GameManager.Instance.level.ToString();
        Score.text = GameManager.Instance.score.ToString();

    }

    public void Gameover()
    {
        EndBoard.SetActive(true);
        EndBoard.GetComponent<Animator>().Play("Enter");
        endLevel.text = GameManager.Instance.level.ToString();
        endScore.text = GameManager.Instance.score.ToString();

        // GameMode 0 keeps its best under playerHighscore and any other mode under
        // playerHighscoreAngry. A key that was never set reads as 0.
        if(PlayerPrefs.GetInt("GameMode") == 0)
        {
           

            if (GameManager.Instance.score > PlayerPrefs.GetInt("playerHighscore"))
            {
                PlayerPrefs.SetInt("playerHighscore", (int)GameManager.Instance.score);

                // Only a new local best is sent online, paired with the stored player name, and
                // the score is cast to int for both.
                GetComponent<Highscores>().AddNewHighscore(PlayerPrefs.GetString("playerName"), (int)GameManager.Instance.score);

            }

            endHighscore.text = PlayerPrefs.GetInt("playerHighscore").ToString();

        }
        else
        {
            print(GameManager.Instance.score +" and "+PlayerPrefs.GetInt("playerHighscoreAngry")+" and "+PlayerPrefs.GetInt("playerHighscore"));

            if (GameManager.Instance.score > PlayerPrefs.GetInt("playerHighscoreAngry"))
            {
                PlayerPrefs.SetInt("playerHighscoreAngry", (int)GameManager.Instance.score);

                GetComponent<Highscores>().AddNewHighscore(PlayerPrefs.GetString("playerName"), (int)GameManager.Instance.score);

            }

            endHighscore.text = PlayerPrefs.GetInt("playerHighscoreAngry").ToString();
        }

        CheckAds();


    }

    public void CheckAds()
    {
        // Nothing plays once boughtAds is 1. Otherwise an ad plays after every game, and scores
        // under 100 also increase the howManyTimesPlayed counter.
        if (PlayerPrefs.GetInt("boughtAds") != 1)
        {
            if (GameManager.Instance.score >= 100)
            {
                GetComponent<AdManager>().PlayAd();
            }
            else
            {
                PlayerPrefs.SetInt("howManyTimesPlayed",PlayerPrefs.GetInt("howManyTimesPlayed")+1);
                GetComponent<AdManager>().PlayAd();
            }
        }
    }
}
