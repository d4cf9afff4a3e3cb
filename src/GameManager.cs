/*
 * Runs the pair-matching puzzle round in the "Main" scene. It lays out a board of coloured pieces
 * at spawn points. Each frame, Update inspects the two pieces in firstYuerF and secondYuerF, which
 * other scripts assign: when their colours match and neither is angry, it explodes both and spawns
 * two random replacements in their places. Score, combo multiplier, level, remaining time, the
 * anger slider and achievement flags all live on one static Instance, and unlocks and lifetime
 * totals are kept in PlayerPrefs. A countdown coroutine sets gameStarted, which gates the timer
 * and the slider; GameMode 2 instead bulk-clears a collected list on a repeating timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Selects which rules Update applies: 1 runs pairwise matching, levels and the countdown
    /// timer, and 2 runs timed bulk clearing of selectedYuerFs. Start only builds the initial board
    /// when this is 1.
    /// </summary>
    public int GameMode = 1;
    public GameObject tutorialWindowAngry;
    public GameObject SliderObject;
    public List<Sprite> AngrySliderExpressions = new List<Sprite>();
    public Slider AngrySlider;
    /// <summary>
    /// Copied from AngrySlider.value every frame while the slider runs. Update lerps the handle
    /// colour over 0 to 5 and picks the face sprite by which whole-number band the value falls in.
    /// </summary>
    public float AngryValue;
    public GameObject handle;
    public Image AngrySliderFace;
    public Color startSliderColor;
    public Color endSliderColor;
    public Text FPS;
    public GameObject bigComboEffect;
    public GameObject Achievement;
    public GameObject CountDown;
    public Text ComboText;
    public GameObject ComboSparks;
    public GameObject dragEffect;
    public float level;
    /// <summary>
    /// Seconds left in the round. TimeController subtracts deltaTime once gameStarted is true,
    /// LevelController adds timeGained on each level-up, and a value below zero ends the game.
    /// </summary>
    public float time;
    /// <summary>
    /// Grows by the current comboNumber for every match, so a match at x3 adds 3.
    /// </summary>
    public float score;
    /// <summary>
    /// Counts matches one each, whatever the combo. LevelController levels up at every multiple of
    /// scoreToWinLevel: with 10 that means 10, 20, 30 and so on.
    /// </summary>
    float scoreForLevel;
    /// <summary>
    /// Used as the divisor of a modulus in LevelController, so it must be nonzero whenever GameMode
    /// is 1 in the Main scene.
    /// </summary>
    public int scoreToWinLevel;
    public int timeGained;
    /// <summary>
    /// Every multiple of this in howManyInCombo raises the multiplier. With 10, reaching
    /// howManyInCombo 20 gives comboNumber 20 / 10 + 1 = 3. It is also a modulus divisor, so it
    /// must be nonzero.
    /// </summary>
    public int howManyToGetCombo;
    public GameObject YuerF;
    public GameObject SelectionCircle;
    public Color angryColor;
    public Sprite angrySprite;
    public List<GameObject> SpawnPoints = new List<GameObject>();
    /// <summary>
    /// The currently picked pair. Update resolves the pair as soon as both are set, and clears both
    /// afterwards.
    /// </summary>
    public GameObject firstYuerF;
    public GameObject secondYuerF;
    /// <summary>
    /// Assigned in Awake so other scripts can reach the active manager without a reference.
    /// </summary>
    public static GameManager Instance;
    public GameObject Explosion;
    ParticleSystem ps;
    /// <summary>
    /// True while a selection circle exists for firstYuerF, which stops SelectorHighlighter from
    /// creating a new circle every frame. ClearSelections resets it.
    /// </summary>
    public bool selected = false;
    public GameObject selectionGameObject;
    /// <summary>
    /// Set true after a board swap and false on each match. scoreForLevel stays on the multiple
    /// until the next match, so without this flag LevelController would level up again on every
    /// frame.
    /// </summary>
    bool scoreIncreaseCheck;
    public bool gameover = false;
    public GameObject YuerFParentPrefab;
    public GameObject YuerFParent;
    public List<Color> myColors = new List<Color>();
    public List<Sprite> Expressions = new List<Sprite>();
    /// <summary>
    /// How many pieces GenerateYuerFBoard creates, one per SpawnPoints entry, so SpawnPoints needs
    /// at least this many items. Mode 2 overwrites it with the number of pieces just destroyed.
    /// </summary>
    public int numberOfYuerFs = 9;
    GameObject OldYuerFBoard;
    /// <summary>
    /// The pieces of the current board. A match removes the two matched pieces and adds their two
    /// replacements, and a board swap empties the list before refilling it.
    /// </summary>
    public List<GameObject> allYuerFsOnScreen = new List<GameObject>();
    /// <summary>
    /// Counts seconds in mode 2. With ClearTimer 5, the swipe animation starts after 4 s, the clear
    /// happens after 5 s, and the counter then restarts from 0.
    /// </summary>
    float GameMode2Timer;
    public float ClearTimer;
    public List<GameObject> selectedYuerFs = new List<GameObject>();
    /// <summary>
    /// Turned off for one second, starting half a second after the swipe animation begins. That
    /// window covers the moment the clear fires, one second after the swipe starts.
    /// </summary>
    public bool CanSelect = true;
    public Color selectedColor;
    int howManyDeleted;
    public GameObject ClearBG;
    bool ClearBGCheck;
    /// <summary>
    /// The score multiplier, starting at 1. ClearCombo resets it to 1 on a wrong pair.
    /// </summary>
    public int comboNumber = 1;
    /// <summary>
    /// Matches made since the last combo reset. The combo step is derived from this value.
    /// </summary>
    public int howManyInCombo;
    public GameObject comboText;
    public GameObject WrongEffect;
    public GameObject ComboEffect;
    public GameObject LevelPassedEffect;
    public GameObject LostEffect;
    public bool gameStarted;
    public GameObject tutorialWindow;
    public GameObject warning;
    /// <summary>
    /// The warning sprite's colour as captured in Start, restored whenever the warning animation is
    /// stopped.
    /// </summary>
    Color warningColor;
    public GameObject BGMusic;
    public GameObject TM;
    public bool connectedToInternet;
    public Sprite nerd;
    public bool nerdEnabled;
    public Sprite cat;
    public bool catEnabled;
    public Sprite beanie;
    public Sprite monocle;
    public bool monocleEnabled;
    public GameObject tickEffect;
    public GameObject endTickEffect;

    private void Awake()
    {
        // Assigning Instance here, before any Start runs, lets other components' Start methods
        // already use it.
        Instance = this;
        Application.targetFrameRate = 60;
        if (SceneManager.GetActiveScene().name == "Main")
        {
            // The stored mode decides whether the anger slider is shown. Update only raises the
            // slider while AngrySlider.enabled is true, so this switch also turns the mechanic
            // off. A missing key reads as 0, which hides the slider.
            if (PlayerPrefs.GetInt("GameMode") == 1)
            {
                AngrySlider.enabled = true;
                SliderObject.SetActive(true);
            }
            else
            {
                AngrySlider.enabled = false;
                SliderObject.SetActive(false);
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        // Applies purchased options. The beanie replaces the first expression sprite, while the
        // other three items only set flags. The start-combo keys are checked from x2 up to x5, so
        // the highest one set wins. Each also presets howManyInCombo: x3Start gives 20, and with
        // howManyToGetCombo 10 the tenth further match makes 30 % 10 == 0 and comboNumber 4.
        if (SceneManager.GetActiveScene().name == "Main")
        {
            ShowFPSMethod();
            if (PlayerPrefs.GetInt("beanie") == 1)
            {
                Expressions[0] = beanie;
            }
            if (PlayerPrefs.GetInt("monocle") == 1)
            {
                monocleEnabled = true;
            }
            if (PlayerPrefs.GetInt("nerd") == 1)
            {
                nerdEnabled = true;
            }
            if (PlayerPrefs.GetInt("cat") == 1)
            {
                catEnabled = true;
            }
            if (PlayerPrefs.GetInt("x2Start") == 1)
            {
                comboNumber = 2;
                howManyInCombo = 10;
                ComboText.text = "x2";
            }
            if (PlayerPrefs.GetInt("x3Start") == 1)
            {
                comboNumber = 3;
                howManyInCombo = 20;
                ComboText.text = "x3";
            }
            if (PlayerPrefs.GetInt("x4Start") == 1)
            {
                comboNumber = 4;
                howManyInCombo = 30;
                ComboText.text = "x4";
            }
            if (PlayerPrefs.GetInt("x5Start") == 1)
            {
                comboNumber = 5;
                howManyInCombo = 40;
                ComboText.text = "x5";
            }
        }
        // Only mode 1 lays out a board here. Mode 2 refills through YuerFSpawner after each clear.
        if (GameMode == 1)
        {
            GenerateYuerFBoard();
        }

        if (SceneManager.GetActiveScene().name == "Main")
        {
            // The general tutorial appears on the first launch, and the angry-slider tutorial only
            // on a later one. Both freeze timeScale, and because WaitForSeconds counts scaled time
            // the countdown started below stalls until something restores the scale.
            if (PlayerPrefs.GetInt("firstGame") == 0)
            {
                if (tutorialWindow != null)
                {
                    tutorialWindow.SetActive(true);
                }
                PlayerPrefs.SetInt("firstGame", 1);
                Time.timeScale = 0f;
            }
            else
            {
                if (PlayerPrefs.GetInt("firstGameAngry") == 0)
                {
                    if (tutorialWindowAngry != null)
                    {
                        tutorialWindowAngry.SetActive(true);
                    }
                    PlayerPrefs.SetInt("firstGameAngry", 1);
                    Time.timeScale = 0f;
                }
            }
        }
        // When tickEffect is unassigned, the coroutine never yields, so gameStarted becomes true
        // at once.
        StartCoroutine(waitToStart());
        // Looked up by exact object name. If no such object exists this is null, and the pitch
        // ramping in Update is skipped.
        BGMusic = GameObject.Find("Music(Clone)");
        if(warning != null)
        {
            warningColor = warning.GetComponent<SpriteRenderer>().color;
        }
    }
    /// <summary>
    /// Replays the countdown animation together with another tick sequence. Neither step resets
    /// gameStarted.
    /// </summary>
    public void StartRoutine()
    {
        CountDown.GetComponent<Animation>().Play("Countdown");
        StartCoroutine(waitToStart());
    }

    /// <summary>
    /// For each spawn point, one random index picks both the colour and the expression sprite, so a
    /// colour always comes with the same face. Expressions must therefore be at least as long as
    /// myColors. Pieces are parented to the current YuerFParent, so the board's animations move
    /// them and destroying the board removes them.
    /// </summary>
    public void GenerateYuerFBoard()
    {

        if (SceneManager.GetActiveScene().name == "Main")
        {
            for (int i = 0; i < numberOfYuerFs; i++)
            {

                GameObject YuerFGenerate = Instantiate(YuerF, SpawnPoints[i].transform.position, Quaternion.identity);

                int holder2 = Random.Range(0, myColors.Count);
                YuerFGenerate.GetComponent<SpriteRenderer>().color = myColors[holder2];

                YuerFGenerate.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = Expressions[holder2];
                YuerFGenerate.GetComponent<YuerF>().expression = holder2;
                YuerFGenerate.transform.parent = YuerFParent.transform;
                allYuerFsOnScreen.Add(YuerFGenerate);
            }
        }
    }
    /// <summary>
    /// Worked case: scoreToWinLevel 10, scoreForLevel 10, scoreIncreaseCheck false. The level goes
    /// up by 1, time gains timeGained, and StartGameAgain sets the flag so the following frames
    /// skip this branch until the next match makes scoreForLevel 11.
    /// </summary>
    void LevelController()
    {
        if (GameMode == 1)
        {
            if (SceneManager.GetActiveScene().name == "Main")
            {
                if ((int)scoreForLevel % scoreToWinLevel == 0 && (int)scoreForLevel != 0 && !scoreIncreaseCheck)
                {
                    LevelPassedEffect.GetComponent<AudioSource>().Play();
                    level++;
                    time += timeGained;
                    StartGameAgain();
                }
            }
        }
    }

    /// <summary>
    /// Swaps in a fresh board. Selections are cleared first so no references to old pieces survive.
    /// The old board is remembered before YuerFParent is reassigned. WaitToDestroyOldBoard empties
    /// allYuerFsOnScreen synchronously, before its first yield, so it must start before
    /// GenerateYuerFBoard fills the list with the new pieces.
    /// </summary>
    public void StartGameAgain()
    {
        ClearSelections();
        YuerFParent.GetComponent<Animator>().Play("YuerFBoardExit");
        GameObject GeneratedYuerFBoard = Instantiate(YuerFParentPrefab, Vector3.zero, Quaternion.identity);
        GeneratedYuerFBoard.GetComponent<Animator>().Play("YuerFBoardEnter");
        OldYuerFBoard = YuerFParent;
        StartCoroutine(WaitToDestroyOldBoard());
        YuerFParent = GeneratedYuerFBoard;
        GenerateYuerFBoard();
        scoreIncreaseCheck = true;
        GetComponent<BackgroundGenerator>().GenerateBG();
    }

    /// <summary>
    /// The list is cleared immediately, and the old board is destroyed one second later, leaving
    /// time for its exit animation.
    /// </summary>
    IEnumerator WaitToDestroyOldBoard()
    {
        allYuerFsOnScreen.Clear();
        yield return new WaitForSeconds(1);
        Destroy(OldYuerFBoard);
    }

    /// <summary>
    /// The countdown only runs after gameStarted. The gameover flag makes the game-over UI and
    /// sound fire once, on the first frame time is below zero.
    /// </summary>
    void TimeController()
    {
        if (GameMode == 1)
        {
            if (SceneManager.GetActiveScene().name == "Main")
            {
                if (time < 0 && !gameover)
                {
                    GetComponent<UI_Manager>().Gameover();
                    gameover = true;
                    LostEffect.GetComponent<AudioSource>().Play();
                }
                else if (time > 0 && !gameover && gameStarted)
                {
                    time -= 1f * Time.deltaTime;
                }
            }
        }
    }

    /// <summary>
    /// Places one selection circle at the first picked piece. The selected flag blocks duplicates
    /// until ClearSelections destroys the circle.
    /// </summary>
    void SelectorHighlighter()
    {
        if (GameMode == 1)
        {
            if (firstYuerF != null)
            {
                if (!selected)
                {
                    selectionGameObject = Instantiate(SelectionCircle, firstYuerF.transform.position, Quaternion.identity);
                    selected = true;
                }
            }
        }
    }

    /// <summary>
    /// Three ticks one second apart, then the closing tick, so play starts about three seconds
    /// after the call.
    /// </summary>
    IEnumerator waitToStart()
    {
        if(tickEffect != null)
        {
        tickEffect.GetComponent<AudioSource>().Play();
        yield return new WaitForSeconds(1);
        tickEffect.GetComponent<AudioSource>().Play();
        yield return new WaitForSeconds(1);
        tickEffect.GetComponent<AudioSource>().Play();
        yield return new WaitForSeconds(1);
        endTickEffect.GetComponent<AudioSource>().Play();
        }
        gameStarted = true;
    }

    /// <summary>
    /// Plays the achievement cue and adds the reward to the stored "currency" total.
    /// </summary>
    public void PlayAchievement(int howManyYuCoinsEarned)
    {
        if (SceneManager.GetActiveScene().name == "Main")
        {
            Achievement.GetComponent<AudioSource>().Play();
            Achievement.GetComponent<Animation>().Play("AchievementAnimation");
            PlayerPrefs.SetInt("currency", PlayerPrefs.GetInt("currency") + howManyYuCoinsEarned);
        }
    }

    /// <summary>
    /// Runs every frame. Each achievement has its own PlayerPrefs flag, which is set before the
    /// reward is paid, so each one pays out once per device. Several thresholds crossed together
    /// all pay out in the same frame. matchedYuerFs is the lifetime match count that Update
    /// increments.
    /// </summary>
    void CheckAchievements()
    {
        if (SceneManager.GetActiveScene().name == "Main")
        {
            if (PlayerPrefs.GetInt("match500yuerfs") != 1)
            {
                if (PlayerPrefs.GetInt("matchedYuerFs") >= 500)
                {
                    PlayerPrefs.SetInt("match500yuerfs", 1);
                    PlayAchievement(200);
                }
            }
            if (PlayerPrefs.GetInt("match1000yuerfs") != 1)
            {
                if (PlayerPrefs.GetInt("matchedYuerFs") >= 1000)
                {
                    PlayerPrefs.SetInt("match1000yuerfs", 1);
                    PlayAchievement(400);
                }
            }
            if (PlayerPrefs.GetInt("match5000yuerfs") != 1)
            {
                if (PlayerPrefs.GetInt("matchedYuerFs") >= 5000)
                {
                    PlayerPrefs.SetInt("match5000yuerfs", 1);
                    PlayAchievement(600);
                }
            }
            if (PlayerPrefs.GetInt("match10000yuerfs") != 1)
            {
                if (PlayerPrefs.GetInt("matchedYuerFs") >= 10000)
                {
                    PlayerPrefs.SetInt("match10000yuerfs", 1);
                    PlayAchievement(1000);
                }
            }
            if (PlayerPrefs.GetInt("level10reached") != 1)
            {
                if (level >= 10)
                {
                    PlayerPrefs.SetInt("level10reached", 1);
                    PlayAchievement(200);
                }
            }
            if (PlayerPrefs.GetInt("level25reached") != 1)
            {
                if (level >= 25)
                {
                    PlayerPrefs.SetInt("level25reached", 1);
                    PlayAchievement(200);
                }
            }
            if (PlayerPrefs.GetInt("level40reached") != 1)
            {
                if (level >= 40)
                {
                    PlayerPrefs.SetInt("level40reached", 1);
                    PlayAchievement(200);
                }
            }
            if (PlayerPrefs.GetInt("combo5reached") != 1)
            {
                if (comboNumber >= 5)
                {
                    PlayerPrefs.SetInt("combo5reached", 1);
                    PlayAchievement(50);
                }
            }
            if (PlayerPrefs.GetInt("combo15reached") != 1)
            {
                if (comboNumber >= 15)
                {
                    PlayerPrefs.SetInt("combo15reached", 1);
                    PlayAchievement(100);
                }
            }
            if (PlayerPrefs.GetInt("combo20reached") != 1)
            {
                if (comboNumber >= 20)
                {
                    PlayerPrefs.SetInt("combo20reached", 1);
                    PlayAchievement(400);
                }
            }
        }
    }

    void ShowFPSMethod()
    {
        StartCoroutine(showFPS());
    }
    /// <summary>
    /// Every half second, shows the frame rate of the current frame: a deltaTime of 0.0167 shows
    /// 60. It then restarts itself through ShowFPSMethod, so it loops for the object's lifetime.
    /// </summary>
    IEnumerator showFPS()
    {
        yield return new WaitForSeconds(0.5f);
        FPS.text = Mathf.Round(1.0f / Time.deltaTime).ToString();
        ShowFPSMethod();
    }

    // Update is called once per frame
    void Update()
    {
        if (SceneManager.GetActiveScene().name == "Main")
        {
            if (AngrySlider.enabled == true)
            {
                if (gameStarted)
                {
                    // The rise speed depends on the level band: at 0.35 per second, going from 0
                    // to 5 takes about 14.3 s. A level below 1 falls into the last branch and
                    // rises fastest.
                    if (level >= 1 && level < 10)
                    {
                        AngrySlider.value += 0.35f * Time.deltaTime;
                    }
                    else if (level >= 10 && level < 20)
                    {
                        AngrySlider.value += 0.55f * Time.deltaTime;
                    }
                    else
                    {
                        AngrySlider.value += 0.80f * Time.deltaTime;
                    }
                    AngryValue = AngrySlider.value;
                    // Color.Lerp clamps t, so the handle reaches endSliderColor at 5 and stays
                    // there. At 2.5 it is halfway between the two colours.
                    handle.GetComponent<Image>().color = Color.Lerp(startSliderColor, endSliderColor, AngryValue / 5f);

                    // Bands use strict comparisons, so a value of exactly 1, 2, 3 or 4 matches no
                    // band and keeps the previous face.
                    if (AngryValue < 1f)
                    {
                        AngrySliderFace.sprite = AngrySliderExpressions[0];
                        AngrySliderFace.GetComponent<RectTransform>().localScale = new Vector3(0.11871f, 0.1152507f, 0.11871f);
                    }
                    if (AngryValue > 1f && AngryValue < 2f)
                    {
                        AngrySliderFace.sprite = AngrySliderExpressions[1];
                        AngrySliderFace.GetComponent<RectTransform>().localScale = new Vector3(0.11871f, 0.09652248f, 0.11871f);
                    }
                    if (AngryValue > 2f && AngryValue < 3f)
                    {
                        AngrySliderFace.sprite = AngrySliderExpressions[2];
                        AngrySliderFace.GetComponent<RectTransform>().localScale = new Vector3(0.11871f, 0.08460799f, 0.11871f);
                    }
                    if (AngryValue > 3f && AngryValue < 4f)
                    {
                        AngrySliderFace.sprite = AngrySliderExpressions[3];
                        AngrySliderFace.GetComponent<RectTransform>().localScale = new Vector3(0.11871f, 0.1002507f, 0.11871f);
                    }
                    if (AngryValue > 4f && AngryValue < 5f)
                    {
                        AngrySliderFace.sprite = AngrySliderExpressions[4];
                        AngrySliderFace.GetComponent<RectTransform>().localScale = new Vector3(0.11871f, 0.1152507f, 0.11871f);
                    }
                }
            }
        }

        if (SceneManager.GetActiveScene().name == "Main")
        {
            // The big combo effect is moved into view at x10 or higher and parked at another
            // position below that.
            if (comboNumber >= 10)
            {
                bigComboEffect.transform.position = new Vector3(0, 0, -5);
            }
            else
            {
                bigComboEffect.transform.position = new Vector3(0, 9000, -5);
            }
        }
        if (SceneManager.GetActiveScene().name == "Main")
        {
            CheckAchievements();
        }

        // With no finger down, pending selections are dropped every frame unless the
        // "selectingMode" preference is nonzero. A full pair dropped this way counts as a wrong
        // pair in ClearSelections.
        if (Input.touchCount == 0)
        {
            if (PlayerPrefs.GetInt("selectingMode") == 0)
            {
                ClearSelections();
            }
        }

        // Below 5 seconds the warning animation plays and the music pitch rises 0.3 per second up
        // to 1.3, so 1.0 reaches 1.3 in one second. Otherwise the warning stops, its colour is
        // restored, and the pitch eases back to 1.
        if (time < 5)
        {
            if(warning != null)
            {
                warning.GetComponent<Animation>().Play("Warning");
            }
            if (BGMusic != null)
            {
                if (BGMusic.GetComponent<AudioSource>().pitch < 1.3f)
                {
                    BGMusic.GetComponent<AudioSource>().pitch += 0.3f * Time.deltaTime;
                }
                else if (BGMusic.GetComponent<AudioSource>().pitch > 1.3f)
                {
                    BGMusic.GetComponent<AudioSource>().pitch = 1.3f;
                }
            }
        }
        else
        {
            if(warning != null)
            {
                warning.GetComponent<Animation>().Stop();
                warning.GetComponent<SpriteRenderer>().color = warningColor;
            }
            if (BGMusic != null)
            {
                if (BGMusic.GetComponent<AudioSource>().pitch > 1f)
                {
                    BGMusic.GetComponent<AudioSource>().pitch -= 0.3f * Time.deltaTime;
                }
                else if (BGMusic.GetComponent<AudioSource>().pitch < 1f)
                {
                    BGMusic.GetComponent<AudioSource>().pitch = 1f;
                }
            }
        }

        // Level and time are updated before the pair is resolved, so a match made this frame is
        // counted by LevelController on the next frame.
        LevelController();
        TimeController();
        SelectorHighlighter();

        if (GameMode == 1)
        {
            if (firstYuerF != null && secondYuerF != null)
            {
                // Picking the same piece twice simply cancels the selection, with no penalty.
                if (firstYuerF == secondYuerF)
                {
                    firstYuerF = null;
                    secondYuerF = null;
                    if (selectionGameObject != null)
                    {
                        Destroy(selectionGameObject);
                    }
                    selected = false;
                }
            }
            if (firstYuerF != null && secondYuerF != null)
            {
                if (firstYuerF != secondYuerF)
                {
                    if (firstYuerF == secondYuerF)
                    {
                        firstYuerF = null;
                        secondYuerF = null;
                        Destroy(selectionGameObject);
                        selected = false;
                    }
                    // A pair containing an angry piece is a mistake: the camera shakes, the combo
                    // resets and the wrong sound plays.
                    if (firstYuerF.GetComponent<YuerF>().angry || secondYuerF.GetComponent<YuerF>().angry)
                    {
                        firstYuerF = null;
                        secondYuerF = null;
                        Destroy(selectionGameObject);
                        selected = false;
                        CameraShake.Instance.Shake = true;
                        ClearCombo();
                        WrongEffect.GetComponent<AudioSource>().Play();
                    }
                    else
                    {
                        // Pieces match by exact equality of their SpriteRenderer colours, both
                        // copied from myColors.
                        if (firstYuerF.GetComponent<SpriteRenderer>().color == secondYuerF.GetComponent<SpriteRenderer>().color)
                        {
                            if (!firstYuerF.GetComponent<YuerF>().angry)
                            {
                                if (!secondYuerF.GetComponent<YuerF>().angry)
                                {
                                    TM.GetComponent<TouchManager>().ClearLines();
                                    howManyInCombo++;

                                    // Worked case with howManyToGetCombo 10: the tenth match in a
                                    // row gives 10 % 10 == 0 and comboNumber 10 / 10 + 1 = 2,
                                    // shown as "x2".
                                    if (howManyInCombo % howManyToGetCombo == 0)
                                    {
                                        comboText.SetActive(true);
                                        comboNumber = howManyInCombo / howManyToGetCombo;
                                        comboNumber++;
                                        comboText.GetComponent<Text>().text = "x" + comboNumber.ToString();
                                        ComboText.text = "x" + comboNumber.ToString();
                                        comboText.GetComponent<Animation>().Play("ComboAnimation");
                                        StartCoroutine(TurnOffComboText());
                                        ComboEffect.GetComponent<AudioSource>().Play();
                                    }
                                    // The positions are saved before destruction so the
                                    // replacements spawn in the same slots.
                                    Vector3 temp1 = firstYuerF.transform.position;
                                    Vector3 temp2 = secondYuerF.transform.position;
                                    allYuerFsOnScreen.Remove(firstYuerF);
                                    allYuerFsOnScreen.Remove(secondYuerF);
                                    // Once a combo is reached, sparks appear at the second piece
                                    // for 0.25 s and both drag particle emitters are switched off.
                                    if (howManyInCombo >= howManyToGetCombo)
                                    {
                                        if (howManyInCombo >= howManyToGetCombo)
                                        {
                                            ComboSparks.transform.position = secondYuerF.transform.position;
                                            StartCoroutine(TakeSparksAway());
                                        }
                                        ParticleSystem DragEffectOn = dragEffect.transform.GetChild(0).GetComponent<ParticleSystem>();
                                        var emission = DragEffectOn.emission;
                                        emission.enabled = false;
                                        ParticleSystem DragEffectEmit = dragEffect.GetComponent<ParticleSystem>();
                                        var em = DragEffectEmit.emission;
                                        em.enabled = false;
                                    }
                                    Instantiate(Explosion, firstYuerF.transform.position, Quaternion.identity);
                                    Destroy(firstYuerF);
                                    Instantiate(Explosion, secondYuerF.transform.position, Quaternion.identity);
                                    Destroy(secondYuerF);
                                    firstYuerF = null;
                                    secondYuerF = null;
                                    // Replacements get a random colour and a face at the same
                                    // index, like the initial board. They are added to
                                    // allYuerFsOnScreen and parented to the current board.
                                    GameObject Item = Instantiate(YuerF, temp1, Quaternion.identity);
                                    allYuerFsOnScreen.Add(Item);
                                    int holder = Random.Range(0, allYuerFsOnScreen.Count - 1);
                                    GameObject OldYuerF = allYuerFsOnScreen[holder];
                                    Color TempColor = OldYuerF.GetComponent<SpriteRenderer>().color;
                                    holder = Random.Range(0, myColors.Count);
                                    Item.GetComponent<SpriteRenderer>().color = myColors[holder];
                                    int holder2 = Random.Range(0, Expressions.Count);
                                    Item.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = Expressions[holder];
                                    Item.transform.parent = YuerFParent.transform;

                                    GameObject Item2 = Instantiate(YuerF, temp2, Quaternion.identity);
                                    allYuerFsOnScreen.Add(Item2);
                                    int holder3 = Random.Range(0, myColors.Count);
                                    Item2.GetComponent<SpriteRenderer>().color = myColors[holder3];
                                    int holder4 = Random.Range(0, Expressions.Count);
                                    Item2.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = Expressions[holder3];
                                    Item2.transform.parent = YuerFParent.transform;
                                    // Records the match: the lifetime counter goes up by 1, score
                                    // gains the multiplier, scoreForLevel gains 1, and the
                                    // level-up check is re-armed.
                                    PlayerPrefs.SetInt("matchedYuerFs", PlayerPrefs.GetInt("matchedYuerFs") + 1);
                                    score += comboNumber;
                                    scoreForLevel += 1;
                                    scoreIncreaseCheck = false;
                                    GetComponent<AudioSource>().Play();

                                }
                            }
                        }
                    }
                    // After a match or an angry pair both references are already null, so this
                    // call only removes the circle. A colour mismatch leaves both set, so it is
                    // penalised here as a wrong pair.
                    ClearSelections();
                }
            }
            else if (firstYuerF == secondYuerF)
            {
                ClearSelections();
            }
        }
        else if (GameMode == 2)
        {
            // Starts the swipe animation and the selection lockout one second before the clear.
            // The check flag keeps this from repeating each frame.
            GameMode2Timer += 1f * Time.deltaTime;
            if (GameMode2Timer > ClearTimer - 1 && !ClearBGCheck)
            {
                ClearBG.GetComponent<Animation>().Play("SwipeRight");
                StartCoroutine(canSelectTimer());
                ClearBGCheck = true;
            }
            if (GameMode2Timer > ClearTimer)
            {
                // Every collected piece is exploded and destroyed. The count is stored in
                // numberOfYuerFs, and the spawner is only called when at least one piece was
                // removed.
                howManyDeleted = selectedYuerFs.Count;
                numberOfYuerFs = howManyDeleted;

                for (int i = 0; i < selectedYuerFs.Count; i++)
                {
                    Instantiate(Explosion, selectedYuerFs[i].transform.position, Quaternion.identity);
                    Destroy(selectedYuerFs[i]);
                }
                selectedYuerFs.Clear();

                GameMode2Timer = 0f;
                if (numberOfYuerFs > 0)
                {
                    GetComponent<YuerFSpawner>().CallSpawner();
                }
                ClearBGCheck = false;
                GetComponent<BackgroundGenerator>().GenerateBG();
            }
        }
    }

    /// <summary>
    /// After a quarter second, moves ComboSparks to a fixed position away from the board.
    /// </summary>
    IEnumerator TakeSparksAway()
    {
        yield return new WaitForSeconds(0.25f);
        ComboSparks.transform.position = new Vector3(999999, 999999, 999999);
    }


    /// <summary>
    /// Hides the popup combo text one second after a combo step.
    /// </summary>
    IEnumerator TurnOffComboText()
    {
        yield return new WaitForSeconds(1);
        comboText.SetActive(false);
    }

    /// <summary>
    /// Unmarks each collected piece by hiding the first child of its first child, then empties the
    /// list without destroying any pieces.
    /// </summary>
    public void GameMode2ClearSelections()
    {
        if (selectedYuerFs.Count > 0)
        {
            for (int i = 0; i < selectedYuerFs.Count; i++)
            {
                selectedYuerFs[i].transform.GetChild(0).transform.GetChild(0).gameObject.SetActive(false);
            }
            selectedYuerFs.Clear();
        }
    }

    IEnumerator canSelectTimer()
    {
        yield return new WaitForSeconds(0.5f);
        CanSelect = false;
        yield return new WaitForSeconds(1f);
        CanSelect = true;
    }

    /// <summary>
    /// Drops the multiplier back to x1, zeroes the streak and removes the sparks.
    /// </summary>
    void ClearCombo()
    {
        comboNumber = 1;
        howManyInCombo = 0;
        ComboText.text = "x1";
        StartCoroutine(TakeSparksAway());
    }

    /// <summary>
    /// A full pair still present is treated as a failed match, with shake, combo reset and wrong
    /// sound. A lone first pick is dropped quietly. A lone secondYuerF is left as it is. The circle
    /// is removed and selected reset in every case.
    /// </summary>
    public void ClearSelections()
    {
        if (firstYuerF != null && secondYuerF != null)
        {
            firstYuerF = null;
            secondYuerF = null;
            CameraShake.Instance.Shake = true;
            ClearCombo();
            WrongEffect.GetComponent<AudioSource>().Play();
        }
        if (firstYuerF != null)
        {
            firstYuerF = null;
        }
        if (selectionGameObject != null)
        {
            Destroy(selectionGameObject);
        }
        selected = false;
    }
}
