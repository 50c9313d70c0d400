/*
 * Holds the game's process-wide settings and player state on one persistent MonoBehaviour reached
 * through GlobalVars.Instance, and saves and restores that state through PlayerPrefs. Awake
 * registers the instance and allocates the promo lists and score arrays. SetData must run after
 * Awake: it either seeds a first-run profile or calls LoadData, which restores saved values and
 * credits lives earned while the app was closed. The private today timestamp marks the start of
 * the current life-regeneration period and is shared by LoadData, getSecondsLeft, SubtractLives
 * and ResetTime. Nested classes hold promo, banner and server data, and several events let other
 * components react to lives, coins and scroll requests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class GlobalVars : MonoBehaviour
{
	//Our single global instance
	public static GlobalVars _instance = null;

	public bool DEBUG = false;
	/// <summary>
	/// FIRSTRUNDEBUG makes SetData treat every launch as the first, which reseeds lives, coins and
	/// the GUID and saves them.
	/// </summary>
	public bool FIRSTRUNDEBUG = false;
	public bool TESTINGAMAZONBYPASS = false;
	public bool RESETSKINSDEBUG = false;

	[NonSerialized] public bool STOREBYPASS = false;
	/// <summary>
	/// Set in Awake from the device model, or forced true by FIRETVDEBUG.
	/// </summary>
	[NonSerialized] public bool FIRETV;
	public bool FIRETVDEBUG = false;

	//Debug text for testing
	public Text DebugText;
	public Text DebugTextTimerServer;
	public Text DebugTextTimerAmazon;
	public Text DebugTextTimerTotal;

	[NonSerialized]
	public bool purchaseComplete;
	[NonSerialized]
	public bool PurchasesDownloaded = false;
	[NonSerialized]
	public int gameUnlocked;
	[NonSerialized]
	public int extremeUnlocked;
	/// <summary>
	/// LoadData compares this with the stored LivesVersion, and a saved value lower than this
	/// resets Lives to StartingLives; SaveData writes the current value back.
	/// </summary>
	[NonSerialized]
	public int LivesVersion;

	[NonSerialized]
	public string UnlockSku;
	[NonSerialized]
	public string RegularPriceSku;
	[NonSerialized]
	public int SaleOn;
	[NonSerialized]
	public string DealSku;
	[NonSerialized]
	public string TriesSku;
	[NonSerialized]
	public int TriesAmount;
	/// <summary>
	/// Cap for lives restored by LoadData; CanGetFreeLives does not apply it.
	/// </summary>
	[NonSerialized]
	public int MaxLives;
	[NonSerialized]
	public int DealAmount;

	[NonSerialized]
	public int ColorIndex;
	[NonSerialized]
	public List<float> Speeds;
	[NonSerialized]
	public List<int> SpeedMilestones;
	[NonSerialized]
	public List<float> Speeds20;
	[NonSerialized]
	public List<int> Speed20Milestones;
	[NonSerialized]
	public List<int> ExtremeSpeedMilestones;
	[NonSerialized]
	public List<int> EasySpeedMilestones;

	/// <summary>
	/// Underlying values follow declaration order (Easy 0, Extreme 1, Normal 2), so reordering
	/// changes the integer form of any difficulty.
	/// </summary>
	public enum Difficulties
	{
		Easy,
		Extreme,
		Normal
	};

	[NonSerialized]
	public Difficulties Difficulty;
	[NonSerialized]
	public List<float> EasySpeeds;
	[NonSerialized]
	public List<float> ExtremeSpeeds;

	[NonSerialized]
	public string ExtremeSku;
	[NonSerialized]
	public string ExtremeRegularSku;
	[NonSerialized]
	public int ExtremeSaleOn;
	public List<Image> serverImages;
	[NonSerialized]
	public List<Image> serverResultsImages;
	[NonSerialized]
	public List<Banners> BannerList;
	[NonSerialized]
	public List<Banners> ResultsBannerList;
	[NonSerialized]
	public int BannersToShow;

	public List<Image> serverCrossImages;
	[NonSerialized]
	public List<Banners> BannerCrossList;
	[NonSerialized]
	public int BannersCrossToShow;

	[NonSerialized]
	public List<SwitchyPromo> Promo;
	[NonSerialized]
	public List<SwitchyPromo> OOLPromo;
	[NonSerialized]
	public List<SwitchyPromo> ThanksPromoPopups;
	[NonSerialized]
	public int PromoVersion;
	[NonSerialized]
	public int PromoCount;
	[NonSerialized]
	public int ResultsPromoIndex;
	[NonSerialized]
	public int OOLPromoIndex;
	[NonSerialized]
	public int ThanksPromoIndex;
	[NonSerialized]
	public bool ThanksBypass;

	/// <summary>
	/// Allocated in Awake with four entries each.
	/// </summary>
	[NonSerialized]
	public int[] EasyScores;
	[NonSerialized]
	public int[] NormalScores;
	[NonSerialized]
	public int[] ExtremeScores;

	[NonSerialized]
	public bool InResults;
	[NonSerialized]
	public bool ShowingTutorial;

	[NonSerialized]
	public List<ResultsBanner> ResultsBanners;

	/// <summary>
	/// Selects the regeneration mode in LoadData. A value of 0 grants lives for each period elapsed
	/// since today; any other value grants one batch once a new calendar day has started.
	/// </summary>
	[NonSerialized]
	public int freeLivesNextDay;

	/// <summary>
	/// Start of the current life-regeneration period; LoadData and getSecondsLeft read it, and
	/// ResetTime restarts it.
	/// </summary>
	private System.DateTime today;
	/// <summary>
	/// Text form of today in the current culture's G format, persisted as lastLoginString and
	/// parsed back in LoadData; the value nope marks it as unset.
	/// </summary>
	string lastLoginString;

	[NonSerialized]
	public int FreeLivesAmount;
	[NonSerialized]
	public int FreeLivesMinutes;
	[NonSerialized]
	public int FreeCoins;

	/// <summary>
	/// Persisted under savedFirstRun, where 0 means first run.
	/// </summary>
	[NonSerialized]
	public int TotalLaunches;
	/// <summary>
	/// Incremented by every SubtractLives call; once the loaded value is 10 or more, LoadData
	/// lowers PromoStart from 4 to 3.
	/// </summary>
	[NonSerialized]
	public int TotalPlays;
	[NonSerialized]
	public string UserGUID;

	[NonSerialized]
	public int StartingScoreThreshold = 10;
	[NonSerialized]
	public int NewSpeedsThreshold = 20;

	[NonSerialized]
	public int AdCounter = 0;
	[NonSerialized]
	public int ThanksToPromoFlag = 0;

	/// <summary>
	/// Numbering starts at 1, so Launch through Store are 1 to 5 and 0 is not a named value.
	/// </summary>
	public enum PromoTypes
	{
		Launch = 1,
		Results,
		OOL,
		Thanks,
		Store
	};

	[NonSerialized]
	public PromoTypes PromoType = PromoTypes.Launch;

	/// <summary>
	/// GetDataURL and GetAdminURL insert this between datafilebaseurl and the file name; only the
	/// value debug/ switches the admin file.
	/// </summary>
	private string SERVERFOLDER = "release/";
	public bool HackScrollToUpgrades = false;

	/// <summary>
	/// CanGetFreeLives sets this to 1 and persists it; while it is 1, that method grants nothing.
	/// </summary>
	[NonSerialized]
	public int FreeLivesClaimed;

	/// <summary>
	/// Lives granted per regeneration period or per daily grant.
	/// </summary>
	[NonSerialized]
	public int freeLives = 5;
	/// <summary>
	/// Length of one regeneration period; 1440 minutes is 86400 seconds.
	/// </summary>
	[NonSerialized]
	public int freeLivesMinutes = 1440;

	[NonSerialized]
	public int NotificationsDay1 = 1;
	[NonSerialized]
	public int NotificationsDay2 = 3;
	[NonSerialized]
	public int NotificationsDay3 = 6;
	[NonSerialized]
	public int NotificationsDay4 = 10;
	[NonSerialized]
	public int NotificationsDay5 = 20;

	#region Class Definitions

	public class Banners
	{
		public string bannerURL;
		public string imageURL = "http://content.example/android/adfiles/googleplay/adsss.png";
		public int PromoAmount;
		public string PromoAction = string.Empty;
		public string PromoSku = string.Empty;
		public string action = string.Empty;
	}

	/// <summary>
	/// Describes a promo popup: its layout values, its offer, and an image that
	/// SavePromoImageToFile fills in.
	/// </summary>
	public class SwitchyPromo
	{
		bool promoClaimed;
		/// <summary>
		/// Every instance reads and writes the same PromoClaimed key, so a claim made through one
		/// promo is seen by each promo constructed afterwards.
		/// </summary>
		public bool PromoClaimed
		{
			get{ return promoClaimed; }
			set {
				// Stored as 1 or 0 and saved at once.
				int pClaimed = value ? 1 : 0;
				PlayerPrefs.SetInt ("PromoClaimed", pClaimed);
				PlayerPrefs.Save ();
				promoClaimed = value;
			}
		}

		public int PromoOn;
		public int PromoButtonX;
		public float PromoButton1X;
		public float PromoButton1Y;
		public float PromoButton1Width;
		public float PromoButton1Height;
		public float PromoButton2X;
		public float PromoButton2Y;
		public float PromoButton2Width;
		public float PromoButton2Height;
		public Texture2D PromoImage;
		public bool PromoIsLoaded;

		public string PromoImageURL = "http://content.example/android/adfiles/amazon/frosty/frostypromo20180306.png";
		public string PromoClickURL = string.Empty;
		public string PromoAction = "Coins";
		public string PromoButtonText = "Buy Now";
		public string PromoSKU = "frostyjump2promo01";
		public string PromoPrice = "$1.99";
		public int PromoAmount = 4000;
		public int PromoButtonY = -200;
		public int PromoButtonWidth = 300;
		public int PromoButtonHeight = 100;
		/// <summary>
		/// Dereferences GlobalVars.Instance, so Awake must have run first; each construction also
		/// reloads PromoVersion from PlayerPrefs, with 0 as the default.
		/// </summary>
		public SwitchyPromo ()
		{
			int pClaimed = PlayerPrefs.GetInt ("PromoClaimed", 0);
			promoClaimed = (pClaimed == 1);
			GlobalVars.Instance.PromoVersion = PlayerPrefs.GetInt ("PromoVersion", 0);
		}
		/// <summary>
		/// Coroutine for StartCoroutine. With getNewPromoImage it downloads PromoImageURL and
		/// caches it as Promo&lt;index&gt;.png under persistentDataPath; otherwise it loads that
		/// cached file.
		/// </summary>
		public IEnumerator SavePromoImageToFile(bool getNewPromoImage,  int index)
		{
			if (getNewPromoImage)
			{
				using (var www = new WWW(PromoImageURL))
				{
					yield return www;

					// On a download error nothing is written and PromoImage keeps its previous
					// value.
					if (string.IsNullOrEmpty(www.error))
					{
						PromoImage = www.texture;
						// Re-encoding makes the cached file PNG, whatever format the server sent.
						byte[] bytes = PromoImage.EncodeToPNG();
						string pathToImage = Application.persistentDataPath + "/Promo" + index + ".png";
						File.WriteAllBytes(pathToImage, bytes);
					}
				}
			}
			else
			{
				string pathToImage = Application.persistentDataPath + "/Promo" + index + ".png";
				// Loads the PNG that the download branch cached under the same index.
				using (var www = new WWW("file:///" + pathToImage))
				{
					yield return www;

					PromoImage = www.texture;
				}
			}
			// Set after either branch finishes, whether or not an image was obtained.
			PromoIsLoaded = true;
		}
	}

	public class ResultsBanner
	{
		public int ID;
		public string Promotion;
		public string ImageURL;
		public Texture2D BannerImage;

		private string BannerType = ".png";

		/// <summary>
		/// Coroutine that assigns BannerImage only when the request succeeds; nothing is written to
		/// disk.
		/// </summary>
		public IEnumerator GetBannerImageFromServerAndSave(int index)
		{
			WWW www = new WWW(ImageURL);
			yield return www;

			if (string.IsNullOrEmpty(www.error))
			{
				BannerImage = www.texture;
			}

			// Releases the request once the texture has been taken.
			www.Dispose();
			www = null;
		}
	}

	public class Codes
	{
		public string code = string.Empty;
		public int tries;
	}

	#endregion

	/// <summary>
	/// Explicit values, with NONE as -1 for no language.
	/// </summary>
	private enum Languages
	{
		ENGLISH = 0,
		SPANISH = 1,
		FRENCH = 2,
		PORTUGUESE = 3,
		NONE = -1
	}

	[NonSerialized]
	public long duration;

	public enum PauseState
	{
		Default,
		InGameplay,
		StartingPause,
		Paused,
		ClosingPause
	}

	[NonSerialized]
	public List<Codes> CodeList;

	/// <summary>
	/// Persisted by SaveData, restored by LoadData and reset to 0 on first run.
	/// </summary>
	[NonSerialized]
	public int TutorialCounter = 0;
	[NonSerialized]
	public int TutorialLimit = 10;

	[NonSerialized]
	public PauseState GamePauseState;

	[NonSerialized]
	public bool ServerError;
	[NonSerialized]
	public bool ShowOOL;
	/// <summary>
	/// Day of the last daily free-lives grant. CanGetFreeLives grants only when it is before today,
	/// and SubtractLives stores it when lives reach 0.
	/// </summary>
	[NonSerialized]
	public System.DateTime LastDay = System.DateTime.Today;
	[NonSerialized]
	public string gameURL = "https://www.amazon.com/gp/mas/dl/android?p=com.ixvanix.towertoppler";
	[NonSerialized]
	public string PromoDataURLBase = "http://content.example/android/datafiles/amazon/tower/";
	[NonSerialized]
	public string imageURL1 = "http://content.example/android/adfiles/amazon/adlos.png";
	[NonSerialized]
	public string imageURL2 = "http://content.example/android/adfiles/amazon/adwok.png";
	[NonSerialized]
	public string imageURL3 = "http://content.example/android/adfiles/amazon/adfrosty.png";

	[NonSerialized]
	public string PromoFileName = "promo1.txt";
	[NonSerialized]
	public int PromoIndex = 1;
	[NonSerialized]
	public int ServerPromoVersion = 1;
	/// <summary>
	/// Starts at 4; LoadData lowers it to 3 once TotalPlays reaches 10.
	/// </summary>
	[NonSerialized]
	public int PromoStart = 4;
	[NonSerialized]
	public int PromoEvery = 5;

	[NonSerialized]
	public int ADMINFILEVERSION = 1;

	[NonSerialized]
	public string ServerMaintenance = "off";
	[NonSerialized]
	public string SalesFlag = "on";
	[NonSerialized]
	public string ForcedUpdateFlag = "on";
	[NonSerialized]
	public int DEFAULTVERSIONUMBER = 1110026;
	[NonSerialized]
	public int versionNumber = 1110002;

	[NonSerialized]
	public string datafilebaseurl = "http://content.example/android/datafiles/amazon/tower/";	

	[NonSerialized]
	private string datafilename = "gamedata04202018.txt";
	[NonSerialized]
	private string adminfilename = "switchyadmin.txt";
	[NonSerialized]
	private string admintestfilename = "switchyadmintest.txt";

	[NonSerialized]
	public string GADEBUG = "off";

	/// <summary>
	/// Lives given on first run and after a LivesVersion reset.
	/// </summary>
	[NonSerialized]
	public int StartingLives = 5;	

	[NonSerialized]
	public int TimeoutTimer = 1000;

	[NonSerialized]
	public string sku1 = "SR1";
	[NonSerialized]
	public string sku2 = "SR2";
	[NonSerialized]
	public string sku3 = "SR3";
	[NonSerialized]
	public string sku4 = "SR4";
	[NonSerialized]
	public string sku0 = "SR0";

	[NonSerialized]
	public string skue1 = "SRExtreme1";
	[NonSerialized]
	public string skue2 = "SRExtreme2";
	[NonSerialized]
	public string skue3 = "SRExtreme3";
	[NonSerialized]
	public string skue4 = "SRExtreme4";
	[NonSerialized]
	public string skue0 = "SRExtreme0";

	/// <summary>
	/// Steps of the startup load sequence, followed by timeout and error outcomes.
	/// </summary>
	public enum LoadingState
	{
		AppStart,
		LoadingAdmin,
		LoadingAdminFinished,
		LoadingData,
		LoadingDataFinished,
		LoadingPromo,
		LoadingPromoFinished,
		LoadingTimeOut,
		GetIAPUser,
		GetIAPUserFinished,
		GetIAPPurchasePrices,
		GetIAPPurchasePricesFinished,
		GetIAPGetPrevious,
		GetIAPGetPreviousFinished,
		ServerAllDataFinished,
		ServerError,
		StartMenus,
		NetworkError

	}
	[NonSerialized]
	public LoadingState IsLoading;

	[NonSerialized]
	public Dictionary<string,string> AmazonProductList = new Dictionary<string, string>();

	[NonSerialized]
	public bool soundsOn = true;
	[NonSerialized]
	public bool musicOn = true;

	[NonSerialized]
	private int DEFAULTSTARTINGLIVES = 5;
	[NonSerialized]
	private int DEFAULTMAXLIVES = 5;
	[NonSerialized]
	private int DEFAULTFREELIVESAMOUNT = 1;
	[NonSerialized]
	private int DEFAULTFREELIVESMINUTES = 10;

	[NonSerialized]
	public string DEFAULTBANNERURL1 = "https://www.amazon.com/gp/mas/dl/android?p=com.ixvanix.lotsoslots2017";
	[NonSerialized]
	public string DEFAULTBANNERURL2 = "https://www.amazon.com/gp/mas/dl/android?p=com.ixvanix.wokrabbitamzfiretv";
	[NonSerialized]
	public string DEFAULTBANNERURL3 = "https://www.amazon.com/gp/mas/dl/android?p=com.ixvanix.superspaceserpentfiretv";

	[NonSerialized]
	public string DEFAULTBANNERTVURL1 = "https://www.amazon.com/gp/mas/dl/android?p=com.ixvanix.lotsoslots2017tv";
	[NonSerialized]
	public string DEFAULTBANNERTVURL2 = "https://www.amazon.com/gp/mas/dl/android?p=com.ixvanix.wokrabbitamzfiretv";
	[NonSerialized]
	public string DEFAULTBANNERTVURL3 = "https://www.amazon.com/gp/mas/dl/android?p=com.ixvanix.superspaceserpentfiretv";

	[NonSerialized]
	public string DEFAULTIMAGEURL1 = "http://content.example/android/adfiles/amazon/adlos.png";
	[NonSerialized]
	public string DEFAULTIMAGEURL2 = "http://content.example/android/adfiles/amazon/adwok.png";
	[NonSerialized]
	public string DEFAULTIMAGEURL3 = "http://content.example/android/adfiles/amazon/adsss.png";

	[NonSerialized]
	string DEFAULTPURCHASESKU1 = "frostyjump2coins1";
	[NonSerialized]
	string DEFAULTPURCHASESKU2 = "frostyjump2coins2";
	[NonSerialized]
	string DEFAULTPURCHASESKU3 = "frostyjump2coins3";
	[NonSerialized]
	string DEFAULTPURCHASESKU4 = "frostyjump2coins4";
	[NonSerialized]
	string DEFAULTPURCHASESKU5 = "frostyjump2coins5";
	[NonSerialized]
	string DEFAULTPURCHASESKUSUPERCHARGE = "frostyjump2supercharge";
	[NonSerialized]
	string DEFAULTPURCHASESKUUNLOCK = "frostyjump2unlock";

	[NonSerialized]
	private int[] ads = new int[10];

	[NonSerialized]
	byte[] arr = new byte[100];

	[NonSerialized]
	public string adID;

	[NonSerialized]
	public int GameOnScore = 0;

	[NonSerialized]
	public string PlayerName = string.Empty;

	[NonSerialized]
	public string CurrentTournamentID = string.Empty;

	[NonSerialized]
	public string CurrentMatchID = string.Empty;

	[NonSerialized]
	public string PrizeClaimID = string.Empty;

	[NonSerialized]
	public string MatchType = string.Empty;

	/// <summary>
	/// Starts at the current time, is replaced by the saved value in LoadData, and is the reference
	/// point for getTournamentsSecondsLeft.
	/// </summary>
	[NonSerialized]
	public System.DateTime LastLogin = System.DateTime.Now;

	[NonSerialized]
	public string ClaimedPrize = "0";

	public bool DEBUGEditorPurchaseSuccess = false;

	[NonSerialized]
	public string bannerURL1;
	[NonSerialized]
	public string bannerURL2;
	[NonSerialized]
	public string bannerURL3;
	[NonSerialized]
	public string bannerURL4;

	[NonSerialized]
	public string bannerTVURL1;
	[NonSerialized]
	public string bannerTVURL2;
	[NonSerialized]
	public string bannerTVURL3;
	[NonSerialized]
	public string bannerTVURL4;

	public enum StoreStates
	{
		HOME,
		PAUSE,
		RESULTS
	}

	[NonSerialized]
	public StoreStates StoreState;

	[NonSerialized]
	public int CurrentColor;

	[NonSerialized]
	public int TotalCoins;

	[NonSerialized]
	public string PriceUnlock;
	[NonSerialized]
	public string PriceTries;
	[NonSerialized]
	public string PriceDeal;
	[NonSerialized]
	public List<string> AmazonSkus;
	[NonSerialized]
	public bool voicesOn;

	public Image serverImage;

	[NonSerialized]
	public int bannersLoaded = 0;

	//Default images
	public Texture2D DEFAULTIMAGE1;
	public Texture2D DEFAULTIMAGE2;
	public Texture2D DEFAULTIMAGE3;
	public bool Welcome;

	//Server Data
	[NonSerialized]
	public List<TournmamentDetail> TournamentDetails;
	public class TournmamentDetail
	{
		public string matchID;
		public string tournamentDetail;
	}

	[NonSerialized]
	public bool DestroyTournamentList;

	[NonSerialized]
	public List<Prizes> PrizeList;
	public class Prizes
	{
		public string id;
		public string name;
	}

	/// <summary>
	/// Returns whatever the latest Awake stored, which is null before any GlobalVars has awakened.
	/// </summary>
	public static GlobalVars Instance
	{
		get{ return _instance; }
	}
	void Awake()
	{
		// Lower-casing makes the aft check case-insensitive; FIRETVDEBUG then forces the flag on.
		FIRETV = SystemInfo.deviceModel.ToLower ().Contains ("aft");
		if (FIRETVDEBUG)
		{
			FIRETV = true;
		}

		// created is static, so only the first instance is marked DontDestroyOnLoad, while
		// _instance is still reassigned on every Awake.
		_instance = this;
		if (!created)
		{
			GameObject.DontDestroyOnLoad (gameObject);
			created = true;
		}
			

		// Allocated here so they are non-null before other components add promos or scores.
		Promo = new List<SwitchyPromo>();
		OOLPromo = new List<SwitchyPromo>();
		ThanksPromoPopups = new List<SwitchyPromo>();

		EasyScores = new int[4];
		NormalScores = new int[4];
		ExtremeScores = new int[4];
	}

	/// <summary>
	/// The first-run check rests on savedFirstRun, which reads 0 when the key is absent.
	/// </summary>
	public void SetData()
	{
		// Keeps the screen awake for the whole session.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;	

		TotalLaunches = PlayerPrefs.GetInt ("savedFirstRun");

		// Restarts the ad rotation index at 0 on each call.
		thisAd = 0;

		if (FIRSTRUNDEBUG)
		{
			TotalLaunches = 0;
		}
		// First run: seed a fresh profile and start the regeneration clock before saving it.
		if (TotalLaunches == 0)
		{
			Debug.Log ("Running for the first time!");			
			// Assigning Lives fires OnLivesChange.
			Lives = StartingLives;
			TotalCoins = FreeCoins;
			Debug.Log ("StartingLives = " + StartingLives + " Lives = " + Lives);
			soundsOn = true;
			musicOn = true;
			gameUnlocked = 0;
			extremeUnlocked = 0;
			TutorialCounter = 0;
			UserGUID = Guid.NewGuid ().ToString ();

			TotalPlays = 0;
			Welcome = true;
			ResetTime ();

			SaveData ();

		} else
		{
			//Load data
			LoadData ();
		}
		// The count is taken after the load, so the first launch stores 1 and later runs read a
		// non-zero value.
		TotalLaunches++;

		PlayerPrefs.SetInt ("savedFirstRun",TotalLaunches);
	}

	/// <summary>
	/// Restores saved state, then credits lives earned while the app was closed; each Lives
	/// assignment along the way raises OnLivesChange.
	/// </summary>
	void LoadData()
	{
		Lives = PlayerPrefs.GetInt ("lives");
		Debug.Log ("Loading Data: " + Lives);
		// Negative stored counts are clamped to 0.
		if (Lives < 0)
		{
			Lives = 0;
		}
		TotalCoins = PlayerPrefs.GetInt ("snowflakes");
		// The default of 1 means sound and music are on when the keys were never written.
		int sounds = PlayerPrefs.GetInt ("soundsOn", 1);
		int music = PlayerPrefs.GetInt ("musicOn", 1);

		soundsOn = (sounds == 0) ? false : true;
		musicOn = (music == 0) ? false : true;

		AdCounter = PlayerPrefs.GetInt ("AdCounter");
		CurrentColor = PlayerPrefs.GetInt ("CurrentColor");
		GameOnScore = PlayerPrefs.GetInt ("GameOnScore");
		TutorialCounter = PlayerPrefs.GetInt ("TutorialCounter");
		
		// A 1 already in memory is kept rather than replaced by the stored value.
		if (gameUnlocked != 1)
		{
			gameUnlocked = PlayerPrefs.GetInt ("gameUnlocked");
		}
		if (extremeUnlocked != 1)
		{
			extremeUnlocked = PlayerPrefs.GetInt ("extremeUnlocked");
		}
		// A missing or placeholder GUID is replaced with a new one in memory, which reaches
		// PlayerPrefs at the next SaveData.
		UserGUID = PlayerPrefs.GetString ("userguid", "TEST_GUID");
		if (string.IsNullOrEmpty (UserGUID) || UserGUID == "TEST_GUID")
		{
			UserGUID = Guid.NewGuid ().ToString ();
		}
		TotalPlays = PlayerPrefs.GetInt ("TotalPlays");
		if (Instance.TotalPlays >= 10)
		{
			Instance.PromoStart = 3;
		}

		// The default is the current LivesVersion, so a missing key does not trigger the reset;
		// only a stored lower version does.
		int livesVersion = PlayerPrefs.GetInt ("LivesVersion", LivesVersion);
		if (livesVersion < LivesVersion)
		{
			Lives = StartingLives;
			SaveData ();
		}

		PlayerName = PlayerPrefs.GetString ("PlayerName", string.Empty);

		// Dates are stored with ToString("G") and parsed with Convert.ToDateTime, both
		// culture-dependent; none marks a never-saved value and keeps the initializer.
		string readable = PlayerPrefs.GetString ("LastDay", "none");
		if (readable != "none")
		{
			LastDay = Convert.ToDateTime (readable);
		}
		readable = PlayerPrefs.GetString ("LastLogin", "none");
		if (readable != "none")
		{
			LastLogin = Convert.ToDateTime (readable);
		}
		// nope marks an unsaved clock, and ResetTime then starts a new period from now.
		lastLoginString = PlayerPrefs.GetString ("lastLoginString", "nope");
		if (string.IsNullOrEmpty (lastLoginString) || lastLoginString == "nope")
		{
			ResetTime ();
		} else
		{
			today = Convert.ToDateTime (lastLoginString);
		}

		FreeLivesClaimed = PlayerPrefs.GetInt ("FreeLivesClaimed");

		// freeLivesMinutes * 60 is computed in int and then widened to long.
		long freeLivesMinutesInSeconds = freeLivesMinutes * 60;
		var todayTime = System.DateTime.Now;
		if (freeLivesNextDay == 0)
		{
			// Elapsed whole seconds since today; the division truncates any fraction.
			long longDelta = todayTime.Ticks - today.Ticks;
			longDelta /= System.TimeSpan.TicksPerSecond;

			int cachedLives = Lives;
			// Each period strictly shorter than the remaining time grants freeLives, up to
			// MaxLives. Example with 600-second periods, freeLives 1, MaxLives 5, Lives 2 and 1500
			// s elapsed: two passes leave 300 s and Lives 4, and the loop ends because 300 is not
			// greater than 600. Periods are still consumed after Lives hits MaxLives, so surplus
			// time is discarded.
			while (longDelta > freeLivesMinutesInSeconds)
			{
				longDelta -= freeLivesMinutesInSeconds;

				if (Lives < MaxLives)
				{
					Lives += freeLives;
					if (Lives > MaxLives)
					{
						Lives = MaxLives;
					}
				}
			}

			// Below the cap, today is moved back by the leftover seconds so partial progress
			// carries over. In the example today becomes now minus 300 s, and getSecondsLeft then
			// reports 300.
			if (Lives < MaxLives)
			{
				today = System.DateTime.Now.AddSeconds (-1.0 * longDelta);
				lastLoginString = today.ToString ("G");
			}

			//Save new values
			if (Lives > cachedLives)
			{
				// Reaching the cap restarts the clock from now; saving happens only when lives
				// were actually gained.
				if (Lives == MaxLives)
				{
					ResetTime ();
				}
				SaveData ();
			}

		} else
		{
			// Daily mode: when today's stamp is from an earlier day and the game is locked, one
			// batch of freeLives is added up to MaxLives. The clock is then restarted and saved
			// even if lives were already full.
			if (FreeLivesDayCheck() && gameUnlocked == 0)
			{
				if (Lives < MaxLives)
				{
					Lives += freeLives;
					if (Lives > MaxLives)
					{
						Lives = MaxLives;
					}
				}

				ResetTime ();
				SaveData ();
			}
		}
		return;
	}

	/// <summary>
	/// Time of day is ignored, so a stamp from late yesterday qualifies right after midnight.
	/// </summary>
	public bool FreeLivesDayCheck()
	{
		return (today.DayOfYear < System.DateTime.Today.DayOfYear || today.Year < System.DateTime.Today.Year);
	}

	/// <summary>
	/// Joins the base URL, SERVERFOLDER and datafilename with no separator added, so the base must
	/// end in / and the folder carries its own trailing /.
	/// </summary>
	public string GetDataURL()
	{
		string url = datafilebaseurl;
		url += SERVERFOLDER;
		url += datafilename;
		return url;
	}

	/// <summary>
	/// With SERVERFOLDER as initialized to release/, the regular admin file name is used.
	/// </summary>
	public string GetAdminURL()
	{
		string url = datafilebaseurl;
		url += SERVERFOLDER;
		if (SERVERFOLDER == "debug/")
		{
			url += admintestfilename;
		} else
		{
			url += adminfilename;
		}
		return url;
	}


	public event Action<int> OnLivesChange;
 
	/// <summary>
	/// The setter raises OnLivesChange on every assignment, even when the value is unchanged, so
	/// clamping and loop steps in LoadData and SaveData also notify subscribers.
	/// </summary>
	public int Lives
	{
		get { return lives; }
		set
		{
			lives = value;
			Debug.Log ("Set Lives = " + lives);
			// The null check skips the call when nothing is subscribed.
			if(OnLivesChange != null)
				OnLivesChange(lives);
		}
	}

	private int lives;

	public event Action<int> OnNotEnoughCoins;
	/// <summary>
	/// Raises OnNotEnoughCoins with the current TotalCoins.
	/// </summary>
	public void NotEnoughCoinsTrigger()
	{
		if(OnNotEnoughCoins != null)
			OnNotEnoughCoins(TotalCoins);
	}



	public event Action<GameObject, Vector3> OnStoreScroll;
	/// <summary>
	/// Relays a scroll request with its target object and local position to OnStoreScroll
	/// subscribers.
	/// </summary>
	public void OnStoreScrollTrigger(GameObject target, Vector3 localPosition)
	{
		if(OnStoreScroll != null)
			OnStoreScroll(target, localPosition);
	}


	public event Action<GameObject, Vector3> OnSkinsScroll;
	/// <summary>
	/// Same relay as OnStoreScrollTrigger, for OnSkinsScroll subscribers.
	/// </summary>
	public void OnSkinsScrollTrigger(GameObject target, Vector3 localPosition)
	{
		if(OnSkinsScroll != null)
			OnSkinsScroll(target, localPosition);
	}

	/// <summary>
	/// Converts seconds to TimeSpan ticks in long arithmetic. For spans under one day the text is
	/// hh:mm:ss with no '.', so 3725 gives 01:02:05.
	/// </summary>
	public string GetTimeLeftString(int secsLeft)
	{
		System.TimeSpan ts = new System.TimeSpan (secsLeft * TimeSpan.TicksPerSecond);
		string s = ts.ToString ();
		int i = s.IndexOf ('.');
		if (i > 0)
		{
			s = s.Substring (0, i);
		}
		return s;
	}

	/// <summary>
	/// Seconds left in the current regeneration period, measured from today, or 0 once a full
	/// period has passed. Example: with 10-minute periods and 420 s elapsed, it returns 180.
	/// </summary>
	public int getSecondsLeft()
	{
		int secsLeft = 0;
		long freeLivesLengthInSeconds = freeLivesMinutes * 60;
		var todayTime = System.DateTime.Now;
		long longDelta = todayTime.Ticks - today.Ticks;
		longDelta /= System.TimeSpan.TicksPerSecond;

		if (longDelta < freeLivesLengthInSeconds)
		{
			secsLeft = (int)(freeLivesLengthInSeconds - longDelta);
		}
		return secsLeft;
	}

	/// <summary>
	/// Spends one life for a play; TotalPlays rises and SaveData runs on every call.
	/// </summary>
	public void SubtractLives()
	{
		TotalPlays++;
		// A life is spent only while some remain and the game is locked; otherwise the
		// unlocked-screen event is reported.
		if (Lives != 0 && gameUnlocked == 0)
		{
			// Leaving MaxLives restarts the regeneration clock, so the first regenerated life is
			// measured from this play.
			if (Lives == MaxLives)
			{
				ResetTime ();
			}
			Lives--;
			// Out of lives: the LastDay value currently held is persisted and the out-of-lives
			// event is reported.
			if (Lives == 0)
			{
				string readable = LastDay.ToString ("G");
				PlayerPrefs.SetString ("LastDay", readable);
				PlayerPrefs.Save ();
				GoogleAnalyticsController.reportOutOfLivesEvent ();
			}

		} else
		{
			GoogleAnalyticsController.reportGameplayUnlockedScreen ();
		}
		SaveData ();

	}


	/// <summary>
	/// Clamps Lives and writes the profile keys in one batch; LastDay, FreeLivesClaimed and
	/// PlayerName are written by their own methods instead.
	/// </summary>
	public void SaveData()
	{
		if (Lives < 0)
		{
			Lives = 0;
		}

		Debug.Log ("Saving Data: " + Lives);
		PlayerPrefs.SetInt ("lives", Lives);
		PlayerPrefs.SetInt ("LivesVersion", LivesVersion);
		PlayerPrefs.SetInt ("soundsOn", soundsOn ? 1 : 0);
		PlayerPrefs.SetInt ("musicOn", musicOn ? 1 : 0);
		PlayerPrefs.SetInt ("gameUnlocked", gameUnlocked);
		PlayerPrefs.SetInt ("extremeUnlocked", extremeUnlocked);
		PlayerPrefs.SetString ("userguid", UserGUID);
		PlayerPrefs.SetInt ("TotalPlays", TotalPlays);
		PlayerPrefs.SetInt ("AdCounter", AdCounter);
		PlayerPrefs.SetInt ("CurrentColor", CurrentColor);
		PlayerPrefs.SetInt ("GameOnScore", GameOnScore);
		PlayerPrefs.SetInt ("TutorialCounter", TutorialCounter);

		// LastLogin and lastLoginString are stored as G-format text that LoadData parses back with
		// Convert.ToDateTime.
		string readable = LastLogin.ToString ("G");
		PlayerPrefs.SetString ("LastLogin", readable);
		PlayerPrefs.SetString ("lastLoginString", lastLoginString);

		PlayerPrefs.Save ();
	}
				
	void OnApplicationPause(bool paused)
	{
	}

	/// <summary>
	/// Starts a new regeneration period from now and updates both the DateTime and its text form;
	/// callers save afterwards where needed.
	/// </summary>
	public void ResetTime()
	{
		today = System.DateTime.Now;
		lastLoginString = today.ToString ("G");
	}

	/// <summary>
	/// Grants freeLives once when the player is out of lives on a later calendar day than LastDay,
	/// writing lives, LastDay and FreeLivesClaimed directly and saving. Returns false when the game
	/// is unlocked or any condition fails.
	/// </summary>
	public bool CanGetFreeLives()
	{
		if (Instance.gameUnlocked == 1)
		{
			return false;
		}
		if (LastDay < System.DateTime.Today && FreeLivesClaimed == 0 && Lives == 0)
		{
			LastDay = System.DateTime.Today;
			// No MaxLives cap is applied here; Lives is 0 on this path, so it becomes freeLives.
			Lives += freeLives;
			FreeLivesClaimed = 1;
			string readable = LastDay.ToString ("G");
			PlayerPrefs.SetString ("LastDay", readable);
			PlayerPrefs.SetInt ("lives", Lives);
			PlayerPrefs.SetInt ("FreeLivesClaimed", FreeLivesClaimed);
			PlayerPrefs.Save ();
			return true;
		}	
		return false;
	}

	/// <summary>
	/// Stores the name and saves at once.
	/// </summary>
	public void SavePlayerName(string name)
	{
		PlayerName = name;
		PlayerPrefs.SetString ("PlayerName", PlayerName);
		PlayerPrefs.Save ();
	}

	public void ResetTournaments()
	{
		CurrentTournamentID = string.Empty;
		Debug.Log ("GameOn ResetTournaments");
	}

	/// <summary>
	/// Same calculation as getSecondsLeft, but measured from LastLogin with a length given by the
	/// caller. Example: a 60-minute tournament with LastLogin 50 minutes ago returns 600.
	/// </summary>
	public int getTournamentsSecondsLeft(int tournamentDurationInMinutes)
	{
		int secsLeft = 0;
		long tournamentLengthInSeconds = tournamentDurationInMinutes * 60;
		var todayTime = System.DateTime.Now;
		long longDelta = todayTime.Ticks - LastLogin.Ticks;
		longDelta /= System.TimeSpan.TicksPerSecond;

		if (longDelta < tournamentLengthInSeconds)
		{
			secsLeft = (int)(tournamentLengthInSeconds - longDelta);
		}

		return secsLeft;
	}

	/// <summary>
	/// Treats unixTime as milliseconds and shifts the UTC result by a fixed -7 hours with no
	/// daylight adjustment. The text has a two-digit year and a 12-hour clock with a
	/// culture-dependent AM/PM marker.
	/// </summary>
	public string GetTournamentTimeLeftString(long unixTime)
	{
		DateTime date = FromUnixTime(unixTime);
		DateTime dateInPacific = date.AddHours(-7);
		string dateTimeString = dateInPacific.ToString("MM/dd/yy hh:mm tt");
		return dateTimeString;
	}

	/// <summary>
	/// Unix epoch in UTC, shared by FromUnixTime and IsStillTimeLeft.
	/// </summary>
	static readonly DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
	/// <summary>
	/// The input is milliseconds, not seconds.
	/// </summary>
	public static DateTime FromUnixTime(long unixTime)
	{
		return epoch.AddMilliseconds(unixTime);
	}

	public static DateTime? ConvertUnixTimeStamp(string unixTimeStamp)
	{

		return new DateTime (1970, 1, 1, 0, 0, 0).AddMilliseconds(Convert.ToDouble(unixTimeStamp));
	}

	public static bool IsStillTimeLeft(long endTime)
	{
		// The cast applies before the multiplication, so timeNow is the current UTC time in
		// milliseconds truncated to whole seconds; endTime counts as still running when equal.
		long timeNow = (long)(DateTime.UtcNow.Subtract(epoch)).TotalSeconds * 1000;
		return timeNow <= endTime;

	}

	/// <summary>
	/// Reset to 0 by SetData.
	/// </summary>
	[NonSerialized]
	public int thisAd;
	[NonSerialized]
	public int thisCrossAd;
	[NonSerialized]
	public int thisAdResults;
	[NonSerialized]
	public int thisCrossAdCounter;
	[NonSerialized]
	public int thisCrossAdStart;
	[NonSerialized]
	public int thisCrossAdEvery;

	/// <summary>
	/// Static, so it persists across instances and scene loads and limits DontDestroyOnLoad in
	/// Awake to the first instance.
	/// </summary>
	static bool created = false;
}
