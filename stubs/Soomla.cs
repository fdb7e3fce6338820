// Stand-in for the Soomla store SDK, a billing service: it answers unpaid. Nothing is ever bought,
// balances stay at 0, and restore and refresh report back that nothing was purchased.
// Written for this project from the calls the scripts make; not Soomla's code.
using System;
using System.Collections.Generic;

namespace Soomla
{
	/// <summary>
	/// Items keep only their id: names, descriptions and prices given to constructors are dropped.
	/// </summary>
	public class SoomlaEntity<T>
	{
		public string ID { get; protected set; }
	}
}

namespace Soomla.Store
{
	public class PurchaseType
	{
	}

	public class PurchaseWithMarket : PurchaseType
	{
		public PurchaseWithMarket(string productId, double price)
		{
		}
	}

	public class MarketItem
	{
	}

	public class VirtualItem : SoomlaEntity<VirtualItem>
	{
		public string ItemId { get { return ID; } set { ID = value; } }
	}

	public class PurchasableVirtualItem : VirtualItem
	{
	}

	public class VirtualGood : PurchasableVirtualItem
	{
	}

	public class LifetimeVG : VirtualGood
	{
		public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType)
		{
			ItemId = itemId;
		}
	}

	public class VirtualCurrency : VirtualItem
	{
	}

	public class VirtualCurrencyPack : PurchasableVirtualItem
	{
	}

	public class VirtualCategory
	{
	}

	public interface IStoreAssets
	{
		int GetVersion();
		VirtualCurrency[] GetCurrencies();
		VirtualGood[] GetGoods();
		VirtualCurrencyPack[] GetCurrencyPacks();
		VirtualCategory[] GetCategories();
	}

	public class StoreEvents
	{
		public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
		public static Action OnRestoreTransactionsStarted;
		public static Action<bool> OnRestoreTransactionsFinished;
		public static Action<List<MarketItem>> OnMarketItemsRefreshFinished;
	}

	public class SoomlaStore
	{
		public static void Initialize(IStoreAssets storeAssets)
		{
		}

		public static bool TransactionsAlreadyRestored()
		{
			return false;
		}

		public static void RestoreTransactions()
		{
			if (StoreEvents.OnRestoreTransactionsStarted != null) {
				StoreEvents.OnRestoreTransactionsStarted();
			}
			if (StoreEvents.OnRestoreTransactionsFinished != null) {
				// Restore reports success at once, where the real store answers later.
				StoreEvents.OnRestoreTransactionsFinished(true);
			}
		}

		public static void RefreshMarketItemsDetails()
		{
			if (StoreEvents.OnMarketItemsRefreshFinished != null) {
				StoreEvents.OnMarketItemsRefreshFinished(new List<MarketItem>());
			}
		}
	}

	public class StoreInventory
	{
		public static void BuyItem(string itemId)
		{
		}

		public static int GetItemBalance(string itemId)
		{
			return 0;
		}

		public static void TakeItem(string itemId, int amount)
		{
		}
	}
}
