/*
 * Runs command scripts from the start screen through HostSession.Run and checks the menu, the
 * result screens, the shop and what outlasts a run. HostSession.Prefs builds a prefs file from
 * save text in key:value#key:value form plus extra named prefs. Running again on the same file
 * continues from what the first run stored. Several tests use this to check that progress,
 * balances and settings are kept, or that something happens only once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

/// <summary>The menu, the result screens and the shop, from the start command.</summary>
public class ScreenTests
{
	[Fact]
	public void TheMenuShowsTheLevelAndSendsStoredAnalyticsOnce()
	{
		string prefs = HostSession.Prefs("currentLevel:12#maxLevel:12",
			(GlobalConstants.WIN_ANALYTIC_PREF, "3:2"), (GlobalConstants.LOSE_ANALYTIC_PREF, "3:4#5:1"));
		List<Step> first = HostSession.Run(prefs, "wait 3.1");
		List<Step> second = HostSession.Run(prefs);

		Step menu = first[0];
		Assert.Equal("Level 12", menu["label"]);
		Assert.Equal("50", menu["offset"]);
		// The placeholder shows the levels that can be chosen, 1 to maxLevel.
		Assert.Equal("1 - 12", menu["placeholder"]);
		Assert.Contains("analytics started", menu.requests);
		// A level's win and lose counts are sent together in one levelResult; a level with losses
		// only is sent with win=0.
		Assert.Contains("analytics sent levelResult level=3 win=2 lose=4", menu.requests);
		Assert.Contains("analytics sent levelResult level=5 win=0 lose=1", menu.requests);
		// the board alternates between the wheel-slow and the coin balance
		Assert.Equal("wheelslow 0 x", menu["board"]);
		Assert.Equal("coin 0 x", first[1]["board"]);
		// The second run on the same prefs sends nothing, so the counts were cleared once sent.
		Assert.DoesNotContain(second[0].requests, request => request.StartsWith("analytics sent"));
	}

	[Fact]
	public void ChooseLevelPlaysOnlyAReachedLevel()
	{
		// maxLevel is 3. The script tries an empty field, then 4, above maxLevel, then cancel,
		// then abc, then 2. After Space wins level 2 it tries 0 and then 1 from the Win screen.
		List<Step> steps = HostSession.Run(HostSession.Prefs("currentLevel:3#maxLevel:3"),
			"click OnChooseLevelClick", "type", "click OnChooseLevelPanelPlayClick", "type 4", "click OnChooseLevelPanelPlayClick",
			"click OnChooseLevelPanelCancelClick", "click OnChooseLevelClick", "type abc", "click OnChooseLevelPanelPlayClick",
			"type 2", "click OnChooseLevelPanelPlayClick",
			"key Space", "click OnChooseLevelClick", "type 0", "click OnChooseLevelPanelPlayClick", "type 1", "click OnChooseLevelPanelPlayClick");

		string invalid = "Choose a level you have already reached.";
		Assert.True(steps[1].Has("choosePanel"));
		// Play with an empty field shows no message, while 4 and abc both give the invalid-level
		// popup.
		Assert.Null(steps[3]["popup"]);
		Assert.Equal(invalid, steps[5]["popup"]);
		// Cancel closes the panel and leaves no popup.
		Assert.False(steps[6].Has("choosePanel"));
		Assert.Null(steps[6]["popup"]);
		Assert.Equal(invalid, steps[9]["popup"]);
		Assert.Equal("Whell2DBlue", steps[11]["scene"]);
		// A chosen level below maxLevel is played as chosen.
		Assert.Equal("2", steps[11]["level"]);
		// the same on the result screen
		Assert.Equal("Whell2DWin", steps[12]["scene"]);
		Assert.Equal(invalid, steps[15]["popup"]);
		// 0 is refused like 4, while 1, the lowest level, is played.
		Assert.Equal("Whell2DBlue", steps[17]["scene"]);
		Assert.Equal("1", steps[17]["level"]);
	}

	[Fact]
	public void TheSoundSettingIsKeptAndObeyed()
	{
		string prefs = HostSession.Prefs();
		// The first run turns sound off and then plays; the second run starts from the kept
		// setting and turns sound back on.
		List<Step> first = HostSession.Run(prefs, "click OnSoundClick", "click OnPlayClick");
		List<Step> second = HostSession.Run(prefs, "click OnSoundClick");

		Assert.Equal("off", first[1]["sound"]);
		Assert.Equal("off", first[1]["soundButton"]);
		// With sound off, neither the sound button nor starting a level makes any request, not
		// even the click sound.
		Assert.Empty(first[1].requests);
		Assert.Empty(first[2].requests);
		Assert.Equal("off", second[0]["soundButton"]);
		Assert.Equal("on", second[1]["soundButton"]);
		// Turning sound on plays the click sound at once.
		Assert.Contains("sound played clickSound", second[1].requests);
	}

	[Fact]
	public void LeaderboardRateShopAndSkipLevelButtons()
	{
		List<Step> steps = HostSession.Run(HostSession.Prefs(), "click OnLeaderBoardClick", "click OnRateClick", "click OnSkipLevelClick", "click OnShopClick");

		Assert.Contains("leaderboard shown " + GlobalConstants.LEADERBOARD_ID, steps[1].requests);
		// Rating opens the game's Play store page, matched here only by its prefix.
		Assert.Contains(steps[2].requests, request => request.StartsWith("url opened http://play.google.com/store/apps/details?id="));
		// the market answers unpaid: nothing changes
		Assert.Contains("purchase asked bc_skip_level: unpaid", steps[3].requests);
		// maxLevel stays 1 because the skip was not paid.
		Assert.Equal("1", steps[3]["max"]);
		Assert.Equal("Whell2DBlueShop", steps[4]["scene"]);
	}

	[Fact]
	public void ABannerIsShownOnceLoaded()
	{
		List<Step> steps = HostSession.Run(HostSession.Prefs(), "click RequestBannerAds");

		// Both requests come within the one command, the request before the show.
		Assert.Equal(new[] { "ad banner requested", "ad banner shown" }, steps[1].requests);
	}

	[Fact]
	public void NewLevelsGiveCoinsAndEveryTenthAWheelSlow()
	{
		string prefs = HostSession.Prefs("currentLevel:9#maxLevel:9");
		List<Step> steps = HostSession.Run(prefs, "click OnPlayClick", "key Space", "wait 3.1",
			"click OnPlayClick", "key Space", "click OnPlayClick", "key Space");
		List<Step> restarted = HostSession.Run(prefs);

		// Winning level 9 opens level 10, a new level worth 6 coins. Being a tenth level, it also
		// gives one wheel slow, along with an ad and an ads button.
		Step tenth = steps[2];
		Assert.Equal("10", tenth["level"]);
		Assert.Equal("6", tenth["coins"]);
		Assert.Equal("1", tenth["slows"]);
		Assert.Equal("Ten levels done: you earned a wheel slow!", tenth["popup"]);
		Assert.Contains("ad shown", tenth.requests);
		Assert.True(tenth.Has("adsButton"));
		Assert.NotEqual(tenth["board"], steps[3]["board"]);
		// Each new level adds 6 coins: 6, 12 and 18 as levels 10, 11 and 12 open.
		Assert.Equal("12", steps[5]["coins"]);
		Assert.Equal("A new level gives you coins!", steps[5]["popup"]);
		// an interstitial at most every 3 minutes; the coin popup only once
		Assert.DoesNotContain("ad shown", steps[5].requests);
		Assert.Equal("18", steps[7]["coins"]);
		Assert.Null(steps[7]["popup"]);
		// progress and balances outlast the run
		Assert.Equal(new[] { "12", "12", "18", "1" }, new[] { restarted[0]["level"], restarted[0]["max"], restarted[0]["coins"], restarted[0]["slows"] });
	}

	[Fact]
	public void TheTenthFailAndTheLastLevelShowTheirPopups()
	{
		// At the last level with nine fails stored, one more loss is the tenth.
		string prefs = HostSession.Prefs("currentLevel:202#maxLevel:202", ("failCount", 9));
		List<Step> steps = HostSession.Run(prefs, "click OnPlayClick", "tap", "wait 0.15", "tap", "wait 1.5", "click OnPlayClick", "key Space");

		Assert.Equal("Whell2DLose", steps[5]["scene"]);
		Assert.Equal("Stuck? Tap the wheel slow to turn the wheel at half speed.", steps[5]["popup"]);
		// Winning level 202 keeps the level at 202, since there is none after it.
		Assert.Equal("Whell2DWin", steps[7]["scene"]);
		Assert.Equal("202", steps[7]["level"]);
		Assert.Equal("0", steps[7]["offset"]);
		Assert.Equal("You have reached the last level!", steps[7]["popup"]);
		// failCount is 0 again once the run ends.
		Assert.Equal(0, HostSession.PrefsInt(prefs, "failCount"));
	}

	[Fact]
	public void TheShopsButtonsCallTheStoreAndTheBackKeyReturnsToTheMenu()
	{
		// The player has 40 coins to spend, and one win for level 3 is stored.
		string prefs = HostSession.Prefs("coinCount:40", (GlobalConstants.WIN_ANALYTIC_PREF, "3:1"));
		List<Step> steps = HostSession.Run(prefs, "click OnShopClick", "click buy5WheelSlowBonus", "click get10CoinPrice",
			"click give5Coin", "click give5Coin", "key Escape");

		// Shop buttons report what their call returned: 5 slows cost 20 of the 40 coins, and the
		// 10-coin price reads 0.99 USD. The free 5 coins come once; the second try returns False.
		Assert.Equal(("True", "20", "5"), (steps[2].returned, steps[2]["coins"], steps[2]["slows"]));
		Assert.Equal("0.99 USD", steps[3].returned);
		Assert.Equal(("True", "25"), (steps[4].returned, steps[4]["coins"]));
		Assert.Equal("False", steps[5].returned);
		// Escape leaves the shop for the menu, whose board starts on the wheel-slow balance, now
		// 5.
		Assert.Equal(("Menu", "wheelslow 5 x"), (steps[6]["scene"], steps[6]["board"]));
		// the stored counts are sent by the first menu only
		Assert.Contains("analytics sent levelResult level=3 win=1 lose=0", steps[0].requests);
		Assert.DoesNotContain(steps[6].requests, request => request.StartsWith("analytics sent"));
		Step restarted = HostSession.Run(prefs)[0];
		Assert.Equal(("25", "5"), (restarted["coins"], restarted["slows"]));
	}

	[Fact]
	public void ANewPhoneLoadsTheProgressFromTheCloudSave()
	{
		// A unique temp file serves as the cloud save and is shared by both runs.
		string cloud = Path.Combine(Path.GetTempPath(), "wheel-" + Guid.NewGuid() + ".cloud");
		// The second run uses a new prefs file, so level 2 can come only from the cloud file the
		// first run wrote when it won.
		List<Step> first = HostSession.Run(new[] { HostSession.Prefs(), cloud }, "click OnPlayClick", "key Space");
		Step restored = HostSession.Run(new[] { HostSession.Prefs(), cloud })[0];

		Assert.Contains("cloud save written", first[2].requests);
		Assert.Equal(("Menu", "2", "2"), (restored["scene"], restored["level"], restored["max"]));
	}
}
