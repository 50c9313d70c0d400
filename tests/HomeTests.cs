/*
 * Drives the Home scene through clicks and direct calls, then checks which of UIController's seven
 * screens is active, which button the EventSystem has selected, and what GlobalVars holds. Each
 * test begins with Home(), which starts the game from the copied data server with no saved data
 * and sets the FIRETV flag, and the later clicks are expected to move the selection. Scenes.Click
 * finds the component by its type name and runs frames after the call. Game.Output captures the
 * console, so OpenURL and analytics calls are checked as printed lines. Scenes.Home and
 * GlobalVars.Instance are shared static state, and test parallelization is off for the assembly.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class HomeTests
{
	// Screens in UIController's order: MoreGames, IntroPromo, Thanks, ThanksPromo, OOL, OOLPromo, BuyScreen.
	static List<GameObject> Screens
	{
		// This is read on every use and not cached, because each Home() start builds a new
		// UIController with a new Screens list.
		get { return Scenes.Home.Screens; }
	}

	// Home on a Fire TV, where each screen's button is selected.
	static UIController Home()
	{
		// A default Game.Start is a first run: it deletes the data folder and PlayerPrefs, so
		// every test starts with no saved data. The assertion needs Scenes.Started to hold within
		// ten seconds.
		Assert.True(Game.Start(Game.Server));
		// This is set after the start, so it affects only the clicks that follow. Click and
		// ClickHome then expect each opened screen's button, or StartButton on the way back, to
		// become selected.
		GlobalVars.Instance.FIRETV = true;
		return Scenes.Home;
	}

	/// <summary>
	/// Exactly one screen may be active, the one at index shown, and Buttons[shown] must hold the
	/// selection. That button is the one BuildHome paired with that screen. Range(0, 7) matches the
	/// seven screens BuildHome creates.
	/// </summary>
	static void Click(string command, int shown)
	{
		Scenes.Click(command);
		Assert.Equal(new[] { shown }, Enumerable.Range(0, 7).Where(i => Screens[i].activeSelf));
		Assert.Same(Scenes.Home.Buttons[shown].gameObject, EventSystem.current.currentSelectedGameObject);
	}

	/// <summary>
	/// This is the way back to the home view: no screen may stay active, and StartButton must be
	/// selected.
	/// </summary>
	static void ClickHome(string command)
	{
		Scenes.Click(command);
		Assert.DoesNotContain(Screens, screen => screen.activeSelf);
		Assert.Same(Scenes.Home.StartButton.gameObject, EventSystem.current.currentSelectedGameObject);
	}

	[Fact]
	public void HomeScreensOpenAndClose()
	{
		UIController home = Home();
		Assert.Equal("TRIES: 8", home.TriesText.text);

		Click("UIController.OnClickMoreGames", 0);
		ClickHome("UIController.OnClickMoreGamesClose");
		Click("UIController.OnClickUnlock", 6);
		ClickHome("UIController.OnClickUnlockClose");
		Click("UIController.OnOpenIntroPromo", 1);
		ClickHome("UIController.OnCloseIntroPromo");
		// Closing the intro promo is expected to leave PromoType at Results.
		Assert.Equal(GlobalVars.PromoTypes.Results, GlobalVars.Instance.PromoType);

		Click("UIController.OnOpenThanks", 2);
		Click("UIController.OnClickThanksClose", 3);
		Assert.Equal(GlobalVars.PromoTypes.Thanks, GlobalVars.Instance.PromoType);
		// Duplicating the first Thanks popup gives the list two entries. The index should step to
		// 1 after one close and wrap back to 0 after the next.
		GlobalVars.Instance.ThanksPromoPopups.Add(GlobalVars.Instance.ThanksPromoPopups[0]);
		ClickHome("UIController.OnCloseThanksPromo");
		Assert.Equal(1, GlobalVars.Instance.ThanksPromoIndex);
		Click("UIController.OnOpenThanks", 2);
		Click("UIController.OnClickThanksClose", 3);
		ClickHome("UIController.OnCloseThanksPromo");
		Assert.Equal(0, GlobalVars.Instance.ThanksPromoIndex);

		Click("UIController.OnOpenOOL", 4);
		Click("UIController.OnClickOOLClose", 5);
		Assert.Equal(GlobalVars.PromoTypes.OOL, GlobalVars.Instance.PromoType);
		// Closing the OOL promo leads to the Thanks screen (index 2), not back home, and switches
		// PromoType to Thanks.
		Click("UIController.OnCloseOOLPromo", 2);
		Assert.Equal(GlobalVars.PromoTypes.Thanks, GlobalVars.Instance.PromoType);
	}

	[Fact]
	public void PromoOffOrServerErrorSkipsThePromoScreens()
	{
		Home();
		// With the first OOL promo switched off, OOL close is expected to skip screen 5 and go
		// straight to Thanks (2).
		GlobalVars.Instance.OOLPromo[0].PromoOn = 0;
		Click("UIController.OnOpenOOL", 4);
		Click("UIController.OnClickOOLClose", 2);

		// As after a first start with the server out of reach: no promos.
		GlobalVars.Instance.ServerError = true;
		// With both promo lists empty and ServerError set, Thanks close returns home instead of
		// opening screen 3. OOL close still reaches Thanks.
		GlobalVars.Instance.OOLPromo.Clear();
		GlobalVars.Instance.ThanksPromoPopups.Clear();
		ClickHome("UIController.OnClickThanksClose");
		Click("UIController.OnOpenOOL", 4);
		Click("UIController.OnClickOOLClose", 2);
	}

	[Fact]
	public void PromoPopupsLayOutTheirPromo()
	{
		Home();
		// The intro popup is expected to lay out Promo[0]. Its size and both positions are
		// compared one for one with the buttons' RectTransforms.
		GlobalVars.SwitchyPromo promo = GlobalVars.Instance.Promo[0];
		Scenes.Click("UIController.OnOpenIntroPromo");
		IntroPromoController intro = Screens[1].GetComponent<IntroPromoController>();
		Assert.True(intro.PromoButton2.gameObject.activeSelf);
		Assert.Equal(new Vector2(promo.PromoButton1Width, promo.PromoButton1Height), intro.PromoButton.GetComponent<RectTransform>().sizeDelta);
		Assert.Equal(new Vector2(promo.PromoButton1X, promo.PromoButton1Y), intro.PromoButton.GetComponent<RectTransform>().anchoredPosition);
		Assert.Equal(new Vector2(promo.PromoButton2X, promo.PromoButton2Y), intro.PromoButton2.GetComponent<RectTransform>().anchoredPosition);
		Assert.Equal(promo.PromoButtonText, intro.PromoButtonText.text);
		Assert.Same(promo.PromoImage, intro.PromoImage.sprite.texture);

		promo = GlobalVars.Instance.OOLPromo[0];
		// When PromoButton1Width is 0, the test expects PromoButton2 to be hidden. The first
		// button should then take the fixed size 548 by 200 at (0, -444) instead of the promo's
		// own values.
		promo.PromoButton1Width = 0;
		promo.PromoButtonText = "Get Tries";
		Scenes.Click("UIController.OnOpenOOL");
		Scenes.Click("UIController.OnClickOOLClose");
		OOLPromoController ool = Screens[5].GetComponent<OOLPromoController>();
		Assert.False(ool.PromoButton2.gameObject.activeSelf);
		Assert.Equal(new Vector2(548, 200), ool.PromoButton.GetComponent<RectTransform>().sizeDelta);
		Assert.Equal(new Vector2(0, -444), ool.PromoButton.GetComponent<RectTransform>().anchoredPosition);
		Assert.Equal("Get Tries", ool.PromoButtonText.text);
		Assert.Same(promo.PromoImage, ool.PromoImage.sprite.texture);

		Scenes.Click("UIController.OnOpenThanks");
		Scenes.Click("UIController.OnClickThanksClose");
		PromoController thanks = Screens[3].GetComponent<PromoController>();
		// This reads Promo[PromoIndex], whatever entry the index points at after the earlier
		// clicks, rather than a fixed entry.
		promo = GlobalVars.Instance.Promo[GlobalVars.Instance.PromoIndex];
		Assert.Equal(promo.PromoButtonText, thanks.PromoButtonText.text);
		Assert.Equal(new Vector2(promo.PromoButton1Width, promo.PromoButton1Height), thanks.PromoButton.GetComponent<RectTransform>().sizeDelta);
		Assert.Equal(new Vector2(promo.PromoButton2X, promo.PromoButton2Y), thanks.PromoButton2.GetComponent<RectTransform>().anchoredPosition);
		// Scenes.Click finds PromoController on Screens[3], since it also searches inactive
		// objects.
		Scenes.Click("PromoController.OnPromoClose");
		Assert.False(Screens[3].activeSelf);
		Scenes.Click("UIController.OnClickThanksClose");
		// ThanksClose reopens the popup that OnPromoClose just hid. The promo click is then
		// expected to unlock the game, hide the popup and the tries text, and select StartButton.
		Scenes.Click("PromoController.OnPromoClick");
		Assert.Equal(1, GlobalVars.Instance.gameUnlocked);
		Assert.False(Screens[3].activeSelf);
		Assert.False(Scenes.Home.TriesText.gameObject.activeSelf);
		Assert.Same(Scenes.Home.StartButton.gameObject, EventSystem.current.currentSelectedGameObject);
	}

	[Fact]
	public void PromoButtonActsOnItsPromo()
	{
		UIController home = Home();
		GlobalVars game = GlobalVars.Instance;

		// PromoType chooses what OnPromoButtonClick does. Each branch is told apart only by the
		// lines it prints.
		game.PromoType = GlobalVars.PromoTypes.OOL;
		string output = Game.Output(home.OnPromoButtonClick);
		Assert.Contains("[Analytics] OOL Popup Sale Started", output);
		// A failed purchase leaves the 8 tries. A successful one adds the promo's PromoAmount to
		// them.
		home.TriesPromoPurchaseCallback(game.OOLPromo[0].PromoSKU, false, "cancelled");
		Assert.Equal(8, game.Lives);
		home.TriesPromoPurchaseCallback(game.OOLPromo[0].PromoSKU, true, null);
		Assert.Equal(8 + game.OOLPromo[0].PromoAmount, game.Lives);

		game.PromoType = GlobalVars.PromoTypes.Launch;
		Assert.Contains("[Analytics] Launch Popup Unlock Started", Game.Output(home.OnPromoButtonClick));

		game.PromoType = GlobalVars.PromoTypes.Thanks;
		output = Game.Output(home.OnPromoButtonClick);
		Assert.Contains("[OpenURL] " + game.ThanksPromoPopups[0].PromoClickURL, output);
		Assert.Contains("[Analytics] Thanks Popup Ad", output);

		Assert.Contains("[Analytics] Buy Unlock Started " + game.UnlockSku, Game.Output(home.OnUnlockPurchase));
	}

	[Fact]
	public void UnlockPurchasesUnlockOnSuccessOnly()
	{
		UIController home = Home();
		Scenes.Click("UIController.OnOpenIntroPromo");
		// Only the success flag should count: a failure leaves the game locked and the intro
		// screen open, while success unlocks it and closes the screen.
		home.PromoUnlockPurchaseCallback("sku", false, "cancelled");
		Assert.Equal(0, GlobalVars.Instance.gameUnlocked);
		Assert.True(Screens[1].activeSelf);

		home.PromoUnlockPurchaseCallback("sku", true, null);
		Assert.Equal(1, GlobalVars.Instance.gameUnlocked);
		Assert.False(Screens[1].activeSelf);
		Assert.False(home.TriesText.gameObject.activeSelf);

		Scenes.Click("UIController.OnOpenOOL");
		home.UnlockPurchaseCallback("sku", false, "cancelled");
		Assert.True(Screens[4].activeSelf);
		home.UnlockPurchaseCallback("sku", true, null);
		Assert.False(Screens[4].activeSelf);

		// A later start that keeps saved data shows the unlock was stored, because the rebuilt
		// Home still hides the tries text.
		Assert.True(Game.Start(Game.Server, firstRun: false));
		Assert.False(Scenes.Home.TriesText.gameObject.activeSelf);
	}

	[Fact]
	public void MoreGamesShowsTheBannersAndOpensTheirPages()
	{
		Home();
		GlobalVars game = GlobalVars.Instance;
		Scenes.Click("UIController.OnClickMoreGames");
		MoreGamesController moreGames = Screens[0].GetComponent<MoreGamesController>();
		// The banners must hold the very Sprite objects in serverImages, and every banner button
		// must show.
		for (int i = 0; i < 4; i++)
		{
			Assert.Same(game.serverImages[i].sprite, moreGames.BannerImages[i].sprite);
			Assert.True(moreGames.BannerButtons[i].activeSelf);
		}

		// The ":2" suffix makes Scenes.Click look up OnBannerClicked(int) and pass 2. The call is
		// expected to open BannerList[2]'s URL and report it.
		string output = Game.Output(() => Scenes.Click("MoreGamesController.OnBannerClicked:2"));
		Assert.Contains("[OpenURL] " + game.BannerList[2].bannerURL, output);
		Assert.Contains("[Analytics] More Games Banner 2 " + game.BannerList[2].bannerURL, output);
		output = Game.Output(() => Scenes.Click("MoreGamesController.OnThanksBannerClicked:1"));
		Assert.Contains("[OpenURL] " + game.BannerList[1].bannerURL, output);
		Assert.Contains("[Analytics] Thanks Banner 1 " + game.BannerList[1].bannerURL, output);
	}

	[Fact]
	public void ReportsReachTheAnalyticsServiceOnce()
	{
		Home();
		string guid = GlobalVars.Instance.UserGUID;

		string output = Game.Output(() =>
		{
			// Both reports are made inside Output, whose trailing frames deliver them. A
			// transaction's "$1.99" is expected to reach the service as "1.99". Device is PC
			// because DEVICE_MODEL is unset.
			GoogleAnalyticsController.reportEvent("Title", "Category", "Action", "Label");
			GoogleAnalyticsController.reportTransaction("Sale", "sku", "$1.99");
		});

		Assert.Contains("[Analytics] Category {Title: Title, Event: Category, Action: Action, Label: Label, GUID: " + guid + ", Timestamp: ", output);
		Assert.Contains("[Analytics] Sale {Transaction: Transaction, Event: Sale, Action: sku, Label: 1.99, GUID: " + guid, output);
		Assert.Contains("Device: PC}", output);
		// An empty action prints no analytics, so nothing sent earlier is delivered a second time.
		Assert.DoesNotContain("[Analytics]", Game.Output(() => { }));
	}

	[Fact]
	public void ResultsBannersGetTheirImages()
	{
		Home();
		GlobalVars.Instance.ResultsBanners = new List<GlobalVars.ResultsBanner>
		{
			new GlobalVars.ResultsBanner { ImageURL = Game.Server + "android/adfiles/amazon/adwok.png" },
			new GlobalVars.ResultsBanner { ImageURL = Game.Server + "missing.png" }
		};

		// This is called directly on the ServerController kept from Loading. The second URL names
		// a file that does not exist, and its image is expected to stay null without spoiling the
		// first.
		Scenes.Loading.serverController.GetBannersFromServer();
		Game.Frames();

		Assert.Equal(16, GlobalVars.Instance.ResultsBanners[0].BannerImage.width);
		Assert.Null(GlobalVars.Instance.ResultsBanners[1].BannerImage);
	}
}
