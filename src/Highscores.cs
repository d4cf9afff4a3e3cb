/*
 * Client of the online leaderboard at webURL. CheckIfNameExists asks for the names it holds and
 * takes the entered name only when it is free; AddNewHighscore sends a player's score. When the
 * server can't be reached the error is logged and nothing changes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class Highscores : MonoBehaviour
{
    public static Highscores Instance;
    public string webURL;

    void Awake()
    {
        Instance = this;
    }

    public void CheckIfNameExists()
    {
        StartCoroutine(CheckName(MainMenuManager.Instance.EnteredName));
    }

    IEnumerator CheckName(string enteredName)
    {
        UnityWebRequest www = UnityWebRequest.Get(webURL + "/list");
        yield return www.SendWebRequest();

        if (www.error != null)
        {
            Debug.LogError("Error checking the name: " + www.error);
            yield break;
        }

        // Each line of the list is "name|score"; an empty list holds no names.
        foreach (string entry in www.downloadHandler.text.Split('\n', System.StringSplitOptions.RemoveEmptyEntries))
        {
            if (entry.Split('|')[0] == enteredName)
            {
                MainMenuManager.Instance.EnterName.SetActive(false);
                MainMenuManager.Instance.ReEnterName.SetActive(true);
                yield break;
            }
        }

        PlayerPrefs.SetString("playerName", enteredName);
        MainMenuManager.Instance.SetInputTextToCorrectName();
        MainMenuManager.Instance.CloseEnterName();
    }

    public void AddNewHighscore(string username, int score)
    {
        StartCoroutine(UploadNewHighscore(username, score));
    }

    IEnumerator UploadNewHighscore(string username, int score)
    {
        UnityWebRequest www = UnityWebRequest.Get(webURL + "/add/" + UnityWebRequest.EscapeURL(username) + "/" + score);
        yield return www.SendWebRequest();

        if (www.error != null)
        {
            Debug.LogError("Error uploading the score: " + www.error);
        }
        else
        {
            print("Upload successful: " + username + " " + score);
        }
    }
}
