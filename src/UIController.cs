/*
 * Drives the menu's pop-up screens and promo purchases, reading and writing shared game state on
 * GlobalVars.Instance. Each ScreenTypes value indexes both Screens and Buttons, so opening a
 * screen activates its panel and, when FIRETV is set, focuses its button, while closing returns
 * focus to StartButton. The out-of-lives chain runs OOL, then the OOL promo if there is no server
 * error and that promo is on, then Thanks, then the Thanks promo under the same test. PromoType
 * records which promo is showing so OnPromoButtonClick reads the matching entry, and the purchase
 * callbacks apply the result, save it and hide the promo screens.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using SimpleJSON;

public class UIController : MonoBehaviour
{
    /// <summary>
    /// Buttons is indexed by the same values, so both lists need an entry at every position up to
    /// BuyScreen, index 6.
    /// </summary>
    private enum ScreenTypes //Indices must match Screens array.
    {
        MoreGames,
        IntroPromo,
        Thanks,
        ThanksPromo,
        OOL,
        OOLPromo,
        BuyScreen
    };
    public List<GameObject> Screens;
	public List<Button> Buttons;
    public Text TriesText;
    public Button StartButton;

    /// <summary>
    /// Set in Awake; if several UIControllers wake, Instance returns the last one.
    /// </summary>
    public static UIController _instance = null;
	public static UIController Instance
	{
		get {return _instance;}
	}

    /// <summary>
    /// Set when a BuyTries promo is clicked and read by TriesPromoPurchaseCallback, so the click
    /// must come before the purchase result or no tries are added.
    /// </summary>
    int PurchaseTriesAmount; // amount of tries that player can purchase on promo [set with each promo because of multiple tries promos]

    // Use this for initialization
    void Awake()
    {
        _instance = this;

        // Both references are checked before use; an unlocked game hides the tries counter
        // altogether.
        if (GlobalVars.Instance != null && TriesText != null)
        {
            TriesText.text = "TRIES: " + GlobalVars.Instance.Lives;
            if (GlobalVars.Instance.gameUnlocked == 1)
            {
                TriesText.gameObject.SetActive(false);
            }
        }
    }

    void Start ()
    {
	}
	
	void Update ()
    {
	}

    void ButtonSelect(Button targetButton)
    {
        // Focus is moved only when FIRETV is set; otherwise the current selection is left as it
        // was.
        if (GlobalVars.Instance.FIRETV)
        {
            StartCoroutine(SelectButtonLater(targetButton));
        }
    }

    IEnumerator SelectButtonLater(Button targetButton)
    {
        // Waits one frame so the screen activated in the same call is live before its button is
        // selected.
        yield return null;
        // Clearing first turns the next call into a change of selection even when the target was
        // already selected.
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(targetButton.gameObject);
    }


    //------------------ Button Callbacks -------------------

    public void OnClickMoreGames()
    {
        Screens[(int)ScreenTypes.MoreGames].SetActive(true);
        ButtonSelect(Buttons[(int)ScreenTypes.MoreGames]);
    }
    public void OnClickMoreGamesClose()
    {
        Screens[(int)ScreenTypes.MoreGames].SetActive(false);
        ButtonSelect(StartButton);
    }
    public void OnClickUnlock()
    {
        Screens[(int)ScreenTypes.BuyScreen].SetActive(true);
        ButtonSelect(Buttons[(int)ScreenTypes.BuyScreen]);
    }
    public void OnClickUnlockClose()
    {
        Screens[(int)ScreenTypes.BuyScreen].SetActive(false);
        ButtonSelect(StartButton);
    }

    public void OnOpenIntroPromo()
    {
        Screens[(int)ScreenTypes.IntroPromo].SetActive(true);
        ButtonSelect(Buttons[(int)ScreenTypes.IntroPromo]);
    }
    public void OnCloseIntroPromo()
    {
        Screens[(int)ScreenTypes.IntroPromo].SetActive(false);
        ButtonSelect(StartButton);
        // Later promo clicks take the Results branch, which reads the same Promo entry as Launch.
        GlobalVars.Instance.PromoType = GlobalVars.PromoTypes.Results;
    }

    public void OnOpenThanks()
    {
        Screens[(int)ScreenTypes.Thanks].SetActive(true);
        ButtonSelect(Buttons[(int)ScreenTypes.Thanks]);
    }
    public void OnClickThanksClose()
    {
        Screens[(int)ScreenTypes.Thanks].SetActive(false);

        // A server error or a disabled entry skips the Thanks promo and sends focus back to the
        // start button.
        if (!GlobalVars.Instance.ServerError && GlobalVars.Instance.ThanksPromoPopups[GlobalVars.Instance.ThanksPromoIndex].PromoOn == 1)
        {
            GlobalVars.Instance.PromoType = GlobalVars.PromoTypes.Thanks;
            Screens[(int)ScreenTypes.ThanksPromo].SetActive(true);
            ButtonSelect(Buttons[(int)ScreenTypes.ThanksPromo]);
        }
        else
        {
            ButtonSelect(StartButton);
        }
    }
    public void OnCloseThanksPromo()
    {
        Screens[(int)ScreenTypes.ThanksPromo].SetActive(false);
        ButtonSelect(StartButton);
        GlobalVars.Instance.PromoType = GlobalVars.PromoTypes.Results;

        // Steps through the Thanks promos in turn: with 3 entries an index of 2 becomes 3 and
        // wraps to 0.
        GlobalVars.Instance.ThanksPromoIndex++;
        if (GlobalVars.Instance.ThanksPromoIndex >= GlobalVars.Instance.ThanksPromoPopups.Count)
        {
            GlobalVars.Instance.ThanksPromoIndex = 0;
        }
    }

    public void OnOpenOOL()
    {
        Screens[(int)ScreenTypes.OOL].SetActive(true);
        ButtonSelect(Buttons[(int)ScreenTypes.OOL]);
    }
    public void OnClickOOLClose()
    {
        Screens[(int)ScreenTypes.OOL].SetActive(false);

        // Same test as for Thanks but on the current OOL entry; when it fails the player goes
        // straight to Thanks.
        if (!GlobalVars.Instance.ServerError && GlobalVars.Instance.OOLPromo[GlobalVars.Instance.OOLPromoIndex].PromoOn == 1)
        {
            GlobalVars.Instance.PromoType = GlobalVars.PromoTypes.OOL;
            Screens[(int)ScreenTypes.OOLPromo].SetActive(true);
            ButtonSelect(Buttons[(int)ScreenTypes.OOLPromo]);
        }
        else
        {
            OnOpenThanks();
        }
    }
    public void OnCloseOOLPromo()
    {
        Screens[(int)ScreenTypes.OOLPromo].SetActive(false);
        OnOpenThanks();
        // Set after OnOpenThanks, so a promo click from here on reads the Thanks entry.
        GlobalVars.Instance.PromoType = GlobalVars.PromoTypes.Thanks;
    }

    public void OnPromoButtonClick()
    {
        string action = string.Empty;
        string sku = string.Empty;
        int amount = 0;
        string promoURL = string.Empty;

        // Launch, Results and any other type read the current Promo entry; only OOL and Thanks
        // read their own lists.
        switch(GlobalVars.Instance.PromoType)
        {
            case GlobalVars.PromoTypes.Launch:
                action = GlobalVars.Instance.Promo[GlobalVars.Instance.PromoIndex].PromoAction;
                sku = GlobalVars.Instance.Promo[GlobalVars.Instance.PromoIndex].PromoSKU;
                amount = GlobalVars.Instance.Promo[GlobalVars.Instance.PromoIndex].PromoAmount;
                promoURL = GlobalVars.Instance.Promo[GlobalVars.Instance.PromoIndex].PromoClickURL;
                break;
            case GlobalVars.PromoTypes.Results:
                action = GlobalVars.Instance.Promo[GlobalVars.Instance.PromoIndex].PromoAction;
                sku = GlobalVars.Instance.Promo[GlobalVars.Instance.PromoIndex].PromoSKU;
                amount = GlobalVars.Instance.Promo[GlobalVars.Instance.PromoIndex].PromoAmount;
                promoURL = GlobalVars.Instance.Promo[GlobalVars.Instance.PromoIndex].PromoClickURL;
                break;
            case GlobalVars.PromoTypes.OOL:
                action = GlobalVars.Instance.OOLPromo[GlobalVars.Instance.OOLPromoIndex].PromoAction;
                sku = GlobalVars.Instance.OOLPromo[GlobalVars.Instance.OOLPromoIndex].PromoSKU;
                amount = GlobalVars.Instance.OOLPromo[GlobalVars.Instance.OOLPromoIndex].PromoAmount;
                promoURL = GlobalVars.Instance.OOLPromo[GlobalVars.Instance.OOLPromoIndex].PromoClickURL;
                break;
            case GlobalVars.PromoTypes.Thanks:
                action = GlobalVars.Instance.ThanksPromoPopups[GlobalVars.Instance.ThanksPromoIndex].PromoAction;
                sku = GlobalVars.Instance.ThanksPromoPopups[GlobalVars.Instance.ThanksPromoIndex].PromoSKU;
                amount = GlobalVars.Instance.ThanksPromoPopups[GlobalVars.Instance.ThanksPromoIndex].PromoAmount;
                promoURL = GlobalVars.Instance.ThanksPromoPopups[GlobalVars.Instance.ThanksPromoIndex].PromoClickURL;
                break;
            default:
                action = GlobalVars.Instance.Promo[GlobalVars.Instance.PromoIndex].PromoAction;
                sku = GlobalVars.Instance.Promo[GlobalVars.Instance.PromoIndex].PromoSKU;
                amount = GlobalVars.Instance.Promo[GlobalVars.Instance.PromoIndex].PromoAmount;
                promoURL = GlobalVars.Instance.Promo[GlobalVars.Instance.PromoIndex].PromoClickURL;
                break;
        }       

        // Only Ad acts at once by opening the URL; BuyTries and Unlock report the start, BuyTries
        // also keeps the amount, and the purchase result arrives later through the callbacks.
        switch(action)
        {
            case "BuyTries":
                GoogleAnalyticsController.reportPromoSaleStartedEvent(sku, amount);
                PurchaseTriesAmount = amount;
                break;
            case "Unlock":
                GoogleAnalyticsController.reportPromoUnlockStartedEvent(sku);
                break;
            case "Ad":
                GoogleAnalyticsController.reportPromoBannerEvent(promoURL);
                Application.OpenURL(promoURL);
                break;
            default:
                break;
        }

        // Reported on every click, including unknown actions.
        GoogleAnalyticsController.reportPromoButtonEvent(action, GlobalVars.Instance.AdCounter);
    }
    public void PromoUnlockPurchaseCallback(string sku, bool success, string error)
    {
        if (success)
        {
            // Saved at once; this is the flag Awake checks to hide the tries counter on the next
            // load.
            GlobalVars.Instance.gameUnlocked = 1;
            GlobalVars.Instance.SaveData();
            TriesText.gameObject.SetActive(false);
            Screens[(int)ScreenTypes.IntroPromo].SetActive(false);
            Screens[(int)ScreenTypes.OOLPromo].SetActive(false);
            Screens[(int)ScreenTypes.ThanksPromo].SetActive(false);
            ButtonSelect(StartButton);

            //GA Promo Purchase
            GoogleAnalyticsController.reportPromoUnlockSuccessEvent(sku);
        }
    }
    public void TriesPromoPurchaseCallback(string sku, bool success, string error)
    {
        // On failure PurchaseTriesAmount is kept, so a later success still adds that amount.
        if (success)
        {
            // Adds the amount kept from the promo click: 5 Lives plus a 3-try promo gives 8.
            GlobalVars.Instance.Lives += PurchaseTriesAmount;
            GlobalVars.Instance.SaveData();
            GlobalVars.Instance.ThanksBypass = true;
            Screens[(int)ScreenTypes.IntroPromo].SetActive(false);
            Screens[(int)ScreenTypes.OOLPromo].SetActive(false);
            Screens[(int)ScreenTypes.ThanksPromo].SetActive(false);
            ButtonSelect(StartButton);

            //GA Promo Purchase Event
            GoogleAnalyticsController.reportPromoSaleSuccessEvent(sku, PurchaseTriesAmount);

            PurchaseTriesAmount = 0; // reset for future purchases
        }
    }
    public void OnUnlockPurchase() //used as callback from prices popup
    {
        //Track When the player tries to purchase the unlock game popup
        GoogleAnalyticsController.reportBuyUnlockEvent(GlobalVars.Instance.UnlockSku);
    }
    public void UnlockPurchaseCallback(string sku, bool success, string error)
    {
        if (success)
        {
            GlobalVars.Instance.gameUnlocked = 1;
            GlobalVars.Instance.SaveData();
            TriesText.gameObject.SetActive(false);
            // Closes only the OOL screen, whereas PromoUnlockPurchaseCallback closes the three
            // promo screens.
            Screens[(int)ScreenTypes.OOL].SetActive(false);
            ButtonSelect(StartButton);

            //Buy unlock success event
            GoogleAnalyticsController.reportBuyUnlockSuccessEvent(GlobalVars.Instance.UnlockSku);
        }
    }
}
