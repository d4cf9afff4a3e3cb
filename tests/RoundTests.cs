/*
 * Tests that drive a game round through the inherited Host harness and check its outcomes. Each
 * test starts a round with Arcade or Boot and sets player prefs for it. It then advances simulated
 * time with Host.Wait or Host.Frame and presses named buttons. Results are read back from UI text,
 * PlayerPrefs, GM fields and the shared log. Tests that call Host.Reset run two rounds in one test
 * and rely on the log surviving the reset.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class RoundTests : GameTest
{
    /// <summary>
    /// Taps both objects returned by Pair(true). The tests rely on this counting as one match,
    /// because a round with one Match ends with EndScore 1.
    /// </summary>
    static void Match()
    {
        var (a, b) = Pair(true);
        Tap(a);
        Tap(b);
    }

    // Lets the round run out, then presses Continue and Yes on the end board.
    static void EndAndContinue()
    {
        Host.Wait(30);
        Assert.True(Host.Press("Continue"));
        Assert.True(Host.Press("Yes"));
    }

    /// <summary>
    /// GameObject.Find returns null for missing or inactive objects, so the named object must be
    /// active or GetComponent throws.
    /// </summary>
    static Animation Anim(string name) => GameObject.Find(name).GetComponent<Animation>();

    /// <summary>
    /// An unset "currency" pref reads as 0.
    /// </summary>
    static int Coins => PlayerPrefs.GetInt("currency");

    [Fact]
    public void TimeRunsDownWarnsAndEndsTheRound()
    {
        Arcade();
        var music = GameObject.Find("Music(Clone)").GetComponent<AudioSource>();
        Assert.Equal("30", Text("Time"));
        Host.Wait(1);
        Assert.Equal("29", Text("Time"));
        Assert.Null(Anim("Warning").playing);
        Assert.Equal(1f, music.pitch);

        // After 25.5 seconds in total the warning animation plays and the music is faster, but the
        // round is still running. The end board appears only by 30.5 seconds.
        Host.Wait(24.5f);
        Assert.Equal("Warning", Anim("Warning").playing);
        Assert.True(music.pitch > 1f);
        Assert.False(Shown("EndBoard"));

        Host.Wait(5);
        Assert.True(Shown("EndBoard"));
        // With no matches the round ends on level 1 with score 0, and the best is 0 because no
        // highscore pref was set.
        Assert.Equal("1", Text("EndLevel"));
        Assert.Equal("0", Text("EndScore"));
        Assert.Equal("0", Text("EndBest"));
        Assert.Equal(1, Plays("LostSound"));
    }

    [Fact]
    public async Task BestIsKeptPerModeAndANewBestGoesToTheLeaderboard()
    {
        int port = FreePort();
        // The server is stopped in finally, so its port is freed even when an assertion fails.
        var server = HighscoreServer.Start(port);
        var url = "http://localhost:" + port;
        try
        {
            // The regular best starts at 5 and the Angry best is unset, so a score of 1 beats only
            // the Angry best.
            Boot(url, ("firstGame", 1), ("firstGameAngry", 1), ("update2", 1), ("playerName", "tester"), ("selectingMode", 1), ("playerHighscore", 5));
            Assert.True(Host.Press("Arcade"));
            Host.Wait(3.1f);
            Match();
            Host.Wait(30);
            // A lower score leaves the regular best as it was.
            Assert.Equal("1", Text("EndScore"));
            Assert.Equal("5", Text("EndBest"));

            Assert.True(Host.Press("MainMenu"));
            Assert.True(Host.Press("Angry"));
            Assert.True(Host.Press("Arcade"));
            Host.Wait(3.1f);
            Match();
            Host.Wait(30);
            Assert.Equal("1", Text("EndBest"));
            // The Angry best is stored under its own key, and the regular best keeps its 5.
            Assert.Equal(1, PlayerPrefs.GetInt("playerHighscoreAngry"));
            Assert.Equal(5, PlayerPrefs.GetInt("playerHighscore"));

            // Runs up to 500 frames with a 10 ms sleep each, about five seconds, until the upload
            // is logged.
            for (int i = 0; i < 500 && !log.ToString().Contains("Upload successful"); i++)
            {
                Thread.Sleep(10);
                Host.Frame();
            }
            // Only the new Angry best of 1 was uploaded, so the list holds a single entry.
            Assert.Equal("tester|1", await new HttpClient().GetStringAsync(url + "/list"));
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void EveryThirdCountedGamePlaysAnAdUnlessAdsAreBought()
    {
        const string ad = "Ad played to its end: regularad";
        // The counter starts at 1 and the round end raises it to 2, which is not a third game, so
        // no ad plays.
        Arcade(("howManyTimesPlayed", 1));
        Host.Wait(30);
        Assert.Equal(2, PlayerPrefs.GetInt("howManyTimesPlayed"));
        Assert.DoesNotContain(ad, log.ToString());

        // Restart counts the round that ends once more: the third game plays the ad.
        Assert.True(Host.Press("Restart"));
        Assert.Equal(3, PlayerPrefs.GetInt("howManyTimesPlayed"));
        Assert.Contains(ad, log.ToString());
        Assert.False(GM.gameover);
        Assert.False(Shown("EndBoard"));

        Host.Reset();
        // With ads bought, the counter stays at 2 through the round end and the Restart.
        Arcade(("howManyTimesPlayed", 2), ("boughtAds", 1));
        Host.Wait(30);
        Assert.True(Host.Press("Restart"));
        Assert.Equal(2, PlayerPrefs.GetInt("howManyTimesPlayed"));
        // Splitting on the text gives n+1 parts for n occurrences, so 2 means only the ad line
        // from the first round is in the log.
        Assert.Equal(2, log.ToString().Split(ad).Length); // still the one ad
    }

    [Fact]
    public void PauseFreezesTheClockAndResumeRunsIt()
    {
        Arcade();
        Assert.True(Host.Press("Pause"));
        Assert.Equal(0f, Time.timeScale);
        var t = Text("Time");
        float time = GM.time;
        Host.Wait(3);
        Assert.Equal(t, Text("Time"));
        Assert.Equal(time, GM.time);

        Assert.True(Host.Press("Resume"));
        Assert.Equal(1f, Time.timeScale);
        Host.Wait(2);
        // Precision 1 compares to one decimal place, which absorbs the frame step.
        Assert.Equal(time - 2, GM.time, 1);
    }

    [Fact]
    public void ContinueWithCoinsPaysAndGoesOnAtTwentySecondsOnANewBoard()
    {
        Arcade(("currency", 500));
        Host.Wait(30);
        Assert.True(Host.Press("Continue"));
        Assert.True(Shown("ContinueCard"));
        Assert.Equal("YuCoins: 500", Text("ContinueCoins"));
        var board = GM.YuerFParent;

        Assert.True(Host.Press("Yes"));
        // 500 − 100 = 400 coins is the continue price.
        Assert.Equal(100, Coins);
        Assert.False(Shown("EndBoard"));
        Assert.False(Shown("ContinueCard"));
        Assert.Equal(20f, GM.time);
        Assert.NotEqual(board, GM.YuerFParent);
        Assert.Null(Anim("Warning").playing);
        Host.Wait(4);
        // Precision 0 rounds both values to whole numbers, so the clock reads about 19 after these
        // four seconds.
        Assert.Equal(19f, GM.time, 0);
        // Unity's == treats a destroyed object as null, so this passes once the old board is
        // destroyed.
        Assert.True(board == null);
    }

    [Fact]
    public void TooFewCoinsOpenBuyCoins()
    {
        // 399 is one short of the 400 price, so Yes opens BuyCoins and the coins stay untouched.
        Arcade(("currency", 399));
        EndAndContinue();
        Assert.True(Shown("BuyCoins"));
        Assert.True(Shown("EndBoard"));
        Assert.Equal(399, Coins);
    }

    [Fact]
    public void PaidPackDuringARoundCreditsAndPaysTheContinue()
    {
        // 100 + 1000 − 400 = 700 and 100 + 2500 − 400 = 2200: the pack is credited and the
        // continue is paid from it.
        foreach (var (pack, coins) in new[] { ("Buy1000", 700), ("Buy2500", 2200) })
        {
            Host.Reset();
            Arcade(("currency", 100));
            UsePaidStore();
            EndAndContinue();
            Assert.True(Host.Press(pack));
            Assert.Equal(coins, Coins);
            Assert.False(Shown("EndBoard"));
            Assert.Equal(20f, GM.time);
            Assert.False(Shown("BuyCoins"));
            Assert.True(Shown("ThankYou"));
        }
    }

    [Fact]
    public void AchievementsPayOnceEach()
    {
        // 499 matched means the next Match reaches 500. x5Start pays 50 at once.
        Arcade(("matchedYuerFs", 499), ("x5Start", 1));
        // Combo x5 from the start.
        Assert.Equal(50, Coins);
        Assert.Equal(1, Plays("AchievementPopup"));
        Assert.Equal("AchievementAnimation", Anim("AchievementPopup").playing);

        Match();
        Host.Frame();
        // The 500th match adds 200 coins.
        Assert.Equal(250, Coins);
        Assert.Equal(2, Plays("AchievementPopup"));

        while (GM.level < 10) Match();
        Host.Frame();
        // Reaching level 10 adds another 200. Waiting a further second pays nothing more.
        Assert.Equal(450, Coins);
        Assert.Equal(3, Plays("AchievementPopup"));
        Host.Wait(1);
        Assert.Equal(450, Coins);
        Assert.Equal(3, Plays("AchievementPopup"));
    }

    [Fact]
    public void FpsReadoutShowsTheFrameRate()
    {
        Boot("http://localhost:1", ("firstGame", 1), ("firstGameAngry", 1), ("update2", 1), ("playerName", "tester"));
        Assert.True(Host.Press("Arcade"));
        Assert.Equal("", Text("FPS"));
        Host.Wait(0.52f);
        // The readout is empty until about half a second has passed, then shows 60.
        Assert.Equal("60", Text("FPS"));
    }
}
