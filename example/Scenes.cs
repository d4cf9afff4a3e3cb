/*
 * The engine's part of loading the game's four scenes: each is built in code with the objects,
 * components and field values that the scripts read. Art is blank placeholder sprites.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Board copies these five colours into each game scene's GameManager.myColors every time such
    /// a scene loads.
    /// </summary>
    static readonly List<Color> palette = new List<Color>
    {
        new Color(1f, 0.3f, 0.3f), new Color(0.3f, 0.8f, 0.3f), new Color(0.3f, 0.5f, 1f), new Color(1f, 0.85f, 0.2f), new Color(0.7f, 0.4f, 0.9f)
    };

    /// <summary>
    /// Register only stores builders. Each builder runs again on every load of its scene, so each
    /// load makes new objects. The leaderboard URL is captured for the two scenes that contain a
    /// Highscores component.
    /// </summary>
    public static void Register(string leaderboardURL)
    {
        Host.AddScene("Preloader", Preloader);
        Host.AddScene("MainMenu", () => MainMenu(leaderboardURL));
        Host.AddScene("Main", () => MainScene(leaderboardURL));
        Host.AddScene("ChillMode", ChillMode);
    }

    static void Preloader()
    {
        // IAP is made as a prefab: a template outside the scene that Host never updates or finds.
        // The Preloader script receives it as IAP, and any clone of it carries both components.
        var iap = Host.Prefab("IAP");
        iap.AddComponent<IAPManager>();
        iap.AddComponent<DontDestroyOnLoad>();
        new GameObject("Preloader").AddComponent<Preloader>().IAP = iap;
    }

    static void MainMenu(string leaderboardURL)
    {
        // Every UI position below is in screen pixels, because UI sets each object's absolute
        // position after parenting it.
        var canvas = UI("Canvas", null, 540, 960).transform;
        var menu = new GameObject("Menu");
        var manager = menu.AddComponent<MainMenuManager>();
        var buttons = menu.AddComponent<MainMenuButtons>();
        menu.AddComponent<AudioListener>();
        menu.AddComponent<AudioScript>();
        // Highscores.Awake makes this component the static Instance, and every request it sends is
        // built from webURL.
        menu.AddComponent<Highscores>().webURL = leaderboardURL;
        var music = Host.Prefab("Music");
        music.AddComponent<AudioSource>();
        music.AddComponent<DontDestroyOnLoad>();
        // The Music template carries an AudioSource and a DontDestroyOnLoad, and InstantiateMusic
        // receives it as Music.
        menu.AddComponent<InstantiateMusic>().Music = music;

        manager.mainCurrencyLabel = Label("Coins", canvas, 900, 1850);
        manager.playerNameField = UI("PlayerNameField", canvas, 300, 1850).AddComponent<InputField>();
        // EnterName has no Close button. When a name is taken, Highscores.CheckName hides it and
        // shows ReEnterName; otherwise it calls CloseEnterName.
        manager.EnterName = Card("EnterName", canvas, false);
        // NameOK and ReNameOK both call SetPlayerName, so a retry takes the same path as the first
        // try.
        Button("NameOK", manager.EnterName.transform, 540, 900, manager.SetPlayerName);
        manager.ReEnterName = Card("ReEnterName", canvas, false);
        Label("NameTaken", manager.ReEnterName.transform, 540, 1100, "That name is taken, pick another");
        manager.playerReEnterNameField = UI("ReEnterNameField", manager.ReEnterName.transform, 540, 1000).AddComponent<InputField>();
        Button("ReNameOK", manager.ReEnterName.transform, 540, 900, manager.SetPlayerName);

        // The shop: a button for each item, disabled or hidden once bought.
        var items = new (string name, Action open, bool delete)[]
        {
            ("beanie", manager.OpenBuyCard_Beanie, false), ("monocle", manager.OpenBuyCard_Monocle, false),
            ("nerd", manager.OpenBuyCard_Nerd, false), ("cat", manager.OpenBuyCard_Cat, false),
            ("x2Start", manager.OpenBuyCard_x2, true), ("x3Start", manager.OpenBuyCard_x3, true),
            ("x4Start", manager.OpenBuyCard_x4, true), ("x5Start", manager.OpenBuyCard_x5, true)
        };
        for (int i = 0; i < items.Length; i++)
        {
            // The buttons sit four to a row, 270 px apart from x=135, with rows 150 px apart going
            // down from y=700. For example, item 5 (x3Start) is at (135+270, 700-150) = (405,
            // 550). BoughtMe receives the item's name and its delete flag.
            var bought = Button(items[i].name, canvas, 135 + 270 * (i % 4), 700 - 150 * (i / 4), items[i].open).gameObject.AddComponent<BoughtMe>();
            bought.myName = items[i].name;
            bought.deleteButton = items[i].delete;
        }
        manager.beanie = Blank("beanie");
        manager.monocle = Blank("monocle");
        manager.nerd = Blank("nerd");
        manager.cat = Blank("cat");
        manager.x2Sprite = Blank("x2");
        manager.x3Sprite = Blank("x3");
        manager.x4Sprite = Blank("x4");
        manager.x5Sprite = Blank("x5");
        // Prices for the eight shop items, in the same order as the buttons above.
        manager.beanieCost = 300;
        manager.monocleCost = 500;
        manager.nerdCost = 500;
        manager.catCost = 800;
        manager.x2StartCost = 1000;
        manager.x3StartCost = 2000;
        manager.x4StartCost = 3000;
        manager.x5StartCost = 4000;
        // The buy card is closable. Its title, cost, image and coin labels start empty and are
        // handed to the manager.
        manager.regularBuyCard = Card("BuyCard", canvas);
        var card = manager.regularBuyCard.transform;
        manager.regularBuyCardTitle = Label("BuyCardTitle", card, 540, 1300);
        manager.regularBuyCardCost = Label("BuyCardCost", card, 540, 1200);
        manager.regularBuyCardImage = UI("BuyCardImage", card, 540, 1050).AddComponent<Image>();
        manager.yourCurrency = Label("YourCoins", card, 540, 900);
        Button("Buy", card, 540, 750, manager.BuyItem);
        manager.AreYouSureCard = Card("AreYouSure", canvas);
        Button("Yes", manager.AreYouSureCard.transform, 540, 900, manager.CompletePurchase);
        manager.NotEnoughCard = Card("NotEnough", canvas);
        manager.PurchasedCard = Card("Purchased", canvas);
        manager.ThankYouCard = Card("ThankYou", canvas);
        manager.AwardedCoinsCard = Card("AwardedCoins", canvas);
        manager.YuCoinBuyCard = Card("BuyCoins", canvas);
        // GetCoins needs no script: its only listener shows the buy-coins card.
        Opener("GetCoins", canvas, 900, 1750, manager.YuCoinBuyCard);
        Button("Buy1000", manager.YuCoinBuyCard.transform, 540, 1100, manager.Buy1000);
        Button("Buy2500", manager.YuCoinBuyCard.transform, 540, 950, manager.Buy2500);
        Button("Buy6000", manager.YuCoinBuyCard.transform, 540, 800, manager.Buy6000);
        Button("FreeCoins", canvas, 900, 1650, manager.ShowRewardedAd);
        // RemoveAds uses the same BoughtMe setup as the shop items, keyed on "boughtAds" and with
        // deleteButton set, like the x-start items.
        var removeAds = Button("RemoveAds", canvas, 180, 1650, buttons.BuyNoAds).gameObject.AddComponent<BoughtMe>();
        removeAds.myName = "boughtAds";
        removeAds.deleteButton = true;
        Button("Restore", canvas, 180, 1550, buttons.RestorePurchase);

        Button("Arcade", canvas, 540, 1300, buttons.SelectArcade);
        Button("Chill", canvas, 540, 1150, buttons.SelectChillMode);
        Button("Regular", canvas, 300, 1000, buttons.SetMode_Regular);
        Button("Angry", canvas, 780, 1000, buttons.SetMode_Angry).gameObject.AddComponent<disableMe>().NeedWhat = "firstGame";
        // Mute and Unmute share one spot and one handler. Swap then adds a second listener to
        // each, after MuteFunction, that hides the pressed button and shows the other one.
        buttons.MuteButton = Button("Mute", canvas, 100, 100, buttons.MuteFunction).gameObject;
        buttons.UnmuteButton = Button("Unmute", canvas, 100, 100, buttons.MuteFunction).gameObject;
        Swap(buttons.MuteButton, buttons.UnmuteButton);
        // Swiping and Tapping form the same kind of pair, and both call SwitchSelectingMode.
        buttons.swipingButton = Button("Swiping", canvas, 300, 100, buttons.SwitchSelectingMode).gameObject;
        buttons.tappingButton = Button("Tapping", canvas, 300, 100, buttons.SwitchSelectingMode).gameObject;
        Swap(buttons.swipingButton, buttons.tappingButton);
        buttons.UpdateBoard = Card("UpdateBoard", canvas);
        Label("UpdateNews", buttons.UpdateBoard.transform, 540, 1100, "New: angry mode and the shop");

        // Achievement rows: child 0 holds the title and, as child 1, the badge image.
        var achievements = new[] { "match500yuerfs", "level10reached", "combo5reached" };
        for (int i = 0; i < achievements.Length; i++)
        {
            // Rows are 100 px apart going down from y=500, so the third row is at y=300. The row,
            // its inner child, the title and the badge all share that y, because UI sets absolute
            // positions.
            var row = UI("Achievement_" + achievements[i], canvas, 540, 500 - 100 * i);
            var achievement = row.AddComponent<Achievement>();
            achievement.whichAchievement = achievements[i];
            // The row holds "unlocked" as its unlockedImage, while its badge starts out showing
            // "locked".
            achievement.unlockedImage = Blank("unlocked");
            var inner = UI("Row", row.transform, 540, 500 - 100 * i).transform;
            Label("Title", inner, 400, 500 - 100 * i, achievements[i]);
            UI("Badge", inner, 800, 500 - 100 * i).AddComponent<Image>().sprite = Blank("locked");
        }
        Label("Stats", canvas, 540, 200).gameObject.AddComponent<Stats>().matchedYuerfs = true;

        // Score rows, the last two below the screen until the list moves up.
        var scores = UI("ScoreRows", canvas, 540, 100).AddComponent<ScoreviewObjectOptimizer>();
        for (int i = 0; i < 4; i++)
        {
            // Rows are 120 px apart from y=100, so they sit at 100, -20, -140 and -260. Each is
            // widened to 800 by 100 and added to allScores from top to bottom.
            var row = Label("ScoreRow" + (i + 1), scores.transform, 540, 100 - 120 * i, "#" + (i + 1));
            row.GetComponent<RectTransform>().sizeDelta = new Vector2(800, 100);
            scores.allScores.Add(row.gameObject);
        }
        // This is a world-space sprite. The menu has no camera, so show prints no position for it.
        Shape("SpinningShape", 0, 4).AddComponent<RandomRotation>();
        var spinner = UI("SpinningIcon", canvas, 540, 1500);
        // SimpleRotationForUI is handed its object's own RectTransform.
        spinner.AddComponent<SimpleRotationForUI>().rectTransform = spinner.GetComponent<RectTransform>();
    }

    static void MainScene(string leaderboardURL)
    {
        // This scene has two coordinate systems: a UI canvas in pixels, and a camera at the origin
        // that shows the board in world units.
        var canvas = UI("Canvas", null, 540, 960).transform;
        var camera = Camera();
        var touch = new GameObject("TouchManager");
        // TouchManager lives on its own object, which GameManager knows as TM, and the
        // LineRenderer sits on that same object.
        var touchManager = touch.AddComponent<TouchManager>();
        touch.AddComponent<LineRenderer>();
        var game = new GameObject("GameManager");
        var gm = game.AddComponent<GameManager>();
        var ui = game.AddComponent<UI_Manager>();
        var bm = game.AddComponent<ButtonManager>();
        game.AddComponent<AdManager>();
        game.AddComponent<Highscores>().webURL = leaderboardURL;
        game.AddComponent<AudioSource>();
        // Board fills in the GameManager's prefabs, spawn points and colours before the touch
        // manager and the game settings are set.
        Board(gm, game);
        touchManager.GM = gm;
        touchManager.myCam = camera;
        // Effects are parked at y=9000, far outside the camera's view, which spans y from -5 to 5.
        touchManager.ComboEffect = Shape("ComboGlow", 0, 9000);
        gm.TM = touch;

        // GameMode 1 here is set against 2 in ChillMode. The values below are the starting
        // settings for level 1.
        gm.GameMode = 1;
        gm.level = 1;
        gm.time = 30;
        gm.scoreToWinLevel = 10;
        gm.timeGained = 10;
        gm.howManyToGetCombo = 10;
        gm.angryColor = new Color(0.5f, 0f, 0f);
        gm.angrySprite = Blank("angry");
        gm.nerd = Blank("nerd");
        gm.cat = Blank("cat");
        gm.beanie = Blank("beanie");
        gm.monocle = Blank("monocle");
        // SelectionCircle is a template with a SpriteRenderer, like the face prefab.
        gm.SelectionCircle = Host.Prefab("SelectionCircle");
        gm.SelectionCircle.AddComponent<SpriteRenderer>();
        gm.YuerFParent = new GameObject("YuerFParent");
        gm.YuerFParent.AddComponent<Animator>();
        gm.bigComboEffect = Shape("BigCombo", 0, 9000);
        gm.ComboSparks = Shape("ComboSparks", 0, 9000);
        gm.dragEffect = Shape("DragEffect", 0, 9000);
        gm.dragEffect.AddComponent<ParticleSystem>();
        // Trail becomes the drag effect's only child, which the next line reaches as GetChild(0),
        // and both objects carry a ParticleSystem. TouchManager and GameManager share this one
        // drag effect.
        Shape("Trail", 0, 9000).transform.parent = gm.dragEffect.transform;
        gm.dragEffect.transform.GetChild(0).gameObject.AddComponent<ParticleSystem>();
        touchManager.dragEffect = gm.dragEffect;
        // The warning sits at y=-4, inside the camera's view near its bottom edge.
        gm.warning = Shape("Warning", 0, -4);
        gm.warning.AddComponent<Animation>();
        // The achievement popup and each sound effect are Sound objects with their own
        // AudioSource; the popup also has an Animation.
        gm.Achievement = Sound("AchievementPopup");
        gm.Achievement.AddComponent<Animation>();
        gm.CountDown = UI("CountDown", canvas, 540, 960);
        gm.CountDown.AddComponent<Animation>();
        gm.WrongEffect = Sound("WrongSound");
        gm.ComboEffect = Sound("ComboSound");
        gm.LevelPassedEffect = Sound("LevelSound");
        gm.LostEffect = Sound("LostSound");
        gm.tickEffect = Sound("TickSound");
        gm.endTickEffect = Sound("EndTickSound");

        // HUD
        gm.FPS = Label("FPS", canvas, 100, 1880);
        // The HUD combo counter starts at "x1", while the separate ComboPopup object starts
        // hidden.
        gm.ComboText = Label("Combo", canvas, 900, 1880, "x1");
        gm.comboText = Label("ComboPopup", canvas, 540, 1300).gameObject;
        gm.comboText.AddComponent<Animation>();
        gm.comboText.SetActive(false);
        ui.Level = Label("Level", canvas, 300, 1780);
        ui.Score = Label("Score", canvas, 540, 1780);
        ui.Time = Label("Time", canvas, 780, 1780);
        // Pause and Resume are separate buttons, stacked at the right edge.
        Button("Pause", canvas, 1000, 1780, bm.StopTime);
        Button("Resume", canvas, 1000, 1680, bm.PlayTime);
        gm.SliderObject = UI("AngrySlider", canvas, 540, 1650);
        gm.AngrySlider = gm.SliderObject.AddComponent<Slider>();
        // maxValue is 5, and the loop below adds five mood sprites for the slider's face.
        gm.AngrySlider.maxValue = 5;
        gm.handle = UI("Handle", gm.SliderObject.transform, 540, 1650);
        gm.handle.AddComponent<Image>();
        gm.AngrySliderFace = UI("SliderFace", gm.handle.transform, 540, 1650).AddComponent<Image>();
        for (int i = 0; i < 5; i++) gm.AngrySliderExpressions.Add(Blank("mood" + i));
        gm.startSliderColor = new Color(1f, 1f, 1f);
        gm.endSliderColor = new Color(1f, 0f, 0f);

        // The two tutorials have no Close button; StartGame is their only way out.
        gm.tutorialWindow = Card("Tutorial", canvas, false);
        gm.tutorialWindowAngry = Card("AngryTutorial", canvas, false);
        foreach (var tutorial in new[] { gm.tutorialWindow, gm.tutorialWindowAngry })
            Button("StartGame", tutorial.transform, 540, 700, bm.StartGame).onClick.AddListener(() => tutorial.SetActive(false));

        // EndBoard has no Close button; its Restart, MainMenu and Continue buttons lead out of it.
        ui.EndBoard = Card("EndBoard", canvas, false);
        ui.EndBoard.AddComponent<Animator>();
        var end = ui.EndBoard.transform;
        ui.endLevel = Label("EndLevel", end, 540, 1300);
        ui.endScore = Label("EndScore", end, 540, 1200);
        ui.endHighscore = Label("EndBest", end, 540, 1100);
        Button("Restart", end, 300, 800, bm.RestartGame);
        Button("MainMenu", end, 780, 800, bm.MainMenu);
        Button("Continue", end, 540, 950, bm.ContinuePressed);
        ui.areYouSureCard = Card("ContinueCard", canvas);
        ui.currency = Label("ContinueCoins", ui.areYouSureCard.transform, 540, 1100);
        Button("Yes", ui.areYouSureCard.transform, 540, 900, bm.ClickedYes);
        // This buy-coins card repeats the menu's, but its buttons call ButtonManager instead of
        // MainMenuManager.
        ui.BuyYuCoinCard = Card("BuyCoins", canvas);
        Button("Buy1000", ui.BuyYuCoinCard.transform, 540, 1100, bm.Buy1000);
        Button("Buy2500", ui.BuyYuCoinCard.transform, 540, 950, bm.Buy2500);
        Button("Buy6000", ui.BuyYuCoinCard.transform, 540, 800, bm.Buy6000);
        ui.ThankYouCard = Card("ThankYou", canvas);
    }

    static void ChillMode()
    {
        // ChillMode keeps no reference to its camera and has no TouchManager. It has a
        // YuerFSpawner instead.
        Camera();
        var game = new GameObject("GameManager");
        var gm = game.AddComponent<GameManager>();
        var spawner = game.AddComponent<YuerFSpawner>();
        var bm = game.AddComponent<ButtonManager>();
        Board(gm, game);
        gm.GameMode = 2;
        gm.time = 30;
        gm.ClearTimer = 5;
        gm.ClearBG = Shape("ClearBG", 0, 0);
        gm.ClearBG.AddComponent<Animation>();
        // These lines copy what Board has just set on gm, so they must come after the Board call.
        spawner.YuerF = gm.YuerF;
        spawner.YuerFParentPrefab = gm.YuerFParentPrefab;
        spawner.SpawnAmount = 3;
        // The scene's only UI is this MainMenu button, on a canvas made inline.
        Button("MainMenu", UI("Canvas", null, 540, 960).transform, 540, 100, bm.MainMenu);
    }

    // What both game scenes share: the face and board prefabs, spawn points, palette, explosion
    // and background.
    static void Board(GameManager gm, GameObject game)
    {
        // The face template is a chain: YuerF, then Expression, then a hidden Highlight, each with
        // a SpriteRenderer. Clicks hit its 1.2 by 1.2 BoxCollider2D, so a click within 0.6 units
        // of a face's centre in x and y lands on that face.
        var face = Host.Prefab("YuerF");
        face.AddComponent<SpriteRenderer>();
        face.AddComponent<YuerF>().angryChance = 4;
        face.AddComponent<Animation>();
        face.AddComponent<BoxCollider2D>().size = new Vector2(1.2f, 1.2f);
        var expression = new GameObject("Expression");
        expression.transform.parent = face.transform;
        expression.AddComponent<SpriteRenderer>();
        expression.AddComponent<BoxCollider>().size = new Vector3(1.2f, 1.2f, 1f);
        var highlight = new GameObject("Highlight");
        highlight.transform.parent = expression.transform;
        highlight.AddComponent<SpriteRenderer>();
        highlight.SetActive(false);
        gm.YuerF = face;
        gm.YuerFParentPrefab = Host.Prefab("YuerFBoard");
        gm.YuerFParentPrefab.AddComponent<Animator>();
        for (int i = 0; i < 9; i++)
            gm.SpawnPoints.Add(new GameObject("SpawnPoint" + i) { transform = { position = new Vector3(1.5f * (i % 3 - 1), 1.5f * (1 - i / 3), 0) } });
        // numberOfYuerFs matches the nine spawn points.
        gm.numberOfYuerFs = 9;
        gm.myColors.AddRange(palette);
        for (int i = 0; i < 5; i++) gm.Expressions.Add(Blank("expression" + i));
        gm.Explosion = Host.Prefab("Explosion");
        gm.Explosion.AddComponent<ParticleSystem>();
        // Each copy of the explosion carries destroyItself with a DestroyTime of half a second.
        gm.Explosion.AddComponent<destroyItself>().DestroyTime = 0.5f;

        var background = game.AddComponent<BackgroundGenerator>();
        // Four shapes are placed within x -2.5 to 2.5 and y -4.5 to 4.5. BGShapes gets two shape
        // templates, and BGMain is the main background template.
        background.howManyShapes = 4;
        background.minMaxPositionX = new Vector2(-2.5f, 2.5f);
        background.minMaxPositionY = new Vector2(-4.5f, 4.5f);
        background.BGMain = Host.Prefab("BGMain");
        background.BGMain.AddComponent<SpriteRenderer>();
        for (int i = 0; i < 2; i++)
        {
            var shape = Host.Prefab("BGShape" + i);
            shape.AddComponent<SpriteRenderer>();
            background.BGShapes.Add(shape);
        }
    }

    static Camera Camera()
    {
        // At z=-10 the camera is in front of the board at z=0, since this camera looks along +z.
        var go = new GameObject("Main Camera") { transform = { position = new Vector3(0, 0, -10) } };
        var camera = go.AddComponent<Camera>();
        go.AddComponent<CameraShake>().shakeAmount = 0.2f;
        return camera;
    }

    /// <summary>
    /// Placeholder art: a sprite with only a name, which is what show prints for it.
    /// </summary>
    static Sprite Blank(string name) => new Sprite { name = name };

    static GameObject Shape(string name, float x, float y)
    {
        var go = new GameObject(name) { transform = { position = new Vector3(x, y, 0) } };
        go.AddComponent<SpriteRenderer>();
        return go;
    }

    static GameObject Sound(string name)
    {
        var go = new GameObject(name);
        go.AddComponent<AudioSource>();
        return go;
    }

    static GameObject UI(string name, Transform parent, float x, float y)
    {
        // Each UI object gets a RectTransform as its transform. The parent is set first and the
        // absolute position second, so a child is placed in screen pixels, not relative to its
        // parent.
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.parent = parent;
        go.transform.position = new Vector3(x, y, 0);
        ((RectTransform)go.transform).sizeDelta = new Vector2(240, 100);
        return go;
    }

    static Text Label(string name, Transform parent, float x, float y, string text = "")
    {
        var label = UI(name, parent, x, y).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Button Button(string name, Transform parent, float x, float y, Action onClick)
    {
        var button = UI(name, parent, x, y).AddComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }

    /// <summary>
    /// Opens a card with no script involved.
    /// </summary>
    static void Opener(string name, Transform parent, float x, float y, GameObject card) => Button(name, parent, x, y, () => card.SetActive(true));

    // A hidden card; one that no script closes gets a Close button that hides it, as a Unity
    // button's SetActive does.
    static GameObject Card(string name, Transform parent, bool closable = true)
    {
        var card = UI(name, parent, 540, 960);
        card.AddComponent<Image>();
        // The Close button is added while the card is still active, and the card is hidden last,
        // so it starts hidden together with its children.
        if (closable) Button("Close" + name, card.transform, 540, 600, () => card.SetActive(false));
        card.SetActive(false);
        return card;
    }

    // A pair of buttons of which a press shows the other.
    static void Swap(GameObject a, GameObject b)
    {
        // Each press hides the pressed button and shows its partner, so after the first press only
        // one of the pair is active.
        a.GetComponent<Button>().onClick.AddListener(() => { a.SetActive(false); b.SetActive(true); });
        b.GetComponent<Button>().onClick.AddListener(() => { b.SetActive(false); a.SetActive(true); });
    }
}
