/*
 * Collects analytics reports from anywhere in the game through static methods and sends them
 * through Unity Analytics from one persistent object. Reports enter three static queues through
 * reportEvent, reportScreen and reportTransaction, and the many named wrappers only choose fixed
 * titles and pack game values into the category, action and label strings. Once a frame, Update
 * drains the queues in a fixed order and passes each report to AnalyticsEvent.Custom with the user
 * GUID, a UTC timestamp and the device model. Awake keeps the first controller alive across scene
 * loads and destroys any later copy, so only that first object drains the shared queues.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class GoogleAnalyticsController : MonoBehaviour
{
    /// <summary>
    /// Static and public so any code can queue reports without a reference to the controller; items
    /// wait here until a living controller's Update drains them, and nothing else removes them.
    /// Holds reportEvent items, which are sent before screens and transactions in each frame.
    /// </summary>
    public static Queue<GoogleReport> GoogleReports = new Queue<GoogleReport>();
    /// <summary>
    /// Screen views from reportScreen, drained after the event queue in the same frame.
    /// </summary>
    public static Queue<GoogleReport> GoogleScreens = new Queue<GoogleReport>();
    /// <summary>
    /// Transactions from reportTransaction, drained last in each frame.
    /// </summary>
    public static Queue<GoogleReport> GoogleTransactions = new Queue<GoogleReport>();
    /// <summary>
    /// Static, so it outlives scene loads and records that a controller has already claimed the
    /// persistent role; nothing sets it back to false, so a destroyed first controller is not
    /// replaced by a later one.
    /// </summary>
    private static bool created = false;
    /// <summary>
    /// Last language passed to reportLanguageClickEvent; it starts empty and is compared with each
    /// new selection to skip repeats.
    /// </summary>
    private static string prevLanguage = string.Empty;

    /// <summary>
    /// Called at send time in Update, not when a report is queued, so every report sent in a frame
    /// carries the GUID current at that moment.
    /// </summary>
    private string GetGUIDOrDebug()
    {
        return GlobalVars.Instance.UserGUID;
    }

    /// <summary>
    /// The first controller to wake marks itself persistent; any controller created after that
    /// destroys its own GameObject, so the shared queues keep a single drainer.
    /// </summary>
    private void Awake()
    {
        if (!created)
        {
            DontDestroyOnLoad(gameObject);
            created = true;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    // Sends what is queued, once a frame.
    private void Update()
    {
        // The array fixes the send order: all pending events, then all screens, then all
        // transactions. Each queue is emptied fully, so a burst of reports queued before this
        // frame's Update all goes out in that one Update.
        foreach (Queue<GoogleReport> queue in new[] { GoogleReports, GoogleScreens, GoogleTransactions })
        {
            while (queue.Count > 0)
            {
                GoogleReport report = queue.Dequeue();
                // Timestamp and device are taken at dequeue time, not at enqueue time; the "o"
                // format gives round-trip ISO 8601 text of the UTC time.
                reportUnityAnalytics(report.Title, report.Category, report.Action, report.Label, GetGUIDOrDebug(), DateTime.UtcNow.ToString("o"), SystemInfo.deviceModel);
            }
        }
    }

    /// <summary>
    /// Category becomes the custom event name, so any wrapper that appends a level, sku or URL to
    /// the category produces a separate event name for each value.
    /// </summary>
    private void reportUnityAnalytics(string unityTitle, string unityEvent, string unityAction, string unityLabel, string guid, string timestamp, string device)
    {
        // The title is both a parameter key and its value, so it must differ from the fixed keys
        // Event, Action, Label, GUID, Timestamp and Device, or the collection initializer throws
        // ArgumentException on the duplicate key; a null title throws as well.
        AnalyticsEvent.Custom(unityEvent, new Dictionary<string, object>
        {
            { unityTitle, unityTitle },
            { "Event", unityEvent },
            { "Action", unityAction },
            { "Label", unityLabel },
            { "GUID", guid },
            { "Timestamp", timestamp },
            { "Device", device }
        });
    }

    /// <summary>
    /// Most wrappers funnel here. The strings are built when the wrapper is called, so values such
    /// as TotalPlays reflect the moment of the call even though sending waits for Update.
    /// </summary>
    public static void reportEvent(string title, string category, string action, string label)
    {
        GoogleReport item = new GoogleReport();
        item.Title = title;
        item.Category = category;
        item.Action = action;
        item.Label = label;
        item.Value = 1;
        GoogleReports.Enqueue(item);
    }

    /// <summary>
    /// Screen views carry the fixed title "Screen" and the screen name as category, which Update
    /// uses as the event name; Action and Label stay null.
    /// </summary>
    public static void reportScreen(string screenName)
    {
        GoogleReport item = new GoogleReport();
        item.Title = "Screen";
        item.Category = screenName;
        GoogleScreens.Enqueue(item);
    }

    /// <summary>
    /// Every "$" is removed, not only a leading one, e.g. label "$4.99" is queued as "4.99". A null
    /// label throws NullReferenceException here, at call time.
    /// </summary>
    public static void reportTransaction(string category, string action, string label)
    {
        GoogleReport item = new GoogleReport();
        item.Category = category;
        item.Action = action;
        item.Label = label.Replace("$", string.Empty);
        item.Value = 1;
        item.Title = "Transaction";
        GoogleTransactions.Enqueue(item);
    }

    // Reporting methods - all follow the same pattern
    public static void reportMainMenuScreen() => reportScreen("Home");
    public static void reportStoreScreen() => reportScreen("Coins Store");
    public static void reportLivesStoreScreen() => reportScreen("Lives Store");
    public static void reportLampScreen() => reportScreen("Lamp Store");
    public static void reportSettingsScreen() => reportScreen("Settings");
    public static void reportHelpScreen() => reportScreen("Help");
    /// <summary>
    /// The stage number is appended, e.g. curStage 3 gives the screen and event name "Gameplay
    /// Stage 3".
    /// </summary>
    public static void reportGameplayScreen(int curStage) => reportScreen("Gameplay Stage " + curStage);
    public static void reportGameplayUnlockedScreen() => reportScreen("Gameplay Unlocked");
    public static void reportGameplayExtremeScreen() => reportScreen("Gameplay Extreme");
    public static void reportVersionScreen() => reportScreen("Version Check");
    public static void reportMaintenanceScreen() => reportScreen("Maintenance");
    public static void reportResultsScreen() => reportScreen("Results");
    public static void reportMoreGamesScreen() => reportScreen("More Games");
    public static void reportCodeEntryScreen() => reportScreen("Code Entry");
    public static void reportCharacterScreen() => reportScreen("Character Select");
    public static void reportOutOfLivesScreen() => reportScreen("Out Of Lives Unlock");
    public static void reportOutOfCoinsScreen() => reportScreen("Not Enough Coins");
    public static void reportExtremeUnlockScreen() => reportScreen("Extreme Unlock");
    public static void reportPromoScreen() => reportScreen("Promo Unlock");
    public static void reportFreeLivesScreen() => reportScreen("Free Lives");
    public static void reportThanksForPlayingScreen() => reportScreen("Thanks For Playing");
    public static void reportThanksPromoScreen() => reportScreen("Thanks Promo");
    public static void reportIntroPromoPopupScreen() => reportScreen("Intro Promo Popup");
    public static void reportCoinsPromoPopupScreen() => reportScreen("Coins Promo Popup");

    /// <summary>
    /// Besides the screen view, each call increments AdCounter and saves GlobalVars at once, so
    /// calling it more than once per popup display raises the persisted count and repeats the save.
    /// </summary>
    public static void reportOOLPromoPopupScreen()
    {
        reportScreen("OutOfLives Promo Popup");
        GlobalVars.Instance.AdCounter++;
        GlobalVars.Instance.SaveData();
    }

    /// <summary>
    /// Same side effect as reportOOLPromoPopupScreen: one AdCounter increment and one save per
    /// call.
    /// </summary>
    public static void reportPromoPopupScreen()
    {
        reportScreen("Promo Popup");
        GlobalVars.Instance.AdCounter++;
        GlobalVars.Instance.SaveData();
    }

    public static void reportTournamentEnterNameScreen() => reportScreen("Tournament Enter Name");
    public static void reportTournamentListScreen() => reportScreen("Tournament List");
    public static void reportTournamentDetailsScreen() => reportScreen("Tournament Details");
    public static void reportTournamentLeaderboardsScreen() => reportScreen("Tournament Leaderboard");
    public static void reportTournamentPrizeClaimScreen() => reportScreen("Tournament Prize Claim");
    public static void reportPlayLevelScreen() => reportScreen("Level Menu");
    public static void reportMapScreen() => reportScreen("Map");
    public static void reportWinScreen() => reportScreen("Win Results");
    public static void reportLoseScreen() => reportScreen("Lose Results");
    public static string LivesInfo() => "Lives: ";
    /// <summary>
    /// Reads TotalPlays at call time, e.g. 12 gives "Total plays: 12"; many wrappers below use it
    /// as action or label.
    /// </summary>
    public static string TotalPlaysInfo() => "Total plays: " + GlobalVars.Instance.TotalPlays;
    public static string TotalCoinsInfo() => "Total coins: ";
    public static string TotalLaunchesInfo() => "Total launches: " + GlobalVars.Instance.TotalLaunches;
    public static string LastScoreInfo() => "Last Score: ";
    public static string BestScoreInfo() => "Best Score: ";
    /// <summary>
    /// Most button wrappers pass LivesInfo as action and TotalPlaysInfo as label; title and
    /// category are the same fixed text unless a value is appended to the category.
    /// </summary>
    public static void reportPlayButtonEvent() => reportEvent("Play", "Play", LivesInfo(), TotalPlaysInfo());
    /// <summary>
    /// curStage 2 gives title "Replay" and event name "Replay 2".
    /// </summary>
    public static void reportReplayButtonEvent(int curStage) => reportEvent("Replay", "Replay " + curStage, LivesInfo(), TotalPlaysInfo());
    public static void reportHelpButtonEvent() => reportEvent("Help", "Help", LivesInfo(), TotalPlaysInfo());
    public static void reportSettingsButtonEvent() => reportEvent("Settings", "Settings", LivesInfo(), TotalPlaysInfo());
    public static void reportMoreGamesButtonEvent() => reportEvent("More Games", "More Games", LivesInfo(), TotalPlaysInfo());
    public static void reportCodeEntryButtonEvent() => reportEvent("Code Entry", "Code Entry", LivesInfo(), TotalPlaysInfo());
    public static void reportCodeEntrySuccessEvent(string code) => reportEvent("Code Entry Success", "Code Entry Success " + code, LivesInfo(), TotalPlaysInfo());
    public static void reportFacebookButtonEvent() => reportEvent("Facebook", "Facebook", LivesInfo(), TotalPlaysInfo());
    /// <summary>
    /// Index 1 with URL u gives category "More Games Banner 1 u", so the URL becomes part of the
    /// event name.
    /// </summary>
    public static void reportBannerButtonEvent(int index, string bannerurl) => reportEvent("More Games Banner", "More Games Banner " + index + " " + bannerurl, LivesInfo(), TotalPlaysInfo());
    public static void reportCornerBannerButtonEvent(int index, string bannerurl) => reportEvent("Results Corner Banner Ad", "Results Corner Banner Ad " + index + " " + bannerurl, LivesInfo(), TotalPlaysInfo());
    public static void reportPlayBannerButtonEvent(int index, string bannerurl) => reportEvent("Play Games Banner", "Play Games Banner " + index + " " + bannerurl, LivesInfo(), TotalPlaysInfo());
    public static void reportThanksBannerButtonEvent(int index, string bannerurl) => reportEvent("Thanks Banner", "Thanks Banner " + index + " " + bannerurl, LivesInfo(), TotalPlaysInfo());
    public static void reportBannerToStoreEvent() => reportEvent("Banner to Store", "Banner to Store", LivesInfo(), TotalPlaysInfo());
    public static void reportCornerBannerToStoreEvent() => reportEvent("Results Corner Banner to Store", "Results Corner Banner to Store", LivesInfo(), TotalPlaysInfo());
    public static void reportPlayBannerToStoreEvent() => reportEvent("Play Banner to Store", "Play Banner to Store", LivesInfo(), TotalPlaysInfo());
    /// <summary>
    /// The version number is embedded in the event name as "Launch App (" + version + ")", which
    /// splits launches by version; action and label carry the plays and launches counts.
    /// </summary>
    public static void reportLaunchAppEvent() => reportEvent("Launch App", "Launch App (" + GlobalVars.Instance.DEFAULTVERSIONUMBER + ")", TotalPlaysInfo(), TotalLaunchesInfo());
    /// <summary>
    /// Level 4 and score 900 give "Game Over 4 900"; hiscore is a float and is turned into text by
    /// string concatenation for the action.
    /// </summary>
    public static void reportGameOver(int level, int score, float hiscore) => reportEvent("Game Over", "Game Over " + level + " " + score, "HiScore: " + hiscore, LivesInfo());
    public static void reportGameOverCoins(ulong coinsCollected) => reportEvent("Game Over Coins", "Game Over Coins", "Coins collected: " + coinsCollected, LastScoreInfo());
    public static void reportOutOfLivesEvent() => reportEvent("Out of Lives", "Out of Lives", TotalPlaysInfo(), TotalLaunchesInfo());
    /// <summary>
    /// Shop and purchase wrappers put TotalPlaysInfo in the action and TotalLaunchesInfo in the
    /// label instead of the lives and plays pair.
    /// </summary>
    public static void reportBuyExitXButtonEvent() => reportEvent("Shop Exiting by X", "Shop Exiting by X", TotalPlaysInfo(), TotalLaunchesInfo());
    public static void reportBuyExitButtonEvent() => reportEvent("Shop Exiting by Cancel", "Shop Exiting by Cancel", TotalPlaysInfo(), TotalLaunchesInfo());
    public static void reportBuyExtremeExitXButtonEvent() => reportEvent("Shop Extreme Exiting by X", "Shop Extreme Exiting by X", TotalPlaysInfo(), TotalLaunchesInfo());
    public static void reportBuyExtremeExitButtonEvent() => reportEvent("Shop Extreme Exiting by Cancel", "Shop Extreme Exiting by Cancel", TotalPlaysInfo(), TotalLaunchesInfo());
    public static void reportBuyUnlockSuccessEvent(string sku) => reportEvent("Buy Unlock Success", "Buy Unlock Success " + sku, TotalPlaysInfo(), TotalLaunchesInfo());
    public static void reportBuyUnlockErrorEvent() => reportEvent("Buy Unlock Failed", "Buy Unlock Failed", TotalPlaysInfo(), TotalLaunchesInfo());
    public static void reportBuyExtremeErrorEvent() => reportEvent("Buy Extreme Failed", "Buy Extreme Failed", TotalPlaysInfo(), TotalLaunchesInfo());
    public static void reportBuyExtremeSuccessEvent() => reportEvent("Buy Extreme Success", "Buy Extreme Success", TotalPlaysInfo(), TotalLaunchesInfo());
    public static void reportBuyTriesEvent(string sku) => reportEvent("Buy Tries Started", "Buy Tries Started " + sku, TotalPlaysInfo(), TotalLaunchesInfo());
    /// <summary>
    /// This int-only overload and the (sku, amount) overload further down share the title "Buy
    /// Tries Success", but the other one puts LivesInfo and TotalPlaysInfo in action and label.
    /// </summary>
    public static void reportBuyTriesSuccessEvent(int amount) => reportEvent("Buy Tries Success", "Buy Tries Success " + amount, TotalPlaysInfo(), TotalLaunchesInfo());
    public static void reportBuyUnlockEvent(string coinsku) => reportEvent("Buy Unlock Started", "Buy Unlock Started " + coinsku, TotalPlaysInfo(), TotalLaunchesInfo());
    public static void reportBuyExtremeEvent(string coinsku) => reportEvent("Buy Extreme Started", "Buy Extreme Started " + coinsku, TotalPlaysInfo(), TotalLaunchesInfo());
    public static void reportBuyUnlockRestoredEvent() => reportEvent("Unlock Restored", "Unlock Restored", TotalPlaysInfo(), TotalLaunchesInfo());
    public static void reportBuyExtremeRestoredEvent() => reportEvent("Extreme Restored", "Extreme Restored", TotalPlaysInfo(), TotalLaunchesInfo());
    /// <summary>
    /// Action is the default version number; label is the current versionNumber followed by " from
    /// Version Screen".
    /// </summary>
    public static void reportVersionButtonEvent() => reportEvent("Version Update", "Version Update", GlobalVars.Instance.DEFAULTVERSIONUMBER.ToString(), GlobalVars.Instance.versionNumber + " from Version Screen");
    public static void reportResultsBannerEvent(string url) => reportEvent("Results Banner Selected", "Results Banner Selected: " + url, LivesInfo(), TotalPlaysInfo());
    public static void reportThanksBannerEvent(int index, string url) => reportEvent("Thanks Banner", "Thanks Banner " + index + "Selected: " + url, LivesInfo(), TotalPlaysInfo());
    public static void reportMainBannerEvent(string url) => reportEvent("Main Banner Selected", "Main Banner Selected: " + url, LivesInfo(), TotalPlaysInfo());
    
    /// <summary>
    /// Suppresses consecutive repeats only: selecting "en", "en", "fr", "en" reports three events.
    /// prevLanguage is updated on every call, whether or not it reported, and being static it
    /// persists across scene loads.
    /// </summary>
    public static void reportLanguageClickEvent(string language)
    {
        if (language != prevLanguage)
            reportEvent("Language Selected", "Language Selected: " + language, LivesInfo(), TotalPlaysInfo());
        prevLanguage = language;
    }

    /// <summary>
    /// The bool concatenates as "True" or "False", e.g. "Sound Toggle: True".
    /// </summary>
    public static void reportSoundToggleEvent(bool soundon) => reportEvent("Sound Toggle", "Sound Toggle: " + soundon, LivesInfo(), TotalPlaysInfo());

    /// <summary>
    /// The promo title is looked up at call time from PromoType, e.g. Launch with action "Buy"
    /// gives title "Launch Popup Selected" and event name "Launch Popup Selected: Buy". The action
    /// carries the adCount passed in, not AdCounter.
    /// </summary>
    public static void reportPromoButtonEvent(string promoAction, int adCount)
    {
        string promoTitle = GetPromoTitle();
        reportEvent(promoTitle + " Popup Selected", promoTitle + " Popup Selected: " + promoAction, "AdViewCount: " + adCount, TotalPlaysInfo());
    }

    /// <summary>
    /// These fixed-title variants ignore PromoType and always name their own popup.
    /// </summary>
    public static void reportIntroPromoButtonEvent(string promoAction, int adCount) => reportEvent("Promo Launch Selected", "Promo Launch Selected: " + promoAction, "AdViewCount: " + adCount, TotalPlaysInfo());
    public static void reportOOLPromoButtonEvent(string promoAction, int adCount) => reportEvent("Thanks Popup Selected", "Thanks Popup Selected: " + promoAction, "AdViewCount: " + adCount, TotalPlaysInfo());
    public static void reportCoinsPromoButtonEvent(string promoAction, int adCount) => reportEvent("Promo CoinsDeal Selected", "Promo CoinsDeal Selected: " + promoAction, "AdViewCount: " + adCount, TotalPlaysInfo());

    public static void reportPromoCloseEvent(string promoAction, int adCount)
    {
        string promoTitle = GetPromoTitle();
        reportEvent(promoTitle + " Popup Closed", promoTitle + " Popup Closed: " + promoAction, "AdViewCount: " + adCount, TotalPlaysInfo());
    }

    public static void reportPromoSaleStartedEvent(string sku, int amount)
    {
        string promoTitle = GetPromoTitle();
        reportEvent(promoTitle + " Popup Sale Started", promoTitle + " Popup Sale Started: " + sku, "Amount: " + amount, TotalPlaysInfo());
    }

    public static void reportPromoSaleSuccessEvent(string sku, int amount)
    {
        string promoTitle = GetPromoTitle();
        reportEvent(promoTitle + " Popup Sale Success", promoTitle + " Popup Sale Success: " + sku, "Amount: " + amount, TotalPlaysInfo());
    }

    public static void reportIntroPromoSaleStartedEvent(string sku, int amount) => reportEvent("Intro Promo Sale Started", "Intro Promo Sale Started: " + sku, "Amount: " + amount, TotalPlaysInfo());
    public static void reportIntroPromoSaleSuccessEvent(string sku, int amount) => reportEvent("Intro Promo Sale Success", "Intro Promo Sale Success: " + sku, "Amount: " + amount, TotalPlaysInfo());
    /// <summary>
    /// This pair and the Thanks pair just below build identical reports, so the two sources cannot
    /// be told apart once sent.
    /// </summary>
    public static void reportOOLPromoSaleStartedEvent(string sku, int amount) => reportEvent("Thanks Popup Sale Started", "Thanks Popup Sale Started: " + sku, "Amount: " + amount, TotalPlaysInfo());
    public static void reportOOLPromoSaleSuccessEvent(string sku, int amount) => reportEvent("Thanks Popup Sale Success", "Thanks Popup Sale Success: " + sku, "Amount: " + amount, TotalPlaysInfo());
    public static void reportThanksPromoSaleStartedEvent(string sku, int amount) => reportEvent("Thanks Popup Sale Started", "Thanks Popup Sale Started: " + sku, "Amount: " + amount, TotalPlaysInfo());
    public static void reportThanksPromoSaleSuccessEvent(string sku, int amount) => reportEvent("Thanks Popup Sale Success", "Thanks Popup Sale Success: " + sku, "Amount: " + amount, TotalPlaysInfo());

    public static void reportPromoUnlockStartedEvent(string sku)
    {
        string promoTitle = GetPromoTitle();
        reportEvent(promoTitle + " Popup Unlock Started", promoTitle + " Popup Unlock Started: " + sku, LivesInfo(), TotalPlaysInfo());
    }

    public static void reportOOLPromoUnlockStartedEvent(string sku) => reportEvent("Thanks Popup Unlock Started", "Thanks Popup Unlock Started: " + sku, LivesInfo(), TotalPlaysInfo());

    public static void reportPromoUnlockSuccessEvent(string sku)
    {
        string promoTitle = GetPromoTitle();
        reportEvent(promoTitle + " Popup Unlock Success", promoTitle + " Popup Unlock Success: " + sku, LivesInfo(), TotalPlaysInfo());
    }

    public static void reportPromoBannerEvent(string url)
    {
        string promoTitle = GetPromoTitle();
        reportEvent(promoTitle + " Popup Ad", promoTitle + " Popup Ad: " + url, LivesInfo(), TotalPlaysInfo());
    }

    /// <summary>
    /// sku and dealAmount are joined with no separator, e.g. "coins100" and "x2" give "... Deal
    /// Started: coins100x2"; the banner deal wrappers further down insert a space instead.
    /// </summary>
    public static void reportBuyPromoDealStartedEvent(string sku, string dealAmount)
    {
        string promoTitle = GetPromoTitle();
        reportEvent(promoTitle + " Popup Deal Started", promoTitle + " Popup Deal Started: " + sku + dealAmount, LivesInfo(), TotalPlaysInfo());
    }

    public static void reportBuyPromoDealSuccessEvent(string sku, string dealAmount)
    {
        string promoTitle = GetPromoTitle();
        reportEvent(promoTitle + " Popup Deal Success", promoTitle + " Popup Deal Success: " + sku + dealAmount, LivesInfo(), TotalPlaysInfo());
    }

    public static void reportOOLPromoBannerEvent(string url) => reportEvent("Thanks Popup CrossPromote", "Thanks Popup CrossPromote: " + url, LivesInfo(), TotalPlaysInfo());

    public static void reportPromoToStoreEvent()
    {
        string promoTitle = GetPromoTitle();
        reportEvent(promoTitle + " Popup To Store", promoTitle + " Popup To Store", LivesInfo(), TotalPlaysInfo());
    }

    public static void reportOOLPromoToStoreEvent() => reportEvent("Thanks Popup To Store", "Thanks Popup To Store", LivesInfo(), TotalPlaysInfo());
    public static void reportTournamentButtonEvent() => reportEvent("Tournament List", "Tournament List", LivesInfo(), TotalPlaysInfo());
    public static void reportTournamentDetailsButtonEvent() => reportEvent("Tournament Details", "Tournament Details", LivesInfo(), TotalPlaysInfo());
    public static void reportTournamentLeaderboardsButtonEvent() => reportEvent("Tournament Leaderboard", "Tournament Leaderboard", LivesInfo(), TotalPlaysInfo());
    public static void reportTournamentPrizeClaimButtonEvent() => reportEvent("Tournament Prize Claim", "Tournament Prize Claim", LivesInfo(), TotalPlaysInfo());
    public static void reportTournamentPlayButtonEvent() => reportEvent("Tournament Play", "Tournament Play", LivesInfo(), TotalPlaysInfo());
    public static void reportPlayFromOOCEvent() => reportEvent("Play from OOC", "Play from OOC", LivesInfo(), TotalPlaysInfo());
    public static void reportPlayFromTournamentEvent() => reportEvent("Play from Tournament", "Play from Tournament", LivesInfo(), TotalPlaysInfo());
    public static void reportStoreButtonEvent() => reportEvent("Store", "Store", LivesInfo(), TotalPlaysInfo());

    /// <summary>
    /// The index maps through GetLampName, e.g. 2 gives "Lamp Vine"; an index outside 0 to 3 gives
    /// "Lamp " with a trailing space.
    /// </summary>
    public static void reportLampButtonEvent(int lamp)
    {
        string lampName = GetLampName(lamp);
        reportEvent("Lamp", "Lamp " + lampName, LivesInfo(), TotalPlaysInfo());
    }

    public static void reportLivesButtonEvent() => reportEvent("Recharge Open", "Recharge Open", LivesInfo(), TotalPlaysInfo());
    public static void reportCharacterSelectButtonEvent() => reportEvent("Character Select", "Character Select", LivesInfo(), TotalPlaysInfo());
    public static void reportResultsPlayBannerEvent(string action) => reportEvent("Play banner", "Play banner " + action, LivesInfo(), TotalPlaysInfo());
    public static void reportCrossPromoteBannerEvent(string action) => reportEvent("Results corner banner", "Results corner banner " + action, LivesInfo(), TotalPlaysInfo());
    /// <summary>
    /// sku and amount are space-separated in the event name, e.g. "Buy Coins Started pack 500".
    /// </summary>
    public static void reportBuyCoinsStartedEvent(string sku, int amount) => reportEvent("Buy Coins Started", "Buy Coins Started " + sku + " " + amount, LivesInfo(), TotalPlaysInfo());
    public static void reportBuyCoinsSuccessEvent(string sku, int amount) => reportEvent("Buy Coins Success", "Buy Coins Success " + sku + " " + amount, LivesInfo(), TotalPlaysInfo());
    public static void reportBuyTriesSuccessEvent(string sku, int amount) => reportEvent("Buy Tries Success", "Buy Tries Success " + sku + " " + amount, LivesInfo(), TotalPlaysInfo());
    public static void reportBuyBannerDealStartedEvent(string sku, string amount) => reportEvent("Results Corner Banner Deal Started", "Results Corner Banner Deal Started " + sku + " " + amount, LivesInfo(), TotalPlaysInfo());
    public static void reportBuyBannerDealSuccessEvent(string sku, string amount) => reportEvent("Results Corner Banner Deal Success", "Results Corner Banner Deal Success " + sku + " " + amount, LivesInfo(), TotalPlaysInfo());
    public static void reportBuyBannerResultsStartedEvent(string sku, string amount) => reportEvent("Play Banner Deal Started", "Play Banner Deal Started " + sku + " " + amount, LivesInfo(), TotalPlaysInfo());
    public static void reportBuyBannerResultsSuccessEvent(string sku, string amount) => reportEvent("Play Banner Deal Success", "Play Banner Deal Success " + sku + " " + amount, LivesInfo(), TotalPlaysInfo());
    /// <summary>
    /// The level appears in both title and category: level 5, 3 stars, score 1200 give title "Level
    /// 5 Win Stars", event name "Level 5 Win Stars: 3" and action "Score: 1200".
    /// </summary>
    public static void reportWinEvent(int level, int stars, int score) => reportEvent("Level " + level + " Win Stars", "Level " + level + " Win Stars: " + stars, "Score: " + score, TotalPlaysInfo());
    public static void reportLevelSelectedEvent(int level) => reportEvent("Level Selected", "Level Selected: " + level, LivesInfo(), TotalPlaysInfo());
    public static void reportRechargeEvent() => reportEvent("Lives Recharge Purchased", "Lives Recharge Purchased", LivesInfo(), TotalPlaysInfo());
    public static void reportTimeRechargeEvent() => reportEvent("Lives Recharge by Time", "Lives Recharge by Time", LivesInfo(), TotalPlaysInfo());
    /// <summary>
    /// Powerup reports put the level in the action and the coins in the label, e.g. "Level: 7" and
    /// "Coins: 50".
    /// </summary>
    public static void reportPowerupSelectedEvent(string name, int coins, int level) => reportEvent("Powerup Selected", "Powerup Selected: " + name, "Level: " + level, "Coins: " + coins);
    public static void reportPowerupPurchasedEvent(string name, int coins, int level) => reportEvent("Powerup Purchased", "Powerup Purchased: " + name, "Level: " + level, "Coins: " + coins);
    public static void reportSwapEvent(int level) => reportEvent("Swap", "Swap", "Level: " + level, TotalPlaysInfo());
    /// <summary>
    /// Category and action both carry the level: level 3 gives "Gameplay 3" and "Level: 3".
    /// </summary>
    public static void reportGameStart(int level) => reportEvent("Gameplay", "Gameplay " + level, "Level: " + level, TotalPlaysInfo());

    /// <summary>
    /// Mutable field bag carried from the report methods to Update, where Category becomes the
    /// event name and Title both a parameter key and its value.
    /// </summary>
    public class GoogleReport
    {
        public string Title;
        public string Category;
        public string Action;
        public string Label;
        public int Value;
    }

    // Helper methods for promo titles and lamp names
    private static string GetPromoTitle()
    {
        // PromoType is read at call time, so promo reports follow whichever popup type is current;
        // any value not listed falls back to "Results" and cannot be told apart from the Results
        // type.
        switch (GlobalVars.Instance.PromoType)
        {
            case GlobalVars.PromoTypes.Launch: return "Launch";
            case GlobalVars.PromoTypes.Results: return "Results";
            case GlobalVars.PromoTypes.OOL: return "OOL";
            case GlobalVars.PromoTypes.Thanks: return "Thanks";
            default: return "Results";
        }
    }

    private static string GetLampName(int lamp)
    {
        // Indices 0 to 3 map to lamp names; any other index, negatives included, returns an empty
        // string.
        switch (lamp)
        {
            case 0: return "Fire";
            case 1: return "Blast";
            case 2: return "Vine";
            case 3: return "Water";
            default: return string.Empty;
        }
    }
}
