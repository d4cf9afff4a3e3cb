using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts a fresh engine on the start's own scenes, driven as a player would drive it.
public abstract class GameTest
{
    protected StringWriter log = new StringWriter();

    protected GameTest()
    {
        // IAPManager keeps its store across scenes: each test starts with the unpaid stand-in again.
        new IAPManager().OnInitialized(null, null);
        Host.Reset();
        Host.Log = log;
        Random.InitState(7);
    }

    protected static GameManager GM => GameManager.Instance;

    // Starts the game from Preloader with the saved prefs given; the leaderboard is unreachable
    // unless a server's URL is given.
    protected void Boot(string leaderboardURL = "http://localhost:1", params (string key, object value)[] prefs)
    {
        foreach (var (key, value) in prefs)
            if (value is int i) PlayerPrefs.SetInt(key, i);
            else PlayerPrefs.SetString(key, (string)value);
        Scenes.Register(leaderboardURL);
        Host.LoadScene("Preloader");
        Host.Frames(2);
    }

    // A round of arcade past its countdown, tap mode and tutorials seen unless the prefs say else.
    protected void Arcade(params (string key, object value)[] prefs)
    {
        Boot("http://localhost:1", new (string, object)[] { ("firstGame", 1), ("firstGameAngry", 1), ("update2", 1), ("playerName", "tester"), ("selectingMode", 1) }.Concat(prefs).ToArray());
        Assert.True(Host.Press("Arcade"));
        Host.Wait(3.1f);
    }

    protected static Vector3 Pixel(GameObject go) => Camera.main.WorldToScreenPoint(go.transform.position);

    protected static void Tap(GameObject face)
    {
        var p = Pixel(face);
        Host.Click(p.x, p.y);
    }

    protected static (GameObject, GameObject) Pair(bool sameColour)
    {
        var faces = GM.allYuerFsOnScreen.Where(f => f != null && !f.GetComponent<YuerF>().angry).ToList();
        foreach (var a in faces)
            foreach (var b in faces)
                if (a != b && (a.GetComponent<SpriteRenderer>().color == b.GetComponent<SpriteRenderer>().color) == sameColour) return (a, b);
        return (null, null);
    }

    protected static int Plays(string name) => GameObject.Find(name).GetComponent<AudioSource>().plays;

    protected static bool Shown(string name) => GameObject.Find(name) != null;

    protected static string Text(string name) => GameObject.Find(name).GetComponent<UnityEngine.UI.Text>().text;

    protected static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    // The test's own store: every purchase is paid, straight to the game's IAPManager.
    protected class PaidStore : IStoreController, IExtensionProvider
    {
        public ProductCollection products { get; } = new ProductCollection();

        public PaidStore()
        {
            foreach (var id in new[] { IAPManager.PRODUCT_NO_ADS, IAPManager.PRODUCT_1000_YUCOIN, IAPManager.PRODUCT_2500_YUCOIN, IAPManager.PRODUCT_6000_YUCOIN })
                products.all.Add(new Product { definition = new ProductDefinition { id = id, storeSpecificId = id }, availableToPurchase = true });
        }

        public void InitiatePurchase(Product product) => IAPManager.Instance.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
        public T GetExtension<T>() where T : IStoreExtension => default;
    }

    protected static void UsePaidStore()
    {
        var store = new PaidStore();
        IAPManager.Instance.OnInitialized(store, store);
    }
}
