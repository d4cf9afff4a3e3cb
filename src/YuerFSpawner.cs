/*
 * Spawns boards of faces at start. SpawnYuerfs creates a board from the prefab, plays its entry
 * animation and fills it with one face per spawn point up to numberOfYuerFs. Each face gets a
 * random palette colour and expression. After waitTime it repeats while SpawnAmount stays above
 * zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class YuerFSpawner : MonoBehaviour
{
    public GameObject YuerF;
    public int SpawnAmount;

    Vector3 spawnPosition;

    GameObject YuerFParent;

    public GameObject YuerFParentPrefab;

    /// <summary>
    /// Delay between boards, so SpawnAmount 3 places boards at 0, 0.5 and 1 second. One board is
    /// always made, even when SpawnAmount starts at 0.
    /// </summary>
    float waitTime = 0.5f;
    // Use this for initialization
    void Start()
    {
        

        CallSpawner();
    }

    public void GenerateYuerFBoard()
    {
        // SpawnPoints must hold at least numberOfYuerFs entries. New faces are parented to the
        // newest board.
        for (int i = 0; i < GameManager.Instance.numberOfYuerFs; i++)
        {
            GameObject newYuer = Instantiate(YuerF, GameManager.Instance.SpawnPoints[i].transform.position, Quaternion.identity);

            int randomColor = Random.Range(0, GameManager.Instance.myColors.Count);
            newYuer.GetComponent<SpriteRenderer>().color = GameManager.Instance.myColors[randomColor];

            int randomExpression = Random.Range(0, GameManager.Instance.Expressions.Count);
            newYuer.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = GameManager.Instance.Expressions[randomExpression];

            // Stores the expression index, not the sprite.
            newYuer.GetComponent<YuerF>().expression = randomExpression;

            newYuer.transform.parent = YuerFParent.transform;

        }
    }

    public void CallSpawner ()
    {
        StartCoroutine(SpawnYuerfs());
    }

    IEnumerator SpawnYuerfs()
    {
        GameObject newBoard = Instantiate(YuerFParentPrefab, Vector3.zero, Quaternion.identity);
        newBoard.GetComponent<Animator>().Play("YuerFBoardEnterGameMode2");
        YuerFParent = newBoard;
        GenerateYuerFBoard();

        yield return new WaitForSeconds(waitTime);

        SpawnAmount--;

        if (SpawnAmount > 0)
        {
            CallSpawner();
        }
    }


    // Update is called once per frame
    void Update()
    {

    }
}
