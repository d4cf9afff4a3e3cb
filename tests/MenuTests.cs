/*
 * Checks the main menu from boot: scene flow, objects kept across scenes, the player-name cards
 * against a leaderboard, settings buttons and their prefs, menu displays, the coin shop and the
 * real-money store. Tests boot with prefs, press buttons by name, and read prefs, texts and which
 * objects exist. Host.Press gives false where a button can't be pressed. Name checks use a local
 * HighscoreServer on a free port, or localhost port 1 where the leaderboard must be unreachable.
 * Store tests use the declining stub store unless UsePaidStore brings in a paying one.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    static int Count(string name) => Host.Objects().Count(g => g.name == name);

    static InputField Field(string name) => GameObject.Find(name).GetComponent<InputField>();

    static string Scene() => SceneManager.GetActiveScene().name;

    [Fact]
    public void StartKeepsStoreAndOneMusic()
    {
        Boot();
        // Boot's two frames take Preloader on to MainMenu at 60 frames per second.
        Assert.Equal(60, Application.targetFrameRate);
        Assert.Equal("MainMenu", Scene());
        Assert.Equal(1, Count("Music(Clone)"));
        Assert.True(Host.Press("Chill"));
        Assert.True(Host.Press("MainMenu"));
        Host.Frame();
        Assert.Equal("MainMenu", Scene());
        Assert.Equal(1, Count("Music(Clone)"));
        Assert.Equal(1, Count("IAP(Clone)"));
    }

    [Fact]
    public void FreeNameIsSaved()
    {
        int port = FreePort();
        var server = HighscoreServer.Start(port);
        Boot("http://localhost:" + port);
        // With no saved playerName, the EnterName card opens at start.
        Assert.True(Shown("EnterName"));
        Field("PlayerNameField").text = "alice";
        // The name check ends inside Press, before the server stops: a free name is saved and put
        // in the field, and both cards close.
        Host.Press("NameOK");
        server.Stop();
        Assert.Equal("alice", PlayerPrefs.GetString("playerName"));
        Assert.Equal("alice", Field("PlayerNameField").text);
        Assert.False(Shown("EnterName") || Shown("ReEnterName"));
    }

    [Fact]
    public void EmptyLeaderboardHoldsNoNames()
    {
        int port = FreePort();
        var server = HighscoreServer.Start(port);
        Boot("http://localhost:" + port);
        Host.Press("NameOK");
        server.Stop();
        Assert.False(Shown("EnterName") || Shown("ReEnterName"));
    }

    [Fact]
    public void TakenNameAsksAgainAndSavedNameShowsAtStart()
    {
        int port = FreePort();
        var server = HighscoreServer.Start(port);
        // bob is put on the leaderboard with score 7 before boot, so that name is taken.
        UnityEngine.Networking.UnityWebRequest.Get("http://localhost:" + port + "/add/bob/7").SendWebRequest();
        Boot("http://localhost:" + port);
        Field("PlayerNameField").text = "bob";
        Host.Press("NameOK");
        // A taken name opens ReEnterName in place of EnterName and saves nothing.
        Assert.True(Shown("ReEnterName"));
        Assert.False(Shown("EnterName"));
        Assert.Equal("", PlayerPrefs.GetString("playerName"));
        Field("ReEnterNameField").text = "carol";
        Host.Press("ReNameOK");
        server.Stop();
        Assert.Equal("carol", PlayerPrefs.GetString("playerName"));
        Assert.False(Shown("ReEnterName"));
        // Back to the menu: the saved name is shown and no card asks for one.
        Host.Press("Chill");
        Host.Press("MainMenu");
        Host.Frame();
        Assert.Equal("carol", Field("PlayerNameField").text);
        Assert.False(Shown("EnterName"));
    }

    [Fact]
    public void UnreachableLeaderboardChangesNothing()
    {
        Boot();
        Field("PlayerNameField").text = "dave";
        Host.Press("NameOK");
        // The unreachable server is logged as an error, nothing is saved and EnterName stays open.
        Assert.Contains("Error: Error checking the name", log.ToString());
        Assert.Equal("", PlayerPrefs.GetString("playerName"));
        Assert.True(Shown("EnterName"));
    }

    [Fact]
    public void SettingsButtons()
    {
        Boot("http://localhost:1", ("playerName", "t"), ("firstGame", 1));
        // update2 is unset, so the update board shows.
        Assert.True(Shown("UpdateBoard"));
        // Each button sets its pref and gives way to its opposite: Mute sets Mute 1 and volume 0,
        // and Unmute takes its place.
        Assert.True(Host.Press("Mute"));
        Assert.Equal(1, PlayerPrefs.GetInt("Mute"));
        Assert.Equal(0f, AudioListener.volume);
        Assert.False(Shown("Mute"));
        Assert.True(Host.Press("Unmute"));
        Assert.Equal(0, PlayerPrefs.GetInt("Mute"));
        Assert.Equal(1f, AudioListener.volume);
        Assert.True(Shown("Mute"));
        // selectingMode 1 is tapping and 0 swiping (ArcadeTests swipes under 0): Swiping switches
        // to tapping, Tapping switches back. Angry sets GameMode 1 and Regular sets 0.
        Assert.True(Host.Press("Swiping"));
        Assert.Equal(1, PlayerPrefs.GetInt("selectingMode"));
        Assert.True(Host.Press("Tapping"));
        Assert.Equal(0, PlayerPrefs.GetInt("selectingMode"));
        Assert.True(Host.Press("Angry"));
        Assert.Equal(1, PlayerPrefs.GetInt("GameMode"));
        Assert.True(Host.Press("Regular"));
        Assert.Equal(0, PlayerPrefs.GetInt("GameMode"));
        Host.Press("Chill");
        Host.Press("MainMenu");
        Host.Frame();
        Assert.False(Shown("UpdateBoard"));
    }

    [Fact]
    public void SavedSettingsShowAtStart()
    {
        Boot("http://localhost:1", ("playerName", "t"), ("update2", 1), ("Mute", 1), ("selectingMode", 1));
        Assert.Equal(0f, AudioListener.volume);
        Assert.True(Shown("Unmute") && Shown("Tapping"));
        Assert.False(Shown("Mute") || Shown("Swiping") || Shown("UpdateBoard"));
    }

    [Fact]
    public void MenuDisplays()
    {
        Boot("http://localhost:1", ("playerName", "t"), ("currency", 1234), ("match500yuerfs", 1), ("matchedYuerFs", 42),
            ("x2Start", 1), ("beanie", 1), ("boughtAds", 1));
        Assert.Equal("1234", Text("Coins"));
        PlayerPrefs.SetInt("currency", 50);
        Host.Frame();
        Assert.Equal("50", Text("Coins"));
        // A badge sprite, the first child's second child, reads unlocked when its achievement pref
        // is 1.
        string Badge(string a) => GameObject.Find("Achievement_" + a).transform.GetChild(0).GetChild(1).GetComponent<Image>().sprite.name;
        Assert.Equal("unlocked", Badge("match500yuerfs"));
        Assert.Equal("locked", Badge("level10reached"));
        Assert.Equal("MATCHED YuerFs: 42", Text("Stats"));
        // Owned items are hidden: x2Start, and RemoveAds once boughtAds is 1. x3Start is still
        // offered. The owned beanie can't be pressed; the unowned monocle can.
        Assert.False(Shown("x2Start") || Shown("RemoveAds"));
        Assert.True(Shown("x3Start"));
        Assert.False(Host.Press("beanie"));
        Assert.True(GameObject.Find("monocle").GetComponent<Button>().interactable);
        // Angry needs firstGame 1.
        Assert.False(Host.Press("Angry"));
        PlayerPrefs.SetInt("firstGame", 1);
        Host.Frame();
        Assert.True(Host.Press("Angry"));
    }

    [Fact]
    public void ShopPurchase()
    {
        Boot("http://localhost:1", ("playerName", "t"), ("currency", 1000));
        Host.Press("monocle");
        // The item card shows price, title, picture and coins. Buy opens the confirmation, and Yes
        // pays 500 of the 1000 and records ownership.
        Assert.Equal("Cost: 500", Text("BuyCardCost"));
        Assert.Equal("Ah, Dr. Monocle, is there anything he can't do?", Text("BuyCardTitle"));
        Assert.Equal("monocle", GameObject.Find("BuyCardImage").GetComponent<Image>().sprite.name);
        Assert.Equal("YuCoin: 1000", Text("YourCoins"));
        Host.Press("Buy");
        Assert.True(Host.Press("Yes"));
        Assert.Equal(500, PlayerPrefs.GetInt("currency"));
        Assert.Equal(1, PlayerPrefs.GetInt("monocle"));
        Assert.Equal("YuCoin: 500", Text("YourCoins"));
        Assert.True(Shown("Purchased"));
    }

    [Fact]
    public void ShopNeedsEnoughCoins()
    {
        Boot("http://localhost:1", ("playerName", "t"), ("currency", 300));
        Host.Press("beanie");
        Host.Press("Buy");
        Assert.True(Shown("AreYouSure"));
        // 300 coins cover the beanie, so Buy asks for confirmation.
        Assert.False(Shown("NotEnough"));
        // With the are-you-sure card still open, a dearer item: NotEnough, and Yes buys nothing.
        Host.Press("cat");
        Host.Press("Buy");
        Assert.True(Shown("NotEnough"));
        Host.Press("Yes");
        Assert.Equal(300, PlayerPrefs.GetInt("currency"));
        Assert.Equal(0, PlayerPrefs.GetInt("cat") + PlayerPrefs.GetInt("beanie"));
        Assert.False(Shown("Purchased"));
    }

    [Fact]
    public void RewardedAdGivesCoins()
    {
        Boot("http://localhost:1", ("playerName", "t"), ("currency", 5));
        Host.Press("FreeCoins");
        // A rewarded ad adds 10 coins: 5 becomes 15.
        Assert.Equal(15, PlayerPrefs.GetInt("currency"));
        Assert.True(Shown("AwardedCoins"));
    }

    [Fact]
    public void StoreUnpaidCreditsNothing()
    {
        Boot("http://localhost:1", ("playerName", "t"), ("currency", 100));
        Host.Press("GetCoins");
        foreach (var b in new[] { "Buy1000", "Buy2500", "Buy6000", "RemoveAds" }) Assert.True(Host.Press(b));
        foreach (var id in new[] { "1000yucoins", "2500yucoins", "6000yucoins", "noads" })
            Assert.Contains("OnPurchaseFailed: FAIL. Product: '" + id + "'", log.ToString());
        Assert.Equal(100, PlayerPrefs.GetInt("currency"));
        Assert.Equal(0, PlayerPrefs.GetInt("boughtAds"));
        Assert.False(Shown("ThankYou"));
        Assert.True(Shown("RemoveAds"));
    }

    [Fact]
    public void StorePaidCredits()
    {
        Boot("http://localhost:1", ("playerName", "t"), ("currency", 100));
        // Brought in after boot, the paid store calls ProcessPurchase at once.
        UsePaidStore();
        // The coin line is on the item card: open one first.
        Host.Press("cat");
        Host.Press("GetCoins");
        Host.Press("Buy2500");
        // Buy2500 adds 2500 coins (100 to 2600), updates the coin line, thanks the player and
        // closes BuyCoins.
        Assert.Equal(2600, PlayerPrefs.GetInt("currency"));
        Assert.Equal("YuCoin: 2600", Text("YourCoins"));
        Assert.True(Shown("ThankYou"));
        Assert.False(Shown("BuyCoins"));
        Host.Press("RemoveAds");
        Assert.Equal(1, PlayerPrefs.GetInt("boughtAds"));
        Assert.False(Shown("RemoveAds"));
    }

    [Fact]
    public void RestoreOnlyOnApple()
    {
        Boot("http://localhost:1", ("playerName", "t"));
        Host.Press("Restore");
        Assert.Contains("Not supported on this platform", log.ToString());
        // On other platforms, restore logs that it is unsupported. On iPhone it takes the Apple
        // path, which the stub answers at once.
        Application.platform = RuntimePlatform.IPhonePlayer;
        Host.Press("Restore");
        Assert.Contains("RestorePurchases continuing", log.ToString());
    }

    [Fact]
    public void SceneChanges()
    {
        Arcade();
        Assert.Equal("Main", Scene());
        Host.Wait(31);
        Assert.True(Host.Press("MainMenu"));
        Assert.Equal("MainMenu", Scene());
        Assert.True(Host.Press("Chill"));
        Assert.Equal("ChillMode", Scene());
        Assert.True(Host.Press("MainMenu"));
        Assert.Equal("MainMenu", Scene());
    }
}
