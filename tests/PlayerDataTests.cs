/*
 * Checks saved player data across restarts: what a first run writes, and how a later run reads
 * lives, login time, unlock and LivesVersion. It also covers how tries refill over time or by day,
 * and how spending tries and daily free tries change Lives and fire events. StartAgain writes the
 * given keys, saves them, and starts without clearing, so the new GlobalVars loads them as a later
 * launch would.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PlayerDataTests
{
	// A later start, with the saved data given set first.
	static GlobalVars StartAgain(Action save)
	{
		save();
		// This writes the keys to the PlayerPrefs file under the data folder, which a non-first
		// Start keeps.
		PlayerPrefs.Save();
		Assert.True(Game.Start(Game.Server, firstRun: false));
		return GlobalVars.Instance;
	}

	[Fact]
	public void FirstRunSavesAndALaterRunLoads()
	{
		Assert.True(Game.Start(Game.Server));
		string guid = GlobalVars.Instance.UserGUID;
		Assert.True(Guid.TryParse(guid, out _));
		Assert.Equal(8, PlayerPrefs.GetInt("lives"));

		GlobalVars game = StartAgain(() => PlayerPrefs.SetInt("lives", 3));

		Assert.Equal(guid, game.UserGUID);
		Assert.Equal(3, game.Lives);
		// TotalLaunches counts this start as the second.
		Assert.Equal(2, game.TotalLaunches);
	}

	[Fact]
	public void TriesComeBackWithTimeUpToMaxLives()
	{
		Assert.True(Game.Start(Game.Server));
		GlobalVars game = GlobalVars.Instance;
		// freeLivesNextDay at 0 leaves only the timed refill: 2 tries per 60 minutes.
		game.freeLivesNextDay = 0;
		game.freeLivesMinutes = 60;
		game.freeLives = 2;

		PlayerPrefs.SetInt("lives", 0);
		PlayerPrefs.SetString("lastLoginString", DateTime.Now.AddHours(-2.5).ToString("G"));
		// Worked example: 2.5 hours since login gives two full periods, so 0 + 2 × 2 = 4 tries.
		// The half hour already spent leaves about 1800 seconds of the next period.
		game.SetData();
		Assert.Equal(4, game.Lives);
		Assert.Equal(4, PlayerPrefs.GetInt("lives"));
		Assert.InRange(game.getSecondsLeft(), 1790, 1800);

		// Ten hours would give 20 tries, but Lives is capped at MaxLives.
		PlayerPrefs.SetString("lastLoginString", DateTime.Now.AddHours(-10).ToString("G"));
		game.SetData();
		Assert.Equal(game.MaxLives, game.Lives);
	}

	[Fact]
	public void NextDayTopsUpOnlyALockedGame()
	{
		Assert.True(Game.Start(Game.Server));
		string yesterday = DateTime.Now.AddDays(-1).ToString("G");

		GlobalVars game = StartAgain(() => { PlayerPrefs.SetInt("lives", 1); PlayerPrefs.SetString("lastLoginString", yesterday); });
		// A login a day old with 1 try is expected to top up to 5. With gameUnlocked saved as 1,
		// it stays at 1.
		Assert.Equal(5, game.Lives);

		game = StartAgain(() => { PlayerPrefs.SetInt("lives", 1); PlayerPrefs.SetString("lastLoginString", yesterday); PlayerPrefs.SetInt("gameUnlocked", 1); });
		Assert.Equal(1, game.Lives);
	}

	[Fact]
	public void HigherLivesVersionResetsTheTries()
	{
		Assert.True(Game.Start(Game.Server));

		// A saved LivesVersion of 2 is expected to reset Lives to StartingLives and store 3.
		GlobalVars game = StartAgain(() => { PlayerPrefs.SetInt("lives", 1); PlayerPrefs.SetInt("LivesVersion", 2); });

		Assert.Equal(game.StartingLives, game.Lives);
		Assert.Equal(3, PlayerPrefs.GetInt("LivesVersion"));
	}

	[Fact]
	public void SpendingTriesAndTheCountdown()
	{
		Assert.True(Game.Start(Game.Server));
		GlobalVars game = GlobalVars.Instance;
		List<int> changes = new List<int>();
		game.OnLivesChange += changes.Add;

		game.Lives = game.MaxLives;
		game.SubtractLives();
		Assert.Equal(game.MaxLives - 1, game.Lives);
		Assert.Equal(game.MaxLives - 1, PlayerPrefs.GetInt("lives"));
		// The countdown is expected to restart at freeLivesMinutes, give or take five seconds.
		Assert.InRange(game.getSecondsLeft(), game.freeLivesMinutes * 60 - 5, game.freeLivesMinutes * 60);
		// 3725 seconds is 1 hour, 2 minutes and 5 seconds.
		Assert.Equal("01:02:05", game.GetTimeLeftString(3725));
		// OnLivesChange fires for the set to MaxLives and then for the subtraction.
		Assert.Equal(new[] { game.MaxLives, game.MaxLives - 1 }, changes);

		game.Lives = 1;
		string output = Game.Output(game.SubtractLives);
		Assert.Equal(0, game.Lives);
		Assert.Contains("[Analytics] Out of Lives", output);
	}

	[Fact]
	public void UnlockedGameSpendsNoTry()
	{
		Assert.True(Game.Start(Game.Server));
		GlobalVars game = GlobalVars.Instance;
		game.gameUnlocked = 1;
		game.Lives = 3;

		string output = Game.Output(game.SubtractLives);

		Assert.Equal(3, game.Lives);
		Assert.Contains("[Analytics] Gameplay Unlocked", output);
		Assert.False(game.CanGetFreeLives());
	}

	[Fact]
	public void DailyFreeTriesAtZeroLastPastARestart()
	{
		Assert.True(Game.Start(Game.Server));
		GlobalVars game = GlobalVars.Instance;
		game.Lives = 0;
		// With LastDay set to yesterday, CanGetFreeLives grants freeLives once and then returns
		// false.
		game.LastDay = DateTime.Today.AddDays(-1);

		Assert.True(game.CanGetFreeLives());
		Assert.Equal(game.freeLives, game.Lives);
		Assert.False(game.CanGetFreeLives());

		// The granted tries are expected to survive the restart, at 5.
		Assert.True(Game.Start(Game.Server, firstRun: false));
		Assert.Equal(5, GlobalVars.Instance.Lives);
	}

	[Fact]
	public void TournamentHelpersAndEvents()
	{
		Assert.True(Game.Start(Game.Server));
		GlobalVars game = GlobalVars.Instance;
		game.LastLogin = DateTime.Now.AddMinutes(-10);
		// Ten minutes after login, a 60-minute window leaves 50 minutes, which is 3000 seconds. A
		// 5-minute window has already run out and reads 0.
		Assert.InRange(game.getTournamentsSecondsLeft(60), 2995, 3000);
		Assert.Equal(0, game.getTournamentsSecondsLeft(5));
		Assert.Equal(new DateTime(1970, 1, 2, 0, 0, 0, DateTimeKind.Utc), GlobalVars.FromUnixTime(86400000));
		Assert.Equal("01/01/70 05:00 PM", game.GetTournamentTimeLeftString(86400000));
		// ConvertUnixTimeStamp takes milliseconds as a string, so "1000" is one second after the
		// epoch.
		Assert.Equal(new DateTime(1970, 1, 1, 0, 0, 1), GlobalVars.ConvertUnixTimeStamp("1000"));
		long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		Assert.True(GlobalVars.IsStillTimeLeft(now + 60000));
		Assert.False(GlobalVars.IsStillTimeLeft(now - 60000));

		game.SavePlayerName("Ann");
		Assert.Equal("Ann", PlayerPrefs.GetString("PlayerName"));
		game.CurrentTournamentID = "t1";
		game.ResetTournaments();
		Assert.Equal(string.Empty, game.CurrentTournamentID);

		List<string> fired = new List<string>();
		game.TotalCoins = 7;
		game.OnNotEnoughCoins += coins => fired.Add("coins " + coins);
		game.OnStoreScroll += (target, position) => fired.Add("store " + target.name + " " + position.y);
		game.OnSkinsScroll += (target, position) => fired.Add("skins " + target.name + " " + position.y);
		game.NotEnoughCoinsTrigger();
		game.OnStoreScrollTrigger(new GameObject("Store"), new Vector3(0, 2, 0));
		game.OnSkinsScrollTrigger(new GameObject("Skins"), new Vector3(0, 3, 0));
		Assert.Equal(new[] { "coins 7", "store Store 2", "skins Skins 3" }, fired);
	}
}
