using System.Collections.Generic;

namespace Soomla.Store.Example
{

    /// <summary>
    /// This class defines our game's economy, which includes virtual goods and currency packs.
    ///	It is used when initializing the game store.
    ///	Game developers should edit the economy model as desired.
    /// </summary>
    public class InAppPurchaseAssets : IStoreAssets
    {
        /// <summary>
        /// In-game item IDs that packs credit and that purchases with virtual items spend; changing
        /// one breaks every pack that refers to it.
        /// </summary>
        public const string COIN_IN_GAME_ID = "bcCoin";
        public const string WHEEL_SLOW_IN_GAME_ID = "bcWheelSlow";
        public const string SKIP_LEVEL_IN_GAME_ID = "bcSkipLevel";
		

        //These are the in-market IDs of the in-app purchases. The IDs are different
        //  depending on the market the game is downloaded from.
        public const string COIN_10_IN_GOOGLE_ID = "coin_purchase_10";
        /// <summary>
        /// These must match the product IDs configured in the Google Play console exactly, or the
        /// market purchase cannot be found.
        /// </summary>
        public const string COIN_50_IN_GOOGLE_ID = "coin_purchase_50";
        public const string COIN_100_IN_GOOGLE_ID = "coin_purchase_100";
        public const string SKIP_LEVEL_IN_GOOGLE_ID = "bc_skip_level";

        //Categories are a great way to organize all your virtual goods.
        //  They can be infinitely nested (categories -> subcategories -> ...).
        //  More info on virtual goods categories can be found here
        //  https://github.com/soomla/unity-store/wiki/virtual-goods#virtualcategories
        public static VirtualCategory GENERAL_CATEGORY = new VirtualCategory(
                "General", new List<string>(new string[] {
                COIN_10_IN_GOOGLE_ID, COIN_50_IN_GOOGLE_ID, COIN_100_IN_GOOGLE_ID,
                SKIP_LEVEL_IN_GOOGLE_ID
            })
        );


        //Total virtual currency that a player has in the game.
        //  There can be as many currencies as you want.
        //  More info on virtual currencies can be found here
        //  https://github.com/soomla/unity-store/wiki/virtual-goods#virtualcurrency
        public static VirtualCurrency COIN_CURRENCY = new VirtualCurrency(
            "Coin Currency",						// name
            string.Empty,							// description
            COIN_IN_GAME_ID							// item id
        );

        /// <summary>
        /// Bought only with coins, never directly from the market.
        /// </summary>
        public static VirtualCurrency WHEEL_SLOW_CURRENCY = new VirtualCurrency(
            "Wheel Slow Currency",					// name
            string.Empty,							// description
            WHEEL_SLOW_IN_GAME_ID					// item id
        );
		

        //These are the packs that are available for purchase of the game currency.
        //  VirtualCurrencyPacks are defined here. Each pack has an amount of virtual currency
        //  that is purchased, and each pack is associated with a
        //  PurchaseType. If the purchase type is of type PurchaseWithMarket,
        //  then the associated product id will be looked for in google.
        public static VirtualCurrencyPack COIN_10_PACK = new VirtualCurrencyPack(
            "10 Coins",												// name
            "10 BC Coins",											// description
            "coin_10",												// item id
            10,														// currency amount
			COIN_IN_GAME_ID,                                         // currency item id
            new PurchaseWithMarket(COIN_10_IN_GOOGLE_ID, 0.99)		// in-market ID for Google
        );

        /// <summary>
        /// The market price set in code is the same 0.99 for the 10, 50 and 100 coin packs; only
        /// the coin amount differs.
        /// </summary>
        public static VirtualCurrencyPack COIN_50_PACK = new VirtualCurrencyPack(
            "50 Coins",												// name
            "50 BC Coins",											// description
            "coin_50",												// item id
            50,														// currency amount
            COIN_IN_GAME_ID,                                      // currency item id
            new PurchaseWithMarket(COIN_50_IN_GOOGLE_ID, 0.99)	// in-market ID for Google
        );

        public static VirtualCurrencyPack COIN_100_PACK = new VirtualCurrencyPack(
            "100 Coins",											// name
            "100 BC Coins",											// description
            "coin_100",												// item id
            100,													// currency amount
            COIN_IN_GAME_ID,                                         // currency item id
            new PurchaseWithMarket(COIN_100_IN_GOOGLE_ID, 0.99)		// in-market ID for Google
        );

        /// <summary>
        /// This pack is paid for with coins, not through the market, so the player must already
        /// hold at least 5 coins from a coin pack.
        /// </summary>
        public static VirtualCurrencyPack WHEEL_SLOW_1_PACK = new VirtualCurrencyPack(
            "1 Wheel Slow",											// name
            "1 Wheel Slow",											// description
            "wheelSlow_1",											// item id
            1,														// currency amount
            WHEEL_SLOW_IN_GAME_ID,                                   // currency item id
			new PurchaseWithVirtualItem(COIN_IN_GAME_ID, 5)           // this is bought using coins
		);

        /// <summary>
        /// Each wheel slow costs 4 coins here (20 / 5), against 5 coins in the single pack.
        /// </summary>
        public static VirtualCurrencyPack WHEEL_SLOW_5_PACK = new VirtualCurrencyPack(
            "5 Wheel Slow", 										// name
            "5 Wheel Slow", 										// description
            "wheelSlow_5", 											// item id
            5, 														// currency amount
            WHEEL_SLOW_IN_GAME_ID,                                   // currency item id
			new PurchaseWithVirtualItem(COIN_IN_GAME_ID, 20)          // this is bought using coins
		);

        /// <summary>
        /// Each wheel slow costs 3.5 coins here (35 / 10), the cheapest rate of the three wheel
        /// slow packs.
        /// </summary>
        public static VirtualCurrencyPack WHEEL_SLOW_10_PACK = new VirtualCurrencyPack(
            "10 Wheel Slow", 										// name
            "10 Wheel Slow", 										// description
            "wheelSlow_10", 										// item id
            10, 													// currency amount
            WHEEL_SLOW_IN_GAME_ID,                                   // currency item id
			new PurchaseWithVirtualItem(COIN_IN_GAME_ID, 35)          // this is bought using coins
		);

        /// <summary>
        /// The level skip is sold as a one-unit currency pack bought through the market, so a skip
        /// is a balance the game spends rather than a one-time unlock.
        /// </summary>
        public static VirtualCurrencyPack SKIP_LEVEL = new VirtualCurrencyPack(
            "Skip_level_1",													// name
            "Skip_level_1",													// description
            "Skip_level_1",													// item id
            1,																// currency amount
            SKIP_LEVEL_IN_GAME_ID,                                           // currency item id
            new PurchaseWithMarket(SKIP_LEVEL_IN_GOOGLE_ID, 0.99)					// in-market ID for Google
		);

        /// <summary>
        /// SOOMLA compares this number with the one it stored last time to decide whether to reload
        /// the catalogue, so raise it whenever an item, price or ID in this class changes.
        /// </summary>
        public int GetVersion(){
            return 10;
        }

        public VirtualCategory[] GetCategories()
        {
            return new VirtualCategory[] { GENERAL_CATEGORY };
        }

        /// <summary>
        /// No virtual goods are defined; every purchasable item in this store is a currency pack.
        /// </summary>
        public VirtualGood[] GetGoods()
        {
			return new VirtualGood[] {};
        }

        /// <summary>
        /// Each currency here is one that a pack's currency item id points at; a pack can only
        /// credit a currency the store knows by that id.
        /// </summary>
        public VirtualCurrency[] GetCurrencies()
        {
            return new VirtualCurrency[] { COIN_CURRENCY, WHEEL_SLOW_CURRENCY };
        }

        /// <summary>
        /// Only the packs returned here are offered by the store; a pack declared above but left
        /// out of this list cannot be bought.
        /// </summary>
        public VirtualCurrencyPack[] GetCurrencyPacks()
        {
            return new VirtualCurrencyPack[] { COIN_10_PACK, COIN_50_PACK, COIN_100_PACK,
				WHEEL_SLOW_1_PACK, WHEEL_SLOW_5_PACK, WHEEL_SLOW_10_PACK,
            SKIP_LEVEL };
        }

    }
}
