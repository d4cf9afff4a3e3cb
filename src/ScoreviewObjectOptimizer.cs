/*
 * Each frame, hides every listed score row whose rect lies wholly above or below the screen, and
 * shows it again once any part is back in vertical view.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScoreviewObjectOptimizer : MonoBehaviour
{
    public List<GameObject> allScores = new List<GameObject>();


    void Start()
    {

    }

    void Update()
    {
        foreach (GameObject Score in allScores)
        {
            Vector3[] corners = new Vector3[4];
            Score.GetComponent<RectTransform>().GetWorldCorners(corners);
            float maxY = Mathf.Max(corners[0].y, corners[1].y, corners[2].y, corners[3].y);
            float minY = Mathf.Min(corners[0].y, corners[1].y, corners[2].y, corners[3].y);
            // World Y is compared with pixel bounds, which match under a screen-space overlay
            // canvas; a row spanning an edge stays active.
            if (maxY < 0.0f || minY > Screen.height)
            {
                
                Score.SetActive(false);
            }
            else
            {
                Score.SetActive(true);
            }
        }
    }
}
