/*
 * Calls IAPUtils and PlayGamesUtil directly. The constructor builds a fresh prefs file, keeps the
 * shared save and empties Engine.requests, so each test's request list holds only what it caused.
 * Balances are read back through IAPUtils and the save, which is written into the GAME_PREF_NAME
 * pref as key:value#key:value text. StoreBilling.answersPaid and Advertisement.videoResult switch
 * how the market and videos answer. Tests that change them restore them in finally, so later tests
 * see unpaid purchases and finished videos.
 */
using System.Collections.Generic;
using Soomla.Store;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

/// <summary>
/// The store's public calls and the save, run through IAPUtils.Instance and PlayGamesUtil.Instance
/// as the game joins them, each test on a fresh prefs file.
/// </summary>
public class StoreAndSaveTests
{
	private readonly GameSaveEntity save;

	public StoreAndSaveTests()
	{
		HostSession.Prefs();
		save = PlayGamesUtil.Instance.gameSaveEntity;
		Engine.requests.Clear();
	}

	[Fact]
	public void EveryBalanceChangeIsWrittenIntoTheSave()
	{
		IAPUtils.Instance.give3Coin();
		IAPUtils.Instance.give1WheelBonus();

		Assert.Equal(6, save.coinCount);
		Assert.Equal(1, save.wheelFreezeBonusCount);
		// The wheel-slow balance is kept in the save as wheelFreezeBonusCount, next to coinCount.
		Assert.Contains("coinCount:6#wheelFreezeBonusCount:1", PlayerPrefs.GetString(GlobalConstants.GAME_PREF_NAME));
	}

	[Fact]
	public void SetCoinBalanceGivesOrTakesOnlyTheDifference()
	{
		List<int> added = new List<int>();
		System.Action<VirtualCurrency, int, int> listener = (currency, balance, amountAdded) => added.Add(amountAdded);
		// Set before the listener is added, so this change is not recorded.
		IAPUtils.Instance.setCoinBalance(8);
		StoreEvents.OnCurrencyBalanceChanged += listener;
		try
		{
			IAPUtils.Instance.setCoinBalance(3);
			// A second call with the same balance raises no event, since the difference is 0.
			IAPUtils.Instance.setCoinBalance(3);
		}
		finally
		{
			StoreEvents.OnCurrencyBalanceChanged -= listener;
		}

		// Going from 8 to 3 fires a single event for the difference, -5.
		Assert.Equal(new[] { -5 }, added);
		Assert.Equal(3, IAPUtils.Instance.getCoinBalance());
	}

	[Fact]
	public void WheelSlowPacksAreBoughtWithCoinsWhenAffordable()
	{
		IAPUtils.Instance.setCoinBalance(35);
		// 10 slows cost 35 coins, leaving 0 of 35.
		Assert.True(IAPUtils.Instance.buy10WheelSlowBonus());
		Assert.Equal(0, IAPUtils.Instance.getCoinBalance());
		Assert.Equal(10, IAPUtils.Instance.getWheelSlowBalance());

		IAPUtils.Instance.setCoinBalance(19);
		// 5 slows cost 20, so 19 coins are refused and neither balance moves.
		Assert.False(IAPUtils.Instance.buy5WheelSlowBonus());
		Assert.Equal(19, IAPUtils.Instance.getCoinBalance());
		Assert.Equal(10, IAPUtils.Instance.getWheelSlowBalance());
	}

	[Fact]
	public void MarketPurchasesAnswerUnpaidAndShowTheirPrices()
	{
		save.currentLevel = save.maxLevel = 4;
		IAPUtils.Instance.buy10Coin();
		IAPUtils.Instance.buy50Coin();
		IAPUtils.Instance.buy100Coin();
		IAPUtils.Instance.buySkipLevel();

		Assert.Equal(0, IAPUtils.Instance.getCoinBalance());
		Assert.Equal(4, save.maxLevel);
		// Each market purchase leaves one request, in call order, and none is paid: coins stay 0
		// and maxLevel stays 4.
		Assert.Equal(new[] { "purchase asked coin_purchase_10: unpaid", "purchase asked coin_purchase_50: unpaid",
			"purchase asked coin_purchase_100: unpaid", "purchase asked bc_skip_level: unpaid" }, Engine.requests);
		Assert.Equal("0.99 USD", IAPUtils.Instance.get10CoinPrice());
		Assert.Equal("0.99 USD", IAPUtils.Instance.get100CoinPrice());
	}

	[Fact]
	public void APaidSkipLevelUnlocksAndLoadsTheNextLevel()
	{
		save.currentLevel = 3;
		save.maxLevel = 5;
		StoreBilling.answersPaid = true;
		try
		{
			// A paid skip sets both levels to one above maxLevel, 6, rather than currentLevel + 1,
			// and saves them. The level scene loads once the next frame runs.
			IAPUtils.Instance.buySkipLevel();
		}
		finally
		{
			StoreBilling.answersPaid = false;
		}
		Engine.Frame();

		Assert.Equal(6, save.maxLevel);
		Assert.Equal(6, save.currentLevel);
		Assert.Contains("currentLevel:6#maxLevel:6", PlayerPrefs.GetString(GlobalConstants.GAME_PREF_NAME));
		Assert.Equal("Whell2DBlue", Engine.loadedLevel);
	}

	[Fact]
	public void FiveFreeCoinsOnceIn24Hours()
	{
		save.lastFree5CoinTimeInMs = 0;
		// A stamp of 0 makes the first gift due; that gift stamps the time, so a second call
		// straight after is refused.
		Assert.True(IAPUtils.Instance.give5Coin());
		Assert.False(IAPUtils.Instance.give5Coin());
		Assert.Equal(5, IAPUtils.Instance.getCoinBalance());

		// Moving the stamp back one ms past the interval makes the gift due again.
		save.lastFree5CoinTimeInMs -= GlobalConstants.FREE_COIN_BONUS_INTERVAL_IN_MS + 1;
		Assert.True(IAPUtils.Instance.give5Coin());
		Assert.Equal(10, IAPUtils.Instance.getCoinBalance());
	}

	[Fact]
	public void ASkippedVideoGivesNothing()
	{
		Advertisement.videoResult = ShowResult.Skipped;
		try
		{
			// The call still returns true, but a skipped video grants no slow.
			Assert.True(AdUtils.showAdsRewarded(null));
		}
		finally
		{
			Advertisement.videoResult = ShowResult.Finished;
		}

		Assert.Equal(0, IAPUtils.Instance.getWheelSlowBalance());
	}

	[Fact]
	public void TheCloudSaveIsWrittenWhenSavedOrOwedAndReadAfterSignIn()
	{
		save.currentLevel = 7;
		// SaveToBothResources(false) makes no cloud request but leaves a write owed. The first
		// IfPersistNeeded call pays it, and the second finds nothing owed.
		PlayGamesUtil.Instance.SaveToBothResources(false);
		Assert.Empty(Engine.requests);
		PlayGamesUtil.Instance.SaveToBothResourcesIfPersistNeeded();
		PlayGamesUtil.Instance.SaveToBothResourcesIfPersistNeeded();
		Assert.Equal(new[] { "cloud save written" }, Engine.requests);

		save.currentLevel = 2;
		// Signing in reads the cloud save back, replacing the local 2 with the 7 written above.
		PlayGamesUtil.Instance.onAuthenticated(true);
		Assert.Equal(7, save.currentLevel);
	}

	[Fact]
	public void PausingTheMenuPaysTheOwedCloudSaveAndKeepsTheAnalyticsCounts()
	{
		Scenes.Build(Scenes.Menu);
		MyAnalytics.insertWin(7);
		MyAnalytics.insertLose(7);
		PlayGamesUtil.Instance.SaveToBothResources(false);
		// Pausing on the menu pays the owed cloud write and stores each analytics count as
		// level:count.
		Engine.Pause();

		Assert.Equal(new[] { "cloud save written" }, Engine.requests);
		Assert.Equal("7:1", PlayerPrefs.GetString(GlobalConstants.WIN_ANALYTIC_PREF));
		Assert.Equal("7:1", PlayerPrefs.GetString(GlobalConstants.LOSE_ANALYTIC_PREF));
		Application.LoadLevel("Whell2DBlueShop");
		Engine.Frame();
	}

	[Fact]
	public void BadOrPartialSaveTextFallsBackToPlayableValues()
	{
		GameSaveEntity loaded = new GameSaveEntity();
		// Text with no known entry leaves both levels at 1.
		loaded.fillObjectFromStringData("not a save");
		Assert.Equal((1, 1), (loaded.currentLevel, loaded.maxLevel));

		// a malformed entry ends the parse: later fields keep their values
		loaded = new GameSaveEntity();
		loaded.fillObjectFromStringData("versionId:2#currentLevel:4#coinCount:x#maxLevel:9");
		// currentLevel 4 is read before coinCount:x stops the parse, so maxLevel and coinCount
		// keep their defaults of 1 and 0.
		Assert.Equal((4, 1, 0), (loaded.currentLevel, loaded.maxLevel, loaded.coinCount));

		// Values below 1 are raised to 1.
		loaded.fillObjectFromStringData("currentLevel:0#maxLevel:-3");
		Assert.Equal((1, 1), (loaded.currentLevel, loaded.maxLevel));
	}
}
