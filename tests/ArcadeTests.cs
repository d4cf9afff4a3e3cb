/*
 * Plays arcade rounds with taps, swipes and stepped frames, and checks the board, scoring, combo,
 * level and angry-face rules against what the game shows. Each test starts a round through Arcade,
 * finds faces with Pair and acts on their screen pixels. Match and Angry drive long runs: Match
 * plays same-colour pairs until a count is reached, and Angry plays levels until enough faces are
 * angry. Random is seeded with 7 in the base constructor, so boards and colours repeat from run to
 * run.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ArcadeTests : GameTest
{
    // n same-colour matches, by tap or swipe as the round's mode says, a frame after each; a miss is retried.
    static void Match(int n)
    {
        // The 2000-iteration cap bounds the loop when no pair turns up; Match then returns short
        // of n without failing.
        for (int i = 0; n > 0 && i < 2000; i++)
        {
            var (a, b) = Pair(true);
            if (a == null) { Host.Frame(); continue; }
            // selectingMode 0 is swipe mode: Began on one face and Moved onto the other make the
            // match with no lift. Any other value taps both faces.
            if (PlayerPrefs.GetInt("selectingMode") == 0) { Swipe(TouchPhase.Began, a); Swipe(TouchPhase.Moved, b); }
            else { Tap(a); Tap(b); }
            Host.Frame();
            // A destroyed face converts to false through Unity's null check, which is how a made
            // match is counted; a live face means the pick failed, and 0.2 s pass before the next
            // try.
            if (a) Host.Wait(0.2f); else n--;
        }
    }

    static void Swipe(TouchPhase phase, GameObject face)
    {
        var p = Pixel(face);
        Host.Touch(phase, p.x, p.y);
    }

    // Passes levels (each a new board) until n faces are angry at once.
    static GameObject[] Angry(int n)
    {
        for (int i = 0; i < 3000; i++)
        {
            var angry = GM.allYuerFsOnScreen.Where(f => f && f.GetComponent<YuerF>().angry).ToArray();
            if (angry.Length >= n) return angry;
            // The first iteration and every 300th after it play ten matches, one level by A6; the
            // others only step a frame. Null comes back after 3000 iterations.
            if (i % 300 == 0) Match(10); else Host.Frame();
        }
        return null;
    }

    /// <summary>
    /// The expression sprite is on the face's first child, apart from the tinted SpriteRenderer on
    /// the face itself.
    /// </summary>
    static Sprite Look(GameObject face) => face.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite;

    /// <summary>
    /// Tests read 9000 as the big-combo banner parked away and 0 as shown.
    /// </summary>
    static float BigComboY => GameObject.Find("BigCombo").transform.position.y;

    [Fact]
    public void A1_RoundStartsWithBoardTicksAndBackground()
    {
        Arcade();
        Assert.Equal(9, GM.allYuerFsOnScreen.Count);
        for (int i = 0; i < 9; i++)
        {
            var f = GM.allYuerFsOnScreen[i];
            // A face's colour index c in myColors picks its expression, Expressions[c].
            int c = GM.myColors.IndexOf(f.GetComponent<SpriteRenderer>().color);
            Assert.Equal(GM.SpawnPoints[i].transform.position, f.transform.position);
            Assert.Equal(GM.Expressions[c], Look(f));
        }
        Assert.Equal(3, Plays("TickSound"));
        Assert.Equal(1, Plays("EndTickSound"));
        Assert.True(GM.gameStarted);
        Assert.True(Shown("BGMain(Clone)"));
        Assert.False(Shown("AngrySlider"));
    }

    [Fact]
    public void A1_BoughtBeanieAndX3Start()
    {
        Arcade(("beanie", 1), ("x3Start", 1));
        Assert.Equal("beanie", GM.Expressions[0].name);
        Assert.All(GM.allYuerFsOnScreen.Where(f => f.GetComponent<SpriteRenderer>().color == GM.myColors[0]), f => Assert.Equal("beanie", Look(f).name));
        Assert.Equal("x3", Text("Combo"));
        Match(1);
        // The combo starts at x3, and a match scores the multiplier, so one match gives 3.
        Assert.Equal("3", Text("Score"));
    }

    [Fact]
    public void A1_TutorialsFreezeTimeUntilStartGame()
    {
        Arcade(("firstGame", 0), ("firstGameAngry", 0));
        Assert.True(Shown("Tutorial"));
        Assert.False(Shown("AngryTutorial"));
        Assert.Equal(0, Time.timeScale);
        Tap(GM.allYuerFsOnScreen[0]);
        // While time is stopped, a tap selects nothing, the countdown stays at its first tick and
        // the clock stays at 30.
        Assert.Null(GM.firstYuerF);
        Assert.Equal(1, Plays("TickSound"));
        Assert.Equal("30", Text("Time"));
        Assert.True(Host.Press("StartGame"));
        Assert.False(Shown("Tutorial"));
        // Four seconds cover the three-second countdown plus one second of play, so the clock
        // reads 29.
        Host.Wait(4);
        Assert.True(GM.gameStarted);
        Assert.Equal("29", Text("Time"));
        // The round runs out; back to the menu and into the first angry game.
        Host.Wait(31);
        Assert.True(Host.Press("MainMenu"));
        // Angry can be pressed only once firstGame is 1 (see MenuTests.MenuDisplays), so the
        // finished tutorial round has saved it. The press sets GameMode 1.
        Assert.True(Host.Press("Angry"));
        Assert.True(Host.Press("Arcade"));
        Host.Frame();
        Assert.True(Shown("AngryTutorial"));
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void A2_TapMatch()
    {
        Arcade();
        var (a, b) = Pair(true);
        var pa = a.transform.position;
        var pb = b.transform.position;
        Tap(a);
        Assert.Equal(pa, GameObject.Find("SelectionCircle(Clone)").transform.position);
        Tap(b);
        Assert.False(a || b);
        Assert.Contains(GM.allYuerFsOnScreen, f => f && f.transform.position.Equals(pa));
        Assert.Contains(GM.allYuerFsOnScreen, f => f && f.transform.position.Equals(pb));
        Assert.Equal("1", Text("Score"));
        Assert.Equal(1, PlayerPrefs.GetInt("matchedYuerFs"));
        Assert.Equal(1, Plays("GameManager"));
        Assert.False(Shown("SelectionCircle(Clone)"));
    }

    [Fact]
    public void A2_ReplacementsTakeTheWholePalette()
    {
        Arcade();
        var seen = new List<Color>();
        for (int i = 0; i < 9; i++)
        {
            var before = GM.allYuerFsOnScreen.ToList();
            var (a, b) = Pair(true);
            Tap(a);
            Tap(b);
            seen.AddRange(GM.allYuerFsOnScreen.Except(before).Select(f => f.GetComponent<SpriteRenderer>().color));
        }
        // Over nine matches with seed 7, some replacement takes palette colour 4.
        Assert.Contains(GM.myColors[4], seen);
    }

    [Fact]
    public void A2_SameFaceTwiceClearsQuietly()
    {
        Arcade();
        var (a, b) = Pair(true);
        Tap(a);
        // A second tap on the picked face drops the pick with no wrong sound and no shake; the
        // camera stays at its rest size 5.
        Tap(a);
        Assert.Null(GM.firstYuerF);
        Assert.False(Shown("SelectionCircle(Clone)"));
        Assert.Equal(0, Plays("WrongSound"));
        Assert.Equal(5f, Camera.main.orthographicSize);
        Tap(b);
        Tap(a);
        Assert.Equal("1", Text("Score"));
    }

    [Fact]
    public void A3_SwipeMatchWithLine()
    {
        Arcade(("selectingMode", 0));
        var line = GameObject.Find("TouchManager").GetComponent<LineRenderer>();
        var (a, b) = Pair(true);
        var p = a.transform.position;
        Swipe(TouchPhase.Began, a);
        Assert.Equal(new Vector3(p.x, p.y, -5), line.GetPosition(0));
        Host.Touch(TouchPhase.Moved, 540, 200);
        var q = Camera.main.ScreenToWorldPoint(new Vector3(540, 200, 0));
        Assert.Equal(new Vector3(q.x, q.y, -5), line.GetPosition(1));
        Swipe(TouchPhase.Moved, b);
        Assert.False(a || b);
        Assert.Equal("1", Text("Score"));
        Assert.Equal(1, Plays("GameManager"));
    }

    [Fact]
    public void A3_LiftOnOtherColourIsWrongAndNoTouchClearsPick()
    {
        Arcade(("selectingMode", 0));
        var (a, c) = Pair(false);
        Swipe(TouchPhase.Began, a);
        Swipe(TouchPhase.Ended, c);
        Assert.Equal(1, Plays("WrongSound"));
        Host.Wait(0.3f);
        var (x, y) = Pair(true);
        Swipe(TouchPhase.Began, x);
        Assert.True(Shown("SelectionCircle(Clone)"));
        // A frame with no touch drops the pick, so the later Moved onto y has no first pick: no
        // match, and no wrong pick either.
        Host.Frame();
        Assert.False(Shown("SelectionCircle(Clone)"));
        Swipe(TouchPhase.Moved, y);
        Assert.True(x && y);
        Assert.Equal(0, GM.score);
        Assert.Equal(1, Plays("WrongSound"));
    }

    [Fact]
    public void A3_LiftOverEmptySpaceClearsPickAndComboGlow()
    {
        Arcade(("selectingMode", 0));
        Match(10);
        var a = GM.allYuerFsOnScreen.First(f => f != null);
        var glow = GameObject.Find("ComboGlow").transform;
        Swipe(TouchPhase.Began, a);
        Assert.Equal(a.transform.position.x, glow.position.x);
        Host.Touch(TouchPhase.Ended, 540, 100);
        Assert.True(GM.firstYuerF == null);
        Assert.False(Shown("SelectionCircle(Clone)"));
        // With no pick, the glow is parked at x 99999.
        Assert.Equal(99999f, glow.position.x);
    }

    [Fact]
    public void A4_WrongPickShakesAndResetsCombo()
    {
        Arcade(("x2Start", 1));
        var (a, c) = Pair(false);
        Tap(a);
        Tap(c);
        Host.Frame();
        // One frame after a wrong pick, the camera size dips from 5 to 4.8 (to three decimals) and
        // the x2 start combo falls to x1.
        Assert.Equal(4.8f, Camera.main.orthographicSize, 3);
        Assert.Equal("x1", Text("Combo"));
        Assert.Equal(1, Plays("WrongSound"));
        Assert.True(a && c);
        Host.Wait(0.3f);
        Assert.Equal(5f, Camera.main.orthographicSize);
    }

    [Fact]
    public void A4_TwoAngryFacesAreAWrongPick()
    {
        Arcade();
        // GameMode is unset here, and faces still turn angry as levels pass. Pair skips angry
        // faces, so these are tapped directly.
        var angry = Angry(2);
        float score = GM.score;
        int wrong = Plays("WrongSound");
        Tap(angry[0]);
        Tap(angry[1]);
        Assert.Equal(wrong + 1, Plays("WrongSound"));
        Assert.Equal(score, GM.score);
    }

    [Fact]
    public void A5_TenMatchesInARowRaiseCombo()
    {
        Arcade();
        Match(10);
        Assert.Equal("x2", Text("Combo"));
        Assert.Equal("x2", Text("ComboPopup"));
        Assert.Equal(1, Plays("ComboSound"));
        float score = GM.score;
        Match(1);
        Assert.Equal(score + 2, GM.score);
    }

    [Fact]
    public void A5_BigComboFromX10()
    {
        Arcade(("x5Start", 1));
        // From x5, one step every ten matches gives x9 after 49 matches, so the banner is still
        // parked. The 50th match makes x10.
        Match(49);
        Assert.Equal(9000, BigComboY);
        Match(1);
        Assert.Equal("x10", Text("Combo"));
        Assert.Equal(0, BigComboY);
        var (a, c) = Pair(false);
        Tap(a);
        Tap(c);
        Host.Frame();
        Assert.Equal(9000, BigComboY);
    }

    [Fact]
    public void A6_TenMatchesPassALevel()
    {
        Arcade();
        var old = GM.YuerFParent;
        var bg = GameObject.Find("BGMain(Clone)");
        Match(9);
        float time = GM.time;
        Match(1);
        Assert.Equal("2", Text("Level"));
        // Passing a level adds 10 s to the clock. The lower bound leaves 0.1 s for the clock
        // running down meanwhile.
        Assert.InRange(GM.time, time + 9.9f, time + 10);
        Assert.Equal(1, Plays("LevelSound"));
        var board = GameObject.Find("YuerFBoard(Clone)").transform;
        Assert.Equal(9, board.childCount);
        Assert.All(GM.allYuerFsOnScreen, f => Assert.Equal(board, f.transform.parent));
        Assert.False(bg);
        Assert.True(Shown("BGMain(Clone)"));
        // The old board outlives the level change and is destroyed within a second.
        Assert.True(old);
        Host.Wait(1);
        Assert.False(old);
    }

    [Fact]
    public void A8_AngrySliderRises()
    {
        Arcade(("GameMode", 1));
        var face = GameObject.Find("SliderFace").GetComponent<UnityEngine.UI.Image>();
        var handle = GameObject.Find("Handle").GetComponent<UnityEngine.UI.Image>();
        Host.Wait(1);
        float v = GM.AngrySlider.value;
        Assert.InRange(v, 0.37f, 0.39f);
        Assert.Equal("mood0", face.sprite.name);
        // The handle's green falls as the slider rises: green = 1 - value / 5, so 0.38 gives
        // 0.924.
        Assert.Equal(1 - v / 5, handle.color.g, 4);
        Host.Wait(2);
        Assert.Equal("mood1", face.sprite.name);
    }

    [Fact]
    public void A8_AngryRulesBySliderAndLevel()
    {
        Arcade(("GameMode", 1), ("selectingMode", 0));
        // Ninety matches pass nine levels, from level 1 to level 10.
        Match(90);
        Assert.Equal(10, GM.level);
        float v = GM.AngrySlider.value;
        Host.Wait(1);
        Assert.InRange(GM.AngrySlider.value - v, 0.54f, 0.56f);
        // Past 4 a new board's face turns angry within a second, if at all, and stays so over 3 s.
        Host.Wait(4);
        // For each of three fresh boards: note the angry faces after 1 s, then check that the same
        // faces, in the same order, are angry 2.5 s later.
        int mad = 0;
        for (int i = 0; i < 3; i++)
        {
            Match(10);
            var fresh = GM.allYuerFsOnScreen.ToArray();
            Host.Wait(1);
            var early = fresh.Where(f => f.GetComponent<YuerF>().angry).ToArray();
            Host.Wait(2.5f);
            Assert.Equal(early, fresh.Where(f => f.GetComponent<YuerF>().angry));
            mad += early.Length;
        }
        Assert.True(mad > 0);
        // An angry face is not taken as the swipe's second pick; lifting on it is a wrong pick.
        var angry = Angry(2);
        int wrong = Plays("WrongSound");
        Swipe(TouchPhase.Began, angry[0]);
        Swipe(TouchPhase.Moved, angry[1]);
        Assert.Equal(wrong, Plays("WrongSound"));
        Swipe(TouchPhase.Ended, angry[1]);
        Assert.Equal(wrong + 1, Plays("WrongSound"));
    }
}
