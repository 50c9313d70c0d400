/*
 * Starts the game against variants of the copied data server and checks where start-up ends. It
 * covers Home with data, images and promos loaded, and Home from the kept files when the server is
 * out of reach. It also covers the version menu on a forced update, no Home during maintenance,
 * the error menu and its quit, and a refused promo file name. Game.ServerWith makes each variant
 * by replacing one text in one file or removing that file.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class StartUpTests
{
	[Fact]
	public void StartsFromTheDataServer()
	{
		string output = Game.Output(() => Assert.True(Game.Start(Game.Server)));

		GlobalVars game = GlobalVars.Instance;
		Assert.NotNull(Scenes.Home);
		Assert.False(game.ServerError);
		Assert.Equal(4, game.BannerList.Count);
		Assert.All(game.serverImages, image => Assert.Equal(16, image.sprite.texture.width));
		Assert.All(game.serverCrossImages, image => Assert.NotNull(image.sprite));
		Assert.Equal(5, game.serverResultsImages.Count);
		// The promo file is expected to be saved unchanged into the data folder.
		Assert.Equal(File.ReadAllText(new Uri(Game.Server + "promo4.txt").LocalPath), File.ReadAllText(Path.Combine(Game.Data, "promo4.txt")));
		Assert.Equal(new[] { "BuyTries", "Unlock" }, game.Promo.Select(promo => promo.PromoAction));
		Assert.Equal(1, game.Promo[0].PromoOn);
		Assert.Equal(16, game.Promo[0].PromoImage.width);
		Assert.True(File.Exists(Path.Combine(Game.Data, "Promo3.png")));
		Assert.Equal(8, game.StartingLives);
		Assert.Equal(8, game.Lives);
		Assert.Equal(game.UserGUID, PlayerPrefs.GetString("userguid"));
		Assert.Contains("[Analytics] Launch App", output);
		Assert.Contains("[Analytics] Home", output);
	}

	[Fact]
	public void StartsWithTheServerOutOfReachFromWhatItKeeps()
	{
		Assert.True(Game.Start(Game.Server));
		// This URL points at a folder that is never created, so every fetch fails.
		string missing = "file://" + Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()) + "/";

		Assert.True(Game.Start(missing, firstRun: false));

		GlobalVars game = GlobalVars.Instance;
		Assert.True(game.ServerError);
		Assert.NotNull(Scenes.Home);
		Assert.Equal(4, game.BannerList.Count);
		Assert.Equal(8, game.StartingLives);
		Assert.Equal(2, game.Promo.Count);
		// Promos read from the kept files are expected to be switched off while ServerError holds.
		Assert.All(game.Promo.Concat(game.OOLPromo).Concat(game.ThanksPromoPopups), promo => Assert.Equal(0, promo.PromoOn));
	}

	[Fact]
	public void ResultsBannerImageThatFailsKeepsItsPlace()
	{
		// The first results image points at a missing file, yet the list keeps five entries with
		// null in that place, so later indices still line up.
		Assert.True(Game.Start(Game.ServerWith("release/switchyadmin.txt", "adrally.png\",", "missing.png\",")));

		Assert.Equal(5, GlobalVars.Instance.serverResultsImages.Count);
		Assert.Null(GlobalVars.Instance.serverResultsImages[0]);
		Assert.All(GlobalVars.Instance.serverResultsImages.Skip(1), image => Assert.NotNull(image.sprite));
	}

	[Fact]
	public void PromoFileThatFailsIsFetchedNextTimeAndOneWithNoPromosStillLoads()
	{
		// Without promo4.txt the start still reaches Home but sets ServerError. The next start
		// against the full server fetches and saves the file.
		Assert.True(Game.Start(Game.ServerWith("promo4.txt", null, null)));
		Assert.True(GlobalVars.Instance.ServerError);

		Assert.True(Game.Start(Game.Server, firstRun: false));
		Assert.True(File.Exists(Path.Combine(Game.Data, "promo4.txt")));

		// This file holds an empty Promos array, and the two-second limit checks that it still
		// reaches Home quickly.
		Assert.True(Game.Start(Game.ServerWith("promo4.txt", "\"Promos\":[", "\"Promos\":[],\"Unused\":["), seconds: 2));
		Assert.Empty(GlobalVars.Instance.Promo);
		Assert.NotNull(Scenes.Home);
	}

	[Fact]
	public void ForcedUpdateShowsTheVersionMenuAndOpensTheStore()
	{
		string server = Game.ServerWith("release/switchyadmin.txt", "\"Data\": \"1110011\"", "\"Data\": \"1110099\"");
		// Changing the Data value is expected to force the update. Start returns true because a
		// shown version menu counts as started.
		string output = Game.Output(() => Assert.True(Game.Start(server, before: game => game.FIRETV = true)));

		Assert.Null(Scenes.Home);
		Assert.True(Scenes.Loading.VersionMenu.activeSelf);
		Assert.Same(Scenes.Loading.VersionButton.gameObject, EventSystem.current.currentSelectedGameObject);
		Assert.Contains("[Analytics] Version Check", output);

		output = Game.Output(() => Scenes.Click("LoadScreenController.GotoVersionStore"));
		Assert.Contains("[OpenURL] " + GlobalVars.Instance.gameURL, output);
		Assert.Contains("[Analytics] Version Update", output);
	}

	[Fact]
	public void MaintenanceReportsItsScreenInsteadOfGoingHome()
	{
		string server = Game.ServerWith("release/switchyadmin.txt", "\"ServerMaintenance\": \"off\"", "\"ServerMaintenance\": \"on\"");
		// Maintenance neither builds Home nor shows a menu, so Start returns false after two
		// seconds and loading stays at StartMenus.
		string output = Game.Output(() => Assert.False(Game.Start(server, seconds: 2)));

		Assert.Equal(GlobalVars.LoadingState.StartMenus, GlobalVars.Instance.IsLoading);
		Assert.Null(Scenes.Home);
		Assert.Contains("[Analytics] Maintenance", output);
		Assert.DoesNotContain("[Analytics] Launch App", output);
	}

	[Fact]
	public void ErrorScreenShowsAndItsButtonQuits()
	{
		// This loads without Game.Start and sets IsLoading directly. The frames are expected to
		// show the error menu, select its button and move the state to NetworkError.
		Scenes.Load("Loading");
		GlobalVars.Instance.FIRETV = true;
		GlobalVars.Instance.IsLoading = GlobalVars.LoadingState.ServerError;
		Game.Frames();

		Assert.True(Scenes.Loading.ErrorMenu.activeSelf);
		Assert.Same(Scenes.Loading.ErrorButton.gameObject, EventSystem.current.currentSelectedGameObject);
		Assert.Equal(GlobalVars.LoadingState.NetworkError, GlobalVars.Instance.IsLoading);
		Scenes.Click("LoadScreenController.OnClickErrorButton");
		Assert.True(Application.hasQuit);
	}

	[Fact]
	public void PromoFileNameLeadingOutOfTheDataFolderIsRefused()
	{
		// The promo file name climbs out of the data folder, and a real file is placed at that
		// path on the server. The name is expected to be refused: ServerError is set, there are no
		// promos, nothing is written outside Game.Data, and Home is still built.
		string server = Game.ServerWith("release/switchyadmin.txt", "\"PromoFileName3\": \"promo4.txt\"", "\"PromoFileName3\": \"../escape/promo4.txt\"");
		Directory.CreateDirectory(new Uri(server + "../escape").LocalPath);
		File.Copy(new Uri(server + "promo4.txt").LocalPath, new Uri(server + "../escape/promo4.txt").LocalPath);

		Assert.True(Game.Start(server));

		Assert.True(GlobalVars.Instance.ServerError);
		Assert.Empty(GlobalVars.Instance.Promo);
		Assert.False(File.Exists(Path.Combine(Game.Data, "..", "escape", "promo4.txt")));
		Assert.NotNull(Scenes.Home);
	}
}
