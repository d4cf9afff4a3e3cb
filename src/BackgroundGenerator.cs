/*
 * Builds a random background scene. Start calls GenerateBG, which can also be called again to
 * rebuild. Each build destroys the objects listed in currentShapes from earlier builds and spawns
 * one BGMain sprite at the origin. It then scatters howManyShapes random BGShapes prefabs, each at
 * a random position and rotation. Every spawned sprite is tinted with a random entry from
 * GameManager.Instance.myColors and added to currentShapes.
 */
using System.Collections.Generic;
using UnityEngine;

public class BackgroundGenerator : MonoBehaviour
{
    public int howManyShapes;
    /// <summary>
    /// x is the lower bound and y the upper bound of the random range.
    /// </summary>
    public Vector2 minMaxPositionX;
    public Vector2 minMaxPositionY;
    public List<GameObject> BGShapes = new List<GameObject>();
    public GameObject BGMain;
    public List<Color> BGColors = new List<Color>();
    List<GameObject> currentShapes = new List<GameObject>();
    
    // Start is called before the first frame update
    void Start()
    {
        GenerateBG();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void GenerateBG()
    {
        if (currentShapes.Count > 0)
        {
            for (int i = 0; i < currentShapes.Count; i++)
            {
                Destroy(currentShapes[i]);
            }
        }
        // The int overload of Random.Range excludes its upper bound, so with 4 colors the index is
        // 0 to 3. The list must not be empty.
        int rndColor = Random.Range(0, GameManager.Instance.myColors.Count);
        GameObject bgObj = Instantiate(BGMain, Vector3.zero, Quaternion.identity);
        bgObj.GetComponent<SpriteRenderer>().color = GameManager.Instance.myColors[rndColor];
        currentShapes.Add(bgObj);

        for (int i = 0; i < howManyShapes; i++)
        {
            int rndNum = Random.Range(0, BGShapes.Count);
            int rndColor2 = Random.Range(0, GameManager.Instance.myColors.Count);
            float randX = Random.Range(minMaxPositionX.x, minMaxPositionX.y);
            float randY = Random.Range(minMaxPositionY.x, minMaxPositionY.y);
            // Both arguments are int, so the rotation is a whole number of degrees from 0 to 359.
            float randZ = Random.Range(0, 360);


            GameObject obj = Instantiate(BGShapes[rndNum], new Vector3(randX, randY, 0), Quaternion.identity);
            obj.transform.localEulerAngles = new Vector3(0, 0, randZ);
            obj.GetComponent<SpriteRenderer>().color = GameManager.Instance.myColors[rndColor2];
            currentShapes.Add(obj);
        }
    }
}
