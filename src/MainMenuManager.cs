/*
 * Runs the main menu: player-name entry, the coin display, the cosmetic and multiplier shop,
 * coin-pack purchases and rewarded ads. The shop runs in a fixed order, all keyed by whichCard. An
 * OpenBuyCard_ method fills the one shared buy card and sets whichCard. BuyItem checks that the
 * player can afford the item and opens the confirm or not-enough card. CompletePurchase deducts
 * the cost and sets the item's PlayerPrefs flag. The static Instance lets IAPManager call ThankYou
 * and UpdateCurrency after a store purchase.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

public class MainMenuManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the most recently awakened menu manager is the one other scripts
    /// reach.
    /// </summary>
    public static MainMenuManager Instance;
    public string playerName;
    public GameObject EnterName;
    public GameObject ReEnterName;
    public InputField playerNameField;
    public InputField playerReEnterNameField;
    /// <summary>
    /// SetPlayerName fills this from whichever name panel is open just before it calls
    /// Highscores.Instance.CheckIfNameExists.
    /// </summary>
    public string EnteredName;
    public Text mainCurrencyLabel;

    public GameObject regularBuyCard;
    public Text yourCurrency;
    public Text regularBuyCardTitle;
    public Text regularBuyCardCost;
    public Image regularBuyCardImage;
    /// <summary>
    /// Holds "beanie", "monocle", "nerd", "cat" or "x2Start" to "x5Start". CompletePurchase uses
    /// the same string as the PlayerPrefs key it sets to 1. Any other value makes BuyItem and
    /// CompletePurchase do nothing.
    /// </summary>
    public string whichCard; 
    public Sprite beanie, monocle, nerd, cat, x2Sprite;
    public int beanieCost;
    public int monocleCost;
    public int nerdCost;
    public int catCost;
    public int x2StartCost;
    public int x3StartCost;
    public int x4StartCost;
    public int x5StartCost;
    public Sprite x3Sprite, x4Sprite, x5Sprite;
    public GameObject YuCoinBuyCard;
    public GameObject NotEnoughCard;
    public GameObject ThankYouCard;
    public GameObject AreYouSureCard;
    public GameObject PurchasedCard;
    public GameObject AwardedCoinsCard;

    void Awake()
    {
        Instance = this; 
    }
    // Start is called before the first frame update
    void Start()
    {
        // Ads are initialized here so that ShowRewardedAd can later find the "rewardedVideo"
        // placement ready.
        Advertisement.Initialize("YOUR_GAME_ID");

        // With no saved name the EnterName panel opens. Otherwise the saved name fills the input
        // field.
        if (PlayerPrefs.GetString("playerName") == string.Empty)
        {
            EnterName.SetActive(true);
        }
        else
        {
            playerName = PlayerPrefs.GetString("playerName");
            playerNameField.text = playerName;
        }


      
    }

    // Update is called once per frame
    void Update()
    {
        // Rewriting the main label every frame picks up balance changes from store purchases, ads
        // and shop buys without a separate refresh call. The buy card's yourCurrency text is
        // refreshed only by UpdateCurrency.
        mainCurrencyLabel.text = PlayerPrefs.GetInt("currency").ToString(); 
    }

    /// <summary>
    /// Puts the stored name back into the field, which drops any edits that were not saved.
    /// </summary>
    public void SetInputTextToCorrectName()
    {
        playerName = PlayerPrefs.GetString("playerName");
        playerNameField.text = playerName;
    }
    public void CloseEnterName()
    {
        EnterName.SetActive(false);
        ReEnterName.SetActive(false);
    }

    /// <summary>
    /// EnterName is checked first, so if both panels are open the first field is used. If neither
    /// is open the call does nothing.
    /// </summary>
    public void SetPlayerName()
    {
        if (EnterName.activeSelf)
        {
            EnteredName = playerNameField.text;

            //When they enter the name make sure the name isn't the same, if it is, ask them to re-enter a different name
            //So they don't override the server's name
            Highscores.Instance.CheckIfNameExists();
        }
        else if (ReEnterName.activeSelf)
        {
            EnteredName = playerReEnterNameField.text;

            //When they enter the name make sure the name isn't the same, if it is, ask them to re-enter a different name
            //So they don't override the server's name
            Highscores.Instance.CheckIfNameExists(); 
        }
    }

    public void Buy1000()
    {
        IAPManager.Instance.Buy1000YuCoin();
    }

    public void Buy2500()
    {
        IAPManager.Instance.Buy2500YuCoin();
    }

    public void Buy6000()
    {
        IAPManager.Instance.Buy6000YuCoin();
    }

    public void AreYouSure()
    {
        AreYouSureCard.SetActive(true); 
    }

    /// <summary>
    /// Only opens a card and never spends coins. For example, with 300 coins and a beanieCost of
    /// 250 the confirm card opens, while with 200 the not-enough card opens. The checks are
    /// separate ifs, but whichCard can match only one of them.
    /// </summary>
    public void BuyItem()
    {
        if (whichCard == "beanie")
        {
            if (PlayerPrefs.GetInt("currency") >= beanieCost)
            {
                AreYouSureCard.SetActive(true);
            }
            else
            {
                NotEnoughCard.SetActive(true); 
            }
        }

        if(whichCard == "monocle")
        {
            if (PlayerPrefs.GetInt("currency") >= monocleCost)
            {
                AreYouSureCard.SetActive(true);
            }
            else
            {
                NotEnoughCard.SetActive(true);
            }
        }

        if(whichCard == "nerd")
        {
            if (PlayerPrefs.GetInt("currency") >= nerdCost)
            {
                AreYouSureCard.SetActive(true);
            }
            else
            {
                NotEnoughCard.SetActive(true);
            }
        }

        if (whichCard == "cat")
        {
            if (PlayerPrefs.GetInt("currency") >= catCost)
            {
                AreYouSureCard.SetActive(true);
            }
            else
            {
                NotEnoughCard.SetActive(true);
            }
        }

        if (whichCard == "x2Start")
        {
            if (PlayerPrefs.GetInt("currency") >= x2StartCost)
            {
                AreYouSureCard.SetActive(true);
            }
            else
            {
                NotEnoughCard.SetActive(true);
            }
        }

        if (whichCard == "x3Start")
        {
            if (PlayerPrefs.GetInt("currency") >= x3StartCost)
            {
                AreYouSureCard.SetActive(true);
            }
            else
            {
                NotEnoughCard.SetActive(true);
            }
        }

        if (whichCard == "x4Start")
        {
            if (PlayerPrefs.GetInt("currency") >= x4StartCost)
            {
                AreYouSureCard.SetActive(true);
            }
            else
            {
                NotEnoughCard.SetActive(true);
            }
        }

        if (whichCard == "x5Start")
        {
            if (PlayerPrefs.GetInt("currency") >= x5StartCost)
            {
                AreYouSureCard.SetActive(true);
            }
            else
            {
                NotEnoughCard.SetActive(true);
            }
        }
    }

    /// <summary>
    /// The balance is checked again because ads or store purchases can change it after BuyItem. For
    /// example, 300 minus a beanieCost of 250 leaves 50. If the player can no longer afford the
    /// item, nothing happens and no card is shown.
    /// </summary>
    public void CompletePurchase()
    {
        if (whichCard == "beanie")
        {
            if (PlayerPrefs.GetInt("currency") >= beanieCost)
            {
                PlayerPrefs.SetInt("beanie", 1);
                PlayerPrefs.SetInt("currency", PlayerPrefs.GetInt("currency") - beanieCost);
                print("JUST BOUGHT BEANIE! __ " + PlayerPrefs.GetInt("currency"));
                UpdateCurrency();
                PurchasedCard.SetActive(true);
            }
        }

        else if(whichCard == "monocle")
        {
            if (PlayerPrefs.GetInt("currency") >= monocleCost)
            {
                PlayerPrefs.SetInt("monocle", 1);
                PlayerPrefs.SetInt("currency", PlayerPrefs.GetInt("currency") - monocleCost);
                print("JUST BOUGHT MONOCLE! __ " + PlayerPrefs.GetInt("currency"));
                UpdateCurrency();
                PurchasedCard.SetActive(true);
            }
        }

        else if(whichCard == "nerd")
        {
            if (PlayerPrefs.GetInt("currency") >= nerdCost)
            {
                PlayerPrefs.SetInt("nerd", 1);
                PlayerPrefs.SetInt("currency", PlayerPrefs.GetInt("currency") - nerdCost);
                print("JUST BOUGHT NERD! __ " + PlayerPrefs.GetInt("currency"));
                UpdateCurrency();
                PurchasedCard.SetActive(true);
            }
        }

        else if(whichCard == "cat")
        {
            if (PlayerPrefs.GetInt("currency") >= catCost)
            {
                PlayerPrefs.SetInt("cat", 1);
                PlayerPrefs.SetInt("currency", PlayerPrefs.GetInt("currency") - catCost);
                print("JUST BOUGHT CAT! __ " + PlayerPrefs.GetInt("currency"));
                UpdateCurrency();
                PurchasedCard.SetActive(true);
            }
        }

        else if (whichCard == "x2Start")
        {
            if (PlayerPrefs.GetInt("currency") >= x2StartCost)
            {
                PlayerPrefs.SetInt("x2Start", 1);
                PlayerPrefs.SetInt("currency", PlayerPrefs.GetInt("currency") - x2StartCost);
                print("JUST BOUGHT x2! __ " + PlayerPrefs.GetInt("currency"));
                UpdateCurrency();
                PurchasedCard.SetActive(true);
            }
        }

        else if (whichCard == "x3Start")
        {
            if (PlayerPrefs.GetInt("currency") >= x3StartCost)
            {
                PlayerPrefs.SetInt("x3Start", 1);
                PlayerPrefs.SetInt("currency", PlayerPrefs.GetInt("currency") - x3StartCost);
                print("JUST BOUGHT x3! __ " + PlayerPrefs.GetInt("currency"));
                UpdateCurrency();
                PurchasedCard.SetActive(true);
            }
        }

        else if (whichCard == "x4Start")
        {
            if (PlayerPrefs.GetInt("currency") >= x4StartCost)
            {
                PlayerPrefs.SetInt("x4Start", 1);
                PlayerPrefs.SetInt("currency", PlayerPrefs.GetInt("currency") - x4StartCost);
                print("JUST BOUGHT x4! __ " + PlayerPrefs.GetInt("currency"));
                UpdateCurrency();
                PurchasedCard.SetActive(true);
            }
        }

        else if (whichCard == "x5Start")
        {
            if (PlayerPrefs.GetInt("currency") >= x5StartCost)
            {
                PlayerPrefs.SetInt("x5Start", 1);
                PlayerPrefs.SetInt("currency", PlayerPrefs.GetInt("currency") - x5StartCost);
                print("JUST BOUGHT x5! __ " + PlayerPrefs.GetInt("currency"));
                UpdateCurrency();
                PurchasedCard.SetActive(true);
            }
        }
    }


    /// <summary>
    /// Opens the thank-you card and closes the confirm and coin-pack cards. IAPManager calls it
    /// when a store purchase finishes in the MainMenu scene.
    /// </summary>
    public void ThankYou()
    {
        ThankYouCard.SetActive(true);
        AreYouSureCard.SetActive(false);
        YuCoinBuyCard.SetActive(false); 
    }
    public void UpdateCurrency()
    {
        // Only the buy card's balance text changes; the main label is kept current by Update.
        yourCurrency.text = "YuCoin: " + PlayerPrefs.GetInt("currency"); 
    }

    /// <summary>
    /// Each OpenBuyCard_ method refreshes the balance, opens the shared card, fills in cost, sprite
    /// and title, and sets whichCard. BuyItem and CompletePurchase depend on that whichCard value.
    /// </summary>
    public void OpenBuyCard_Beanie()
    {
        UpdateCurrency();
        regularBuyCard.SetActive(true);
        regularBuyCardCost.text = "Cost: " + beanieCost; 
        regularBuyCardImage.sprite = beanie;
        regularBuyCardTitle.text = "Give smiley a beanie!";
        whichCard = "beanie"; 
    }

    public void OpenBuyCard_Monocle()
    {
        UpdateCurrency();
        regularBuyCard.SetActive(true);
        regularBuyCardCost.text = "Cost: " + monocleCost;
        regularBuyCardImage.sprite = monocle;
        regularBuyCardTitle.text = "Ah, Dr. Monocle, is there anything he can't do?";
        whichCard = "monocle";
    }

    public void OpenBuyCard_Nerd()
    {
        UpdateCurrency();
        regularBuyCard.SetActive(true);
        regularBuyCardCost.text = "Cost: " + nerdCost;
        regularBuyCardImage.sprite = nerd;
        regularBuyCardTitle.text = "Smart as a YuerF can be! (not very much)";
        whichCard = "nerd";
    }

    public void OpenBuyCard_Cat()
    {
        UpdateCurrency();
        regularBuyCard.SetActive(true);
        regularBuyCardCost.text = "Cost: " + catCost;
        regularBuyCardImage.sprite = cat;
        regularBuyCardTitle.text = "A YuerF who can smile all day long!";
        whichCard = "cat";
    }

    /// <summary>
    /// The multiplier cards follow the same pattern and differ only in cost, sprite, title and the
    /// whichCard key.
    /// </summary>
    public void OpenBuyCard_x2()
    {
        UpdateCurrency();
        regularBuyCard.SetActive(true);
        regularBuyCardCost.text = "Cost: " + x2StartCost;
        regularBuyCardImage.sprite = x2Sprite;
        regularBuyCardTitle.text = "Start each round with x2 multiplier!";
        whichCard = "x2Start";
    }

    public void OpenBuyCard_x3()
    {
        UpdateCurrency();
        regularBuyCard.SetActive(true);
        regularBuyCardCost.text = "Cost: " + x3StartCost;
        regularBuyCardImage.sprite = x3Sprite;
        regularBuyCardTitle.text = "Start each round with x3 multiplier!";
        whichCard = "x3Start";
    }

    public void OpenBuyCard_x4()
    {
        UpdateCurrency();
        regularBuyCard.SetActive(true);
        regularBuyCardCost.text = "Cost: " + x4StartCost;
        regularBuyCardImage.sprite = x4Sprite;
        regularBuyCardTitle.text = "Start each round with x4 multiplier!";
        whichCard = "x4Start";
    }

    public void OpenBuyCard_x5()
    {
        UpdateCurrency();
        regularBuyCard.SetActive(true);
        regularBuyCardCost.text = "Cost: " + x5StartCost;
        regularBuyCardImage.sprite = x5Sprite;
        regularBuyCardTitle.text = "Start each round with x5 multiplier!";
        whichCard = "x5Start";
    }

    public void ShowRewardedAd()
    {
        print("Show addddd"); 
        // If the placement is not ready, nothing is shown and no reward is given. A shown ad
        // reports its outcome to HandleShowResult.
        if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
    }

    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                AwardedCoinsCard.SetActive(true);
                // Only a finished ad pays out, adding 10 coins: for example, 95 becomes 105.
                // Skipped and failed ads only log.
                PlayerPrefs.SetInt("currency", PlayerPrefs.GetInt("currency") + 10); 
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        } 
    }
}
