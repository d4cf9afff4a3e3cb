/*
 * Behaviour of one face on the board. Start records its colour and expression sprite and may swap
 * in an unlocked face for certain colours. In GameMode 1, once the game has started, it may also
 * schedule a spell in which the face takes the angry look for a while. Touch messages from
 * TouchManager and mouse clicks fill GameManager's shared firstYuerF and secondYuerF slots in
 * GameMode 1; clicks in GameMode 2 build the one-colour selectedYuerFs list. The selectingMode
 * pref picks the touch path (0) or the click path (1).
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class YuerF : MonoBehaviour
{
    public int expression;
    public bool angry;
    public int angryChance;
    /// <summary>
    /// The look the face returns to after being angry.
    /// </summary>
    Sprite orgExpression;
    Color orgColor;


    /// <summary>
    /// Each unlocked special face is tied to one palette entry, at indices 2, 3 and 4. A face of
    /// that colour takes it with a one-in-two chance, since Random.Range(1, 3) returns 1 or 2. It
    /// also replaces orgExpression, so the face comes back to the special look after anger.
    /// </summary>
    void CheckUnlockedFaces()
    {
        if (GameManager.Instance.monocleEnabled && orgColor == GameManager.Instance.myColors[2])
        {
            int unlockChance = Random.Range(1, 3);
            if (unlockChance == 1)
            {
                orgExpression = GameManager.Instance.monocle;
                transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = GameManager.Instance.monocle;
            }
        }
        if (GameManager.Instance.nerdEnabled && orgColor == GameManager.Instance.myColors[3])
        {
            int unlockChance = Random.Range(1, 3);
            if (unlockChance == 1)
            {
                orgExpression = GameManager.Instance.nerd;
                transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = GameManager.Instance.nerd;
            }
        }
        if (GameManager.Instance.catEnabled && orgColor == GameManager.Instance.myColors[4])
        {
            int unlockChance = Random.Range(1, 3);
            if (unlockChance == 1)
            {
                orgExpression = GameManager.Instance.cat;
                transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = GameManager.Instance.cat;
            }
        }

    }

    void Start()
    {
        // Captured before any anger changes the colour or sprite, so these are the values restored
        // later.
        orgColor = GetComponent<SpriteRenderer>().color;
        orgExpression = transform.GetChild(0).GetComponent<SpriteRenderer>().sprite;  
        CheckUnlockedFaces();

        // Integer Range excludes the upper bound, so the chance is 1 in angryChance. An
        // angryChance of 1 or less never yields 1.
        int angryChanceResult = Random.Range(0, angryChance);


        if(angryChanceResult == 1 && GameManager.Instance.GameMode == 1 && GameManager.Instance.gameStarted)
        { 
            StartCoroutine(WaitingToGetAngry());
        }
        
	}

    IEnumerator WaitingToGetAngry()
    {
        float min = 2f;
        float max = 5f;
        float howLongAngry = 2f;

        // With the angry slider on, AngryValue shortens the wait and lengthens the anger.
        // AngryValue 4 gives min 0, max 1 and 4 seconds angry, against the default 2 to 5 second
        // wait and 2 seconds angry.
        if (GameManager.Instance.AngrySlider.enabled)
        {
            min -= (GameManager.Instance.AngryValue / 2f);
            max -= (GameManager.Instance.AngryValue);

            if (min < 0)
            {
                min = 0;
            }
            if (max < 0)
            {
                max = 0;
            }

            howLongAngry += (GameManager.Instance.AngryValue / 2f);
        }

        float randomTime = Random.Range(min, max);

        yield return new WaitForSeconds(randomTime);

        // A face that is the current first selection when the wait ends does not turn angry this
        // time.
        if (GameManager.Instance.firstYuerF != null && GameManager.Instance.firstYuerF == transform.gameObject)
        {
            yield break;
        }

        transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = GameManager.Instance.angrySprite;
        GetComponent<SpriteRenderer>().color = GameManager.Instance.angryColor;
        // While angry is true, OnTouchMoving will not take this face as the second selection.
        angry = true;
        GetComponent<Animation>().Play("AngryAnimation");

        yield return new WaitForSeconds(howLongAngry);

        transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = orgExpression;
        GetComponent<SpriteRenderer>().color = orgColor;
        angry = false;
        GetComponent<Animation>().Play("YuerfIdle");
    }

    void Update()
    {
       					
	}

    /// <summary>
    /// Drag path: the first face touched while the game runs becomes firstYuerF, and later touches
    /// leave an existing selection alone.
    /// </summary>
    void OnTouchDown()
    {
        if (PlayerPrefs.GetInt("selectingMode") == 0 )
        {
            if(GameManager.Instance.GameMode == 1)
            {
                if (GameManager.Instance.gameStarted && !GameManager.Instance.gameover)
                {
                    if (GameManager.Instance.firstYuerF == null)
                    {
                        GameManager.Instance.firstYuerF = transform.gameObject;
                    }

                }

            }

        }
    }

    void OnTouchUp()
    {
        if (PlayerPrefs.GetInt("selectingMode") == 0)
        {
            if (GameManager.Instance.GameMode == 1)
            {
                if (GameManager.Instance.gameStarted && !GameManager.Instance.gameover)
                {
                    // Lifting the finger on a different face makes it the second selection
                    // whatever its colour.
                    if (GameManager.Instance.secondYuerF == null && GameManager.Instance.firstYuerF != null && GameManager.Instance.firstYuerF != transform.gameObject)
                    {
                        GameManager.Instance.secondYuerF = transform.gameObject;
                    }	
                }

            }
        }

       
    }

    void OnTouchMoving()
    {
        if(PlayerPrefs.GetInt("selectingMode") == 0)
        {
            if (GameManager.Instance.GameMode == 1 && GameManager.Instance.gameStarted)
            {
                // Dragging over another face of exactly the first face's colour selects it as the
                // second, unless that face is angry.
                if (GameManager.Instance.firstYuerF != null && GameManager.Instance.secondYuerF == null && !GameManager.Instance.gameover && GetComponent<SpriteRenderer>().color == GameManager.Instance.firstYuerF.GetComponent<SpriteRenderer>().color)
                {
                    if (!angry)
                    {
                        GameManager.Instance.secondYuerF = transform.gameObject;
                    }
                }

            }
            
        }
       
    }

    /// <summary>
    /// Click path, used when selectingMode is 1. In GameMode 1 the first click fills firstYuerF and
    /// moves ComboSparks onto the face once the combo count reaches howManyToGetCombo. The next
    /// click fills secondYuerF.
    /// </summary>
    void OnMouseDown() //para sa computer lang
    {
        if (!GameManager.Instance.gameover && PlayerPrefs.GetInt("selectingMode") == 1)
        {
            if (GameManager.Instance.GameMode == 1 && GameManager.Instance.gameStarted)
            {
                if (GameManager.Instance.firstYuerF == null)
                {
                    GameManager.Instance.firstYuerF = transform.gameObject;
                    if (GameManager.Instance.howManyInCombo >= GameManager.Instance.howManyToGetCombo)
                    {
                        GameManager.Instance.ComboSparks.transform.position = this.transform.position;
                    }

                }
                else if (GameManager.Instance.secondYuerF == null)
                {
                    GameManager.Instance.secondYuerF = transform.gameObject;
                }

            }
            
            if (GameManager.Instance.GameMode == 2)
            {
                if (GameManager.Instance.CanSelect && GameManager.Instance.gameStarted)
                {
                    // The first click of a GameMode 2 selection fixes the colour that every later
                    // pick must match.
                    if (GameManager.Instance.selectedYuerFs.Count == 0)
                    {
                        GameManager.Instance.selectedColor = transform.GetComponent<SpriteRenderer>().color;

                    }

                    // A new face of that colour is added and its highlight child is shown.
                    // Clicking a face already chosen, or one of another colour, shakes the camera
                    // and clears the whole selection.
                    if (!GameManager.Instance.selectedYuerFs.Contains(transform.gameObject) && transform.GetComponent<SpriteRenderer>().color == GameManager.Instance.selectedColor)
                    {
                        GameManager.Instance.selectedYuerFs.Add(transform.gameObject);
                        transform.GetChild(0).transform.GetChild(0).transform.gameObject.SetActive(true);
                    }
                    else
                    {
                        CameraShake.Instance.Shake = true;
                        GameManager.Instance.GameMode2ClearSelections();
                    }

                }

            }
        }
    }
}
