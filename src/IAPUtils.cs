/*
 * Wraps the Soomla store for the game through one shared instance, created by its static field
 * initializer, which subscribes to store events and initializes the store with the game's asset
 * definitions. Getters and setters read and adjust the coin and wheel-slow currencies in
 * StoreInventory. Any currency balance change copies both balances into the Play Games save entity
 * and saves it. A market purchase of the skip-level item advances the saved level and reloads the
 * scene.
 */
using UnityEngine;
using Soomla.Store.Example;
using Soomla.Store;
using System.Collections.Generic;
using GooglePlayGames;

public class IAPUtils
{

    /// <summary>
    /// The constructor is private, so initialization runs once through Instance; calling initIAP
    /// again would subscribe every handler a second time.
    /// </summary>
    private IAPUtils() {
		initIAP ();
	}
	public static IAPUtils Instance = new IAPUtils();

	public void initIAP() {

		// Handlers are attached before Initialize, so an initialized event raised during
		// Initialize still reaches onSoomlaStoreInitialized.
		StoreEvents.OnMarketPurchase += onMarketPurchase;
		StoreEvents.OnSoomlaStoreInitialized += onSoomlaStoreInitialized;
		StoreEvents.OnCurrencyBalanceChanged += onCurrencyBalanceChanged;

		SoomlaStore.Initialize (new InAppPurchaseAssets());

	}

	public void onSoomlaStoreInitialized() {
		SoomlaStore.StartIabServiceInBg();
	}

	public int getCoinBalance()
	{
		return StoreInventory.GetItemBalance(InAppPurchaseAssets.COIN_CURRENCY.ItemId);
	}


	public int getWheelSlowBalance() {

		return StoreInventory.GetItemBalance(InAppPurchaseAssets.WHEEL_SLOW_CURRENCY.ItemId);
	}

	public void spendOneWheelSlowBonus() {
		StoreInventory.TakeItem (InAppPurchaseAssets.WHEEL_SLOW_CURRENCY.ItemId, 1);
	}


	/// <summary>
	/// Only the difference is applied: with balance 7, a target of 3 takes 4, a target of 10 gives
	/// 3, and a target of 7 changes nothing.
	/// </summary>
	public void setCoinBalance(int balance)
	{
		int coinBalance = getCoinBalance();
		if (coinBalance > balance) {
			InAppPurchaseAssets.COIN_CURRENCY.Take(coinBalance - balance);
		} else if (coinBalance < balance){
			InAppPurchaseAssets.COIN_CURRENCY.Give(balance - coinBalance);
		}
	}

	public void setWheelSlowBalance(int balance) {

		int wheelSlowBalance = getWheelSlowBalance ();
		if (wheelSlowBalance > balance) {
			InAppPurchaseAssets.WHEEL_SLOW_CURRENCY.Take(wheelSlowBalance - balance);
		} else if (wheelSlowBalance < balance){
			InAppPurchaseAssets.WHEEL_SLOW_CURRENCY.Give(balance - wheelSlowBalance);
		}
	}


    //供玩家领取的每日免费5金币
    public bool give5Coin()
    {
		// Ticks are 100-nanosecond units, so dividing by TicksPerMillisecond (10,000) gives local
		// time in milliseconds.
		long currentTimeInMs = System.DateTime.Now.Ticks / System.TimeSpan.TicksPerMillisecond;
		// Claimable only once more than 24 hours have passed since the
		// last claim; a stored value of zero makes the first claim always succeed.
		if (currentTimeInMs > PlayGamesUtil.Instance.gameSaveEntity.lastFree5CoinTimeInMs + GlobalConstants.FREE_COIN_BONUS_INTERVAL_IN_MS) {
			PlayGamesUtil.Instance.gameSaveEntity.lastFree5CoinTimeInMs = currentTimeInMs;
			StoreInventory.GiveItem (InAppPurchaseAssets.COIN_CURRENCY.ItemId, 5);
			return true;
		}
		return false;
    }

    public bool give3Coin()
    {
            // Grants 6 coins with no time check and always returns true.
            StoreInventory.GiveItem(InAppPurchaseAssets.COIN_CURRENCY.ItemId, 6);
			return true;
    }

    public void give1WheelBonus() {
            // Gives one single-wheel-slow pack item rather than adding to the currency directly.
            StoreInventory.GiveItem(InAppPurchaseAssets.WHEEL_SLOW_1_PACK.ItemId, 1);
	}

    public void buy10Coin()
	{
		StoreInventory.BuyItem(InAppPurchaseAssets.COIN_10_PACK.ItemId);
	}

	public string get10CoinPrice() {

		// Returns the market price string of the matching pack, or null when no pack has that id;
		// the cast throws InvalidCastException if the pack is not bought through the market.
		foreach(VirtualCurrencyPack item in StoreInfo.CurrencyPacks )
		{
			if(item.ItemId == InAppPurchaseAssets.COIN_10_PACK.ItemId)
			{
				return ((PurchaseWithMarket)item.PurchaseType).MarketItem.MarketPriceAndCurrency;
			}
		}

		return null;
	}

	public void buy50Coin()
	{
		StoreInventory.BuyItem(InAppPurchaseAssets.COIN_50_PACK.ItemId);
	}

	public string get50CoinPrice() {
		foreach(VirtualCurrencyPack item in StoreInfo.CurrencyPacks )
		{
			if(item.ItemId == InAppPurchaseAssets.COIN_50_PACK.ItemId)
			{
				return ((PurchaseWithMarket)item.PurchaseType).MarketItem.MarketPriceAndCurrency;
			}
		}

		return null;
	}

	public void buySkipLevel()
	{
		StoreInventory.BuyItem(InAppPurchaseAssets.SKIP_LEVEL.ItemId);
	}

	public void buy100Coin()
	{
		StoreInventory.BuyItem(InAppPurchaseAssets.COIN_100_PACK.ItemId);
	}

	public string get100CoinPrice() {
		foreach(VirtualCurrencyPack item in StoreInfo.CurrencyPacks )
		{
			if(item.ItemId == InAppPurchaseAssets.COIN_100_PACK.ItemId)
			{
				return ((PurchaseWithMarket)item.PurchaseType).MarketItem.MarketPriceAndCurrency;
			}
		}

		return null;
	}

    public bool buy1WheelSlowBonus()
    {
        // Returns false without buying when the item cannot be afforded.
        if (StoreInventory.CanAfford(InAppPurchaseAssets.WHEEL_SLOW_1_PACK.ItemId))
        {
            StoreInventory.BuyItem(InAppPurchaseAssets.WHEEL_SLOW_1_PACK.ItemId);
            return true;
        }
        return false;
    }

    public bool buy5WheelSlowBonus() {
        if (StoreInventory.CanAfford(InAppPurchaseAssets.WHEEL_SLOW_5_PACK.ItemId))
        {
			StoreInventory.BuyItem(InAppPurchaseAssets.WHEEL_SLOW_5_PACK.ItemId);
			return true;
		}
		return false;
    }

    public bool buy10WheelSlowBonus()
    {
        if (StoreInventory.CanAfford(InAppPurchaseAssets.WHEEL_SLOW_10_PACK.ItemId))
        {
            StoreInventory.BuyItem(InAppPurchaseAssets.WHEEL_SLOW_10_PACK.ItemId);
            return true;
        }
        return false;
    }

	public void onCurrencyBalanceChanged( VirtualCurrency virtualCurrency, int balance, int amountAdded) {
		// Fires for any currency, and each change saves both balances.
		saveAssetStatusToPlayGames();
	}

    //支付成功callback
	public void onMarketPurchase( PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra) {
        // Only the skip-level item is handled here; other purchased items are ignored.
        if (pvi.ItemId == InAppPurchaseAssets.SKIP_LEVEL.ItemId)
        {
            // Current level is set to the raised maximum, and both are saved before the scene
            // reloads.
            PlayGamesUtil.Instance.gameSaveEntity.maxLevel++;
            PlayGamesUtil.Instance.gameSaveEntity.currentLevel = PlayGamesUtil.Instance.gameSaveEntity.maxLevel;
            PlayGamesUtil.Instance.SaveToBothResources();
            Application.LoadLevel("Whell2DBlue");
        }
	}


	public void saveAssetStatusToPlayGames() {
		PlayGamesUtil.Instance.gameSaveEntity.coinCount = getCoinBalance ();
		PlayGamesUtil.Instance.gameSaveEntity.wheelFreezeBonusCount = getWheelSlowBalance ();
		PlayGamesUtil.Instance.SaveToBothResources ();
	}


}
