// Soomla Store, replacement of its virtual economy: currencies, packs, balances kept in PlayerPrefs
// and the store's events. Its market billing is a plain stand-in that answers unpaid: nothing is
// given and no event raised, unless a test's own call sets StoreBilling.answersPaid.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Soomla.Store
{
	public interface IStoreAssets
	{
		int GetVersion();
		VirtualCategory[] GetCategories();
		VirtualGood[] GetGoods();
		VirtualCurrency[] GetCurrencies();
		VirtualCurrencyPack[] GetCurrencyPacks();
	}

	public class VirtualCategory
	{
		/// <summary>
		/// The name and item ids are dropped here; the Soomla class keeps them.
		/// </summary>
		public VirtualCategory(string name, List<string> goodItemIds) { }
	}

	public abstract class PurchaseType { }

	public class MarketItem
	{
		internal string productId;
		internal double price;

		public string MarketPriceAndCurrency => price.ToString("0.00", CultureInfo.InvariantCulture) + " USD";
	}

	public class PurchaseWithMarket : PurchaseType
	{
		public MarketItem MarketItem { get; }

		public PurchaseWithMarket(string productId, double price)
		{
			MarketItem = new MarketItem { productId = productId, price = price };
		}
	}

	public class PurchaseWithVirtualItem : PurchaseType
	{
		internal string targetItemId;
		internal int amount;

		public PurchaseWithVirtualItem(string targetItemId, int amount)
		{
			this.targetItemId = targetItemId;
			this.amount = amount;
		}
	}

	public abstract class VirtualItem
	{
		public string ItemId { get; protected set; }
	}

	public class VirtualCurrency : VirtualItem
	{
		public VirtualCurrency(string name, string description, string itemId)
		{
			ItemId = itemId;
		}

		public void Give(int amount) => StoreInventory.GiveItem(ItemId, amount);

		public void Take(int amount) => StoreInventory.TakeItem(ItemId, amount);
	}

	public abstract class PurchasableVirtualItem : VirtualItem
	{
		public PurchaseType PurchaseType { get; protected set; }
	}

	public abstract class VirtualGood : PurchasableVirtualItem { }

	public class VirtualCurrencyPack : PurchasableVirtualItem
	{
		internal int currencyAmount;
		internal string currencyItemId;

		public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyItemId, PurchaseType purchaseType)
		{
			ItemId = itemId;
			this.currencyAmount = currencyAmount;
			this.currencyItemId = currencyItemId;
			PurchaseType = purchaseType;
		}
	}

	public static class StoreEvents
	{
		public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
		public static Action OnSoomlaStoreInitialized;
		public static Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged;
	}

	public static class StoreInfo
	{
		internal static List<VirtualCurrency> Currencies = new List<VirtualCurrency>();

		public static List<VirtualCurrencyPack> CurrencyPacks = new List<VirtualCurrencyPack>();

		internal static VirtualCurrencyPack FindPack(string itemId) => CurrencyPacks.Find(pack => pack.ItemId == itemId);
	}

	public static class SoomlaStore
	{
		public static void Initialize(IStoreAssets storeAssets)
		{
			StoreInfo.Currencies = new List<VirtualCurrency>(storeAssets.GetCurrencies());
			StoreInfo.CurrencyPacks = new List<VirtualCurrencyPack>(storeAssets.GetCurrencyPacks());
			StoreEvents.OnSoomlaStoreInitialized?.Invoke();
		}

		/// <summary>
		/// The body is empty here; in Soomla this starts the in-app billing service.
		/// </summary>
		public static void StartIabServiceInBg() { }
	}

	/// <summary>The market billing stand-in.</summary>
	public static class StoreBilling
	{
		public static bool answersPaid;
	}

	public static class StoreInventory
	{
		private const string BalancePrefix = "soomla.balance.";

		/// <summary>
		/// An unknown item id reads as balance 0 here, where Soomla throws
		/// VirtualItemNotFoundException.
		/// </summary>
		public static int GetItemBalance(string itemId) => PlayerPrefs.GetInt(BalancePrefix + itemId);

		public static void GiveItem(string itemId, int amount) => ChangeBalance(itemId, amount);

		public static void TakeItem(string itemId, int amount) => ChangeBalance(itemId, -amount);

		public static bool CanAfford(string itemId)
		{
			PurchaseWithVirtualItem price = StoreInfo.FindPack(itemId)?.PurchaseType as PurchaseWithVirtualItem;
			return price != null && GetItemBalance(price.targetItemId) >= price.amount;
		}

		/// <summary>
		/// An item priced in a virtual item is paid and given when affordable; a market item goes to
		/// the billing stand-in.
		/// </summary>
		public static void BuyItem(string itemId)
		{
			// An unknown id or an unaffordable price returns silently here, where Soomla throws
			// VirtualItemNotFoundException or InsufficientFundsException.
			VirtualCurrencyPack pack = StoreInfo.FindPack(itemId);
			if (pack?.PurchaseType is PurchaseWithMarket market)
			{
				Engine.Record("purchase asked " + market.MarketItem.productId + (StoreBilling.answersPaid ? ": paid" : ": unpaid"));
				if (StoreBilling.answersPaid)
				{
					GiveItem(itemId, 1);
					StoreEvents.OnMarketPurchase?.Invoke(pack, string.Empty, new Dictionary<string, string>());
				}
			}
			else if (pack?.PurchaseType is PurchaseWithVirtualItem price && CanAfford(itemId))
			{
				TakeItem(price.targetItemId, price.amount);
				GiveItem(itemId, 1);
			}
		}

		// a currency changes by the amount; a pack changes its currency by its amount times the count,
		// and a pack whose currency the store does not list changes nothing
		private static void ChangeBalance(string itemId, int amount)
		{
			VirtualCurrency currency = StoreInfo.Currencies.Find(c => c.ItemId == itemId);
			if (currency != null)
			{
				int balance = GetItemBalance(itemId) + amount;
				PlayerPrefs.SetInt(BalancePrefix + itemId, balance);
				StoreEvents.OnCurrencyBalanceChanged?.Invoke(currency, balance, amount);
				return;
			}
			VirtualCurrencyPack pack = StoreInfo.FindPack(itemId);
			if (pack != null && StoreInfo.Currencies.Exists(c => c.ItemId == pack.currencyItemId))
			{
				ChangeBalance(pack.currencyItemId, pack.currencyAmount * amount);
			}
		}
	}
}
