/*
 * Wraps the Soomla store in an eagerly created singleton. The private constructor initializes
 * Soomla with StoreAssets and hooks the purchase, restore and refresh events. These are forwarded
 * to NotificationCenter as STORE_PURCHASE, STORE_RESTORE and STORE_REFRESH. If the platform has no
 * store or initialization throws, storeInitialized stays false and every public action returns
 * without touching Soomla.
 */
using System;
using UnityEngine;
using Soomla;
using Soomla.Store;
using System.Collections.Generic;

namespace AssemblyCSharp
{
	public class StoreManager
	{
		/// <summary>
		/// When true, startup takes one unlimited-lives unit out of the local inventory.
		/// </summary>
		private static bool DEBUG_CLEAR_STORE = false;
		private bool storeInitialized = false;
		
		/// <summary>
		/// Built by the static initializer, so the first use of the class is what starts the store.
		/// </summary>
		private static StoreManager instance = new StoreManager();
		
		private StoreManager ()
		{
			if(!PlatformUtil.isStoreSupported()) {
				Debug.Log("Store not supported");
				return;
			}

			Debug.Log("Init store");
			try {
				SoomlaStore.Initialize(new StoreAssets());
				StoreEvents.OnMarketPurchase += onMarketPurchase;
				StoreEvents.OnRestoreTransactionsStarted = onRestoreTransactionsStarted;
				StoreEvents.OnRestoreTransactionsFinished += onRestoreTransactionsFinished;
				StoreEvents.OnMarketItemsRefreshFinished += onMarketRefreshFinished;
				if(DEBUG_CLEAR_STORE) {
					StoreInventory.TakeItem(StoreAssets.UNLIMITED_LIVES.ItemId, 1);
				}
				storeInitialized = true;
			} catch(Exception e) {
				// A failure during setup is only logged, and storeInitialized stays false.
				Debug.Log(e);
			}
		}
		
		public static StoreManager getInstance () {
			return instance;
		}
		
		public void onMarketPurchase(PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra) {
			// Only the unlimited-lives item produces a notification, with its id passed under
			// "id".
			if(pvi.ID == StoreAssets.UNLIMITED_LIVES.ItemId) {
				Debug.Log("Unlimited lives purchased");

				Dictionary<string, object> eventInfo = new Dictionary<string, object>();
				eventInfo["id"] = pvi.ID;
				NotificationCenter.getInstance().postNotification(NotificationCenter.STORE_PURCHASE, eventInfo);
			}
		}

		public void onRestoreTransactionsStarted() {
			Debug.Log("Restore transactions started...");
		}
		public void onRestoreTransactionsFinished(bool success) {
			Debug.Log("Restore finished, success: " + success);
			Dictionary<string, object> eventInfo = new Dictionary<string, object>();
			eventInfo["success"] = success;
			NotificationCenter.getInstance().postNotification(NotificationCenter.STORE_RESTORE, eventInfo);
		}

		/// <summary>
		/// The item list is not forwarded; STORE_REFRESH carries null arguments.
		/// </summary>
		public void onMarketRefreshFinished(List<MarketItem> items) {
			Debug.Log("Market refresh finished");
			NotificationCenter.getInstance().postNotification(NotificationCenter.STORE_REFRESH, null);
		}

		/// <summary>
		/// Has three results. It returns null when the store is not initialized, false when
		/// transactions were already restored, and true when a restore was started. The outcome
		/// arrives later through onRestoreTransactionsFinished.
		/// </summary>
		public bool? restorePurchases() {
			if(!storeInitialized) {
				return null;
			}
			Debug.Log("Restoring transactions");
			if(SoomlaStore.TransactionsAlreadyRestored()) {
				return false;
			} else {
				SoomlaStore.RestoreTransactions();
				return true;
			}
		}

		public void refreshItems() {
			if(!storeInitialized) {
				return;
			}
			Debug.Log("Refreshing market items");
			SoomlaStore.RefreshMarketItemsDetails();
		}

		public void purchaseUnlimitedLives() {
			if(!storeInitialized) {
				return;
			}

			StoreInventory.BuyItem(StoreAssets.UNLIMITED_LIVES.ItemId);
		}

		/// <summary>
		/// Returns false when the store is unavailable; otherwise it checks for a positive item
		/// balance.
		/// </summary>
		public bool unlimitedLivesWasPurchased() {
			if(!storeInitialized) {
				return false;
			}
			return StoreInventory.GetItemBalance (StoreAssets.UNLIMITED_LIVES.ItemId) > 0; //hack. sdk doesnt have lifetime purchase check
		}
	}
}
