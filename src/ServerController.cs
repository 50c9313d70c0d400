/*
 * Downloads three JSON configuration documents (admin, game data and promos), copies their values
 * into the shared GlobalVars singleton, and starts coroutines that fetch banner and promo images.
 * Each Get method sets GlobalVars.Instance.IsLoading to a loading state and starts a coroutine.
 * When the download finishes, the coroutine parses the server text, or the built-in default string
 * if the request failed. The parser then moves IsLoading to the matching finished state, which the
 * caller can poll. The admin parse creates the shared SKU list that the data and promo parsers
 * later add to, so admin data must be loaded first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using System.IO; 

public class ServerController : MonoBehaviour {
	/// <summary>
	/// Holds the coroutine most recently started by GetAdminData, GetGameData or GetPromoData; each
	/// call overwrites it.
	/// </summary>
	Coroutine Loading;
	/// <summary>
	/// Default admin document, parsed when the admin download fails; a successful download replaces
	/// it with the server text. It has the layout parseAdminJSON reads, with one Features entry and
	/// one Ads entry.
	/// </summary>
	string jsonAdmin = "{\r\n    \"AdminFileVersion\": \"1\",\r\n    \"Features\": [\r\n    {\r\n        \"ServerMaintenance\": \"off\",\r\n        \"Sales\": \"on\",\r\n\t\"PromoVersion\": \"53\", \r\n\t\"PromoFileName\": \"promo1.txt\",\r\n\t\"PromoFileName2\": \"promo3.txt\",\r\n\t\"PromoFileName3\": \"promo4.txt\",\r\n        \"ForcedUpdate\": [\r\n\t\t{\r\n            \"Flag\": \"on\",\r\n            \"Data\": \"1110011\"\r\n        }\r\n\t\t],\r\n        \"DataAccess\": [\r\n\t\t{\r\n            \"Flag\": \"on\",\r\n            \"Data\": \"http://files.example/android/datafiles/amazon/tower/\"\r\n\t\t}\r\n    \t],\r\n        \"Ads\": [\r\n\t\t{\r\n            \"Flag\": \"on\",\r\n\"BannersToShow\": \"4\",\r\n\"BannersCrossToShow\": \"5\",\r\n\"BannersCrossStart\": \"2\",\r\n\"BannersCrossEvery\": \"2\",\r\n            \"Banners\": [\t\t\t\r\n\t\t\t{\r\n                \"id\": \"4\",\r\n                \"bannerurl\": \"https://www.amazon.com/gp/mas/dl/android?p=com.gamecomobile.mermaidpop\",\r\n                \"bannerTVurl\": \"https://www.amazon.com/gp/mas/dl/android?p=com.gamecomobile.mermaidpop\",\r\n                \"imageurl\": \"http://files.example/android/adfiles/amazon/adpop.jpg\"\r\n            },\r\n\t\t\t{\r\n                \"id\": \"1\",\r\n                \"bannerurl\": \"https://www.amazon.com/gp/mas/dl/android?p=com.gamecomobile.switchyroad\",\r\n                \"bannerTVurl\": \"https://www.amazon.com/gp/mas/dl/android?p=com.gamecomobile.switchyroad\",\r\n                \"imageurl\": \"http://files.example/android/adfiles/amazon/adswitchy.png\"\r\n            },\r\n\t\t{\r\n                \"id\": \"1\",\r\n                \"bannerurl\": \"https://www.amazon.com/gp/mas/dl/android?p=com.gamecomobile.rallyroad\",\r\n                \"bannerTVurl\": \"https://www.amazon.com/gp/mas/dl/android?p=com.gamecomobile.rallyroad\",\r\n                \"imageurl\": \"http://files.example/android/adfiles/amazon/adrally.png\"\r\n            },\r\n\t\t{\r\n                \"id\": \"1\",\r\n                \"bannerurl\": \"https://www.amazon.com/gp/mas/dl/android?p=com.gamecomobile.twisterroad\",\r\n                \"bannerTVurl\": \"https://www.amazon.com/gp/mas/dl/android?p=com.gamecomobile.twisterroad\",\r\n                \"imageurl\": \"http://files.example/android/adfiles/amazon/adtwister.jpg\"\r\n            }\r\n            ],\r\n\t\t\"BannersCross\":[\r\n\t\t{\r\n\t\t\t\"id\": \"1\",\r\n                \"bannerurl\": \"https://www.amazon.com/gp/mas/dl/android?p=com.gamecomobile.wokrabbitamzfiretv\",\r\n                \"bannerTVurl\": \"https://www.amazon.com/gp/mas/dl/android?p=com.gamecomobile.wokrabbitamzfiretv\",\r\n                \"imageurl\": \"http://files.example/android/adfiles/amazon/corner/wokbanner.png\",\r\n\t\t\"action\": \"banner\"\r\n\t\t},\r\n\t\t{\r\n\t\t\t\"id\": \"4\",\r\n                \"bannerurl\": \"https://www.amazon.com/gp/mas/dl/android?p=com.gamecomobile.mermaidpop\",\r\n                \"bannerTVurl\": \"https://www.amazon.com/gp/mas/dl/android?p=com.gamecomobile.mermaidpop\",\r\n                \"imageurl\": \"http://files.example/android/adfiles/amazon/corner/popbanner.jpg\",\r\n\t\t\"action\": \"banner\"\r\n\t\t},\r\n\t\t{\r\n\t\t\t\"id\": \"4\",\r\n                \"bannerurl\": \"https://www.amazon.com/gp/mas/dl/android?p=com.gamecomobile.switchyroad\",\r\n                \"bannerTVurl\": \"https://www.amazon.com/gp/mas/dl/android?p=com.gamecomobile.switchyroad\",\r\n                \"imageurl\": \"http://files.example/android/adfiles/amazon/corner/switchybanner.png\",\r\n\t\t\"action\": \"banner\"\r\n\t\t},\r\n\t\t{\r\n\t\t\t\"id\": \"3\",\r\n                \"bannerurl\": \"https://www.amazon.com/gp/mas/dl/android?p=com.gamecomobile.rallyroad\",\r\n                \"bannerTVurl\": \"https://www.amazon.com/gp/mas/dl/android?p=com.gamecomobile.rallyroad\",\r\n                \"imageurl\": \"http://files.example/android/adfiles/amazon/corner/rallybanner.png\",\r\n\t\t\"action\": \"banner\"\r\n\t\t},\t\t\r\n\t\t{\r\n                \"id\": \"2\",\r\n                \"bannerurl\": \"https://www.amazon.com/gp/mas/dl/android?p=com.gamecomobile.twisterroad\",\r\n                \"bannerTVurl\": \"https://www.amazon.com/gp/mas/dl/android?p=com.gamecomobile.twisterroad\",\r\n                \"imageurl\": \"http://files.example/android/adfiles/amazon/corner/twisterbanner.jpg\",\r\n\t\t\"action\": \"banner\"\r\n            }\r\n        ],\r\n\t\t\"Note\": \"ResultsBannerSkips1st\",\r\n            \"ResultsBanners\": [\r\n{\r\n                \"id\": \"1\",\r\n                \"bannerurl\": \"https://www.amazon.com/gp/mas/dl/android?p=com.gamecomobile.rallyroad\",\r\n                \"bannerTVurl\": \"https://www.amazon.com/gp/mas/dl/android?p=com.gamecomobile.rallyroad\",\r\n                \"imageurl\": \"http://files.example/android/adfiles/amazon/adrally.png\",\r\n\t\t\"PromoAction\": \"Ad\",\r\n\t\t\"PromoSku\": \"\",\r\n\t\t\"PromoAmount\": \"0\"\r\n            },\r\n\t    {\r\n                \"id\": \"1\",\r\n                \"bannerurl\": \"https://www.amazon.com/gp/mas/dl/android?p=com.gamecomobile.mermaidpop\",\r\n                \"bannerTVurl\": \"https://www.amazon.com/gp/mas/dl/android?p=com.gamecomobile.mermaidpop\",\r\n                \"imageurl\": \"http://files.example/android/adfiles/amazon/adpop.jpg\",\r\n\t\t\"PromoAction\": \"Ad\",\r\n\t\t\"PromoSku\": \"\",\r\n\t\t\"PromoAmount\": \"0\"\r\n            },\t    \r\n\t\t\t{\r\n                \"id\": \"2\",\r\n                \"bannerurl\": \"https://www.amazon.com/gp/mas/dl/android?p=com.gamecomobile.wokrabbitamzfiretv\",\r\n                \"bannerTVurl\": \"https://www.amazon.com/gp/mas/dl/android?p=com.gamecomobile.wokrabbitamzfiretv\",\r\n                \"imageurl\": \"http://files.example/android/adfiles/amazon/adwok.png\",\r\n\t\t\"PromoAction\": \"Ad\",\r\n\t\t\"PromoSku\": \"\",\r\n\t\t\"PromoAmount\": \"0\"\r\n            },\t\r\n\t\t{\r\n                \"id\": \"1\",\r\n                \"bannerurl\": \"https://www.amazon.com/gp/mas/dl/android?p=com.gamecomobile.pandajump\",\r\n                \"bannerTVurl\": \"https://www.amazon.com/gp/mas/dl/android?p=com.gamecomobile.pandajump\",\r\n                \"imageurl\": \"http://files.example/android/adfiles/amazon/adpanda.png\",\r\n\t\t\"PromoAction\": \"Ad\",\r\n\t\t\"PromoSku\": \"\",\r\n\t\t\"PromoAmount\": \"0\"\r\n            },\r\n\t    {\r\n                \"id\": \"4\",\r\n                \"bannerurl\": \"https://www.amazon.com/gp/mas/dl/android?p=com.gamecomobile.frostyjumptv\",\r\n                \"bannerTVurl\": \"https://www.amazon.com/gp/mas/dl/android?p=com.gamecomobile.frostyjumptv\",\r\n                \"imageurl\": \"http://files.example/android/adfiles/amazon/adfrosty.png\",\r\n\t\t\"PromoAction\": \"Ad\",\r\n\t\t\"PromoSku\": \"\",\r\n\t\t\"PromoAmount\": \"0\"\r\n            }\r\n            ]\r\n\t}\r\n        ]\r\n }\r\n ]   \r\n    \r\n}";
	/// <summary>
	/// Default promo document with Promos, OOLPromos and ThanksPromos arrays. parsePromoJSON
	/// replaces it with the cached promo file when that file exists.
	/// </summary>
	string jsonPromo = "{ \r\n\"Promos\":[\r\n{\r\n\t\"PromoOn\": \"0\", \r\n\t\"PromoStart\": \"5\",\r\n\t\"PromoEvery\": \"4\",\r\n\t\"PromoImageURL\": \"http://files.example/android/adfiles/amazon/switchyroad/switchy20190614.jpg\",\r\n\t\"PromoAction\": \"BuyCoins\",\r\n\t\"PromoClickURL\": \"\",\r\n\t\"PromoButtonText\": \"Buy Now!\",\r\n\t\"PromoAmount\": \"100\", \r\n\t\"PromoSKU\": \"\",\r\n\t\"PromoPrice\": \"$2.99\",\r\n\t\"PromoButtonX\": \"0\",\r\n\t\"PromoButtonY\": \"-444\",\r\n\t\"PromoButtonWidth\": \"548\",\r\n\t\"PromoButtonHeight\": \"200\",\r\n\t\"PromoButton1X\": \"-0.2\",\r\n\t\"PromoButton1Y\": \"-0.09\", \r\n\t\"PromoButton1Width\": \"233\",\r\n\t\"PromoButton1Height\": \"64\",\r\n\t\"PromoButton2X\": \"0.2\",\r\n\t\"PromoButton2Y\": \"-0.09\",\r\n\t\"PromoButton2Width\": \"233\",\r\n\t\"PromoButton2Height\": \"64\"\r\n}, \r\n{ \r\n\t\"PromoOn\": \"0\", \r\n\t\"PromoStart\": \"4\",\r\n\t\"PromoEvery\": \"4\",\r\n\t\"PromoImageURL\": \"http://files.example/android/adfiles/amazon/switchyroad/switchyunlock.jpg\",\r\n\t\"PromoAction\": \"Unlock\",\r\n\t\"PromoClickURL\": \"\",\r\n\t\"PromoButtonText\": \"Buy Now!\",\r\n\t\"PromoAmount\": \"50\", \r\n\t\"PromoSKU\": \"\",\r\n\t\"PromoPrice\": \"$5.99\",\r\n\t\"PromoButtonX\": \"0\",\r\n\t\"PromoButtonY\": \"-444\",\r\n\t\"PromoButtonWidth\": \"548\",\r\n\t\"PromoButtonHeight\": \"200\",\r\n\t\"PromoButton1X\": \"-284\",\r\n\t\"PromoButton1Y\": \"-156\", \r\n\t\"PromoButton1Width\": \"233\",\r\n\t\"PromoButton1Height\": \"64\",\r\n\t\"PromoButton2X\": \"284\",\r\n\t\"PromoButton2Y\": \"-156\",\r\n\t\"PromoButton2Width\": \"233\",\r\n\t\"PromoButton2Height\": \"64\"\r\n}\r\n],\r\n\"OOLPromos\":[ \r\n{\r\n\t\"PromoOn\": \"0\", \r\n\t\"PromoStart\": \"4\",\r\n\t\"PromoEvery\": \"4\",\r\n\t\"PromoImageURL\": \"http://files.example/android/adfiles/amazon/switchyroad/switchy20190614.jpg\",\r\n\t\"PromoAction\": \"BuyCoins\",\r\n\t\"PromoClickURL\": \"\",\r\n\t\"PromoButtonText\": \"Buy Now!\",\r\n\t\"PromoAmount\": \"100\", \r\n\t\"PromoSKU\": \"\",\r\n\t\"PromoPrice\": \"$2.99\",\r\n\t\"PromoButtonX\": \"0\",\r\n\t\"PromoButtonY\": \"-444\",\r\n\t\"PromoButtonWidth\": \"548\",\r\n\t\"PromoButtonHeight\": \"200\",\r\n\t\"PromoButton1X\": \"-0.2\",\r\n\t\"PromoButton1Y\": \"-0.09\", \r\n\t\"PromoButton1Width\": \"233\",\r\n\t\"PromoButton1Height\": \"64\",\r\n\t\"PromoButton2X\": \"0.2\",\r\n\t\"PromoButton2Y\": \"-0.09\",\r\n\t\"PromoButton2Width\": \"233\",\r\n\t\"PromoButton2Height\": \"64\"\r\n}\r\n],\r\n\"ThanksPromos\":[\r\n\t{\r\n\t\"PromoOn\": \"0\", \r\n\t\"PromoStart\": \"8\",\r\n\t\"PromoEvery\": \"5\",\r\n\t\"PromoImageURL\": \"http://files.example/android/adfiles/amazon/cross/popcross.jpg\",\r\n\t\"PromoAction\": \"Ad\", \r\n\t\"PromoClickURL\": \"https://www.amazon.com/gp/mas/dl/android?p=com.gamecomobile.mermaidpop\",\r\n\t\"PromoButtonText\": \"Download Now!\",\r\n\t\"PromoSKU\": \"\",\r\n\t\"PromoPrice\": \"$1.99\", \r\n\t\"PromoButtonX\": \"0\",\r\n\t\"PromoButtonY\": \"-482\",\r\n\t\"PromoButtonWidth\": \"548\",\r\n\t\"PromoButtonHeight\": \"200\",\r\n\t\"PromoButton1X\": \"-0.2\",\r\n\t\"PromoButton1Y\": \"-0.09\", \r\n\t\"PromoButton1Width\": \"233\",\r\n\t\"PromoButton1Height\": \"64\",\r\n\t\"PromoButton2X\": \"0.2\",\r\n\t\"PromoButton2Y\": \"-0.09\",\r\n\t\"PromoButton2Width\": \"233\",\r\n\t\"PromoButton2Height\": \"64\"\r\n\t}\r\n\t]\r\n}";
	/// <summary>
	/// Default game data document, parsed when the data download fails; a successful download
	/// replaces it with the server text.
	/// </summary>
	string jsonData = "{\r\n    \"googleAnalyticsDebug\": \"off\",\r\n    \"startingLives\": \"8\", \r\n\t\"freeLives\": \"5\", \r\n\"freeTries\": \"5\",  \r\n\t\"freeLivesNextDay\": \"1\", \r\n\t\"freeLivesMinutes\": \"480\",\r\n\t\"MaxLives\": \"5\",\r\n    \"LivesVersion\": \"3\",\r\n    \"UnlockSku\": \"ttpremium199\", \r\n    \"RegularPriceSku\": \"\",\r\n    \"ExtremeSku\": \"\", \r\n    \"ExtremeRegularSku\": \"\",\r\n\t\"DealSku\": \"\", \r\n    \"SaleOn\": \"0\", \r\n    \"ExtremeSaleOn\": \"0\", \r\n\t\"TriesSku\": \"\",\r\n\t\"TriesAmount\": \"20\",\r\n\"PriceDeal\": \"$1.99\",\r\n\t\"DealAmount\": \"50\",\r\n\t\"PriceUnlock\": \"$1.99\",\r\n\t\"PriceTries\": \"$0.99\",\r\n\t\"NotificationsDay1\": \"1\",\r\n\t\"NotificationsDay2\": \"3\",\r\n\t\"NotificationsDay3\": \"6\",\r\n\"StartingScoreThreshold\": \"10\",\r\n\"NewSpeedsThreshold\": \"20\", \r\n\"CheckIndex\": \"4\",\r\n\"ThanksToPromoFlag\": \"1\",\r\n    \"Speeds\": [\r\n\t\"0.34\",\r\n        \"0.32\",\r\n        \"0.30\",\r\n        \"0.27\",\r\n        \"0.23\",\r\n        \"0.20\",\r\n        \"0.18\",\r\n        \"0.16\",\r\n\t\"0.14\",\r\n        \"0.13\"\r\n    ],\r\n\"Speeds20\": [\r\n\t\"0.34\",\r\n        \"0.32\",\r\n\t\"0.30\",\r\n        \"0.27\",\r\n        \"0.24\",\r\n        \"0.22\",\r\n        \"0.20\",\r\n        \"0.18\",\r\n        \"0.16\"\r\n    ],\r\n\"ExtremeSpeeds\": [\r\n        \"0.17\",\r\n        \"0.16\",\r\n\t\"0.14\",\r\n        \"0.12\"\r\n    ],\r\n    \"SpeedMilestones\": [\r\n        \"0\",\r\n\t\"3\",\r\n\t\"10\",\r\n\t\"20\",\r\n\t\"30\",\r\n        \"40\",\r\n        \"50\",\r\n\t\"75\",\r\n\t\"100\",\r\n\t\"300\"\r\n    ],\r\n    \"Speed20Milestones\": [\r\n        \"0\",\r\n\t\"10\",\r\n\t\"20\",\r\n        \"30\",\r\n        \"40\",\r\n\t\"50\",\r\n\t\"70\",\r\n\t\"100\",\r\n\t\"300\"\r\n    ],\r\n    \"ExtremeSpeedMilestones\": [\r\n        \"0\",\r\n        \"25\",\r\n        \"50\",\r\n\t\"75\" \r\n    ],\r\n    \"EasySpeeds\": [\r\n\t\"0.38\",\r\n        \"0.36\",\r\n        \"0.34\",\r\n        \"0.31\",\r\n        \"0.27\",\r\n        \"0.24\",\r\n        \"0.22\",\r\n        \"0.20\",\r\n\t\"0.18\",\r\n        \"0.16\"\r\n    ],\r\n\"EasySpeedMilestones\": [\r\n        \"0\",\r\n\t\"3\",\r\n\t\"10\",\r\n\t\"20\",\r\n\t\"30\",\r\n        \"40\",\r\n        \"50\",\r\n\t\"75\",\r\n\t\"100\",\r\n\t\"300\"\r\n    ],\r\n\"TutorialSpeedMilestones\": [\r\n\t\"12\",\r\n\t\"22\",\r\n\t\"32\",\r\n\t\"42\",\r\n\t\"52\",\r\n\t\"77\",\r\n        \"102\",\r\n        \"302\"\r\n    ],\r\n\t\"Codes\": [\r\n\t\t\t{\r\n                \"id\": \"1\",\r\n                \"code\": \"branedex\",\r\n                \"tries\": \"5\"\r\n            }, \r\n\t\t\t{\r\n                \"id\": \"2\",\r\n                \"code\": \"primeday\",\r\n                \"tries\": \"5\"\r\n            }, \r\n\t\t\t{\r\n                \"id\": \"3\",\r\n                \"code\": \"playslots\",\r\n                \"tries\": \"5\"\r\n            }     \r\n            ]\r\n        \r\n} ";
	/// <summary>
	/// Static, so it is shared by every instance and survives scene loads; it marks that one
	/// controller already exists.
	/// </summary>
	private static bool created = false;
	/// <summary>
	/// Keeps the first controller alive across scene loads and destroys any later copy, for example
	/// one created when a scene that contains it is loaded again.
	/// </summary>
	void Awake(){
		if (!created) {
			DontDestroyOnLoad (this.gameObject);
			created = true;
		} else {
			Destroy (this.gameObject);
		}
	}
	/// <summary>
	/// Starts the admin download; the caller polls IsLoading until it reaches LoadingAdminFinished.
	/// </summary>
	public void GetAdminData()
	{
		Debug.Log ("Amazontrack GetAdminData");
		// The state is set before the coroutine starts, so getAdminJSON's check after the download
		// sees LoadingAdmin unless other code changed the state while the request ran.
		GlobalVars.Instance.IsLoading = GlobalVars.LoadingState.LoadingAdmin;
		Loading = StartCoroutine (getAdminJSON ());
	}
	IEnumerator getAdminJSON()
	{
		Debug.Log ("Amazontrack getAdminJSON");
		// The URL comes from GlobalVars; this coroutine only issues the request and waits for it.
		WWW www = new WWW(GlobalVars.Instance.GetAdminURL());
		yield return www;
		// If the loading state changed during the download, the result is dropped: nothing is
		// parsed, no banners are loaded and the state is left as it is.
		if (GlobalVars.Instance.IsLoading == GlobalVars.LoadingState.LoadingAdmin)
		{
			// A null error means the request succeeded, so the server text replaces the built-in
			// default before parsing.
			if (www.error == null)
			{
				jsonAdmin = www.text;
				Debug.Log("DataFile parseAdminJSON");
				parseAdminJSON();
			}
			else
			{
				// On failure the built-in default admin text is parsed, so the game still gets
				// banners and flags. ServerError is set only after the parse returns, and
				// parsePromoJSON later uses it to switch promos off.
				parseAdminJSON();
				GlobalVars.Instance.ServerError = true;
			}
			// Runs on both paths, because parseAdminJSON has just rebuilt the banner lists that
			// SetBanners reads.
			SetBanners ();
		} 
	}
	/// <summary>
	/// Starts the game data download; the caller polls IsLoading for LoadingDataFinished.
	/// </summary>
	public  void GetGameData()
	{
		Debug.Log ("Amazontrack GetGameData");
		GlobalVars.Instance.IsLoading = GlobalVars.LoadingState.LoadingData;
		Loading = StartCoroutine (getJSON ());
	}
	IEnumerator getJSON()
	{
		Debug.Log ("Amazontrack getJSON");
		WWW www = new WWW(GlobalVars.Instance.GetDataURL());
		yield return www;
		// As in getAdminJSON, the result is ignored if the state is no longer LoadingData when the
		// download returns.
		if (GlobalVars.Instance.IsLoading == GlobalVars.LoadingState.LoadingData)
		{
			if (www.error == null)
			{
				jsonData = www.text;
				Debug.Log("DataFile getJSON parseJSON");
				parseJSON();
			}
			else
			{
				// A failed request falls back to the built-in jsonData and then flags ServerError.
				parseJSON();
				GlobalVars.Instance.ServerError = true;
			}
		}
	}
	/// <summary>
	/// Copies admin settings into GlobalVars and rebuilds three banner lists, the main list, the
	/// cross list and the results list. It also creates the SKU list. All values are read from the
	/// first Features entry and its first Ads entry.
	/// </summary>
	void parseAdminJSON()
	{
		Debug.Log ("Amazontrack parseAdminJSON");
		var Result = JSON.Parse(jsonAdmin);
		GlobalVars.Instance.ADMINFILEVERSION = Result["AdminFileVersion"];
		// Index [0] reads the first Features entry; any further entries are not read.
		GlobalVars.Instance.ServerMaintenance = Result["Features"] [0] ["ServerMaintenance"];
		GlobalVars.Instance.SalesFlag = Result["Features"] [0] ["Sales"];
		GlobalVars.Instance.ForcedUpdateFlag = Result["Features"] [0] ["ForcedUpdate"] [0] ["Flag"];
		GlobalVars.Instance.versionNumber  = Result["Features"] [0] ["ForcedUpdate"] [0] ["Data"];
		// The banner count comes from the BannersToShow value, not from the length of the Banners
		// array. The array therefore needs at least that many entries. In the built-in default
		// both are 4, so indices 0 to 3 are read.
		GlobalVars.Instance.BannersToShow = Result ["Features"] [0] ["Ads"] [0] ["BannersToShow"].AsInt;
		GlobalVars.Instance.BannerList = new List<GlobalVars.Banners> ();
		for (int loop = 0; loop < GlobalVars.Instance.BannersToShow; loop++) {
			GlobalVars.Banners newBanner = new GlobalVars.Banners ();
			// The TV flag decides which link key is read for every banner list: bannerTVurl when
			// it is set, bannerurl otherwise. The image URL is the same either way.
			if (GlobalVars.Instance.FIRETV) {
				newBanner.bannerURL = Result ["Features"] [0] ["Ads"] [0] ["Banners"] [loop] ["bannerTVurl"];
			} else {
				newBanner.bannerURL = Result ["Features"] [0] ["Ads"] [0] ["Banners"] [loop] ["bannerurl"];
			}
			newBanner.imageURL = Result ["Features"] [0] ["Ads"] [0] ["Banners"] [loop] ["imageurl"];
			GlobalVars.Instance.BannerList.Add (newBanner);
		}
		// The SKU list is created here. parseJSON and parsePromoJSON add to it but do not create
		// it, so this parse must run before them.
		GlobalVars.Instance.AmazonSkus = new List<string> ();
		GlobalVars.Instance.BannerCrossList = new List<GlobalVars.Banners> ();
		// Start and interval for cross ads are stored as the raw values from the document; here
		// they are not converted with AsInt.
		GlobalVars.Instance.thisCrossAdStart = Result ["Features"] [0] ["Ads"] [0] ["BannersCrossStart"];
		GlobalVars.Instance.thisCrossAdEvery = Result ["Features"] [0] ["Ads"] [0] ["BannersCrossEvery"];
		// Unlike the main banners, the cross list is sized by the array's own Count, so every
		// entry is read; the built-in default has 5.
		for (int loop = 0; loop < Result ["Features"] [0] ["Ads"] [0] ["BannersCross"].Count; loop++) {
			GlobalVars.Banners newBanner = new GlobalVars.Banners ();
			if (GlobalVars.Instance.FIRETV) {
				newBanner.bannerURL = Result ["Features"] [0] ["Ads"] [0] ["BannersCross"] [loop] ["bannerTVurl"];
			} else {
				newBanner.bannerURL = Result ["Features"] [0] ["Ads"] [0] ["BannersCross"] [loop] ["bannerurl"];
			}
			newBanner.imageURL = Result ["Features"] [0] ["Ads"] [0] ["BannersCross"] [loop] ["imageurl"];
			newBanner.action = Result ["Features"] [0] ["Ads"] [0] ["BannersCross"] [loop] ["action"];
			// Only cross banners whose action is "deal" carry purchase data; "banner" entries,
			// which are all the built-in default has, get only a link and an image.
			if (newBanner.action == "deal") {
				newBanner.PromoSku =  Result["Features"][0]["Ads"][0]["BannersCross"] [loop] ["sku"];
				newBanner.PromoAction =  Result["Features"][0]["Ads"][0]["BannersCross"] [loop] ["TriesAmount"];
				// A deal SKU is added only if it is neither empty nor null, and only once; the
				// Contains check prevents duplicates.
				if (newBanner.PromoSku != string.Empty && newBanner.PromoSku != null) {
					if (!GlobalVars.Instance.AmazonSkus.Contains (newBanner.PromoSku)) {
						GlobalVars.Instance.AmazonSkus.Add (newBanner.PromoSku);
					}
				}
			}
			GlobalVars.Instance.BannerCrossList.Add(newBanner);
		}
		GlobalVars.Instance.ResultsBannerList = new List<GlobalVars.Banners> ();
		// The results banners are read through a JSONArray cast. The loop needs the ResultsBanners
		// key to be present as an array, because Count is read from the cast result.
		JSONArray tempSave = Result["Features"][0]["Ads"][0]["ResultsBanners"] as JSONArray;
		for (int loop1 = 0; loop1 < tempSave.Count; loop1++)
		{
			GlobalVars.Banners newBanner = new GlobalVars.Banners();
			if (GlobalVars.Instance.FIRETV) {
				newBanner.bannerURL = tempSave[loop1]["bannerTVurl"];
			} else {
				newBanner.bannerURL = tempSave[loop1]["bannerurl"];
			}
			newBanner.imageURL = tempSave[loop1]["imageurl"];
			newBanner.PromoAction =  tempSave[loop1]["PromoAction"];
			newBanner.PromoSku =  tempSave[loop1]["PromoSku"];
			// PromoAmount is converted to an int. Action, SKU and amount are stored for every
			// results banner, not only for deals.
			newBanner.PromoAmount = tempSave[loop1]["PromoAmount"].AsInt;
			GlobalVars.Instance.ResultsBannerList.Add(newBanner);
			// Results banners with an empty PromoSku, such as every entry in the built-in default,
			// add nothing to the SKU list; any other SKU is added once.
			if (newBanner.PromoSku != string.Empty) {
				if (!GlobalVars.Instance.AmazonSkus.Contains (newBanner.PromoSku)) {
					GlobalVars.Instance.AmazonSkus.Add (newBanner.PromoSku);
				}
			}
		}
		// getPromoJSON compares this server promo version with the version saved on the device to
		// decide whether to download a new promo file.
		GlobalVars.Instance.ServerPromoVersion = Result["Features"] [0] ["PromoVersion"];
		// The promo file name is taken from the PromoFileName3 key; PromoFileName and
		// PromoFileName2 are not read. The name is used both for the download URL and for the
		// local cache path.
		GlobalVars.Instance.PromoFileName = Result["Features"] [0] ["PromoFileName3"];
		// This is reached whether the download succeeded or fell back to the default text, so a
		// failed request still ends in LoadingAdminFinished.
		GlobalVars.Instance.IsLoading = GlobalVars.LoadingState.LoadingAdminFinished;
	}
	/// <summary>
	/// Copies the game data settings into GlobalVars, adds the unlock SKU to the shared list and
	/// rebuilds the code list. Prices are kept as strings; counts and flags are converted with
	/// AsInt.
	/// </summary>
	void parseJSON()
	{
		Debug.Log ("Amazontrack parseJSON");
		Debug.Log("DataFile parseJSON start");
		var Result = JSON.Parse(jsonData);
		GlobalVars.Instance.GADEBUG = Result["googleAnalyticsDebug"];
		GlobalVars.Instance.StartingLives = Result["startingLives"].AsInt;
		Debug.Log("GlobalVars.Instance.StartingLives = " + GlobalVars.Instance.StartingLives);
		GlobalVars.Instance.LivesVersion = Result["LivesVersion"].AsInt;
		GlobalVars.Instance.UnlockSku = Result["UnlockSku"];
		GlobalVars.Instance.RegularPriceSku = Result["RegularPriceSku"];
		GlobalVars.Instance.ExtremeSku = Result["ExtremeSku"];
		GlobalVars.Instance.ExtremeRegularSku = Result["ExtremeRegularSku"];
		GlobalVars.Instance.DealSku = Result["DealSku"];
		GlobalVars.Instance.DealAmount = Result["DealAmount"].AsInt;
		GlobalVars.Instance.PriceUnlock = Result["PriceUnlock"];
		GlobalVars.Instance.PriceTries = Result["PriceTries"];
		GlobalVars.Instance.PriceDeal = Result["PriceDeal"];
		GlobalVars.Instance.SaleOn = Result["SaleOn"].AsInt;
		GlobalVars.Instance.ExtremeSaleOn = Result["ExtremeSaleOn"].AsInt;
		GlobalVars.Instance.TriesSku = Result["TriesSku"];
		GlobalVars.Instance.TriesAmount = Result["TriesAmount"].AsInt;
		GlobalVars.Instance.freeLives = Result["freeLives"].AsInt;
		GlobalVars.Instance.freeLivesNextDay = Result["freeLivesNextDay"].AsInt;
		GlobalVars.Instance.freeLivesMinutes = Result["freeLivesMinutes"].AsInt;
		GlobalVars.Instance.MaxLives = Result["MaxLives"].AsInt;
		GlobalVars.Instance.NotificationsDay1 = Result["NotificationsDay1"].AsInt;
		GlobalVars.Instance.NotificationsDay2 = Result["NotificationsDay2"].AsInt;
		GlobalVars.Instance.NotificationsDay3 = Result["NotificationsDay3"].AsInt;
		// The flag is always set to 0 here; the ThanksToPromoFlag value in the document is not
		// read.
		GlobalVars.Instance.ThanksToPromoFlag = 0;
		// Adds the unlock SKU once to the list that parseAdminJSON created.
		if (!GlobalVars.Instance.AmazonSkus.Contains (GlobalVars.Instance.UnlockSku)) {
			GlobalVars.Instance.AmazonSkus.Add (GlobalVars.Instance.UnlockSku);
		}

		// The code list is recreated on each parse, so a second call replaces the entries instead
		// of adding to them. Each entry keeps only the code and its tries count; the id is not
		// read.
		GlobalVars.Instance.CodeList = new List<GlobalVars.Codes> ();
		JSONArray tempSave = Result["Codes"] as JSONArray;
		for(int loop = 0; loop < tempSave.Count; loop++)
		{
			GlobalVars.Codes newCode = new GlobalVars.Codes();
			newCode.code = tempSave[loop]["code"];
			newCode.tries = tempSave[loop]["tries"].AsInt;
			GlobalVars.Instance.CodeList.Add(newCode);
		}
		Debug.Log("DataFile parseJSON end");
		// Moves to LoadingDataFinished unless the state is already ServerError, so that state is
		// not replaced.
		if (GlobalVars.Instance.IsLoading != GlobalVars.LoadingState.ServerError) 
		{
			GlobalVars.Instance.IsLoading = GlobalVars.LoadingState.LoadingDataFinished;
		}
	}

	/// <summary>
	/// Starts one download-and-save coroutine for each entry of GlobalVars.Instance.ResultsBanners,
	/// passing its index; the work itself is done by the banner objects.
	/// </summary>
	public void GetBannersFromServer()
	{
		for (int index = 0; index < GlobalVars.Instance.ResultsBanners.Count; index++) {
			StartCoroutine (GlobalVars.Instance.ResultsBanners [index].GetBannerImageFromServerAndSave (index));
		}
	}
	/// <summary>
	/// Starts a separate image download for each banner in the three lists built by parseAdminJSON.
	/// The downloads run concurrently and can finish in any order, so each one writes to its own
	/// index.
	/// </summary>
	public void SetBanners()
	{
		for (int loop = 0; loop < GlobalVars.Instance.BannerList.Count; loop++) {
			StartCoroutine (LoadImageData (loop, GlobalVars.Instance.BannerList [loop].imageURL));
		} 
		for (int loop = 0; loop < GlobalVars.Instance.BannerCrossList.Count; loop++) {
			StartCoroutine (LoadCrossImageData (loop, GlobalVars.Instance.BannerCrossList [loop].imageURL));
		} 
		// The results image list is filled with nulls up front, sized to ResultsBannerList. Each
		// download can then set its slot by index, and a failed download leaves its slot null.
		GlobalVars.Instance.serverResultsImages = new List<Image> (new Image[GlobalVars.Instance.ResultsBannerList.Count]);
		for (int loop = 0; loop < GlobalVars.Instance.ResultsBannerList.Count; loop++) {
			StartCoroutine (LoadResultsImageData (loop, GlobalVars.Instance.ResultsBannerList[loop].imageURL));
		} 
	}
	/// <summary>
	/// Downloads one main banner image and places it as a sprite on the existing Image at the same
	/// index in serverImages. That list must have at least as many entries as BannerList.
	/// </summary>
	public IEnumerator LoadImageData(int adNum, string  url)
	{
		Debug.Log("Banner LoadImageData " + adNum + " start");
		WWW www = new WWW(url);
		yield return www;
		Debug.Log("Banner LoadImageData yield return");
		// IsNullOrEmpty treats both a null and an empty error string as success.
		if (string.IsNullOrEmpty(www.error))
		{
			// The sprite covers the whole downloaded texture with its pivot at the bottom-left
			// corner (0, 0).
			GlobalVars.Instance.serverImages[adNum].sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0, 0));
			Debug.Log("Banner Load " + url);
		}
		else
			Debug.Log("Banner Load Null " + url);
		// The counter goes up whether or not the download succeeded, so other code can count
		// finished attempts; the cross and results loaders do not touch it.
		GlobalVars.Instance.bannersLoaded++;
		// Disposing the request frees it once the texture has been handed to the sprite.
		www.Dispose();
		www = null;
	}
	/// <summary>
	/// Unlike the other two loaders, this one creates a new GameObject with its own Image for each
	/// results banner and stores it in the slot prepared by SetBanners.
	/// </summary>
	public IEnumerator LoadResultsImageData(int adNum, string  url)
	{
		Debug.Log("ResultsBanner LoadImageData " + adNum + " start");
		WWW www = new WWW(url);
		yield return www;
		Debug.Log("ResultsBanner LoadImageData yield return");
		if (string.IsNullOrEmpty(www.error))
		{
			GameObject newImage = new GameObject ();
			Image theImage = newImage.AddComponent<Image> ();
			// Same full-texture sprite with a bottom-left pivot as in LoadImageData.
			theImage.sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0, 0));
			GlobalVars.Instance.serverResultsImages[adNum] = theImage;
			Debug.Log("ResultsBanner Load " + url);
		}
		else
			Debug.Log("ResultsBanner Load Null " + url);
		www.Dispose();
		www = null;
	}
	/// <summary>
	/// Same as LoadImageData but writes into serverCrossImages and does not increment
	/// bannersLoaded. The cross image list must have at least as many entries as BannerCrossList.
	/// </summary>
	public IEnumerator LoadCrossImageData(int adNum, string  url)
	{
		Debug.Log("Banner LoadImageData " + adNum + " start");
		WWW www = new WWW(url);
		yield return www;
		Debug.Log("Banner LoadImageData yield return");
		if (string.IsNullOrEmpty(www.error))
		{
			GlobalVars.Instance.serverCrossImages[adNum].sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0, 0));
			Debug.Log("Banner Load " + url);
		}
		else
			Debug.Log("Banner Load Null " + url);
		www.Dispose();
		www = null;
	}
	/// <summary>
	/// Starts the promo load. It reads ServerPromoVersion and PromoFileName, so parseAdminJSON must
	/// already have run.
	/// </summary>
	public void GetPromoData()
	{
		GlobalVars.Instance.IsLoading = GlobalVars.LoadingState.LoadingPromo;
		Loading = StartCoroutine(getPromoJSON());
	}

	/// <summary>
	/// Builds the local cache path for the promo file from the admin-supplied name and returns null
	/// if the name is empty or the path would fall outside Application.persistentDataPath.
	/// </summary>
	private string GetPromoFilePath()
	{
		string fileName = GlobalVars.Instance.PromoFileName;
		if (string.IsNullOrEmpty(fileName))
			return null;
		// GetFullPath resolves ".." and similar parts, so the later prefix test is done on the
		// real target.
		string baseDir = Path.GetFullPath(Application.persistentDataPath);
		string fullPath = Path.GetFullPath(Path.Combine(baseDir, fileName));
		// A trailing separator is added to the base before comparing, so a sibling folder whose
		// name only starts with the base name does not pass. With base "/d/app", the path
		// "/d/app2/x" fails the test, and "promo4.txt" resolves to "/d/app/promo4.txt" and passes.
		string prefix = baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()) ? baseDir : baseDir + Path.DirectorySeparatorChar;
		// An ordinal comparison is used, so case and culture rules do not change the result.
		if (!fullPath.StartsWith(prefix, System.StringComparison.Ordinal))
			return null;
		return fullPath;
	}

	/// <summary>
	/// Appends the file name directly to the base URL with no separator, so the base must end with
	/// one.
	/// </summary>
	public string GetPromoURL() //String the urls together
	{
		string tempURL = GlobalVars.Instance.PromoDataURLBase;
		tempURL = tempURL + GlobalVars.Instance.PromoFileName;
		return tempURL;
	}
	/// <summary>
	/// Downloads the promo file only when the server promo version differs from the saved one, and
	/// caches it on disk. It then parses the promos and starts image jobs for all three promo
	/// lists. It waits on the last main promo before setting LoadingPromoFinished.
	/// </summary>
	IEnumerator getPromoJSON()
	{
		bool get_new_promo = false;
		bool success = true;
		string error = "All Good";

		// PlayerPrefs returns 0 when nothing is saved yet. On a first run, with the built-in admin
		// version 53, the versions differ and a download follows.
		GlobalVars.Instance.PromoVersion = PlayerPrefs.GetInt ("PromoVersion", 0);
		if (GlobalVars.Instance.ServerPromoVersion != GlobalVars.Instance.PromoVersion) {
			get_new_promo = true;
			WWW www3 = new WWW (GetPromoURL ());
			yield return www3;
			string promoPath = GetPromoFilePath ();
			// The file is cached only if the download succeeded and GetPromoFilePath returned a
			// path; the new version is saved to PlayerPrefs before the file is written.
			if (www3.error == null && promoPath != null) {
				PlayerPrefs.SetInt ("PromoVersion", GlobalVars.Instance.ServerPromoVersion);
				// FileMode.Create overwrites any earlier cached promo file.
				using (FileStream fs = new FileStream (promoPath, FileMode.Create)) {
					using (StreamWriter sw = new StreamWriter (fs)) {
						sw.Write (www3.text);
						sw.Close ();
						sw.Dispose ();
					}
					fs.Close ();
					fs.Dispose ();
				}
			} else {
				success = false;
				// Records either the request error or, when the download worked, the rejected file
				// name. The string is kept only in this local variable.
				error = www3.error != null ? www3.error : "Invalid promo file name";
			}
		} 
		// Success is still true when the version has not changed. In that case get_new_promo stays
		// false, and the parse reads the earlier cached file, or the built-in default if there is
		// none.
		if (success) {
			parsePromoJSON(get_new_promo);
			// The image jobs share one running index across the three lists. With the built-in
			// default (2 main, 1 OOL, 1 thanks), the main promos get 0 and 1, the OOL promo gets 2
			// and the thanks promo gets 3.
			int promocount = GlobalVars.Instance.Promo.Count;
			int indexCount = 0;
			for (int index = 0; index < promocount;index++)
			{
				// get_new_promo is passed on, so each promo knows whether this run downloaded a
				// new promo file.
				StartCoroutine(GlobalVars.Instance.Promo[index].SavePromoImageToFile(get_new_promo, indexCount));
				indexCount ++;
			}
			for (int index = 0; index < GlobalVars.Instance.OOLPromo.Count;index++)
			{
				StartCoroutine(GlobalVars.Instance.OOLPromo[index].SavePromoImageToFile(get_new_promo,indexCount));
				indexCount++;
			}
			for (int index = 0; index < GlobalVars.Instance.ThanksPromoPopups.Count;index++)
			{
				StartCoroutine(GlobalVars.Instance.ThanksPromoPopups[index].SavePromoImageToFile(get_new_promo,indexCount));
				indexCount++;
			}

			// Only the last main promo's PromoIsLoaded is polled once per frame. The OOL and
			// thanks images are not waited for, and with no main promos the loop is skipped.
			while (promocount > 0 && !GlobalVars.Instance.Promo [promocount - 1].PromoIsLoaded) {
				yield return null;
			}
			GlobalVars.Instance.IsLoading = GlobalVars.LoadingState.LoadingPromoFinished;
		}
		else
		{
			// On failure nothing is parsed, ServerError is set, and the state still moves to
			// LoadingPromoFinished so that a caller polling it does not wait forever.
			GlobalVars.Instance.ServerError = true;
			GlobalVars.Instance.IsLoading = GlobalVars.LoadingState.LoadingPromoFinished;
		}
	}

	/// <summary>
	/// Reads the cached promo file if there is one, otherwise the built-in jsonPromo. It then adds
	/// a SwitchyPromo for each entry of Promos, OOLPromos and ThanksPromos to the matching
	/// GlobalVars list and adds non-empty SKUs to the shared list.
	/// </summary>
	void parsePromoJSON(bool get_new_promo)
	{
		// Load promo file from mobile device
		string path = GetPromoFilePath();
		// A null path, from an empty or rejected file name, or a missing file leaves jsonPromo
		// unchanged, so the last loaded text or the built-in default is parsed.
		if (path != null && System.IO.File.Exists(path))
		{
			using (StreamReader sr = new StreamReader(path))
			{
				jsonPromo = sr.ReadToEnd();
			}
		}
		// The parameter is not read in this method.
		var Result = JSON.Parse(jsonPromo);
		// The global start and interval come from the first Promos entry only, so Promos needs at
		// least one entry.
		GlobalVars.Instance.PromoEvery = Result["Promos"] [0] ["PromoEvery"].AsInt;
		GlobalVars.Instance.PromoStart = Result["Promos"] [0] ["PromoStart"].AsInt;
		// Entries are appended to GlobalVars.Instance.Promo; the list is not cleared here.
		for (int loop = 0; loop < Result["Promos"].Count; loop++) {
			GlobalVars.SwitchyPromo newPromo = new GlobalVars.SwitchyPromo ();
			newPromo.PromoClaimed = false;
			newPromo.PromoOn = Result ["Promos"] [loop] ["PromoOn"].AsInt;
			// After any earlier failed download in this controller every promo is forced off.
			// ServerError is only ever set to true in this class, never reset.
			if (GlobalVars.Instance.ServerError) {
				newPromo.PromoOn = 0;
			}
			newPromo.PromoImageURL = Result ["Promos"] [loop] ["PromoImageURL"];
			newPromo.PromoAction = Result ["Promos"] [loop] ["PromoAction"];
			newPromo.PromoClickURL = Result ["Promos"] [loop] ["PromoClickURL"];
			newPromo.PromoButtonText = Result ["Promos"] [loop] ["PromoButtonText"];
			newPromo.PromoSKU = Result ["Promos"] [loop] ["PromoSKU"];
			newPromo.PromoPrice = Result ["Promos"] [loop] ["PromoPrice"];
			newPromo.PromoAmount = Result ["Promos"] [loop] ["PromoAmount"].AsInt;
			// The main button's position and size are read as ints, while the two extra buttons
			// below are read as floats.
			newPromo.PromoButtonX = Result ["Promos"] [loop] ["PromoButtonX"].AsInt;
			newPromo.PromoButtonY = Result ["Promos"] [loop] ["PromoButtonY"].AsInt;
			newPromo.PromoButtonWidth = Result ["Promos"] [loop] ["PromoButtonWidth"].AsInt;
			newPromo.PromoButtonHeight = Result ["Promos"] [loop] ["PromoButtonHeight"].AsInt;
			newPromo.PromoButton1X = Result ["Promos"] [loop] ["PromoButton1X"].AsFloat;
			newPromo.PromoButton1Y = Result ["Promos"] [loop] ["PromoButton1Y"].AsFloat;
			newPromo.PromoButton1Width = Result ["Promos"] [loop] ["PromoButton1Width"].AsFloat;
			newPromo.PromoButton1Height = Result ["Promos"] [loop] ["PromoButton1Height"].AsFloat;
			newPromo.PromoButton2X = Result ["Promos"] [loop] ["PromoButton2X"].AsFloat;
			newPromo.PromoButton2Y = Result ["Promos"] [loop] ["PromoButton2Y"].AsFloat;
			newPromo.PromoButton2Width = Result ["Promos"] [loop] ["PromoButton2Width"].AsFloat;
			newPromo.PromoButton2Height = Result ["Promos"] [loop] ["PromoButton2Height"].AsFloat;
			GlobalVars.Instance.Promo.Add (newPromo);
			// Unlike the cross banners, only an empty string is excluded here; any other SKU is
			// added once.
			if (newPromo.PromoSKU != string.Empty) {
				if (!GlobalVars.Instance.AmazonSkus.Contains (newPromo.PromoSKU)) {
					GlobalVars.Instance.AmazonSkus.Add (newPromo.PromoSKU);
				}
			}
		}
		// Same field mapping as for Promos, but PromoClaimed is not set for these entries.
		JSONArray tempSave = Result["OOLPromos"] as JSONArray;
		for(int loop = 0; loop < tempSave.Count; loop++)
		{
			GlobalVars.SwitchyPromo newPromo = new GlobalVars.SwitchyPromo();
			newPromo.PromoOn = Result["OOLPromos"][loop]["PromoOn"].AsInt;
			if (GlobalVars.Instance.ServerError) 
			{
				newPromo.PromoOn = 0;
			}
			newPromo.PromoImageURL = Result["OOLPromos"][loop]["PromoImageURL"];
			newPromo.PromoClickURL = Result["OOLPromos"][loop]["PromoClickURL"];
			newPromo.PromoAction = Result["OOLPromos"][loop]["PromoAction"];
			newPromo.PromoButtonText = Result["OOLPromos"][loop]["PromoButtonText"];
			newPromo.PromoSKU = Result["OOLPromos"][loop]["PromoSKU"];
			newPromo.PromoPrice = Result["OOLPromos"][loop]["PromoPrice"];
			newPromo.PromoAmount =  Result["OOLPromos"][loop]["PromoAmount"].AsInt;
			newPromo.PromoButtonX = Result["OOLPromos"][loop]["PromoButtonX"].AsInt;
			newPromo.PromoButtonY = Result["OOLPromos"][loop]["PromoButtonY"].AsInt;
			newPromo.PromoButtonWidth = Result["OOLPromos"][loop]["PromoButtonWidth"].AsInt;
			newPromo.PromoButtonHeight = Result["OOLPromos"][loop]["PromoButtonHeight"].AsInt;
			newPromo.PromoButton1X = Result["OOLPromos"][loop]["PromoButton1X"].AsFloat;
			newPromo.PromoButton1Y = Result["OOLPromos"][loop]["PromoButton1Y"].AsFloat;
			newPromo.PromoButton1Width = Result["OOLPromos"][loop]["PromoButton1Width"].AsFloat;
			newPromo.PromoButton1Height = Result["OOLPromos"][loop]["PromoButton1Height"].AsFloat;
			newPromo.PromoButton2X = Result["OOLPromos"][loop]["PromoButton2X"].AsFloat;
			newPromo.PromoButton2Y = Result["OOLPromos"][loop]["PromoButton2Y"].AsFloat;
			newPromo.PromoButton2Width = Result["OOLPromos"][loop]["PromoButton2Width"].AsFloat;
			newPromo.PromoButton2Height = Result["OOLPromos"][loop]["PromoButton2Height"].AsFloat;

			// OOL promos go to their own list, and their image jobs are not waited on in
			// getPromoJSON.
			GlobalVars.Instance.OOLPromo.Add(newPromo);
			if (newPromo.PromoSKU != string.Empty) {
				if (!GlobalVars.Instance.AmazonSkus.Contains (newPromo.PromoSKU)) {
					GlobalVars.Instance.AmazonSkus.Add (newPromo.PromoSKU);
				}
			}
		}
		// The same JSONArray variable is reused for the thanks array, which must be present for
		// the loop to read its Count.
		tempSave = Result["ThanksPromos"] as JSONArray;
		for(int loop = 0; loop < tempSave.Count; loop++)
		{
			GlobalVars.SwitchyPromo newPromo = new GlobalVars.SwitchyPromo();
			newPromo.PromoOn = Result["ThanksPromos"][loop]["PromoOn"].AsInt;
			if (GlobalVars.Instance.ServerError) 
			{
				newPromo.PromoOn = 0;
			}
			newPromo.PromoImageURL = Result["ThanksPromos"][loop]["PromoImageURL"];
			newPromo.PromoClickURL = Result["ThanksPromos"][loop]["PromoClickURL"];
			newPromo.PromoAction = Result["ThanksPromos"][loop]["PromoAction"];
			newPromo.PromoButtonText = Result["ThanksPromos"][loop]["PromoButtonText"];
			newPromo.PromoSKU = Result["ThanksPromos"][loop]["PromoSKU"];
			newPromo.PromoPrice = Result["ThanksPromos"][loop]["PromoPrice"];
			// The built-in thanks entry has no PromoAmount key, so the value comes from whatever
			// AsInt gives for a missing key.
			newPromo.PromoAmount =  Result["ThanksPromos"][loop]["PromoAmount"].AsInt;
			newPromo.PromoButtonX = Result["ThanksPromos"][loop]["PromoButtonX"].AsInt;
			newPromo.PromoButtonY = Result["ThanksPromos"][loop]["PromoButtonY"].AsInt;
			newPromo.PromoButtonWidth = Result["ThanksPromos"][loop]["PromoButtonWidth"].AsInt;
			newPromo.PromoButtonHeight = Result["ThanksPromos"][loop]["PromoButtonHeight"].AsInt;
			newPromo.PromoButton1X = Result["ThanksPromos"][loop]["PromoButton1X"].AsFloat;
			newPromo.PromoButton1Y = Result["ThanksPromos"][loop]["PromoButton1Y"].AsFloat;
			newPromo.PromoButton1Width = Result["ThanksPromos"][loop]["PromoButton1Width"].AsFloat;
			newPromo.PromoButton1Height = Result["ThanksPromos"][loop]["PromoButton1Height"].AsFloat;
			newPromo.PromoButton2X = Result["ThanksPromos"][loop]["PromoButton2X"].AsFloat;
			newPromo.PromoButton2Y = Result["ThanksPromos"][loop]["PromoButton2Y"].AsFloat;
			newPromo.PromoButton2Width = Result["ThanksPromos"][loop]["PromoButton2Width"].AsFloat;
			newPromo.PromoButton2Height = Result["ThanksPromos"][loop]["PromoButton2Height"].AsFloat;

			// Thanks popups are appended to their own list; their image jobs use the last indices
			// of the shared count in getPromoJSON.
			GlobalVars.Instance.ThanksPromoPopups.Add(newPromo);
			if (newPromo.PromoSKU != string.Empty) {
				if (!GlobalVars.Instance.AmazonSkus.Contains (newPromo.PromoSKU)) {
					GlobalVars.Instance.AmazonSkus.Add (newPromo.PromoSKU);
				}
			}
		}
	}
}
